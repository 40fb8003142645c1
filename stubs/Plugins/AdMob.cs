// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): nothing is shown. A load succeeds at
// once and raises OnAdLoaded where the code subscribes to it (the rewarded video); Show, Hide
// and Destroy only note whether a banner would be on screen. AdFailedToLoadEventArgs and
// CustomNativeEventArgs are in src/.
using System;

// Events the game subscribes to that nothing here raises, since nothing is shown.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public enum AdPosition { Top }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        AdSize() { }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs { }

    // Referenced by CustomNativeEventArgs (src/); the code reads nothing from it.
    public class CustomNativeTemplateAd { }

    public class BannerView
    {
        // Not AdMob members: the last banner made and whether it would be on screen (a loaded
        // banner shows until hidden or destroyed), for a test to read.
        public static BannerView last { get; private set; }
        public bool shown { get; private set; }
        bool loaded, destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { last = this; }
        public void LoadAd(AdRequest request) { loaded = shown = !destroyed; }
        public void Show() { shown = loaded && !destroyed; }
        public void Hide() { shown = false; }
        public void Destroy() { destroyed = true; shown = false; }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { }
        public void Show() { }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        bool loaded;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show() { }
    }
}
