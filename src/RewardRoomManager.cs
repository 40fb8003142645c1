/*
 * Plays the reward-room payout. A caller sets rewardVal (and lineIndex, which
 * ResultBarCtrl.RewardLineReflash reads), then CoinRewardEffect or GemRewardEffect picks the
 * sprite and box, triggers the animations and starts PlusEffect. PlusEffect credits the amount to
 * the wallet, shows the back button and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class RewardRoomManager : Singleton<RewardRoomManager>
{

    public Animator animRewardTxt;
    public Text textCoinVal, textGemVal, textResultCoin;
    public Image rewardImg;
    public Sprite coinImg, gemImg;
    [HideInInspector] public int rewardVal;
    [HideInInspector] public int lineIndex;
    public Animator animCoinBox, animGemBox;
    public GameObject backBtn;
    private bool isCoin = false;
    public ParticleSystem rewardEff;

    private void OnEnable()
    {
        // The back button stays hidden until PlusEffect finishes paying out.
        backBtn.SetActive(false);
    }

    public void CoinRewardEffect()
    {
        isCoin = true;
        textResultCoin.text = rewardVal.ToString();
        CoinBoxAnim();
        rewardImg.sprite = coinImg;
    }

    public void GemRewardEffect()
    {
        isCoin = false;
        textResultCoin.text = rewardVal.ToString();
        CoinBoxAnim();
        rewardImg.sprite = gemImg;
    }

    private void CoinBoxAnim()
    {
        GameManager.Instance.FadeFlashBang(0);
        if (isCoin)
        {
            animCoinBox.gameObject.SetActive(true);
            animGemBox.gameObject.SetActive(false);
            animCoinBox.SetTrigger("Tri_In");
        }
        else
        {
            animCoinBox.gameObject.SetActive(false);
            animGemBox.gameObject.SetActive(true);
            animGemBox.SetTrigger("Tri_In");
        }
        animRewardTxt.SetTrigger("Tri_Play");
        StartCoroutine(PlusEffect());
    }

    /// <summary>
    /// After 1 second of effects, one unit is credited per tick. The delay drops by 0.02 seconds
    /// (0.05, 0.03, 0.01) and is set to Time.deltaTime once it no longer exceeds it. After 31
    /// single units the rest is added at once, so a reward of 100 pays 31 by ticks and 69 in one
    /// step.
    /// </summary>
    private IEnumerator PlusEffect()
    {
        float delay = 0.05f;
        yield return new WaitForSeconds(0.9f);
        GameManager.Instance.FadeFlashBang(2);
        SoundManager.Instance.FireWorks();
        rewardEff.Play();
        yield return new WaitForSeconds(0.1f);
        int stepCnt = 0;
        while (rewardVal > 0)
        {
            if (isCoin)
            {
                DataManager.Instance.CoinCtrl(1);
            }
            else
            {
                DataManager.Instance.GemCtrl(1);
            }
            rewardVal--;
            yield return new WaitForSeconds(delay);
            if(delay> Time.deltaTime)
            {
                delay -= 0.02f;
            }
            else
            {
                delay = Time.deltaTime;
            }
            if (++stepCnt > 30)
            {
                if (isCoin)
                {
                    DataManager.Instance.CoinCtrl(rewardVal);
                }
                else
                {
                    DataManager.Instance.GemCtrl(rewardVal);
                }
                break;
            }
        }
        backBtn.SetActive(true);
        DataManager.Instance.Save();
    }
}
