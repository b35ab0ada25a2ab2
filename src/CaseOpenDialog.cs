/*
 * Drives a case-opening dialog through three states. In preroll the player picks how many cases to
 * open or cancels. In roll, one CaseRollUI per case animates toward a reward generated in advance.
 * Postroll begins once every active roll has reported back through the static
 * CaseRollUI.OnRollFinished event. Init must run first: it subscribes to that event, sizes the
 * pool of roll widgets and resets the button. OnRollClicked and OnFastOpenClicked write cases,
 * items, XP, quests and stats to PlayerData at once, before any animation ends, and each path here
 * that hides the dialog first unsubscribes from the static event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CaseOpenDialog : Dialog
{
    [SerializeField]
    private Image imgIcon;

    [SerializeField]
    private TmProFontSetter text;

    [SerializeField]
    private CaseRollUI caseRollPrefab;

    [SerializeField]
    private RectTransform rectContent;

    [SerializeField]
    private ScrollRect scroll;

    [SerializeField]
    private TmProFontSetter textButton;

    [SerializeField]
    private TmProFontSetter textButtonFast;

    [SerializeField]
    private Image imgButton;

    [SerializeField]
    private CaseOpenCountControl countControl;

    /// <summary>
    /// Moves from preroll to roll to postroll; OnRollClicked sets roll, OnRollFinished sets
    /// postroll and Init resets it to preroll.
    /// </summary>
    private CaseOpenDialog.State currState;

    /// <summary>
    /// Upper bound for the count picked in preroll; OnChangeCountPressed ignores larger values.
    /// </summary>
    private int maxOpen;

    /// <summary>
    /// Number of cases the animated roll opens and number of active roll widgets; the fast path
    /// overwrites it with totalCount.
    /// </summary>
    private int currOpen;

    /// <summary>
    /// Rolls finished so far in the current open, compared with currOpen by OnRollFinished.
    /// </summary>
    private int rollCount;

    private CaseOpen caseOpen;

    /// <summary>
    /// Rewards of the latest open; only the array matching the case kind (weapon, sticker or case
    /// of cases) is filled by it.
    /// </summary>
    private WeaponItem[] rewards;

    private StickerItem[] rewardsSticker;

    /// <summary>
    /// Pool of roll widgets under rectContent; it grows on demand and never shrinks, so surplus
    /// widgets are deactivated rather than destroyed.
    /// </summary>
    private List<CaseRollUI> rolls = new List<CaseRollUI>();

    private bool isSticker;

    private CaseTemplate[] rewardsCases;

    /// <summary>
    /// Count used by the fast open and shown in its button label, kept apart from maxOpen.
    /// </summary>
    private int totalCount;

    /// <summary>
    /// Resets the dialog to preroll with currOpen starting at maxOpen. The pool is grown so the
    /// first maxOpen widgets exist; each of these is activated and reinitialised, and any widget
    /// past them is reinitialised and then hidden. Example: with 5 pooled widgets and maxOpen 3,
    /// widgets 0 to 2 are shown and 3 to 4 hidden.
    /// </summary>
    public void Init(CaseOpen caseOpen, int maxOpen, int totalCount)
    {
        this.totalCount = totalCount;
        this.caseOpen = caseOpen;
        this.isSticker = caseOpen.IsStickerCapsule();
        // The handler is added on a static event, so it stays attached after Hide unless removed,
        // which every closing path in this class does.
        CaseRollUI.OnRollFinished += this.OnRollFinished;
        this.currOpen = maxOpen;
        this.countControl.Init(maxOpen, this.currOpen);
        this.maxOpen = maxOpen;
        this.currState = CaseOpenDialog.State.preroll;
        this.text.text = caseOpen.GetCaseName();
        this.imgIcon.sprite = caseOpen.GetCaseSprite();
        this.imgIcon.SetNativeSize();
        this.textButton.text = I2.Loc.LocalizationManager.GetTranslation("Dialog.CaseOpen.Roll");
        this.textButton.color = Util.COLOR_BUTTON_GREEN;
        this.imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonGreen();
        // The fast-open label shows totalCount, not the count picked for the animated roll.
        this.textButtonFast.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dialog.CaseOpen.Fast"), totalCount);
        this.scroll.verticalNormalizedPosition = 1f;
        for (int i = 0; i < this.currOpen; i++)
        {
            // A widget is instantiated only when the pool has none at index i yet.
            if (this.rolls.Count < i + 1)
            {
                this.rolls.Add(UnityEngine.Object.Instantiate<CaseRollUI>(this.caseRollPrefab, this.rectContent, false));
            }
            this.rolls[i].Activate();
            this.rolls[i].Init();
        }
        if (this.currOpen < this.rolls.Count)
        {
            for (int i = this.currOpen; i < this.rolls.Count; i++)
            {
                this.rolls[i].Init();
                this.rolls[i].Deactivate();
            }
        }
    }

    /// <summary>
    /// Counts finished rolls. When the count equals currOpen, the button becomes a green confirm
    /// button and the state moves to postroll. The equality test depends on OnRollClicked resetting
    /// rollCount to zero before the rolls start.
    /// </summary>
    private void OnRollFinished(CaseRollUI caller)
    {
        this.rollCount++;
        if (this.rollCount == this.currOpen)
        {
            this.currState = CaseOpenDialog.State.postroll;
            this.textButton.text = I2.Loc.LocalizationManager.GetTranslation("Dialog.CaseOpen.Confirm");
            this.textButton.color = Util.COLOR_BUTTON_GREEN;
            this.imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonGreen();
        }
    }

    /// <summary>
    /// Back cancels in preroll and confirms in postroll, and it does nothing while the rolls are
    /// still animating.
    /// </summary>
    protected override void OnBackPressedInternal()
    {
        if (!this.stateActive)
        {
            return;
        }
        if (this.currState == CaseOpenDialog.State.preroll)
        {
            CaseRollUI.OnRollFinished -= this.OnRollFinished;
            this.Hide();
        }
        else if (this.currState == CaseOpenDialog.State.postroll)
        {
            this.OnRollClicked();
        }
    }

    /// <summary>
    /// Opens totalCount cases at once without animation, and only from preroll. Non-premium players
    /// are sent to the shop screen and the dialog closes with nothing opened. Premium players get
    /// the same inventory, XP, quest, stat and analytics updates as OnRollClicked for the matching
    /// case kind. The differences are that LogCaseOpen gets true and AddWeapons gets false, and the
    /// dialog closes right after.
    /// </summary>
    public void OnFastOpenClicked()
    {
        if (!this.stateActive)
        {
            return;
        }
        if (this.currState != CaseOpenDialog.State.preroll)
        {
            return;
        }
        if (!Singleton<PlayerData>.Instance.PremiumMember.Value)
        {
            Singleton<SceneManager>.Instance.GetActiveSceneScreenManager().ChangeScreen(ScreenManager.ScreenType.Shop);
            CaseRollUI.OnRollFinished -= this.OnRollFinished;
            this.Hide();
        }
        else
        {
            // Collects the rewards for the multiple-item dialog shown at the end of the weapon and
            // sticker branches.
            List<Item> list = new List<Item>();
            if (this.isSticker)
            {
                // Ignores the count picked in the dialog and opens totalCount instead.
                this.currOpen = this.totalCount;
                this.rewardsSticker = this.caseOpen.GenerateRewardSticker(this.currOpen);
                Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(this.caseOpen.GetCaseID(), -this.currOpen, false, true);
                Singleton<PlayerData>.Instance.Inventory.AddWeapons(this.rewardsSticker, false);
                // The upgrade value is truncated to int, so 12.9 becomes 12; ChangeXP receives it
                // together with the number of opened cases.
                int xpPerSticker = (int)Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_STICKER).GetCurrentValue();
                PlayerDataHelper.ChangeXP(xpPerSticker, this.currOpen);
                Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.OpenStickers, (float)this.currOpen);
                Singleton<PlayerData>.Instance.Stats.ChangeValue(0xCC, (float)this.currOpen);
                Analytics.LogCaseOpen(this.caseOpen.GetCaseID(), this.currOpen, true);
                for (int i = 0; i < this.rewardsSticker.Length; i++)
                {
                    list.Add(this.rewardsSticker[i]);
                }
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowMultipleItems(list);
            }
            else if (this.caseOpen.IsCaseOfCases())
            {
                // For a case of cases, each generated template adds one case of its own id. This
                // branch records no analytics, XP, quest or stat change and shows no item list.
                this.currOpen = this.totalCount;
                this.rewardsCases = this.caseOpen.GenerateCaseReward(this.currOpen);
                Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(this.caseOpen.GetCaseID(), -this.currOpen, false, true);
                for (int i = 0; i < this.rewardsCases.Length; i++)
                {
                    Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(this.rewardsCases[i].id, 1, true, true);
                }
            }
            else
            {
                this.currOpen = this.totalCount;
                this.rewards = this.caseOpen.GenerateReward(this.currOpen);
                // Per-reward stats: a rarity below 6 goes to stat key 212 minus rarity, so rarity
                // 2 gives key 210. Higher rarities count as knife or non-knife, and a knife also
                // advances the knife quest.
                for (int i = 0; i < this.rewards.Length; i++)
                {
                    list.Add(this.rewards[i]);
                    if (this.rewards[i].rarity < 6)
                    {
                        Singleton<PlayerData>.Instance.Stats.ChangeValue(212 - this.rewards[i].rarity, 1f);
                    }
                    else if (ItemTypeHelper.IsKnife(Singleton<DatabaseManager>.Instance.GetWeapon(this.rewards[i].id).weaponType))
                    {
                        Singleton<PlayerData>.Instance.Stats.ChangeValue(0xCD, 1f);
                        Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.OpenAnyKnife, 1f);
                    }
                    else
                    {
                        Singleton<PlayerData>.Instance.Stats.ChangeValue(0xCE, 1f);
                    }
                }
                // The opened cases are removed only after every reward has been generated and
                // counted.
                Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(this.caseOpen.GetCaseID(), -this.currOpen, false, true);
                Singleton<PlayerData>.Instance.Inventory.AddWeapons(this.rewards, false);
                Analytics.LogCaseOpen(this.caseOpen.GetCaseID(), this.currOpen, true);
                // Souvenir cases use their own quest, XP upgrade and stat. Other cases pick one of
                // two stat keys by IsCase and use the case XP upgrade.
                if (this.caseOpen.IsSouvenier)
                {
                    Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.OpenSouvenier, (float)this.currOpen);
                    int xpPerSouvenir = (int)Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_SOUVENIER).GetCurrentValue();
                    PlayerDataHelper.ChangeXP(xpPerSouvenir, this.currOpen);
                    Singleton<PlayerData>.Instance.Stats.ChangeValue(0xCB, (float)this.currOpen);
                }
                else
                {
                    Singleton<PlayerData>.Instance.Stats.ChangeValue((!this.caseOpen.IsCase) ? 0xCA : 0xC9, (float)this.currOpen);
                    int xpPerCase = (int)Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_CASE).GetCurrentValue();
                    PlayerDataHelper.ChangeXP(xpPerCase, this.currOpen);
                }
                // Every weapon open advances the generic case quest, souvenir or not.
                Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.OpenCases, (float)this.currOpen);
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowMultipleItems(list);
            }
            CaseRollUI.OnRollFinished -= this.OnRollFinished;
            this.Hide();
        }
    }

    /// <summary>
    /// In preroll, this starts the animated open of currOpen cases. It generates the rewards, hands
    /// reward i to roll widget i and starts every roll with one shared duration. It also commits
    /// the inventory, XP, quest and stat changes immediately, so the animation only reveals results
    /// that are already saved. In postroll it plays a sound and closes the dialog; in roll it does
    /// nothing.
    /// </summary>
    public void OnRollClicked()
    {
        if (!this.stateActive)
        {
            return;
        }
        if (this.currState == CaseOpenDialog.State.preroll)
        {
            this.currState = CaseOpenDialog.State.roll;
            this.textButton.text = I2.Loc.LocalizationManager.GetTranslation("Dialog.CaseOpen.Wait");
            this.textButton.color = Util.COLOR_BUTTON_RED;
            this.imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonRed();
            // Reset before any roll starts so that OnRollFinished counts only this open.
            this.rollCount = 0;
            if (this.isSticker)
            {
                this.rewardsSticker = this.caseOpen.GenerateRewardSticker(this.currOpen);
                // Random.Range with int arguments excludes the upper bound, so rollTime is 5 or 6,
                // shared by all rolls.
                int rollTime = UnityEngine.Random.Range(5, 7);
                // Indexes the generated array and the widget pool by i, so both need at least
                // currOpen entries; the pool is sized by Init and OnChangeCountPressed.
                for (int i = 0; i < this.currOpen; i++)
                {
                    this.rolls[i].InitData(this.caseOpen, this.rewardsSticker[i]);
                    this.rolls[i].Roll(i, rollTime);
                }
                Analytics.LogCaseOpen(this.caseOpen.GetCaseID(), this.currOpen, false);
                Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(this.caseOpen.GetCaseID(), -this.currOpen, false, true);
                // Passes true here, where the fast path passes false.
                Singleton<PlayerData>.Instance.Inventory.AddWeapons(this.rewardsSticker, true);
                int xpPerSticker = (int)Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_STICKER).GetCurrentValue();
                PlayerDataHelper.ChangeXP(xpPerSticker, this.currOpen);
                Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.OpenStickers, (float)this.currOpen);
                Singleton<PlayerData>.Instance.Stats.ChangeValue(0xCC, (float)this.currOpen);
            }
            else if (this.caseOpen.IsCaseOfCases())
            {
                this.rewardsCases = this.caseOpen.GenerateCaseReward(this.currOpen);
                int rollTime = UnityEngine.Random.Range(5, 7);
                for (int i = 0; i < this.currOpen; i++)
                {
                    this.rolls[i].InitData(this.caseOpen, this.rewardsCases[i]);
                    this.rolls[i].Roll(i, rollTime);
                }
                Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(this.caseOpen.GetCaseID(), -this.currOpen, false, true);
                // Each generated case template adds one case of its id, and no analytics, XP,
                // quest or stat change is made for a case of cases.
                for (int i = 0; i < this.rewardsCases.Length; i++)
                {
                    Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(this.rewardsCases[i].id, 1, true, true);
                }
            }
            else
            {
                this.rewards = this.caseOpen.GenerateReward(this.currOpen);
                // Stats are counted per reward before the rolls start, using the same rarity rules
                // as the fast path.
                for (int i = 0; i < this.rewards.Length; i++)
                {
                    if (this.rewards[i].rarity < 6)
                    {
                        Singleton<PlayerData>.Instance.Stats.ChangeValue(212 - this.rewards[i].rarity, 1f);
                    }
                    else if (ItemTypeHelper.IsKnife(Singleton<DatabaseManager>.Instance.GetWeapon(this.rewards[i].id).weaponType))
                    {
                        Singleton<PlayerData>.Instance.Stats.ChangeValue(0xCD, 1f);
                        Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.OpenAnyKnife, 1f);
                    }
                    else
                    {
                        Singleton<PlayerData>.Instance.Stats.ChangeValue(0xCE, 1f);
                    }
                }
                // One random duration is shared by every roll in this open.
                int rollTime = UnityEngine.Random.Range(5, 7);
                for (int i = 0; i < this.currOpen; i++)
                {
                    this.rolls[i].InitData(this.caseOpen, this.rewards[i]);
                    this.rolls[i].Roll(i, rollTime);
                }
                Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(this.caseOpen.GetCaseID(), -this.currOpen, false, true);
                Analytics.LogCaseOpen(this.caseOpen.GetCaseID(), this.currOpen, false);
                Singleton<PlayerData>.Instance.Inventory.AddWeapons(this.rewards, true);
                if (this.caseOpen.IsSouvenier)
                {
                    Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.OpenSouvenier, (float)this.currOpen);
                    int xpPerSouvenir = (int)Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_SOUVENIER).GetCurrentValue();
                    PlayerDataHelper.ChangeXP(xpPerSouvenir, this.currOpen);
                    Singleton<PlayerData>.Instance.Stats.ChangeValue(0xCB, (float)this.currOpen);
                }
                else
                {
                    Singleton<PlayerData>.Instance.Stats.ChangeValue((!this.caseOpen.IsCase) ? 0xCA : 0xC9, (float)this.currOpen);
                    int xpPerCase = (int)Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_CASE).GetCurrentValue();
                    PlayerDataHelper.ChangeXP(xpPerCase, this.currOpen);
                }
                Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.OpenCases, (float)this.currOpen);
            }
        }
        else if (this.currState == CaseOpenDialog.State.postroll)
        {
            // Confirm only closes the dialog, because the rewards were already saved when the roll
            // began.
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            CaseRollUI.OnRollFinished -= this.OnRollFinished;
            this.Hide();
        }
    }

    /// <summary>
    /// Changes how many cases the next roll opens, only in preroll and only up to maxOpen. It
    /// activates widgets 0 to val-1, creating and initialising any the pool lacks, and deactivates
    /// the rest. Example: with a pool of 2, val 4 creates widgets 2 and 3; a later val of 1
    /// deactivates widgets 1 to 3 without destroying them.
    /// </summary>
    public void OnChangeCountPressed(int val)
    {
        if (this.currState != CaseOpenDialog.State.preroll)
        {
            return;
        }
        if (val > this.maxOpen)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        this.currOpen = val;
        this.countControl.InitData(this.currOpen);
        for (int i = 0; i < this.currOpen; i++)
        {
            if (this.rolls.Count < i + 1)
            {
                this.rolls.Add(UnityEngine.Object.Instantiate<CaseRollUI>(this.caseRollPrefab, this.rectContent, false));
                // Only newly created widgets are initialised here; reused widgets keep the state
                // Init gave them.
                this.rolls[i].Init();
            }
            this.rolls[i].Activate();
        }
        for (int i = this.currOpen; i < this.rolls.Count; i++)
        {
            this.rolls[i].Deactivate();
        }
        // Returns the list to the top after its length changes.
        this.scroll.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Dialog phases; each transition also changes the main button's text and colour.
    /// </summary>
    private enum State
    {
        preroll,
        roll,
        postroll
    }
}
