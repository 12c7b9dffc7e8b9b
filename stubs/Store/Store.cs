// Stand-in for the store's billing service (the in-app purchase of no-ads): every purchase comes
// back unpaid, as for a player who cancels. Only a test's own call (PayNext) makes one paid.
using System;

public static class Store
{
    /// <summary>When true the next purchase is paid. Only tests set it; nothing in the host does.</summary>
    public static bool PayNext { get; set; }

    public static void Purchase(string productId, Action<bool> onResult)
    {
        bool paid = PayNext;
        PayNext = false;
        UnityEngine.Engine.Log("store: " + productId + (paid ? " paid" : " not paid"));
        onResult?.Invoke(paid);
    }
}
