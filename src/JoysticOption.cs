/*
 * Lets the player place the in-game joystick on the left, right or middle, marking the chosen
 * button and shifting a joystick preview sideways. On start it waits five seconds before reading
 * the saved choice and drawing it. Each button handler writes the new choice into game data,
 * redraws and saves at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


/*****************************
* 조이스틱 설정
* Detail : 조작 설정
* ***************************/
public class JoysticOption : MonoBehaviour
{
    public enum JOYPOSITION { LEFT, RIGHT, MIDDLE }
    JOYPOSITION joyPos;

    public GameObject leftBtn;
    public GameObject middleBtn;
    public GameObject rightBtn;

    public Transform selectImgTr;
    public Transform joysticTr;

    private void Start()
    {
        StartCoroutine(SysDelay());
    }

    IEnumerator SysDelay()
    {
        yield return new WaitForSeconds(5f);          //로그인창갔다 메인 들어오기 때문에 시간 넉넉히잡음
        joyPos = DataManager.Instance.gameData.joyPos;
        SetSelPosition();
    }

    private void SetSelPosition()
    {
        if (joyPos == JOYPOSITION.LEFT)
        {
            // Reparenting first and zeroing localPosition afterwards centres the marker on the
            // chosen button, because the zero is taken relative to the new parent.
            selectImgTr.SetParent(leftBtn.transform);
            // x becomes -220, 220 or 0 in parent units, while y and z are kept.
            joysticTr.localPosition = new Vector3(-220, joysticTr.localPosition.y, joysticTr.localPosition.z);
        }
        else if (joyPos == JOYPOSITION.RIGHT)
        {
            selectImgTr.SetParent(rightBtn.transform);
            joysticTr.localPosition = new Vector3(220, joysticTr.localPosition.y, joysticTr.localPosition.z);
        }
        else
        {
            selectImgTr.SetParent(middleBtn.transform);
            joysticTr.localPosition = new Vector3(0, joysticTr.localPosition.y, joysticTr.localPosition.z);
        }
        selectImgTr.localPosition = Vector3.zero;
    }

    public void OnClickLeft()
    {
        SoundManager.Instance.OnClick(0);
        // The chained assignment keeps the local field and the saved data equal before redrawing
        // and saving.
        joyPos = DataManager.Instance.gameData.joyPos = JOYPOSITION.LEFT;
        SetSelPosition();
        DataManager.Instance.Save();
    }

    public void OnClickRight()
    {
        SoundManager.Instance.OnClick(0);
        joyPos = DataManager.Instance.gameData.joyPos = JOYPOSITION.RIGHT;
        SetSelPosition();
        DataManager.Instance.Save();
    }

    public void OnClickMiddle()
    {
        SoundManager.Instance.OnClick(0);
        joyPos = DataManager.Instance.gameData.joyPos = JOYPOSITION.MIDDLE;
        SetSelPosition();
        DataManager.Instance.Save();
    }
}
