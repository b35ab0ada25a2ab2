/*
 * Shows the player's case inventory in a recycled vertical list and lets the player pick whole
 * stacks and sell them for half their unit price. OnShow subscribes to the inventory-change and
 * tab-toggle events and OnHide removes the same two handlers, so the two methods must stay paired.
 * OnCasesChanged copies the inventory into a sorted local list, and the scroll then asks InitItem
 * for each visible cell by its index in that list. The selection state (selectedItems,
 * priceToSell, specialCount) is shared by SelectItem, the select-all toggle and the sell action.
 * The bottom button group reports its clicks back through OnGroupButtonClicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;


public class CasesSubScreen : SubScreen, ICaseContainer, IButtonGroupHandler
{

    [SerializeField]
    private LoopVerticalScrollRect scroll;
    [SerializeField]
    private TmProFontSetter textEmpty;
    [SerializeField]
    private GameObject goMarketButton;

    [SerializeField]
    private InventoryToggleButtons toggleButtons;
    [SerializeField]
    private InventoryButtonGroup bottomButtons;

    /// <summary>
    /// Index of the tab last seen. Tab 1 is the only tab that shows the sell and select-all
    /// buttons.
    /// </summary>
    private int toggleState;
    /// <summary>
    /// Running sell value of the selected stacks, kept in step with selectedItems by SelectItem and
    /// select-all.
    /// </summary>
    private float priceToSell;
    /// <summary>
    /// Number of cases skipped by the last select-all because of their type. It lets the check
    /// "everything selectable is selected" be made as: selected count equals cases count minus
    /// this.
    /// </summary>
    private int specialCount;

    /// <summary>
    /// Keyed by case id. A negative key picks the second price entry and is passed to the cell as a
    /// flag, while Mathf.Abs of the key gives the template id. Because the list is sorted, negative
    /// keys come first, and InitItem reads Keys and Values by the cell index.
    /// </summary>
    private SortedList<int, int> cases = new SortedList<int, int>();
    private List<int> selectedItems = new List<int>();

    protected override void OnShow(int extras)
    { 
        EventManager.AddHandler(EVENT.INV_CASES, OnCasesChanged);
        EventManager.AddHandler(EVENT.TOGGLE_INVENTORY, OnToggleClicked);

        OnCasesChanged();

        // Starts on tab 2, so the selection buttons stay hidden until the player switches to tab
        // 1.
        toggleState = 2;

        specialCount = 0;

        toggleButtons.Init(toggleState, LocalizationManager.GetTranslation("Button.Detail"), LocalizationManager.GetTranslation("Button.Sell"), LocalizationManager.GetTranslation("Button.Open"), string.Empty, string.Empty);
        bottomButtons.Init(this, string.Empty, string.Empty, string.Empty);
        toggleButtons.InitFilter(string.Empty);
    }


    protected override void OnHide()
    {
        base.OnHide();
        selectedItems.Clear();
        priceToSell = 0;
        EventManager.RemoveHandler(EVENT.TOGGLE_INVENTORY, OnToggleClicked);
        EventManager.RemoveHandler(EVENT.INV_CASES, OnCasesChanged);
    }

    private void OnToggleClicked()
    {
        // toggleState still holds the previous tab here. Leaving tab 1 drops the selection and
        // rebuilds the cells so their selected marks clear.
        if (toggleState == 1)
        {
            selectedItems.Clear();
            priceToSell = 0;
            OnCasesChanged();
        }
        toggleState = toggleButtons.GetSelectedButton();
        if (toggleState == 1)
        {
            // textEmpty is active only when the inventory has no cases, and then no sell buttons
            // are offered.
            if (textEmpty.gameObject.activeSelf)
            {
                bottomButtons.Init(this, string.Empty, string.Empty, string.Empty);
            }
            else
            {
                bottomButtons.Init(this, string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(priceToSell)), string.Empty, LocalizationManager.GetTranslation("Button.SelectInv"));
                // Red, because nothing is selected on entering the tab.
                bottomButtons.SetButton(Util.COLOR_BUTTON_RED, 0);
            }

        }
        else
        {
            bottomButtons.Init(this, string.Empty, string.Empty, string.Empty);
        }
    }

    private void OnCasesChanged()
    {
        // Rebuilt from scratch each time, so a stack that left the inventory also leaves the list.
        // selectedItems is not touched here.
        cases.Clear();
        scroll.ClearCells();
        foreach (KeyValuePair<int, int> c in PlayerData.Instance.Inventory.Cases)
        {
            cases.Add(c.Key, c.Value);
        }
        scroll.contentController = this;
        // totalCount is the number of cells. RefillCells(0) starts again from the first cell,
        // which calls InitItem for each visible one.
        scroll.totalCount = PlayerData.Instance.Inventory.Cases.Count;
        scroll.StopMovement();
        scroll.RefillCells(0);
        textEmpty.gameObject.SetActive(scroll.totalCount == 0);
        if (textEmpty.gameObject.activeSelf)
        {
            textEmpty.text = LocalizationManager.GetTranslation("Inventory.Empty");
            goMarketButton.SetActive(true);
        }
        else
        {
            goMarketButton.SetActive(false);
        }
    }

    private void SetCaseUI(int currPage)
    {

    }

    public void InitItem(int index, CaseItemUI caseItem)
    {
        // The cell index maps to a position in the sorted list. The last argument marks the cell
        // as selected when its key is in selectedItems.
        caseItem.Init(DatabaseManager.Instance.GetCase(Mathf.Abs(cases.Keys[index])), cases.Values[index], (cases.Keys[index] < 0), cases.Keys[index], selectedItems.Contains(cases.Keys[index]));
    }

    public int GetToggleIndex()
    {
        return toggleButtons.GetSelectedButton();
    }

    public void SelectItem(int itemId, bool select)
    {
        // Cells call this with their key, and the stack's current value is added or removed.
        // Button 0 is green only while the total is above zero.
        if (select)
        {
            selectedItems.Add(itemId);
            priceToSell += GetStackSellPrice(itemId);
        }
        else
        {

            selectedItems.Remove(itemId);
            priceToSell -= GetStackSellPrice(itemId);

        }

        bottomButtons.SetText(string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(priceToSell)), 0);
        if (priceToSell > 0)
        {
            bottomButtons.SetButton(Util.COLOR_BUTTON_GREEN, 0);
        }
        else
        {
            bottomButtons.SetButton(Util.COLOR_BUTTON_RED, 0);
        }

    }

    /// <summary>
    /// Half the unit price times the stack's count now.
    /// </summary>
    private float GetStackSellPrice(int itemId)
    {
        float price = DatabaseManager.Instance.GetCase(Mathf.Abs(itemId)).price[(itemId < 0) ? 1 : 0];
        // For a price entry of 10 and a stack of 3, this returns 3 * 5 = 15. itemId must still be
        // a key of cases, because the SortedList indexer throws otherwise.
        return cases[itemId] * (price / 2f);
    }

    private void OnSellClicked()
    {
        // Only the last removal passes true in the fourth argument, so that flag is raised once
        // per batch. Stacks gone since they were selected are dropped, and the money is
        // recomputed from the stacks sold, as their counts may have changed since.
        selectedItems.RemoveAll(id => !cases.ContainsKey(id));
        if (selectedItems.Count > 0)
        {
            // Reset before summing, so the amount paid reflects the counts at the moment of sale.
            priceToSell = 0;
            for (int i = 0; i < selectedItems.Count; i++)
            {
                priceToSell += GetStackSellPrice(selectedItems[i]);
                // Removes the whole stack by passing minus its count.
                PlayerData.Instance.Inventory.ChangeCaseCount(selectedItems[i], -cases[selectedItems[i]], false, (i == selectedItems.Count - 1));
            }

            selectedItems.Clear();

            PlayerData.Instance.ChangeMoney(priceToSell, PlayerData.MoneyTypeEarn.Other);
            ClicksTextController.Instance.ShowTextPointerPos(Util.GetFormattedMoney(priceToSell), ClicksTextController.COLOR_MONEY, false, 0);

            priceToSell = 0;
            // If the empty text is showing, all bottom buttons are hidden. Otherwise the sell
            // button goes back to a red zero total and the select-all label is restored.
            if (textEmpty.gameObject.activeSelf)
            {
                bottomButtons.Init(this, string.Empty, string.Empty, string.Empty);
            }
            else
            {
                bottomButtons.SetText(string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(priceToSell)), 0);
                bottomButtons.SetButton(Util.COLOR_BUTTON_RED, 0);
                bottomButtons.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
            }
        }
    }

    private void OnSelectAllClicked()
    {
        // Works as a toggle. Example: 5 stacks, 2 of them special. The first press selects 3 and
        // sets specialCount to 2, and 3 == 5 - 2 shows "deselect". The second press finds 3 == 3
        // and clears everything, after which 0 == 5 is false, so "select" shows again.
        if (selectedItems.Count == cases.Count - specialCount)
        {
            selectedItems.Clear();

            specialCount = 0;
            priceToSell = 0;
        }
        else
        {
            specialCount = 0;
            foreach (KeyValuePair<int, int> caseFromList in cases)
            {
                CaseTemplate ct = DatabaseManager.Instance.GetCase(Mathf.Abs(caseFromList.Key));
                // Cases of these types are never added by select-all; they only count toward
                // specialCount.
                if (ct.caseType == CaseType.PatternCase || ct.caseType == CaseType.ValueCase || ct.caseType == CaseType.CaseOfCases)
                {
                    specialCount++;
                    continue;
                }

                // Stacks already selected are kept, and their price is not added a second time.
                if (!selectedItems.Contains(caseFromList.Key))
                {
                    selectedItems.Add(caseFromList.Key);
                    int itemCount = caseFromList.Value;
                    float price = ct.price[(caseFromList.Key < 0) ? 1 : 0];

                    priceToSell += itemCount * (price / 2f);
                }
            }
        }

        if (selectedItems.Count == cases.Count - specialCount)
        {
            bottomButtons.SetText(LocalizationManager.GetTranslation("Button.DeselectInv"), 2);
        }
        else
        {
            bottomButtons.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
        }

        bottomButtons.SetText(string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(priceToSell)), 0);
        if (priceToSell > 0)
        {
            bottomButtons.SetButton(Util.COLOR_BUTTON_GREEN, 0);
        }
        else
        {
            bottomButtons.SetButton(Util.COLOR_BUTTON_RED, 0);
        }

        // Rebuilds the cells so each one picks up its new selected mark.
        scroll.ClearCells();
        scroll.contentController = this;
        scroll.totalCount = PlayerData.Instance.Inventory.Cases.Count;
        scroll.StopMovement();
        scroll.RefillCells(0);
    }


    public void OnGroupButtonClicked(int idx)
    {
        // Only indices 0 and 2 act. This screen always initialises button 1 with an empty label.
        switch (idx)
        {
            case 0:
                OnSellClicked();
                break;
            case 2:
                OnSelectAllClicked();
                break;
        }
    }

}
