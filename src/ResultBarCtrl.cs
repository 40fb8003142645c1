using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultBarCtrl : Singleton<ResultBarCtrl>
{
    public enum BarType
    {
        REWARD_LevUp = 0,
        AD_NOAD = 1,
        REWARD_FreeCoin = 2,
        REWARD_Daily = 3,
        SP_Garage = 4,
        REWARD_AD = 5,
        CHALLENGE_Result = 6,
        AD_NOVIDEO = 7,
        AD_UFO = 8,
        AD_PAK = 9
    }
    /// <summary>
    /// Pending-bar candidates are set in ResultMake and cleared one at a time by the LineMake
    /// branch that turns them into a bar. The isSell flags and isPlanePakage mark products already
    /// owned, which keeps them out of the sale roll.
    /// </summary>
    [HideInInspector] public bool isLevelUp, isFreeCoin, isDaily, isGarage, isGetCoinAD, isSellNOAD, isSellNoVideoAD, isSellUFO, isPlanePakage;
    /// <summary>
    /// After a sale roll exactly one of the four Disp flags is true, and isADAble tells whether a
    /// sale bar is pending.
    /// </summary>
    private bool isNoAdDisp, isNoVideoDisp, isUFODisp, isPPakageDisp, isADAble;
    [HideInInspector] public bool isChallMedal;

    [HideInInspector] public int nextDailyTime;
    public ResultBar[] resultBars;
    [HideInInspector] public List<ResultBar> madeBars;
    public GameObject btnPresent, btnRndBox, btnSell, btnAD, btnNoAD, imgNoAD, imgNoVideoAD, imgUFO, imgPackage;
    private System.DateTime timeADCycle;
    [HideInInspector] public System.DateTime timeGetCoinAD;
    /// <summary>
    /// These record which bar kinds were made during the current ResultMake, and the free-coin and
    /// coin-ad branches read them.
    /// </summary>
    [HideInInspector] public bool lvUp, freeCoin, dGift, noAd, gara, getCoin;
    /// <summary>
    /// When 1 or more, a sale bar clears isADAble so the offer fills a single line; below 1 it
    /// stays pending and the following lines take the sale branch again.
    /// </summary>
    public int adLine;

    private void OnEnable()
    {
        timeADCycle = System.DateTime.Now.AddMinutes(3d);
        timeGetCoinAD = System.DateTime.Now.AddMinutes(5d);  
        StartCoroutine(SysDelay());
    }

    /// <summary>
    /// Owned products are copied from the save 5 seconds after enable. Before that they read false,
    /// but no sale roll can happen until the 3-minute timer from OnEnable runs out.
    /// </summary>
    private IEnumerator SysDelay()
    {
        yield return new WaitForSeconds(5f);
        isSellNOAD = DataManager.Instance.gameData.noAD;
        isSellNoVideoAD = DataManager.Instance.gameData.noVideoADS;
        isSellUFO = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planeCoinUfo;
        isPlanePakage = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planePakage;
    }

    public void ResultMake()
    {
        List<ResultBar> bars = madeBars = new List<ResultBar>();
        // The challenge medal bar shows only outside BASIC play and only for fewer than 3 medals.
        if (GameManager.Instance.playType != GameManager.PLAYTYPE.BASIC)
        {
            if (ChallengeManager.Instance.resultMedal < 3)
            {
                isChallMedal = true;
            }
            else
            {
                isChallMedal = false;
            }
        }
        // Rolls one unowned product uniformly; with the no-ads and UFO products owned, saleOffers
        // is [2, 4] at one-in-two each. A roll moves the timer 4 minutes ahead, while with nothing
        // left to sell it stays put and every result checks again.
        if (System.DateTime.Now > timeADCycle)
        {
            List<int> saleOffers = new List<int>();
            if (!isSellNOAD)
            {
                saleOffers.Add(1);
            }
            if (!isSellNoVideoAD)
            {
                saleOffers.Add(2);
            }
            if (!isSellUFO)
            {
                saleOffers.Add(3);
            }
            if (!isPlanePakage)
            {
                saleOffers.Add(4);
            }
            if (saleOffers.Count == 0)
            {
                isADAble = false;
            }
            else
            {
                int roll = saleOffers[Random.Range(0, saleOffers.Count)];
                if (roll == 1)
                {
                    isNoAdDisp = true;
                    isNoVideoDisp = isUFODisp = isPPakageDisp = false;
                }
                else if (roll == 2)
                {
                    isNoVideoDisp = true;
                    isNoAdDisp = isUFODisp = isPPakageDisp = false;
                }
                else if (roll == 3)
                {
                    isUFODisp = true;
                    isNoAdDisp = isNoVideoDisp = isPPakageDisp = false;
                }
                else if (roll == 4)
                {
                    isPPakageDisp = true;
                    isNoVideoDisp = isUFODisp = isNoAdDisp = false;
                }
                isADAble = true;
                timeADCycle = System.DateTime.Now.AddMinutes(4d);
            }
        }
        // Once the timer passes, the coin-ad bar stays pending until a line uses it, and the next
        // one can come one minute later.
        if (System.DateTime.Now > timeGetCoinAD)
        {
            isGetCoinAD = true;
            timeGetCoinAD = System.DateTime.Now.AddMinutes(1d);
        }
        // The garage bar needs enough coins on the selected character for a plane, at least one
        // remaining plane, no challenge bonus and no boss plane yet.
        if (DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getCoins >= GameManager.PLANE_COIN_PRICE && DataManager.Instance.gameData.remainPlanes.Count > 0 && !GameManager.Instance.isChallBonus && !DataManager.Instance.gameData.getBossPlane)
        {
            isGarage = true;
        }
        else
        {
            isGarage = false;
        }
        if (DataManager.Instance.gameData.freeCoinTime < System.DateTime.UtcNow)
        {
            isFreeCoin = true;           
        }
        if (DataManager.Instance.gameData.isGetlvUpReward)
        {
            isLevelUp = true;
        }
        // DailyGiftCheck only sets the save flag, so on a new day the daily bar appears from the
        // next ResultMake, not this one.
        if (DataManager.Instance.gameData.isGetDailyReward)
        {
            isDaily = true;
        }
        else
        {
            DailyGiftCheck();
        }
        lvUp = freeCoin = dGift = noAd = gara = getCoin = false;
        if (LineMake(0) && LineMake(1))
        {
            LineMake(2);
        }
        // A rebuild from line 0's fallback has made new bars and started their animations itself.
        if (bars == madeBars)
        {
            BarAnimStart(true);
        }
    }

    /// <summary>
    /// Fills one line from resultBars[lineIndex] with the first pending bar in the order challenge
    /// medal, sale, level-up, garage, daily, free coin, coin ad, and returns whether one was made.
    /// madeBars[lineIndex] is read right after Add, so madeBars.Count must equal lineIndex on
    /// entry.
    /// </summary>
    private bool LineMake(int lineIndex)
    {
        bool isMade = false;
        if (isChallMedal)
        {
            resultBars[lineIndex].type = BarType.CHALLENGE_Result;
            resultBars[lineIndex].barColor = ResultBar.colorChallenge;
            resultBars[lineIndex].lineIndex = lineIndex;
            madeBars.Add(resultBars[lineIndex]);
            isChallMedal = false;
            madeBars[lineIndex].MakeBar();
            isMade = true;
        }
        else if (isADAble)
        {
            if (isNoAdDisp)
            {
                resultBars[lineIndex].type = BarType.AD_NOAD;
                if (adLine >= 1)
                {
                    isADAble = false;
                }
            }
            if (isNoVideoDisp)
            {
                resultBars[lineIndex].type = BarType.AD_NOVIDEO;
                if (adLine >= 1)
                {
                    isADAble = false;
                }
            }
            if (isUFODisp)
            {
                resultBars[lineIndex].type = BarType.AD_UFO;
                if (adLine >= 1)
                {
                    isADAble = false;
                }
            }
            if (isPPakageDisp)
            {
                resultBars[lineIndex].type = BarType.AD_PAK;
                if (adLine >= 1)
                {
                    isADAble = false;
                }
            }
            resultBars[lineIndex].barColor = ResultBar.colorAD;
            resultBars[lineIndex].lineIndex = lineIndex;
            madeBars.Add(resultBars[lineIndex]);
            madeBars[lineIndex].MakeBar();
            isMade = true;
            noAd = true;
        }
        else if (isLevelUp)
        {
            resultBars[lineIndex].type = BarType.REWARD_LevUp;
            resultBars[lineIndex].barColor = ResultBar.colorReward;
            resultBars[lineIndex].lineIndex = lineIndex;
            madeBars.Add(resultBars[lineIndex]);
            isLevelUp = false;
            // The level-up reward stays pending in the save from the moment its bar is built until
            // GameManager.LevelUpResult pays it, so an unclaimed reward comes back next round.
            DataManager.Instance.gameData.isGetlvUpReward = true;
            madeBars[lineIndex].MakeBar();
            isMade = true;
            lvUp = true;
        }
        else if (isGarage)
        {
            resultBars[lineIndex].type = BarType.SP_Garage;
            resultBars[lineIndex].barColor = ResultBar.colorSpecial;
            resultBars[lineIndex].lineIndex = lineIndex;
            madeBars.Add(resultBars[lineIndex]);
            isGarage = false;
            madeBars[lineIndex].MakeBar();
            isMade = true;
            gara = true;
        }
        else if (isDaily)
        {
            resultBars[lineIndex].type = BarType.REWARD_Daily;
            resultBars[lineIndex].barColor = ResultBar.colorReward;
            resultBars[lineIndex].lineIndex = lineIndex;
            madeBars.Add(resultBars[lineIndex]);
            isDaily = false;
            madeBars[lineIndex].MakeBar();
            isMade = true;
            dGift = true;
        }
        else if (isFreeCoin && !lvUp && !dGift)
        {
            resultBars[lineIndex].type = BarType.REWARD_FreeCoin;
            resultBars[lineIndex].barColor = ResultBar.colorReward;
            resultBars[lineIndex].lineIndex = lineIndex;
            madeBars.Add(resultBars[lineIndex]);
            isFreeCoin = false;
            madeBars[lineIndex].MakeBar();
            isMade = true;
            freeCoin = true;
        }
        else if (isGetCoinAD && !freeCoin && !dGift)
        {
            resultBars[lineIndex].type = BarType.REWARD_AD;
            resultBars[lineIndex].barColor = ResultBar.colorReward;
            resultBars[lineIndex].lineIndex = lineIndex;
            madeBars.Add(resultBars[lineIndex]);
            isGetCoinAD = false;
            madeBars[lineIndex].MakeBar();
            isMade = true;
            getCoin = true;
        }

        if (lineIndex == 0 && !isMade)
        {
            int ran = Random.Range(0, 4);
            if (ran == 0)
            {
                resultBars[0].type = BarType.REWARD_LevUp;
                madeBars.Add(resultBars[0]);
                madeBars[0].ReMakeBar();
            }
            else if (ran == 1)
            {
                resultBars[0].type = BarType.REWARD_AD;
                madeBars.Add(resultBars[0]);
                madeBars[0].ReMakeBar();
            }
            else
            {
                timeADCycle = System.DateTime.Now;
                // The recursive rebuild makes a new madeBars list and starts its own animations.
                // After it returns this call makes no more lines and starts no animations.
                ResultMake();
            }
        }
        return isMade;
    }

    public void BarAnimStart(bool isIn)
    {
        if (madeBars.Count > 0)
        {
            StartCoroutine(BarAnimCtrl(isIn));
        }
        else
        {
            StartCoroutine(BarAnimCtrl(isIn));
        }
    }

    /// <summary>
    /// Bar animations start 0.4 seconds apart, so three incoming bars start at 0, 0.4 and 0.8
    /// seconds, the loop ends at 1.2 and the buttons appear at 1.5. Going out, each bar's button
    /// object is destroyed after the last wait.
    /// </summary>
    private IEnumerator BarAnimCtrl(bool isIn)
    {
        for (int i = 0; i < madeBars.Count; i++)
        {
            madeBars[i].BarAnim(isIn);
            yield return new WaitForSeconds(0.4f);
        }
        if (!isIn)
        {
            for (int i = 0; i < madeBars.Count; i++)
            {
                if (madeBars[i].btn != null)
                {
                    Destroy(madeBars[i].btn.gameObject);
                }
            }
            yield return null;
        }
        else
        {
            StartCoroutine(BackBtnMake());
        }
    }

    /// <summary>
    /// RewardRoomManager.lineIndex indexes madeBars, so it must name a line that was made in the
    /// last build.
    /// </summary>
    public void RewardLineReflash()
    {
        madeBars[RewardRoomManager.Instance.lineIndex].ReMakeBar();
        StartCoroutine(BackBtnMake());
    }

    private IEnumerator BackBtnMake()
    {
        yield return new WaitForSeconds(0.3f);
        UIManager.Instance.resultDownBtns.SetActive(true);
    }

    private void DailyGiftCheck()
    {
        if (DataManager.Instance.gameData.getDailyTime.Date < System.DateTime.Now.Date)
        {
            DataManager.Instance.gameData.isGetDailyReward = true;
        }
    }
}
