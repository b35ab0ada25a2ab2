/*
 * Shows the player's rank with an XP progress bar and lists what unlocks at a rank: game features,
 * cases and upgrades. Init picks one of two modes. The "new rank" mode shows the player's current
 * rank with arrows and the bar hidden, and raises menu notifications. The browse mode shows the
 * next rank's unlocks and lets the arrows step through ranks via InitRankData. Both modes finish
 * with SetContent, which calls SetTitleData and then fills a reused pool of row objects.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class RankDialog : Dialog
{
    [SerializeField] private RankDialogItemUI itemPrefab = null;
    [SerializeField] private TmProFontSetter textTitle = null;

    [SerializeField] private TmProFontSetter txtRank = null;
    [SerializeField] private RectTransform rectParent = null;
    [SerializeField] private TmProFontSetter textXp = null;
    [SerializeField] private RectTransform rectProgressXP = null;
    [SerializeField] private GameObject goProgress = null;
    [SerializeField] private TmProFontSetter textDesc = null;
    [SerializeField] private GameObject goArrowLeft = null;
    [SerializeField] private GameObject goArrowRight = null;
    [SerializeField] private GameObject goTextEmpty = null;
    [SerializeField] private Image imgRankIcon = null;

    /// <summary>
    /// Rank whose title, XP bar and arrows are shown; arrows change it by their step value.
    /// </summary>
    private int currentRankData;
    /// <summary>
    /// Rank whose unlocks are listed: currentRankData + 1 when browsing, or currentRankData itself
    /// for a newly reached rank.
    /// </summary>
    private int nextRankData;
    /// <summary>
    /// Row pool reused across refreshes; rows beyond the current list are hidden rather than
    /// destroyed.
    /// </summary>
    private List<RankDialogItemUI> items = new List<RankDialogItemUI>();

    /// <summary>
    /// Width of a full XP bar; the bar's width is the filled fraction of this value.
    /// </summary>
    private const float MAX_XP_WIDTH = 560f;
    private bool isNewUnlocked;
    public void Init(bool newUnlocked)
    {
        isNewUnlocked = newUnlocked;
        // SetContent hides the description when a rank has no unlocks, so it is switched back on
        // for each new opening.
        if (!textDesc.gameObject.activeSelf)
        {
            textDesc.gameObject.SetActive(true);
        }
        if (newUnlocked)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundXp);
            goArrowLeft.SetActive(false);
            goArrowRight.SetActive(false);
            currentRankData = Singleton<PlayerData>.Instance.Rank.Value;
            nextRankData = currentRankData;
            goProgress.SetActive(false);
            // Ranks below 17 each have their own "Rank.N" key. Higher ranks reuse "Rank.17" plus a
            // counter, so rank 19 reads as the Rank.17 text followed by 3.
            if (currentRankData < 17)
            {
                textTitle.text = LocalizationManager.GetTranslation("Rank.New") + "\n" + LocalizationManager.GetTranslation("Rank." + currentRankData);
            }
            else
            {
                textTitle.text = LocalizationManager.GetTranslation("Rank.New") + "\n" + LocalizationManager.GetTranslation("Rank.17") + " " + (currentRankData - 16);
            }
            textDesc.text = LocalizationManager.GetTranslation("Rank.FeaturesUnlocked");
        }
        else
        {
            InitRankData(Singleton<PlayerData>.Instance.Rank.Value);
        }
        SetContent();
    }

    private void InitRankData(int rank)
    {
        currentRankData = rank;
        // The left arrow needs a lower rank to go to, and it is offered only while the player's
        // own rank is below 17. The right arrow stops at rank 17.
        goArrowLeft.SetActive(currentRankData > 0 && Singleton<PlayerData>.Instance.Rank.Value < 17);
        goArrowRight.SetActive(currentRankData < 17);
        nextRankData = currentRankData + 1;
        goProgress.SetActive(true);

        if (currentRankData < 17)
        {
            textTitle.text = LocalizationManager.GetTranslation("Rank." + currentRankData);
        }
        else
        {
            textTitle.text = LocalizationManager.GetTranslation("Rank.17") + " " + (currentRankData - 16);
        }
        textDesc.text = LocalizationManager.GetTranslation("Rank.NextUnlock");
    }

    protected override void OnBackPressedInternal()
    {
        Hide();
    }
    public void OnOkPressed()
    {
        if (stateActive)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            OnBackPressedInternal();
        }
    }

    public void OnArrowPressed(int val)
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        currentRankData += val;
        InitRankData(currentRankData);
        SetContent();
    }

    private void SetTitleData()
    {
        // Ranks are stored from 0 but shown from 1, so rank 0 displays as "1".
        txtRank.text = (currentRankData + 1).ToString();

        if (currentRankData < RankController.MAX_RANK)
        {
            float currXp = 0f;
            float maxXp = 0f;
            // XP is measured inside the band between the previous threshold and this rank's
            // threshold. For example, with thresholds 100 and 300 and 250 XP, the bar shows 150 /
            // 200.
            if (currentRankData > 0)
            {
                currXp = Singleton<PlayerData>.Instance.Xp.Value - RankController.XP_VALUES[currentRankData - 1];
                maxXp = RankController.XP_VALUES[currentRankData] - RankController.XP_VALUES[currentRankData - 1];
            }
            else
            {
                currXp = Singleton<PlayerData>.Instance.Xp.Value;
                maxXp = RankController.XP_VALUES[currentRankData];
            }

            if (currentRankData < 17)
            {
                imgRankIcon.color = Util.COLOR_RANK_BLUE;
                rectProgressXP.GetComponent<Image>().color = Util.COLOR_RANK_BLUE;
            }
            else
            {
                imgRankIcon.color = Util.COLOR_RANK_GOLD;
                rectProgressXP.GetComponent<Image>().color = Util.COLOR_RANK_GOLD;
            }


            // Clamping makes a rank the player is past show a full bar and a rank not yet reached
            // show an empty one, even though total XP lies outside the band.
            if (currXp > maxXp)
            {
                currXp = maxXp;
            }
            else if (currXp < 0)
            {
                currXp = 0;
            }

            textXp.text = currXp + " / " + maxXp + " XP";

            // Continuing the example, 150 / 200 gives 0.75 × 560 = 420 units of bar width.
            float width = (currXp / maxXp) * MAX_XP_WIDTH;
            if (width > MAX_XP_WIDTH)
            {
                width = MAX_XP_WIDTH;
            }
            rectProgressXP.sizeDelta = new Vector2(width, rectProgressXP.sizeDelta.y);
        }
        else
        {
            imgRankIcon.color = Util.COLOR_RANK_GOLD;
            rectProgressXP.GetComponent<Image>().color = Util.COLOR_RANK_GOLD;
            // At the top rank, XP beyond the last threshold is shown as a total with a full bar.
            // Otherwise the max-rank text is shown with an empty bar.
            if (Singleton<PlayerData>.Instance.Xp.Value > RankController.XP_VALUES[RankController.XP_VALUES.Length - 1])
            {
                textXp.text = string.Format(LocalizationManager.GetTranslation("RankDialog.TotalXp"), Singleton<PlayerData>.Instance.Xp.Value);
                rectProgressXP.sizeDelta = new Vector2(MAX_XP_WIDTH, rectProgressXP.sizeDelta.y);
            }
            else
            {
                textXp.text = LocalizationManager.GetTranslation("RankDialog.MaxRank");
                rectProgressXP.sizeDelta = new Vector2(0, rectProgressXP.sizeDelta.y);
            }
        }
    }

    private void SetContent()
    {
        SetTitleData();

        // One running index across the feature, case and upgrade lists, so all three share the
        // same pool in that order.
        int idx = 0;
        List<GameFeature> features = GamesConfig.GetFeaturesAtLevel(nextRankData);
        for (int i = 0; i < features.Count; i++)
        {
            // A new row is instantiated only when the pool is exhausted; existing rows are
            // re-enabled if an earlier refresh hid them.
            if (idx >= items.Count)
            {
                RankDialogItemUI item = Instantiate(itemPrefab, rectParent, false);
                items.Add(item);
            }
            else if (!items[idx].gameObject.activeSelf)
            {
                items[idx].gameObject.SetActive(true);
            }
            items[idx].Init(features[i].GetTitle());
            // Notifications are raised only for a newly reached rank, not while browsing with the
            // arrows.
            if (isNewUnlocked)
            {
                SetNotification(features[i].notificationType);
            }
            idx++;
        }


        List<CaseTemplate> cases = Singleton<DatabaseManager>.Instance.GetCasesAtUnlockLevel(nextRankData);
        for (int i = 0; i < cases.Count; i++)
        {
            if (idx >= items.Count)
            {
                RankDialogItemUI item = Instantiate(itemPrefab, rectParent, false);
                items.Add(item);
            }
            else if (!items[idx].gameObject.activeSelf)
            {
                items[idx].gameObject.SetActive(true);
            }

            // Case names are picked by the current language index.
            items[idx].Init(cases[i].names[Util.currLangIdx]);
            idx++;
        }

        // One Market notification covers all the cases rather than one per case.
        if (isNewUnlocked && cases.Count > 0)
        {
            SetNotification(ScreenManager.ScreenType.Market);
        }

        List<UpgradeItem> upgrades = Singleton<PlayerData>.Instance.Upgrades.GetUpgradesAtUnlockLevel(nextRankData);
        for (int i = 0; i < upgrades.Count; i++)
        {
            if (idx >= items.Count)
            {
                RankDialogItemUI item = Instantiate(itemPrefab, rectParent, false);
                items.Add(item);
            }
            else if (!items[idx].gameObject.activeSelf)
            {
                items[idx].gameObject.SetActive(true);
            }

            items[idx].Init(LocalizationManager.GetTranslation("RankDialog.Upgrade") + upgrades[i].GetTitle());
            idx++;
        }

        if (isNewUnlocked && upgrades.Count > 0)
        {
            SetNotification(ScreenManager.ScreenType.Upgrades);
        }

        // Rows left over from a longer earlier list are hidden.
        for (int i = idx; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

        // When nothing unlocks at this rank, the empty-state text replaces the description.
        if (idx == 0)
        {
            textDesc.gameObject.SetActive(false);
            goTextEmpty.SetActive(true);
        }
        else
        {
            textDesc.gameObject.SetActive(true);
            goTextEmpty.SetActive(false);
        }

        
    }

    public void OnTopPlayersClicked()
	{
        Singleton<SceneManager>.Instance.GameServices.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    private void SetNotification(ScreenManager.ScreenType notificationType)
    {
        // Menu notifications are set only while the Game scene is active; in other scenes the call
        // does nothing.
        if (Singleton<SceneManager>.Instance.ActiveScene != SceneManager.Scene.Game)
        {
            return;
        }
        GameSceneManager.Instance.mainMenu.SetNotification(notificationType);
    }
}
