/*
 * Shows modal dialogs one at a time on a shared canvas, queueing requests so that each waits until
 * the previous one closes. Every public Show method wraps its arguments in a closure, appends it
 * to the queue and calls Enable. That closure looks up the serialized dialog of the matching type,
 * initialises it and shows it. Enable turns the canvas on, fades in the backdrop and runs the
 * first closure; OnDialogHide runs the later ones in order, and once none are left Disable fades
 * out and turns the canvas off. OnAwake must run before any Show call, and Destroy removes the
 * rank-change subscription that OnAwake makes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs flag read by OnRankChanged: 0, the default, lets the rate prompt appear, and
    /// only that prompt's right button sets it to 1, after which the prompt never appears again.
    /// </summary>
    public const string KEY_RATE = "kisrted";
    /// <summary>
    /// Same scheme as KEY_RATE, applied to the community prompt at ranks 12 and 15.
    /// </summary>
    public const string KEY_COMMUNITY = "kiscmnint";

    /// <summary>
    /// Full-screen backdrop whose alpha fades to 0.7 in Enable and back to 0 in Disable.
    /// </summary>
    [SerializeField] private Image imgBg;
    /// <summary>
    /// Searched linearly by CurrType; if two dialogs share a type, the one earlier in the array is
    /// always used.
    /// </summary>
    [SerializeField] private Dialog[] dialogs;

    /// <summary>
    /// Pending trigger closures. Entries are not removed as they run; activeDialogQueueIdx marks
    /// the next one, and only Disable clears the list.
    /// </summary>
    private readonly List<Action> queue = new List<Action>();
    private Canvas canvas;
    private CanvasScaler cScaler;
    private GraphicRaycaster cRaycaster;
    private Dialog activeDialog;
    /// <summary>
    /// Set by GetDialogByType whenever a trigger runs, and reset to None when the Disable fade
    /// completes.
    /// </summary>
    [HideInInspector] public Dialog.Type activeDialogType;
    private bool isActivated;
    /// <summary>
    /// Index into queue of the next closure to run; Enable resets it to 0.
    /// </summary>
    private int activeDialogQueueIdx;

    public Dialog ActiveDialog
    {
        get
        {
            return activeDialog;
        }
    }
    public bool IsActivated
    {
        get { return isActivated; }
    }

    /// <summary>
    /// Caches the Canvas, CanvasScaler and GraphicRaycaster from this GameObject, which Enable and
    /// Disable rely on. It also initialises every dialog, starts hidden with a transparent backdrop
    /// and subscribes to rank changes.
    /// </summary>
    public void OnAwake()
    {
        canvas = GetComponent<Canvas>();
        cScaler = GetComponent<CanvasScaler>();
        cRaycaster = GetComponent<GraphicRaycaster>();
        for(int i = 0; i < dialogs.Length; i++)
        {
            dialogs[i].OnAwake();
        }

        isActivated = false;
        canvas.enabled = false;
        cScaler.enabled = false;
        cRaycaster.enabled = false;
        activeDialog = null;
        activeDialogType = Dialog.Type.None;

        imgBg.color = imgBg.SetAlpha(0f);
        // Destroy removes this handler again.
        EventManager.AddHandler(EVENT.RANK, OnRankChanged);

    }

    public void Destroy()
    {
        EventManager.RemoveHandler(EVENT.RANK, OnRankChanged);
    }

    /// <summary>
    /// Called when the shown dialog closes. Example: after ShowA and then ShowB the queue is [A, B]
    /// and the index is 1, so this call runs B and moves to 2. On the next call 2 is not less than
    /// 2, so Disable runs.
    /// </summary>
    public void OnDialogHide()
    {
        // Listeners hear about the close before the next dialog is triggered.
        EventManager.Broadcast(EVENT.DIALOG_CLOSE);
        if(activeDialogQueueIdx < queue.Count)
        {
            queue[activeDialogQueueIdx]();
            activeDialogQueueIdx++;
        }
        else
        {
            Disable();
        }
    }

    /// <summary>
    /// The queue is cleared at once, but the canvas stays enabled and isActivated stays true until
    /// the 0.3 s fade ends. A Show call made during that fade sees isActivated still true and does
    /// not re-enable, so its trigger is only queued; the end of the fade then enables again for it.
    /// </summary>
    public void Disable()
    {
        // Has no effect when the manager is not active.
        if(isActivated)
        {
            queue.Clear();
            imgBg.DOFade(0f, .3f).OnComplete(() =>
            {
                isActivated = false;
                canvas.enabled = false;
                cScaler.enabled = false;
                cRaycaster.enabled = false;
                activeDialog = null;
                activeDialogType = Dialog.Type.None;
                if (queue.Count > 0)
                {
                    Enable();
                }
            });
        }
    }

    /// <summary>
    /// Requires at least one closure in queue, which every Show method ensures by adding before it
    /// calls here. When the manager is already active it returns at once, and the new closure is
    /// reached later through OnDialogHide.
    /// </summary>
    private void Enable()
    {
        if(isActivated)
            return;

        isActivated = true;
        canvas.enabled = true;
        cScaler.enabled = true;
        cRaycaster.enabled = true;

        imgBg.DOFade(0.7f, .3f);

        // Starting at 0 works because queue holds only closures added since Disable last cleared
        // it. The index is moved past the closure being run so that OnDialogHide picks up the next
        // one.
        activeDialogQueueIdx = 0;
        queue[activeDialogQueueIdx]();
        activeDialogQueueIdx++;
    }

    public void ShowPinChallengeDialog(PinTemplate data)
    {
        // The closure captures data now, but the dialog is initialised with it only when this
        // entry's turn comes, possibly after other dialogs have closed.
        queue.Add(() => { TriggerPinChallenge(data); });
        Enable();
    }

    /// <summary>
    /// Every Trigger method has this shape: GetDialogByType records the type and returns the
    /// dialog, and the cast selects the concrete Init. If no dialog has the type, the lookup
    /// returns null and the Init call throws NullReferenceException; if the matching dialog is of
    /// another class, the cast throws InvalidCastException.
    /// </summary>
    private void TriggerPinChallenge(PinTemplate data)
    {
        activeDialog = GetDialogByType(Dialog.Type.PinChallenge);
        ((PinChallengeDialog)activeDialog).Init(data);
        activeDialog.Show();
    }

    public void ShowPinChallengeItemDialog(PinTemplate data, PinTemplateQuest quest, int taskNum)
    {
        queue.Add(() => { TriggerPinChallengeItem(data, quest, taskNum); });
        Enable();
    }

    private void TriggerPinChallengeItem(PinTemplate data, PinTemplateQuest quest, int taskNum)
    {
        activeDialog = GetDialogByType(Dialog.Type.PinChallItem);
        ((PinChallengeItemDialog)activeDialog).Init(data, quest, taskNum);
        activeDialog.Show();
    }

    public void ShowProfileDialog(ProfileDialog.ProfileState forceState = ProfileDialog.ProfileState.None)
    {
        queue.Add(() => { TriggerProfile(forceState); });
        Enable();
    }
    private void TriggerProfile(ProfileDialog.ProfileState forceState = ProfileDialog.ProfileState.None)
    {
        activeDialog = GetDialogByType(Dialog.Type.Profile);
        ((ProfileDialog)activeDialog).Init(forceState);
        activeDialog.Show();
    }

    public void ShowRateDialog(string titleKey, string messageKey, bool showLeft, bool showRight, string textleftKey, string textRightKey, Color colorLeft, Color colorRight, Action onLeftClicked, Action onRightClicked)
    {
        queue.Add(() =>
        {
            TriggerRate(titleKey, messageKey, showLeft, showRight, textleftKey, textRightKey, colorLeft, colorRight, onLeftClicked, onRightClicked);
        });
        Enable();
    }
    private void TriggerRate(string title, string message, bool showLeft, bool showRight, string textleft, string textRight, Color colorLeft, Color colorRight, Action onLeftClicked, Action onRightClicked)
    {
        activeDialog = GetDialogByType(Dialog.Type.Rate);
        ((RateDialog)activeDialog).Init(title, message, showLeft, showRight, textleft, textRight, colorLeft, colorRight, onLeftClicked, onRightClicked);
        activeDialog.Show();
    }

    public void ShowGRPDDialog()
    {
        // The method group is added directly because there are no arguments to capture.
        queue.Add(TriggerGRPDDialog);
        Enable();
    }
    private void TriggerGRPDDialog()
    {
        activeDialog = GetDialogByType(Dialog.Type.GRPD);
        ((GDPRDialog)activeDialog).Init();
        activeDialog.Show();
    }

    public void ShowMoveItemsDialog(int currentCat, Action<int> callback)
    {
        queue.Add(() => { TriggerMoveItems(currentCat, callback); });
        Enable();
    }
    private void TriggerMoveItems(int currentCat, Action<int> callback)
    {
        activeDialog = GetDialogByType(Dialog.Type.MoveItems);
        ((MoveItemsDialog)activeDialog).Init(currentCat, callback);
        activeDialog.Show();
    }

    public void ShowGameResult(bool success, int level, string targetNumber, double time, float points, float totalPoints, float money)
    {
        queue.Add(() =>
        {
            TriggerGameResult(success, level, targetNumber, time, points, totalPoints, money);
        });
        Enable();
    }
    private void TriggerGameResult(bool success, int level, string targetNumber, double time, float points, float totalPoints, float money)
    {
        activeDialog = GetDialogByType(Dialog.Type.GameResult);
        ((GameResultDialog)activeDialog).Init(success, level, targetNumber, time, points, totalPoints, money);
        activeDialog.Show();
    }

    public void ShowOfflineIncome()
    {
        queue.Add(TriggerOfflineIncome);
        Enable();
    }
    private void TriggerOfflineIncome()
    {
        activeDialog = GetDialogByType(Dialog.Type.OfflineIncome);
        ((OfflineIncomeDialog)activeDialog).Init();
        activeDialog.Show();
    }

    public void ShowJackpotSelect(float minPrice, float maxPrice, int filter)
    {
        queue.Add(() => { TriggerJackpotSelect(minPrice, maxPrice, filter); });
        Enable();
    }
    private void TriggerJackpotSelect(float minPrice, float maxPrice, int filter)
    {
        activeDialog = GetDialogByType(Dialog.Type.JackpotSelect);
        ((JackpotSelectDialog)activeDialog).Init(minPrice, maxPrice, filter);
        activeDialog.Show();
    }

    public void ShowDailyReward()
    {
        queue.Add(TriggerDailyReward);
        Enable();
    }
    private void TriggerDailyReward()
    {
        activeDialog = GetDialogByType(Dialog.Type.DailyReward);
        ((DailyRewardDialog)activeDialog).Init();
        activeDialog.Show();
    }

    /// <summary>
    /// Both overloads use the same MultipleNewItem dialog; the list's element type picks the
    /// matching Init overload.
    /// </summary>
    public void ShowMultipleItems(List<Item> items)
    {
        queue.Add(() => { TriggerMultipleItems(items); });
        Enable();
    }
    private void TriggerMultipleItems(List<Item> items)
    {
        activeDialog = GetDialogByType(Dialog.Type.MultipleNewItem);
        ((MultipleNewItemsDialog)activeDialog).Init(items);
        activeDialog.Show();
    }
    public void ShowMultipleItems(List<WeaponItem> items)
    {
        queue.Add(() => { TriggerMultipleItems(items); });
        Enable();
    }
    private void TriggerMultipleItems(List<WeaponItem> items)
    {
        activeDialog = GetDialogByType(Dialog.Type.MultipleNewItem);
        ((MultipleNewItemsDialog)activeDialog).Init(items);
        activeDialog.Show();
    }
    public void ShowBuyChipsDialog()
    {
        queue.Add(TriggerBuyChipsDialog);
        Enable();
    }
    private void TriggerBuyChipsDialog()
    {
        activeDialog = GetDialogByType(Dialog.Type.BuyChips);
        ((BuyChipsDialog)activeDialog).Init();
        activeDialog.Show();
    }

    public void ShowBuyDialog(WeaponItemUI wt)
    {
        queue.Add(() => { TriggerBuyDialog(wt); });
        Enable();
    }
    private void TriggerBuyDialog(WeaponItemUI wt)
    {
        activeDialog = GetDialogByType(Dialog.Type.BuyDialog);
        ((BuyWeaponDialog)activeDialog).Init(wt);
        activeDialog.Show();
    }

    public void ShowApplySticker(WeaponItem item)
    {
        queue.Add(() => { TriggerApplySticker(item); });
        Enable();
    }

    private void TriggerApplySticker(WeaponItem item)
    {
        activeDialog = GetDialogByType(Dialog.Type.ApplyStickers);
        ((ApplyStickersDialog)activeDialog).Init(item);
        activeDialog.Show();
    }

    public void ShowFlappyResult(int coins, float money)
    {
        queue.Add(() => { TriggerFlappyResult(coins, money); });
        Enable();
    }
    private void TriggerFlappyResult(int coins, float money)
    {
        activeDialog = GetDialogByType(Dialog.Type.FlappyResult);
        ((FlappyResultDialog)activeDialog).Init(coins, money);
        activeDialog.Show();
    }

    public void ShowCaseOpen(CaseOpen caseOpen, int maxOpen, int totalCount)
    {
        queue.Add(() => { TriggerCaseOpen(caseOpen, maxOpen, totalCount); });
        Enable();
    }
    private void TriggerCaseOpen(CaseOpen caseOpen, int maxOpen, int totalCount)
    {
        activeDialog = GetDialogByType(Dialog.Type.CaseOpen);
        ((CaseOpenDialog)activeDialog).Init(caseOpen, maxOpen, totalCount);
        activeDialog.Show();
    }

    public void ShowNewCase(int id, int totalCount, int newAdded)
    {
        queue.Add(() => { TriggerNewCase(id, totalCount, newAdded); });
        Enable();
    }
    private void TriggerNewCase(int id, int totalCount, int newAdded)
    {
        activeDialog = GetDialogByType(Dialog.Type.NewCase);
        ((NewCaseDialog)activeDialog).Init(id, totalCount, newAdded);
        activeDialog.Show();
    }

    public void ShowCaseDetail(CaseTemplate caseTemp, bool sell, bool souvenir)
    {
        queue.Add(() => { TriggerCaseDetail(caseTemp, sell, souvenir); });
        Enable();
    }
    /// <summary>
    /// The single-template path passes an extra true to Init that the multiple-template path leaves
    /// out, though both use the CaseDetail dialog.
    /// </summary>
    private void TriggerCaseDetail(CaseTemplate caseTemp, bool sell, bool souvenir)
    {
        activeDialog = GetDialogByType(Dialog.Type.CaseDetail);
        ((CaseDetailDialog)activeDialog).Init(caseTemp, sell, souvenir, true);
        activeDialog.Show();
    }
    public void ShowCaseDetailMultiple(CaseTemplate[] caseTemp, bool sell, bool souvenir)
    {
        queue.Add(() => { TriggerCaseDetailMultiple(caseTemp, sell, souvenir); });
        Enable();
    }
    private void TriggerCaseDetailMultiple(CaseTemplate[] caseTemp, bool sell, bool souvenir)
    {
        activeDialog = GetDialogByType(Dialog.Type.CaseDetail);
        ((CaseDetailDialog)activeDialog).Init(caseTemp, sell, souvenir);
        activeDialog.Show();
    }

    /// <summary>
    /// With firstScene set, the InfoDialog loads the start scene when dismissed instead of hiding.
    /// </summary>
    public void ShowInfo(string title, string message, TextAlignmentOptions align = TextAlignmentOptions.Center, bool firstScene = false)
    {
        queue.Add(() => { TriggerInfo(title, message, align, firstScene); });
        Enable();
    }
    private void TriggerInfo(string title, string message, TextAlignmentOptions align = TextAlignmentOptions.Center, bool firstScene = false)
    {
        activeDialog = GetDialogByType(Dialog.Type.InfoDialog);
        ((InfoDialog)activeDialog).Init(title, message, align, firstScene);
        activeDialog.Show();
    }

    public void ShowCaseOpenNew(Item[] items)
    {
        queue.Add(() => { TriggerCaseOpenNew(items); });
        Enable();
    }
    private void TriggerCaseOpenNew(Item[] items)
    {
        activeDialog = GetDialogByType(Dialog.Type.CaseOpenNew);
        ((CaseOpenResultNew)activeDialog).Init(items);
        activeDialog.Show();
    }

    public void ShowInventoryFilter(int category)
    {
        queue.Add(() => { TriggerInventoryFilter(category); });
        Enable();
    }
    private void TriggerInventoryFilter(int category)
    {
        activeDialog = GetDialogByType(Dialog.Type.InventoryFilter);
        ((InventoryFilterDialog)activeDialog).Init(category);
        activeDialog.Show();
    }

    public void ShowWeaponDetail(Item item)
    {
        queue.Add(() => { TriggerWeaponDetail(item); });
        Enable();
    }
    /// <summary>
    /// Uses the CaseOpenResult dialog rather than a dialog type of its own.
    /// </summary>
    private void TriggerWeaponDetail(Item item)
    {
        activeDialog = GetDialogByType(Dialog.Type.CaseOpenResult);
        ((CaseOpenResultDialog)activeDialog).Init(item);
        activeDialog.Show();
    }

    public void ShowRankDetail(bool newUnlocked)
    {
        queue.Add(() => { TriggerRankDetail(newUnlocked); });
        Enable();
    }
    private void TriggerRankDetail(bool newUnlocked)
    {
        activeDialog = GetDialogByType(Dialog.Type.Rank);
        ((RankDialog)activeDialog).Init(newUnlocked);
        activeDialog.Show();
    }

    /// <summary>
    /// Runs on each rank event once player data is loaded; earlier events are ignored. The rank
    /// dialog is queued first, so any prompt added below waits until it closes. Example: reaching
    /// rank 4 with KEY_RATE still 0 queues [Rank, Rate], and the rate prompt appears after the rank
    /// dialog hides.
    /// </summary>
    private void OnRankChanged()
    {
        if (!Singleton<PlayerData>.Instance.IsLoaded)
            return;

        Singleton<SceneManager>.Instance.Analytics.LogRankUp(Singleton<PlayerData>.Instance.Rank.Value);
        ShowRankDetail(true);

        // The rate prompt is offered only at these five ranks, and only until its right button has
        // been pressed once.
        if (Singleton<PlayerData>.Instance.Rank.Value == 2 ||
            Singleton<PlayerData>.Instance.Rank.Value == 4 ||
            Singleton<PlayerData>.Instance.Rank.Value == 6 ||
            Singleton<PlayerData>.Instance.Rank.Value == 10 ||
            Singleton<PlayerData>.Instance.Rank.Value == 14)
        {
            if (PlayerPrefs.GetInt(KEY_RATE, 0) == 0)
            {
                // The left button has no action, so choosing it leaves KEY_RATE at 0 and the
                // prompt comes back at the next listed rank.
                ShowRateDialog("Rate.Title", "Rate.Msg", true, true, "Button.Later", "Button.RateNow", Util.COLOR_BUTTON_BLUE, Util.COLOR_BUTTON_GREEN, null, () =>
                {
                    Util.OpenRateURL();
                    PlayerPrefs.SetInt(KEY_RATE, 1);
                    Singleton<SceneManager>.Instance.Analytics.LogRate("popupDialog", Singleton<PlayerData>.Instance.Rank.Value);
                });
            }
        }

        // The community prompt follows the same one-time flag rule at ranks 12 and 15; its right
        // button opens an external web page.
        if (Singleton<PlayerData>.Instance.Rank.Value == 12 ||
            Singleton<PlayerData>.Instance.Rank.Value == 15)
        {
            if (PlayerPrefs.GetInt(KEY_COMMUNITY, 0) == 0)
            {
                ShowRateDialog("Rate.Title.FB", "Rate.Msg.FB", true, true, "Button.Later", "Button.JoinNow", Util.COLOR_BUTTON_BLUE, Util.COLOR_BUTTON_GREEN, null, () =>
                {
                    Application.OpenURL("https://www.facebook.com/ExampleGameCommunity/");
                    PlayerPrefs.SetInt(KEY_COMMUNITY, 1);
                });
            }
        }
    }

    /// <summary>
    /// Public lookup with no side effects, unlike GetDialogByType; returns null when no dialog has
    /// the type.
    /// </summary>
    public Dialog GetDialog(Dialog.Type type)
    {
        for(int i = 0; i < dialogs.Length; i++)
        {
            if(dialogs[i].CurrType == type)
                return dialogs[i];
        }

        return null;
    }

    /// <summary>
    /// Also records the requested type in activeDialogType, or None when nothing matches, so the
    /// field follows the most recent trigger.
    /// </summary>
    private Dialog GetDialogByType(Dialog.Type type)
    {
        for(int i = 0; i < dialogs.Length; i++)
        {
            if(dialogs[i].CurrType == type)
            {
                activeDialogType = type;
                return dialogs[i];
            }
        }

        activeDialogType = Dialog.Type.None;
        return null;
    }

    public void OnUpdate()
    {
    }

    /// <summary>
    /// Forwards to the current dialog. activeDialog is cleared only when the Disable fade
    /// completes, so during that fade the last dialog still receives the call.
    /// </summary>
    public void OnBackPressed()
    {
        if(activeDialog != null)
        {
            activeDialog.OnBackPressed();
        }
    }
}
