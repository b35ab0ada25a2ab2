/*
 * Shows the list of battle offers and the details of the picked one, and starts a battle. The
 * first Init builds the offer list and one tile per offer. Every Init reselects the first tile.
 * SelectItem is the only path that changes the selection; both Init and the tiles' OnClick call
 * it. It refreshes the case image, localized name, round count and price, and colours the start
 * button by whether the player can afford the offer. OnStartClicked charges the price and passes
 * the offer to the parent screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CaseBattleSelect : MonoBehaviour
{
    [SerializeField] private Image imgCase;
    [SerializeField] private TmProFontSetter textCaseName;
    [SerializeField] private TmProFontSetter textTotalToOpen;
    [SerializeField] private TmProFontSetter textPrice;
    [SerializeField] private Image imgButton;
    [SerializeField] private TmProFontSetter textButton;

    [SerializeField] private CaseBattleSelectItem casePrefab;
    [SerializeField] private Transform caseParent;

    /// <summary>
    /// Null until Init first selects a tile.
    /// </summary>
    private CaseBattleSelectItem selectedItem;
    /// <summary>
    /// Also serves as the flag that the offers and tiles have been built, so they are created once
    /// per component.
    /// </summary>
    private List<CaseBattleCase> battleCases;
    private List<CaseBattleSelectItem> casesUI;
    private CaseBattleScreen parentScreen;

    public void Init(CaseBattleScreen parentScreen)
    {
        this.parentScreen = parentScreen;
        if(battleCases == null)
        {
            InitFirstTime();
        }

        // The first entry is chosen on every open, anew when it is still the current item, so
        // its price colour follows the money now.
        if (selectedItem == casesUI[0])
            selectedItem = null;
        SelectItem(casesUI[0]);

    }

    private void InitFirstTime()
    {
        // Each entry gives caseId, rounds, price and rarity tier. One case can be offered several
        // times with different round counts and prices, as the last three entries show.
        battleCases = new List<CaseBattleCase>();
        battleCases.Add(new CaseBattleCase(38, 3, 10, RarityType.industrial));
        battleCases.Add(new CaseBattleCase(11, 3, 10, RarityType.industrial));
        battleCases.Add(new CaseBattleCase(5, 3, 15, RarityType.industrial));
        battleCases.Add(new CaseBattleCase(48, 5, 18, RarityType.industrial));
        battleCases.Add(new CaseBattleCase(179, 3, 20, RarityType.industrial));
        battleCases.Add(new CaseBattleCase(141, 3, 13, RarityType.industrial));
        battleCases.Add(new CaseBattleCase(10, 3, 18, RarityType.industrial));
        battleCases.Add(new CaseBattleCase(9009, 5, 45, RarityType.industrial));
        battleCases.Add(new CaseBattleCase(9013, 3, 24, RarityType.restricted));
        battleCases.Add(new CaseBattleCase(112, 3, 13, RarityType.restricted));
        battleCases.Add(new CaseBattleCase(4, 3, 25, RarityType.restricted));
        battleCases.Add(new CaseBattleCase(9015, 5, 80, RarityType.restricted));
        battleCases.Add(new CaseBattleCase(80, 4, 15, RarityType.restricted));
        battleCases.Add(new CaseBattleCase(9005, 4, 110, RarityType.restricted));
        battleCases.Add(new CaseBattleCase(19, 4, 16, RarityType.restricted));
        battleCases.Add(new CaseBattleCase(207, 6, 46, RarityType.restricted));
        battleCases.Add(new CaseBattleCase(9012, 4, 135, RarityType.covert));
        battleCases.Add(new CaseBattleCase(9014, 4, 70, RarityType.covert));
        battleCases.Add(new CaseBattleCase(9004, 4, 280, RarityType.covert));
        battleCases.Add(new CaseBattleCase(9003, 6, 200, RarityType.covert));
        battleCases.Add(new CaseBattleCase(220, 5, 80, RarityType.covert));
        battleCases.Add(new CaseBattleCase(9001, 5, 275, RarityType.covert));
        battleCases.Add(new CaseBattleCase(9002, 5, 550, RarityType.covert));
        battleCases.Add(new CaseBattleCase(9010, 8, 600, RarityType.covert));
        battleCases.Add(new CaseBattleCase(9008, 3, 2500, RarityType.extraordinary));
        battleCases.Add(new CaseBattleCase(9008, 5, 4200, RarityType.extraordinary));
        battleCases.Add(new CaseBattleCase(9008, 8, 6600, RarityType.extraordinary));

        casesUI = new List<CaseBattleSelectItem>();
        // Tiles are created in list order, so casesUI[i] shows battleCases[i], and the first offer
        // is the one Init selects.
        for (int i = 0; i < battleCases.Count; i++)
        {
            // Passing false for worldPositionStays makes the tile take its local layout from
            // caseParent.
            CaseBattleSelectItem cb = Instantiate(casePrefab, caseParent, false);
            cb.Init(battleCases[i],this);
            casesUI.Add(cb);
        }
    }

    public void SelectItem(CaseBattleSelectItem item)
    {
        // Picking the already-selected tile does nothing, and the panel is not refreshed.
        if (item == selectedItem)
            return;

        if (selectedItem != null)
            selectedItem.Deselect();

        selectedItem = item;
        selectedItem.SetSelected();
        CaseTemplate caseData = Singleton<DatabaseManager>.Instance.GetCase(item.Data.caseId);
        imgCase.sprite = selectedItem.CaseSprite;
        // Looks up the case template by id for its name in the current language index. The image
        // comes from the tile instead.
        textCaseName.text = caseData.names[Util.currLangIdx];
        textTotalToOpen.text = selectedItem.Data.count.ToString();
        textPrice.text = Util.GetFormattedMoney(selectedItem.Data.price);
        // The colour only signals affordability. OnStartClicked repeats the money check when the
        // button is pressed.
        if(Singleton<PlayerData>.Instance.MoneyValue >= selectedItem.Data.price)
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN,textButton.TextMeshPro,imgButton);
        }
        else
            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButton.TextMeshPro, imgButton);
    }

    public void OnStartClicked()
    {
        // Money is checked at click time, so a red button still plays the negative sound instead
        // of starting.
        if (Singleton<PlayerData>.Instance.MoneyValue >= selectedItem.Data.price)
        {
            Singleton<PlayerData>.Instance.Stats.ChangeValue(StatisticTypes.CaseBattlesPlayed, 1);
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            // The entry price is taken here, before the roll screen opens. The battle itself never
            // refunds it.
            Singleton<PlayerData>.Instance.ChangeMoney(-selectedItem.Data.price, PlayerData.MoneyTypeEarn.Other);
            parentScreen.SetRollSceen(selectedItem.Data);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
        }

    }

}
