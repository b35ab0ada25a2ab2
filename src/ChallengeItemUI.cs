/*
 * Shows one pin challenge as a list row. Init binds a PinTemplate and fills the row's title and
 * icon. UpdateData then reads the player's progress and rank and picks one of three states:
 * locked, finished or open. After that it refreshes the reward line and the progress bar.
 * UpdateData can also be called again on its own to refresh the row. It sets the completedTasks
 * and totalTasks fields that SetProgressBar and OnOpenPressed later read. Pressing the open button
 * either grants every reward of a fully completed pin or opens the pin's challenge dialog.
 */
using DG.Tweening;
using UnityEngine;

public class ChallengeItemUI : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image imgIcon;
    [SerializeField]
    private TmProFontSetter textTitle;
    [SerializeField]
    private RectTransform rectProgressbar;
    [SerializeField]
    private TmProFontSetter textProgress;
    [SerializeField]
    private GameObject goBtnOpen;
    [SerializeField]
    private GameObject goBtnChecked;
    [SerializeField]
    private TmProFontSetter textReward;
    [SerializeField]
    private TmProFontSetter textLock;
    [SerializeField]
    private TmProFontSetter textBtnOpen;
    [SerializeField]
    private GameObject goLock;
    /// <summary>
    /// Full width of the progress bar in UI units, reached when every objective is done; the bar's
    /// width scales linearly from zero up to this value.
    /// </summary>
    private const float RECT_PROGRESS_MAX_W = 394;

    /// <summary>
    /// Filled by UpdateData; a value of -1 is treated as finished and, in the finished branch,
    /// replaced by totalTasks.
    /// </summary>
    private int completedTasks;
    private int totalTasks;
    private bool isFinished;
    private PinTemplate data;
    public void Init(PinTemplate data)
    {
        this.data = data;

        // Names are indexed by the current language index, so the array needs an entry at that
        // index.
        textTitle.text = data.names[Util.currLangIdx];
        imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetPinSprite(data.id.ToString());

        // UpdateData reads data throughout, so the field must be assigned before this call.
        UpdateData();
    }
    public void UpdateData()
    {
        // A result of -1 marks the pin as finished; any other value is read as the number of
        // objectives done.
        completedTasks = Singleton<PlayerData>.Instance.Pins.GetCompletedTasksCount(data.id);
        isFinished = completedTasks == -1;
        totalTasks = data.objectives.Count;

        // The rank check runs first, so a pin above the player's rank shows as locked even if its
        // tasks report finished, and neither button is shown.
        if (Singleton<PlayerData>.Instance.Rank.Value < data.unlockLevel)
        {
            goLock.SetActive(true);
            goBtnChecked.SetActive(false);
            goBtnOpen.SetActive(false);

            // The icon is blackened and then given a 0.3 alpha, drawing it as a faded silhouette;
            // the open state uses the same pair.
            imgIcon.color = Color.black;
            imgIcon.color = imgIcon.SetAlpha(0.3f);

            // Fills the 'Basic.UnlockAt' template with the rank's name, looked up under 'Rank.'
            // plus the level; for example, unlockLevel 5 uses the key Rank.5.
            textLock.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + data.unlockLevel));
        }
        else if (isFinished)
        {
            // A finished pin draws as complete: with 3 objectives the text reads 3/3 and the bar
            // takes the full 394 width.
            completedTasks = totalTasks;

            goBtnChecked.SetActive(true);
            goBtnOpen.SetActive(false);
            goLock.SetActive(false);

            imgIcon.color = Color.white;
            imgIcon.color = imgIcon.SetAlpha(1);
        }
        else
        {
            goBtnChecked.SetActive(false);
            goBtnOpen.SetActive(true);
            goLock.SetActive(false);

            imgIcon.color = Color.black;
            imgIcon.color = imgIcon.SetAlpha(0.3f);

            // With every objective done but the pin not marked finished, the button reads as a
            // reward claim, matching the branch OnOpenPressed takes when the counts are equal.
            if (completedTasks == totalTasks)
            {
                textBtnOpen.text = I2.Loc.LocalizationManager.GetTranslation("Bot.ClaimReward");
            }
            else
            {
                textBtnOpen.text = I2.Loc.LocalizationManager.GetTranslation("Button.ChallStart");
            }
        }

        // The reward text and bar are refreshed in every state, the locked one included.
        SetupRewardText();
        SetProgressBar();
    }

    private void SetupRewardText()
    {
        // Starts with ': ' and joins entries with ' + '. A money reward followed by 2 cases gives
        // ': <formatted money> + 2x <case name>', which then fills the 'Common.Reward' template.
        string rewards = ": ";
        for (int i = 0; i < data.rewards.Count; i++)
        {
            if (i > 0)
            {
                rewards += " + ";
            }
            if (data.rewards[i].rewardType == PinTemplate.RewardType.Money)
            {
                rewards += Util.GetFormattedMoney(data.rewards[i].rewardValue);
            }
            else if (data.rewards[i].rewardType == PinTemplate.RewardType.Case)
            {
                rewards += data.rewards[i].rewardCount + "x " + Singleton<DatabaseManager>.Instance.GetCase(data.rewards[i].rewardValue).names[Util.currLangIdx];
            }
            else if (data.rewards[i].rewardType == PinTemplate.RewardType.Skin)
            {
                // A single skin omits the count prefix; more than one gets an 'Nx ' prefix like
                // cases.
                if (data.rewards[i].rewardCount == 1)
                {
                    rewards += Util.GetWeaponNameByParams(Singleton<DatabaseManager>.Instance.GetWeapon(data.rewards[i].rewardValue),
                                                            data.rewards[i].rewardExtraIsSTSouv,
                                                            data.rewards[i].rewardExtraFloatIDX);
                }
                else
                {
                    rewards += data.rewards[i].rewardCount + "x " + Util.GetWeaponNameByParams(Singleton<DatabaseManager>.Instance.GetWeapon(data.rewards[i].rewardValue),
                      data.rewards[i].rewardExtraIsSTSouv,
                      data.rewards[i].rewardExtraFloatIDX);
                }
            }


        }
        textReward.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Common.Reward"), rewards);
    }

    private void SetProgressBar()
    {
        // Width grows by one share per finished objective: with 4 objectives and 3 done, 394 / 4 *
        // 3 = 295.5. The height is kept from the current sizeDelta, so only the width changes.
        float width = RECT_PROGRESS_MAX_W / totalTasks * completedTasks;
        rectProgressbar.sizeDelta = new Vector2(width, rectProgressbar.sizeDelta.y);

        textProgress.text = string.Format("{0}/{1}", completedTasks, totalTasks);
    }

    public void OnOpenPressed()
    {
        // Equal counts mean every objective is done, so the press claims the rewards; any other
        // count opens the challenge dialog instead.
        if (completedTasks == totalTasks)
        {
            // The pin is marked claimed before any reward is handed out.
            Singleton<PlayerData>.Instance.Pins.SetIsClaimedReward(data.id);
            for (int i = 0; i < data.rewards.Count; i++)
            {
                if (data.rewards[i].rewardType == PinTemplate.RewardType.Money)
                {
                    // Adds rewardValue to the balance and shows the formatted amount as floating
                    // text at the pointer.
                    Singleton<PlayerData>.Instance.ChangeMoney(data.rewards[i].rewardValue, PlayerData.MoneyTypeEarn.Other);
                    Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(data.rewards[i].rewardValue), ClicksTextController.COLOR_MONEY);
                }
                else if (data.rewards[i].rewardType == PinTemplate.RewardType.Case)
                {
                    // For cases, rewardValue is the case id and rewardCount is the number of cases
                    // added.
                    Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(data.rewards[i].rewardValue, data.rewards[i].rewardCount);
                }
                else if (data.rewards[i].rewardType == PinTemplate.RewardType.Skin)
                {
                    // The one flag means StatTrak or souvenir, whichever the weapon offers.
                    WeaponTemplate template = Singleton<DatabaseManager>.Instance.GetWeapon(data.rewards[i].rewardValue);
                    bool isStatrak = data.rewards[i].rewardExtraIsSTSouv && template.statrak;
                    bool isSouvenir = data.rewards[i].rewardExtraIsSTSouv && template.souvenier;
                    if (data.rewards[i].rewardCount == 1)
                    {
                        WeaponItem weap = WeaponGenerator.Generate(
                            template,
                            isStatrak,
                            isSouvenir,
                            WeaponGenerator.GetRandomFloatByIndex(data.rewards[i].rewardExtraFloatIDX));

                        Singleton<PlayerData>.Instance.Inventory.AddWeapon(weap);
                    }
                    else
                    {
                        // Copies are gathered into one array and added with a single AddWeapons
                        // call; each copy gets its own GetRandomFloatByIndex result.
                        Item[] items = new Item[data.rewards[i].rewardCount];
                        for (int j = 0; j < data.rewards[i].rewardCount; j++)
                        {
                            WeaponItem weap = WeaponGenerator.Generate(
                                template,
                                isStatrak,
                                isSouvenir,
                                WeaponGenerator.GetRandomFloatByIndex(data.rewards[i].rewardExtraFloatIDX));
                            items[j] = weap;
                        }

                        Singleton<PlayerData>.Instance.Inventory.AddWeapons(items);
                    }

                }
            }
            // PINUSE is broadcast only on the claim path, after all rewards have been added.
            EventManager.Broadcast(EVENT.PINUSE);
        }
        else
        {
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowPinChallengeDialog(data);
        }
    }
}
