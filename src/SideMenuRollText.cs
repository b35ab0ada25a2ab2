/*
 * Drives a side menu whose entries are either Big buttons or Sub entries. Big buttons slide
 * horizontally and carry the large highlight; Sub entries only move a smaller highlight. texts,
 * buttons and types are parallel arrays indexed the same way, and activeIdx holds the selected
 * entry. Init places every entry without animation, while OnButtonClick tweens the old entry out
 * and the new one in.
 */
using UnityEngine;
using DG.Tweening;

public class SideMenuRollText : MonoBehaviour
{
    public enum Type
    {
        Big,
        Sub,
    }

    [SerializeField]
    private TmProFontSetter[] texts;
    [SerializeField]
    private UnityEngine.UI.Image[] buttons;
    [SerializeField]
    private UnityEngine.UI.Image imgHighlighBig;
    [SerializeField]
    private UnityEngine.UI.Image imgHighlighSub;

    public Type[] types;

    private int activeIdx;
    public int ActiveIdx { get { return activeIdx; } }

    private float activeX;
    private float inactiveX;

    /// <summary>
    /// With both defaults of -1000, active and inactive buttons sit at the same x unless positions
    /// are passed in.
    /// </summary>
    public void Init(int active, float inactiveX = -1000, float activeX = -1000)
    {
        this.activeX = activeX;
        this.inactiveX = inactiveX;

        for (int i = 0; i < buttons.Length; i++)
        {
            if (i == active)
            {
                SetActive(i);
            }
            else
            {
                SetInactive(i);
            }

            if(types[i] == Type.Sub)
            {
                // Sub entry i shows the name of category i - 1 when that category is unlocked, and
                // the 'Basic.Locked' text otherwise.
                texts[i].text = GamesConfig.IsCategoryUnlocked(i - 1) ? Singleton<PlayerData>.Instance.Inventory.categoryNames[i - 1] : I2.Loc.LocalizationManager.GetTranslation("Basic.Locked");
            }
        }

        activeIdx = active;
    }
    /// <summary>
    /// Refreshes only the Sub entry labels; positions and colors are left alone.
    /// </summary>
    public void InitTexts()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (types[i] == Type.Sub)
            {
                texts[i].text = GamesConfig.IsCategoryUnlocked(i - 1) ? Singleton<PlayerData>.Instance.Inventory.categoryNames[i - 1] : I2.Loc.LocalizationManager.GetTranslation("Basic.Locked");
            }
        }
    }
    public void OnButtonClick(int index)
    {
        // The old entry is deactivated before activeIdx moves, because SetInactive works by index.
        SetInactive(activeIdx, true);
        activeIdx = index;
        SetActive(activeIdx, true);
    }

    private void SetActive(int index, bool anim = false)
    {
        texts[index].color = Util.COLOR_TEXT_YELLOW;
        if (types[index] == Type.Big)
        {
            imgHighlighBig.enabled = true;
            imgHighlighSub.enabled = false;

            if (anim)
            {
                // The highlight snaps to the button's current position, then both tween to activeX
                // over 0.2 s so they move together.
                imgHighlighBig.rectTransform.anchoredPosition = buttons[index].rectTransform.anchoredPosition;
                buttons[index].rectTransform.DOAnchorPosX(activeX, 0.2f);
                imgHighlighBig.rectTransform.DOAnchorPosX(activeX, 0.2f);
            }
            else
            {
                buttons[index].rectTransform.anchoredPosition = new Vector2(activeX, buttons[index].rectTransform.anchoredPosition.y);
                imgHighlighBig.rectTransform.anchoredPosition = buttons[index].rectTransform.anchoredPosition;
            }
        }
        else
        {
            // A Sub entry hides the big highlight and places the small one on itself, with no
            // tween.
            imgHighlighBig.enabled = false;
            imgHighlighSub.enabled = true;
            imgHighlighSub.rectTransform.anchoredPosition = buttons[index].rectTransform.anchoredPosition;

        }
    }
    private void SetInactive(int index, bool anim = false)
    {
        texts[index].color = Util.COLOR_TEXT_GREY;
        // Inactive Sub entries only turn grey and keep their position.
        if (types[index] == Type.Big)
        {
            if (anim)
            {
                buttons[index].rectTransform.DOAnchorPosX(inactiveX, 0.2f);

            }
            else
            {
                buttons[index].rectTransform.anchoredPosition = new Vector2(inactiveX, buttons[index].rectTransform.anchoredPosition.y);
            }
        }
    }
}
