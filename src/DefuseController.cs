/*
 * Drives one bomb-defuse level as a state machine. Init builds a random digit code and durations
 * from the level; OnUpdate waits one second, then shows the paper with the code, and the paper's
 * hide callback starts the bomb. The bomb's result callback scores the level, updates stats and
 * quests, and opens the result dialog. Pressing back skips scoring and shows a failed result.
 * totalPoints carries across levels and is reset only when level 1 starts.
 */
using UnityEngine;

public class DefuseController : MonoBehaviour
{
    public enum State
    {
        BeforeStart,
        Paper,
        Solving,
        Completed
    }

    [SerializeField] private Bomb bomb;
    [SerializeField] private Paper paper;
    [SerializeField] private TmProFontSetter textLevel;

    private float beforeStartDelay = 1.0f;
    private float actBeforeStartDelay;
    private string targetText;
    private float paperDuration;
    private float bombDuration;
    /// <summary>
    /// Set by a back press. Later paper and bomb callbacks then return early, so no second result
    /// dialog opens.
    /// </summary>
    private bool isBackPressed;
    private float totalPoints;
    private State state;
    private int level;

    public void Init(int level)
    {
        this.level = level;
        textLevel.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Defuse.Level"), level.ToString());

        if (level == 1)
        {
            totalPoints = 0;
        }

        state = State.BeforeStart;
        actBeforeStartDelay = 0.0f;
        GenerateData();
        paper.Init(targetText, paperDuration);
        bomb.Init(bombDuration, targetText, OnBombFinished);

        isBackPressed = false;
    }

    public void OnBackPressed()
    {
        isBackPressed = true;
        state = State.Completed;
        DefuseSceneManager.Instance.DialogManager.ShowGameResult(false, level, targetText, bomb.GetSolvedTime(), 0, totalPoints, totalPoints / PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_DEFUSE_MONEY).GetCurrentValue());
    }

    public void OnUpdate()
    {
        if (isBackPressed == true)
            return;

        if (state == State.BeforeStart)
        {
            actBeforeStartDelay += Time.deltaTime;
            if (actBeforeStartDelay > beforeStartDelay)
            {
                actBeforeStartDelay = 0.0f;
                paper.Show(OnPaperHide);
                state = State.Paper;
            }
        }
        else if (state == State.Solving)
        {
            bomb.OnUpdate();
        }
    }

    private void GenerateData()
    {
        // Level 4 shows the paper for 1.8 s. From level 17 it stays at the 0.5 s floor.
        paperDuration = 2.2f - (level / 10.0f);
        if (paperDuration < 0.5f)
            paperDuration = 0.5f;

        // Level 3 with a zero time upgrade gives 9.5 s. The code length is level/3+4 by integer
        // division: 4 digits at levels 1–2 and 5 at levels 3–5.
        bombDuration = 10.5f - (level / 3.0f) + PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_DEFUSE_TIME).GetCurrentValue();

        targetText = RandomDigits(level / 3 + 4);
    }

    public string RandomDigits(int length)
    {
        string digits = string.Empty;

        for (int i = 0; i < length; i++)
        {
            digits += UnityEngine.Random.Range(0, 10).ToString();
        }

        return digits;
    }

    private void OnPaperHide()
    {
        if (isBackPressed == true)
            return;

        state = State.Solving;
        bomb.StartSolve();
    }

    private void OnBombFinished(bool success)
    {
        if (isBackPressed == true)
            return;

        state = State.Completed;

        float points;
        if (success == true)
        {
            // Time left per digit times 100, plus 150 per level past the first. Level 3 with 9.5
            // s, solved in 4.5 s, gives 100 + 300 = 400.
            points = 100 * ((bombDuration - bomb.GetSolvedTime()) / (level / 3 + 4)) + 150 * (level - 1);
        }
        else
        {
            points = 0;
        }

        totalPoints += points;

        PlayerData.Instance.Stats.ChangeValue(110, 1);

        // Stat 111 is only ever raised, so it keeps the highest level reached.
        if (PlayerData.Instance.Stats.GetStat(111).Value < level)
            PlayerData.Instance.Stats.SetValue(111, level);

        PlayerData.Instance.Quests.CheckProgress(QuestTemplate.Type.DefuseBombs, 1);

        if (level == 5)
            PlayerData.Instance.Quests.CheckProgress(QuestTemplate.Type.DefuseBombLevel5, 1);

        DefuseSceneManager.Instance.DialogManager.ShowGameResult(success, level, targetText, bomb.GetSolvedTime(), points, totalPoints, totalPoints / PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_DEFUSE_MONEY).GetCurrentValue());
    }
}
