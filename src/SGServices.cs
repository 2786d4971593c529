using UnityEngine;

/// <summary>
/// Device service checks.
/// </summary>
public static class SGServices
{
    public static bool IsNetworkConnectionUp()
    {
        return (Application.internetReachability != NetworkReachability.NotReachable);
    }
}
