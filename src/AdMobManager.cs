/*
 * Loads and shows banner, interstitial and rewarded-video ads through the Google Mobile Ads SDK
 * and routes video rewards back into the game. Awake publishes the component as admobInstance,
 * initializes the SDK and requests one ad of each kind. Other scripts then reach ShowBanner,
 * HideBanner, showInter and showVideo through that field. showVideo stores in which what the video
 * is for, and the reward handler reads it to either continue the run through pullMB or grant
 * double points.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, so a script that reads it before this Awake runs gets null.
    /// </summary>
    public static AdMobManager admobInstance;
    /// <summary>
    /// Every RequestVideo call clears this, and it is set once a reward has been handled.
    /// </summary>
    public bool travaVideo;

    public MenuButton pullMB;

    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;
    private BannerView bannerView;

    /// <summary>
    /// Counter for showInter: an ad is shown only when the value is 0, and the value cycles 0, 1,
    /// 2. Starting at 1, the first call moves it to 2 and the second wraps it to 0, so only the
    /// third call shows an ad.
    /// </summary>
    public int displayAd = 1;

    /// <summary>
    /// These make sure the event handlers are attached once, even though RequestInterstitial and
    /// RequestVideo are called many times.
    /// </summary>
    private bool loadInter = false;
    private bool loadVideo = false;

    //0 = pull
    //1 = double
    private int which = 0;

    public void Awake()
    {
        admobInstance = this;

        //APP ID
        string appId;
        if (Application.platform == RuntimePlatform.Android)
        {
            appId = "YOUR_ANDROID_APP_ID";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            appId = "YOUR_IOS_APP_ID";
        }
        else
        {
            appId = "unexpected_platform";
        }

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        RequestBanner();

        RequestInterstitial();

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        RequestVideo();
    }

    public void RequestBanner()
    {
        string adUnitId;
        if (Application.platform == RuntimePlatform.Android)
        {
            //BANNER DA APP
            adUnitId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //BANNER DA APP
            adUnitId = "YOUR_IOS_BANNER_AD_UNIT_ID";
        }
        else
        {
            adUnitId = "unexpected_platform";
        }

        // Create a 320x50 banner at the bottom of the screen.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);

        // The banner loads hidden; ShowBanner reveals it when a run starts or continues.
        bannerView.Hide();
    }

    public void RequestInterstitial()
    {
        string adUnitId;

        if (Application.platform == RuntimePlatform.Android)
        {
            //INTERSTITIAL DA APP
            adUnitId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //INTERSTITIAL DA APP
            adUnitId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
        }
        else
        {
            adUnitId = "unexpected_platform";
        }

        // The interstitial object and its close handler are created only on the first call; later
        // calls reload the same object.
        if (!loadInter)
        {
            interstitial = new InterstitialAd(adUnitId);
            interstitial.OnAdClosed += HandleOnAdClosed;
            loadInter = true;
        }

        //Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);

    }

    public void RequestVideo()
    {
        if (!loadVideo)
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;

            // Called when the user should be rewarded for watching a video.
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

            loadVideo = true;
        }

        string adUnitId;

        if (Application.platform == RuntimePlatform.Android)
        {
            //VIDEO DA APP
            adUnitId = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //VIDEO DA APP
            adUnitId = "YOUR_IOS_REWARDED_AD_UNIT_ID";
        }
        else
        {
            adUnitId = "unexpected_platform";
        }

        AdRequest request = new AdRequest.Builder()
                .Build();

        rewardBasedVideo.LoadAd(request, adUnitId);

        travaVideo = false;
    }

    public void ShowBanner()
    {
        bannerView.Show();
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    public void showInter()
    {
        if (displayAd == 0)
        {
            if (interstitial.IsLoaded())
            {
                // Game time is frozen while the interstitial is up; HandleOnAdClosed sets it back
                // to 1.
                Time.timeScale = 0f;
                interstitial.Show();
                RequestInterstitial();
            }
            else
            {
                Debug.LogError("no banner loaded");
            }
        }

        displayAd++;
        if (displayAd > 2)
        {
            displayAd = 0;
        }
    }

    public void showVideo(int num)
    {
        // With no video loaded, nothing is shown and which keeps its previous value.
        if (!rewardBasedVideo.IsLoaded())
        {
            Debug.LogError("Not loaded. Loading video");
            return;
        }
        Debug.LogWarning("Loaded video");

        which = num;

        if (num == 0)
        {
            // This pauses the death countdown in MenuButton.Update while the continue video plays.
            pullMB.watching = true;
        }

        rewardBasedVideo.Show();
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        RequestVideo();
        Time.timeScale = 1f;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Only the continue video set pullMB.watching, so only that case clears it here, which
        // lets the countdown resume if no reward continued the game.
        if (which == 0)
        {
            pullMB.watching = false;
        }

        RequestVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (!travaVideo)
        {
            // A which of 1 grants double points; any other value, including the default 0, calls
            // ContinueGame on pullMB.
            if (which == 1)
            {
                saver.saveData.AddDoublePoint();
            }

            else
            {
                pullMB.ContinueGame();
            }

            travaVideo = true;
        }
        RequestVideo();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }
}
