/*
 * Routes three Chartboost interstitial events (dismiss, close and click) to one handler while the
 * component is enabled, and that handler re-enables clicks on the current menu. Static helpers
 * pass a location straight to Chartboost's show, cache and availability calls.
 */
using UnityEngine;
using ChartboostSDK;

public class AdMenager : MonoBehaviour
{
    void OnEnable()
    {
        Chartboost.didDismissInterstitial += adClosed;
        Chartboost.didCloseInterstitial += adClosed;
        Chartboost.didClickInterstitial += adClosed;
    }

    void OnDisable()
    {
        // Unsubscribing mirrors OnEnable, so a disabled component no longer receives these events.
        Chartboost.didDismissInterstitial -= adClosed;
        Chartboost.didCloseInterstitial -= adClosed;
        Chartboost.didClickInterstitial -= adClosed;
    }

    public void adClosed(CBLocation cb)
    {
        Debug.Log("Ad Closed");
        MenuSelect menuNow = GameObject.Find("MenusGroup").GetComponent<MenuSelect>();
        menuNow.EnableCurrentMenuClicks();
    }
    public static void ShowAd(CBLocation location)
    {
        Chartboost.showInterstitial(location);
    }
    public static void cacheAd(CBLocation location)
    {
        Chartboost.cacheInterstitial(location);
    }

    public static bool hasAd(CBLocation location)
    {
        return Chartboost.hasInterstitial(location);
    }
}
