// Stand-in for the Internet Reachability Verifier plug-in: at Start it reports the network as verified; a test may switch it offline.
using System.Collections.Generic;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status
    {
        NetNotAvailable,
        PendingVerification,
        Error,
        NetVerified
    }

    public delegate void StatusChangedDelegate(Status newStatus);

    public event StatusChangedDelegate statusChangedDelegate;

    private static readonly List<InternetReachabilityVerifier> started = new List<InternetReachabilityVerifier>();
    private static bool offline;

    private Status status = Status.PendingVerification;

    static InternetReachabilityVerifier()
    {
        Engine.OnReset += () =>
        {
            offline = false;
            started.Clear();
        };
    }

    // Test-only hook: every started verifier reports NetNotAvailable (true) or NetVerified (false) to its listeners.
    public static void SimulateOffline(bool isOffline)
    {
        offline = isOffline;
        foreach (InternetReachabilityVerifier verifier in started.ToArray())
            verifier.Report();
    }

    private void Start()
    {
        started.Add(this);
        Report();
    }

    private void OnDestroy()
    {
        started.Remove(this);
    }

    private void Report()
    {
        Status next = offline ? Status.NetNotAvailable : Status.NetVerified;
        if (next == status)
            return;

        status = next;
        if (statusChangedDelegate != null)
            statusChangedDelegate(status);
    }
}
