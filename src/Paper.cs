/*
 * Slides and tilts the paper showing the code into view, holds it, then moves it back out and runs
 * the callback. Init sets the text and the hidden pose. Show runs the 0.5 s entrance and, when its
 * rotation completes, calls Hide with showDuration as the delay.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Paper : MonoBehaviour
{
    private static Vector2 hidePos = new Vector2(225.0f, -350.0f);
    private static Vector2 showPos = new Vector2(225.0f, -80.0f);
    private static Vector3 hideRot = new Vector3(0, 0, 25.0f);
    private static Vector3 showRot = new Vector3(0, 0, 3.0f);

    [SerializeField] private RectTransform rect;
    [SerializeField] private TextMeshProUGUI text;

    private float showDuration;

    public void Init(string text, float showDuration)
    {
        this.text.text = text;
        this.showDuration = showDuration;
        rect.anchoredPosition = hidePos;
        rect.localRotation = Quaternion.Euler(hideRot);
    }

    public void Show(System.Action callback)
    {
        rect.DOAnchorPos(showPos, 0.5f);

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundDialogIn);

        rect.DOLocalRotate(showRot, 0.5f).OnComplete(() =>
        {
            Hide(showDuration, callback);
        });
    }

    public void Hide(float delay, System.Action callback)
    {
        // The sound plays when the slide-out starts, after the delay.
        rect.DOAnchorPos(hidePos, 0.25f).SetDelay(delay).OnStart(() => AudioManager.Instance.PlaySound(AudioManager.Instance.soundDialogOut));

        // The callback is tied to the rotation tween, which ends together with the move. With a
        // 1.8 s hold, the whole cycle lasts 0.5 + 1.8 + 0.25 = 2.55 s.
        rect.DOLocalRotate(hideRot, 0.25f).SetDelay(delay).OnComplete(() =>
        {
            callback();
        });
    }
}
