/*
 * Describes one unlockable game feature: its kind, the player rank that unlocks it, a localization
 * key for its title, an icon index and the screen type used for its notification. The title and
 * icon are looked up again on every access, through localization and the resource manager, and
 * unlocking is checked against the player's current rank.
 */
using I2.Loc;
using UnityEngine;

public class GameFeature
{
    public enum Type
    {
        Clicker,
        Flappy,
        Defuse,
        TradeUp,
        QuestSlot2,
        QuestSlot3,
        CaseOpenSlot2,
        CaseOpenSlot3,
        CaseOpenSlot4,
        CaseOpenSlot5,
        Roulette,
        Crash,
        Jackpot,
        BotActive,
        BotInactive,
        SkinJackpot,
        Category1,
        Category2,
        Category3,
        Category4,
        Category5,
        CaseBattle,
    }

    public int unlockLevel = 0;

    private string titleKey;
    private int iconIdx;

    public Type type;
    public ScreenManager.ScreenType notificationType;

    public GameFeature(Type type, int unlockLevel, string titleKey, int iconIdx, ScreenManager.ScreenType notificationType)
    {
        this.titleKey = titleKey;
        this.type = type;
        this.unlockLevel = unlockLevel;
        this.iconIdx = iconIdx;
        this.notificationType = notificationType;
    }

    public Sprite icon
    {
        get
        {
            return Singleton<ResourcesManager>.Instance.GetFeatureSprite(iconIdx);
        }
    }

    public string GetTitle()
    {
        return LocalizationManager.GetTranslation(titleKey);
    }

    public bool IsUnlocked()
    {
        // The check is inclusive: a feature with unlockLevel 5 unlocks once Rank reaches 5. The
        // default of 0 is unlocked at any non-negative rank.
        return Singleton<PlayerData>.Instance.Rank.Value >= unlockLevel;
    }
}
