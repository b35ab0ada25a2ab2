/*
 * Converts money into chips at 1.2 money per 100 chips. The button handlers build up a pending
 * purchase in chipsToBuy and moneyToSell, and the balances are shown as if it had already gone
 * through. Nothing changes in PlayerData until OnConfirmPressed runs. Each handler except Init
 * ignores input while stateActive is false.
 */
using UnityEngine;

public class BuyChipsDialog : Dialog {

    [SerializeField] private TmProFontSetter textChipsBalance;
    [SerializeField] private TmProFontSetter textMoneyBalance;
    
    private int chipsToBuy;
    private float moneyToSell;
    
    public void Init() {
        chipsToBuy = 0;
        moneyToSell = 0;
        SetBalanceTexts();        
    }
    
    public void OnAddClicked(int value) {
        if (!stateActive)
            return;
        
        // E.g. adding 500 chips needs 500 / 100 * 1.2 = 6.0 money.
        var requiredMoney = value / 100f * 1.2f;
        if (Singleton<PlayerData>.Instance.MoneyValue - moneyToSell >= requiredMoney) {
            moneyToSell += requiredMoney;
            chipsToBuy += value;
        } else {
            var available = Singleton<PlayerData>.Instance.MoneyValue - moneyToSell;
            if (available > 0) {
                chipsToBuy += (int) (available * 100 / 1.2f);
                moneyToSell += available;
            }
        }

        SetBalanceTexts();
    }

    public void OnClearClicked() {
        if (!stateActive)
            return;
        
        chipsToBuy = 0;
        moneyToSell = 0;
        SetBalanceTexts();
    }

    public void OnDivTwoClicked() {
        if (!stateActive)
            return;
        
        // Integer division truncates the chips, e.g. 5 becomes 2 while 0.06 money becomes 0.03.
        chipsToBuy /= 2;
        moneyToSell /= 2;
        SetBalanceTexts();
    }

    public void OnTimesTwoClicked() {
        if (!stateActive)
            return;
        
        // Doubling re-adds the current amount through OnAddClicked, so it is capped by the
        // remaining money and adds nothing when nothing is pending.
        OnAddClicked(chipsToBuy);
    }

    public void OnMaxClicked() {
        if (!stateActive)
            return;
        
        var available = Singleton<PlayerData>.Instance.MoneyValue - moneyToSell;
        if (available > 0) {
            // Spends everything that is left, e.g. 6.0 adds 500 chips.
            chipsToBuy += (int) (available * 100 / 1.2f);
            moneyToSell += available;
            SetBalanceTexts();
        }
    }

    void SetBalanceTexts() {
        textChipsBalance.text = Util.GetFormattedCoins(Singleton<PlayerData>.Instance.CoinsValue + chipsToBuy);
        textMoneyBalance.text = Util.GetFormattedMoney(Singleton<PlayerData>.Instance.MoneyValue - moneyToSell);
    }
    
    public void OnConfirmPressed() {
        if (!stateActive)
            return;
        
        if (chipsToBuy > 0 && moneyToSell > 0) {
            // Clamps the spend to the balance in case the money dropped after the amounts were
            // chosen.
            if (Singleton<PlayerData>.Instance.MoneyValue - moneyToSell < 0)
                moneyToSell = Singleton<PlayerData>.Instance.MoneyValue;
            
            // Chips are recomputed from the money actually spent, to the nearest chip, so the
            // credited amount differs from the displayed chipsToBuy only where the spend was capped.
            var coins = Mathf.RoundToInt(moneyToSell * 100 / 1.2f);
            
            Singleton<PlayerData>.Instance.ChangeMoney(-moneyToSell, PlayerData.MoneyTypeEarn.Other);
            Singleton<PlayerData>.Instance.ChangeCoins(coins, true);
        }

        // Closes the dialog whether or not anything was bought.
        OnBackPressed();
    }

    protected override void OnBackPressedInternal() {
        Hide();
    }
}
