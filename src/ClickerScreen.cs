/*
 * Runs a tap-for-money screen with a second tap target that fills a progress bar toward a free
 * case. Init reads the upgrade values, the premium flag and the saved case progress. OnClickMoney
 * pays each tap from the per-tap value, the combo multiplier, a critical roll and a clicker boost,
 * and OnUpdate drops the combo once taps pause for a second. OnClickCase adds to the case progress
 * until the bar is full and then locks itself, and OnCaseBtnClicked grants a random case and
 * restarts the bar. Session earnings and tap counts build up in fields and are reported to quests
 * and analytics when the app pauses or the screen hides.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ClickerScreen : BaseScreen
{
    [SerializeField] private TmProFontSetter  textClicker;
    [SerializeField] private TmProFontSetter  textCasePerc;
    [SerializeField] private TmProFontSetter  textCaseValue;
    [SerializeField] private RectTransform    clicksCanvas;
    [SerializeField] private RectTransform    moneyImg;
    [SerializeField] private RectTransform    caseImg;
    [SerializeField] private GameObject       goBtnCase;
    [SerializeField] private TmProFontSetter  textCaseProg;
    [SerializeField] private RectTransform    rectCaseProg;
    [SerializeField] private BotActive        botActive;
    [SerializeField] private BotInactive      botInactive;
    [SerializeField] private ParticleSystem   particlesCase;
    [SerializeField] private ParticleSystem   particlesMoney;
    /// <summary>
    /// Copied from the upgrades once per Init and not refreshed while the screen stays open.
    /// </summary>
    private float             perTap;
    private float             criticalChance;
    /// <summary>
    /// Chained taps per combo step: comboMult grows by 0.1 each time chainClicks reaches a multiple
    /// of this value.
    /// </summary>
    private float             comboClicks;
    private float             maxClickerCombo;
    private float             casePerc;
    private float             comboMult;
    private float[]           caseReward;
    /// <summary>
    /// Session totals of money and taps, reported on pause, quit or hide; Init and a resume zero
    /// them.
    /// </summary>
    private float             currTapEarned;
    private int               currTapCount;
    /// <summary>
    /// realtimeSinceStartup of the last money tap; a gap of one second or more from it breaks the
    /// chain.
    /// </summary>
    private float             clickTime;
    /// <summary>
    /// 0 until the first tap after Init, then the length of the current chain; 1 means a single tap
    /// with no combo yet.
    /// </summary>
    private int          chainClicks;
    private int          currTextIdx;
    /// <summary>
    /// Case progress as a fraction from 0 to 1, saved in PlayerPrefs under KEY_CASEPROG.
    /// </summary>
    private float        currCaseProg;
    /// <summary>
    /// False while the bar is full and waiting for its claim button, which blocks OnClickCase.
    /// </summary>
    private bool         bCanCase;
    private bool                isPremiumMember;
    private const string KEY_CASEPROG = "clccasepr";

    protected override string SetTitle()
    {
        return "Clicker";
    }

    protected override void Init()
    {
        // Read once here, so a change in premium status is picked up only on the next Init.
        isPremiumMember = Singleton<PlayerData>.Instance.PremiumMember.Value;
        
        perTap = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_PERCLICK).GetCurrentValue();
        criticalChance = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_CRITICAL).GetCurrentValue();
        comboClicks = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_COMBOCLICK).GetCurrentValue();
        maxClickerCombo = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_COMBOCAP).GetCurrentValue();
        casePerc = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_CASEOPEN).GetCurrentValue();
        
        // Reward range for the claimed case, passed as is to GetRandomCase: lower bound 0, upper
        // bound the case upgrade value.
        caseReward = new float[2];
        caseReward[0] = 0;
        caseReward[1] = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_CLICKERCASE).GetCurrentValue();
        textCaseValue.text = Util.GetFormattedMoney(caseReward[0]) + " - " + Util.GetFormattedMoney(caseReward[1]);

        currTapEarned = 0;
        currTapCount = 0;
        comboMult = 1;
        SetClickerText();

        // P2 multiplies by 100, so 0.015 is shown as 1.50 percent.
        textCasePerc.text = casePerc.ToString("P2");

        chainClicks = 0;
        currTextIdx = 0;
        goBtnCase.gameObject.SetActive(false);

        currCaseProg = PlayerPrefs.GetFloat(KEY_CASEPROG, 0);

        // Progress of 0.998 or more counts as full: it is clamped to 1, the claim button shows and
        // case taps are blocked, the same rule OnClickCase applies.
        if (currCaseProg >= 0.998f)
        {
            currCaseProg = 1;
            goBtnCase.gameObject.SetActive(true);
            bCanCase = false;
        }
        else
        {
            bCanCase = true;
        }

        textCaseProg.text = currCaseProg.ToString("P2");
        // Bar width scales with progress, so 0.5 gives 150.
        rectCaseProg.sizeDelta = new Vector2(300 * currCaseProg, rectCaseProg.sizeDelta.y);
        
        botActive.Init();
        botInactive.Init();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Drops the combo once a second passes with no tap. Setting chainClicks to 1 makes this
        // test false on later frames, so the reset runs once per pause rather than on every frame.
        if (Time.realtimeSinceStartup - clickTime >= 1 && chainClicks > 1)
        {
            comboMult = 1;
            SetClickerText();
            chainClicks = 1;
        }

        botActive.OnUpdate();
    }

    public override void OnAppPause(bool pause, bool quit)
    {
        base.OnAppPause(pause, quit);
        
        // Pausing or quitting saves case progress and reports the session totals; resuming zeroes
        // the totals so the next report counts only new taps.
        if (pause || quit)
        {
            botActive.OnHide();
            PlayerPrefs.SetFloat(KEY_CASEPROG, currCaseProg);
            Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.ClickerMoney, currTapEarned);
            Singleton<SceneManager>.Instance.Analytics.LogClicker(currTapCount, currTapEarned);
        }
        else if (!pause && !quit)
        {
            currTapEarned = 0;
            currTapCount = 0;
        }
    }

    protected override void AnimateHide()
    {
        base.AnimateHide();

        // Hiding saves progress and reports the totals as a pause does, but does not zero them;
        // Init zeroes them when it runs again.
        botActive.OnHide();
        botInactive.OnHide();
        PlayerPrefs.SetFloat(KEY_CASEPROG, currCaseProg);
        Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.ClickerMoney, currTapEarned);
        Singleton<SceneManager>.Instance.Analytics.LogClicker(currTapCount, currTapEarned);
    }

    public override bool OnBackPressed()
    {
        // Back leads straight to the Games screen, and the result is false here, while the other
        // screens return true.
        BaseSceneManager<GameSceneManager>.Instance.ScreenManager.ChangeScreen(ScreenManager.ScreenType.Games);
        return false;
    }

    public void OnClickMoney()
    {
        // The running scale tween is killed and the scale reset before the new press, so quick
        // taps start from full size instead of from a shrunk scale. Two yoyo loops shrink the
        // image to 0.9 and bring it back within 0.2 s.
        DOTween.Kill(moneyImg, false);
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        moneyImg.localScale = Vector3.one;
        moneyImg.DOScale(0.9f, 0.1f).SetLoops(2, LoopType.Yoyo);

        // The first tap after Init only starts the timer and cannot raise the combo.
        if (chainClicks == 0)
        {
            clickTime = Time.realtimeSinceStartup;
            chainClicks++;
        }
        else
        {
            // Taps less than a second apart extend the chain. With comboClicks 5, chained taps 5,
            // 10 and 15 lift comboMult to 1.1, 1.2 and 1.3.
            if (Time.realtimeSinceStartup - clickTime < 1)
            {
                chainClicks++;
                if (chainClicks % comboClicks == 0)
                {
                    comboMult += 0.1f;

                    // Only non-premium players are capped: with a cap of 1.5, a step from 1.5 to
                    // 1.6 is pulled back to 1.5.
                    if (!isPremiumMember)
                    {
                        if (comboMult > maxClickerCombo)
                        {
                            comboMult = maxClickerCombo;
                        }
                    }

                    SetClickerText();
                }
            }
            else
            {
                // A gap of a second or more restarts the chain, with this tap as its first.
                comboMult = 1;
                SetClickerText();
                chainClicks = 1;
            }

            // Updated on every chained tap, so the one-second window is measured from the previous
            // tap, not from the start of the chain.
            clickTime = Time.realtimeSinceStartup;
        }

        // criticalChance is a probability from 0 to 1; a critical tap pays five times. Example:
        // perTap 2, comboMult 1.3 gives 13.
        if (Random.Range(0f, 1) <= criticalChance)
        {
            float val = perTap * comboMult * 5;
            // When a clicker boost is available, one charge is spent and the tap pays double, so
            // the example above pays 26.
            if (Singleton<PlayerData>.Instance.Boosts.IsAvailableClicker())
            {
                Singleton<PlayerData>.Instance.Boosts.ChangeClicker(-1);
                val *= 2;
            }

            particlesMoney.Emit(2);
            SetText(Util.GetFormattedMoney(val, "N4"), ClicksTextController.COLOR_CLICKER_CRITICAL, Input.mousePosition);
            Singleton<PlayerData>.Instance.ChangeMoney(val, PlayerData.MoneyTypeEarn.Clicker);

            currTapEarned += val;
            currTapCount++;
        }
        else
        {
            // Example: perTap 2 and comboMult 1.2 pay 2.4, or 4.8 when a boost charge is spent.
            float val = perTap * comboMult;

            if (Singleton<PlayerData>.Instance.Boosts.IsAvailableClicker())
            {
                Singleton<PlayerData>.Instance.Boosts.ChangeClicker(-1);
                val *= 2;
            }
            
            particlesMoney.Emit(1);
            Singleton<PlayerData>.Instance.ChangeMoney(val, PlayerData.MoneyTypeEarn.Clicker);
            currTapEarned += val;
            currTapCount++;
            SetText(Util.GetFormattedMoney(val, "N4"), ClicksTextController.COLOR_MONEY, Input.mousePosition);
        }
    }

    public void OnClickCase()
    {
        if (!bCanCase)
        {
            return;
        }
        
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        DOTween.Kill(caseImg, false);
        caseImg.localScale = Vector3.one;
        caseImg.DOScale(0.9f, 0.1f).SetLoops(2, LoopType.Yoyo);
        particlesCase.Emit(1);
        
        // Uses the same critical roll as money taps: a critical adds five times casePerc, so 0.01
        // becomes 0.05.
        if (Random.Range(0f, 1) <= criticalChance)
        {
            currCaseProg += casePerc * 5;
            SetText((casePerc * 5).ToString("P2"), ClicksTextController.COLOR_CLICKER_CRITICAL, Input.mousePosition);
        }
        else
        {
            currCaseProg += casePerc;
            SetText(casePerc.ToString("P2"), ClicksTextController.COLOR_CLICKER_CASE, Input.mousePosition);
        }
        
        // With casePerc 0.01, 100 normal taps fill the bar. The 0.998 threshold lets a sum that
        // lands just below 1 count as full, and the clamp keeps a critical from pushing the bar
        // past 1.
        if (currCaseProg >= 0.998f)
        {
            currCaseProg = 1;
            goBtnCase.gameObject.SetActive(true);
            bCanCase = false;
        }

        textCaseProg.text = currCaseProg.ToString("P2");
        // The width is tweened over 0.05 s to a value proportional to progress.
        rectCaseProg.DOSizeDelta(new Vector2(304 * currCaseProg, rectCaseProg.sizeDelta.y), 0.05f);
    }

    public void OnCaseBtnClicked()
    {
        // Claiming saves the empty bar at once instead of waiting for a pause or hide.
        bCanCase = true;
        currCaseProg = 0;
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        PlayerPrefs.SetFloat(KEY_CASEPROG, currCaseProg);
        goBtnCase.gameObject.SetActive(false);
        textCaseProg.text = currCaseProg.ToString("P2");
        rectCaseProg.sizeDelta = new Vector2(0, rectCaseProg.sizeDelta.y);
        
        Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.ClickerCases, 1);
        Singleton<PlayerData>.Instance.Stats.ChangeValue(PlayerStats.Type.ClickerCase, 1);
        
        // Asks the database for a random case bounded by the reward range, then adds one of it to
        // the inventory.
        CaseTemplate rewardCase = Singleton<DatabaseManager>.Instance.GetRandomCase(caseReward[0], caseReward[1]);
        Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(rewardCase.id, 1, true, true);
        
        Singleton<SceneManager>.Instance.Analytics.LogClickerCase(rewardCase.id);
    }

    private void SetText(string val, Color c, Vector2 position)
    {
        // Converts the screen-space tap point into the text layer's local space through
        // Camera.main, then shows the text 80 units above that point.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<ClicksTextController>.Instance.Rect, position, Camera.main, out Vector2 localPoint);
        Singleton<ClicksTextController>.Instance.ShowText(new Vector2(localPoint.x, localPoint.y + 80), val, c, true, 0f);
    }

    private void SetClickerText()
    {
        // Builds three lines: the per-tap value before criticals, the critical chance, and the
        // combo multiplier with its cap, or UNLIMITED for premium players. x2 follows the value
        // while a boost is available. Example: comboMult 1.2 with cap 1.5 gives 1.20x (1.50).
        if (Singleton<PlayerData>.Instance.Boosts.IsAvailableClicker())
        {
            if (isPremiumMember)
            {
                textClicker.text = Util.GetFormattedMoney(perTap * comboMult, "N4") + "x2\n" + criticalChance.ToString("P2") + "\n" + comboMult.ToString("F2") + "x (UNLIMITED)";
            }
            else
            {
                textClicker.text = Util.GetFormattedMoney(perTap * comboMult, "N4") + "x2\n" + criticalChance.ToString("P2") + "\n" + comboMult.ToString("F2") + "x (" + maxClickerCombo.ToString("F2") + ")";
            }
        }
        else
        {
            if (isPremiumMember)
            {
                textClicker.text = Util.GetFormattedMoney(perTap * comboMult, "N4") + "\n" + criticalChance.ToString("P2") + "\n" + comboMult.ToString("F2") + "x (UNLIMITED)";
            }
            else
            {
                textClicker.text = Util.GetFormattedMoney(perTap * comboMult, "N4") + "\n" + criticalChance.ToString("P2") + "\n" + comboMult.ToString("F2") + "x (" + maxClickerCombo.ToString("F2") + ")";
            }
        }
    }
}
