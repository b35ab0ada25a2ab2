/*
 * Runs one flappy round. Init resets the score, places the player and boxes, and pulses the tap
 * hint while the scrolling layers are stopped. The first tap starts scrolling and gravity and may
 * consume a boost that doubles coin payouts for the round. During play, OnUpdate polls the
 * player's coin flag and collision state each frame, pays for each coin and forwards taps. A
 * collision or back press moves to GameOver, which stops scrolling and opens the result dialog one
 * second later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FlappyController : MonoBehaviour
{
    public enum State
    {
        Start,
        Progress,
        GameOver,
    }

    [SerializeField] private Paralax ground;
    [SerializeField] private Paralax bg;
    [SerializeField] private Paralax clouds;
    [SerializeField] private Paralax groundExtras;
    [SerializeField] private FlappyPlayer player;
    [SerializeField] private BoxGenerator boxGenerator;
    [SerializeField] private TmProFontSetter textTap;

    private State currState;
    private float CAMERA_WIDTH;
    private float CAMERA_HEIGHT;
    private int score;
    private float moneyEarned;
    private float coinValue;
    private bool isBoost;

    private void Awake()
    {
        // Gives the visible world size: orthographic size 5 at 16:9 is 10 high and about 17.8
        // wide.
        CAMERA_HEIGHT = 2f * Camera.main.orthographicSize;
        CAMERA_WIDTH = CAMERA_HEIGHT * Camera.main.aspect;
    }

    public void Init()
    {
        currState = State.Start;

        textTap.gameObject.SetActive(true);
        textTap.rectTransform.localScale = Vector3.one;
        // The id 25 lets the first tap stop this endless pulse with DOTween.Kill(25).
        textTap.rectTransform.DOScale(1.3f, 1.0f).SetLoops(-1, LoopType.Yoyo).SetId(25);

        score = 0;
        moneyEarned = 0;

        bg.Init(1.0f, -CAMERA_WIDTH / 2);
        clouds.Init(1.3f, -CAMERA_WIDTH / 2);
        ground.Init(3.3f, -CAMERA_WIDTH / 2);
        groundExtras.Init(2.8f, -CAMERA_WIDTH / 2);

        player.Init(new Vector3(-CAMERA_WIDTH / 4, 0));
        // Boxes start a quarter width right of centre, 4 apart, move 3.3 units per second, and
        // recycle 2 units past the left edge.
        boxGenerator.Init(CAMERA_WIDTH / 4, 4, 3.3f, -CAMERA_WIDTH / 2 - 2);

        SetMove(false);
    }

    private void SetMove(bool val)
    {
        boxGenerator.SetMove(val);
        clouds.SetMove(val);
        ground.SetMove(val);
        groundExtras.SetMove(val);
        bg.SetMove(val);
    }

    public void OnBackPressed()
    {
        // Before the first tap, back leaves to the "game" scene. During GameOver it does nothing.
        if (currState == State.Start)
        {
            SceneManager.Instance.LoadSceneLoading("game");
        }
        else if (currState == State.Progress)
        {
            GameOver();
        }
    }

    public void OnUpdate()
    {
        if (currState == State.Start)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The coin value and boost are read once per round, at the first tap.
                coinValue = PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_FLAPPY_COIN).GetCurrentValue();
                if (PlayerData.Instance.Boosts.IsAvailableFlappy())
                {
                    isBoost = true;
                    PlayerData.Instance.Boosts.ChangeFlappy(-1);
                }
                else
                {
                    isBoost = false;
                }
                DOTween.Kill(25);
                textTap.gameObject.SetActive(false);
                SetMove(true);
                player.SetStart(true);
                AudioManager.Instance.PlaySoundFirstSource(AudioManager.Instance.soundChickenTap);
                PlayerData.Instance.Stats.ChangeValue(108, 1.0f);
                currState = State.Progress;
            }
        }
        else if (currState == State.Progress)
        {
            if (player.IsCollision() == false)
            {
                // The player's trigger sets the coin flag and it is cleared here, so each pickup
                // pays once.
                if (player.isCoin == true)
                {
                    player.isCoin = false;
                    score++;
                    AudioManager.Instance.PlaySound(AudioManager.Instance.soundChickenCoin);
                    PlayerData.Instance.Quests.CheckProgress(QuestTemplate.Type.FlappyCoins, 1);
                    PlayerData.Instance.ChangeMoney(isBoost == false ? coinValue : coinValue * 2.0f, PlayerData.MoneyTypeEarn.Flappy);
                    Vector2 screenpos = RectTransformUtility.WorldToScreenPoint(Camera.main, player.transform.position);
                    Vector2 pos;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(ClicksTextController.Instance.Rect, screenpos, Camera.main, out pos);
                    ClicksTextController.Instance.ShowText(
                        pos,
                        isBoost == false ? Util.GetFormattedMoney(coinValue) : Util.GetFormattedMoney(coinValue) + " x2",
                        ClicksTextController.COLOR_MONEY,
                        false
                        );
                    moneyEarned += isBoost == false ? coinValue : coinValue * 2.0f;

                    // After every sixth coin, up to score 96, the value grows by 10%, so it
                    // compounds at most 16 times.
                    if (score < 100 && score % 6 == 0)
                        coinValue = coinValue * 1.1f;
                }

                if (Input.GetMouseButtonDown(0))
                {
                    AudioManager.Instance.PlaySoundFirstSource(AudioManager.Instance.soundChickenTap);
                    player.OnTouch();
                }

                player.OnUpdate();
            }
            else
            {
                GameOver();
            }
        }
    }

    private void GameOver()
    {
        currState = State.GameOver;
        AudioManager.Instance.PlaySound(AudioManager.Instance.soundChickenDead);
        SetMove(false);
        StartCoroutine(ShowDialog());
    }

    private IEnumerator ShowDialog()
    {
        yield return new WaitForSeconds(1.0f);

        // Stat 107 only rises, so it keeps the best score.
        if (PlayerData.Instance.Stats.GetStat(107).Value < score)
            PlayerData.Instance.Stats.SetValue(107, score);

        FlappySceneManager.Instance.DialogManager.ShowFlappyResult(score, moneyEarned);
    }
}
