// Stand-in for the Chartboost ad SDK: ads are cached per location and shown (and closed) at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation GameOver = new CBLocation("Game Over");
        public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        public static Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial;
        static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
        static readonly HashSet<CBLocation> moreApps = new HashSet<CBLocation>();

        public static void cacheInterstitial(CBLocation location) { interstitials.Add(location); }
        public static void cacheMoreApps(CBLocation location) { moreApps.Add(location); }
        public static bool hasInterstitial(CBLocation location) { return interstitials.Contains(location); }
        public static bool hasMoreApps(CBLocation location) { return moreApps.Contains(location); }

        /// <summary>
        /// Fires didCloseInterstitial at once, with no ad shown; in the Chartboost SDK, that
        /// callback comes only after the user closes the ad.
        /// </summary>
        public static void showInterstitial(CBLocation location)
        {
            if (!interstitials.Remove(location))
                return;
            Debug.Log("Chartboost showed interstitial at " + location);
            didCloseInterstitial?.Invoke(location);
        }

        public static void showMoreApps(CBLocation location)
        {
            if (moreApps.Remove(location))
                Debug.Log("Chartboost showed more apps at " + location);
        }
    }
}
