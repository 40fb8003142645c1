/*
 * Routes ad outcomes into game flow by the current state and runs a popup-ad timer. Callers set
 * state before an ad, then ADResult or ADCancle, called from ADMobCtrl's close handlers, pick the
 * GameManager action and restore sound after a short delay. PopCheck either starts the timer
 * coroutine, which raises popUpFire once popUpTime seconds pass, or, when noAD is set, clears both
 * popup flags and destroys the banner. PoupAds resets the timer, mutes background sound and shows
 * the popup through UnityAdsCtrl.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ADSManager : Singleton<ADSManager>
{
    /// <summary>
    /// ADResult and ADCancle both read this when the ad closes, so it has to be set before the ad
    /// is shown.
    /// </summary>
    public ADState state;
    public Text textCnt;

    [HideInInspector]
    public bool popUpFire = false;
    [HideInInspector]
    public bool popUpAble = false;

    public GameObject bannerAd;    

    float popUpCycle;
    /// <summary>
    /// Seconds between popups. At 0.3 s per tick, 210 takes about 700 ticks of PopupMachine.
    /// </summary>
    float popUpTime = 210f;

    public enum ADState { CONTINUE, REWARD_COIN, POPUP }

    public void PopCheck()
    {
        if(DataManager.Instance.gameData.noAD == false)
        {
            popUpAble = true;
            StartCoroutine(PopupMachine());
        }else
        {
            popUpFire = false;
            popUpAble = false;
            ADMobCtrl.Instance.BannerDestroy();
        }
        
    }

    //리워드 광고
    public void RewardAds()
    {
        UnityAdsCtrl.Instance.ShowRewardedAd();
    }

    public void PoupAds()
    {
        // Resetting the countdown makes PopupMachine set popUpFire back to false on its next tick.
        popUpCycle = popUpTime;
        SoundManager.Instance.BGSoundOff();
        UnityAdsCtrl.Instance.ShowPopupAd();
    }
    
    public void ADResult()
    {
        Debug.Log("광고결과");
        switch (state)
        {
            case ADState.CONTINUE:
                GameManager.Instance.GameContinue();
                StartCoroutine(SoundOnDelay());
                break;
            case ADState.REWARD_COIN:
                GameManager.Instance.RewarCoinPresent(RewardRoomManager.Instance.lineIndex);
                StartCoroutine(SoundOnDelay());
                break;
            case ADState.POPUP:
                // A popup gives no reward. Its close is handled in ADCancle.
                break;
        }
    }

    public void ADCancle()
    {
        switch (state)
        {
            case ADState.CONTINUE:
                GameManager.Instance.CancleContinueAd();
                StartCoroutine(SoundOnDelay());
                break;
            case ADState.REWARD_COIN:
                GameManager.Instance.NoADGetCoin();
                StartCoroutine(SoundOnDelay());
                break;
            case ADState.POPUP:
                // Room states other than GARAGE and PLAY get no sound restore here.
                if(GameManager.Instance.roomState == GameManager.ROOMSTATE.GARAGE)
                {
                    // The garage restores the plane sound at full volume 1, where other cases use
                    // the default 0.3.
                    StartCoroutine(SoundOnDelay(1f));
                }
                else if (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
                {
                    StartCoroutine(SoundOnDelay());
                    StartCoroutine(GameManager.Instance.TimeReward());
                }
                break;
        }
    }

    IEnumerator SoundOnDelay(float _vol = 0.3f)
    {
        yield return new WaitForSeconds(0.2f);
        // The 0.2 s wait comes before the plane base sound is restored at _vol.
        SoundManager.Instance.PlaneBaseSound(_vol);
        
    }

    //팝업 타이머
    IEnumerator PopupMachine()
    {        
        popUpCycle = popUpTime;
        
        // popUpFire stays true while the countdown is at or below zero, until PoupAds resets it.
        // When popUpAble turns false the loop ends and the flag is cleared.
        while (popUpAble)
        {
            if (popUpCycle <= 0)
            {
                popUpFire = true;
            }else
            {
                popUpFire = false;
            }
            yield return new WaitForSeconds(0.3f);
            // For example, 210 drops by 0.3 per tick and reaches about zero after roughly 700
            // ticks, about 210 s.
            popUpCycle -= 0.3f;
        }
        popUpFire = false;
    }

}
