/*
 * Shows the possible contents of a case, with optional sell buttons and a price popup. Init for a
 * single template sets up the sell controls, title and icon, then rebuilds the list through one of
 * three builders chosen by case type. Init for an array turns on the navigation keys and shows the
 * first template; OnNavKeyPressed steps through the array and wraps at both ends. The builders
 * share one pool of ItemUISimple rows, which grows by instantiating new rows and hides any surplus
 * but never destroys them. The sell handlers use the id, count and price captured by the last
 * Init.
 */
using com.ootii.Messages;
using System;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CaseDetailDialog : Dialog, ITemplateContainer {
    [SerializeField]
    private RectTransform contentParent;
    [SerializeField]
    private TmProFontSetter textTitle;
    [SerializeField]
    private Image imgIcon;
    [SerializeField]
    private ScrollRect scroll;
    [SerializeField]
    private ItemUISimple itemPrefab;
    [SerializeField]
    private PriceDetailPopup popup;
    [SerializeField]
    private GameObject goButtonSell;
    [SerializeField]
    private GameObject goButtonSellAll;
    [SerializeField]
    private TmProFontSetter textSellAll;
    [SerializeField]
    private TmProFontSetter textSell;
    [SerializeField]
    private GameObject[] navigationKeys;
    /// <summary>
    /// Pool of rows reused across every Init. Only the first N active rows match the current
    /// contents.
    /// </summary>
    private List<ItemUISimple> items = new List<ItemUISimple>();
    private List<WeaponTemplate> templates = new List<WeaponTemplate>();
    /// <summary>
    /// Runs in parallel with templates, filled only for pattern cases, where each entry is a phase
    /// index of the weapon at the same position.
    /// </summary>
    private List<int> templatePhaseIdx = new List<int>();
    private List<StickerTemplate> templatesSticker = new List<StickerTemplate>();
    /// <summary>
    /// Last item whose popup was opened. Clicking it again while the popup is visible closes the
    /// popup.
    /// </summary>
    private ScriptableObject lastPopupItem;
    /// <summary>
    /// Ensures that rarity-6 weapons in normal-style cases appear as a single entry.
    /// </summary>
    private bool specialAdded = false;
    private int id;
    private int count;
    private float singlePrice;
    private CaseTemplate caseTemplate;
    private CaseTemplate[] caseTemplatesMult;
    private int currCaseTempIdx;
    private bool sellBtn;
    private bool souvenir;

    /// <summary>
    /// When initOutside is false, the stored sellBtn and souvenir values and the state of the
    /// navigation keys are left alone, so paging keeps the settings from the array overload.
    /// </summary>
    public void Init(CaseTemplate caseTemp, bool sellbutton, bool souvenir, bool initOutside = true) {
        this.caseTemplate = caseTemp;
        if(initOutside) {
            this.sellBtn = sellbutton;
            this.souvenir = souvenir;
            for(int i = 0; i < this.navigationKeys.Length; i++) {
                this.navigationKeys[i].SetActive(false);
            }
        }
        if(sellbutton) {
            if(caseTemp.caseType != CaseType.CaseOfCases) {
                if(souvenir) {
                    // Souvenir cases are stored in the inventory under the negated case id, so id
                    // is negative here and is passed as is to ChangeCaseCount when selling.
                    this.id = -caseTemp.id;
                    this.count = Singleton<PlayerData>.Instance.Inventory.Cases[-caseTemp.id];
                } else {
                    this.id = caseTemp.id;
                    this.count = Singleton<PlayerData>.Instance.Inventory.Cases[caseTemp.id];
                }
                this.goButtonSell.SetActive(true);
                // Sell all is offered only when more than one case is held.
                this.goButtonSellAll.SetActive((this.count > 1));
                // Selling pays half the case price, using index 1 for souvenir and 0 otherwise.
                // For example, a price of 10 gives 5 per case, and 3 cases sell for 15.
                singlePrice = (caseTemp.price[souvenir ? 1 : 0] / 2);
                this.textSell.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Button.SellOne.Format"), Util.GetFormattedMoney(this.singlePrice));
                this.textSellAll.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Button.SellAll.Format"), Util.GetFormattedMoney(this.singlePrice * this.count));
            } else {
                this.goButtonSell.SetActive(false);
                this.goButtonSellAll.SetActive(false);
            }
        } else {
            this.goButtonSell.SetActive(false);
            this.goButtonSellAll.SetActive(false);
        }
        this.popup.Disable();
        if(souvenir) {
            this.textTitle.text = "Souvenir | " + caseTemp.names[Util.currLangIdx];
            this.imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image + "_s");
        } else {
            this.textTitle.text = caseTemp.names[Util.currLangIdx];
            this.imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image);
        }
        this.imgIcon.SetNativeSize();
        // Resets the scroll to (1,1), the top of the list.
        this.scroll.normalizedPosition = Vector2.one;
        // The builders append to these lists, so they are emptied before each rebuild.
        this.templates.Clear();
        this.templatePhaseIdx.Clear();
        this.templatesSticker.Clear();
        if(caseTemp.caseType == CaseType.Sticker) {
            InitStickers(caseTemp);
        } else if(caseTemp.caseType == CaseType.CaseOfCases) {
            InitCases(caseTemp);
        } else {
            InitWeapons(caseTemp, souvenir);
        }
    }

    public void Init(CaseTemplate[] caseTemp, bool sellbutton, bool souvenir) {
        for(int i = 0; i < this.navigationKeys.Length; i++) {
            this.navigationKeys[i].SetActive(true);
        }
        this.sellBtn = sellbutton;
        this.souvenir = souvenir;
        this.currCaseTempIdx = 0;
        this.caseTemplatesMult = caseTemp;
        Init(caseTemp[0], sellbutton, souvenir, false);
    }

    public void OnNavKeyPressed(int val) {
        // Wraps by a single step. With three templates, index 0 and val -1 give index 2, and index
        // 2 and val +1 give index 0.
        this.currCaseTempIdx += val;
        if(this.currCaseTempIdx < 0) {
            this.currCaseTempIdx = this.caseTemplatesMult.Length - 1;
        } else if(this.currCaseTempIdx >= this.caseTemplatesMult.Length) {
            this.currCaseTempIdx = 0;
        }
        Init(this.caseTemplatesMult[this.currCaseTempIdx], this.sellBtn, this.souvenir, false);
    }

    private void InitWeapons(CaseTemplate caseTemp, bool souvenir) {
        specialAdded = false;
        foreach(int itemId in caseTemp.items) {
            WeaponTemplate wt = Singleton<DatabaseManager>.Instance.GetWeapon(itemId);
            // Ordinary cases, and special cases flagged likeNormalCase, keep only the first
            // rarity-6 weapon found and list every other rarity. Special and value cases list
            // every weapon.
            if((caseTemp.caseType != CaseType.Special && caseTemp.caseType != CaseType.PatternCase && caseTemp.caseType != CaseType.ValueCase) || (caseTemp is SpecialCaseTemplate && ((SpecialCaseTemplate)caseTemp).likeNormalCase)) {
                if(wt.rarity == 6 && !specialAdded) {
                    templates.Add(wt);
                    specialAdded = true;
                } else if(wt.rarity != 6) {
                    templates.Add(wt);
                }
            } else if(caseTemp.caseType == CaseType.PatternCase) {
                // A weapon is added once for each of its phases whose name matches one of the
                // case's phase names, so the same template can appear several times with different
                // phase indices.
                for(int i = 0; i < ((SpecialPatternCaseTemplate)caseTemp).phaseNames.Length; i++) {
                    for(int phaseIdx = 0; phaseIdx < wt.phases.phaseNames.Length; phaseIdx++) {
                        if(((SpecialPatternCaseTemplate)caseTemp).phaseNames[i] == wt.phases.phaseNames[phaseIdx]) {
                            templates.Add(wt);
                            templatePhaseIdx.Add(phaseIdx);
                        }
                    }
                }
            } else {
                templates.Add(wt);
            }
        }
        // The pool only grows. Extra rows are hidden, and rows needed again are reactivated in the
        // fill loop below.
        if(templates.Count > items.Count) {
            for(int i = items.Count; i < templates.Count; i++) {
                ItemUISimple itemNew = Instantiate(itemPrefab, contentParent, false);
                itemNew.SetCalllerObj(this);
                items.Add(itemNew);
            }
        } else if(items.Count > templates.Count) {
            for(int i = templates.Count; i < items.Count; i++) {
                items[i].gameObject.SetActive(false);
            }
        }
        if(!(caseTemp is SpecialPatternCaseTemplate)) {
            // Drop chances are shown for special cases not flagged likeNormalCase, for pattern
            // cases and for value cases. Pattern cases take the other branch below.
            bool showChance = (caseTemp is SpecialCaseTemplate && !((SpecialCaseTemplate)caseTemp).likeNormalCase) || caseTemp.caseType == CaseType.PatternCase || caseTemp.caseType == CaseType.ValueCase;
            Dictionary<int, float> chanceById = new Dictionary<int, float>();
            if(showChance) {
                if(caseTemp.caseType == CaseType.Special) {
                    for(int i = 0; i < ((SpecialCaseTemplate)caseTemp).probabilities.Length; i++) {
                        // Each chance is keyed by item id and is the stored probability divided by
                        // 100. Add throws if the same id appears twice.
                        chanceById.Add(((SpecialCaseTemplate)caseTemp).items[i], ((SpecialCaseTemplate)caseTemp).probabilities[i] / 100);
                    }
                } else if(caseTemp.caseType == CaseType.ValueCase) {
                    for(int i = 0; i < ((ValueCaseTemplate)caseTemp).probabilities.Length; i++) {
                        chanceById.Add(((ValueCaseTemplate)caseTemp).items[i], ((ValueCaseTemplate)caseTemp).probabilities[i] / 100);
                    }
                }
            } else {
                chanceById.Clear();
            }
            // Sorts by descending rarity. Chances are looked up by id, so sorting does not
            // misalign them, but every listed template needs an entry in chanceById when
            // showChance is true.
            templates.Sort(delegate (WeaponTemplate p1, WeaponTemplate p2) {
                return p2.rarity.CompareTo(p1.rarity);
            });
            for(int i = 0; i < templates.Count; i++) {
                if(!items[i].gameObject.activeSelf) {
                    items[i].gameObject.SetActive(true);
                }
                if(showChance) {
                    items[i].Init(templates[i], souvenir, showChance, -1, chanceById[templates[i].id]);
                } else {
                    items[i].Init(templates[i], souvenir, showChance, -1, -1);
                }
            }
        } else {
            // Pattern entries all share the same chance; for example, 4 entries give 0.25 each.
            // They are not sorted, which keeps templates aligned with templatePhaseIdx.
            float chance = 1f / templates.Count;
            for(int i = 0; i < templates.Count; i++) {
                if(!items[i].gameObject.activeSelf) {
                    items[i].gameObject.SetActive(true);
                }
                items[i].Init(templates[i], souvenir, true, templatePhaseIdx[i], chance);
            }
        }
    }

    /// <summary>
    /// Lists the cases contained in a case of cases.
    /// </summary>
    private void InitCases(CaseTemplate caseTemp) {
        List<CaseTemplate> templ = new List<CaseTemplate>();
        foreach(int caseId in caseTemp.items) {
            templ.Add(Singleton<DatabaseManager>.Instance.GetCase(caseId));
        }
        if(templ.Count > items.Count) {
            for(int i = items.Count; i < templ.Count; i++) {
                ItemUISimple itemNew = Instantiate(itemPrefab, contentParent, false);
                itemNew.SetCalllerObj(this);
                items.Add(itemNew);
            }
        } else if(items.Count > templ.Count) {
            for(int i = templ.Count; i < items.Count; i++) {
                items[i].gameObject.SetActive(false);
            }
        }
        // Most expensive case first, comparing the non-souvenir price at index 0.
        templ.Sort(delegate (CaseTemplate p1, CaseTemplate p2) {
            return p2.price[0].CompareTo(p1.price[0]);
        });
        for(int i = 0; i < templ.Count; i++) {
            if(!items[i].gameObject.activeSelf) {
                items[i].gameObject.SetActive(true);
            }
            items[i].Init(templ[i]);
        }
    }

    private void InitStickers(CaseTemplate caseTemp) {
        foreach(int itemId in caseTemp.items) {
            StickerTemplate st = Singleton<DatabaseManager>.Instance.GetSticker(itemId);
            templatesSticker.Add(st);
        }
        if(templatesSticker.Count > items.Count) {
            for(int i = items.Count; i < templatesSticker.Count; i++) {
                ItemUISimple itemNew = Instantiate(itemPrefab, contentParent, false);
                itemNew.SetCalllerObj(this);
                items.Add(itemNew);
            }
        } else if(items.Count > templatesSticker.Count) {
            for(int i = templatesSticker.Count; i < items.Count; i++) {
                items[i].gameObject.SetActive(false);
            }
        }
        // Highest rarity first, as with weapons.
        templatesSticker.Sort(delegate (StickerTemplate p1, StickerTemplate p2) {
            return p2.rarity.CompareTo(p1.rarity);
        });
        for(int i = 0; i < templatesSticker.Count; i++) {
            if(!items[i].gameObject.activeSelf) {
                items[i].gameObject.SetActive(true);
            }
            items[i].Init(templatesSticker[i]);
        }
    }

    /// <summary>
    /// The stateActive guard stops a second Hide and blocks input while the dialog is not active.
    /// The OK and sell handlers below check it too.
    /// </summary>
    protected override void OnBackPressedInternal() {
        if(stateActive) {
            Hide();
        }
    }

    public void OnOkPressed() {
        if(stateActive) {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            OnBackPressedInternal();
        }
    }

    public void OnSellClicked() {
        if(stateActive) {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            // Pays singlePrice, then takes one case from the stored id, which is negative for
            // souvenirs.
            Singleton<PlayerData>.Instance.ChangeMoney(singlePrice, PlayerData.MoneyTypeEarn.Other);
            Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(id, -1, false, true);
            Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(singlePrice), ClicksTextController.COLOR_MONEY, false);
            OnBackPressedInternal();
        }
    }

    public void OnSellAllClicked() {
        if(stateActive) {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            // Pays for and removes the whole count captured at Init time.
            Singleton<PlayerData>.Instance.ChangeMoney(singlePrice * count, PlayerData.MoneyTypeEarn.Other);
            Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(id, -count, false, true);
            Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(singlePrice * count), ClicksTextController.COLOR_MONEY, false);
            OnBackPressedInternal();
        }
    }

    public void OnItemClicked(ScriptableObject item, int phaseIdx) {
        if(!this.stateActive) {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        // Clicking the item whose popup is already open closes it without opening a new one.
        if(item == this.lastPopupItem && this.popup.IsVisible()) {
            this.popup.Hide();
            return;
        }
        this.lastPopupItem = item;
        Vector2 pos;
        // Converts the mouse position into the dialog's local space so the popup opens at the
        // pointer. The value is captured before any hide animation.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(base.GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out pos);
        if(item is StickerTemplate) {
            if(this.popup.IsVisible()) {
                // An already visible popup is first hidden, and only in the hide callback is it
                // filled and shown for the new item.
                this.popup.Hide(() => {
                    this.popup.Init((StickerTemplate)item);
                    this.popup.Show(pos);
                });
            } else {
                this.popup.Init((StickerTemplate)item);
                this.popup.Show(pos);
            }
        } else if(item is WeaponTemplate) {
            if(this.popup.IsVisible()) {
                this.popup.Hide(() => {
                    // Value cases show the case's min and max price range instead of phase
                    // details.
                    if(this.caseTemplate.caseType == CaseType.ValueCase) {
                        this.popup.Init((WeaponTemplate)item, ((ValueCaseTemplate)this.caseTemplate).minPrice, ((ValueCaseTemplate)this.caseTemplate).maxPrice);
                    } else {
                        this.popup.Init((WeaponTemplate)item, phaseIdx);
                    }
                    this.popup.Show(pos);
                });
            } else {
                if(this.caseTemplate.caseType == CaseType.ValueCase) {
                    this.popup.Init((WeaponTemplate)item, ((ValueCaseTemplate)this.caseTemplate).minPrice, ((ValueCaseTemplate)this.caseTemplate).maxPrice);
                } else {
                    this.popup.Init((WeaponTemplate)item, phaseIdx);
                }
                this.popup.Show(pos);
            }
        }
    }
}
