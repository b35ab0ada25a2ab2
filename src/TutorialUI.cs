/*
 * Runs a tutorial overlay canvas with a pulsing pointer arrow and a dialog box that DOTween slides
 * in from above and back out. Show enables the canvas and records half the canvas height, which
 * ShowDialog and HideDialog use as the off-screen offset, so Show must run first. currDialogState
 * moves from Hide through Animation to Show. HideDialog animates only from Show and can be yielded
 * on as a coroutine.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialUI : MonoBehaviour
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private CanvasScaler scaler;
    [SerializeField] private GraphicRaycaster raycaster;
    [SerializeField] private Image imgOverlay;
    [SerializeField] private Image imgArrow;

    [SerializeField] private TmProFontSetter dialogText;
    [SerializeField] private RectTransform rectDialog;
    [SerializeField] private Button dialogButton;

    [HideInInspector] public DialogState currDialogState = DialogState.Hide;

    private float canvasSizeY;

    public void Show()
    {
        canvas.enabled = true;
        raycaster.enabled = true;
        scaler.enabled = true;

        if (canvas.worldCamera == null)
        {
            canvas.worldCamera = Camera.main;
        }

        imgOverlay.enabled = true;
        imgArrow.enabled = false;

        rectDialog.gameObject.SetActive(false);
        currDialogState = DialogState.Hide;

        // Half the canvas height, e.g. a 1920-unit canvas gives 960, the distance used to push the
        // dialog above its target.
        canvasSizeY = canvas.GetComponent<RectTransform>().sizeDelta.y / 2;
    }

    public void Hide()
    {
        canvas.enabled = false;
        raycaster.enabled = false;
        scaler.enabled = false;

        rectDialog.gameObject.SetActive(false);
        currDialogState = DialogState.Hide;
    }

    public void SetArrowPositionAndRotation(Vector2 pos, float rotation)
    {
        imgArrow.rectTransform.localScale = Vector3.one;
        // The arrow keeps its current world z, so only its x/y position and its z rotation change.
        imgArrow.transform.SetPositionAndRotation(new Vector3(pos.x, pos.y, imgArrow.transform.position.z), Quaternion.Euler(0, 0, rotation));
        // A -1 loop count with Yoyo pulses the arrow between scale 1 and 1.3 endlessly, 0.3 s each
        // way, until ToggleArrow kills it.
        imgArrow.rectTransform.DOScale(1.3f, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void ToggleArrow(bool show)
    {
        imgArrow.enabled = show;
        // Killing the tween leaves the scale wherever it stopped; the next
        // SetArrowPositionAndRotation resets it to one.
        imgArrow.rectTransform.DOKill();
    }

    public void ShowDialog(Vector2 size, Vector2 pos, string textKey)
    {
        rectDialog.gameObject.SetActive(true);
        rectDialog.sizeDelta = size;
        // Starts above the target by half the canvas plus half the dialog: pos (0,0), canvasSizeY
        // 960 and height 300 start it at y 1110, then it eases down to pos.
        rectDialog.anchoredPosition = pos + new Vector2(0, canvasSizeY + size.y / 2);
        // A later localize event reruns dialogText's own handler, which replaces this text with
        // its localizedKey translation or with empty text.
        dialogText.text = LocalizationManager.GetTranslation(textKey);

        currDialogState = DialogState.Animation;
        rectDialog.DOAnchorPos(pos, 0.3f).SetEase(Ease.OutBack).OnComplete(() => currDialogState = DialogState.Show);
    }

    public void AddClickListenerToDialogButton(UnityEngine.Events.UnityAction callback)
    {
        dialogButton.onClick.AddListener(callback);
    }

    public void RemoveClickListenerFromDialogButton()
    {
        // Clears every listener added from code, not only those added through
        // AddClickListenerToDialogButton.
        dialogButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// While the dialog is animating or already hidden, this waits one frame and does nothing, so a
    /// hide requested during the slide-in is dropped.
    /// </summary>
    public IEnumerator HideDialog()
    {
        if (currDialogState == DialogState.Show)
        {
            // Moves up from the current position by the same offset ShowDialog used to bring it
            // down.
            Vector2 targetHide = rectDialog.anchoredPosition + new Vector2(0, canvasSizeY + rectDialog.sizeDelta.y / 2);
            currDialogState = DialogState.Animation;
            // WaitForCompletion makes the caller's coroutine resume only after the dialog is
            // deactivated and the state is Hide.
            yield return rectDialog.DOAnchorPos(targetHide, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                currDialogState = DialogState.Hide;
                rectDialog.gameObject.SetActive(false);
            }).WaitForCompletion();
        }
        else
        {
            yield return null;
        }
    }

    public enum DialogState
    {
        Hide,
        Animation,
        Show
    }
}
