// Stand-in for the Internet Reachability Verifier plugin: settles on NetVerified or Offline from the host's network switch, never calling out.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status
    {
        Offline,
        PendingVerification,
        Error,
        Mismatch,
        NetVerified,
    }

    public enum CaptivePortalDetectionMethod
    {
        DefaultByPlatform,
        Google204,
        GoogleBlank,
        MicrosoftNCSI,
        Apple,
        Custom,
    }

    public delegate void StatusChangedDelegate(Status newStatus);

    public static bool NetworkAvailable = true;

    public StatusChangedDelegate statusChangedDelegate;
    public CaptivePortalDetectionMethod captivePortalDetectionMethod;

    private Status mStatus = Status.Offline;
    private bool mSettled;
    private bool mSettledOnline;

    static InternetReachabilityVerifier()
    {
        Engine.Resetting += () => NetworkAvailable = true;
    }

    public Status status
    {
        get { return mStatus; }
        set
        {
            if (mStatus == value)
            {
                return;
            }
            mStatus = value;
            if (statusChangedDelegate != null)
            {
                statusChangedDelegate(value);
            }
        }
    }

    private void Update()
    {
        if (status == Status.PendingVerification)
        {
            bool online = NetworkAvailable;
            mSettled = true;
            mSettledOnline = online;
            status = online ? Status.NetVerified : Status.Offline;
        }
        else if (!mSettled || mSettledOnline != NetworkAvailable)
        {
            status = Status.PendingVerification;
        }
    }
}
