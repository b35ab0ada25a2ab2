/*
 * Holds static game configuration: a table of features keyed by type with their unlock levels, the
 * shop catalogue and a lazily built avatar array. The static constructor fills both tables once,
 * and the helpers answer unlock questions by comparing the player's current rank with a feature's
 * unlock level. Callers get lookups by feature, mini-game type or category index, case-opening
 * slot counts, shop items by category, and the features that unlock at a given rank.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GamesConfig
{
    /// <summary>
    /// Lowest unlock level among Jackpot, Crash and Roulette, computed once in the static
    /// constructor.
    /// </summary>
    private static int GAMBLING_UNLOCK_LVL;
    public const double CHIPS_BUY_MULTI = 100d;
    public const double CHIPS_SELL_MULTI = 120d;

    /// <summary>
    /// Static field initializers run before this body, so shopItems already holds an empty list
    /// when items are added here; features is assigned here before any Add.
    /// </summary>
    static GamesConfig()
    {
        // Dictionary.Add throws on a duplicate key, so each feature type can be registered only
        // once.
        features = new Dictionary<GameFeature.Type, GameFeature>();

        features.Add(GameFeature.Type.Clicker, new GameFeature(GameFeature.Type.Clicker, 0, "GameScr.Title.0", 0, ScreenManager.ScreenType.Games));
        features.Add(GameFeature.Type.Flappy, new GameFeature(GameFeature.Type.Flappy, 1, "GameScr.Title.1", 1, ScreenManager.ScreenType.Games));
        features.Add(GameFeature.Type.Defuse, new GameFeature(GameFeature.Type.Defuse, 5, "GameScr.Title.2", 2, ScreenManager.ScreenType.Games));

        // The four slot features share one title key; GetNumOfMaxCaseOpens reads their unlock
        // levels to count opening slots.
        features.Add(GameFeature.Type.CaseOpenSlot2, new GameFeature(GameFeature.Type.CaseOpenSlot2, 2, "Feature.CaseOpenSlot", 3, ScreenManager.ScreenType.None));
        features.Add(GameFeature.Type.CaseOpenSlot3, new GameFeature(GameFeature.Type.CaseOpenSlot3, 6, "Feature.CaseOpenSlot", 3, ScreenManager.ScreenType.None));
        features.Add(GameFeature.Type.CaseOpenSlot4, new GameFeature(GameFeature.Type.CaseOpenSlot4, 10, "Feature.CaseOpenSlot", 3, ScreenManager.ScreenType.None));
        features.Add(GameFeature.Type.CaseOpenSlot5, new GameFeature(GameFeature.Type.CaseOpenSlot5, 14, "Feature.CaseOpenSlot", 3, ScreenManager.ScreenType.None));

        features.Add(GameFeature.Type.BotActive, new GameFeature(GameFeature.Type.BotActive, 3, "Upgrade.BotAct.Title", 0, ScreenManager.ScreenType.Games));
        features.Add(GameFeature.Type.BotInactive, new GameFeature(GameFeature.Type.BotInactive, 11, "Upgrade.BotIact.Title", 0, ScreenManager.ScreenType.Games));

        features.Add(GameFeature.Type.TradeUp, new GameFeature(GameFeature.Type.TradeUp, 8, "Feature.TradeUp", 4, ScreenManager.ScreenType.Inventory));
        features.Add(GameFeature.Type.Roulette, new GameFeature(GameFeature.Type.Roulette, 7, "Feature.Roulette", 5, ScreenManager.ScreenType.Gamblimg));
        features.Add(GameFeature.Type.Jackpot, new GameFeature(GameFeature.Type.Jackpot, 14, "Feature.Jackpot", 6, ScreenManager.ScreenType.Gamblimg));
        features.Add(GameFeature.Type.Crash, new GameFeature(GameFeature.Type.Crash, 13, "Feature.Crash", 7, ScreenManager.ScreenType.Gamblimg));
        features.Add(GameFeature.Type.QuestSlot2, new GameFeature(GameFeature.Type.QuestSlot2, 4, "Feature.QuestSlot", 8, ScreenManager.ScreenType.Quests));
        features.Add(GameFeature.Type.QuestSlot3, new GameFeature(GameFeature.Type.QuestSlot3, 9, "Feature.QuestSlot", 9, ScreenManager.ScreenType.Quests));
        features.Add(GameFeature.Type.SkinJackpot, new GameFeature(GameFeature.Type.SkinJackpot, 12, "Feature.SkinJackpot", 10, ScreenManager.ScreenType.Gamblimg));

        features.Add(GameFeature.Type.Category1, new GameFeature(GameFeature.Type.Category1, 0, "Feature.Cat", 0, ScreenManager.ScreenType.Inventory));
        features.Add(GameFeature.Type.Category2, new GameFeature(GameFeature.Type.Category2, 3, "Feature.Cat", 0, ScreenManager.ScreenType.Inventory));
        features.Add(GameFeature.Type.Category3, new GameFeature(GameFeature.Type.Category3, 6, "Feature.Cat", 0, ScreenManager.ScreenType.Inventory));
        features.Add(GameFeature.Type.Category4, new GameFeature(GameFeature.Type.Category4, 9, "Feature.Cat", 0, ScreenManager.ScreenType.Inventory));
        features.Add(GameFeature.Type.Category5, new GameFeature(GameFeature.Type.Category5, 13, "Feature.Cat", 0, ScreenManager.ScreenType.Inventory));

        features.Add(GameFeature.Type.CaseBattle, new GameFeature(GameFeature.Type.CaseBattle, 17, "Gambling.Title2", 0, ScreenManager.ScreenType.Gamblimg));

        // If those three features unlock at 14, 13 and 7, the stored level is 7, so gambling opens
        // with the earliest of them.
        GAMBLING_UNLOCK_LVL = Mathf.Min(GetFeature(GameFeature.Type.Jackpot).unlockLevel, GetFeature(GameFeature.Type.Crash).unlockLevel, GetFeature(GameFeature.Type.Roulette).unlockLevel);

        // List order is kept, so GetShopItems returns items in the order they are added here.
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_BOX1, ShopItem.Category.MysteryBox, false, 1, 6));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_BOX2, ShopItem.Category.MysteryBox, false, 2, 7));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_BOX3, ShopItem.Category.MysteryBox, true, 3, 8));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_BOX4, ShopItem.Category.MysteryBox, false, 4, 9));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_COINS1, ShopItem.Category.Money, false, 5, 10));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_COINS2, ShopItem.Category.Money, false, 6, 11));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_COINS3, ShopItem.Category.Money, true, 7, 12));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_NOADS, ShopItem.Category.None, true, 8, 5));

        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_PATTERNCASE1, ShopItem.Category.Cases, false, 10, 1));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_PATTERNCASE2, ShopItem.Category.Cases, true, 11, 1));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_PATTERNCASE3, ShopItem.Category.Cases, false, 12, 1));

        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_CASE_RUBY, ShopItem.Category.Cases, false, 14, 3));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_CASE_SAPHIRE, ShopItem.Category.Cases, false, 15, 4));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_CASE_EMERALD, ShopItem.Category.Cases, false, 13, 0));
        shopItems.Add(new ShopItem(IAPurchaser.PRODUCT_ID_CASE_BLACKPEARL, ShopItem.Category.Cases, false, 16, 2));
    }

    /// <summary>
    /// Filled only by the static constructor; lookups read it without further changes.
    /// </summary>
    private static Dictionary<GameFeature.Type, GameFeature> features;
    private static List<ShopItem> shopItems = new List<ShopItem>();

    private static AvatarData[] avatars = null;

    /// <summary>
    /// Built on first read: slot 0 takes the player's avatar as it is at that moment and slots 1 to
    /// 9 get new AvatarData objects; later reads return the same array.
    /// </summary>
    public static AvatarData[] Avatars
    {
        get
        {
            if (avatars == null)
            {
                avatars = new AvatarData[10];
                avatars[0] = Singleton<PlayerData>.Instance.PlayerAvatar;
                for (int i = 1; i < avatars.Length; i++)
                {
                    avatars[i] = new AvatarData();
                }
            }
            return avatars;
        }
    }

    /// <summary>
    /// A real category returns every item in it, popular or not. Category None means the popular
    /// list instead: every item flagged popular whatever its category.
    /// </summary>
    public static List<ShopItem> GetShopItems(ShopItem.Category category)
    {
        List<ShopItem> items = new List<ShopItem>();
        for (int i = 0; i < shopItems.Count; i++)
        {
            // The None check keeps items stored under None from matching here, so they can only
            // come through the popular branch.
            if (shopItems[i].category == category && category != ShopItem.Category.None)
            {
                items.Add(shopItems[i]);
            }
            else if (category == ShopItem.Category.None && shopItems[i].isPopular)
            {
                // Premium members skip the no-ads product in the popular list.
                if(Singleton<PlayerData>.Instance.PremiumMember.Value && shopItems[i].purchaseKey == IAPurchaser.PRODUCT_ID_NOADS)
                {
                    continue;
                }
                items.Add(shopItems[i]);
            }
        }
        return items;
    }

    public static int StickerSlots(int type)
    {
        // Types 0 through 31 and type 41 get four slots; any other value, negatives included, gets
        // none, so 32 returns 0.
        if (type == 41 || ((type >= 0) && (type <= 31)))
        {
            return 4;
        }
        return 0;
    }

    public static bool IsGamblingUnlocked()
    {
        // Compares against the cached minimum, so gambling counts as unlocked as soon as any of
        // the three games is.
        return Singleton<PlayerData>.Instance.Rank.Value >= GAMBLING_UNLOCK_LVL;
    }

    public static int GetGamblingUnlockLevel()
    {
        return GAMBLING_UNLOCK_LVL;
    }

    /// <summary>
    /// Flappy and Defuse check their own features; Clicker and any other value fall back to the
    /// Clicker feature.
    /// </summary>
    public static bool IsUnlockedGameType(GamesItem.Type type)
    {
        if(type == GamesItem.Type.Flappy)
        {
            return Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.Flappy).unlockLevel;
        }
        else if (type == GamesItem.Type.Defuse)
        {
            return Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.Defuse).unlockLevel;
        }
        else
        {
            return Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.Clicker).unlockLevel;
        }        
    }

    /// <summary>
    /// Uses the same type-to-feature mapping as IsUnlockedGameType, so a locked card's unlock text
    /// matches the check.
    /// </summary>
    public static int GetUnlockLevelNum(GamesItem.Type type)
    {
        if (type == GamesItem.Type.Flappy)
        {
            return GetFeature(GameFeature.Type.Flappy).unlockLevel;
        }
        else if (type == GamesItem.Type.Defuse)
        {
            return GetFeature(GameFeature.Type.Defuse).unlockLevel;
        }
        else
        {
            return GetFeature(GameFeature.Type.Clicker).unlockLevel;
        }
    }

    /// <summary>
    /// Checks from the highest slot down and returns the first the rank reaches. With slot levels
    /// of 2, 6, 10 and 14, rank 9 fails slots 5 and 4, meets slot 3 and returns 3; a rank below 2
    /// returns 1.
    /// </summary>
    public static int GetNumOfMaxCaseOpens()
    {
        if (Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.CaseOpenSlot5).unlockLevel)
        {
            return 5;
        }
        else if (Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.CaseOpenSlot4).unlockLevel)
        {
            return 4;
        }
        else if (Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.CaseOpenSlot3).unlockLevel)
        {
            return 3;
        }
        else if (Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.CaseOpenSlot2).unlockLevel)
        {
            return 2;
        }
        else
            return 1;
    }

    public static GameFeature GetFeature(GameFeature.Type type)
    {
        // The dictionary indexer throws KeyNotFoundException for a type not registered in the
        // static constructor.
        return features[type];
    }

    /// <summary>
    /// Indices 0 to 4 map to Category1 to Category5; any other index is treated as locked.
    /// </summary>
    public static bool IsCategoryUnlocked(int catIdx)
    {
        if (catIdx == 0)
        {
            return Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.Category1).unlockLevel;
        }
        else if (catIdx == 1)
        {
            return Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.Category2).unlockLevel;
        }
        else if (catIdx == 2)
        {
            return Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.Category3).unlockLevel;
        }
        else if (catIdx == 3)
        {
            return Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.Category4).unlockLevel;
        }
        else if (catIdx == 4)
        {
            return Singleton<PlayerData>.Instance.Rank.Value >= GetFeature(GameFeature.Type.Category5).unlockLevel;
        }

        return false;
    }

    public static GameFeature GetCategoryFeature(int catIdx)
    {
        if (catIdx == 0)
        {
            return GetFeature(GameFeature.Type.Category1);
        }
        else if (catIdx == 1)
        {
            return GetFeature(GameFeature.Type.Category2);
        }
        else if (catIdx == 2)
        {
            return GetFeature(GameFeature.Type.Category3);
        }
        else if (catIdx == 3)
        {
            return GetFeature(GameFeature.Type.Category4);
        }
        else if (catIdx == 4)
        {
            return GetFeature(GameFeature.Type.Category5);
        }

        // Out-of-range indices return null, so callers must check before using the result.
        return null;
    }

    /// <summary>
    /// Collects every feature whose unlock level equals level exactly; several can share one level,
    /// and Dictionary enumeration order is not guaranteed, so the list order should not be relied
    /// on.
    /// </summary>
    public static List<GameFeature> GetFeaturesAtLevel(int level)
    {
        List<GameFeature> fs = new List<GameFeature>();
        foreach (KeyValuePair<GameFeature.Type, GameFeature> entry in features)
        {
            if (entry.Value.unlockLevel == level)
            {
                fs.Add(entry.Value);
            }
        }
        return fs;
    }
}
