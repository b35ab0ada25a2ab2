/*
 * Keeps one instance alive across scene loads; startup adds nothing to the base behaviour.
 */
using UnityEngine;

public class AppsflyerConnector : Singleton<AppsflyerConnector>
{
    protected override bool IsDontDestroyOnLoad
    {
        get
        {
            return true;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
    }
}
