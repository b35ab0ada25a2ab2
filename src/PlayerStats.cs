/*
 * Holds the player's statistics in three dictionaries split by id range: below 200, 200 to 299,
 * and 300 and up. ChangeValue, SetValue and GetStat route an id to its dictionary by the same
 * bounds. Some stats are computed from the live PlayerData singleton instead of being saved:
 * GenerateNonSaveStats creates them on every load and UpdateNonSaveStats refreshes them. Save
 * writes only ids under 150, 250 and 350 in the three ranges, which leaves those computed ids out.
 * Load rebuilds the saved stats from JSON and then adds the stat groups that an older save lacks.
 */
using System;
using System.Collections.Generic;

public class PlayerStats
{
    /// <summary>
    /// Ids below 200; 197 to 199 are computed from PlayerData, the rest are saved.
    /// </summary>
    public Dictionary<int, Stat> statsGeneral = new Dictionary<int, Stat>();
    /// <summary>
    /// Ids 200 to 299; 293 to 299 are computed.
    /// </summary>
    public Dictionary<int, Stat> statsInventory = new Dictionary<int, Stat>();
    /// <summary>
    /// Ids 300 and up; 399 is computed.
    /// </summary>
    public Dictionary<int, Stat> statsCasino = new Dictionary<int, Stat>();

	/// <summary>
	/// Version of the data passed to Load; each stat group introduced after a version is created
	/// when the data is older than that version.
	/// </summary>
	private int version;

    public static class Type
    {
        /// <summary>
        /// Alias for a constant defined in StatisticTypes, so callers can write
        /// PlayerStats.Type.ClickerCase.
        /// </summary>
        public const int ClickerCase = StatisticTypes.ClickerCase;
    }

    public PlayerStats(SimpleJSON.JSONNode data, int version)
    {
		this.version = version;
        Load(data);
    }

    public void Load(SimpleJSON.JSONNode data)
    {
        // A new profile gets the computed stats plus every saved stat at its starting value,
        // including all the groups Load would add by version.
        if(data == null)
        {
            GenerateNonSaveStats();
            GenerateSaveStats();
            return;
        }

        // Computed stats come first; their ids lie above Save's cutoffs, so loaded entries never
        // collide with them.
        GenerateNonSaveStats();
        int size = data.AsArray.Count;
        int id;
        for (int i = 0; i < size; i++)
        {
            id = data[i]["id"].AsInt;
            // Example: id 205 is not below 200 but is below 300, so it goes to statsInventory.
            if (id < 200)
            {
                // The order is read through the JSONNode int conversion, the value as float and
                // the type as an int cast to Stat.Type.
                Stat s = new Stat(id, (int)data[i]["ord"], data[i]["val"].AsFloat, (Stat.Type)(data[i]["t"].AsInt));
                statsGeneral.Add(id, s);
            }
            else if(id < 300)
            {
                Stat s = new Stat(id, (int)data[i]["ord"], data[i]["val"].AsFloat, (Stat.Type)(data[i]["t"].AsInt));
                statsInventory.Add(id, s);
            }
            else
            {
                Stat s = new Stat(id, (int)data[i]["ord"], data[i]["val"].AsFloat, (Stat.Type)(data[i]["t"].AsInt));
                statsCasino.Add(id, s);
            }
        }

		// The checks are independent, so version 1 data gets all four groups and version 4 data
		// only the last.
		if (version < 2)
		{
			JackpotStats();
		}

		if(version < 3)
		{
			SkinJackpotStats();
		}

		if(version < 4)
		{
			CrashStats();
		}

		if(version < 5)
		{
			CaseBattleStats();
		}
    }

