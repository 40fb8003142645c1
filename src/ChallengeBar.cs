/*
 * Drives one row of the challenge list. On enable it writes the medal thresholds, waits a second,
 * then reads its challenge's unlock flag, new flag and best score from DataManager's game data.
 * LockUnLockCheck picks the fields for the bar's type, BarCtrl switches the locked or unlocked
 * visuals and the button, and DisplayInfo writes the best score and medal or the unlock progress.
 * A click clears the new flag, starts challenge 1-4 through GameManager, gives this bar's
 * thresholds to ChallengeManager for scoring, refreshes the shared new marker and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ChallengeBar : MonoBehaviour {
    /// <summary>
    /// The declared order matches the challenge numbers 1-4 used in the isChallN, isChallNNew and
    /// bestChallN fields and in ChllageStart.
    /// </summary>
    public enum ChallengeType { TIMEATT,MISSILE,ONEKILL,SLIME};
    public ChallengeType type;

    public GameObject lockGrp;
    public GameObject lockGrp2;
    public GameObject unlockGrp;

    public bool isNew;

    public Image barImage;
    public GameObject newImg;
    public Image medalImage;
    /// <summary>
    /// These tints are assigned only in OnEnable, so BarCtrl depends on OnEnable having run first.
    /// </summary>
    Color colorClose;
    Color colorOpen;

    Button btn;
    public Text texUnLockVal;

    public Text textBest;
    public Text textBronze;
    public Text textSilver;
    public Text textGold;

    private bool isUnLock;
    /// <summary>
    /// Holds 1-4 for the bar's type and is set by LockUnLockCheck for DisplayInfo to read; while it
    /// is still 0, DisplayInfo writes nothing.
    /// </summary>
    int lineNum;

    /// <summary>
    /// A best score in [bronzeVal, silverVal) gives bronze, in [silverVal, goldVal) silver, and
    /// goldVal or more gold. With the defaults, a best of 120 gives silver.
    /// </summary>
    public int bronzeVal = 50;
    public int silverVal = 100;
    public int goldVal = 150;

    void OnEnable() {
        colorClose = new Color(0.18f, 0.18f, 0.18f, 1f);
        colorOpen = Color.white;

        // These components are cached here because BarCtrl recolours the image and toggles the
        // button.
        barImage = transform.GetComponent<Image>();
        btn = transform.GetComponent<Button>();

        textBronze.text = bronzeVal.ToString();
        textSilver.text = silverVal.ToString();
        textGold.text = goldVal.ToString();

        // OnEnable runs on every enable, so the saved data is read again each time the list is
        // shown.
        StartCoroutine(LoadDelay());
    }

    IEnumerator LoadDelay()
    {
        // This hides the marker before the check. BarCtrl turns it back on only for an unlocked
        // bar whose new flag is set.
        newImg.SetActive(false);
        
        yield return new WaitForSeconds(1f);
        LockUnLockCheck();

    }

    /// <summary>
    /// 잠금해제 여부에 따라 버튼바 모양 바꿔주기!
    /// </summary>
    public void LockUnLockCheck() {
        // Each case sets isNew before calling BarCtrl, because BarCtrl reads isNew to decide
        // whether to show the new marker.
        switch (type) {
            case ChallengeType.TIMEATT:
                if (DataManager.Instance.gameData.isChall1) {
                    if(DataManager.Instance.gameData.isChall1New) {
                        isNew = true;
                    } else {
                        isNew = false;
                    }
                    BarCtrl(true);
                    isUnLock = true;
                } else {
                    BarCtrl(false);
                    isUnLock = false;
                }
                lineNum = 1;
                break;
            case ChallengeType.MISSILE:
                if (DataManager.Instance.gameData.isChall2) {
                    if (DataManager.Instance.gameData.isChall2New) {
                        isNew = true;
                    } else {
                        isNew = false;
                    }
                    BarCtrl(true);
                    isUnLock = true;
                } else {
                    BarCtrl(false);
                    isUnLock = false;
                }
                lineNum = 2;
                break;
            case ChallengeType.ONEKILL:
                if (DataManager.Instance.gameData.isChall3) {
                    if (DataManager.Instance.gameData.isChall3New) {
                        isNew = true;
                    } else {
                        isNew = false;
                    }
                    BarCtrl(true);
                    isUnLock = true;
                } else {
                    BarCtrl(false);
                    isUnLock = false;
                }
                lineNum = 3;
                break;
            case ChallengeType.SLIME:
                if (DataManager.Instance.gameData.isChall4) {
                    if (DataManager.Instance.gameData.isChall4New) {
                        isNew = true;
                    } else {
                        isNew = false;
                    }
                    BarCtrl(true);
                    isUnLock = true;
                } else {
                    BarCtrl(false);
                    isUnLock = false;
                }
                lineNum = 4;
                break;
        }

        // This must follow the switch, because DisplayInfo branches on the lineNum and isUnLock
        // values set there.
        DisplayInfo();
    }

    void DisplayInfo() {
        DataInfo.GameData gameData = DataManager.Instance.gameData;

        // For an unlocked line the best score picks a medal through the threshold chain. A best
        // below bronzeVal calls MedalDisp with nothing, so medalImage is left unchanged.
        if (lineNum == 1) {
            if (isUnLock) {
                textBest.text = gameData.bestChall1.ToString();
                if (gameData.bestChall1 >= bronzeVal && gameData.bestChall1 < silverVal) {
                    MedalDisp(0);
                }
                else if (gameData.bestChall1 >= silverVal && gameData.bestChall1 < goldVal) {
                    MedalDisp(1);
                }
                else if (gameData.bestChall1 >= goldVal) {
                    MedalDisp(2);
                }
            } else {
                texUnLockVal.text = ((gameData.chars[gameData.selChar].level - 1) * 5 + gameData.chars[gameData.selChar].levStep).ToString() + "Lv";
            }
        } else if (lineNum == 2) {
            if (isUnLock) {
                textBest.text = gameData.bestChall2.ToString();
                if (gameData.bestChall2 >= bronzeVal && gameData.bestChall2 < silverVal) {
                    MedalDisp(0);
                }
                else if (gameData.bestChall2 >= silverVal && gameData.bestChall2 < goldVal) {
                    MedalDisp(1);
                }
                else if (gameData.bestChall2 >= goldVal) {
                    MedalDisp(2);
                }
            }
        } else if(lineNum == 3) {
            if (isUnLock) {
                textBest.text = gameData.bestChall3.ToString();
                if (gameData.bestChall3 >= bronzeVal && gameData.bestChall3 < silverVal) {
                    MedalDisp(0);
                }
                else if (gameData.bestChall3 >= silverVal && gameData.bestChall3 < goldVal) {
                    MedalDisp(1);
                }
                else if (gameData.bestChall3 >= goldVal) {
                    MedalDisp(2);
                }
            }else {
                texUnLockVal.text = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].kill.ToString()+" / "+ ChallengeManager.Instance.line3UnlockVal.ToString();
            }
        } else if(lineNum == 4) {
            if (isUnLock) {
                textBest.text = gameData.bestChall4.ToString();
                if (gameData.bestChall4 >= bronzeVal && gameData.bestChall4 < silverVal) {
                    MedalDisp(0);
                }
                else if (gameData.bestChall4 >= silverVal && gameData.bestChall4 < goldVal) {
                    MedalDisp(1);
                }
                else if (gameData.bestChall4 >= goldVal) {
                    MedalDisp(2);
                }
            }else {
                texUnLockVal.text = DataManager.Instance.gameData.get100KillMkCnt.ToString() + " / " + ChallengeManager.Instance.line4UnlockVal.ToString();
            }
        }
    }

    public void MedalDisp(int medalNum) {
        // medalNum 0, 1 or 2 indexes ChallengeManager.medalSources, so that array needs at least
        // three sprites.
        medalImage.sprite = ChallengeManager.Instance.medalSources[medalNum];
    }

    /// <summary>
    /// 버튼바 잠금 여부에 따라 컬러와 기능을 on off 해준다
    /// </summary>
    void BarCtrl(bool isUnLock) {
        // The parameter shadows the field of the same name; callers set the field themselves right
        // after this call.
        if (isUnLock) {
            lockGrp.SetActive(false);
            // lockGrp2 is optional on a bar, so it is touched only when assigned.
            if(lockGrp2 != null) {
                lockGrp2.SetActive(false);
            }
            unlockGrp.SetActive(true);
            barImage.color = colorOpen;
            btn.enabled = true;
            // The locked branch never touches newImg, so it stays as LoadDelay left it, hidden.
            if (isNew) {
                newImg.SetActive(true);
            }
        } else {
            lockGrp.SetActive(true);
            if (lockGrp2 != null) {
                lockGrp2.SetActive(true);
            }
            unlockGrp.SetActive(false);
            barImage.color = colorClose;
            // Disabling the Button component stops clicks on a locked bar, so OnClickBtn cannot
            // start a locked challenge.
            btn.enabled = false;
        }
    }

    public void OnClickBtn() {
        SoundManager.Instance.PlaneBaseSound(8f);
        GameManager.Instance.GamePlaySoundStart();

        switch (type) {
            case ChallengeType.TIMEATT:
                // Clearing both the local flag and the saved flag keeps the marker from coming
                // back at the next check; the flag is saved at the end of this method.
                if (isNew) {
                    isNew = false;
                    DataManager.Instance.gameData.isChall1New = false;
                    newImg.SetActive(false);
                }
                GameManager.Instance.ChllageStart(1);
                break;
            case ChallengeType.MISSILE:
                if (isNew) {
                    isNew = false;
                    DataManager.Instance.gameData.isChall2New = false;
                    newImg.SetActive(false);
                }
                GameManager.Instance.ChllageStart(2);
                break;
            case ChallengeType.ONEKILL:
                if (isNew) {
                    isNew = false;
                    DataManager.Instance.gameData.isChall3New = false;
                    newImg.SetActive(false);
                }
                GameManager.Instance.ChllageStart(3);
                break;
            case ChallengeType.SLIME:
                if (isNew) {
                    isNew = false;
                    DataManager.Instance.gameData.isChall4New = false;
                    newImg.SetActive(false);
                }
                GameManager.Instance.ChllageStart(4);
                break;
        }

        // MedalCalcul in ChallengeManager scores the run with these values, so each bar can carry
        // its own thresholds.
        ChallengeManager.Instance.bronzeVal = this.bronzeVal;
        ChallengeManager.Instance.silverVal = this.silverVal;
        ChallengeManager.Instance.goldVal = this.goldVal;

        // This runs after the flag is cleared, so the shared marker turns off once no challenge is
        // new.
        ChallengeManager.Instance.NewCheck();

        BackGroundManager.Instance.StartStage(false);
        // Saving last persists the cleared new flag along with whatever the start calls changed.
        DataManager.Instance.Save();
    }
}
