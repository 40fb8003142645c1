/*
 * Drives one upgrade button, either HP or POW, for the selected character. SetPrice looks up the
 * cost of the next level from a fixed table and writes it to the label. It then enables the button
 * only if it is unlocked and affordable. OnClick passes that price to PlaneInfoDispCtrl's HP or
 * power upgrade, plays effects, and on the first click during the upgrade guide fades the guide
 * out. SetPrice must run before a click so that price matches the current level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// 업그레이드 버튼 컨트롤러
/// </summary>
public class UpgradeBtn : MonoBehaviour {
    public enum UPTYPE {
        HP,
        POW
    }
    public PlaneInfoDispCtrl pInfoDispCtr;
    public UPTYPE type;
    //버튼
    public Button btn;
    //가격 텍스트
    public Text texPrice;
    //가격
    public int price = 0;
    //버튼 애니메이션
    public Animator anim;
    //버튼 잠금 해제 여부 판정
    public bool isGet = false;


    /// <summary>
    /// The button, the first Text on this object or its children, and the animator are fetched on
    /// each enable. These replace any values assigned in the Inspector.
    /// </summary>
    private void OnEnable() {
        btn         = transform.GetComponent<Button>();
        texPrice    = transform.GetComponentInChildren<Text>();
        anim        = transform.GetComponent<Animator>();
    }

    /// <summary>
    /// 버튼 가격 설정
    /// </summary>
    /// <param name="btnLv">비행기의 레벨</param>
    public void SetPrice(int btnLv) {
        // Example: at level 2 an HP button costs 250 and a POW button costs 180, while level 0
        // costs 30 for both. Level 4 shows MAX at price 0.
        switch (btnLv) {
            case 0:
                price = 30;
                texPrice.text = price.ToString();
                break;
            case 1:
                if (type == UPTYPE.HP)
                    price = 120;
                else
                    price = 80;
                texPrice.text = price.ToString();
                break;
            case 2:
                if (type == UPTYPE.HP)
                    price = 250;
                else
                    price = 180;
                texPrice.text = price.ToString();
                break;
            case 3:
                if (type == UPTYPE.HP)
                    price = 390;
                else
                    price = 300;
                texPrice.text = price.ToString();
                break;
            case 4:
                price = 0;
                texPrice.text = "MAX";
                break;
            // For a level outside 0–4, price and label keep their previous values, and the check
            // below uses that old price.
            default:
                break;
        }

        //버튼이 가격을 지불할 수 없다면 버튼 비활성화
        if (DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getCoins >= price && price > 0 && isGet) {
            btn.enabled = true;
            anim.SetTrigger("Tri_Blink");
        } else {
            btn.enabled = false;
            anim.SetTrigger("Tri_Off");
        }
    }

    /// <summary>
    /// 강화버튼을 클릭했을때(체력강화,공격강화)
    /// </summary>
    public void OnClick() {
        SoundManager.Instance.Upgrade();
        // No coins are deducted in this method; the price is only handed to UpHP or UpPow.
        if (type == UPTYPE.HP) {
            pInfoDispCtr.UpHP(price);
            GarageManager.Instance.UpgradeEff(true);
        } else {
            pInfoDispCtr.UpPow(price);
            GarageManager.Instance.UpgradeEff(false);
        }
        anim.SetTrigger("Tri_OnClick");


        // The flag is cleared before the coroutine starts, so a second click can't start the fade
        // again.
        if (GameManager.Instance.isUpGGuideOn) {
            GameManager.Instance.isUpGGuideOn = false;
            StartCoroutine(GuideOff());
        }
    }
    /// <summary>
    /// 강화 설명 디스플레이 끄기
    /// </summary>
    /// <returns></returns>
    IEnumerator GuideOff() {
        UIManager.Instance.animSpeech4.SetTrigger("Tri_Out");
        UIManager.Instance.animGarageBlack.SetTrigger("Tri_Out3");
        // The objects are deactivated only after the wait, so the Tri_Out animations can play. If
        // this object is disabled during the wait, the coroutine stops and they stay active.
        yield return new WaitForSeconds(2); //델레이
        UIManager.Instance.speech4.SetActive(false);
        UIManager.Instance.garageBlack.SetActive(false);
    }
}
