/*
 * Fills one item tile for a weapon, case or sticker template: rarity backgrounds, name text, icon
 * and an optional drop probability. The template is kept in data so that OnClick can pass it,
 * together with patternIdx, to the container given through SetCalllerObj. A weapon of rarity 6 is
 * shown as a generic rare entry unless showSpecial is set. Clicks on such masked weapons and on
 * cases are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemUISimple : MonoBehaviour
{

    [SerializeField]
    private Image imgBg;
    [SerializeField]
    private Image imgBg2;
    [SerializeField]
    private TmProFontSetter text;
    [SerializeField]
    private Image imgIcon;
    [SerializeField]
    private TmProFontSetter textProbability;

    private ITemplateContainer parentObject;
    private ScriptableObject data;

    private bool showSpecial;
    private int patternIdx;

    public void Init(WeaponTemplate wt, bool souvenir, bool showSpecial, int patternIdx, float probability)
    {
        this.patternIdx = patternIdx;
        data = wt;

        this.showSpecial = showSpecial;

        imgBg.sprite = ResourcesManager.Instance.GetRaritySprite(wt.rarity);
        imgBg2.sprite = ResourcesManager.Instance.GetRaritySpriteBottom(wt.rarity);

        // A probability at or below zero leaves the text empty. Otherwise it uses P2 formatting,
        // so 0.0125 shows as 1.25 with the culture's percent sign.
        if (probability > 0)
        {
            textProbability.text = probability.ToString("P2");

        }
        else
        {

            textProbability.text = string.Empty;

        }

        // A rarity 6 tile hides the real skin behind a shared rare icon and label unless
        // showSpecial is set.
        if (wt.rarity == 6 && !showSpecial)
        {
            text.text = I2.Loc.LocalizationManager.GetTranslation("Item.SpecialRare");
            imgIcon.sprite = DatabaseManager.Instance.GetWeaponRareSprite();
            imgIcon.SetNativeSize();
        }
        else
        {

            // -1 means no phase. Any other value indexes phaseNames and images of wt.phases and
            // must be in range for both.
            if (patternIdx == -1)
            {
                if (souvenir)
                {
                    text.text = "Souvenir | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx];
                }
                else
                {
                    text.text = ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx];
                }
                imgIcon.sprite = DatabaseManager.Instance.GetWeaponSprite(wt.image);
                imgIcon.SetNativeSize();
            }
            else
            {
                if (souvenir)
                {
                    text.text = "Souvenir | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx] + " | " + wt.phases.phaseNames[patternIdx];
                }
                else
                {
                    text.text = ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx] + " | " + wt.phases.phaseNames[patternIdx];
                }
                imgIcon.sprite = DatabaseManager.Instance.GetWeaponSprite(wt.phases.images[patternIdx]);
                imgIcon.SetNativeSize();
            }

        }
    }

    public void Init(CaseTemplate caseTemp)
    {
        data = caseTemp;

        // Cases always use the rarity 2 backgrounds.
        imgBg.sprite = ResourcesManager.Instance.GetRaritySprite(2);
        imgBg2.sprite = ResourcesManager.Instance.GetRaritySpriteBottom(2);

        text.text = caseTemp.names[Util.currLangIdx];
        textProbability.text = string.Empty;

        imgIcon.sprite = DatabaseManager.Instance.GetCaseSprite(caseTemp.image);
        imgIcon.SetNativeSize();

    }

    public void Init(StickerTemplate st)
    {
        data = st;

        imgBg.sprite = ResourcesManager.Instance.GetRaritySprite(st.rarity);
        imgBg2.sprite = ResourcesManager.Instance.GetRaritySpriteBottom(st.rarity);

        text.text = "Sticker\n" + st.names[Util.currLangIdx];
        textProbability.text = string.Empty;

        imgIcon.sprite = DatabaseManager.Instance.GetStickerSprite(st.image);
        imgIcon.SetNativeSize();
    }

    public void SetCalllerObj(ITemplateContainer parentObj)
    {
        this.parentObject = parentObj;
    }

    public void OnClick()
    {

        // Matches the masking in Init, so a hidden weapon cannot be opened from its tile.
        if ((data is WeaponTemplate) && ((WeaponTemplate)data).rarity == 6 && !showSpecial)
            return;

        if (data is CaseTemplate)
            return;

        // parentObject must have been set through SetCalllerObj before a click reaches this line.
        this.parentObject.OnItemClicked(data, patternIdx);
    }

}
