/*
 * Tracks internet reachability by mapping status changes from the InternetReachabilityVerifier on
 * the same GameObject to a three-value state. Each change stores the new state and broadcasts
 * CONNECTION_STATUS, and listeners then call GetState to read it.
 */
using UnityEngine;

public class InternetReachabilityWrapper : Singleton<InternetReachabilityWrapper>
{
    public enum State
    {
        Offline,
        Online,
        Connecting
    }

    private InternetReachabilityVerifier internetReachabilityVerifier;

    private State currState;

    protected override bool IsDontDestroyOnLoad
    {
        // Make persistent between scene loads
        get { return true; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // Stays Connecting until the verifier reports its first status.
        currState = State.Connecting;
        // Needs an InternetReachabilityVerifier component on the same GameObject.
        internetReachabilityVerifier = GetComponent<InternetReachabilityVerifier>();

        internetReachabilityVerifier.statusChangedDelegate += netStatusChanged;
    }

    private void netStatusChanged(InternetReachabilityVerifier.Status newStatus)
    {
        switch (newStatus)
        {
            case InternetReachabilityVerifier.Status.NetNotAvailable:
            case InternetReachabilityVerifier.Status.Error:
                currState = State.Offline;
                break;
            case InternetReachabilityVerifier.Status.NetVerified:
                currState = State.Online;
                break;
            // Any other verifier status counts as still connecting.
            default:
                currState = State.Connecting;
                break;
        }

        // The broadcast carries no state, so listeners must call GetState.
        EventManager.Broadcast(EVENT.CONNECTION_STATUS);
    }

    public State GetState()
    {
        return currState;
    }
}
