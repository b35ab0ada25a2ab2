/*
 * Shows one owned case in a scrolled list and routes taps by the container's toggle mode. The
 * container comes from ScrollCellController and is asked to fill the cell through ScrollCellIndex.
 * Init then sets the sprites, name, count and selection state. OnClicked opens details, toggles
 * selection and reports it back, or opens the case-opening dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaseItemUI : MonoBehaviour
{
    [SerializeField] private Image imgCase;
    [SerializeField] private TmProFontSetter textCount;
    [SerializeField] private TmProFontSetter textDesc;
    [SerializeField] private Image imgHighlight;
    [SerializeField] private Image imgSelector;
    [SerializeField] private Image imgBackground;
    [SerializeField] private Image imgBgBot;

    private CaseTemplate caseTemp;
    private int count;
    private bool isSouvenier;
    /// <summary>
    /// Stays null until ScrollCellController runs; ScrollCellIndex and OnClicked dereference it, so
    /// the controller must be set first.
    /// </summary>
    private ICaseContainer parentObj;
    private bool isSelected;
    private int id;

    public void Init(CaseTemplate caseTempl, int count, bool souv, int id, bool selected)
    {
        this.caseTemp = caseTempl;
        this.count = count;
        this.isSouvenier = souv;
        this.id = id;
        this.isSelected = selected;
        // Value, pattern and case-of-cases types share one background pair; every other case type
        // gets the other pair.
        if (caseTemp.caseType == CaseType.ValueCase || caseTemp.caseType == CaseType.PatternCase || caseTemp.caseType == CaseType.CaseOfCases)
        {
            imgBackground.sprite = Singleton<ResourcesManager>.Instance.GetRaritySprite(6);
            imgBgBot.sprite = Singleton<ResourcesManager>.Instance.GetRaritySpriteBottom(6);
        }
        else
        {
            imgBackground.sprite = Singleton<ResourcesManager>.Instance.GetRaritySprite(2);
            imgBgBot.sprite = Singleton<ResourcesManager>.Instance.GetRaritySpriteBottom(2);
        }

        if (isSouvenier)
        {
            // A souvenir case shows a "Souvenir" line above the name for the current language, and
            // its sprite name gets "_s" appended.
            textDesc.text = "Souvenir\n" + caseTemp.names[Util.currLangIdx];
            imgCase.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image + "_s");
            imgCase.SetNativeSize();
        }
        else
        {
            textDesc.text = caseTemp.names[Util.currLangIdx];
            imgCase.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image);
            imgCase.SetNativeSize();
        }

        if (isSelected)
        {
            imgHighlight.enabled = true;
            imgSelector.enabled = true;
        }
        else
        {
            imgHighlight.enabled = false;
            imgSelector.enabled = false;
        }

        textCount.text = count.ToString();
    }

    private void ScrollCellIndex(int idx)
    {
        parentObj.InitItem(idx, this);
    }

    private void ScrollCellController(Object value)
    {
        parentObj = (ICaseContainer)value;
    }

    private void OnOpen()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);

        // Opens the smaller of the rank-based cap and the count owned: with a cap of 3, owning 2
        // gives 2 and owning 10 gives 3.
        int caseOpenNum = GamesConfig.GetNumOfMaxCaseOpens();
        int multi = caseOpenNum;
        if (count < caseOpenNum)
        {
            multi = count;
        }

        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseOpen(new CaseOpen(caseTemp, isSouvenier), multi, count);
    }

    private void OnDetail()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        // The flag is false only for pattern and value cases, so case-of-cases still passes true.
        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(caseTemp, !(caseTemp.caseType == CaseType.PatternCase || caseTemp.caseType == CaseType.ValueCase), isSouvenier);
    }

    public void OnClicked()
    {
        // Mode 0 shows details, 1 toggles selection and 2 opens; any other index does nothing.
        switch (parentObj.GetToggleIndex())
        {
            case 0:
                OnDetail();
                break;

            case 1:
                // These three types can't be selected in mode 1; a negative sound plays and the
                // state is left as is.
                if (caseTemp.caseType == CaseType.ValueCase || caseTemp.caseType == CaseType.PatternCase || caseTemp.caseType == CaseType.CaseOfCases)
                {
                    Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
                    return;
                }
                // Highlight flips the flag first, so SelectItem receives the new selection state.
                Highlight();
                parentObj.SelectItem(id, isSelected);
                break;

            case 2:
                OnOpen();
                break;
        }
    }

    private void Highlight()
    {
        isSelected = !isSelected;
        imgHighlight.enabled = isSelected;
        imgSelector.enabled = isSelected;
    }
}
