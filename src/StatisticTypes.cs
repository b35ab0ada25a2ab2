/// <summary>
/// Ids of the stats that code outside PlayerStats changes by name; PlayerStats creates each one
/// (general ids under 200, casino ids from 300). Stats.Type, PlayerStats.Type and Stat name
/// entries of this table.
/// </summary>
public static class StatisticTypes
{
    // Rewarded videos watched, counted wherever a video pays out.
    public const int AdsWatched = 103;
    public const int WheelSpins = 112;
    public const int QuestsCompleted = 113;
    // Quests skipped by watching a video.
    public const int AdsQuests = 114;
    public const int ClickerCase = 115;

    public const int CaseBattlesPlayed = 318;
    public const int CaseBattlesWon = 319;
    public const int CaseBattlesLost = 320;
    // Money won minus money spent on case battles.
    public const int CaseBattlesEarnings = 321;
}

/// <summary>
/// The names the ads, wheel and quest code use for their entries of StatisticTypes.
/// </summary>
public static class Stats
{
    public static class Type
    {
        public const int adsWatched = StatisticTypes.AdsWatched;
        public const int wheelSpins = StatisticTypes.WheelSpins;
        public const int questsCompleted = StatisticTypes.QuestsCompleted;
        public const int adsQuests = StatisticTypes.AdsQuests;
    }
}
