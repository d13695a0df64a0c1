// Stand-in for Unity Ads' ShowResult and for the mobile ads SDK (GoogleMobileAds.Api): no ad
// network. A request fills at once, unless MobileAds.failRequests is set, and then it fails on
// the next frame. A shown ad is closed by the player on the next frame, a video rewarding first.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Stand-in switch, for tests: every request fails to load. Engine.Reset leaves it.</summary>
        public static bool failRequests;
        public static void Initialize(string appId) { }

        internal static bool Request(object ad, Func<EventHandler<EventArgs>> failed)
        {
            if (failRequests) UnityEngine.Engine.later.Add(() => failed()?.Invoke(ad, EventArgs.Empty));
            return !failRequests;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public abstract class Ad
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed, OnAdFailedToLoad, OnAdLeavingApplication;

        protected void Load() { loaded = MobileAds.Request(this, () => OnAdFailedToLoad); }
        public bool IsLoaded() { return loaded; }

        // A loaded ad is shown once; on the next frame the rewarded handler runs, then the close.
        protected void Show(EventHandler<EventArgs> rewarded)
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ad] " + GetType().Name + " shown");
            UnityEngine.Engine.later.Add(() =>
            {
                rewarded?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { Load(); }
        public void Show() { Show(null); }
    }

    public class RewardBasedVideoAd : Ad
    {
        internal static RewardBasedVideoAd instance;
        public event EventHandler<EventArgs> OnAdRewarded;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }
        public void LoadAd(AdRequest request, string adUnitId) { Load(); }
        public void Show() { Show(OnAdRewarded); }
    }
}
