/*
 * Holds the player's upgrade table and small persisted value wrappers. The PlayerUpgrades
 * constructor builds one UpgradeItem per key constant, and items are then served by key, category
 * or unlock level. Upgrades persist either item by item through Save or as a JSON array of
 * name/level pairs that LoadFromJSON reads back. BoolSave, FloatSave, IntegerSave and StringSave
 * each wrap one ObscuredPrefs value: they read it once with a default, keep it in an obscured
 * field, mark it dirty and optionally broadcast an EVENT on change, and write it back when Save is
 * called after a change.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System.Collections.Generic;
using System;

public class PlayerUpgrades
{
	/// <summary>
	/// Each key is both the dictionary key and the JSON "n" name, so renaming one makes
	/// LoadFromJSON fail on data saved under the old name.
	/// </summary>
	public const string KEY_PERCLICK        		= "pu_perclick";
    public const string KEY_COMBOCLICK      		= "pu_comboclic";
    public const string KEY_COMBOCAP        		= "pu_comboccap";
    public const string KEY_CASEOPEN            	= "pu_caseopen";
    public const string KEY_BOTACTIVE       		= "pu_botactive";
    public const string KEY_BOTINACTIVE     		= "pu_botinact";
    public const string KEY_CLICKERCASE     		= "pu_clickcasval";
    public const string KEY_CRITICAL        		= "pu_critical";

    public const string KEY_DEFUSE_MONEY           	= "pu_defumonne";
    public const string KEY_DEFUSE_TIME          	= "pu_defutim";

    public const string KEY_FLAPPY_COIN      		= "pu_flpacin";

    public const string KEY_XP_CASE             	= "pu_xpcasse";
    public const string KEY_XP_SOUVENIER       		= "pu_xpsouv";
    public const string KEY_XP_STICKER          	= "pu_xpstic";
    public const string KEY_XP_TRADEUP         		= "pu_xptrad";

    public const string KEY_BETTER_WEAPON           = "pu_btrwpn";
    public const string KEY_BETTER_STICKER          = "pu_btrstic";
    public const string KEY_MORESTATRAK             = "pu_morstrck";

    public const string KEY_WHEEL_MONEY             = "pu_lckmoney";
    public const string KEY_WHEEL_SKIN              = "pu_lckskin";
    public const string KEY_WHEEL_CASE              = "pu_lckcasse";
    public const string KEY_WHEEL_GAMEBOOST         = "pu_lckgame";
    public const string KEY_WHEEL_XPBOOST           = "pu_lckxp";

    /// <summary>
    /// Filled only by Load; every constant above has exactly one entry.
    /// </summary>
    private Dictionary<string,UpgradeItem> upgrades = new Dictionary<string,UpgradeItem>();

    public PlayerUpgrades()
    {
        // Load runs once here; calling it again would throw on the first duplicate key, because
        // Dictionary.Add rejects existing keys.
        Load();
    }

    public void Save()
    {
        // Each item persists itself; the wrapper only walks the dictionary.
        foreach(KeyValuePair<string,UpgradeItem> item in upgrades)
        {
            item.Value.Save();
        }
    }

    public JSONArray SaveToJSON()
    {
        // Produces one object per upgrade, for example {"n":"pu_perclick","v":3}, which is the
        // shape LoadFromJSON expects.
        JSONArray json = new JSONArray();
        foreach (KeyValuePair<string, UpgradeItem> item in upgrades)
        {
            var obj = new JSONObject();
            obj.Add("n", item.Key);
            obj.Add("v", item.Value.currLevel);
            json.Add(obj);
        }
        return json;
    }

    public void LoadFromJSON(JSONArray data)
    {
        // The "n" node converts implicitly to a string key. An unknown name throws
        // KeyNotFoundException and stops the remaining entries, while upgrades absent from the
        // array keep their current level.
        for (int i = 0; i < data.Count; ++i)
        {
            upgrades[data[i]["n"]].SetLevel(data[i]["v"].AsInt);
        }
    }
    
    void Load()
    {
        // The first argument is the category GetUpgrades filters on: seven items use 0, eight use
        // 1, three use 2 and five use 3. Each value table has 11 entries and each price table 10.
        // Rows that read a GamesConfig feature's unlockLevel need GamesConfig to be usable at
        // construction time.
        upgrades.Add(KEY_XP_STICKER, new UpgradeItem(0, KEY_XP_STICKER, 0, 0, "Upgrade.Xpstic", new float[]{40,43,49,58,69,82,98,117,140,168,201}, PRICES_1));
        upgrades.Add(KEY_BETTER_STICKER, new UpgradeItem(0, KEY_BETTER_STICKER, 0, 2, "Upgrade.StickerDrop", new float[]{0.23f,0.24f,0.25f,0.26f,0.27f,0.28f,0.29f,0.30f,0.31f,0.32f,0.33f}, PRICES_1));

        upgrades.Add(KEY_XP_CASE, new UpgradeItem(0, KEY_XP_CASE, 0, 3, "Upgrade.Xpcase", new float[]{80,85,95,114,136,163,195,234,280,336,403}, PRICES_2));
        upgrades.Add(KEY_MORESTATRAK, new UpgradeItem(0, KEY_MORESTATRAK, 0, 4, "Upgrade.MoreStatrak", new float[]{10,12,14,16,18,20,22,24,26,28,30}, PRICES_2));
        
        upgrades.Add(KEY_XP_SOUVENIER, new UpgradeItem(0, KEY_XP_SOUVENIER, 0, 5, "Upgrade.Xpsouv", new float[]{120,127,142,170,204,244,292,350,420,504,604}, PRICES_3));

        upgrades.Add(KEY_BETTER_WEAPON, new UpgradeItem(0, KEY_BETTER_WEAPON, 0, 7, "Upgrade.WeaponDrop", new float[]{0.23f,0.24f,0.25f,0.26f,0.27f,0.28f,0.29f,0.30f,0.31f,0.32f,0.33f}, PRICES_4));
        upgrades.Add(KEY_XP_TRADEUP, new UpgradeItem(0, KEY_XP_TRADEUP, 0, GamesConfig.GetFeature(GameFeature.Type.TradeUp).unlockLevel, "Upgrade.Xptrade", new float[]{200,220,260,312,374,448,537,644,772,926,1111}, PRICES_4));

        upgrades.Add(KEY_PERCLICK, new UpgradeItem(1, KEY_PERCLICK, 0, 0, "Upgrade.PerClick", new float[]{0.01f,0.012f,0.014f,0.016f,0.018f,0.02f,0.022f,0.024f,0.026f,0.028f,0.03f}, PRICES_2));
        upgrades.Add(KEY_CASEOPEN, new UpgradeItem(1, KEY_CASEOPEN, 0, 0, "Upgrade.CaseOpen", new float[]{0.005f,0.01f,0.015f,0.02f,0.025f,0.03f,0.035f,0.04f,0.045f,0.05f,0.06f}, PRICES_1));
        // This table and DefuseMoney's descend with level, while the others ascend.
        upgrades.Add(KEY_COMBOCLICK, new UpgradeItem(1, KEY_COMBOCLICK, 0, 1, "Upgrade.ComboClick", new float[]{35,33,31,29,27,25,23,21,19,17,15}, PRICES_2));
        upgrades.Add(KEY_COMBOCAP, new UpgradeItem(1, KEY_COMBOCAP, 0, 3, "Upgrade.ComboCap", new float[]{2f,2.5f,3f,3.5f,4f,5f,6f,7f,8f,10f,12f}, PRICES_2));
        upgrades.Add(KEY_BOTACTIVE, new UpgradeItem(1, KEY_BOTACTIVE, 0, GamesConfig.GetFeature(GameFeature.Type.BotActive).unlockLevel, "Upgrade.BotAct", new float[]{0.005f,0.006f,0.008f,0.01f,0.12f,0.14f,0.16f,0.18f,0.2f,0.25f,0.3f}, PRICES_2));
         
        upgrades.Add(KEY_CRITICAL, new UpgradeItem(1, KEY_CRITICAL, 0, 6, "Upgrade.Critical", new float[]{0.01f,0.03f,0.05f,0.08f,0.1f,0.12f,0.15f,0.18f,0.20f,0.22f,0.25f}, PRICES_2));
        upgrades.Add(KEY_BOTINACTIVE, new UpgradeItem(1, KEY_BOTINACTIVE, 0, GamesConfig.GetFeature(GameFeature.Type.BotInactive).unlockLevel, "Upgrade.BotIact", new float[]{5,8,10,13,18,25,30,38,45,60,90}, PRICES_3));
        upgrades.Add(KEY_CLICKERCASE, new UpgradeItem(1, KEY_CLICKERCASE, 0, 7, "Upgrade.ClickCase", new float[]{1,2,4,6,10,15,20,30,50,100,300}, PRICES_4));
        
        upgrades.Add(KEY_FLAPPY_COIN, new UpgradeItem(2, KEY_FLAPPY_COIN, 0, GamesConfig.GetFeature(GameFeature.Type.Flappy).unlockLevel, "Upgrade.FlappyCoin", new float[]{0.1f,0.13f,0.16f,0.2f,0.23f,0.26f,0.3f,0.33f,0.36f,0.4f,0.5f}, PRICES_3));
        
        upgrades.Add(KEY_DEFUSE_TIME, new UpgradeItem(2, KEY_DEFUSE_TIME, 0, GamesConfig.GetFeature(GameFeature.Type.Defuse).unlockLevel, "Upgrade.DefuseTime", new float[]{0,0.3f,0.6f,1,1.5f,2,2.5f,3,3.5f,4,5}, PRICES_2));
        // Uses the Defuse feature's unlock level plus one, one above the value passed for
        // DefuseTime.
        upgrades.Add(KEY_DEFUSE_MONEY, new UpgradeItem(2, KEY_DEFUSE_MONEY, 0, GamesConfig.GetFeature(GameFeature.Type.Defuse).unlockLevel+1, "Upgrade.DefuseMoney", new float[]{200,190,180,170,160,150,140,130,120,110,100}, PRICES_4));
        
        upgrades.Add(KEY_WHEEL_MONEY, new UpgradeItem(3, KEY_WHEEL_MONEY, 0, 0, "Upgrade.WHMoney", new float[]{3,7,12,18,25,40,60,90,120,180,250}, PRICES_4));
        upgrades.Add(KEY_WHEEL_SKIN, new UpgradeItem(3, KEY_WHEEL_SKIN, 0, 0, "Upgrade.WHSkin", new float[]{5,10,20,40,65,100,150,220,300,500,1000}, PRICES_4));
        upgrades.Add(KEY_WHEEL_CASE, new UpgradeItem(3, KEY_WHEEL_CASE, 2, 0, "Upgrade.WHCase", new float[]{1,2,4,6,10,15,20,40,80,200,3000}, PRICES_3));
        upgrades.Add(KEY_WHEEL_GAMEBOOST, new UpgradeItem(3, KEY_WHEEL_GAMEBOOST, 3, 0, "Upgrade.WHGame", new float[]{1,2,3,4,5,6,7,8,9,12,15},PRICES_3));
        upgrades.Add(KEY_WHEEL_XPBOOST, new UpgradeItem(3, KEY_WHEEL_XPBOOST, 5, 0, "Upgrade.WHXp", new float[]{2,3,4,5,7,9,12,15,18,23,30}, PRICES_4));
    }

    /// <summary>
    /// Static initialisers run before any instance constructor, so Load can use these tables even
    /// though they are declared after it.
    /// </summary>
    static float[] PRICES_1 = new float[] { 5,8,15,25,40,65,110,175,290,500 };
    static float[] PRICES_2 = new float[] { 10,18,30,50,80,130,220,370,620,1040 };
    static float[] PRICES_3 = new float[] { 15,25,40,70,120,200,330,550,920,1550 };
    static float[] PRICES_4 = new float[] { 25,40,70,120,200,330,550,920,1550,2580 };

    /// <summary>
    /// Scans every item; the list follows dictionary enumeration order and is empty for a category
    /// no item uses.
    /// </summary>
    public List<UpgradeItem> GetUpgrades(int category)
    {
        var list = new List<UpgradeItem>();
        foreach(KeyValuePair<string,UpgradeItem> item in upgrades)
        {
            if(item.Value.category == category)
            {
                list.Add(item.Value);
            }
        }
        return list;
    }

    /// <summary>
    /// Exact match on UnlockLevel, so only items whose UnlockLevel equals the given level are
    /// returned, never those below it.
    /// </summary>
    public List<UpgradeItem> GetUpgradesAtUnlockLevel(int level)
    {
        var list = new List<UpgradeItem>();
        foreach(KeyValuePair<string,UpgradeItem> item in upgrades)
        {
            if(item.Value.UnlockLevel == level)
            {
                list.Add(item.Value);
            }
        }
        return list;
    }

    public UpgradeItem GetUpgrade(string key)
    {
        // The Dictionary indexer throws KeyNotFoundException for anything other than the KEY_
        // constants.
        return upgrades[key];
    }

    public int GetTotalUpgradesStat()
    {
        // Sum of levels across every upgrade, for example two items at level 3 with all others at
        // 0 gives 6.
        int result = 0;
        foreach(KeyValuePair<string,UpgradeItem> item in upgrades)
        {
            result += item.Value.currLevel;
        }
        return result;
    }
}

/// <summary>
/// Persisted bool under a fixed ObscuredPrefs key; if eventType is not NONE, every change
/// broadcasts it.
/// </summary>
public class BoolSave
{
    private ObscuredBool value;
    private bool isDirty;

    private string key;
    private EVENT eventType;

    public BoolSave(string key, bool defaultValue, EVENT e = EVENT.NONE)
    {
        this.key = key;
        eventType = e;
        // Reads the stored value, or defaultValue when nothing is saved under the key.
        value = ObscuredPrefs.GetBool(key, defaultValue);
        isDirty = false;
    }
    public bool Value { get { return value; } }
    public bool IsDirty { get { return isDirty; } }

    /// <summary>
    /// Writes only after Set or Toggle has run; Save leaves isDirty set, so every later Save writes
    /// as well.
    /// </summary>
    public void Save() { if (isDirty) { ObscuredPrefs.SetBool(key, value); } }

    /// <summary>
    /// Marks dirty and broadcasts even when val equals the current value.
    /// </summary>
    public void Set(bool val)
    {
        value = val;
        isDirty = true;
        if(eventType != EVENT.NONE)
        {
            EventManager.Broadcast(eventType);
        }
    }

    public void Toggle()
    {
        value = !value;
        isDirty = true;
        if (eventType != EVENT.NONE)
        {
            EventManager.Broadcast(eventType);
        }
    }
}

/// <summary>
/// Float counterpart of BoolSave with the same load, dirty-flag and broadcast rules.
/// </summary>
public class FloatSave
{
    private ObscuredFloat value;
    private bool isDirty;

    private string key;
    private EVENT eventType;

    public FloatSave(string key, float defaultValue, EVENT e = EVENT.NONE)
    {
        this.key = key;
        eventType = e;
        value = ObscuredPrefs.GetFloat(key, defaultValue);
        isDirty = false;
    }
    public float Value { get { return value; } }
    public bool IsDirty { get { return isDirty; } }

    public void Save(){ if (isDirty) { ObscuredPrefs.SetFloat(key, value); } }

    /// <summary>
    /// Adds inc, which may be negative, then marks dirty and broadcasts.
    /// </summary>
    public void Add(float inc)
    {
        value += inc;
        isDirty = true;
        if (eventType != EVENT.NONE)
        {
            EventManager.Broadcast(eventType);
        }
    }

    public void Set(float val)
    {
        value = val;
        isDirty = true;
        if (eventType != EVENT.NONE)
        {
            EventManager.Broadcast(eventType);
        }
    }
}

/// <summary>
/// Integer counterpart of BoolSave, plus variants that change the value without broadcasting.
/// </summary>
public class IntegerSave
{
    private ObscuredInt value;
    private bool isDirty;

    private string key;
    private EVENT eventType;

    public IntegerSave(string key, int defaultValue, EVENT e = EVENT.NONE)
    {
        this.key = key;
        eventType = e;
        value = ObscuredPrefs.GetInt(key, defaultValue);
        isDirty = false;
    }
    public int Value { get { return value; } }
    public bool IsDirty { get { return isDirty; } }

    public void Save() { if (isDirty) { ObscuredPrefs.SetInt(key, value); } }

    public void Add(int inc)
    {
        value += inc;
        isDirty = true;
        if (eventType != EVENT.NONE)
        {
            EventManager.Broadcast(eventType);
        }
    }

    /// <summary>
    /// Changes the value silently; pair a series of these with one BroadCast call so listeners
    /// react once.
    /// </summary>
    public void AddWithoutBroadcast(int inc)
    {
        value += inc;
        isDirty = true;
    }

    /// <summary>
    /// Sends the event without touching the value or the dirty flag.
    /// </summary>
    public void BroadCast()
    {
        if(eventType != EVENT.NONE)
        {
            EventManager.Broadcast(eventType);
        }
    }

    public void Set(int val)
    {
         value = val;
         isDirty = true;
        if (eventType != EVENT.NONE)
        {
            EventManager.Broadcast(eventType);
        }
    }

    /// <summary>
    /// Silent counterpart of Set: marks dirty but notifies no listeners.
    /// </summary>
    public void SetWithoutBroadcast(int val)
    {
        value = val;
        isDirty = true;
    }
}

/// <summary>
/// String counterpart of BoolSave with the same load, dirty-flag and broadcast rules.
/// </summary>
public class StringSave
{
    private ObscuredString value;
    private bool isDirty;

    private string key;
    private EVENT eventType;

    public StringSave(string key, string defaultValue, EVENT e = EVENT.NONE)
    {
        this.key = key;
        eventType = e;
        value = ObscuredPrefs.GetString(key, defaultValue);
        isDirty = false;
    }
    public string Value { get { return value; } }
    public bool IsDirty { get { return isDirty; } }

    public void Save() { if (isDirty) { ObscuredPrefs.SetString(key, value); } }

    /// <summary>
    /// Marks dirty and broadcasts on every call, even when the string is unchanged.
    /// </summary>
    public void Set(string val)
    {
        value = val;
        isDirty = true;
        if (eventType != EVENT.NONE)
        {
            EventManager.Broadcast(eventType);
        }
    }
}
