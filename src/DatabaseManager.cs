/*
 * Keeps game data alive across scenes and loads it on demand. Templates come from Resources and
 * sprites from four AssetBundles that other code must assign before any sprite getter is called.
 * Each kind of data is cached after its first load. Case templates are all loaded on the first
 * case query, and a list sorted by unlock level is built from them. GetWeapon and the random
 * weapon pickers share one weapon cache, so a template loaded by either is reused by both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DatabaseManager : Singleton<DatabaseManager>
{
	[HideInInspector]
	public AssetBundle caseAssets;

	[HideInInspector]
	public AssetBundle weaponAsset;

	[HideInInspector]
	public AssetBundle stickerAsset;

	[HideInInspector]
	public AssetBundle pinsAsset;

	private Dictionary<int, CaseTemplate> caseTemplates;

	private Dictionary<int, WeaponTemplate> weaponTemplates;

	private Dictionary<int, StickerTemplate> stickerTemplates;

	private List<CaseTemplate> casesSortedByUnlLevel;

	private Dictionary<string, Sprite> spritesWeapon;

	private Dictionary<string, Sprite> spritesCases;

	private Dictionary<string, Sprite> spritesStickers;

	private Dictionary<string, Sprite> spritesPins;

	private WeaponList weaponList;

	private List<PinTemplate> pinTemplates;

	private Sprite sprRareItem;

	
	protected override bool IsDontDestroyOnLoad
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Creates every cache empty; the weapon list and rare sprite stay null until first requested.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		this.caseTemplates = new Dictionary<int, CaseTemplate>();
		this.weaponTemplates = new Dictionary<int, WeaponTemplate>();
		this.stickerTemplates = new Dictionary<int, StickerTemplate>();
		this.pinTemplates = new List<PinTemplate>();
		this.weaponList = null;
		this.spritesWeapon = new Dictionary<string, Sprite>();
		this.spritesCases = new Dictionary<string, Sprite>();
		this.spritesStickers = new Dictionary<string, Sprite>();
		this.spritesPins = new Dictionary<string, Sprite>();
		this.sprRareItem = null;
	}

	public WeaponList GetWeaponList()
	{
		if (this.weaponList == null)
		{
			// Loaded once, then reused.
			this.weaponList = Resources.Load<WeaponList>("Lists/0");
		}
		return this.weaponList;
	}

	public List<PinTemplate> GetPinTemplates(int series)
	{
		if (this.pinTemplates.Count == 0)
		{
			// Loads Pins/1 through Pins/33 on the first call only; later calls filter the cached
			// list.
			for (int i = 1; i < 34; i++)
			{
				this.pinTemplates.Add(Resources.Load<PinTemplate>("Pins/" + i));
			}
		}
		List<PinTemplate> list = new List<PinTemplate>();
		for (int i = 0; i < this.pinTemplates.Count; i++)
		{
			if (this.pinTemplates[i].category == series)
			{
				list.Add(this.pinTemplates[i]);
			}
		}
		// Returns a new list of the requested category, ordered by ascending unlockLevel.
		list.Sort((PinTemplate p1, PinTemplate p2) => p1.unlockLevel.CompareTo(p2.unlockLevel));
		return list;
	}

	public Sprite GetWeaponSprite(string name)
	{
		Sprite sprite = null;
		// TryGetValue keeps Add from throwing on a name that is already cached.
		if (!this.spritesWeapon.TryGetValue(name, out sprite))
		{
			Sprite loaded = this.weaponAsset.LoadAsset<Sprite>("Assets/ImageDatabase/Weapons/" + name + ".png");
			// The failure is logged, but the null is still cached, so later calls for the name
			// return null without logging again.
			if (loaded == null)
			{
				Debug.LogException(new Exception("GetWeaponSprite is null Assets/ImageDatabase/Weapons/" + name + ".png"));
			}
			this.spritesWeapon.Add(name, loaded);
			return loaded;
		}
		return sprite;
	}

	public Sprite GetPinSprite(string name)
	{
		Sprite sprite = null;
		if (!this.spritesPins.TryGetValue(name, out sprite))
		{
			Sprite loaded = this.pinsAsset.LoadAsset<Sprite>("Assets/ImageDatabase/Pins/" + name + ".png");
			if (loaded == null)
			{
				Debug.LogException(new Exception("GetPinSprite is null Assets/ImageDatabase/Pins/" + name + ".png"));
			}
			this.spritesPins.Add(name, loaded);
			return loaded;
		}
		return sprite;
	}

	public Sprite GetWeaponRareSprite()
	{
		if (this.sprRareItem == null)
		{
			this.sprRareItem = this.weaponAsset.LoadAsset<Sprite>("Assets/ImageDatabase/Weapons/rare_item.png");
		}
		return this.sprRareItem;
	}

	public Sprite GetCaseSprite(string name)
	{
		Sprite sprite = null;
		if (!this.spritesCases.TryGetValue(name, out sprite))
		{
			Sprite loaded = this.caseAssets.LoadAsset<Sprite>("Assets/ImageDatabase/Cases/" + name + ".png");
			if (loaded == null)
			{
				Debug.LogException(new Exception("GetCaseSprite is null Assets/ImageDatabase/Cases/" + name + ".png"));
			}
			this.spritesCases.Add(name, loaded);
			return loaded;
		}
		return sprite;
	}

	public Sprite GetStickerSprite(string name)
	{
		Sprite sprite = null;
		if (!this.spritesStickers.TryGetValue(name, out sprite))
		{
			// Unlike the other sprite getters, a missing sticker is cached as null without any
			// log.
			Sprite loaded = this.stickerAsset.LoadAsset<Sprite>("Assets/ImageDatabase/Stickers/" + name + ".png");
			this.spritesStickers.Add(name, loaded);
			return loaded;
		}
		return sprite;
	}

	public CaseTemplate GetCase(int id)
	{
		if (this.caseTemplates.Count == 0)
		{
			// An empty cache means the Cases folder was never read, so it is read in full first.
			this.LoadCases();
		}
		CaseTemplate caseTemplate = null;
		if (!this.caseTemplates.TryGetValue(id, out caseTemplate))
		{
			// Only an id absent from that folder gets here; whatever the single load returns, null
			// included, is cached.
			CaseTemplate loaded = Resources.Load<CaseTemplate>("Cases/" + id);
			this.caseTemplates.Add(id, loaded);
			return loaded;
		}
		return caseTemplate;
	}

	public WeaponTemplate GetWeapon(int id)
	{
		WeaponTemplate weaponTemplate = null;
		if (!this.weaponTemplates.TryGetValue(id, out weaponTemplate))
		{
			WeaponTemplate loaded = Resources.Load<WeaponTemplate>("Weapons/" + id);
			// A missing id is not cached, as in the random pickers, which take a cached id as found.
			if (loaded != null)
			{
				this.weaponTemplates.Add(id, loaded);
			}
			return loaded;
		}
		return weaponTemplate;
	}

	public StickerTemplate GetSticker(int id)
	{
		StickerTemplate stickerTemplate = null;
		if (!this.stickerTemplates.TryGetValue(id, out stickerTemplate))
		{
			StickerTemplate loaded = Resources.Load<StickerTemplate>("Stickers/" + id);
			this.stickerTemplates.Add(id, loaded);
			return loaded;
		}
		return stickerTemplate;
	}

	/// <summary>
	/// A duplicate id inside the Cases folder would make Add throw.
	/// </summary>
	private void LoadCases()
	{
		if (this.caseTemplates.Count == 0)
		{
			CaseTemplate[] cases = Resources.LoadAll<CaseTemplate>("Cases");
			for (int i = 0; i < cases.Length; i++)
			{
				this.caseTemplates.Add(cases[i].id, cases[i]);
			}
			this.casesSortedByUnlLevel = this.caseTemplates.Values.ToList<CaseTemplate>();
			// List.Sort is not stable, so cases with equal unlLevel can come out in any order.
			this.casesSortedByUnlLevel.Sort((CaseTemplate p1, CaseTemplate p2) => p1.unlLevel.CompareTo(p2.unlLevel));
		}
	}

	/// <summary>
	/// Both price bounds are inclusive and compare only price[0]; pattern, value and case-of-cases
	/// types are skipped.
	/// </summary>
	public CaseTemplate GetRandomCase(float minPrice, float maxPrice)
	{
		if (this.caseTemplates.Count == 0)
		{
			this.LoadCases();
		}
		List<CaseTemplate> list = new List<CaseTemplate>();
		for (int i = 0; i < this.casesSortedByUnlLevel.Count; i++)
		{
			if (this.casesSortedByUnlLevel[i].price[0] >= minPrice && this.casesSortedByUnlLevel[i].price[0] <= maxPrice && this.casesSortedByUnlLevel[i].caseType != CaseType.PatternCase && this.casesSortedByUnlLevel[i].caseType != CaseType.ValueCase && this.casesSortedByUnlLevel[i].caseType != CaseType.CaseOfCases)
			{
				list.Add(this.casesSortedByUnlLevel[i]);
			}
		}
		// At least one case must match, since indexing an empty list throws.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Unlike GetRandomCase, CaseOfCases types are kept here.
	/// </summary>
	public List<CaseTemplate> GetCasesAtUnlockLevel(int level)
	{
		if (this.caseTemplates.Count == 0)
		{
			this.LoadCases();
		}
		List<CaseTemplate> list = new List<CaseTemplate>();
		for (int i = 0; i < this.casesSortedByUnlLevel.Count; i++)
		{
			if (this.casesSortedByUnlLevel[i].unlLevel == level && this.casesSortedByUnlLevel[i].caseType != CaseType.PatternCase && this.casesSortedByUnlLevel[i].caseType != CaseType.ValueCase)
			{
				list.Add(this.casesSortedByUnlLevel[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Draws random ids until a weapon has any price inside [minPrice, maxPrice]; it returns only
	/// on a match, so the range must be reachable by some weapon.
	/// </summary>
	public WeaponTemplate GetRandomWeaponTemplate(float minPrice, float maxPrice)
	{
		bool found = false;
		while (!found)
		{
			// The int overload excludes the upper bound, so ids run from 7 to 896.
			int id = UnityEngine.Random.Range(7, 897);
			if (!this.weaponTemplates.ContainsKey(id))
			{
				WeaponTemplate weaponTemplate = Resources.Load<WeaponTemplate>("Weapons/" + id);
				if (weaponTemplate != null)
				{
					this.weaponTemplates.Add(id, weaponTemplate);
				}
				else
				{
					// An id with no asset is not cached, so it may be drawn and tried again.
					continue;
				}
			}
			for (int i = 0; i < this.weaponTemplates[id].prices.Length; i++)
			{
				if (this.weaponTemplates[id].prices[i] >= minPrice)
				{
					if (this.weaponTemplates[id].prices[i] <= maxPrice)
					{
						found = true;
						return this.weaponTemplates[id];
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Picks a random weapon whose StatTrak, souvenir or plain prices fall in the range, depending
	/// on the flags.
	/// </summary>
	public WeaponTemplate GetRandomWeaponTemplate(bool statrak, bool souvenir, float minPrice, float maxPrice)
	{
		bool found = false;
		while (!found)
		{
			int id = UnityEngine.Random.Range(7, 897);
			if (!this.weaponTemplates.ContainsKey(id))
			{
				WeaponTemplate weaponTemplate = Resources.Load<WeaponTemplate>("Weapons/" + id);
				if (weaponTemplate != null)
				{
					this.weaponTemplates.Add(id, weaponTemplate);
				}
				else
				{
					continue;
				}
			}
			// StatTrak is checked first. With both flags set, a weapon lacking StatTrak can still
			// qualify through souvenir prices.
			if (statrak && this.weaponTemplates[id].statrak)
			{
				for (int i = 0; i < this.weaponTemplates[id].pricesStatrak.Length; i++)
				{
					if (this.weaponTemplates[id].pricesStatrak[i] >= minPrice)
					{
						if (this.weaponTemplates[id].pricesStatrak[i] <= maxPrice)
						{
							found = true;
							return this.weaponTemplates[id];
						}
					}
				}
			}
			else if (souvenir && this.weaponTemplates[id].souvenier)
			{
				for (int i = 0; i < this.weaponTemplates[id].pricesSouvenier.Length; i++)
				{
					if (this.weaponTemplates[id].pricesSouvenier[i] >= minPrice)
					{
						if (this.weaponTemplates[id].pricesSouvenier[i] <= maxPrice)
						{
							found = true;
							return this.weaponTemplates[id];
						}
					}
				}
			}
			else if (!statrak && !souvenir)
			{
				for (int i = 0; i < this.weaponTemplates[id].prices.Length; i++)
				{
					if (this.weaponTemplates[id].prices[i] >= minPrice)
					{
						if (this.weaponTemplates[id].prices[i] <= maxPrice)
						{
							found = true;
							return this.weaponTemplates[id];
						}
					}
				}
			}
		}
		return null;
	}

	public List<CaseTemplate> GetCasesSortedByUnlLevel()
	{
		if (this.caseTemplates.Count == 0)
		{
			this.LoadCases();
		}
		return this.casesSortedByUnlLevel;
	}
}
