/*
 * Shows one quest slot and acts on its button. Init binds a Quest, or, when there is none, either
 * generates one for a slot whose rank requirement is met or draws the slot as locked. The button
 * claims a completed quest's reward or skips an unfinished one after a rewarded ad; both replace
 * the quest in the same slot and redraw the item. The locked, in-progress and completed states
 * reuse the same widgets, so each draw sets every widget it changes.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class QuestItemUI : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// 1-based slot number; the player's quest list is indexed by slot - 1.
    /// </summary>
    [SerializeField]
    private int slot = 0;

    [SerializeField]
    TmProFontSetter textTitle;

    [SerializeField]
    TmProFontSetter textDesc;

    [SerializeField]
    TmProFontSetter textProgress;

    [SerializeField]
    TmProFontSetter textButton;

    [SerializeField]
    Image btnButton;

    [SerializeField]
    Image imgButton;

    [SerializeField]
    GameObject goProgress;

    [SerializeField]
    RectTransform rectProgress;

    [SerializeField]
    Image imgBg2;

    Quest quest;

    static Vector2 sizeBtnFull = new Vector2(142f, 52f);
    static Vector2 sizeBtnImage = new Vector2(102f, 52f);

    #endregion

    #region Server methods

    public void Init(Quest quest)
    {
        this.quest = quest;

        // A null quest means the slot is empty. Slots 2 and 3 get a fresh quest and redraw through
        // a second Init once the player's rank reaches that slot's unlock level. Any other slot,
        // slot 1 included, draws as locked.
        if (quest == null)
        {
            //Check Unlock
            if (Singleton<PlayerData>.Instance.Rank.Value >= GamesConfig.GetFeature(GameFeature.Type.QuestSlot2).unlockLevel && slot == 2)
            {
                Singleton<PlayerData>.Instance.Quests.GenerateQuest(slot - 1);
                Init(Singleton<PlayerData>.Instance.Quests.GetQuest(slot - 1));
            }
            else if (Singleton<PlayerData>.Instance.Rank.Value >= GamesConfig.GetFeature(GameFeature.Type.QuestSlot3).unlockLevel && slot == 3)
            {
                Singleton<PlayerData>.Instance.Quests.GenerateQuest(slot - 1);
                Init(Singleton<PlayerData>.Instance.Quests.GetQuest(slot - 1));
            }
            else
            {
                InitLocked();
            }
        }
        else
        {
            InitUnlocked();
        }
    }

    public void OnButtonClicked()
    {
        // A locked slot has no quest, so its button does nothing.
        if (quest == null)
        {
            return;
        }

        // Claim path: pays the money reward, updates stats and analytics, and shows a floating
        // money text at the pointer, then generates a new quest for the slot.
        if (quest.IsCompleted())
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            Singleton<SceneManager>.Instance.Analytics.LogQuest(quest.Type, false);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(Stats.Type.questsCompleted, 1);
            Singleton<PlayerData>.Instance.ChangeMoney(quest.RewardVal, PlayerData.MoneyTypeEarn.Other);
            Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(quest.RewardVal), ClicksTextController.COLOR_MONEY, false);
            Singleton<PlayerData>.Instance.Quests.GenerateQuest(slot - 1);
            Init(Singleton<PlayerData>.Instance.Quests.GetQuest(slot - 1));
        }
        else
        {
            // Skipping needs a rewarded ad, so offline players get a connection dialog and the
            // quest is left as it is.
            if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
            {
                BaseSceneManager<GameSceneManager>.Instance.DialogManager.ShowInfo(LocalizationManager.GetTranslation("Dialog.Connect.Title"), LocalizationManager.GetTranslation("Dialog.Connect.Desc"), TMPro.TextAlignmentOptions.Center);
                return;
            }

            // The quest is replaced only if the ad completes; LogQuest gets true here and false on
            // the claim path.
            Singleton<AdsManager>.Instance.ShowRewardedAd(Analytics.VIDEO_LOCATION.SkinQuest, () =>
            {
                Singleton<SceneManager>.Instance.Analytics.LogQuest(quest.Type, true);
                Singleton<SceneManager>.Instance.Analytics.LogVideoCompleted(Analytics.VIDEO_LOCATION.SkinQuest);
                Singleton<PlayerData>.Instance.Stats.ChangeValue(Stats.Type.adsWatched, 1);
                Singleton<PlayerData>.Instance.Stats.ChangeValue(Stats.Type.adsQuests, 1);
                Singleton<PlayerData>.Instance.Quests.GenerateQuest(slot - 1);
                Init(Singleton<PlayerData>.Instance.Quests.GetQuest(slot - 1));
            });
        }
    }

    #endregion

    #region Client methods

    void InitLocked()
    {
        // Background effect sprite 2 marks a locked slot; InitUnlocked uses 0 for in progress and
        // 1 for completed.
        imgBg2.sprite = Singleton<ResourcesManager>.Instance.GetQuestBgSpriteEffect(2);
        textTitle.text = string.Format(LocalizationManager.GetTranslation("Quest.Title.Locked"), slot);
        if (slot == 2)
        {
            // The rank name comes from a localization key built from the unlock level. Slots other
            // than 2 or 3 keep whatever description they had before.
            textDesc.text = string.Format(LocalizationManager.GetTranslation("Basic.UnlockAt"), LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.QuestSlot2).unlockLevel));
        }
        else if (slot == 3)
        {
            textDesc.text = string.Format(LocalizationManager.GetTranslation("Basic.UnlockAt"), LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.QuestSlot3).unlockLevel));
        }

        goProgress.SetActive(false);

        btnButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonRed();
        imgButton.enabled = true;
        imgButton.sprite = Singleton<ResourcesManager>.Instance.GetLockSprite();
        // The lock icon is drawn at 0.6 scale; InitUnlocked sets the scale back to one because the
        // same image is reused.
        imgButton.rectTransform.localScale = Vector3.one * 0.6f;
        imgButton.color = Color.white;
        imgButton.SetNativeSize();
        textButton.gameObject.SetActive(false);
    }

    void InitUnlocked()
    {
        // The title is the slot-number format followed by the quest's reward text.
        textTitle.text = string.Format(LocalizationManager.GetTranslation("Quest.Title"), slot) + quest.Reward;
        // The description key is picked by the quest type's integer value, so each type needs its
        // own localization entry.
        textDesc.text = string.Format(LocalizationManager.GetTranslation("Quest.Desc" + (int)quest.Type), quest.Value);

        goProgress.SetActive(true);
        textProgress.text = quest.GetFormattedProgress();
        // The fill width is quest.Progress / quest.Value times 280, and the bar keeps its current
        // height.
        rectProgress.sizeDelta = new Vector2(quest.Progress / quest.Value * 280f, rectProgress.sizeDelta.y);

        if (quest.IsCompleted())
        {
            imgBg2.sprite = Singleton<ResourcesManager>.Instance.GetQuestBgSpriteEffect(1);
            textButton.gameObject.SetActive(true);
            textButton.text = LocalizationManager.GetTranslation("Button.Claim");
            textButton.color = Util.COLOR_BUTTON_GREEN;
            btnButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonGreen();
            // A completed quest shows only the claim text, so the icon is turned off.
            imgButton.enabled = false;
        }
        else
        {
            imgBg2.sprite = Singleton<ResourcesManager>.Instance.GetQuestBgSpriteEffect(0);
            textButton.gameObject.SetActive(true);
            textButton.text = LocalizationManager.GetTranslation("Button.Skip");
            textButton.color = Util.COLOR_BUTTON_BLUE;
            imgButton.enabled = true;
            imgButton.rectTransform.localScale = Vector3.one;
            imgButton.sprite = Singleton<ResourcesManager>.Instance.GetVideoSprite();
            imgButton.color = Util.COLOR_BUTTON_BLUE;
            imgButton.SetNativeSize();
            btnButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonBlue();
        }
    }

    #endregion
}
