/*
 * Keeps a player's owned cases as a case id to count map, plus one mixed list of WeaponItem and
 * StickerItem entries, along with display settings (sort mode, show-only mode, rarity filter) and
 * editable category names. Load rebuilds all of this from a SimpleJSON node, and Save writes the
 * same keys back out. Methods that add or remove cases or items change the shared collections,
 * then broadcast INV_CASES or INV_SKINS, and can open a dialog. Query methods never change the
 * inventory; they build new lists by item kind, flags, price or category. The summary properties
 * only reflect the last CalculateInventoryWorth call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using SimpleJSON;
using I2.Loc;

public class PlayerInventory
{
    /// <summary>
    /// Maps each case id to how many the player owns. ChangeCaseCount deletes an entry once its
    /// count falls to zero or below.
    /// </summary>
    private Dictionary<int, int> cases;
    /// <summary>
    /// Holds both WeaponItem and StickerItem objects, despite the field name. SortWeapons reorders
    /// it in place after items are added.
    /// </summary>
    private List<Item> weapons;
    /// <summary>
    /// A rising stamp handed out by GetWeaponCounter. It is saved as "cnt", so stamps keep
    /// increasing across sessions instead of restarting.
    /// </summary>
    private int weaponTimeCounter;
    /// <summary>
    /// SortWeapons reads this as 0 = timestamp, 1 = price, 2 = rarity. These codes are not the
    /// SortType enum values, where Timestamp is 1.
    /// </summary>
    private int sorting = 0;
    /// <summary>
    /// Mode code read by ApplyFilter; the legend is written inside that method.
    /// </summary>
    private int showOnly;
    /// <summary>
    /// Rarity values to keep in ApplyFilter. An empty list means rarity is not filtered at all.
    /// </summary>
    private List<int> rarityFilter;
    /// <summary>
    /// Starts with localized labels: a default one followed by four numbered custom ones. Load
    /// overwrites these with the saved strings. Saved names therefore stay in whatever language
    /// they were stored in.
    /// </summary>
    public string[] categoryNames = new string[] { LocalizationManager.GetTranslation("Common.Default"), string.Format(LocalizationManager.GetTranslation("Common.Custom.Arg"), 1), string.Format(LocalizationManager.GetTranslation("Common.Custom.Arg"), 2), string.Format(LocalizationManager.GetTranslation("Common.Custom.Arg"), 3), string.Format(LocalizationManager.GetTranslation("Common.Custom.Arg"), 4) };
    public enum SortType
    {
        None,
        Timestamp,
        Price,
        Rarity,
    }

    public PlayerInventory(JSONNode savedData)
    {
        Load(savedData);
    }

    public Dictionary<int, int> Cases
    {
        get
        {
            return cases;
        }
    }

    public List<Item> Weapons
    {
        get
        {
            return weapons;
        }
    }

    public int Sorting
    {
        get
        {
            return sorting;
        }

        set
        {
            sorting = value;
        }
    }

    public int ShowOnly
    {
        get
        {
            return showOnly;
        }

        set
        {
            showOnly = value;
        }
    }

    public List<int> RarityFiter
    {
        get
        {
            return rarityFilter;
        }

        set
        {
            rarityFilter = value;
        }
    }

    /// <summary>
    /// Writes the top-level keys "names", "cnt", "cases", "sorting", "showOnly", "rarfil" and
    /// "weapons". Weapons and stickers share the "weapons" array. Only weapon entries carry "fl",
    /// and Load relies on that key to tell the two kinds apart. Items that are neither WeaponItem
    /// nor StickerItem are not written.
    /// </summary>
    public JSONObject Save()
    {
        JSONObject obj = new JSONObject();

        JSONArray jsonCases = new JSONArray();
        JSONArray catNames = new JSONArray();
        for (int i = 0; i < categoryNames.Length; ++i)
        {
            catNames.Add(categoryNames[i]);
        }
        obj.Add("names", catNames);
        obj.Add("cnt", weaponTimeCounter);
        obj.Add("cases", jsonCases);
        foreach (var pair in cases)
        {
            JSONObject c = new JSONObject();
            c.Add("id", new JSONNumber(pair.Key));
            c.Add("cnt", new JSONNumber(pair.Value));
            jsonCases.Add(c);
        }

        JSONArray jsonWeapons = new JSONArray();
        obj.Add("sorting", sorting);
        obj.Add("showOnly", showOnly);
        JSONArray jsonRatFilter = new JSONArray();
        for (int i = 0; i < rarityFilter.Count; ++i)
        {
            jsonRatFilter.Add(rarityFilter[i]);
        }
        obj.Add("rarfil", jsonRatFilter);
        obj.Add("weapons", jsonWeapons);
        foreach (var w in weapons)
        {
            if (w is WeaponItem)
            {
                WeaponItem item = (WeaponItem)w;
                JSONObject c = new JSONObject();
                c.Add("id", item.id);
                c.Add("fl", item.floatVal);
                // The optional keys "st", "sv", "ph" and "stc" are written only when set. On
                // reading, a missing "st" or "sv" gives AsInt 0, which means false.
                if (item.statrak) {
                    c.Add("st", 1);
                }
                if (item.souvenier) {
                    c.Add("sv", 1);
                }
                c.Add("cnt", item.timeCounter);
                c.Add("cat", item.category);
                if (item.phaseIdx >= 0) {
                    c.Add("ph", item.phaseIdx);
                }
                if (item.stickers != null && item.stickers.Length > 0) {
                    JSONArray jsonStickers = new JSONArray();
                    for (int i = 0; i < item.stickers.Length; ++i) {
                        jsonStickers.Add(item.stickers[i]);
                    }
                    c.Add("stc", jsonStickers);
                }
                jsonWeapons.Add(c);
            }
            else if (w is StickerItem)
            {
                JSONObject d = new JSONObject();
                d.Add("id", w.id);
                d.Add("cnt", w.timeCounter);
                d.Add("cat", w.category);
                jsonWeapons.Add(d);
            }
        }
        return obj;
    }

    /// <summary>
    /// Resets every field first, so a null node leaves an empty inventory with default settings. In
    /// that case categoryNames keep their localized defaults.
    /// </summary>
    void Load(JSONNode Node)
    {
        cases = new Dictionary<int, int>();
        weapons = new List<Item>();
        weaponTimeCounter = 0;
        sorting = 0;
        showOnly = 0;
        rarityFilter = new List<int>();
        if (Node == null)
        {
            return;
        }
        int catNameCount = Node["names"].AsArray.Count;
        // Saved names overwrite categoryNames slot by slot, starting at index 0.
        for (int i = 0; i < catNameCount; ++i)
        {
            categoryNames[i] = (string)Node["names"][i];
        }
        weaponTimeCounter = Node["cnt"].AsInt;
        int casesCount = Node["cases"].AsArray.Count;
        for (int i = 0; i < casesCount; ++i)
        {
            // Dictionary.Add throws ArgumentException if the saved array repeats a case id.
            cases.Add(Node["cases"][i]["id"].AsInt, Node["cases"][i]["cnt"].AsInt);
        }
        sorting = Node["sorting"].AsInt;
        showOnly = Node["showOnly"].AsInt;
        int ratFilCount = Node["rarfil"].AsArray.Count;
        for (var i = 0; i < ratFilCount; ++i)
        {
            rarityFilter.Add(Node["rarfil"][i].AsInt);
        }
        int weaponsCount = Node["weapons"].AsArray.Count;
        for (int i = 0; i < weaponsCount; ++i)
        {
            // An entry with an "fl" key becomes a WeaponItem; every other entry is read as a
            // StickerItem.
            if (Node["weapons"][i]["fl"] != null)
            {
                WeaponItem item = new WeaponItem();
                item.id = Node["weapons"][i]["id"].AsInt;
                item.floatVal = Node["weapons"][i]["fl"].AsFloat;
                item.statrak = Node["weapons"][i]["st"].AsInt == 1;
                item.souvenier = Node["weapons"][i]["sv"].AsInt == 1;
                item.timeCounter = Node["weapons"][i]["cnt"].AsInt;
                item.category = Node["weapons"][i]["cat"].AsInt;
                // When "ph" is absent, phaseIdx keeps the value WeaponItem gives it on
                // construction. Save skips negative phases.
                if (Node["weapons"][i]["ph"] != null)
                {
                    item.phaseIdx = Node["weapons"][i]["ph"].AsInt;
                }
                if (Node["weapons"][i]["stc"] != null) {
                    int stickerCount = Node["weapons"][i]["stc"].AsArray.Count;
                    item.stickers = new int[stickerCount];
                    for (int j = 0; j < stickerCount; ++j) {
                        item.stickers[j] = (int)Node["weapons"][i]["stc"][j];
                    }
                }
                weapons.Add(item);
            }
            else
            {
                StickerItem item = new StickerItem();
                item.id = Node["weapons"][i]["id"].AsInt;
                item.timeCounter = Node["weapons"][i]["cnt"].AsInt;
                item.category = Node["weapons"][i]["cat"].AsInt;
                weapons.Add(item);
            }
        }
        // InitData runs only after the whole list is built, once per loaded item.
        foreach (var w in weapons)
        {
            w.InitData();
        }
    }

    /// <summary>
    /// Adds count, which may be negative, to the stored amount. Example: holding 2 of case 7,
    /// ChangeCaseCount(7, 1) stores 3. Holding 3, ChangeCaseCount(7, -3) reaches 0 and removes the
    /// entry.
    /// </summary>
    public void ChangeCaseCount(int id, int count, bool showDialog = true, bool broadcast = true)
    {
        int caseCount = 0;
        if (cases.TryGetValue(id, out caseCount))
        {
            cases[id] = caseCount + count;
            if (cases[id] <= 0)
            {
                cases.Remove(id);
            }
        }
        else
        {
            // An id not yet present is stored with count exactly as passed; the zero-or-below
            // removal check is not applied on this path.
            cases.Add(id, count);
        }
        // After a removal down to zero, cases[id] no longer exists, so the dialog shows a count of 0.
        if (showDialog)
        {
            cases.TryGetValue(id, out caseCount);
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowNewCase(id, caseCount, count);
        }
        if (broadcast)
        {
            EventManager.Broadcast(EVENT.INV_CASES);
        }
    }

    /// <summary>
    /// Broadcasts INV_SKINS before re-sorting, so listeners run while the new item is still at the
    /// end of the list. The AddWeapons overloads sort first and broadcast afterwards.
    /// </summary>
    public void AddWeapon(Item w, bool showDialog = true)
    {
        weapons.Add(w);
        EventManager.Broadcast(EVENT.INV_SKINS);
        SortWeapons();
        if (showDialog) {
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseOpenNew(new Item[] { w });
        }
    }

    /// <summary>
    /// The three AddWeapons overloads append every element, re-sort once, and broadcast once. Only
    /// the array overload can show the new-items dialog.
    /// </summary>
    public void AddWeapons(List<WeaponItem> w)
    {
        for (int i = 0; i < w.Count; i++)
        {
            weapons.Add(w[i]);
        }
        SortWeapons();
        EventManager.Broadcast(EVENT.INV_SKINS);
    }

    public void AddWeapons(List<Item> w)
    {
        for (int i = 0; i < w.Count; i++)
        {
            weapons.Add(w[i]);
        }
        SortWeapons();
        EventManager.Broadcast(EVENT.INV_SKINS);
    }

    public void AddWeapons(Item[] w, bool showDialog = true)
    {
        for (int i = 0; i < w.Length; i++)
        {
            weapons.Add(w[i]);
        }
        SortWeapons();
        EventManager.Broadcast(EVENT.INV_SKINS);
        if (showDialog) {
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseOpenNew(w);
        }
    }

    /// <summary>
    /// Returns a new list, so changing it does not change the inventory; the StickerItem objects
    /// themselves are shared. GetStickersAsItem works the same way but returns the result typed as
    /// Item.
    /// </summary>
    public List<StickerItem> GetStickers()
    {
        List <StickerItem> result = new List<StickerItem>();
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i] is StickerItem)
            {
                result.Add((StickerItem)weapons[i]);
            }
        }
        return result;
    }

    public List<Item> GetStickersAsItem()
    {
        List<Item> result = new List<Item>();
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i] is StickerItem)
            {
                result.Add(weapons[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// GetKnifes, GetGloves and GetGunsOnly keep only WeaponItem entries whose type passes the
    /// matching ItemTypeHelper check. Stickers are always left out.
    /// </summary>
    public List<Item> GetKnifes() {
        List<Item> result = new List<Item>();
        for (int i = 0; i < weapons.Count; i++) {
            if (weapons[i] is WeaponItem && ItemTypeHelper.IsKnife(weapons[i].type)) {
                result.Add(weapons[i]);
            }
        }
        return result;
    }

    public List<Item> GetGloves() {
        List<Item> result = new List<Item>();
        for (int i = 0; i < weapons.Count; i++) {
            if (weapons[i] is WeaponItem && ItemTypeHelper.IsGloves(weapons[i].type)) {
                result.Add(weapons[i]);
            }
        }
        return result;
    }

    public List<Item> GetGunsOnly() {
        List<Item> result = new List<Item>();
        for (int i = 0; i < weapons.Count; i++) {
            if (weapons[i] is WeaponItem && ItemTypeHelper.IsWeapon(weapons[i].type)) {
                result.Add(weapons[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Only WeaponItem entries are considered. The statrakOnly and souvenirOnly flags each discard
    /// items that lack that flag. A sorting of None keeps inventory order.
    /// </summary>
    public List<Item> GetItems(bool statrakOnly, bool souvenirOnly, float minPrice, float maxPrice, SortType sorting = SortType.None)
    {
        List<Item> result = new List<Item>();
        foreach (var w in weapons)
        {
            if (w is WeaponItem)
            {
                WeaponItem weapon = (WeaponItem)w;
                if (statrakOnly && !weapon.statrak)
                {
                    continue;
                }
                if (souvenirOnly && !weapon.souvenier)
                {
                    continue;
                }
                // The value tested is skin price plus sticker price, with both bounds inclusive.
                // Example: price 8 and stickerPrice 2 gives 10, which passes minPrice 10 and
                // maxPrice 10.
                if (weapon.price + weapon.stickerPrice >= minPrice && weapon.price + weapon.stickerPrice <= maxPrice)
                {
                    result.Add(weapon);
                }
            }
        }
        if (sorting != SortType.None)
        {
            SortList(sorting, result);
        }
        return result;
    }

    /// <summary>
    /// Returns a new list holding the items from the input that match the restriction. A filterType
    /// with no branch below returns an empty list.
    /// </summary>
    public List<Item> FilterItemsBy(List<Item> items, PinTemplateQuest.PinTemplateQuestRestriction.Type filterType, int filterValue)
    {
        List<Item> resultItems = new List<Item>();
        if (filterType == PinTemplateQuest.PinTemplateQuestRestriction.Type.ID)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].id == filterValue)
                {
                    resultItems.Add(items[i]);
                }
            }
        }
        else if (filterType == PinTemplateQuest.PinTemplateQuestRestriction.Type.Case)
        {
            // Gets the case's item ids from the database, then keeps inventory items whose id is
            // among them.
            int[] skinIds = Singleton<DatabaseManager>.Instance.GetCase(filterValue).items;
            List<int> skinIdsList = new List<int>();
            for (int i = 0; i < skinIds.Length;i++)
            {
                skinIdsList.Add(skinIds[i]);
            }
            for (int i = 0; i < items.Count;i++)
            {
                if (skinIdsList.Contains(items[i].id))
                {
                    resultItems.Add(items[i]);
                }
            }
        }
        else if (filterType == PinTemplateQuest.PinTemplateQuestRestriction.Type.MinValue)
        {
            // Compares the base price only; sticker value is not added here, unlike GetItems.
            double value = filterValue;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].price >= value)
                {
                    resultItems.Add(items[i]);
                }
            }
        }
        else if (filterType == PinTemplateQuest.PinTemplateQuestRestriction.Type.Rarity)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].rarity == filterValue)
                {
                    resultItems.Add(items[i]);
                }
            }
        }
        else if (filterType == PinTemplateQuest.PinTemplateQuestRestriction.Type.Souvenir)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is WeaponItem && ((WeaponItem)items[i]).souvenier)
                {
                    resultItems.Add(items[i]);
                }
            }
        }
        else if (filterType == PinTemplateQuest.PinTemplateQuestRestriction.Type.Statrak)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is WeaponItem && ((WeaponItem)items[i]).statrak)
                {
                    resultItems.Add(items[i]);
                }
            }
        }
        else if (filterType == PinTemplateQuest.PinTemplateQuestRestriction.Type.Wear)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Maps each weapon's float value to a wear index with Util.GetWeaponWearIdx and
                // compares that index to filterValue.
                if (items[i] is WeaponItem && Util.GetWeaponWearIdx(((WeaponItem)items[i]).floatVal) == filterValue)
                {
                    resultItems.Add(items[i]);
                }
            }
        }
        else if (filterType == PinTemplateQuest.PinTemplateQuestRestriction.Type.Type)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].type == filterValue)
                {
                    resultItems.Add(items[i]);
                }
            }
        }
        return resultItems;
    }

    /// <summary>
    /// Sorts data in place in descending order, so the newest, most expensive or rarest item comes
    /// first. None, or any other value, leaves the order unchanged.
    /// </summary>
    private void SortList(SortType sorting, List<Item> data)
    {
        switch (sorting)
        {
            case SortType.Timestamp:
                data.Sort((p1, p2) => p2.timeCounter.CompareTo(p1.timeCounter));
                break;
            case SortType.Rarity:
                data.Sort((p1, p2) => p2.rarity.CompareTo(p1.rarity));
                break;
            case SortType.Price:
                data.Sort((p1, p2) => p2.price.CompareTo(p1.price));
                break;
        }
    }

    public List<Item>  GetWeaponsByCategory(int category)
    {
        List<Item> result = new List<Item>();
        foreach (var w in weapons)
        {
            if (w.category == category)
            {
                result.Add(w);
            }
        }
        return result;
    }

    /// <summary>
    /// Applies the showOnly mode first and the rarity filter second. A showOnly code outside 0 to 3
    /// produces an empty result.
    /// </summary>
    public List<Item> ApplyFilter(List<Item> inputItems)
    {
        //Show only: 0 = all, 1 = stickers, 2 = statrak, 3 = souvenir
        var showOnlyList = new List<Item>();
        if (showOnly == 0) {
            // Mode 0 reuses the caller's list rather than copying it. With an empty rarity filter,
            // the caller therefore gets back the very list it passed in.
            showOnlyList = inputItems;
        } else if (showOnly == 1) {
            foreach (var i in inputItems) {
                if (i is StickerItem) {
                    showOnlyList.Add(i);
                }
            }
        } else if (showOnly == 2) {
            foreach (var i in inputItems) {
                if (i is WeaponItem && ((WeaponItem)i).statrak) {
                    showOnlyList.Add(i);
                }
            }
        } else if (showOnly == 3) {
            foreach (var i in inputItems) {
                if (i is WeaponItem && ((WeaponItem)i).souvenier) {
                    showOnlyList.Add(i);
                }
            }
        }

        if (rarityFilter.Count == 0) {
            return showOnlyList;
        }

        var result = new List<Item>();
        foreach (var i in showOnlyList) {
            if (rarityFilter.Contains(i.rarity)) {
                result.Add(i);
            }
        }

        return result;
    }

    /// <summary>
    /// List.Remove drops the first element equal to w. INV_SKINS is broadcast even when nothing
    /// matched and nothing was removed.
    /// </summary>
    public void  RemoveWeapon(Item w)
    {
        weapons.Remove(w);
        EventManager.Broadcast(EVENT.INV_SKINS);
    }

    public void RemoveWeapons(List<Item> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            weapons.Remove(items[i]);
        }
        EventManager.Broadcast(EVENT.INV_SKINS);
    }

    public void RemoveWeapons(List<StickerItem> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            weapons.Remove(items[i]);
        }
        EventManager.Broadcast(EVENT.INV_SKINS);
    }

    /// <summary>
    /// Descending sort in place on the stored sorting code. A code other than 0, 1 or 2 leaves the
    /// order unchanged. List.Sort is unstable, so items with equal keys may change relative order.
    /// </summary>
    public void  SortWeapons()
    {
        switch (sorting)
        {
            case 0:
                weapons.Sort((p1, p2) => { return p2.timeCounter.CompareTo(p1.timeCounter); });
                break;
            case 1:
                weapons.Sort((p1, p2) => { return p2.price.CompareTo(p1.price); });
                break;
            case 2:
                weapons.Sort((p1, p2) => { return p2.rarity.CompareTo(p1.rarity); });
                break;
        }
    }

    /// <summary>
    /// Increments the counter before returning it, so a fresh inventory hands out 1 first. Each
    /// call gives a larger value than every earlier one.
    /// </summary>
    public int GetWeaponCounter()
    {
        weaponTimeCounter++;
        return weaponTimeCounter;
    }

    /// <summary>
    /// Cached statistics; they stay stale until CalculateInventoryWorth is called again.
    /// </summary>
    private double totalPrice;
    private double avgPrice;
    private int numOfSkins;
    private int numOfStickers;
    private int numOfSouvenir;
    private int numOfStatrak;

    public double TotalPrice {
        get {
            return totalPrice;
        }
    }

    public double AvgPrice {
        get {
            return avgPrice;
        }
    }

    public int NumOfSkins {
        get {
            return numOfSkins;
        }
    }

    public int NumOfStickers {
        get {
            return numOfStickers;
        }
    }

    public int NumOfSouvenir {
        get {
            return numOfSouvenir;
        }
    }

    public int NumOfStatrak {
        get {
            return numOfStatrak;
        }
    }

    /// <summary>
    /// Example: a weapon priced 10 with stickerPrice 2, plus a sticker priced 3, gives a totalPrice
    /// of 15. That is 1 skin and 1 sticker, and avgPrice is 15 / 2 = 7.5.
    /// </summary>
    public void CalculateInventoryWorth()
    {
        totalPrice = 0;
        numOfStatrak = 0;
        numOfSkins = 0;
        numOfSouvenir = 0;
        numOfStickers = 0;
        foreach (var w in weapons)
        {
            if (w is WeaponItem)
            {
                totalPrice += w.price + ((WeaponItem)w).stickerPrice;
                numOfSkins++;
                if (((WeaponItem)w).souvenier)
                {
                    numOfSouvenir++;
                }
                if (((WeaponItem)w).statrak)
                {
                    numOfStatrak++;
                }
            }
            else if (w is StickerItem)
            {
                numOfStickers++;
                totalPrice += w.price;
            }
        }
        if (weapons.Count > 0)
        {
            // The average divides by every entry in the list, including items that are neither
            // weapons nor stickers. The Count check above avoids dividing by zero.
            avgPrice = totalPrice / weapons.Count;
        }
        else
        {
            avgPrice = 0.0;
        }
    }

    /// <summary>
    /// For weapons, returns the first WeaponItem with this id whose wear index equals wear. A
    /// negative wear accepts any wear. The statrak and souvenir branches apply the same wear test,
    /// so those two flags do not change which item is returned.
    /// </summary>
    public Item HasWeapon(bool isWeapon, int id, int wear, bool statrak, bool souvenir)
    {
        if (isWeapon)
        {
            foreach (var w in weapons)
            {
                if (w is WeaponItem && w.id == id)
                {
                    if ((statrak && ((WeaponItem)w).statrak) || (souvenir && ((WeaponItem)w).souvenier))
                    {
                        if (wear >= 0 && Util.GetWeaponWearIdx(((WeaponItem)w).floatVal) == wear)
                        {
                            return w;
                        }
                        else if (wear < 0)
                        {
                            return w;
                        }
                    }
                    else
                    {
                        if (wear >= 0 && Util.GetWeaponWearIdx(((WeaponItem)w).floatVal) == wear)
                        {
                            return w;
                        }
                        else if (wear < 0)
                        {
                            return w;
                        }
                    }
                }
            }
            return null;
        }
        else
        {
            // For stickers, only the id is matched; wear, statrak and souvenir are ignored. Null
            // means no match.
            foreach (var w in weapons)
            {
                if (w is StickerItem && w.id == id)
                {
                    return w;
                }
            }
            return null;
        }
    }
}
