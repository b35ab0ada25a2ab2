/*
 * Runs a crash betting round drawn on a line graph. While idle the player sets a bet and an auto
 * cash-out multiplier, and the big button starts a round. The Crash coroutine then raises the
 * multiplier each step until it reaches a crash point drawn at the start. gameState decides what
 * each press does: Idle allows bet edits, Progress allows a manual cash-out, Skip follows a payout
 * and lets the button jump to the end, and GameOver waits for one more press to return to Idle.
 * The stake leaves the balance when the round starts, and winnings are credited on cash-out,
 * either from the button or from AutoCashout inside the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CrashScreen : BaseScreen
{
    [SerializeField] private WMG_Axis_Graph graph;

    /// <summary>
    /// The one series created on the first unlocked init; Crash appends (time, multiplier) points
    /// to it and OnDestroy unsubscribes from it.
    /// </summary>
    WMG_Series series;

    [SerializeField] private TmProFontSetter textAutoCashout;
    [SerializeField] private TmProFontSetter textBetValue;
    [SerializeField] private TmProFontSetter textBigButton;
    [SerializeField] private Image imgBigButton;
    [SerializeField] private TmProFontSetter textInfo;
    [SerializeField] private TmProFontSetter textCrash;
    [SerializeField] private GameObject goGame;
    [SerializeField] private TmProFontSetter textLocked;

    public enum GameState
    {
        Idle,
        Progress,
        Skip,
        GameOver
    }

    /// <summary>
    /// Static, so the state belongs to the class rather than to one screen instance; every handler
    /// reads it before acting.
    /// </summary>
    public static GameState gameState;

    List<Vector2> pointValues;

    /// <summary>
    /// Multiplier at which the coroutine pays out by itself; the cash-out buttons keep it at 1.1 or
    /// higher, and init sets it to 2 while it is below 1.1.
    /// </summary>
    private float autoCashout;

    /// <summary>
    /// Stake in coins, kept between rounds and clamped by the edit handlers and ResetBets to at
    /// most MAX_BET.
    /// </summary>
    private int betValue;

    /// <summary>
    /// Multiplier at which the current round ends, drawn when the round starts; 1 while idle.
    /// </summary>
    private float crashValue;

    /// <summary>
    /// Set once the round has paid out, so neither the button nor the coroutine pays twice and the
    /// coroutine stops rewriting the button text.
    /// </summary>
    private bool wasCashout;

    private const int MAX_BET = 500000;
    
    /// <summary>
    /// One cached wait reused for every coroutine step; each step lasts at least 0.01 s and longer
    /// on slow frames.
    /// </summary>
    WaitForSeconds waitSeconds = new WaitForSeconds(0.01f);

    /// <summary>
    /// Multiplier shown and paid at the moment; it starts at 1 each round and grows in Crash.
    /// </summary>
    [HideInInspector] public float currentCrashVal;

    protected override string SetTitle()
    {
        return "Crash";
    }

    /// <summary>
    /// Every init resets the state to Idle, then either shows the game or hides it behind a locked
    /// message naming the unlock rank.
    /// </summary>
    protected override void Init()
    {
        gameState = GameState.Idle;

        if (GamesConfig.GetFeature(GameFeature.Type.Crash).IsUnlocked())
        {
            if (!goGame.activeSelf)
                goGame.SetActive(true);
            
            textLocked.gameObject.SetActive(false);
            
            InitUnlocked();
        }
        else
        {
            if (goGame.activeSelf)
                goGame.SetActive(false);
            
            textLocked.gameObject.SetActive(true);
            // The rank name is looked up by appending the feature's unlock level to the key
            // prefix.
            textLocked.text = string.Format(LocalizationManager.GetTranslation("Crash.Locked"), LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.Crash).unlockLevel));
        } 
    }

    /// <summary>
    /// Guards the one-time graph setup, so repeated inits add no second series and no second
    /// OnChange handler.
    /// </summary>
    private bool graphInited = false;

    private void InitUnlocked()
    {
        textInfo.text = LocalizationManager.GetTranslation("Jackpot.PlaceBetMsg");

        // The field starts at 0, so the first init sets 2; later inits keep the player's value,
        // which is at least 1.1.
        if (autoCashout < 1.1f)
        {
            autoCashout = 2;
            textAutoCashout.text = autoCashout.ToString("N2") + "x";
        }

        textCrash.text = 1.ToString("N2") + "x";

        crashValue = 1;

        betValue = 0;
        textBetValue.text = betValue.GetFormattedCoins();

        // ResetBets trims a bet kept from an earlier round to MAX_BET and the current balance.
        ResetBigButton();
        ResetBets();
        
        if (!graphInited)
        {
            series = graph.addSeries();

            // Fixed axis bounds with auto grow and shrink off; from its first step the coroutine
            // sets both maxima itself, with x at least 5 and y at least 2.5.
            graph.xAxis.AxisMinValue = 0;
            graph.xAxis.AxisMaxValue = 20;
            graph.yAxis.AxisMinValue = 1;
            graph.yAxis.AxisMaxValue = 2.5f;

            series.hidePoints = true;

            graph.xAxis.MaxAutoShrink = false;
            graph.xAxis.MaxAutoGrow = false;
            graph.xAxis.MinAutoShrink = false;
            graph.xAxis.MinAutoGrow = false;

            graph.yAxis.MaxAutoShrink = false;
            graph.yAxis.MaxAutoGrow = false;
            graph.yAxis.MinAutoShrink = false;
            graph.yAxis.MinAutoGrow = false;

            // Each change in point count runs OnPointsChanged, which animates the newest segment.
            series.pointValuesCountC.OnChange += OnPointsChanged;

            graphInited = true;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // series is null if the unlocked init never ran, in which case there is nothing to
        // unsubscribe.
        if (series != null)
        {
            series.pointValuesCountC.OnChange -= OnPointsChanged;
        }
    }

    /// <summary>
    /// Animates the newest segment growing in. The pivot is set to top, the scale is flattened to
    /// (1, 0, 0) and then scaled to one over 0.2 s × (point count − 1). That matches the gap
    /// between the last two samples in Crash: the third point comes 0.4 s after the second, and its
    /// segment animates for 0.4 s.
    /// </summary>
    void OnPointsChanged()
    {
        if (series.getLines().Count > 0)
        {
            graph.changeAllLinePivots(WMG_Text_Functions.WMGpivotTypes.Top);

            series.getLines()[series.getLines().Count - 1].transform.localScale = new Vector3(1, 0);

            WMG_Anim.animScale(series.getLines()[series.getLines().Count - 1], (series.pointValues.Count - 1) * 0.2f, Ease.Linear, Vector3.one, 0);
        }
    }

    /// <summary>
    /// Returns true only when idle. In Skip or GameOver a back press acts as a button press to
    /// advance the round; during Progress it is refused.
    /// </summary>
    public override bool OnBackPressed()
    {
        if (gameState == GameState.Skip || gameState == GameState.GameOver)
        {
            OnBigButtonClicked();
            return false;
        }
        else
        {
            return gameState == GameState.Idle;
        }
    }

    /// <summary>
    /// Adds a signed step to the auto cash-out while idle, with a floor of 1.1; for example 1.2
    /// plus −0.5 gives 0.7, which is raised to 1.1.
    /// </summary>
    public void OnCashoutBtnClicked(float value)
    {
        if (gameState != GameState.Idle)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        autoCashout += value;

        if (autoCashout < 1.1f)
            autoCashout = 1.1f;

        textAutoCashout.text = autoCashout.ToString("N2") + "x";
    }

    /// <summary>
    /// Adds a signed amount while idle, then clamps to 0, to the balance, and to MAX_BET, showing
    /// the max-bet message only on the last cap; with 300,000 coins, 250,000 + 100,000 becomes
    /// 300,000.
    /// </summary>
    public void OnBetBtnClicked(int value)
    {
        if (gameState != GameState.Idle)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        betValue += value;

        if (betValue < 0)
            betValue = 0;

        if (betValue > PlayerData.Instance.CoinsValue)
            betValue = PlayerData.Instance.CoinsValue;

        if (betValue > MAX_BET)
        {
            textInfo.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), MAX_BET.GetFormattedCoins());
            betValue = MAX_BET;
        }

        textBetValue.text = betValue.GetFormattedCoins();
    }

    public void OnHalfClicked()
    {
        if (gameState != GameState.Idle)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        // Integer halving rounds down, so 7 becomes 3 and 1 becomes 0.
        betValue /= 2;

        if (betValue < 0)
            betValue = 0;

        if (betValue > MAX_BET)
        {
            textInfo.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), MAX_BET.GetFormattedCoins());
            betValue = MAX_BET;
        }

        textBetValue.text = betValue.GetFormattedCoins();
    }

    public void OnX2Clicked()
    {
        if (gameState != GameState.Idle)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        // Doubling is capped first by the balance, then by MAX_BET.
        betValue *= 2;

        if (betValue > PlayerData.Instance.CoinsValue)
            betValue = PlayerData.Instance.CoinsValue;

        if (betValue > MAX_BET)
        {
            textInfo.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), MAX_BET.GetFormattedCoins());
            betValue = MAX_BET;
        }

        textBetValue.text = betValue.GetFormattedCoins();
    }

    public void OnClearClicked()
    {
        if (gameState != GameState.Idle)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        betValue = 0;
        textBetValue.text = betValue.GetFormattedCoins();
    }

    public void OnMaxClicked()
    {
        if (gameState != GameState.Idle)
            return;

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        // Sets the bet to the whole balance, capped at MAX_BET.
        betValue = PlayerData.Instance.CoinsValue;

        if (betValue > MAX_BET)
        {
            textInfo.text = string.Format(LocalizationManager.GetTranslation("Roulette.MaxBet"), MAX_BET.GetFormattedCoins());
            betValue = MAX_BET;
        }

        textBetValue.text = betValue.GetFormattedCoins();
    }

    /// <summary>
    /// One button whose action follows gameState: Idle starts a round, Progress cashes out by hand,
    /// Skip jumps to the crash result, and GameOver returns to Idle.
    /// </summary>
    public void OnBigButtonClicked()
    {
        if (gameState == GameState.Idle)
        {
            if (betValue > 0)
            {
                // The crash point is 1 plus a base in [0.1, 1.8] raised to a power in [0, 10].
                // Base 0.5 with power 3 gives 1.125, base 1.5 with power 2 gives 3.25, and the
                // largest is about 1.8^10 + 1 ≈ 358. Any base under 1 gives a crash point under 2.
                crashValue = Mathf.Pow(Random.Range(0.1f, 1.8f), Random.Range(0f, 10f)) + 1;
                currentCrashVal = 1;

                Util.SetButtonColor(Util.COLOR_BUTTON_RED, textBigButton.TextMeshPro, imgBigButton);
                wasCashout = false;
                textInfo.text = LocalizationManager.GetTranslation("Crash.Inprogress");

                // The stake leaves the balance here at the start, so a later loss only records
                // stats.
                PlayerData.Instance.ChangeCoins(-betValue, true);

                PlayerData.Instance.Stats.ChangeValue(314, 1);

                AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);

                gameState = GameState.Progress;

                // Started by name so the Skip branch can stop it by the same name.
                StartCoroutine("Crash");
            }
            else
            {
                AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuNegative);
                textInfo.text = LocalizationManager.GetTranslation("Roulette.BetChip");
            }
        }
        else if (gameState == GameState.Progress)
        {
            // A manual cash-out needs three things: the multiplier below the auto cash-out (above
            // it the coroutine pays), no earlier payout, and at least 1.01, which takes ten steps
            // from 1.
            if (currentCrashVal < autoCashout && !wasCashout && currentCrashVal >= 1.01f)
            {
                wasCashout = true;

                // The payout rounds the multiplier to two decimals as a decimal, then truncates to
                // int. A bet of 1000 at 1.4567 rounds to 1.46 and pays 1460, and stat 317 gets
                // 460.
                decimal roundedMult = Convert.ToDecimal(currentCrashVal);
                roundedMult = Math.Round(roundedMult, 2);

                PlayerData.Instance.ChangeCoins((int)(betValue * roundedMult), true);

                PlayerData.Instance.Stats.ChangeValue(315, 1);

                PlayerData.Instance.Stats.ChangeValue(317, (float)(betValue * roundedMult) - betValue);

                SceneManager.Instance.Analytics.LogCasino("Crash", true, (int)(betValue * roundedMult));

                string msg = ((int)(betValue * roundedMult)).GetFormattedCoins() + " @" + currentCrashVal.ToString("N2") + "x";
                textInfo.text = string.Format(LocalizationManager.GetTranslation("Jackpot.Win"), msg);
                textBigButton.text = LocalizationManager.GetTranslation("Crash.Win");

                Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textBigButton.TextMeshPro, imgBigButton);

                // In Skip the coroutine keeps drawing toward the crash while the button offers to
                // jump ahead.
                gameState = GameState.Skip;
            }
        }
        else if (gameState == GameState.Skip)
        {
            // Shows the crash point the round would have reached and stops the coroutine, so its
            // end-of-round work never runs. This branch is only reached after a payout.
            string msg = crashValue.ToString("N2") + "x";
            textCrash.text = string.Format(LocalizationManager.GetTranslation("Crash.Crashed"), msg);

            ResetBets();

            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textBigButton.TextMeshPro, imgBigButton);
            textBigButton.text = LocalizationManager.GetTranslation("Roulette.Win");

            gameState = GameState.GameOver;

            StopCoroutine("Crash");
        }
        else if (gameState == GameState.GameOver)
        {
            // Back to Idle: the kept bet is retrimmed and the graph points are cleared for the
            // next round.
            ResetBigButton();
            ResetBets();

            textInfo.text = LocalizationManager.GetTranslation("Jackpot.PlaceBetMsg");
            textCrash.text = 1.ToString("N2") + "x";

            crashValue = 1;

            gameState = GameState.Idle;

            series.pointValues.Clear();
        }
    }

    public void OnBuyChipsClicked()
    {
        if (gameState != GameState.Idle)
            return;

        SceneManager.Instance.GetActiveSceneDialogManager().ShowBuyChipsDialog();
    }

    /// <summary>
    /// Runs one round. Each step checks for an auto cash-out, updates the button and multiplier
    /// text, raises the multiplier, samples a graph point and stretches the axes. Once the
    /// multiplier reaches crashValue it settles the result and sets GameOver.
    /// </summary>
    private IEnumerator Crash()
    {
        float ticks = 0;
        float totalTicks = 0;

        // mult grows by 0.001 before each use, so step n adds 0.01 × (0.1 + 0.001n). The first
        // step adds about 0.00101 and the hundredth 0.002, so the rise speeds up.
        float mult = 0.1f;

        series.pointValues.Add(new Vector2(ticks, currentCrashVal));

        while (currentCrashVal < crashValue)
        {
            if (!wasCashout)
            {
                // AutoCashout sets wasCashout, so later steps skip this whole block.
                if (currentCrashVal >= autoCashout)
                {
                    AutoCashout();
                }
                else if (currentCrashVal >= 1.01f)
                {
                    textBigButton.text = string.Format(LocalizationManager.GetTranslation("Crash.Cashout"), ((int)(betValue * currentCrashVal)).GetFormattedCoins()
                    );
                }
                else
                {
                    textBigButton.text = LocalizationManager.GetTranslation("Crash.Wait");
                }
            }

            textCrash.text = currentCrashVal.ToString("N2") + "x";

            mult += 0.001f;

            currentCrashVal += 0.01f * mult;

            ticks += Time.deltaTime;
            totalTicks += Time.deltaTime;

            // The gap before each new point grows: the k-th gap is 0.2 × k seconds of frame time
            // (0.2, 0.4, 0.6 …), and subtracting keeps the leftover time.
            if (ticks >= series.pointValues.Count * 0.2f)
            {
                ticks -= series.pointValues.Count * 0.2f;

                series.pointValues.Add(new Vector2(totalTicks, currentCrashVal));
            }

            // The y axis stays at 2.5 until the multiplier passes it, and the x axis at 5 until 5
            // s have passed; after that each follows the current value, keeping the line on
            // screen.
            if (currentCrashVal < 2.5f)
            {
                graph.yAxis.AxisMaxValue = 2.5f;
            }
            else
            {
                graph.yAxis.AxisMaxValue = currentCrashVal;
            }

            if (totalTicks < 5)
            {
                graph.xAxis.AxisMaxValue = 5;
            }
            else
            {
                graph.xAxis.AxisMaxValue = totalTicks;
            }

            yield return waitSeconds;
        }

        // One step can jump from under the auto cash-out past the crash point; the multiplier still
        // passed the auto cash-out before the crash, so it pays as above.
        if (!wasCashout && crashValue >= autoCashout)
        {
            AutoCashout();
        }

        // The last step can overshoot, so the shown value is pinned to the exact crash point.
        currentCrashVal = crashValue;

        string msg = currentCrashVal.ToString("N2");

        textCrash.text = string.Format(LocalizationManager.GetTranslation("Crash.Crashed"), msg);

        // A round that never paid out is a loss; the stake was taken at the start, so only stats,
        // analytics and the button change.
        if (!wasCashout && currentCrashVal < autoCashout)
        {
            textInfo.text = string.Format(LocalizationManager.GetTranslation("Jackpot.Lost"), betValue.GetFormattedCoins());

            PlayerData.Instance.Stats.ChangeValue(316, 1);
            PlayerData.Instance.Stats.ChangeValue(317, -betValue);

            SceneManager.Instance.Analytics.LogCasino("Crash", false, betValue);

            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textBigButton.TextMeshPro, imgBigButton);
            textBigButton.text = LocalizationManager.GetTranslation("Roulette.Lost");
        }
        else
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textBigButton.TextMeshPro, imgBigButton);
            textBigButton.text = LocalizationManager.GetTranslation("Roulette.Win");
        }

        gameState = GameState.GameOver;

        // Trims the kept bet against the new balance for the next round.
        ResetBets();
    }

    /// <summary>
    /// Pays at exactly the auto cash-out multiplier, so a bet of 100 with auto cash-out 2 pays 200
    /// and adds 100 to stat 317. The message is built from the current multiplier rounded to two
    /// decimals, and the state ends in Skip as after a manual cash-out.
    /// </summary>
    private void AutoCashout()
    {
        wasCashout = true;

        PlayerData.Instance.ChangeCoins((int)(betValue * autoCashout), true);

        PlayerData.Instance.Stats.ChangeValue(315, 1);

        PlayerData.Instance.Stats.ChangeValue(317, betValue * autoCashout - betValue);

        SceneManager.Instance.Analytics.LogCasino("Crash", true, (int)(betValue * autoCashout));

        decimal roundedMult = Convert.ToDecimal(currentCrashVal);
        roundedMult = Math.Round(roundedMult, 2);

        string winMsg = ((int)(betValue * roundedMult)).GetFormattedCoins() + " @" + currentCrashVal.ToString("N2") + "x";

        textInfo.text = string.Format(LocalizationManager.GetTranslation("Jackpot.Win"), winMsg);
        textBigButton.text = LocalizationManager.GetTranslation("Crash.Win");

        Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textBigButton.TextMeshPro, imgBigButton);

        gameState = GameState.Skip;
    }

    private void ResetBigButton()
    {
        Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textBigButton.TextMeshPro, imgBigButton);
        textBigButton.text = LocalizationManager.GetTranslation("Jackpot.PlaceBet");
    }

    /// <summary>
    /// Clamps in this order: MAX_BET, then the balance, then 0, so a negative balance still leaves
    /// a bet of 0.
    /// </summary>
    private void ResetBets()
    {
        if (betValue > MAX_BET)
            betValue = MAX_BET;

        if (betValue > PlayerData.Instance.CoinsValue)
            betValue = PlayerData.Instance.CoinsValue;

        if (betValue < 0)
            betValue = 0;

        textBetValue.text = betValue.GetFormattedCoins();
    }
}
