// Stand-ins for the ad services the game calls: Unity Ads, the Google Mobile Ads plugin (only the
// classes missing from src/GoogleMobileAds) and the Android toast plugin. Nothing is sent or
// shown anywhere: an ad loads at once, and showing it raises its events in order.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        /// <summary>What the next videos report; a watched video by default. A test may set another.</summary>
        public static ShowResult result = ShowResult.Finished;

        public static void Initialize(string gameId) => initialized = true;

        public static bool IsReady() => initialized;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Video ad shown: " + placementId);
            options.resultCallback?.Invoke(result);
        }

        internal static void Reset()
        {
            initialized = false;
            result = ShowResult.Finished;
        }
    }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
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

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    /// <summary>The events and the loaded state that every ad format of the stand-in shares.</summary>
    public class AdStandIn
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public bool IsLoaded() => loaded;

        protected void Load()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        protected void Show(Action whileOpen)
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log(GetType().Name + " shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            whileOpen();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView : AdStandIn
    {
        // AdPosition is one of the first commit's files in src/, which this project cannot see.
        public BannerView(string adUnitId, AdSize adSize, Enum position) { }
    }

    public class InterstitialAd : AdStandIn
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => Load();
        public void Show() => Show(() => { });
        public void Destroy() => Debug.Log("InterstitialAd destroyed");
    }

    public class RewardBasedVideoAd : AdStandIn
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load();

        public void Show() => Show(() =>
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
        });

        internal static void Reset() => instance = null;
    }
}

public class AndroidDialogAndToastBinding
{
    public static readonly AndroidDialogAndToastBinding instance = new AndroidDialogAndToastBinding();

    public void toastShort(string text) => Debug.Log("Toast: " + text);
}
