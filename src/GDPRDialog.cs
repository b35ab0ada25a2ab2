/*
 * Asks for ad consent in three states. In Ask, agree and refuse buttons are shown; either choice
 * stores the answer, reinitialises the ads manager and switches this same dialog to a confirmation
 * with a single close button. The back key is ignored until a choice has been made.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class GDPRDialog : Dialog
{
    [SerializeField] private TmProFontSetter textButtonPositive;
    [SerializeField] private TmProFontSetter textButtonNegative;
    [SerializeField] private TmProFontSetter textMessage;
    [SerializeField] private GameObject goButtonNegative;

    /// <summary>
    /// Reset to Ask on every Init, so reopening the dialog always asks again.
    /// </summary>
    private State currState;

    protected override void OnBackPressedInternal()
    {
        if(currState == State.Agreed || currState == State.Disagreed)
            Hide();
    }

    public void Init()
    {
        currState = State.Ask;
        InitData(currState);
    }

    /// <summary>
    /// Only rewrites the texts and the visibility of the refuse button; callers set the state
    /// itself.
    /// </summary>
    private void InitData(State s)
    {
        switch(s)
        {
            case State.Ask:
                goButtonNegative.gameObject.SetActive(true);
                textButtonPositive.text = I2.Loc.LocalizationManager.GetTranslation("Button.Agree");
                textMessage.text = I2.Loc.LocalizationManager.GetTranslation("GDPR.Ask");
                break;

            case State.Agreed:
                goButtonNegative.gameObject.SetActive(false);
                textButtonPositive.text = I2.Loc.LocalizationManager.GetTranslation("Button.Close");
                textMessage.text = I2.Loc.LocalizationManager.GetTranslation("GDPR.Success");
                break;

            case State.Disagreed:
                goButtonNegative.gameObject.SetActive(false);
                textButtonPositive.text = I2.Loc.LocalizationManager.GetTranslation("Button.Close");
                textMessage.text = I2.Loc.LocalizationManager.GetTranslation("GDPR.Refused");
                break;
        }
    }

    /// <summary>
    /// In Ask this records consent as granted. In the two answered states the same button acts as
    /// close by calling OnBackPressed, the path the back key takes.
    /// </summary>
    public void OnPositiveClicked()
    {
        if(currState == State.Ask)
        {
            currState = State.Agreed;
            InitData(currState);
            // Stores that the question was asked as well as the answer itself.
            ObscuredPrefs.SetBool(PlayerData.KEY_CONSENT_ASKED, true);
            ObscuredPrefs.SetBool(AdsManager.KEY_CONSENT, true);
            Singleton<AdsManager>.Instance.Init();

        }
        else
        {
            OnBackPressed();
        }
    }

    /// <summary>
    /// Does nothing outside Ask, where the refuse button is hidden anyway.
    /// </summary>
    public void OnNegativeClicked()
    {
        if(currState == State.Ask)
        {
            currState = State.Disagreed;
            InitData(currState);
            ObscuredPrefs.SetBool(PlayerData.KEY_CONSENT_ASKED, true);
            ObscuredPrefs.SetBool(AdsManager.KEY_CONSENT, false);
            Singleton<AdsManager>.Instance.Init();
        }
    }

    public enum State
    {
        Ask,
        Agreed,
        Disagreed
    }
}