    public SimpleJSON.JSONNode Save()
    {
        SimpleJSON.JSONArray data = new SimpleJSON.JSONArray();

        foreach(KeyValuePair<int, Stat> stat in statsGeneral)
        {
            // Ids 150 to 199 are not written, and the computed general ids 197 to 199 fall in that
            // band, just as 293 to 299 and 399 fall past the other two cutoffs.
            if (stat.Key < 150)
            {
                SimpleJSON.JSONObject obj = new SimpleJSON.JSONObject();
                obj.Add("id", stat.Key);
                obj.Add("val", stat.Value.Value);
                obj.Add("ord", stat.Value.Order);
                obj.Add("t", stat.Value.IntType);
                data.Add(obj);
            }
        }

        foreach (KeyValuePair<int, Stat> stat in statsInventory)
        {
            if (stat.Key < 250)
            {
                SimpleJSON.JSONObject obj = new SimpleJSON.JSONObject();
                obj.Add("id", stat.Key);
                obj.Add("val", stat.Value.Value);
                obj.Add("ord", stat.Value.Order);
                obj.Add("t", stat.Value.IntType);
                data.Add(obj);
            }
        }

        foreach (KeyValuePair<int, Stat> stat in statsCasino)
        {
            if (stat.Key < 350)
            {
                SimpleJSON.JSONObject obj = new SimpleJSON.JSONObject();
                obj.Add("id", stat.Key);
                obj.Add("val", stat.Value.Value);
                obj.Add("ord", stat.Value.Order);
                obj.Add("t", stat.Value.IntType);
                data.Add(obj);
            }
        }

        return data;
    }

    private void GenerateSaveStats()
    {
        // Arguments are id, order, starting value and type; stat 100 alone starts at 10, the rest
        // at 0.
        statsGeneral.Add(100, new Stat(100, 3, 10, Stat.Type.Money));
		statsGeneral.Add(101, new Stat(101, 2, 0, Stat.Type.Money));
		statsGeneral.Add(102, new Stat(102, 4, 0, Stat.Type.Money));
		statsGeneral.Add(103, new Stat(103, 10, 0, Stat.Type.Number));
		statsGeneral.Add(104, new Stat(104, 7, 0, Stat.Type.Money));
		statsGeneral.Add(105, new Stat(105, 8, 0, Stat.Type.Money));
		statsGeneral.Add(106, new Stat(106, 5, 0, Stat.Type.Money));
		statsGeneral.Add(107, new Stat(107, 11, 0, Stat.Type.Number));
		statsGeneral.Add(108, new Stat(108, 12, 0, Stat.Type.Number));
		statsGeneral.Add(109, new Stat(109, 6, 0, Stat.Type.Money));
        statsGeneral.Add(110, new Stat(110, 13, 0, Stat.Type.Number));
        statsGeneral.Add(111, new Stat(111, 14, 0, Stat.Type.Number));
        statsGeneral.Add(112, new Stat(112, 16, 0, Stat.Type.Number));
        statsGeneral.Add(113, new Stat(113, 17, 0, Stat.Type.Number));
        statsGeneral.Add(114, new Stat(114, 18, 0, Stat.Type.Number));
        statsGeneral.Add(115, new Stat(115, 19, 0, Stat.Type.Number));

        statsInventory.Add(201, new Stat(201, 8, 0, Stat.Type.Number));
        statsInventory.Add(202, new Stat(202, 9, 0, Stat.Type.Number));
        statsInventory.Add(203, new Stat(203, 10, 0, Stat.Type.Number));
        statsInventory.Add(204, new Stat(204, 11, 0, Stat.Type.Number));
        statsInventory.Add(205, new Stat(205, 19, 0, Stat.Type.Number));
        statsInventory.Add(206, new Stat(206, 20, 0, Stat.Type.Number));
        statsInventory.Add(207, new Stat(207, 18, 0, Stat.Type.Number));
        statsInventory.Add(208, new Stat(208, 17, 0, Stat.Type.Number));
        statsInventory.Add(209, new Stat(209, 16, 0, Stat.Type.Number));
        statsInventory.Add(210, new Stat(210, 15, 0, Stat.Type.Number));
        statsInventory.Add(211, new Stat(211, 14, 0, Stat.Type.Number));
        statsInventory.Add(212, new Stat(212, 13, 0, Stat.Type.Number));
        statsInventory.Add(213, new Stat(213, 12, 0, Stat.Type.Number));

        statsCasino.Add(300, new Stat(300, 2, 0, Stat.Type.Chips));
        statsCasino.Add(301, new Stat(301, 3, 0, Stat.Type.Chips));
        statsCasino.Add(302, new Stat(302, 6, 0, Stat.Type.Number));
        statsCasino.Add(303, new Stat(303, 4, 0, Stat.Type.Chips));
        statsCasino.Add(304, new Stat(304, 5, 0, Stat.Type.Chips));

		// The same group methods serve Load's version upgrade, so a new profile and an upgraded
		// one end up with the same casino ids.
		JackpotStats();
		SkinJackpotStats();
		CrashStats();
		CaseBattleStats();

        statsCasino.Add(305, new Stat(305, 22, 0, Stat.Type.Number));
		statsCasino.Add(306, new Stat(306, 23, 0, Stat.Type.Chips));
    }

