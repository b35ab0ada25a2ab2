using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player a case was added to the inventory: the case, how many were added and how many
/// are now owned. A negative id is the souvenir version of the case with that id.
/// </summary>
public class NewCaseDialog : Dialog
{
    [SerializeField] private Image imgCase;
    [SerializeField] private TmProFontSetter textName;
    [SerializeField] private TmProFontSetter textAdded;
    [SerializeField] private TmProFontSetter textTotal;

    public void Init(int id, int totalCount, int newAdded)
    {
        bool souvenir = id < 0;
        CaseTemplate caseTemp = Singleton<DatabaseManager>.Instance.GetCase(Mathf.Abs(id));

        // Souvenir cases use the name prefix and the "_s" image, as everywhere else cases are
        // shown.
        if (souvenir)
        {
            textName.text = I2.Loc.LocalizationManager.GetTranslation("CaseType.Souvenir") + " | " + caseTemp.names[Util.currLangIdx];
            imgCase.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image + "_s");
        }
        else
        {
            textName.text = caseTemp.names[Util.currLangIdx];
            imgCase.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image);
        }
        imgCase.SetNativeSize();

        textAdded.text = "+" + newAdded;
        textTotal.text = "x" + totalCount;
    }

    protected override void OnBackPressedInternal()
    {
        Hide();
    }

    public void OnOkPressed()
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        OnBackPressedInternal();
    }
}
