using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One case reel: a horizontal strip of RollItemUI cells filled with random drops of the case and
/// the granted reward at the stop cell. Roll slides the strip until the stop cell sits under the
/// centre marker, then raises OnRollFinished.
/// </summary>
public class CaseRollUI : MonoBehaviour
{
    /// <summary>
    /// Raised once per Roll, when the strip stops. CaseOpenDialog and CaseBattleRoll count the
    /// reels that have reported.
    /// </summary>
    public static event Action<CaseRollUI> OnRollFinished;

    // The strip is built in Awake, CELL_COUNT cells CELL_WIDTH apart. START_INDEX is the cell under
    // the marker before a roll and STOP_INDEX the cell that holds the reward.
    private const int CELL_COUNT = 40;
    private const int START_INDEX = 2;
    private const int STOP_INDEX = 35;
    private const float CELL_WIDTH = 180f;
    // Each reel starts this much later than the one above it, so stacked reels stop one by one.
    private const float REEL_DELAY = 0.15f;

    [SerializeField] private RectTransform rectContent;
    [SerializeField] private RollItemUI rollItemPrefab;

    private RollItemUI[] cells;
    private int rewardRarity;
    private int markerCell;

    private void Awake()
    {
        cells = new RollItemUI[CELL_COUNT];
        for (int i = 0; i < CELL_COUNT; i++)
        {
            cells[i] = Instantiate(rollItemPrefab, rectContent, false);
            cells[i].SetAnchoredPos(i * CELL_WIDTH);
        }
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the strip back at its start and forgets the last reward. A running roll is stopped
    /// without reporting.
    /// </summary>
    public void Init()
    {
        rectContent.DOKill();
        rectContent.anchoredPosition = new Vector2(-START_INDEX * CELL_WIDTH, rectContent.anchoredPosition.y);
        rewardRarity = 0;
    }

    public void InitData(CaseOpen caseOpen, WeaponItem reward)
    {
        // Special cases list their items openly; in other cases a rarity 6 filler is masked.
        bool showSpecial = caseOpen.IsSpecialCase();
        string[] patterns = caseOpen.GetPatternsCase();
        for (int i = 0; i < CELL_COUNT; i++)
        {
            if (i == STOP_INDEX)
            {
                cells[i].Init(reward, true);
            }
            else
            {
                WeaponTemplate wt = caseOpen.GetRandomWeapon(false);
                cells[i].Init(wt, caseOpen.GetRandomStatrak(wt.statrak), caseOpen.IsSouvenier, showSpecial, patterns);
            }
        }
        rewardRarity = reward.rarity;
    }

    public void InitData(CaseOpen caseOpen, StickerItem reward)
    {
        for (int i = 0; i < CELL_COUNT; i++)
        {
            if (i == STOP_INDEX)
            {
                cells[i].Init(reward);
            }
            else
            {
                cells[i].Init(caseOpen.GetRandomSticker());
            }
        }
        rewardRarity = reward.rarity;
    }

    public void InitData(CaseOpen caseOpen, CaseTemplate reward)
    {
        for (int i = 0; i < CELL_COUNT; i++)
        {
            if (i == STOP_INDEX)
            {
                cells[i].Init(reward);
            }
            else
            {
                cells[i].Init(caseOpen.GetRandomCaseTemp());
            }
        }
        // Cases have no rarity; RollItemUI shows them with rarity 2.
        rewardRarity = 2;
    }

    /// <summary>
    /// rollTime is the roll time in seconds (callers pass 5 or 6, the same for every reel of a roll).
    /// Only the first reel plays the open sound and the tick of each cell passing the marker, so a
    /// stack of reels does not multiply them; every reel plays its drop sound when it stops.
    /// </summary>
    public void Roll(int reelIndex, int rollTime)
    {
        bool sounds = reelIndex == 0;
        if (sounds)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundOpenCase);
        }
        markerCell = START_INDEX;
        rectContent.DOAnchorPosX(-STOP_INDEX * CELL_WIDTH, rollTime)
            .SetEase(Ease.OutQuint)
            .SetDelay(reelIndex * REEL_DELAY)
            .OnUpdate(() =>
            {
                int cell = Mathf.RoundToInt(-rectContent.anchoredPosition.x / CELL_WIDTH);
                if (cell != markerCell)
                {
                    markerCell = cell;
                    if (sounds)
                    {
                        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundScroll);
                    }
                }
            })
            .OnComplete(() =>
            {
                Singleton<AudioManager>.Instance.PlayDropSound(rewardRarity);
                if (OnRollFinished != null)
                {
                    OnRollFinished(this);
                }
            });
    }
}
