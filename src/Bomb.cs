/*
 * Runs one bomb-code round. Init masks the target string with asterisks and arms the timer bar,
 * StartSolve unlocks the buttons, and the owner calls OnUpdate every frame to advance the clock.
 * Each key press must match the next hidden character: a match reveals it, while a miss or running
 * out of time ends the round as a failure. The callback fires once per round with the result,
 * because StopSolve clears inProgress and OnUpdate and OnKeyClicked then do nothing.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Bomb : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TimerBar timerBar;
    [SerializeField] private Button[] buttons;

    private float timeToSolve;
    private System.Action<bool> callback;
    private bool inProgress;
    private float currTime;
    private int solveIdx;
    private char[] targetText;
    private char[] displayText;
    private string displayString;

    /// <summary>
    /// The buttons stay disabled after Init, so no key counts until StartSolve. A code of "4821"
    /// shows as "****".
    /// </summary>
    public void Init(float time, string targetText, System.Action<bool> callback)
    {
        this.targetText = targetText.ToCharArray();
        this.callback = callback;
        timeToSolve = time;
        timerBar.Init(timeToSolve);
        inProgress = false;
        EnableButtons(false);
        currTime = 0.0f;
        solveIdx = 0;

        displayText = new char[targetText.Length];
        for (int i = 0; i < displayText.Length; i++)
        {
            displayText[i] = '*';
        }
        displayString = new string(displayText);
        textTitle.text = displayString;
    }

    private void EnableButtons(bool enable)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = enable;
        }
    }

    public void StartSolve()
    {
        inProgress = true;
        EnableButtons(true);
    }

    private void StopSolve(bool success)
    {
        inProgress = false;
        EnableButtons(false);

        if (success == true)
        {
            // Six yoyo loops fade the title to half alpha and back three times.
            textTitle.DOFade(0.5f, 0.1f).SetLoops(6, LoopType.Yoyo);
        }
    }

    public void OnUpdate()
    {
        if (inProgress == true)
        {
            currTime += Time.deltaTime;
            timerBar.OnUpdate(currTime);

            // The test is strictly greater, so with 10 seconds allowed a frame landing exactly on
            // 10.0 still counts as in time.
            if (currTime > timeToSolve)
            {
                timerBar.TimeOff();
                StopSolve(false);
                callback(false);
            }
        }
    }

    public float GetSolvedTime()
    {
        return currTime;
    }

    public void OnKeyClicked(string key)
    {
        if (inProgress == true)
        {
            // Only the first character of key is compared, and only against the next unrevealed
            // position.
            if (key[0].Equals(targetText[solveIdx]))
            {
                displayText[solveIdx] = targetText[solveIdx];
                displayString = new string(displayText);
                textTitle.text = displayString;

                solveIdx++;

                if (solveIdx >= targetText.Length)
                {
                    StopSolve(true);
                    callback(true);
                }
            }
            else
            {
                StopSolve(false);
                callback(false);
            }
        }
    }
}
