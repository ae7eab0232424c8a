using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    { }
}

public class AdMob : MonoBehaviour
{
    public delegate void OnInterstialClose();
	//video rewarded Ads
	public delegate void OnVideoAdRevarded();

    private BannerView bannerView;
    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;

    public static bool isVideoAdLoaded = false;

    public static event OnInterstialClose EventOnInterstialClose;
	public static event OnVideoAdRevarded EventOnVideoAdRewarded;

    void Start()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        string appId = "YOUR_ADMOB_APP_ID";

        MobileAds.Initialize(appId);
        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        RegisterRewardBasedVideoAdEvent();
        RequestRewardedVideo();
        RequestInterstitial();
    }


    // Update is called once per frame
    void Update()
    {

    }


    public void OnClickRevive()
    {
        ShowRewardedVideo();
    }
	
	
	    void ShowRewardedVideo()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", options);
        }
    }
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            if (EventOnVideoAdRewarded != null)
            {
                EventOnVideoAdRewarded.Invoke();
            }

            // Reward the user for watching the ad to completion.
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");

        }
    }


    public void EventOnGameEndPanelVisible()
    {
        if (interstitial.IsLoaded())
        {
            ShowInterstialAd();
        }
        else
        {
            if (EventOnInterstialClose != null)
            {
                EventOnInterstialClose();
            }
            RequestInterstitial();
        }
    }
    IEnumerator EventOnInterstialCloseDelay()
    {
        yield return new WaitForSecondsRealtime(2.0f);
        if (EventOnInterstialClose != null)
        {
            EventOnInterstialClose();
        }
    }
    private void OnEnable()
    {
        GameEndController.gameEndPanelVisible += EventOnGameEndPanelVisible;
    }
    private void OnDisable()
    {
        GameEndController.gameEndPanelVisible -= EventOnGameEndPanelVisible;
        UnRequested();
    }

    private void ShowRewardBasedVideoAd()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            RequestRewardedVideo();
        }
    }
    private void RegisterRewardBasedVideoAdEvent()
    {
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        isVideoAdLoaded = true;
        AndroidDialogAndToastBinding.instance.toastShort("Loaded");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        AndroidDialogAndToastBinding.instance.toastShort("Loaded Failed");
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        AndroidDialogAndToastBinding.instance.toastShort("Opened");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        AndroidDialogAndToastBinding.instance.toastShort("Started");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        AndroidDialogAndToastBinding.instance.toastShort("Closed");

        RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        AndroidDialogAndToastBinding.instance.toastShort("Rewarded");
        if (EventOnVideoAdRewarded != null)
        {
            EventOnVideoAdRewarded();
        }
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }
    private void RequestRewardedVideo()
    {
        #if UNITY_ANDROID
        string adUnitId = "id";
        #elif UNITY_IPHONE
                    string adUnitId = "YOUR_IOS_REWARDED_AD_UNIT_ID";
        #else
                    string adUnitId = "unexpected_platform";
        #endif

        // create our request used to load the ad.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with our request.
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }
    public void ShowInterstialAd()
    {
        if (interstitial.IsLoaded())
        {
            Debug.Log("Show funtion is called..........................................................");
            interstitial.Show();
        }
        else
        {

            if (EventOnInterstialClose != null)
            {
                EventOnInterstialClose();
            }
            RequestInterstitial();
        }
    }

    public void RequestInterstitial()
    {
        Debug.Log("ad is requested");


        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";





        // Initialize an InterstitialAd, destroying the one it replaces.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleOnAdLoadedI;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoadI;
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleOnAdOpenedI;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnAdClosedI;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplicationI;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);



    }
    void UnRequested()
    {
        interstitial.OnAdLoaded -= HandleOnAdLoadedI;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad -= HandleOnAdFailedToLoadI;
        // Called when an ad is shown.
        interstitial.OnAdOpening -= HandleOnAdOpenedI;
        // Called when the ad is closed.
        interstitial.OnAdClosed -= HandleOnAdClosedI;
        // Called when the ad click caused the user to leave the application.

        interstitial.OnAdLeavingApplication -= HandleOnAdLeavingApplicationI;
    }
    public void HandleOnAdLoadedI(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoadI(object sender, AdFailedToLoadEventArgs args)
    {

    }

    public void HandleOnAdOpenedI(object sender, EventArgs args)
    {


    }

    public void HandleOnAdClosedI(object sender, EventArgs args)
    {
        StartCoroutine(EventOnInterstialCloseDelay());
    }

    public void HandleOnAdLeavingApplicationI(object sender, EventArgs args)
    {
    }
    void RequestBanner()
    {
        #if UNITY_ANDROID
        string adUnitId = "id";
        #elif UNITY_IPHONE
                            string adUnitId = "YOUR_IOS_BANNER_AD_UNIT_ID";
        #else
                            string adUnitId = "unexpected_platform";
        #endif

        // Create a 320x50 banner at the top of the screen.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);

        // Register for ad events.
        bannerView.OnAdLoaded += this.HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        bannerView.OnAdOpening += this.HandleOnAdOpened;
        bannerView.OnAdClosed += this.HandleOnAdClosed;
        bannerView.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
    }
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
    }

}
