/*
 * Shows Unity Ads video ads and reports each outcome to ADSManager. Start initializes the SDK.
 * ShowRewardedAd and ShowPopupAd each play a placement only when the SDK reports it ready, and
 * they pass a result callback. For the rewarded placement, only a finished view calls ADResult.
 * The popup's callback ends in ADCancle whatever the outcome.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// 광고 컨트롤러 (유니티 광고)
/// </summary>
public class UnityAdsCtrl : Singleton<UnityAdsCtrl> {

    const string android_game_id = "YOUR_ANDROID_GAME_ID";
    const string ios_game_id = "YOUR_IOS_GAME_ID";

    const string rewarded_video_id = "rewardedVideo";
    const string popup_id = "video";

    /// <summary>
    /// Initialization runs from Start, so it happens once per instance before any show request from
    /// this component.
    /// </summary>
    private void Start() {
        Initialize();
    }

    private void Initialize() {
        Advertisement.Initialize(android_game_id);
    }


    //버튼 리워드
    public void ShowRewardedAd() {
        // When the placement isn't ready the method returns silently; no callback fires, so
        // ADSManager gets neither ADResult nor ADCancle.
        if (Advertisement.IsReady(rewarded_video_id)) {
            ShowOptions options = new ShowOptions {
                resultCallback = HandleShowRewardResult
            };


            Advertisement.Show(rewarded_video_id, options);
        }
    }

    /// <summary>
    /// Only Finished grants the reward through ADResult; Failed and Skipped both end in ADCancle.
    /// </summary>
    private void HandleShowRewardResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                ADSManager.Instance.ADResult();
                break;
            case ShowResult.Failed:
                ADSManager.Instance.ADCancle();
                break;
            case ShowResult.Skipped:
                ADSManager.Instance.ADCancle();
                break;
        }
    }
    //버튼 리워드

    //팝업 광고
    public void ShowPopupAd() {
        if (Advertisement.IsReady(popup_id)) {
            ShowOptions options = new ShowOptions {
                resultCallback = HandleShowPopupResult
            };

            Advertisement.Show(popup_id, options);
        }
    }

    /// <summary>
    /// The result is ignored: the popup grants nothing and every outcome ends in ADCancle.
    /// </summary>
    private void HandleShowPopupResult(ShowResult result) {
        ADSManager.Instance.ADCancle();
    }
    //팝업 광고

}
