/*
 * Lists the upgrades of the tab selected in a side menu as a two-column grid. Each tab change
 * reloads the list from PlayerData sorted by unlock level, and the sort buttons reorder it.
 * InitUpgrades lays the list out, reusing item views where it can. A purchase event refreshes the
 * buttons of all visible items.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradesScreen : BaseScreen
{
    [SerializeField] SideMenuText sideMenu;
    [SerializeField] UpgradeItemUI upgradeItemPrefab;
    [SerializeField] RectTransform contentParent;
    [SerializeField] ScrollRect scroll;

    /// <summary>
    /// Last tab chosen; it is handed to the side menu on each Init.
    /// </summary>
    private int currIdx = 0;

    private List<UpgradeItemUI> upgradesUI = new List<UpgradeItemUI>();

    private List<UpgradeItem> upgrades;

    protected override string SetTitle()
    {
        return "Upgrades";
    }

    public override void OnAwake()
    {
        base.OnAwake();
        // Paired with RemoveHandler in OnDestroy so the handler does not outlive the screen.
        EventManager.AddHandler(EVENT.UPGRADE_BUY, UpdateButtons);
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.RemoveHandler(EVENT.UPGRADE_BUY, UpdateButtons);
    }

    private void UpdateButtons()
    {
        for (int i = 0; i < upgradesUI.Count; i++)
        {
            // Views hidden beyond the current list are skipped.
            if (upgradesUI[i].gameObject.activeSelf)
            {
                upgradesUI[i].SetButton();
            }
        }
    }

    protected override void Init()
    {
        sideMenu.Init(currIdx, -20, 0, -1);
        upgrades = Singleton<PlayerData>.Instance.Upgrades.GetUpgrades(sideMenu.ActiveIdx);
        upgrades = upgrades.OrderBy(c => c.UnlockLevel).ToList();
        InitUpgrades();
    }

    public void OnSortItemClick(int idx)
    {
        switch (idx)
        {
            case 0:
                // Both sorts put unlocked upgrades first; case 0 then orders by lowest price and
                // case 1 by highest level. Any other index keeps the current order and only
                // redraws.
                upgrades = upgrades.OrderByDescending(c => c.IsUnlocked()).ThenBy(c => c.GetCurrentPrice()).ToList();
                break;
            case 1:
                upgrades = upgrades.OrderByDescending(c => c.IsUnlocked()).ThenByDescending(c => c.currLevel).ToList();
                break;
        }
        InitUpgrades();
    }

    public void OnSideMenuBtnClicked(int index)
    {
        if (index == sideMenu.ActiveIdx)
            return;
        sideMenu.OnButtonClick(index);
        upgrades = Singleton<PlayerData>.Instance.Upgrades.GetUpgrades(sideMenu.ActiveIdx);
        upgrades = upgrades.OrderBy(c => c.UnlockLevel).ToList();
        currIdx = index;
        InitUpgrades();
    }

    private void InitUpgrades()
    {
        int rowCount = 0;
        int columnCount = 0;
        int index = 0;
        for (int i = 0; i < upgrades.Count; i++)
        {
            // Example: five upgrades fall at (0,0), (1,0), (0,1), (1,1) and (0,2), leaving
            // rowCount at 2 and a content height of 3 × 125 = 375; an empty list still reserves
            // one row of 125.
            if (columnCount > 1)
            {
                columnCount = 0;
                rowCount++;
            }

            if (upgradesUI.Count <= index)
            {
                var newItem = Instantiate(upgradeItemPrefab, contentParent, false);
                // The position is set only when a view is created; the slot index fixes its cell,
                // so a reused view keeps the right place.
                newItem.SetPosition(columnCount, rowCount);
                upgradesUI.Add(newItem);
            }
            upgradesUI[index].gameObject.SetActive(true);
            upgradesUI[index].Init(upgrades[i]);

            columnCount++;
            index++;
        }
        for (int i = index; i < upgradesUI.Count; i++)
        {
            upgradesUI[i].gameObject.SetActive(false);
        }
        Util.SetUIContentInScroll(scroll, contentParent, ((rowCount + 1) * 125f));
    }

    public override bool OnBackPressed()
    {
        return true;
    }
}