	private void JackpotStats()
	{
		statsCasino.Add(307, new Stat(307, 11, 0, Stat.Type.Number));
		statsCasino.Add(308, new Stat(308, 12, 0, Stat.Type.Chips));
		statsCasino.Add(309, new Stat(309, 13, 0, Stat.Type.Chips));
	}

	private void SkinJackpotStats()
	{
		statsCasino.Add(310, new Stat(310, 7, 0, Stat.Type.Number));
		statsCasino.Add(311, new Stat(311, 8, 0, Stat.Type.Number));
		statsCasino.Add(312, new Stat(312, 9, 0, Stat.Type.Number));
		statsCasino.Add(313, new Stat(313, 10, 0, Stat.Type.Money));
	}

	private void CrashStats()
	{
		statsCasino.Add(314, new Stat(314, 14, 0, Stat.Type.Number));
		statsCasino.Add(315, new Stat(315, 15, 0, Stat.Type.Number));
		statsCasino.Add(316, new Stat(316, 16, 0, Stat.Type.Number));
		statsCasino.Add(317, new Stat(317, 17, 0, Stat.Type.Chips));
	}

	private void CaseBattleStats()
	{
		// Unlike the other groups, this one checks each id first and adds only the missing ones.
		if (statsCasino.ContainsKey(318) == false)
		{
			statsCasino.Add(318, new Stat(318, 18, 0, Stat.Type.Number));
		}

		if (statsCasino.ContainsKey(319) == false)
		{
			statsCasino.Add(319, new Stat(319, 19, 0, Stat.Type.Number));
		}

		if (statsCasino.ContainsKey(320) == false)
		{
			statsCasino.Add(320, new Stat(320, 20, 0, Stat.Type.Number));
		}

		if (statsCasino.ContainsKey(321) == false)
		{
			statsCasino.Add(321, new Stat(321, 21, 0, Stat.Type.Money));
		}
	}

