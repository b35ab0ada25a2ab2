/// <summary>
/// Keys of EventManager's handler table.
/// </summary>
public enum EVENT
{
    NONE,
    MONEY,
    COINS,
    XP,
    RANK,
    INV_CASES,
    INV_SKINS,
    TOGGLE_INVENTORY,
    DAILY_CLAIM,
    PROFILE_CHANGE,
    UPGRADE_BUY,
    CONNECTION_STATUS,
    MARKET_BUY,
    PINUSE,
    CAT_RENAME,
    DIALOG_CLOSE
}

/// <summary>
/// Imported with "using static" by PlayerData and PlayerDailyReward; nothing is used from it.
/// </summary>
public static class GameEventsManager
{
}
