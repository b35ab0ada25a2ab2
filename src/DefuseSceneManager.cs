/*
 * Runs the defuse scene on its own Singleton base rather than BaseSceneManager. It extends the
 * base Awake, Start and Disable hooks to set up and destroy its dialog, money and chips
 * controllers, and starts the defuse game at level 1. Each frame it sends Escape to an open dialog
 * first, otherwise to the defuse controller, and then ticks both.
 */
using UnityEngine;

public class DefuseSceneManager : Singleton<DefuseSceneManager>
{
    [SerializeField] MoneyController moneyController;
    [SerializeField] CoinsController chipsController;
    [SerializeField] DefuseController defuseController;
    public DialogManager DialogManager;

    protected override bool IsDontDestroyOnLoad { get { return false; } }

    protected override void OnAwake()
    {
        base.OnAwake();
        DialogManager.OnAwake();
    }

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
        // Chips show only if gambling is already unlocked at start; this class subscribes to no
        // event that would show them later.
        if (GamesConfig.IsGamblingUnlocked())
        {
            chipsController.Init();
        }
        else
        {
            chipsController.gameObject.SetActive(false);
        }

        StartDefuse(1);
    }

    public void StartDefuse(int level)
    {
        defuseController.Init(level);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (DialogManager.IsActivated)
            {
                DialogManager.OnBackPressed();
            }
            else
            {
                defuseController.OnBackPressed();
            }
        }
        DialogManager.OnUpdate();
        defuseController.OnUpdate();
    }
}
