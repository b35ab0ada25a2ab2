/*
 * One button in the language list: it shows a language name, turns green when selected and blue
 * otherwise, and on click makes its language current through the parent SettingsScreen, PlayerData
 * and the localization manager.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    [SerializeField] Image imgButton = default;
    [SerializeField] TextMeshProUGUI text = default;    

    private string language;
    private SettingsScreen settingsScr;

    public string Language
    {
        get { return language; }
    }

    public void Init(string text, bool selected, SettingsScreen parent)
    {
        settingsScr = parent;
        language = text;
        // The parameter text shadows the label field, so the field is reached through this.text.
        this.text.text = text.ToUpper();
        SetSelected(selected);
    }

    public void SetSelected(bool value)
    {
        if (value)
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, text, imgButton);
        }
        else
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_BLUE, text, imgButton);
        }
    }

    public void OnButtonClicked()
    {
        if (settingsScr.SelectedLangButton == this)
            return;

        SetSelected(true);
        settingsScr.SetSelectedLangButton(this);
        // PlayerData stores the language code, while LocalizationManager is given the language
        // name.
        Singleton<PlayerData>.Instance.Language.Set(LocalizationManager.GetLanguageCode(language));
        LocalizationManager.CurrentLanguage = language;
    }
}
