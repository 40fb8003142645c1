/*
 * Holds the state the challenge screen shares: its four bars, the medal sprites, the thresholds of
 * the last started challenge, and the unlock targets shown on locked bars 3 and 4. EnterRoom plays
 * the in or out animation and makes every bar recheck its data. ChallengeUnlock records an unlock
 * through DataManager, shows a popup with that challenge's text and refreshes the new marker.
 * MedalCalcul turns a final score into a medal index.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ChallengeManager : Singleton<ChallengeManager> {
    public GameObject newImg;

    public ChallengeBar challBar1;
    public ChallengeBar challBar2;
    public ChallengeBar challBar3;
    public ChallengeBar challBar4;

    public Animator anim;

    public Sprite[] medalSources;
    /// <summary>
    /// The three thresholds are written by ChallengeBar.OnClickBtn before play, and they are all 0
    /// until some bar has been clicked.
    /// </summary>
    [HideInInspector]
    public int bronzeVal;
    [HideInInspector]
    public int silverVal;
    [HideInInspector]
    public int goldVal;
    [HideInInspector]
    public int resultMedal;
    [HideInInspector]
    public int popupLine = 1;
    public bool isChallGuide;

    /// <summary>
    /// Kill count a locked bar 3 displays as its target, and for bar 4 the count shown against
    /// get100KillMkCnt.
    /// </summary>
    public int line3UnlockVal = 400;
    public int line4UnlockVal = 7;

    public void NewCheck() {
        // The chain stops at the first flag that is true. The marker goes off only when all four
        // flags are false.
        if (DataManager.Instance.gameData.isChall1New) {
            newImg.SetActive(true);
        } else if(DataManager.Instance.gameData.isChall2New) {
            newImg.SetActive(true);
        } else if (DataManager.Instance.gameData.isChall3New) {
            newImg.SetActive(true);
        } else if (DataManager.Instance.gameData.isChall4New) {
            newImg.SetActive(true);
        } else {
            newImg.SetActive(false);
        }
    }

    public void EnterRoom(bool isEnter) {
        if (isEnter) {
            anim.SetTrigger("Tri_In");
        } else {
            anim.SetTrigger("Tri_Out");
        }

        // The bars are refreshed on both entering and leaving the room.
        DisplayBarInfo();
    }

    public void ChallengeUnlock(int idx) {
        DataManager.Instance.ChallengeUnlock(idx);
        string slotTex = string.Empty;
        // Only idx 1 also starts the guide. Any idx other than 1, 2 or 3 uses the fourth text.
        if (idx == 1) {
            slotTex = LanguageInput.Instance.popChallUnlock1;
            //시계 가이드를 시작하자
            StartCoroutine(ChallGuide());
        }
        else if (idx == 2) {
            slotTex = LanguageInput.Instance.popChallUnlock2;
        }
        else if (idx == 3) {
            slotTex = LanguageInput.Instance.popChallUnlock3;
        }
        else {
            slotTex = LanguageInput.Instance.popChallUnlock4;
        }

        GameManager.Instance.MakePopUpRecord(slotTex, 5, 1);

        NewCheck();
    }

    IEnumerator ChallGuide()
    {
        isChallGuide = true;

        TutorialCtrl.Instance.texGuide5L1.text = LanguageInput.Instance.guide5L1;
        TutorialCtrl.Instance.texGuide5L2.text = LanguageInput.Instance.guide5L2;

        // The dark overlay is moved just after the option button in sibling order, where later
        // siblings draw on top. The challenge button is then placed at the overlay's index and the
        // garage button one before it, to set their drawing order around the overlay.
        UIManager.Instance.guideBlack.transform.SetSiblingIndex(UIManager.Instance.btnOptionTr.GetSiblingIndex()+1);
        UIManager.Instance.btnChallTr.SetSiblingIndex(UIManager.Instance.guideBlack.transform.GetSiblingIndex());
        UIManager.Instance.garageBtnTr.transform.SetSiblingIndex(UIManager.Instance.guideBlack.transform.GetSiblingIndex() - 1);
        // The speech bubble and overlay appear 0.3 seconds after the reordering.
        yield return new WaitForSeconds(0.3f);
        UIManager.Instance.speech5.SetActive(true);
        UIManager.Instance.guideBlack.SetActive(true);
        UIManager.Instance.animSpeech5.SetTrigger("Tri_In");
    }


    void DisplayBarInfo() {
        challBar1.LockUnLockCheck();
        challBar2.LockUnLockCheck();
        challBar3.LockUnLockCheck();
        challBar4.LockUnLockCheck();
    }

    public void MedalCalcul(int score) {
        // Example with thresholds 50/100/150: a score of 30 gives 3 and 100 gives 1. With all
        // thresholds still 0, any non-negative score gives 2.
        if(score >= bronzeVal && score < silverVal) {
            resultMedal = 0;
        } else if (score >= silverVal && score < goldVal) {
            resultMedal = 1;
        } else if (score >= goldVal) {
            resultMedal = 2;
        } else {
            resultMedal = 3;
        }
    }
}
