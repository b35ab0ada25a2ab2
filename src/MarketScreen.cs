/*
 * Shows the cases for sale grouped by side-menu tab, or a chip offer panel on the Offer tab.
 * SetContentCase fills a pooled list of item views from the cases sorted by unlock level, filtered
 * by IsValid. CalculatePrices applies the chosen count again to the visible items when the count
 * changes or a MARKET_BUY event fires. The event handler lives from OnAwake to OnDestroy, and the
 * pool lasts across Init, so views are created only when a tab needs more than already exist.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class MarketScreen : BaseScreen
{
    [SerializeField] private SideMenuText          sideMenu;
    [SerializeField] private RectTransform         contentParent;
    [SerializeField] private ScrollRect            scroll;
    [SerializeField] private MarketItemUI          itemPrefab;
    [SerializeField] private CountControlsText     countControl;
    [SerializeField] private ChipOfferUI           chipOffer;
    /// <summary>
    /// Pool of item views that grows as needed and never shrinks; unused entries are deactivated.
    /// </summary>
    private List<MarketItemUI> itemUIs;
    /// <summary>
    /// Tab index kept across Init; it changes only after a switch has gone through.
    /// </summary>
    private int currIdx;

    protected override string SetTitle()
    {
        return "Market";
    }
    
    public override void OnAwake()
    {
        base.OnAwake();
        
        EventManager.AddHandler(EVENT.MARKET_BUY, CalculatePrices);
    }
    
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        EventManager.RemoveHandler(EVENT.MARKET_BUY, CalculatePrices);
    }

    protected override void Init()
    {
        // The list is created on the first Init only, so views from earlier openings are reused.
        if (ReferenceEquals(itemUIs, null))
        {
            itemUIs = new List<MarketItemUI>();
        }
        
        sideMenu.Init(currIdx, -20, 0, -1);
        countControl.Init();
        SetContentCase(currIdx);
    }

    public void OnSideMenuBtnClicked(int index)
    {
        if (index == sideMenu.ActiveIdx)
        {
            return;
        }

        sideMenu.OnButtonClick(index);
        SetContentCase(index);
        // The tab shown: the Offer tab that could not open has already switched back.
        currIdx = sideMenu.ActiveIdx;
    }
    
    public void OnControlItemClick(int index)
    {
        if (index == countControl.CurrIdx)
        {
            return;
        }
        
        countControl.OnClick(index);
        CalculatePrices();
    }

    private void CalculatePrices()
    {
        for (int i = 0; i < itemUIs.Count; i++)
        {
            // Hidden pool entries keep stale data and are skipped.
            if (itemUIs[i].gameObject.activeSelf)
            {
                itemUIs[i].SetAmount(countControl.CurrValue);
            }
        }
    }

    private void SetContentCase(int type)
    {
        // The Offer tab sets up the player offer once, and only while server time is in the Okay
        // state. Otherwise it shows a connection dialog and selects the previous tab again, which
        // is still in currIdx because OnSideMenuBtnClicked updates it only after this returns.
        if (type == (int)CaseType.Offer)
        {
            if (!Singleton<PlayerData>.Instance.PlayerOffer.isInited)
            {
                if (Singleton<ServerTime>.Instance.CurrentState == ServerTime.State.Okay)
                {
                    Singleton<PlayerData>.Instance.PlayerOffer.InitOffer();
                    Singleton<PlayerData>.Instance.PlayerOffer.isInited = true;
                }
                else
                {
                    Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowInfo(I2.Loc.LocalizationManager.GetTranslation("Dialog.Connect.Title"),
                        I2.Loc.LocalizationManager.GetTranslation("Dialog.Connect.Desc"),
                        TMPro.TextAlignmentOptions.Center, false);

                    OnSideMenuBtnClicked(currIdx);
                    return;
                }
            }

            countControl.gameObject.SetActive(false);
            scroll.gameObject.SetActive(false);
            chipOffer.gameObject.SetActive(true);
            chipOffer.Init();
        }
        else
        {
            if (!countControl.gameObject.activeSelf)
            {
                countControl.gameObject.SetActive(true);
            }
                
            chipOffer.gameObject.SetActive(false);
            scroll.gameObject.SetActive(true);
                
            // Lays items out two per row: position runs 0, 1 and then wraps to the next row, so
            // five items sit in rows 0, 0, 1, 1, 2 and row ends at 2.
            int         count           = 0;
            int         row             = 0;
            int         position        = 0;
            foreach (CaseTemplate temp in Singleton<DatabaseManager>.Instance.GetCasesSortedByUnlLevel())
            {
                if (IsValid(temp, type))
                {
                    if (position > 1)
                    {
                        position = 0;
                        row++;
                    }

                    // Only new views are placed. A reused view keeps the slot of its index, which
                    // stays correct because item number k always lands at position k mod 2 in row
                    // k / 2.
                    if (itemUIs.Count <= count)
                    {
                        MarketItemUI item = Instantiate(itemPrefab, contentParent, false);
                        item.SetPosition(position, row);
                        itemUIs.Add(item);
                    }

                    itemUIs[count].gameObject.SetActive(true);
                    itemUIs[count].Init(temp, type);
                    itemUIs[count].SetAmount(countControl.CurrValue);

                    count++;
                    position++;
                }
            }
                    
            // Pool entries past this tab's count are hidden, not destroyed.
            for (int i = count; i < itemUIs.Count; i++)
            {
                itemUIs[i].gameObject.SetActive(false);
            }
                    
            // Content height is 125 per row, so three rows give 375.
            Util.SetUIContentInScroll(scroll, contentParent, (row + 1) * 125f);
        }
    }

    private bool IsValid(CaseTemplate temp, int type)
    {
        switch (type)
        {
            // The Skin and Sticker tabs list only cases of their own type.
            case (int)CaseType.Skin:
            case (int)CaseType.Sticker:
                {
                    return (int)temp.caseType == type;
                }

            case (int)CaseType.Case:
            case (int)CaseType.COC:
                {
                    // The Case and COC tabs list their own type and also CaseOfCases cases, except
                    // while a tutorial is active.
                    bool bActiveTutorial = BaseSceneManager<GameSceneManager>.Instance.TutorialManager.IsActiveTutorial;
                    return (int)temp.caseType == type || (temp.caseType == CaseType.CaseOfCases && !bActiveTutorial);
                }
            
            case (int)CaseType.Offer:
                {
                    // The Offer tab has no case list; SetContentCase shows the chip offer instead.
                    return false;
                }
            
            case (int)CaseType.Souvenir:
                {
                    // The Souvenir tab lists every case flagged as souvenir, whatever its type.
                    return temp.isSouv;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Whether the first case this tab lists while a tutorial runs is unlocked and its price at the
    /// chosen count is covered: the case-open tutorial's buy step taps that case.
    /// </summary>
    public bool CanBuyFirstCase()
    {
        // Price index 1 is used on the Souvenir tab and 0 on the others, multiplied by the chosen
        // count; a price of 10 with count 5 needs 50.
        CaseTemplate first = Singleton<DatabaseManager>.Instance.GetCasesSortedByUnlLevel().Find(temp => temp.caseType != CaseType.CaseOfCases && IsValid(temp, currIdx));
        return first != null && Singleton<PlayerData>.Instance.Rank.Value >= first.unlLevel
            && Singleton<PlayerData>.Instance.MoneyValue >= first.price[currIdx == (int)CaseType.Souvenir ? 1 : 0] * countControl.CurrValue;
    }

    public override bool OnBackPressed()
    {
        return true;
    }
}
