/*
 * Base for dialog screens: OnAwake caches the Canvas, GraphicRaycaster and RectTransform and must
 * run before Show or Hide. Show enables the canvas and slides the body in from the right, and
 * stateActive becomes true only when that tween completes. Hide clears stateActive at once, slides
 * the body out left, then disables the canvas and notifies the active scene's dialog manager.
 * OnBackPressed forwards to the subclass only while active, so back presses during animations are
 * ignored.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class Dialog : MonoBehaviour
{
    public enum Type
    {
        CaseOpen,
        CaseOpenResult,
        InventoryFilter,
        InfoDialog,
        Rank,
        GameResult,
        NewCase,
        CaseDetail,
        FlappyResult,
        BuyDialog,
        OfflineIncome,
        Rate,
        PinChallenge,
        JackpotSelect,
        None,
        MultipleNewItem,
        DailyReward,
        MoveItems,
        Profile,
        GRPD,
        Shop,
        CaseOpenNew,
        ApplyStickers,
        BuyChips,
        PinChallItem
    }

    /// <summary>
    /// Set in the inspector and exposed through CurrType.
    /// </summary>
    [SerializeField] Type currType;

    protected Canvas canvas;
    protected GraphicRaycaster cRaycaster;
    protected RectTransform body;

    protected bool stateActive = false;

    /// <summary>
    /// Off-screen left (hidden dialogs), centre, and off-screen right (where showing dialogs
    /// start), in anchored units.
    /// </summary>
    static protected Vector2 hidePos = new Vector2(-1280, 0);
    static protected Vector2 showPos = new Vector2(0, 0);
    static protected Vector2 hide2Pos = new Vector2(1280, 0);

    public Type CurrType
    {
        get
        {
            return currType;
        }
    }

    public bool IsActivated
    {
        get
        {
            return stateActive;
        }
    }

    public void OnAwake()
    {
        canvas = GetComponent<Canvas>();
        cRaycaster = GetComponent<GraphicRaycaster>();
        body = GetComponent<RectTransform>();
        canvas.enabled = false;
        stateActive = false;
    }

    public void Show()
    {
        canvas.enabled = true;
        cRaycaster.enabled = true;
        AnimationShow();
    }

    protected virtual void AnimationShow()
    {
        body.anchoredPosition = Dialog.hide2Pos;
        body.DOAnchorPos(Dialog.showPos, .3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            stateActive = true;
        });

        // Dialog sounds play only after player data has loaded.
        if (PlayerData.Instance.IsLoaded)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.soundDialogIn);
        }
    }

    public void Hide()
    {
        stateActive = false;
        AnimationHide();
    }

    protected virtual void AnimationHide()
    {
        if (PlayerData.Instance.IsLoaded)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.soundDialogOut);
        }

        body.DOAnchorPos(Dialog.hidePos, .3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            cRaycaster.enabled = false;
            canvas.enabled = false;
            SceneManager.Instance.GetActiveSceneDialogManager().OnDialogHide();
        });
    }

    public void OnBackPressed()
    {
        if (!stateActive)
        {
            return;
        }
        OnBackPressedInternal();
    }

    protected abstract void OnBackPressedInternal();
}
