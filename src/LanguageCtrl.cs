/*
 * Runs the language popup. On enable it records the device language and, after three seconds,
 * loads the text file for the saved language type into LanguageInput and highlights the matching
 * button. FirstLanguage maps the device language to a starting type and saves it. ChangeLanguage
 * stores a chosen type, reloads the text, rebuilds task data and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/****************************
* LanguageCtrl
* Detail : 언어 창 안에 버튼들 closef
* ***************************/
public class LanguageCtrl : MonoBehaviour
{
    Animator anim;
    SystemLanguage sysLanguage;

    public enum LanType { ENGLISH, KOREA, JAPAN, VIETNAM }
    public LanguageBtn[] btns;

    private void OnEnable()
    {
        anim = transform.GetComponent<Animator>();
        sysLanguage = Application.systemLanguage;

        // This runs on every enable, so each reopening schedules another delayed SetLanguage.
        StartCoroutine(SysDelay());
    }

    IEnumerator SysDelay()
    {
        yield return new WaitForSeconds(3f);          //로그인창갔다 메인 들어오기 때문에 시간 넉넉히잡음
        SetLanguage();
    }

    public void FirstLanguage()
    {
        // Only Korean and Japanese are detected; every other system language, Vietnamese included,
        // starts as English.
        switch (sysLanguage)                            //첫 언어 설정
        {
            case SystemLanguage.Korean:
                DataManager.Instance.gameData.lanType = LanType.KOREA;
                break;
            case SystemLanguage.Japanese:
                DataManager.Instance.gameData.lanType = LanType.JAPAN;
                break;
            default:
                DataManager.Instance.gameData.lanType = LanType.ENGLISH;
                break;
        }

        DataManager.Instance.Save();
    }

    private void SetLanguage()                                  //첫 언어 설정
    {
        // A type outside these four cases leaves langSource as it was before LanguageSetting runs.
        switch (DataManager.Instance.gameData.lanType)
        {
            case LanType.ENGLISH:
                LanguageInput.Instance.langSource = Resources.Load("Local/Lang_Eng") as TextAsset;
                break;
            case LanType.KOREA:
                LanguageInput.Instance.langSource = Resources.Load("Local/Lang_Kor") as TextAsset;
                break;
            case LanType.JAPAN:
                LanguageInput.Instance.langSource = Resources.Load("Local/Lang_Jap") as TextAsset;
                break;
            case LanType.VIETNAM:
                LanguageInput.Instance.langSource = Resources.Load("Local/Lang_Vnm") as TextAsset;
                break;
        }
        LanguageInput.Instance.LanguageSetting();
        ButtonSet();
    }

    private void ButtonSet()                                    //버튼 디스플레이
    {
        // Only the button whose type equals the saved type is marked selected and made
        // non-clickable; every other button is re-enabled.
        for (int i = 0; i < btns.Length; i++)                   //선택된 버튼과 선택되지 않은 버튼 Interactable
        {
            if (btns[i].type == DataManager.Instance.gameData.lanType)
            {
                btns[i].isSelected = true;
                btns[i].BtnOn();
            }
            else
            {
                btns[i].isSelected = false;
                btns[i].BtnOff();
            }
        }
    }

    public void PopUpOn()
    {
        anim.SetTrigger("Tri_In");
    }

    public void PopUpClose()
    {
        anim.SetTrigger("Tri_Out");
        UIManager.Instance.isLangOn = false;
        SoundManager.Instance.OnClick(1);
    }

    public void ChangeLanguage(LanType _type)                   //설정창의 버튼으로 변경 시 
    {
        DataManager.Instance.gameData.lanType = _type;
        SetLanguage();

        // Called after SetLanguage has loaded the new source, in this order; saving comes last.
        TaskManager.Instance.SetTask();
        TaskManager.Instance.ReadyTask();
        TaskManager.Instance.ResetTask();
        DataManager.Instance.Save();
    }
}
