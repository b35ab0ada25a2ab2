/*
 * Shows a grid of daily rewards in rows of four, built once from the player's reward data and
 * refreshed on later opens. Init adds the claim and connection handlers, then a coroutine fetches
 * server time only when reward data was never set up, and InitData then lays out or refreshes the
 * items. Every close path (back, close button, claim, lost connection) runs through
 * OnBackPressedInternal, which disables the items and removes both handlers, so Init must run on
 * each open to add them again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardDialog : Dialog
{
    [SerializeField] private DailyRewardUI itemPrefab;
    [SerializeField] private Image dividerPrefab;
    [SerializeField] private RectTransform contentParent;
    
    /// <summary>
    /// Kept across opens; an empty list tells InitData to build the grid, a filled one to refresh
    /// it.
    /// </summary>
    private List<DailyRewardUI> items = new List<DailyRewardUI>();

    protected override void OnBackPressedInternal()
    {
        // Returns early when the dialog is not active, so a second close call does nothing more.
        if (!stateActive)
            return;

        for (int i = 0; i < items.Count; i++)
        {
            // Items are disabled, not destroyed, so the next InitData can reuse them.
            items[i].enabled = false;
        }

        EventManager.RemoveHandler(EVENT.DAILY_CLAIM, OnDailyClaimed);
        EventManager.RemoveHandler(EVENT.CONNECTION_STATUS, OnInternetStatusChanged);
        Hide();
    }

    public void Init()
    {
        EventManager.AddHandler(EVENT.DAILY_CLAIM, OnDailyClaimed);
        EventManager.AddHandler(EVENT.CONNECTION_STATUS, OnInternetStatusChanged);
        
        // Handlers are added before the data loads, so a claim or a connection change during the
        // server-time wait is already caught.
        StartCoroutine(InitDataEnum());
    }

    private IEnumerator InitDataEnum()
    {
        if (!Singleton<PlayerData>.Instance.DailyReward.isInited)
        {
            yield return StartCoroutine(Singleton<ServerTime>.Instance.GetServerTime());
            
            // Without an answer the rewards stay empty and the next open asks again; later opens
            // skip the server-time fetch.
            if (Singleton<ServerTime>.Instance.CurrentState == ServerTime.State.Okay)
            {
                Singleton<PlayerData>.Instance.DailyReward.InitFirstTime();
                Singleton<PlayerData>.Instance.DailyReward.isInited = true;
            }

            // Runs even when the fetch failed, in which case no items may be built.
            InitData();
        }
        else
        {
            InitData();
        }
    }

    private void OnInternetStatusChanged()
    {
        // Any state other than Online closes this dialog and then shows a connection-lost message.
        if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
        {
            OnClosePressed();
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowInfo(
                I2.Loc.LocalizationManager.GetTranslation("Dialog.ConnectLost.Title"),
                I2.Loc.LocalizationManager.GetTranslation("Dialog.ConnectLost.Desc"),
                TextAlignmentOptions.Center, false);
        }
    }

    private void InitData()
    {
        var rewards = Singleton<PlayerData>.Instance.DailyReward.rewards;
        
        if (items.Count == 0)
        {
            // Column and row counters; the column wraps to 0 and the row advances once the column
            // reaches 4.
            var itemOffsetX = 0;
            var itemOffsetY = 0;
            for (int i = 0; i < rewards.Count; i++)
            {
                var inst = Instantiate(itemPrefab, contentParent, false);
                items.Add(inst);
                inst.SetAnchoredPosition(itemOffsetX, itemOffsetY);
                inst.Init(rewards[i]);

                itemOffsetX += 1;
                if (itemOffsetX == 4)
                {
                    itemOffsetX = 0;
                    itemOffsetY += 1;

                    // A divider goes under each full row except after the last reward: with 8
                    // rewards, i=3 puts one at y = -10 - 270 = -280, while i=7 adds none.
                    if (i < rewards.Count - 1)
                    {
                        var divider = Instantiate(dividerPrefab, contentParent, false);
                        divider.rectTransform.anchoredPosition =
                            new Vector2(0f, -DailyRewardUI.SPACING * itemOffsetY - itemOffsetY * DailyRewardUI.HEIGHT);
                    }
                }
            }

            // Height counts every row, a partial last one too: 8 rewards give 2 rows, so
            // 10*2 + 1 + 270*2 = 561, and 7 rewards give the same.
            var rows = itemOffsetY + (itemOffsetX > 0 ? 1 : 0);
            contentParent.sizeDelta = new Vector2(contentParent.sizeDelta.x,
                DailyRewardUI.SPACING * rows + 1f + DailyRewardUI.HEIGHT * rows);

            // Scrolls to the row holding the current reward, so index 5 is row 1 at offset 270.
            var currentRow = Singleton<PlayerData>.Instance.DailyReward.currentRewardIdx / 4;
            contentParent.anchoredPosition = new Vector2(contentParent.anchoredPosition.x, currentRow * DailyRewardUI.HEIGHT);
        }
        else
        {
            // Reuses the items built on the first open, re-enabling each one and binding it to its
            // reward; the layout and content height stay as first computed.
            for (int i = 0; i < rewards.Count; i++)
            {
                items[i].enabled = true;
                items[i].Init(rewards[i]);
            }
            
            var currentRow = Singleton<PlayerData>.Instance.DailyReward.currentRewardIdx / 4;
            contentParent.anchoredPosition = new Vector2(contentParent.anchoredPosition.x, currentRow * DailyRewardUI.HEIGHT);
        }
    }

    public void OnClosePressed()
    {
        OnBackPressedInternal();
    }

    public void OnDailyClaimed()
    {
        // Asks the dialog manager for the daily reward dialog before this one closes and drops its
        // handlers.
        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowDailyReward();
        OnClosePressed();
    }
}
