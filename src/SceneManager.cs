using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Kept across scenes. At launch it starts the profile, the asset bundles and the outside services,
/// then opens the "game" scene; afterwards it loads scenes and tells the rest of the code which
/// scene is active and where that scene's dialogs and screens are.
/// </summary>
public class SceneManager : Singleton<SceneManager>
{
    /// <summary>
    /// One value per scene; the names match the scene names without regard to case.
    /// </summary>
    public enum Scene
    {
        Start,
        Game,
        Casino,
        Flappy,
        Defuse,
    }

    [SerializeField] private AssetBundleLoader assetBundleLoader;

    public Analytics Analytics { get; private set; }
    public IAPurchaser IAP { get; private set; }
    public GameServices GameServices { get; private set; }

    /// <summary>
    /// Set when a load starts, so the new scene's own start code already sees its scene here.
    /// </summary>
    public Scene ActiveScene { get; private set; }

    protected override bool IsDontDestroyOnLoad
    {
        get
        {
            return true;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        ActiveScene = Scene.Start;
        Analytics = new Analytics();
        IAP = new IAPurchaser();
        GameServices = new GameServices();
    }

    protected override void OnStart()
    {
        base.OnStart();
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// The bundles and the server time load in the background. The profile loads first among the
    /// rest, because the services read it (the sign-in reports the XP). The game scene opens only
    /// once the bundles are in, since DatabaseManager's sprite getters read them.
    /// </summary>
    private IEnumerator StartGame()
    {
        assetBundleLoader.InitFromStreamingAssets();
        StartCoroutine(Singleton<ServerTime>.Instance.GetServerTime());

        Singleton<PlayerData>.Instance.Load();

        Analytics.Init();
        IAP.InitializePurchasing();
        GameServices.Init();
        Singleton<FirebaseController>.Instance.Init();
        Singleton<FacebookManager>.Instance.Init();

        while (assetBundleLoader.Result != AssetBundleLoader.ResultState.LoadingFinished)
        {
            yield return null;
        }

        yield return LoadSceneAsync("game");

        // On the first launch this shows the consent dialog, which needs the game scene's dialog
        // manager.
        Singleton<AdsManager>.Instance.InitializeOnStart();
    }

    public void LoadScene(string name)
    {
        ActiveScene = GetScene(name);
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }

    /// <summary>
    /// Loads in the background; the caller's own code (a dialog hiding, a button sound) finishes in
    /// the old scene first.
    /// </summary>
    public void LoadSceneLoading(string name)
    {
        StartCoroutine(LoadSceneAsync(name));
    }

    private IEnumerator LoadSceneAsync(string name)
    {
        yield return null;
        ActiveScene = GetScene(name);
        AsyncOperation operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);
        while (!operation.isDone)
        {
            yield return null;
        }
    }

    private static Scene GetScene(string name)
    {
        return (Scene)Enum.Parse(typeof(Scene), name, true);
    }

    /// <summary>
    /// Null in a scene without dialogs (the start scene).
    /// </summary>
    public DialogManager GetActiveSceneDialogManager()
    {
        switch (ActiveScene)
        {
            case Scene.Game:
                return BaseSceneManager<GameSceneManager>.Instance.DialogManager;
            case Scene.Casino:
                return BaseSceneManager<CasinoSceneManager>.Instance.DialogManager;
            case Scene.Flappy:
                return Singleton<FlappySceneManager>.Instance.DialogManager;
            case Scene.Defuse:
                return Singleton<DefuseSceneManager>.Instance.DialogManager;
            default:
                return null;
        }
    }

    /// <summary>
    /// Only the game and casino scenes have screens; elsewhere this is null.
    /// </summary>
    public ScreenManager GetActiveSceneScreenManager()
    {
        switch (ActiveScene)
        {
            case Scene.Game:
                return BaseSceneManager<GameSceneManager>.Instance.ScreenManager;
            case Scene.Casino:
                return BaseSceneManager<CasinoSceneManager>.Instance.ScreenManager;
            default:
                return null;
        }
    }
}
