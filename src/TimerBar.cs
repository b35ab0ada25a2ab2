/*
 * Shows the remaining time as lamps that turn off one by one, from the last image toward the
 * first, as solving time passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerBar : MonoBehaviour
{
    [SerializeField] private Image[] imgs;
    [SerializeField] private Sprite sprOff;
    [SerializeField] private Sprite sprOn;

    private int imgsCount;
    private float totalTime;
    private float timeSpan;
    private int cnt;

    public void Init(float totalTime)
    {
        this.totalTime = totalTime;

        cnt = 1;

        imgsCount = imgs.Length;

        timeSpan = this.totalTime / imgsCount;

        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].sprite = sprOn;
        }
    }

    public void OnUpdate(float currSolveTime)
    {
        // Each span of totalTime / count seconds turns one more lamp off. With 10 s over 5 lamps,
        // imgs[4] goes off after 2 s and imgs[3] after 4 s.
        if (currSolveTime > timeSpan * cnt)
        {
            imgs[imgsCount - cnt].sprite = sprOff;
            cnt++;
        }
    }

    public void TimeOff()
    {
        // Turns off the final lamp at timeout.
        imgs[0].sprite = sprOff;
    }
}
