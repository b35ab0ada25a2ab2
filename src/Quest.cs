/*
 * Tracks progress toward a quest's target value along with its money reward. Progress is clamped
 * at the target, and the quests menu button is flagged when the target is reached in the Game
 * scene.
 */
using System;

public class Quest {

    private QuestTemplate.Type type;
    private float reward;
    private int value;
    private float progress;

    public Quest(QuestTemplate.Type type, int value, float reward, float progress)
    {
        this.type = type;
        this.value = value;
        this.reward = reward;
        this.progress = progress;
    }

    public QuestTemplate.Type Type { get { return type; } }

    public string Reward { get { return Util.GetFormattedMoney(reward); } }
    public float RewardVal { get { return reward; } }
    public int Value { get { return value; } }
    public float Progress { get { return progress; } }

    public string GetFormattedProgress()
    {
        if (type == QuestTemplate.Type.ClickerMoney)
        {
            // Clicker money quests show two decimals on both sides, for example 12.50/100.00.
            return progress.ToString("0.00") + "/" + value.ToString("0.00");
        }

        return progress + "/" + value;
    }
    public bool IsCompleted()
    {
        // Relies on AddProgress clamping progress to value: with value 5, a progress of 4.9 floors
        // to 4 and is not complete, while 5.1 is clamped to 5 and is complete.
        return Math.Floor(progress) == value;
    }

    public void AddProgress(float val)
    {
        this.progress += val;

        // Any overshoot is discarded, and the notification fires on every add that reaches the
        // target.
        if (this.progress >= value)
        {
            this.progress = value;

            if (Singleton<SceneManager>.Instance.ActiveScene == SceneManager.Scene.Game)
            {
                BaseSceneManager<GameSceneManager>.Instance.mainMenu.SetNotification(ScreenManager.ScreenType.Quests);
            }
        }
    }
}
