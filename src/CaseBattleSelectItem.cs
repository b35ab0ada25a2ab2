/*
 * Displays one offer tile: Init fills its price, an "Nx" round count tinted by rarity, the rarity
 * background, the case sprite and a hidden highlight. Clicks go to the owning CaseBattleSelect,
 * which shows or hides the highlight through SetSelected and Deselect.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaseBattleSelectItem : MonoBehaviour
{
    [SerializeField] private Image imgBackground;
    [SerializeField] private Image imgSelector;
    [SerializeField] private TmProFontSetter textCount;
    [SerializeField] private TmProFontSetter textPrice;
    [SerializeField] private Image imgCase;

    private CaseBattleCase data;
    private CaseBattleSelect parentObj;
    /// <summary>
    /// The parent panel reuses this sprite, set in Init from the case template's image, for its
    /// large preview.
    /// </summary>
    public Sprite CaseSprite => imgCase.sprite;
    public CaseBattleCase Data => data;
    public void Init(CaseBattleCase data, CaseBattleSelect parentObj)
    {
        this.parentObj = parentObj;
        this.data = data;
        textPrice.text = Util.GetFormattedMoney(data.price);
        // A count of 3 displays as "3x".
        textCount.text = string.Format("{0}x", data.count);
        textCount.color = RarityTypeColor.GetColor((int)data.rarity);
        imgBackground.sprite = Singleton<ResourcesManager>.Instance.GetRaritySprite((int)data.rarity);
        CaseTemplate caseTemp = Singleton<DatabaseManager>.Instance.GetCase(data.caseId);
        imgCase.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image);
        imgSelector.sprite = Singleton<ResourcesManager>.Instance.GetItemHighlightSprite((int)data.rarity);
        // The highlight stays hidden until the parent selects this tile.
        imgSelector.enabled = false;
    }

    public void SetSelected()
    {
        imgSelector.enabled = true;
    }

    public void Deselect()
    {
        imgSelector.enabled = false;
    }

    public void OnClick()
    {
        parentObj.SelectItem(this);
    }


}
