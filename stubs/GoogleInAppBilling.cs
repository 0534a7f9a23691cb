// Stand-in for the Google in-app billing plugin: answers come a frame later and nothing is ever paid.
using System;
using UnityEngine;
using L = GoogleInAppBillingListener;

public static class GoogleInAppBillingListener
{
    public class GooglePurchasedData
    {
        public string sku = string.Empty, purchaseState = string.Empty, orderID = string.Empty;
        public string packageName = string.Empty, purchaseTime = string.Empty, developerPayLoad = string.Empty;
    }

    public class GoogleAvailableProduct
    {
        public string sku, price;
    }

    public static Action<GooglePurchasedData> googleOnPurchasedSuccessEvent;
    public static Action<bool, int> googleOnPurchasedFailedEvent;
    public static Action<GoogleAvailableProduct> onGoogleQueryingForItemsAvailableForPurchaseSuccessEvent;
    public static Action<int> onGoogleQueryingForItemsAvailableForPurchaseFailedEvent;
    public static Action<GooglePurchasedData> onQueryingForPurchasedItemsSuccessEvent;
    public static Action<int> onQueryingForPurchasedItemsFailedEvent;
}

public static class GoogleInAppBillingBinding
{
    const int Unavailable = 3;
    static bool bound;

    public static void init() { }
    public static void bindService() { bound = true; }
    public static void unbindService() { bound = false; }

    /// <summary>
    /// Answers from a fixed price, and only for the sku "unlock"; the real plugin asks Google Play
    /// about every sku.
    /// </summary>
    public static void queryingForItemsAvailableForPurchase(string[] skus)
    {
        bool ok = bound;
        Engine.Defer(() =>
        {
            if (!ok)
                L.onGoogleQueryingForItemsAvailableForPurchaseFailedEvent?.Invoke(Unavailable);
            else
                foreach (string sku in skus)
                    if (sku == "unlock")
                        L.onGoogleQueryingForItemsAvailableForPurchaseSuccessEvent?.Invoke(
                            new L.GoogleAvailableProduct { sku = sku, price = "$2.99" });
        });
    }

    public static void purchaseItem(string name, string sku)
    {
        // Always reports a failed purchase with code 3 on the next frame; the real plugin opens
        // Google Play's purchase dialog.
        Engine.Defer(() => L.googleOnPurchasedFailedEvent?.Invoke(true, Unavailable));
    }

    public static void queryingForPurchasedItems()
    {
        bool ok = bound;
        Engine.Defer(() =>
        {
            if (ok)
                L.onQueryingForPurchasedItemsSuccessEvent?.Invoke(new L.GooglePurchasedData());
            else
                L.onQueryingForPurchasedItemsFailedEvent?.Invoke(Unavailable);
        });
    }
}
