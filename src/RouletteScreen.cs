/*
 * Roulette screen where the player builds a bet with chip buttons and spins a 15-slot wheel.
 * OnBetClicked picks the slot, settles coins and stats at once, and starts the wheel animation.
 * OnRollFinished then shows a win or loss popup, refreshes the balance text and unlocks input.
 * While the wheel turns, the static isInProgress flag blocks bet changes, new spins, buying chips
 * and back navigation. Every bet button first closes an open popup.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class RouletteScreen : BaseScreen
{
    /// <summary>
    /// Header y positions for the loss and win popups, whose layouts differ.
    /// </summary>
    private static float yPosLose = -52.5f;
    private static float yPosWin = -22.0f;

    [SerializeField] private RouletteController roulette;
    [SerializeField] private TmProFontSetter textBet;
    [SerializeField] private TmProFontSetter textInfo;
    [SerializeField] private Image imgPopup;
    [SerializeField] private TmProFontSetter textPopupHeader;
    [SerializeField] private TmProFontSetter textPopupValue;

    private int currentBet;
    private int win;
    private bool isPopup;

    /// <summary>
    /// Static, so it can be read without a screen reference. Init resets it.
    /// </summary>
    public static bool isInProgress;

    protected override string SetTitle()
    {
        return "Roulette";
    }

    protected override void Init()
    {
        roulette.Init();

        currentBet = 0;
        win = 0;
        isInProgress = false;

        SetText();

        textInfo.text = string.Empty;

        SetPopup(false, -1);
    }

    public override bool OnBackPressed()
    {
        // Returns false while a spin runs and true otherwise.
        if (isInProgress == true)
            return false;

        return true;
    }

    /// <summary>
    /// win here is the net amount. Zero or more shows the win popup with that value; a negative
    /// value shows the loss popup without the value text.
    /// </summary>
    private void SetPopup(bool enable, int win)
    {
        imgPopup.enabled = enable;
        textPopupHeader.gameObject.SetActive(enable);
        textPopupValue.gameObject.SetActive(enable);
        isPopup = enable;

        if (enable == true)
        {
            if (win >= 0)
            {
                imgPopup.sprite = ResourcesManager.Instance.GetRoulettePopup(true);
                imgPopup.SetNativeSize();

                textPopupHeader.text = LocalizationManager.GetTranslation("Roulette.Win");
                textPopupHeader.rectTransform.anchoredPosition = new Vector2(textPopupHeader.rectTransform.anchoredPosition.x, yPosWin);
                textPopupValue.text = Util.GetFormattedCoins(win);
                textPopupHeader.color = Util.COLOR_TEXT_YELLOW;
            }
            else
            {
                imgPopup.sprite = ResourcesManager.Instance.GetRoulettePopup(false);
                imgPopup.SetNativeSize();
                textPopupValue.gameObject.SetActive(false);

                textPopupHeader.text = LocalizationManager.GetTranslation("Roulette.Lost");
                textPopupHeader.rectTransform.anchoredPosition = new Vector2(textPopupHeader.rectTransform.anchoredPosition.x, yPosLose);
                textPopupHeader.color = Util.COLOR_TEXT_GREY;
            }

            // The popup scales up from zero with a slight overshoot.
            imgPopup.rectTransform.localScale = Vector3.zero;
            imgPopup.rectTransform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
        }
    }

    public void OnBetClicked(int type)
    {
        if (isPopup == true)
            SetPopup(false, -1);

        if (isInProgress == true)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuNegative);
            return;
        }

        // A zero bet only shows a hint, and nothing is spent.
        if (currentBet == 0)
        {
            textInfo.text = LocalizationManager.GetTranslation("Roulette.BetChip");
            AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuNegative);
            return;
        }

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        // Set before Roll, so taps during the spin are refused with the negative sound.
        isInProgress = true;
        textInfo.text = LocalizationManager.GetTranslation("Roulette.Rolling");

        // Picks a slot from 0 to 14. The result is fixed here, before the animation starts.
        int idx = UnityEngine.Random.Range(0, 15);

        PlayerData.Instance.Stats.ChangeValue(302, 1.0f);
        roulette.Roll(idx, OnRollFinished);

        // Type 0 pays 14 times the bet on slot 0. Type 1 pays 2 times on the seven odd slots, and
        // type 2 pays 2 times on the seven even slots from 2 to 14. A bet of 100 on type 1 landing
        // on 7 returns 200, a net gain of 100.
        if (type == 0 && idx == 0)
        {
            win = currentBet * 14;
            PlayerData.Instance.Quests.CheckProgress(QuestTemplate.Type.Roulette0, 1);
        }
        else if (type == 1 && idx % 2 == 1)
        {
            win = currentBet * 2;
            PlayerData.Instance.Quests.CheckProgress(QuestTemplate.Type.RouletteRed, 1);
        }
        else if (type == 2 && idx % 2 == 0 && idx > 0)
        {
            win = currentBet * 2;
            PlayerData.Instance.Quests.CheckProgress(QuestTemplate.Type.RouletteBlue, 1);
        }
        else
        {
            win = 0;
        }

        if (win > 0)
        {
            SceneManager.Instance.Analytics.LogCasino("Roulette", true, win - currentBet);
            // Coins change now, by the net gain or the lost bet. The balance text waits until the
            // roll ends.
            PlayerData.Instance.ChangeCoins(win - currentBet, false);
            PlayerData.Instance.Stats.ChangeValue(303, win - currentBet);
        }
        else
        {
            SceneManager.Instance.Analytics.LogCasino("Roulette", false, currentBet);
            PlayerData.Instance.ChangeCoins(-currentBet, false);
            PlayerData.Instance.Stats.ChangeValue(304, currentBet);
            // After a loss, a bet larger than the remaining coins shrinks to the balance.
            if (currentBet > PlayerData.Instance.CoinsValue)
            {
                currentBet = PlayerData.Instance.CoinsValue;
                SetText();
            }
        }

        PlayerData.Instance.Quests.CheckProgress(QuestTemplate.Type.RouletteSpins, 1);
    }

    private void OnRollFinished()
    {
        if (win > 0)
        {
            textInfo.text = string.Empty;
            // Passes the net profit, so a 2-times win on 100 shows 100.
            SetPopup(true, win - currentBet);
        }
        else
        {
            textInfo.text = string.Empty;
            SetPopup(true, -1);
        }

        // The balance text updates only here, after the wheel stops.
        PlayerData.Instance.UpdateCoinsBalanceText();
        win = 0;
        isInProgress = false;
    }

    public void OnPlusClicked(int count)
    {
        if (isPopup == true)
            SetPopup(false, -1);

        if (isInProgress == true)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        // The bet is capped first at the balance, then at 500000. For example, adding 1000 with
        // 600 coins leaves a bet of 600.
        currentBet += count;

        if (currentBet > PlayerData.Instance.CoinsValue)
            currentBet = PlayerData.Instance.CoinsValue;

        if (currentBet > 500000)
        {
            currentBet = 500000;
            textInfo.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), Util.GetFormattedCoins(500000));
        }

        SetText();
    }

    public void OnClearClicked()
    {
        if (isPopup == true)
            SetPopup(false, -1);

        if (isInProgress == true)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        currentBet = 0;
        SetText();
    }

    public void OnHalfClicked()
    {
        if (isPopup == true)
            SetPopup(false, -1);

        if (isInProgress == true)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        // Integer halving: 1 becomes 0 and 7 becomes 3.
        currentBet = currentBet / 2;
        SetText();
    }

    public void OnMaxClicked()
    {
        if (isPopup == true)
            SetPopup(false, -1);

        if (isInProgress == true)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        // Sets the bet to all coins, capped at 500000.
        currentBet = PlayerData.Instance.CoinsValue;

        if (currentBet > 500000)
        {
            currentBet = 500000;
            textInfo.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), Util.GetFormattedCoins(500000));
        }

        SetText();
    }

    public void Onx2Clicked()
    {
        if (isPopup == true)
            SetPopup(false, -1);

        if (isInProgress == true)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        // Doubling is capped the same way as adding chips.
        currentBet = currentBet * 2;

        if (currentBet > PlayerData.Instance.CoinsValue)
            currentBet = PlayerData.Instance.CoinsValue;

        if (currentBet > 500000)
        {
            currentBet = 500000;
            textInfo.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), Util.GetFormattedCoins(500000));
        }

        SetText();
    }

    private void SetText()
    {
        textBet.text = Util.GetFormattedCoins(currentBet);
    }

    public void OnBuyChipsClicked()
    {
        // The popup is left open here, unlike with the bet buttons.
        if (isInProgress == true)
            return;

        SceneManager.Instance.GetActiveSceneDialogManager().ShowBuyChipsDialog();
    }
}
