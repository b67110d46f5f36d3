// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api), not the plug-in itself: ads load,
// show only when loaded and raise their events; what shows is written as a line.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string appId { get; private set; }

        public static void Initialize(string appId) => MobileAds.appId = appId;
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs { }

    public class BannerView
    {
        private bool loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) => loaded = true;

        public void Show()
        {
            if (loaded) Console.WriteLine("banner shown");
        }

        public void Hide() => Console.WriteLine("banner hidden");
    }

    public class InterstitialAd
    {
        /// <summary>The interstitial that covers the screen until the player closes it.</summary>
        public static InterstitialAd onScreen { get; private set; }

        private bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            onScreen = this;
            Console.WriteLine("interstitial shown");
        }

        /// <summary>The player closes the ad.</summary>
        public void Close()
        {
            onScreen = null;
            Console.WriteLine("interstitial closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        private bool loaded;

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>Never raised: nothing here leaves the app.</summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }

        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;

        public bool IsLoaded() => loaded;

        /// <summary>Plays a loaded video to its end.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("rewarded video played");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
