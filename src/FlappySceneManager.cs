using UnityEngine;

/// <summary>
/// Scene-local singleton of the "flappy" scene; returning false keeps it from surviving scene
/// loads.
/// </summary>
public class FlappySceneManager : Singleton<FlappySceneManager>
{
    [SerializeField] MoneyController moneyController;
    [SerializeField] CoinsController chipsController;
    [SerializeField] FlappyController flappyController;
    public DialogManager DialogManager;

    protected override bool IsDontDestroyOnLoad { get { return false; } }

    protected override void OnAwake()
    {
        base.OnAwake();
        DialogManager.OnAwake();
    }

    /// <summary>
    /// Base cleanup runs first, then this scene's own controllers are released.
    /// </summary>
    protected override void OnDisabled()
    {
        base.OnDisabled();
        DialogManager.Destroy();
        moneyController.Destroy();
        chipsController.Destroy();
    }

    protected override void OnStart()
    {
        base.OnStart();
        moneyController.Init();
        if (GamesConfig.IsGamblingUnlocked())
        {
            chipsController.Init();
        }
        else
        {
            chipsController.gameObject.SetActive(false);
        }

        InitGame();
    }

    /// <summary>
    /// Starts a new round; the result dialog restarts the game through it.
    /// </summary>
    public void InitGame()
    {
        flappyController.Init();
    }

    void Update()
    {
        // An open dialog takes the back key before the game does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (DialogManager.IsActivated)
            {
                DialogManager.OnBackPressed();
            }
            else
            {
                flappyController.OnBackPressed();
            }
        }
        DialogManager.OnUpdate();
        flappyController.OnUpdate();
    }
}
