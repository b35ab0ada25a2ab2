/*
 * Drives one animated result card on a case-opening screen. SetPositions has to run before Init,
 * because Init puts the card at the stored start position with a random tilt of up to 60 degrees
 * either way. Show then turns the card upright and slides it to the active position. Init fills
 * the card from either a weapon item or a sticker item, and any other item type leaves the visuals
 * as they were. Select and Deselect move the card vertically relative to the active position.
 * OnClick passes the card's index back to the owning CaseOpenResultNew.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BigCardItem : MonoBehaviour {

    [SerializeField]
    private TmProFontSetter tFloat;
    [SerializeField]
    private TmProFontSetter tWear;
    [SerializeField]
    private TmProFontSetter tPrice;
    [SerializeField]
    private Image imgIcon;
    [SerializeField]
    private Image imgStatrak;
    [SerializeField]
    private TmProFontSetter tWeaponName;
    [SerializeField]
    private Image imgBg1;
    [SerializeField]
    private Image rectFloatSlider;
    [SerializeField]
    private Image imgFloat;
    [SerializeField]
    private RectTransform rectTransform;
    /// <summary>
    /// Target anchored position that Show moves the card to. Select and Deselect offset from its y,
    /// and GetX reports its x.
    /// </summary>
    private Vector2 activePos;
    /// <summary>
    /// Off-screen or entry position that Init places the card at before Show animates it.
    /// </summary>
    private Vector2 startPos;
    private CaseOpenResultNew parent;
    private int itemIdx;

    public void SetPositions(Vector2 startPos, Vector2 activePos) {
        this.activePos = activePos;
        this.startPos = startPos;
    }

    public float GetX() {
        return activePos.x;
    }

    public void Init(CaseOpenResultNew parent, Item item, int itemIdx) {
        this.parent = parent;
        this.itemIdx = itemIdx;
        // Uses the position stored by SetPositions, so calling Init first would place the card at
        // the default zero vector.
        this.rectTransform.anchoredPosition = this.startPos;
        this.rectTransform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-60f, 60f));
        if(item is WeaponItem) {
            WeaponItem wi = (WeaponItem)item;
            WeaponTemplate wt = Singleton<DatabaseManager>.Instance.GetWeapon(wi.id);
            Util.SetWeaponImage(wi, wt, imgIcon);
            Util.SetWeaponNameAndIcon(wi, wt, tWeaponName.TextMeshPro, imgStatrak);
            this.imgFloat.enabled = true;
            this.rectFloatSlider.enabled = true;
            imgBg1.sprite = Singleton<ResourcesManager>.Instance.GetCardBigBg(wt.rarity);
            // A template whose min and max wear are both negative has no wear range, so the wear
            // and float texts are hidden, while the float bar stays enabled.
            if(wt.minWear < 0 && wt.maxWear < 0) {
                this.tWear.gameObject.SetActive(false);
                this.tFloat.gameObject.SetActive(false);
            } else {
                this.tWear.gameObject.SetActive(true);
                this.tWear.text = Util.GetWeaponWearShort(wi.floatVal);
                this.tFloat.gameObject.SetActive(true);
                // N8 shows eight decimal places, e.g. 0.07 becomes 0.07000000.
                this.tFloat.text = wi.floatVal.ToString("N8");
            }

            int wearId = Util.GetWeaponWearIdx(wi.floatVal);
            float sliderBorderMin = Util.GetWeaponWearBorders(wearId);
            // This simplifies to floatVal / border. Each wear tier is 53.6 units wide, and the bar
            // covers wearId full tiers plus this fraction of one more. For example, with a border
            // of 0.15 and a float of 0.07 the fraction is about 0.467, or about 25 units.
            float normalizedValMin = 1f - ((sliderBorderMin - wi.floatVal) / sliderBorderMin);
            float valueSliderMin = normalizedValMin * 53.6f;
            rectFloatSlider.rectTransform.sizeDelta = new Vector2(wearId * 53.6f + valueSliderMin, rectFloatSlider.rectTransform.sizeDelta.y);
            // The displayed price includes the value of any applied stickers.
            this.tPrice.text = Util.GetFormattedMoney(wi.price + wi.stickerPrice);
        } else if(item is StickerItem) {
            StickerItem si = (StickerItem)item;
            StickerTemplate st = Singleton<DatabaseManager>.Instance.GetSticker(si.id);
            this.imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetStickerSprite(st.image);
            this.imgIcon.SetNativeSize();
            this.imgStatrak.enabled = false;
            this.tWeaponName.text = "Sticker" + " | " + st.names[Util.currLangIdx];
            this.tWear.gameObject.SetActive(false);
            this.tFloat.gameObject.SetActive(false);
            this.imgFloat.enabled = false;
            this.rectFloatSlider.enabled = false;
            imgBg1.sprite = Singleton<ResourcesManager>.Instance.GetCardBigBg(st.rarity);
            this.tPrice.text = Util.GetFormattedMoney(si.price);
        }
    }

    public IEnumerator Show() {
        this.rectTransform.DOLocalRotate(Vector3.zero, 0.4f);
        // Cards enter one after another, each 0.05 s later than the previous index. The rotation
        // runs alongside the move, and only the move is awaited.
        yield return this.rectTransform.DOAnchorPos(this.activePos, 0.4f).SetDelay(this.itemIdx * 0.05f).SetEase(Ease.OutBack).WaitForCompletion();
    }

    public void Select() {
        // Shifts the card 40 units below its active y. Deselect returns it with a different ease.
        this.rectTransform.DOAnchorPosY(activePos.y - 40f, 0.2f).SetEase(Ease.OutBack);
    }

    public void Deselect() {
        this.rectTransform.DOAnchorPosY(activePos.y, 0.2f).SetEase(Ease.InBack);
    }

    public void Remove() {
        gameObject.SetActive(false);
    }

    public void OnClick() {
        parent.OnItemClicked(itemIdx);
    }

}
