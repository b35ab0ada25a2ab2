/*
 * Fills one tile of a horizontal roll strip with a weapon, case or sticker. Each Init overload
 * sets the top and bottom rarity backgrounds, the icon, the label and the StatTrak marker, and
 * resizes the icon to its sprite's native size. Both weapon overloads follow the same rule: rarity
 * 6 hides the real item behind a generic rare sprite and label unless showSpecial is set.
 * SetAnchoredPos and AddAnchoredPos move the tile along x through the RectTransform cached in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class RollItemUI : MonoBehaviour
{
    [SerializeField] private Image imgBg = null;
    [SerializeField] private Image icon = null;
    [SerializeField] private TmProFontSetter text = null;
    [SerializeField] private Image special = null;
    [SerializeField] private Image imgBgBot = null;

    /// <summary>
    /// Assigned in Awake and null before it, so the two position methods work only after Awake has
    /// run.
    /// </summary>
    private RectTransform rect = null;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Builds a tile from a template and flags alone. When patterns is given, the phase comes from
    /// WeaponGenerator.GenerateWeaponPhase on every call instead of being stored.
    /// </summary>
    public void Init(WeaponTemplate wt, bool statrak, bool souvenir, bool showSpecial, string[] patterns)
    {

        imgBg.sprite = ResourcesManager.Instance.GetRaritySprite(wt.rarity);
        imgBgBot.sprite = ResourcesManager.Instance.GetRaritySpriteBottom(wt.rarity);

        // Rarity 6 with showSpecial false goes to the else branch, which shows the generic rare
        // sprite, the "Item.SpecialRare" translation and no marker. With showSpecial true, rarity
        // 6 renders like any other rarity.
        if (wt.rarity != 6 || showSpecial)
        {
            
            // Null patterns means no phase, so the base image and a two-line label are used. The
            // prefix is StatTrak if statrak is set, otherwise Souvenir if souvenir is set, so
            // StatTrak wins when both are set.
            if (patterns == null)
            {
                icon.sprite = DatabaseManager.Instance.GetWeaponSprite(wt.image);
                if (statrak)
                {
                    text.text = "StatTrak | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx];
                }
                else if (souvenir)
                {
                    text.text = "Souvenir | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx];
                }
                else
                {
                    text.text = ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx];
                }

                // The marker reflects only StatTrak, so souvenir items show no marker.
                special.enabled = statrak;

            }
            else
            {
                // The returned index is used for both phases.images and phases.phaseNames, so it
                // must be in range for both.
                int phaseIdx = WeaponGenerator.GenerateWeaponPhase(wt, patterns);
                icon.sprite = DatabaseManager.Instance.GetWeaponSprite(wt.phases.images[phaseIdx]);

                if (statrak)
                {
                    // For example, this gives "StatTrak | <type>" on the first line and "<skin> |
                    // <phase name>" on the second.
                    text.text = "StatTrak | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx] + " | " + wt.phases.phaseNames[phaseIdx];
                }
                else if (souvenir)
                {
                    text.text = "Souvenir | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx] + " | " + wt.phases.phaseNames[phaseIdx];
                }
                else
                {
                    text.text = ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx] + " | " + wt.phases.phaseNames[phaseIdx];
                }

                special.enabled = statrak;

            }
        }
        else
        {
            icon.sprite = DatabaseManager.Instance.GetWeaponRareSprite();
            text.text = I2.Loc.LocalizationManager.GetTranslation("Item.SpecialRare");
            special.enabled = false;
        }

        // The sprites differ in pixel size, so the icon's rect is resized to match whichever
        // sprite was just assigned.
        icon.SetNativeSize();

    }

    /// <summary>
    /// Works like the template overload, but takes its flags and phase from a stored WeaponItem and
    /// looks up the template by the item's id.
    /// </summary>
    public void Init(WeaponItem weapon, bool showSpecial)
    {
        WeaponTemplate wt = DatabaseManager.Instance.GetWeapon(weapon.id);

        imgBg.sprite = ResourcesManager.Instance.GetRaritySprite(wt.rarity);
        imgBgBot.sprite = ResourcesManager.Instance.GetRaritySpriteBottom(wt.rarity);

        if (wt.rarity != 6 || showSpecial)
        {
            // A negative phaseIdx marks an item without a phase. Any value of zero or more indexes
            // images and phaseNames directly, with no bounds check.
            if (weapon.phaseIdx >= 0)
            {
                
                icon.sprite = DatabaseManager.Instance.GetWeaponSprite(wt.phases.images[weapon.phaseIdx]);

                if (weapon.statrak)
                {
                    text.text = "StatTrak | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx] + " | " + wt.phases.phaseNames[weapon.phaseIdx];
                }
                else if (weapon.souvenier)
                {
                    text.text = "Souvenir | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx] + " | " + wt.phases.phaseNames[weapon.phaseIdx];
                }
                else
                {
                    text.text = ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx] + " | " + wt.phases.phaseNames[weapon.phaseIdx];
                }

                special.enabled = weapon.statrak;

            }
            else
            {
                icon.sprite = DatabaseManager.Instance.GetWeaponSprite(wt.image);
                if (weapon.statrak)
                {
                    text.text = "StatTrak | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx];
                }
                else if (weapon.souvenier)
                {
                    text.text = "Souvenir | " + ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx];
                }
                else
                {
                    text.text = ItemTypeString.ToString((ItemType)wt.weaponType) + "\n" + wt.skinNames[Util.currLangIdx];
                }

                special.enabled = weapon.statrak;
            }
        }
        else
        {
            icon.sprite = DatabaseManager.Instance.GetWeaponRareSprite();
            text.text = I2.Loc.LocalizationManager.GetTranslation("Item.SpecialRare");
            special.enabled = false;
        }

        icon.SetNativeSize();

    }

    /// <summary>
    /// Cases always use the rarity-2 backgrounds and show only the localized case name, with no
    /// prefix and no marker.
    /// </summary>
    public void Init(CaseTemplate caseTemp)
    {
        imgBg.sprite = ResourcesManager.Instance.GetRaritySprite(2);
        imgBgBot.sprite = ResourcesManager.Instance.GetRaritySpriteBottom(2);

        icon.sprite = DatabaseManager.Instance.GetCaseSprite(caseTemp.image);
        icon.SetNativeSize();
        text.text = caseTemp.names[Util.currLangIdx];
        special.enabled = false;
    }

    public void Init(StickerTemplate sticker)
    {
        imgBg.sprite = ResourcesManager.Instance.GetRaritySprite(sticker.rarity);
        imgBgBot.sprite = ResourcesManager.Instance.GetRaritySpriteBottom(sticker.rarity);

        icon.sprite = DatabaseManager.Instance.GetStickerSprite(sticker.image);
        icon.SetNativeSize();
        // The "Sticker" prefix is a fixed string, while the name is chosen by Util.currLangIdx.
        text.text = "Sticker\n" + sticker.names[Util.currLangIdx];
        special.enabled = false;
    }

    public void Init(StickerItem si)
    {
        // Resolves the stored sticker to its template by id, then renders it the same way as the
        // StickerTemplate overload.
        StickerTemplate sticker = DatabaseManager.Instance.GetSticker(si.id);

        imgBg.sprite = ResourcesManager.Instance.GetRaritySprite(sticker.rarity);
        imgBgBot.sprite = ResourcesManager.Instance.GetRaritySpriteBottom(sticker.rarity);

        icon.sprite = DatabaseManager.Instance.GetStickerSprite(sticker.image);
        icon.SetNativeSize();
        text.text = "Sticker\n" + sticker.names[Util.currLangIdx];
        special.enabled = false;
    }

    public void SetAnchoredPos(float xPos)
    {
        // Only x is replaced; the current y is kept.
        rect.anchoredPosition = new Vector2(xPos, rect.anchoredPosition.y);
    }

    public void AddAnchoredPos(float dx)
    {
        // Shifts x relative to its current value, so x 100 with dx -15 gives 85. Repeated calls
        // scroll the tile.
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + dx, rect.anchoredPosition.y);
    }
}
