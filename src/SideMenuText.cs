/*
 * A simpler side menu in which every button slides between inactiveX and activeX and a single
 * highlight follows the selection. Init places the buttons without animation and can hide one
 * button by index. OnButtonClick plays the menu sound and tweens the change over 0.2 s.
 */
using UnityEngine;
using DG.Tweening;

public class SideMenuText : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image[] buttons;
    [SerializeField]
    private TmProFontSetter[] texts;
    public TmProFontSetter[] ButtonTexts { get { return texts; } }
    [SerializeField]
    private UnityEngine.UI.Image imgHighlight;

    private int activeIdx;
    public int ActiveIdx { get { return activeIdx; } }

    private float activeX;
    private float inactiveX;

    public void Init(int active, float inactiveX = -1000, float activeX = -1000, int disableIndex = -1)
    {
        this.activeX = activeX;
        this.inactiveX = inactiveX;

        for (int i = 0; i < buttons.Length; i++)
        {
            if(i == active)
            {
                texts[i].color = Util.COLOR_TEXT_YELLOW;

                buttons[i].rectTransform.anchoredPosition = new Vector2(activeX, buttons[i].rectTransform.anchoredPosition.y);
                imgHighlight.rectTransform.anchoredPosition = buttons[i].rectTransform.anchoredPosition;
            }
            else
            {
                texts[i].color = Util.COLOR_TEXT_GREY;
                buttons[i].rectTransform.anchoredPosition = new Vector2(inactiveX, buttons[i].rectTransform.anchoredPosition.y);
            }
        }

        activeIdx = active;

        // A negative disableIndex, the default, hides nothing; a hidden button keeps its slot in
        // the arrays.
        if (disableIndex >= 0)
        {
            buttons[disableIndex].gameObject.SetActive(false);
        }
    }

    public void OnButtonClick(int index)
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenu);

        texts[activeIdx].color = Util.COLOR_TEXT_GREY;
        buttons[activeIdx].rectTransform.DOAnchorPosX(inactiveX, 0.2f);

        texts[index].color = Util.COLOR_TEXT_YELLOW;
        // The highlight jumps to the new button's current position, then slides with it to
        // activeX.
        imgHighlight.rectTransform.anchoredPosition = buttons[index].rectTransform.anchoredPosition;
        buttons[index].rectTransform.DOAnchorPosX(activeX, 0.2f);
        imgHighlight.rectTransform.DOAnchorPosX(activeX, 0.2f);

        activeIdx = index;
    }
}