    private void GenerateNonSaveStats()
    {
        // Inventory worth is recalculated first so that TotalPrice and AvgPrice are current;
        // PlayerData with its inventory, XP and upgrades must already exist.
        Singleton<PlayerData>.Instance.Inventory.CalculateInventoryWorth();
        // Values are captured at this moment; later changes show only after UpdateNonSaveStats.
        statsGeneral.Add(197, new Stat(197, 1, Singleton<PlayerData>.Instance.MoneyValue, Stat.Type.Money));
        statsGeneral.Add(198, new Stat(198, 9, Singleton<PlayerData>.Instance.Xp.Value, Stat.Type.Number));
        statsGeneral.Add(199, new Stat(199, 15, Singleton<PlayerData>.Instance.Upgrades.GetTotalUpgradesStat(), Stat.Type.Number));

        statsInventory.Add(293, new Stat(293, 1, (float)Singleton<PlayerData>.Instance.Inventory.TotalPrice, Stat.Type.Money));
        statsInventory.Add(294, new Stat(294, 3, Singleton<PlayerData>.Instance.Inventory.Weapons.Count, Stat.Type.Number));
        statsInventory.Add(295, new Stat(295, 2, (float)Singleton<PlayerData>.Instance.Inventory.AvgPrice, Stat.Type.Money));
        statsInventory.Add(296, new Stat(296, 4, Singleton<PlayerData>.Instance.Inventory.NumOfSkins, Stat.Type.Number));
        statsInventory.Add(297, new Stat(297, 7, Singleton<PlayerData>.Instance.Inventory.NumOfStickers, Stat.Type.Number));
        statsInventory.Add(298, new Stat(298, 5, Singleton<PlayerData>.Instance.Inventory.NumOfSouvenir, Stat.Type.Number));
        statsInventory.Add(299, new Stat(299, 6, Singleton<PlayerData>.Instance.Inventory.NumOfStatrak, Stat.Type.Number));

        statsCasino.Add(399, new Stat(399, 1, Singleton<PlayerData>.Instance.CoinsValue, Stat.Type.Chips));
    }

    public void ChangeValue(int statId, float value)
    {
        // How the value changes is up to Stat.ChangeValue; an id missing from its range's
        // dictionary throws KeyNotFoundException.
        if (statId < 200)
        {
            statsGeneral[statId].ChangeValue(value);
        }
        else if (statId < 300)
        {
            statsInventory[statId].ChangeValue(value);
        }
        else 
        {
            statsCasino[statId].ChangeValue(value);
        }
    }

    public void SetValue(int statId, float value)
    {
        // Routes like ChangeValue but overwrites through Stat.SetValue.
        if (statId < 200)
        {
            statsGeneral[statId].SetValue(value);
        }
        else if (statId < 300)
        {
            statsInventory[statId].SetValue(value);
        }
        else
        {
            statsCasino[statId].SetValue(value);
        }
    }

    public void UpdateNonSaveStats()
    {
        // Needs GenerateNonSaveStats to have created these ids, or the indexers throw; worth is
        // recalculated before it is read.
        Singleton<PlayerData>.Instance.Inventory.CalculateInventoryWorth();
        statsGeneral[197].SetValue(Singleton<PlayerData>.Instance.MoneyValue);
        statsGeneral[198].SetValue(Singleton<PlayerData>.Instance.Xp.Value);
        statsGeneral[199].SetValue(Singleton<PlayerData>.Instance.Upgrades.GetTotalUpgradesStat());

        statsInventory[293].SetValue((float)Singleton<PlayerData>.Instance.Inventory.TotalPrice);
        statsInventory[294].SetValue(Singleton<PlayerData>.Instance.Inventory.Weapons.Count);
        statsInventory[295].SetValue((float)Singleton<PlayerData>.Instance.Inventory.AvgPrice);
        statsInventory[296].SetValue(Singleton<PlayerData>.Instance.Inventory.NumOfSkins);
        statsInventory[297].SetValue(Singleton<PlayerData>.Instance.Inventory.NumOfStickers);
        statsInventory[298].SetValue(Singleton<PlayerData>.Instance.Inventory.NumOfSouvenir);
        statsInventory[299].SetValue(Singleton<PlayerData>.Instance.Inventory.NumOfStatrak);

        statsCasino[399].SetValue(Singleton<PlayerData>.Instance.CoinsValue);
    }

    public Stat GetStat(int id)
    {
        // Example: 399 is neither below 200 nor below 300, so it is read from statsCasino.
        if (id < 200)
        {
            return statsGeneral[id];
        }
        else if (id < 300)
        {
            return statsInventory[id];
        }
        else
        {
            return statsCasino[id];
        }
    }

}
