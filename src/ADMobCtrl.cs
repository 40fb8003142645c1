/*
 * Wraps Google Mobile Ads for a top banner, an interstitial and a rewarded video. Start
 * initializes the SDK, hooks every rewarded-video event once, and loads the first interstitial and
 * rewarded ad. When either full-screen ad closes, the result goes to ADSManager: ADResult if the
 * rewarded event fired during that view, otherwise ADCancle. A replacement ad is then requested.
 * The banner exists only after RequestBanner has run, and BannerDisplay and BannerDestroy act on
 * that object.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class ADMobCtrl : Singleton<ADMobCtrl>
{
    const string BANNER_ID = "";
    const string INTERSTITIAL_ID = "";
    const string REWARD_ID = "";

    BannerView bannerAd;
    InterstitialAd interstitialAd;
    RewardBasedVideoAd rewardAd;
    
    /// <summary>
    /// Set by HandleRewardBasedVideoRewarded and read and cleared by HandleRewardBasedVideoClosed,
    /// so it is true only between a completed view and that view's close.
    /// </summary>
    bool isGetReward = false;

    void Start()
    {
        ///광고창초기화는 반드시 호출!
        string appId = "YOUR_ADMOB_APP_ID";

        MobileAds.Initialize(appId);

        // RewardBasedVideoAd.Instance is one shared object, so handlers are attached here once
        // rather than on every load.
        rewardAd = RewardBasedVideoAd.Instance;
        
        rewardAd.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardAd.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardAd.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardAd.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardAd.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardAd.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // The first ads are loaded here; each close handler loads the next one.
        RequestInterstitialAd();
        RequestRewardAd();
    }    


    public void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        
        bannerAd = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
       
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();
        
        bannerAd.LoadAd(request);

        // The banner loads but stays hidden until BannerDisplay(true) shows it.
        bannerAd.Hide();
    }

    public void BannerDestroy()
    {
        if (bannerAd != null)
        {
            bannerAd.Destroy();
        }
    }

    public void BannerDisplay(bool isOn)
    {
        if (isOn)
        {
            bannerAd.Show();
        }
        else
        {
            bannerAd.Hide();
        }
    }

    void RequestInterstitialAd()
    {
        string adID = string.Empty;

        // Each request builds a fresh InterstitialAd and attaches HandleAdClosed to that new
        // object.
        interstitialAd = new InterstitialAd(adID);
        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);
        interstitialAd.OnAdClosed += HandleAdClosed;
    }

    public void ShowInterstitialAd()
    {   
        interstitialAd.Show();        
    }

    public void HandleAdClosed(object sender, EventArgs e)
    {
        // Every interstitial close counts as a cancel, so what happens next depends on
        // ADSManager.state.
        ADSManager.Instance.ADCancle();
        Debug.Log("전면광고캔슬");
        // The shown interstitial is destroyed and a new one requested so ShowInterstitialAd has
        // one ready next time.
        interstitialAd.Destroy();
        RequestInterstitialAd();
    }

    void RequestRewardAd()
    {
        string adID = string.Empty;
        AdRequest request = new AdRequest.Builder().Build();
        rewardAd.LoadAd(request, adID);
        
    }
    public void ShowRewardAd()
    {
        // With no loaded ad nothing is shown and no close handler runs, so ADSManager gets neither
        // ADResult nor ADCancle.
        if (rewardAd.IsLoaded())
        {
            rewardAd.Show();
        }
        Debug.Log("보상광고 시작");
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("보상광고 로드 완료");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("보상광고 로드 실패");
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("보상광고 시작");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("광고탭");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("광고 켄슬");

        // The flag is cleared after use so the next close starts as a plain cancel unless a new
        // reward arrives.
        if (isGetReward)
        {
            Debug.Log("보상시작");
            ADSManager.Instance.ADResult();
            isGetReward = false;
        }
        else
        {
            Debug.Log("광고 그냥 켄슬");
            ADSManager.Instance.ADCancle();
        }
        // Reloads after every close, rewarded or not, so the next ShowRewardAd can find a loaded
        // ad.
        RequestRewardAd();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        isGetReward = true;
        Debug.Log("광고완료 보상!!!");
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("다른 어플 호출");
    }
}
