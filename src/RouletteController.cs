using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// The roulette wheel: 15 slots, 0 the zero, odd slots red and even slots above zero blue, laid
/// clockwise from the top in index order. Below it the last results that
/// PlayerData.rouletteHistory keeps, oldest first.
/// </summary>
public class RouletteController : MonoBehaviour
{
    private const int SLOTS = 15;
    private const float SLOT_ANGLE = 360f / SLOTS;
    // Whole turns before the wheel settles on the slot, and the time they take.
    private const int TURNS = 5;
    private const float ROLL_TIME = 5f;

    [SerializeField] private RectTransform rectWheel;
    [SerializeField] private RectTransform rectHistory;
    // Plain numbers, so plain texts: no localized key to clear them on a language change.
    [SerializeField] private TextMeshProUGUI historyPrefab;

    private TextMeshProUGUI[] textsHistory;

    public void Init()
    {
        if (textsHistory == null)
        {
            textsHistory = new TextMeshProUGUI[Singleton<PlayerData>.Instance.rouletteHistory.Length];
            for (int i = 0; i < textsHistory.Length; i++)
            {
                textsHistory[i] = Instantiate(historyPrefab, rectHistory, false);
            }
        }
        SetHistory();
    }

    /// <summary>
    /// Turns the wheel so that slot sits under the pointer at the top. When it stops, the slot
    /// joins the history and onFinished runs; never before this call returns.
    /// </summary>
    public void Roll(int slot, Action onFinished)
    {
        // Turning the wheel anticlockwise by the slot's angle brings the slot to the top.
        rectWheel.DOLocalRotate(new Vector3(0f, 0f, TURNS * 360f + slot * SLOT_ANGLE), ROLL_TIME, RotateMode.FastBeyond360)
            .SetEase(Ease.OutQuint)
            .OnComplete(() =>
            {
                int[] history = Singleton<PlayerData>.Instance.rouletteHistory;
                for (int i = 0; i < history.Length - 1; i++)
                {
                    history[i] = history[i + 1];
                }
                history[history.Length - 1] = slot;
                SetHistory();
                onFinished();
            });
    }

    private void SetHistory()
    {
        int[] history = Singleton<PlayerData>.Instance.rouletteHistory;
        for (int i = 0; i < textsHistory.Length; i++)
        {
            textsHistory[i].text = history[i].ToString();
            if (history[i] == 0)
            {
                textsHistory[i].color = Util.COLOR_BUTTON_GREEN;
            }
            else if (history[i] % 2 == 1)
            {
                textsHistory[i].color = Util.COLOR_BUTTON_RED;
            }
            else
            {
                textsHistory[i].color = Util.COLOR_BUTTON_BLUE;
            }
        }
    }
}
