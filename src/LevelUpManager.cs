/*
 * Turns the kills of a finished run into level progress for the selected character. SetKillCount
 * works out the kills needed for the next step from a combined level number, and restores or
 * resets the remaining count. CalculateLevelUp starts KillCntCountDown, which moves kills one at a
 * time into the current level's count. When that count reaches the requirement, LevelUp adds a
 * coin reward, advances the step or level and calls SetKillCount again, and LevelIconChangeIn
 * resumes the countdown with the kills still left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LevelUpManager : Singleton<LevelUpManager>
{
    DataInfo.GameData gameData;
    private int selCharIdx;

    [HideInInspector] public int remainKillCnt;
    /// <summary>
    /// Combined level numbers at or above this value count as full level, so no further requirement
    /// is computed.
    /// </summary>
    private int maxLv = 86;  //레벨 image 확장

    private void SetData()
    {
        gameData = DataManager.Instance.gameData;
        selCharIdx = gameData.selChar;
    }

    public void SetKillCount()
    {
        if (gameData == null)
        {
            SetData();
        }

        // Each level has five steps numbered 1 to 5, so level 1 step 1 gives 1 and level 2 step 3
        // gives 8.
        int totalLvNombor = (gameData.chars[selCharIdx].level - 1) * 5 + gameData.chars[selCharIdx].levStep;

        if (totalLvNombor < maxLv)
        {
            // The requirement grows fast and then flattens: t = 1 gives round(0.98) * 8 = 8, t =
            // 50 gives 25 * 8 = 200, and t = 85 gives round(31.48) * 8 = 248.
            gameData.nextLvKillCnt =(int)( Mathf.Round( totalLvNombor * 50.0F / (totalLvNombor + 50.0F))*8 );
            // Zero remaining means a fresh step, so the current count restarts; otherwise the
            // remainder saved by an earlier run is kept.
            if (gameData.chars[gameData.selChar].remainKillCnt == 0) 
            {
                gameData.currLvKillCnt = 0;
                gameData.chars[gameData.selChar].remainKillCnt = remainKillCnt = gameData.nextLvKillCnt;
            }
            else
            {
                remainKillCnt = gameData.chars[gameData.selChar].remainKillCnt;
            }


            UIManager.Instance.resultNextLvKillCnt.text = DataManager.Instance.gameData.nextLvKillCnt.ToString();
            UIManager.Instance.resultCurrKillCnt.text = DataManager.Instance.gameData.currLvKillCnt.ToString();
        }
        else  //최고레벨
        {
            DataManager.Instance.gameData.isFullLv = true;
            UIManager.Instance.grpKillExp.SetActive(false);
            UIManager.Instance.grpProgressBar.SetActive(false);
            UIManager.Instance.nextLevelImg.gameObject.SetActive(false);

        }

        GPGSManager.Instance.AchievMaster(totalLvNombor);

    }



    public void CalculateLevelUp()
    {
        if(gameData == null)
        {
            SetData();
        }

        int totalLvNombor = (gameData.chars[selCharIdx].level - 1) * 5 + gameData.chars[selCharIdx].levStep;

        if (totalLvNombor < maxLv)
            StartCoroutine(KillCntCountDown());

    }

    IEnumerator KillCntCountDown()
    {
        // The delay between ticks starts at 0.15 seconds and drops by 0.015 each tick, down to a
        // floor of two frame durations.
        float time = 0.15F; //0.15
        while (DataManager.Instance.killCnt > 0)
        {
            SoundManager.Instance.LvCount();
            yield return new WaitForSeconds(time);
            DataManager.Instance.killCnt--;
            gameData.currLvKillCnt++;
            UIManager.Instance.resultCurrKillCnt.text = DataManager.Instance.gameData.currLvKillCnt.ToString();
            UIManager.Instance.resultKillCnt.text = DataManager.Instance.killCnt.ToString();
            UIManager.Instance.animCalculLevelUp.SetTrigger("Tri_KillCnt");
            UIManager.Instance.LevelUpProgressBar();

            // Leftover kills stay in killCnt; the countdown stops here and LevelIconChangeIn
            // restarts it after the level-up display.
            if (gameData.currLvKillCnt == gameData.nextLvKillCnt)
            {
                LevelUp();
                yield break;
            }
            if (time > Time.deltaTime * 2)
                time -= 0.015F;
            else
                time = Time.deltaTime * 2;
        }
    
        // This is reached only when all kills were spent without finishing the step, and the
        // shortfall is stored so the next run resumes from it.
        ResultBarCtrl.Instance.ResultMake();
        gameData.chars[selCharIdx].remainKillCnt = remainKillCnt = gameData.nextLvKillCnt - gameData.currLvKillCnt;
        DataManager.Instance.Save();
    }

    void LevelUp()
    {
        // This runs before the step or level is advanced, so the reward is based on the combined
        // level just completed.
        LevelUpReward();  //DataManager보다 이 순서가 우선시되어야 함
        GameManager.Instance.FadeFlashBang(2);
        SoundManager.Instance.LevelUP();

        // Current equals the requirement here, so this stores zero, which makes the SetKillCount
        // call below reset the current count and compute the new requirement.
        gameData.chars[selCharIdx].remainKillCnt = remainKillCnt = gameData.nextLvKillCnt - gameData.currLvKillCnt;
        

        if (gameData.chars[selCharIdx].levStep < 5)
        {
            gameData.chars[selCharIdx].levStep++;
        }
        else
        {
            gameData.chars[selCharIdx].level++;
            gameData.chars[selCharIdx].levStep = 1;
            GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popRankUp, 7, 2);
        }


        SetKillCount();

        UIManager.Instance.LevelUpProgressBar();
        UIManager.Instance.animCalculLevelUp.SetTrigger("Tri_LevelUp");  //ui바 촤르륵 + 레벨이미지 꺼짐

        if (((gameData.chars[selCharIdx].level - 1) * 5) + gameData.chars[selCharIdx].levStep == 5)
        {
            StartCoroutine(ChallengeUnLock());
        }
    }


    private IEnumerator ChallengeUnLock()
    {
        yield return new WaitForSeconds(1.2F);
        ChallengeManager.Instance.ChallengeUnlock(1); //챌린지 열리고 work shop으로 탭 이동
    }


    public void LevelIconChangeIn()
    {
        UIManager.Instance.LevelIconCtrl();
        UIManager.Instance.animCalculLevelUp.SetTrigger("Tri_IconIn");
        StartCoroutine(KillCntCountDown());

    }

    void LevelUpReward()  //결과창 적용  프로그래스바 애님 끝난다음
    {
        DataInfo.GameData gameData = DataManager.Instance.gameData;

        int getCoin = 0;
        int getChar = gameData.selChar;
        int totalLvNombor = (gameData.chars[getChar].level - 1) * 5 + gameData.chars[getChar].levStep; 
       
        ResultBarCtrl.Instance.isLevelUp = true;

        // A total of 1 pays 70, 2 pays 50, 3 pays 45 and anything higher pays 35; the amount
        // builds up in lvUPReward rather than going to the coin balance here.
        if(totalLvNombor == 1)
        {
            getCoin = 70;
        }
        else if(totalLvNombor == 2)
        {
            getCoin = 50;
        }
        else if(totalLvNombor == 3)
        {
            getCoin = 45;
        }
        else 
        {
            getCoin = 35;
        }


        DataManager.Instance.gameData.lvUPReward += getCoin;

    }
}
