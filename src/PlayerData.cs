/*
 * Holds the player's whole profile as a singleton: currencies, flags and progress counters in
 * key-based save wrappers, plus section objects such as inventory, quests, daily rewards and
 * stats. Load must run first. It decrypts and parses a main save file and a separate stats file,
 * then builds each section from its JSON branch, or from null when no file exists. Save writes the
 * wrappers and re-encrypts both files. The cloud methods send a combined payload through
 * FirebaseController and merge a downloaded one back in. Quit and focus-loss events trigger a save
 * only once isLoaded is true.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
using System.IO;
using UnityEngine;
using static GameEventsManager;
using Random = UnityEngine.Random;

public class PlayerData : Singleton<PlayerData>
{
	private const string KEY_MONEY = "pdmoney";
	private const string KEY_XP = "pdxp";
	private const string KEY_COINS = "pdcoinnss";
	private const string KEY_LANG = "pdlangnw";
	private const string KEY_SOUNDS = "pdsounds";
	private const string KEY_MUSIC = "pdmusic";
	private const string KEY_RANK = "pdrank";
	/// <summary>
	/// These are the prefs keys holding the file paths of the stats and main save files.
	/// LoadSaveFile resets them to defaults under persistentDataPath when empty or pointing to a
	/// missing folder.
	/// </summary>
	private const string KEY_DATAPATH_STATS = "pi_stspath";
	private const string KEY_DATAPATH = "pi_dtpath";

	public const string KEY_CONSENT_ASKED = "keggrdpask";
	public const string KEY_POWERSAVER = "pdpwrsv";
	public const string KEY_PREMIUMMEMBER = "pdpremmbr";
	public const string KEY_NOADS = "pdnoaddds";
	public const string KEY_NOTIFICATIONS = "pdnotik";
	public const string KEY_FREESPINS = "pdFrespoisns";

	/// <summary>
	/// Written into the stats file and the cloud payload. On a fresh install it is also handed to
	/// PlayerStats as the data version.
	/// </summary>
	private const int STATS_VERSION = 5;

	/// <summary>
	/// Selects which extra stat ChangeMoney increments for positive amounts; Other adds to none
	/// beyond the shared ones.
	/// </summary>
	public enum MoneyTypeEarn
	{
		Other,
		Clicker,
		BotActive,
		BotInactive,
		Flappy,
        Defuse,
	}

	private IntegerSave xp;
	private IntegerSave rank;
	private IntegerSave coins;
	private BoolSave sound;
	private BoolSave music;
	private BoolSave notifications;
	private BoolSave powerSaver;
	private BoolSave premiumMember;
	private BoolSave noads;
	private FloatSave money;
	private StringSave language;

	private IntegerSave freeSpins;

	public IntegerSave Xp
	{
		get
		{
			return xp;
		}
	}

	public IntegerSave Rank
	{
		get
		{
			return rank;
		}
	}

	public StringSave Language
	{
		get
		{
			return language;
		}
	}

	public BoolSave Sound
	{
		get
		{
			return sound;
		}
	}
	public BoolSave Music
	{
		get
		{
			return music;
		}
	}

	public BoolSave Notifications
	{
		get
		{
			return notifications;
		}
	}
	public BoolSave PowerSaver
	{
		get
		{
			return powerSaver;
		}
	}
	public BoolSave PremiumMember
	{
		get
		{
			return premiumMember;
		}
	}
	public BoolSave NoAds
	{
		get
		{
			return noads;
		}
	}
	/// <summary>
	/// Only the value is exposed, so code outside this class changes money through ChangeMoney.
	/// </summary>
	public float MoneyValue
	{
		get
		{
			return money.Value;
		}
	}
	public int CoinsValue
	{
		get
		{
			return coins.Value;
		}
	}
    
	public IntegerSave FreeSpins
	{
		get
		{
			return freeSpins;
		}
	}

	public PlayerTutorial Tutorial
	{
		get
		{
			return tutorial;
		}
	}
	public PlayerPins Pins
	{
		get
		{
			return pins;
		}
	}
	public PlayerInventory Inventory
	{
		get
		{
			return inventory;
		}
	}
	public PlayerUpgrades Upgrades
	{
		get
		{
			return upgrades;
		}
	}
	public PlayerQuests Quests
	{
		get
		{
			return quests;
		}
	}
	public PlayerBoosts Boosts
	{
		get
		{
			return boosts;
		}
	}
	public PlayerSession SessionInfo
	{
		get
		{
			return sessionInfo;
		}
	}
	public PlayerStats Stats
	{
		get
		{
			return stats;
		}
	}
	public PlayerDailyReward DailyReward
	{
		get
		{
			return dailyReward;
		}
	}
	public AvatarData PlayerAvatar
	{
		get
		{
			return playerAvatar;
		}
	}

	public PlayerOffer PlayerOffer
	{
		get
		{
			return playerOffer;
		}
	}

	private PlayerInventory inventory;
	private PlayerPins pins;
	private PlayerUpgrades upgrades;
	private PlayerQuests quests;
	private PlayerBoosts boosts;
	private PlayerSession sessionInfo;
	private PlayerStats stats;
	private PlayerTutorial tutorial;
	private PlayerDailyReward dailyReward;
	private AvatarData playerAvatar;
	private PlayerOffer playerOffer;

	/// <summary>
	/// Parsed contents of the main and stats files; each stays null when its file does not exist.
	/// </summary>
	private JSONNode savedJSON;
	private JSONNode savedJSONStats;

	/// <summary>
	/// Refilled on every Load with five random values from 0 to 14 (the integer Range upper bound
	/// is exclusive) and not written to any save.
	/// </summary>
	[HideInInspector]
	public int[] rouletteHistory;

	public bool IsLoaded
	{
		get
		{
			return isLoaded;
		}
	}
	/// <summary>
	/// False from OnAwake until Load finishes and again while cloud data is applied, so the quit
	/// and focus handlers skip saving half-built state.
	/// </summary>
	private bool isLoaded;
	protected override bool IsDontDestroyOnLoad
	{
		get
		{
			return true;
		}
	}
	
	protected override void OnAwake()
	{
		base.OnAwake();
		isLoaded = false;
	}

	/// <summary>
	/// The files are read before anything else so savedJSON is ready when the sections are built.
	/// haveSave is true if either file exists, and its inverse is passed to the tutorial.
	/// </summary>
	public void Load()
	{
		bool haveSave = LoadSaveFile();
		rouletteHistory = new int[5];
		for (int i = 0; i < rouletteHistory.Length; i++)
		{
			rouletteHistory[i] = Random.Range(0, 15);
		}

		// Money defaults to 10; a negative stored value is clamped to 0.
		money = new FloatSave(KEY_MONEY, 10f, EVENT.MONEY);
		if (money.Value < 0f)
		{
			money.Set(0f);
		}
		coins = new IntegerSave(KEY_COINS, 0, EVENT.COINS);

		xp = new IntegerSave(KEY_XP, 0, EVENT.XP);
		rank = new IntegerSave(KEY_RANK, 0, EVENT.RANK);
		sound = new BoolSave(KEY_SOUNDS, true);
		music = new BoolSave(KEY_MUSIC, true);
		powerSaver = new BoolSave(KEY_POWERSAVER, false);
		premiumMember = new BoolSave(KEY_PREMIUMMEMBER, false);
		noads = new BoolSave(KEY_NOADS, false);
		language = new StringSave(KEY_LANG, Util.GetSystemLanguage());
		notifications = new BoolSave(KEY_NOTIFICATIONS, true);
		freeSpins = new IntegerSave(KEY_FREESPINS, 0);

		upgrades = new PlayerUpgrades();
		inventory = new PlayerInventory(savedJSON == null ? null : savedJSON["inventory"]);
		quests = new PlayerQuests(savedJSON == null ? null : savedJSON["quests"]);
		boosts = new PlayerBoosts(savedJSON == null ? null : savedJSON["boosts"]);
		sessionInfo = new PlayerSession(savedJSON == null ? null : savedJSON["session"]);
		// Without a stats file the current STATS_VERSION is passed; otherwise the version stored
		// in that file is used.
		stats = new PlayerStats(savedJSONStats == null ? null : savedJSONStats["stats"], savedJSONStats == null ? STATS_VERSION : savedJSONStats["version"].AsInt);
		pins = new PlayerPins(savedJSON == null ? null : savedJSON["pin"]);
		dailyReward = new PlayerDailyReward(savedJSON == null ? null : savedJSON["daily"]);
		playerAvatar = new AvatarData(savedJSON == null ? null : savedJSON["avatar"]);
        // Built after the avatar because it needs the player name.
        tutorial = new PlayerTutorial(!haveSave, playerAvatar.playerName);
        playerOffer = new PlayerOffer(savedJSON == null ? null : savedJSON["offer"]);
		// The power saver setting caps the frame rate at 30, otherwise 60.
		Application.targetFrameRate = powerSaver.Value ? 30 : 60;

		isLoaded = true;
	}

	/// <summary>
	/// Requires Load to have run, since every wrapper and section is dereferenced. The main file is
	/// tagged version 1, while the stats file carries STATS_VERSION separately.
	/// </summary>
	public void Save()
	{
		xp.Save();
		rank.Save();
		money.Save();
		sound.Save();
		notifications.Save();
		freeSpins.Save();
		powerSaver.Save();
		premiumMember.Save();
		noads.Save();
		music.Save();
		coins.Save();
		language.Save();
		tutorial.Save();

		JSONObject data = new JSONObject();
		data.Add("version", 1);
		data.Add("inventory", inventory.Save());
		data.Add("quests", quests.Save());
		data.Add("boosts", boosts.Save());
		data.Add("session", sessionInfo.Save());
		data.Add("pin", pins.Save());
		data.Add("daily", dailyReward.Save());
		data.Add("avatar", playerAvatar.Save());
		data.Add("offer", PlayerOffer.Save());
		upgrades.Save();

		JSONObject statsData = new JSONObject();
		statsData.Add("version", STATS_VERSION);
		statsData.Add("stats", stats.Save());

		// If the stored path is not writable or its folder is gone, the path is reset to the default
		// under persistentDataPath and the write is tried once more. A second failure is not caught.
		try
		{
			File.WriteAllText(ObscuredPrefs.GetString(KEY_DATAPATH), StringDecryptor.EncryptString(data.ToString(), "SAVE_KEY_PLACEHOLDER"));
		}
		catch (System.Exception e) when (e is System.UnauthorizedAccessException || e is DirectoryNotFoundException)
		{
			ObscuredPrefs.SetString(KEY_DATAPATH, Application.persistentDataPath + "/data.gd");
			File.WriteAllText(ObscuredPrefs.GetString(KEY_DATAPATH), StringDecryptor.EncryptString(data.ToString(), "SAVE_KEY_PLACEHOLDER"));
		}

		try
		{
			File.WriteAllText(ObscuredPrefs.GetString(KEY_DATAPATH_STATS), StringDecryptor.EncryptString(statsData.ToString(), "SAVE_KEY_PLACEHOLDER"));
		}
		catch (System.Exception e) when (e is System.UnauthorizedAccessException || e is DirectoryNotFoundException)
		{
			ObscuredPrefs.SetString(KEY_DATAPATH_STATS, Application.persistentDataPath + "/stats.gd");
			File.WriteAllText(ObscuredPrefs.GetString(KEY_DATAPATH_STATS), StringDecryptor.EncryptString(statsData.ToString(), "SAVE_KEY_PLACEHOLDER"));
		}
	}

	/// <summary>
	/// The cloud payload differs from the local files. It stores currency and purchase flags by
	/// value, upgrades as JSON and stats inline with stats_ver, adds the promo code only when one
	/// is set, and leaves out session and offer data. The callback is optional and receives the
	/// Firebase result.
	/// </summary>
	public void SaveToClound(Action<bool> callback)
	{
		JSONObject data = new JSONObject();
		data.Add("xp", xp.Value);
		data.Add("rank", rank.Value);
		data.Add("money", money.Value);
		data.Add("coins", coins.Value);
		data.Add("premium", premiumMember.Value);
		data.Add("noads", noads.Value);
		data.Add("upgrades", upgrades.SaveToJSON());
		data.Add("version", 1);
		data.Add("inventory", inventory.Save());
		data.Add("quests", quests.Save());
		data.Add("boosts", boosts.Save());
		data.Add("pin", pins.Save());
		data.Add("daily", dailyReward.Save());
		data.Add("avatar", playerAvatar.Save());

		string promo_code = ObscuredPrefs.GetString(PromoCodeUI.KEY_PROMO, string.Empty);
		if (promo_code != string.Empty)
		{
			data.Add("promo", promo_code);
		}

		data.Add("stats", stats.Save());
		data.Add("stats_ver", STATS_VERSION);
		FirebaseController.Instance.SaveData(data.ToString(), (result) =>
		{
			if (callback != null)
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// On success the raw string is parsed and passed on; on failure the callback gets null, which
	/// callers must check before calling SetLoadedDataFromCloud.
	/// </summary>
	public void LoadFromClound(Action<JSONNode> callback)
	{
		FirebaseController.Instance.LoadData((succ, data) =>
		{
			if (succ)
			{
				if (callback != null)
				{
					callback(JSON.Parse(data));
				}
			}
			else if (callback != null)
			{
				callback(null);
			}
		});
	}


	/// <summary>
	/// Only keys present in the data replace local values, and sections are rebuilt as new objects.
	/// Premium and no-ads are applied only while the local flag is false, so a purchase owned
	/// locally is never cleared. Stats need both stats and stats_ver. Session, tutorial and offer
	/// are left untouched, and nothing is written to disk here.
	/// </summary>
	public void SetLoadedDataFromCloud(JSONNode data)
	{
		isLoaded = false;

		if (data["money"] != null)
		{
			money.Set(data["money"].AsFloat);
		}
		if (money.Value < 0f)
		{
			money.Set(0f);
		}
		if (data["coins"] != null)
		{
			coins.Set(data["coins"].AsInt);
		}
		if (data["premium"] != null)
		{
			if (!premiumMember.Value)
			{
				premiumMember.Set(data["premium"].AsBool);
			}
		}
		if (data["noads"] != null)
		{
			if (!noads.Value)
			{
				noads.Set(data["noads"].AsBool);
			}
		}
		if (data["xp"] != null)
		{
			xp.Set(data["xp"].AsInt);
		}
		if (data["rank"] != null)
		{
			rank.Set(data["rank"].AsInt);
		}
		if (data["upgrades"] != null)
		{
			upgrades.LoadFromJSON(data["upgrades"].AsArray);
		}
		if (data["inventory"] != null)
		{
			inventory = new PlayerInventory(data["inventory"]);
		}
		if (data["quests"] != null)
		{
			quests = new PlayerQuests(data["quests"]);
		}
		if (data["boosts"] != null)
		{
			boosts = new PlayerBoosts(data["boosts"]);
		}
		if (data["pin"] != null)
		{
			pins = new PlayerPins(data["pin"]);
		}
		if (data["daily"] != null)
		{
			dailyReward = new PlayerDailyReward(data["daily"]);
		}
		if (data["avatar"] != null)
		{
			playerAvatar = new AvatarData(data["avatar"]);
		}
		if (data["promo"] != null)
		{
			ObscuredPrefs.SetString(PromoCodeUI.KEY_PROMO, (string)data["promo"]);
		}

		if (data["stats"] != null && data["stats_ver"] != null)
		{
			stats = new PlayerStats(data["stats"], data["stats_ver"].AsInt);
		}

		isLoaded = true;

		// Broadcast after isLoaded is restored so listeners see a complete profile.
		EventManager.Broadcast(EVENT.PROFILE_CHANGE);
	}

	private void OnApplicationQuit()
	{
		if (!isLoaded)
			return;
		// The session is updated before saving so the written session data includes this quit.
		sessionInfo.OnApplicationQuit();
		Save();
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		if (!isLoaded)
			return;
		// Losing focus saves immediately; regaining it resumes the session and shows an
		// interstitial once ads are initialized.
		if (!hasFocus)
		{
			sessionInfo.OnApplicationPause();
			Save();
		}
		else
		{
			sessionInfo.OnApplicationResume();
			if (AdsManager.Instance.IsInitialized)
			{
				AdsManager.Instance.ShowInterstitial(Analytics.VIDEO_LOCATION.GameResume);
			}
		}
	}

	/// <summary>
	/// Negative values are subtracted with no clamp and no stat change. For a positive amount, stat
	/// 100 is raised to the new balance when lower (a running maximum), stat 101 accumulates the
	/// amount, and one type-specific stat is added. Example: balance 50 plus 20 gives 70, and stat
	/// 100 at 60 becomes 70.
	/// </summary>
	public void ChangeMoney(float value, MoneyTypeEarn type = MoneyTypeEarn.Other)
	{
		money.Add(value);
		if (value > 0)
		{
			if (stats.GetStat(100).Value < MoneyValue)
			{
				stats.SetValue(100, MoneyValue);
			}
			stats.ChangeValue(101, value);
			if (type == MoneyTypeEarn.Clicker)
			{
				stats.ChangeValue(102, value);
			}
			else if (type == MoneyTypeEarn.Defuse)
			{
				stats.ChangeValue(109, value);
			}
			else if (type == MoneyTypeEarn.BotActive)
			{
				stats.ChangeValue(104, value);
			}
			else if (type == MoneyTypeEarn.BotInactive)
			{
				stats.ChangeValue(105, value);
			}
			else if (type == MoneyTypeEarn.Flappy)
			{
				stats.ChangeValue(106, value);
			}
		}
	}

	/// <summary>
	/// The balance is clamped at 0 on both paths; with 3 coins, a value of -5 leaves 0. The
	/// non-broadcasting path lets callers update silently and announce later with
	/// UpdateCoinsBalanceText. For positive values, stat 300 tracks the highest balance and stat
	/// 301 the total earned.
	/// </summary>
	public void ChangeCoins(int value, bool broadcast = true)
	{
		if (broadcast)
		{
			coins.Add(value);
			if (coins.Value < 0)
			{
				coins.Set(0);
			}
		}
		else
		{
			coins.AddWithoutBroadcast(value);
			if (coins.Value < 0)
			{
				coins.SetWithoutBroadcast(0);
			}
		}
		if (value > 0)
		{
			if (stats.GetStat(300).Value < CoinsValue)
			{
				stats.SetValue(300, CoinsValue);
			}
			stats.ChangeValue(301, value);
		}
	}

	public void UpdateCoinsBalanceText()
    {
		coins.BroadCast();
	}

	/// <summary>
	/// Paths are reset to defaults before reading, so a missing entry or vanished folder falls back
	/// to persistentDataPath. Each existing file is decrypted, parsed and logged through
	/// Util.LogDev, and the result is true if either file was found.
	/// </summary>
	private bool LoadSaveFile()
	{
		bool haveSave = false;

		// A stored path whose folder is gone (the data folder moved) is reset as well.
		if (ObscuredPrefs.GetString(KEY_DATAPATH, string.Empty) == string.Empty || !Directory.Exists(Path.GetDirectoryName(ObscuredPrefs.GetString(KEY_DATAPATH))))
		{
			ObscuredPrefs.SetString(KEY_DATAPATH, Application.persistentDataPath + "/data.gd");
		}
		
		if (ObscuredPrefs.GetString(KEY_DATAPATH_STATS, string.Empty) == string.Empty || !Directory.Exists(Path.GetDirectoryName(ObscuredPrefs.GetString(KEY_DATAPATH_STATS))))
		{
			ObscuredPrefs.SetString(KEY_DATAPATH_STATS, Application.persistentDataPath + "/stats.gd");
		}

		if (File.Exists(ObscuredPrefs.GetString(KEY_DATAPATH)))
		{
			string data = StringDecryptor.DecryptString(File.ReadAllText(ObscuredPrefs.GetString(KEY_DATAPATH)), "SAVE_KEY_PLACEHOLDER");
			savedJSON = JSON.Parse(data);
			Util.LogDev(data);
			haveSave = true;
		}

		if (File.Exists(ObscuredPrefs.GetString(KEY_DATAPATH_STATS)))
		{
			string data = StringDecryptor.DecryptString(File.ReadAllText(ObscuredPrefs.GetString(KEY_DATAPATH_STATS)), "SAVE_KEY_PLACEHOLDER");
			savedJSONStats = JSON.Parse(data);
			Util.LogDev(data);

			haveSave = true;
		}

		return haveSave;
	}
}

public static class PlayerDataHelper
{
	/// <summary>
	/// Adds count units of val XP; each available XP boost charge doubles one unit and is consumed.
	/// Example: val 10, count 5 and 2 charges gives 10*2*2 + 3*10 = 70 XP, uses both charges and
	/// shows "20XP x2" and "30XP". With 7 charges all five units double to 100 XP and 2 charges
	/// remain. The popup text shows the undoubled amount.
	/// </summary>
	public static void ChangeXP(int val, int count = 1)
	{
		if (PlayerData.Instance.Boosts.IsAvailableXP())
		{
			int boostCount = PlayerData.Instance.Boosts.GetXPCount();
			if (boostCount >= count)
			{
				PlayerData.Instance.Boosts.ChangeXP(-count);
				PlayerData.Instance.Xp.Add(val * count * 2);
                ClicksTextController.Instance.ShowTextPointerPos(val * count + "XP x2", ClicksTextController.COLOR_XP);
			}
			else
			{
				PlayerData.Instance.Xp.Add(
					val * boostCount * 2 + (count - boostCount) * val);
				PlayerData.Instance.Boosts.ChangeXP(-boostCount);
				ClicksTextController.Instance.ShowTextPointerPos(val * boostCount + "XP x2", ClicksTextController.COLOR_XP);
				ClicksTextController.Instance.ShowTextPointerPos((count - boostCount) * val + "XP", ClicksTextController.COLOR_XP, false, 0.8f);
			}
		}
		else
		{
			PlayerData.Instance.Xp.Add(val * count);
			ClicksTextController.Instance.ShowTextPointerPos(val * count + "XP", ClicksTextController.COLOR_XP);
		}
	}
}
