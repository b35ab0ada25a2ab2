/*
 * A two-button dialog. Init stores the click actions, localizes the title, the message and the
 * button labels, shows or hides each button, and picks a base sprite that matches each button's
 * colour. Pressing a button while the dialog is active runs its action and then hides the dialog.
 * The back key hides it without running either action.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RateDialog : Dialog
{
    [SerializeField]
    private TmProFontSetter textTitle;
    [SerializeField]
    private TmProFontSetter textMessage;
    [SerializeField]
    private TmProFontSetter buttonLeft;
    [SerializeField]
    private TmProFontSetter buttonRight;
    [SerializeField]
    private Image imgButtonLeft;
    [SerializeField]
    private Image imgButtonRight;

    private Action actionLeft;
    private Action actionRight;

    /// <summary>
    /// Title, message and button label arguments are localization keys, not display text. The
    /// actions may be null.
    /// </summary>
    public void Init(String title, String message, bool showLeft, bool showRight, String textleft, String textRight, Color colorLeft, Color colorRight, Action onLeftClicked, Action onRightClicked)
    {
        actionLeft = onLeftClicked;
        actionRight = onRightClicked;

        textTitle.text = LocalizationManager.GetTranslation(title);
        textMessage.text = LocalizationManager.GetTranslation(message);

        imgButtonLeft.gameObject.SetActive(showLeft);
        imgButtonRight.gameObject.SetActive(showRight);

        // activeSelf reflects the showLeft value set just above. A hidden button keeps whatever
        // text and sprite it had before.
        if (imgButtonLeft.gameObject.activeSelf)
        {
            buttonLeft.text = LocalizationManager.GetTranslation(textleft);
            buttonLeft.color = colorLeft;
            // Only the three Util button colours swap the sprite. Any other colour still tints the
            // label but leaves the current sprite in place.
            if (colorLeft == Util.COLOR_BUTTON_BLUE)
            {
                imgButtonLeft.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonBlue();
            }
            else if (colorLeft == Util.COLOR_BUTTON_GREEN)
            {
                imgButtonLeft.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonGreen();
            }
            else if (colorLeft == Util.COLOR_BUTTON_RED)
            {
                imgButtonLeft.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonRed();
            }
        }

        if (imgButtonRight.gameObject.activeSelf)
        {
            buttonRight.text = LocalizationManager.GetTranslation(textRight);
            buttonRight.color = colorRight;

            if (colorRight == Util.COLOR_BUTTON_BLUE)
            {
                imgButtonRight.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonBlue();
            }
            else if (colorRight == Util.COLOR_BUTTON_GREEN)
            {
                imgButtonRight.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonGreen();
            }
            else if (colorRight == Util.COLOR_BUTTON_RED)
            {
                imgButtonRight.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonRed();
            }
        }
    }

    protected override void OnBackPressedInternal()
    {
        // Back presses are ignored unless the dialog is active.
        if(stateActive)
        {
            Hide();
        }
    }

    public void OnBtnLeftPressed()
    {
        if (!stateActive)
            return;

        if (actionLeft != null)
        {
            // The action runs before Hide, so it executes while the dialog is still showing.
            actionLeft();
        }
        // Hide is called even when no action was given, so a null action works as a plain dismiss.
        Hide();
    }

    public void OnBtnRightPressed()
    {
        if (!stateActive)
            return;

        if (actionRight != null)
        {
            actionRight();
        }
        // The right button mirrors the left one: it runs its own action first and then hides the
        // dialog.
        Hide();
    }
}
