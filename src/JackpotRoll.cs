using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The jackpot wheel: one segment per participant, sized by its share of the bank, and an arrow
/// that turns onto the winner's segment. Index 0 is always the player.
/// </summary>
public class JackpotRoll : MonoBehaviour
{
    /// <summary>
    /// Raised when the arrow stops. The screens settle everything at InitData and only refresh
    /// their texts here.
    /// </summary>
    public static event Action OnRollFinished;

    private const float TURN_TIME = 1f;

    // The player's segment is yellow like the player's own avatar background; bots take the other
    // colours in turn.
    private static readonly Color[] COLORS_BOTS = new Color[]
    {
        Util.COLOR_BUTTON_BLUE,
        Util.COLOR_BUTTON_RED,
        Util.COLOR_BUTTON_GREEN,
        Util.COLOR_TEXT_PURPLE,
        Util.COLOR_RANK_BLUE,
        Util.COLOR_TEXT_GREY
    };

    [SerializeField] private RectTransform rectArrow;
    [SerializeField] private RectTransform rectSegments;
    [SerializeField] private Image segmentPrefab;

    private List<Image> segments = new List<Image>();
    private int winningPlayer = -1;
    // Clockwise angle from the top at which the arrow stops, inside the winner's segment.
    private float stopAngle;

    public int WinningPlayer
    {
        get
        {
            return winningPlayer;
        }
    }

    /// <summary>
    /// Empties the wheel and points the arrow up. A running roll is stopped without reporting.
    /// </summary>
    public void Init()
    {
        rectArrow.DOKill();
        rectArrow.localEulerAngles = Vector3.zero;
        for (int i = 0; i < segments.Count; i++)
        {
            segments[i].gameObject.SetActive(false);
        }
        winningPlayer = -1;
    }

    public void InitData(List<int> bets, int bank)
    {
        List<double> weights = new List<double>();
        for (int i = 0; i < bets.Count; i++)
        {
            weights.Add(bets[i]);
        }
        InitData(weights, bank);
    }

    /// <summary>
    /// Draws the winner at once, each participant with the chance bet / bank, and lays out the
    /// segments in the same order clockwise from the top.
    /// </summary>
    public void InitData(List<double> bets, double bank)
    {
        double rand = UnityEngine.Random.Range(0f, 1f) * bank;
        double start = 0;
        winningPlayer = bets.Count - 1;
        for (int i = 0; i < bets.Count; i++)
        {
            if (rand < start + bets[i])
            {
                winningPlayer = i;
                break;
            }
            start += bets[i];
        }

        // Each segment is a radial fill of its share, turned to where the shares before it end.
        float from = 0f;
        for (int i = 0; i < bets.Count; i++)
        {
            if (segments.Count < i + 1)
            {
                segments.Add(Instantiate(segmentPrefab, rectSegments, false));
            }
            float share = (float)(bets[i] / bank);
            Image segment = segments[i];
            segment.gameObject.SetActive(true);
            segment.fillAmount = share;
            segment.color = i == 0 ? Util.COLOR_TEXT_YELLOW : COLORS_BOTS[(i - 1) % COLORS_BOTS.Length];
            segment.rectTransform.localEulerAngles = new Vector3(0f, 0f, -from * 360f);
            if (i == winningPlayer)
            {
                stopAngle = UnityEngine.Random.Range(from, from + share) * 360f;
            }
            from += share;
        }
    }

    /// <summary>
    /// Turns the arrow n whole turns plus the way to the winner's segment, slowing down at the end.
    /// </summary>
    public void Roll(int n)
    {
        rectArrow.DOLocalRotate(new Vector3(0f, 0f, -(n * 360f + stopAngle)), n * TURN_TIME, RotateMode.FastBeyond360)
            .SetEase(Ease.OutQuint)
            .OnComplete(() =>
            {
                if (OnRollFinished != null)
                {
                    OnRollFinished();
                }
            });
    }
}
