/*
 * Shows a pin collection screen with a side menu of tabs. Picking a tab loads that tab's pin
 * templates from the database manager and binds them to a pooled list of item views under the
 * scroll content. Item views are created only when a tab needs more than already exist, and extra
 * views are hidden rather than destroyed, so the pool only grows. Tab index 2 shows a coming-soon
 * message instead of items. A PINUSE event refreshes every bound item in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Linq;

public class AchievementsScreen : BaseScreen
{
    #region Fields

    [SerializeField]
    SideMenuText sideMenu;

    [SerializeField]
    ScrollRect scroll;

    [SerializeField]
    ChallengeItemUI itemPrefab;

    [SerializeField]
    RectTransform contentParent;

    [SerializeField]
    TmProFontSetter textCommingSoon;

    /// <summary>
    /// Selected side-menu tab. It starts at 0 and is kept across shows, so Init reopens the last
    /// tab.
    /// </summary>
    private int currIdx = 0;
    /// <summary>
    /// Pooled item views. Entry i shows pinTemplates[i] for every i below pinTemplates.Count; later
    /// entries are hidden.
    /// </summary>
    private List<ChallengeItemUI> items = new List<ChallengeItemUI>();
    private List<PinTemplate> pinTemplates = new List<PinTemplate>();

    #endregion

    #region Override

    protected override string SetTitle()
    {
        return "Pins";
    }

    public override void OnAwake()
    {
        base.OnAwake();

        EventManager.AddHandler(EVENT.PINUSE, UpdateUI);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.RemoveHandler(EVENT.PINUSE, UpdateUI);
    }

    protected override void Init()
    {
        sideMenu.Init(currIdx, -40f, -20, -1);

        // Labels are numbered from 1 through the same format string, so button 0 reads with 1,
        // button 1 with 2, and so on.
        int index = 1;
        for (int i = 0; i < sideMenu.ButtonTexts.Length; i++)
        {
            sideMenu.ButtonTexts[i].text = string.Format(LocalizationManager.GetTranslation("SideMenu.Btn.Pin4"), index);
            index++;
        }

        InitData(currIdx);
    }

    public override bool OnBackPressed()
    {
        return true;
    }

    #endregion

    #region Server methods

    public void OnSideMenuBtnClicked(int index)
    {
        // Clicking the already active tab does nothing, which avoids a rebuild and a scroll reset.
        if (index == sideMenu.ActiveIdx)
        {
            return;
        }

        sideMenu.OnButtonClick(index);
        currIdx = index;
        InitData(currIdx);
    }

    #endregion

    #region

    void UpdateUI()
    {
        // Loops over the bound templates rather than all items, so hidden pooled items are not
        // refreshed.
        for (int i = 0; i < pinTemplates.Count; i++)
        {
            items[i].UpdateData();
        }
    }

    /// <summary>
    /// Grows the pool to the template count, binds and shows the first Count views, and hides the
    /// rest.
    /// </summary>
    void InitData(int currIdx)
    {
        if (currIdx != 2)
        {
            textCommingSoon.gameObject.SetActive(false);
            if (!scroll.enabled)
            {
                scroll.enabled = true;
            }

            pinTemplates = Singleton<DatabaseManager>.Instance.GetPinTemplates(currIdx);
            if (items.Count < pinTemplates.Count)
            {
                for (int i = items.Count; i < pinTemplates.Count; i++)
                {
                    items.Add(Instantiate(itemPrefab, contentParent, false));
                }
            }

            for (int i = 0; i < pinTemplates.Count; i++)
            {
                if (!items[i].gameObject.activeSelf)
                {
                    items[i].gameObject.SetActive(true);
                }

                items[i].Init(pinTemplates[i]);
            }

            if (items.Count > pinTemplates.Count)
            {
                for (int i = pinTemplates.Count; i < items.Count; i++)
                {
                    items[i].gameObject.SetActive(false);
                }
            }

            // A value of 1 is the top of a vertical ScrollRect, so each tab opens scrolled to its
            // first item.
            scroll.verticalNormalizedPosition = 1f;
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }

            textCommingSoon.gameObject.SetActive(true);
            scroll.enabled = false;

            // The message names the tab with the same 1-based number as its button, so tab 2 reads
            // as 3.
            int index = currIdx + 1;
            textCommingSoon.text = string.Format(LocalizationManager.GetTranslation("Text.CommingSoon.Format"), string.Format(LocalizationManager.GetTranslation("SideMenu.Btn.Pin4"), index));
        }
    }

    #endregion
}
