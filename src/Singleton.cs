using UnityEngine;

/// <summary>
/// Base of the game's managers. The first instance becomes Instance in Awake and a later copy
/// destroys its whole GameObject, so only the first one ever initialises. Subclasses hook in
/// through OnAwake, OnStart, OnDisabled and OnAppPause, as BaseSceneManager does.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// True keeps the object across scene loads; false leaves it to the scene that holds it.
    /// </summary>
    protected virtual bool IsDontDestroyOnLoad
    {
        get
        {
            return false;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        _instance = GetComponent<T>();
        if (IsDontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    void OnDisable()
    {
        OnDisabled();
    }

    protected virtual void OnDisabled()
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A quit is reported as unpaused with the quit flag set, so handlers can tell the two
        // cases apart.
        OnAppPause(pauseStatus, false);
    }

    void OnApplicationQuit()
    {
        OnAppPause(false, true);
    }

    protected virtual void OnAppPause(bool pause, bool quitSatus)
    {
    }
}

/// <summary>
/// A singleton that needs no scene object: the first read of Instance creates a GameObject with
/// the component, kept across scene loads.
/// </summary>
public abstract class SelfCreateSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }
}
