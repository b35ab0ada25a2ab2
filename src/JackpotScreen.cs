/*
 * Runs a jackpot round against bots. While no round runs the player sets a bet; placing it starts
 * StartJackpot, which adds one bot bet per second to a shared bank and then hands all bets to the
 * roll. The winner is read from the roll before it animates and coins are settled then, while
 * OnRollFinished, reached through the roll's static event, shows the result and clears the round.
 * Pressing the button mid-round, before rolling, cancels it for a penalty.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JackpotScreen : BaseScreen
{
    [SerializeField] private JackpotRoll roll;
    [SerializeField] private TmProFontSetter textDesc;
    [SerializeField] private TmProFontSetter textCurrentBet;
    [SerializeField] private TmProFontSetter buttonBet;
    [SerializeField] private Image imgButtonBet;
    [SerializeField] private TmProFontSetter textPenalty;
    [SerializeField] private GameObject goJackpot;
    [SerializeField] private TmProFontSetter textLocked;

    [SerializeField] private TmProFontSetter textChance;

    [SerializeField] private GamblingSideMenu sideMenu;

    /// <summary>
    /// isInProgress spans from placing the bet to the end of the roll, while isRolling covers only
    /// the roll; both block back and buy-chips.
    /// </summary>
    public static bool isInProgress = false;
    public static bool isRolling = false;

    /// <summary>
    /// The player's stake, kept between rounds and capped at 500,000 and the balance.
    /// </summary>
    private int currentBet;
    private int players;
    private int bank;
    private int totalPlayers;
    /// <summary>
    /// Stakes in join order: index 0 is the player and each bot sits at its side-menu index; passed
    /// to the roll with bank.
    /// </summary>
    private List<int> bets;

    /// <summary>
    /// Cost of cancelling the running round: a truncated 5% of the stake, at least 1.
    /// </summary>
    private int penalty;

    protected override string SetTitle()
    {
        return "Jackpot";
    }

    /// <summary>
    /// Subscribes only while enabled, so a disabled screen ignores finished rolls.
    /// </summary>
    private void OnEnable()
    {
        JackpotRoll.OnRollFinished += OnRollFinished;
    }

    private void OnDisable()
    {
        JackpotRoll.OnRollFinished -= OnRollFinished;
    }

    /// <summary>
    /// Each unlocked init resets both flags and the round totals; a locked feature hides the game
    /// and side menu and names the unlock rank.
    /// </summary>
    protected override void Init()
    {
        if (GamesConfig.GetFeature(GameFeature.Type.Jackpot).IsUnlocked())
        {
            sideMenu.gameObject.SetActive(true);
            goJackpot.SetActive(true);

            textLocked.gameObject.SetActive(false);
            
            sideMenu.Init(false);
            roll.Init();

            isInProgress = false;
            isRolling = false;

            textDesc.text = LocalizationManager.GetTranslation("Jackpot.PlaceBetMsg");

            textChance.text = 0.ToString("P2");

            currentBet = 0;

            players = 0;
            bank = 0;

            bets = new List<int>();

            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, buttonBet.TextMeshPro, imgButtonBet);
            buttonBet.text = LocalizationManager.GetTranslation("Jackpot.PlaceBet");

            textPenalty.gameObject.SetActive(false);

            SetText();
        }
        else
        {
            sideMenu.gameObject.SetActive(false);
            goJackpot.SetActive(false);

            textLocked.gameObject.SetActive(true);
            textLocked.text = string.Format(LocalizationManager.GetTranslation("Jackpot.Locked"), LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.Jackpot).unlockLevel));
        }
    }
    
    public override bool OnBackPressed()
    {
        if (isInProgress || isRolling)
            return false;
        else
            return true;
    }

    public void OnBuyChipsClicked()
    {
        if (isInProgress || isRolling)
            return;

        SceneManager.Instance.GetActiveSceneDialogManager().ShowBuyChipsDialog();
    }

    /// <summary>
    /// One button with three outcomes: refused while rolling, cancel while a round is in progress,
    /// otherwise place the bet.
    /// </summary>
    public void OnPlaceBetPressed()
    {
        if (isRolling)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuNegative);
            return;
        }

        if (isInProgress)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

            isInProgress = false;
            // Stops the bot-adding coroutine before the roll; the stake has not been taken yet, so
            // only the penalty is charged.
            StopCoroutine("StartJackpot");

            PlayerData.Instance.ChangeCoins(-penalty, true);

            // After the penalty the kept bet can exceed the balance, so it is clamped again.
            if (currentBet > PlayerData.Instance.CoinsValue)
                currentBet = PlayerData.Instance.CoinsValue;

            if (currentBet < 0)
                currentBet = 0;

            if (currentBet > 500000)
            {
                textDesc.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), 500000.GetFormattedCoins());
                currentBet = 500000;
            }

            roll.Init();

            isInProgress = false;
            isRolling = false;

            textDesc.text = LocalizationManager.GetTranslation("Jackpot.Restarted");
            players = 0;
            bank = 0;
            bets = new List<int>();

            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, buttonBet.TextMeshPro, imgButtonBet);
            buttonBet.text = LocalizationManager.GetTranslation("Jackpot.PlaceBet");

            textPenalty.gameObject.SetActive(false);

            SetText();

            return;
        }

        if (currentBet == 0)
        {
            textDesc.text = LocalizationManager.GetTranslation("Roulette.BetChip");
            AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuNegative);
            return;
        }

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        players++;
        sideMenu.Init(false);
        // The int overload of Random.Range excludes the maximum, giving 3 to 9 players including
        // the player, that is 2 to 8 bots.
        totalPlayers = Random.Range(3, 10);
        bets.Add(currentBet);
        bank += currentBet;
        sideMenu.SetBankText(bank.GetFormattedCoins());

        isInProgress = true;
        // A bet of 1000 gives 50; a bet of 10 gives 0, which is raised to 1.
        penalty = (int)(currentBet * 0.05f);

        if (penalty <= 0)
            penalty = 1;

        buttonBet.text = LocalizationManager.GetTranslation("Button.Reset");

        textPenalty.gameObject.SetActive(true);

        textPenalty.text = string.Format(LocalizationManager.GetTranslation("Jackpot.Penalty"), penalty.GetFormattedCoins());

        Util.SetButtonColor(Util.COLOR_BUTTON_RED, buttonBet.TextMeshPro, imgButtonBet);

        StartCoroutine("StartJackpot");
    }

    /// <summary>
    /// Coins were already settled in StartJackpot, so this only refreshes the balance text, shows
    /// the win or loss, reclamps the bet and clears the round.
    /// </summary>
    private void OnRollFinished()
    {
        isInProgress = false;
        isRolling = false;

        PlayerData.Instance.UpdateCoinsBalanceText();

        buttonBet.text = LocalizationManager.GetTranslation("Jackpot.PlaceBet");

        textPenalty.gameObject.SetActive(false);

        Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, buttonBet.TextMeshPro, imgButtonBet);

        // Player 0 is the player's own entry, the first added to bets.
        if (roll.WinningPlayer == 0)
        {
            textDesc.text = string.Format(LocalizationManager.GetTranslation("Jackpot.Win"), bank.GetFormattedCoins());

            SceneManager.Instance.Analytics.LogCasino("Jackpot", true, bank);
        }
        else
        {
            textDesc.text = string.Format(LocalizationManager.GetTranslation("Jackpot.Lost"), currentBet.GetFormattedCoins());

            SceneManager.Instance.Analytics.LogCasino("Jackpot", false, currentBet);
        }

        if (currentBet > PlayerData.Instance.CoinsValue)
            currentBet = PlayerData.Instance.CoinsValue;

        if (currentBet < 0)
            currentBet = 0;

        if (currentBet > 500000)
        {
            textDesc.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), 500000.GetFormattedCoins());
            currentBet = 500000;
        }

        players = 0;
        bank = 0;
        bets.Clear();

        SetText();
    }

    /// <summary>
    /// Adds totalPlayers − 1 bots one second apart after a first second, so with 5 players rolling
    /// starts about 5 s after placing the bet.
    /// </summary>
    private IEnumerator StartJackpot()
    {
        textChance.text = (currentBet / bank).ToString("P2");

        float botMult = Random.Range(0.8f, 1.2f);

        sideMenu.SetPlayerText(0, currentBet.GetFormattedCoins());

        yield return new WaitForSeconds(1);

        for (int i = 0; i < totalPlayers - 1; i++)
        {
            AddPlayer(botMult, i + 1);
            yield return new WaitForSeconds(1);
        }

        // From here the round can no longer be cancelled.
        isRolling = true;

        buttonBet.text = LocalizationManager.GetTranslation("Roulette.Rolling");
        textPenalty.gameObject.SetActive(false);
        Util.SetButtonColor(Util.COLOR_BUTTON_RED, buttonBet.TextMeshPro, imgButtonBet);

        PlayerData.Instance.Stats.ChangeValue(307, 1);

        roll.Init();
        // The winner is known right after InitData, before Roll animates, so the stake is deducted
        // and the bank credited now. A win records bank minus stake; a loss records the stake.
        roll.InitData(bets, bank);

        PlayerData.Instance.ChangeCoins(-currentBet, true);

        if (roll.WinningPlayer == 0)
        {
            PlayerData.Instance.Stats.ChangeValue(308, bank - currentBet);
            PlayerData.Instance.ChangeCoins(bank, false);
        }
        else
        {
            PlayerData.Instance.Stats.ChangeValue(309, currentBet);
        }

        // Passes an int from 3 to 5, since the int range excludes 6.
        roll.Roll(Random.Range(3, 6));
    }

    public void OnPlusClicked(int count)
    {
        if (isInProgress)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        currentBet += count;

        // Caps the new bet by the balance, then by 500,000.
        if (currentBet > PlayerData.Instance.CoinsValue)
            currentBet = PlayerData.Instance.CoinsValue;

        if (currentBet > 500000)
        {
            textDesc.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), 500000.GetFormattedCoins());
            currentBet = 500000;
        }

        SetText();
    }

    public void OnClearClicked()
    {
        if (isInProgress)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

        currentBet = 0;

        SetText();
    }

    public void OnHalfClicked()
    {
        if (isInProgress)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        // Integer halving rounds down, so 7 becomes 3.
        currentBet /= 2;

        if (currentBet < 0)
            currentBet = 0;

        SetText();
    }

    public void OnMaxClicked()
    {
        if (isInProgress)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        currentBet = PlayerData.Instance.CoinsValue;

        if (currentBet > 500000)
        {
            textDesc.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), 500000.GetFormattedCoins());
            currentBet = 500000;
        }

        if (currentBet < 0)
            currentBet = 0;

        SetText();
    }

    public void Onx2Clicked()
    {
        if (isInProgress)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        currentBet *= 2;

        if (currentBet > PlayerData.Instance.CoinsValue)
            currentBet = PlayerData.Instance.CoinsValue;

        if (currentBet > 500000)
        {
            textDesc.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), 500000.GetFormattedCoins());
            currentBet = 500000;
        }

        if (currentBet < 0)
            currentBet = 0;

        SetText();
    }

    private void SetText()
    {
        textCurrentBet.text = currentBet.GetFormattedCoins();
    }

    /// <summary>
    /// A bot's bet is a base drawn from 10% to 180% of the player's stake, scaled by 70% to 130%
    /// and by the round's shared botMult (0.8 to 1.2), truncated, and at least 1. For example, a
    /// stake of 1000 with base 500, factor 1.0 and botMult 1.1 gives 550.
    /// </summary>
    private void AddPlayer(float botMult, int idx)
    {
        int baseBet = (int)Random.Range(currentBet * 0.1f, currentBet * 1.8f);

        int botBet = (int)(Random.Range(baseBet * 0.7f, baseBet * 1.3f) * botMult);

        if (botBet <= 0)
            botBet = 1;

        players++;
        bank += botBet;
        bets.Add(botBet);

        sideMenu.SetBankText(bank.GetFormattedCoins());

        sideMenu.SetPlayerText(idx, botBet.GetFormattedCoins());

        // The chance uses float division: a stake of 1000 in a bank of 2500 shows 40.00%.
        textChance.text = (currentBet / (float)bank).ToString("P2");
    }
}
