/*
 * Shows one health icon as empty, half or full from hpVal and, on each UICtrl call, plays a damage
 * or gain animation when the value differs from the last call; HpDanger switches a separate
 * warning animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPIconCtrl : MonoBehaviour
{
    public Image upImg;             //모드미
    public Image downImg;           //모드
    public float hpVal;             // 체력게이지
    private float pastHpVal = 0;    // 과거의 체력게이지
    [HideInInspector]
    public Animator anim;
    void OnEnable()
    {
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Only exactly 0 and exactly 0.5 select the empty and half states; any other value, such as
    /// 0.25, shows the full icon. Because pastHpVal starts at 0, a first call with hpVal 1 fires
    /// Tri_Get.
    /// </summary>
    public void UICtrl()    // 체력 상황에따른 UI이미지 조정 및 드라마틱(?) 하게 보여주기위한 애니메이션
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        if (hpVal == 0)
        {
            upImg.enabled = false;
            downImg.enabled = true;
        }
        else if (hpVal == 0.5f)
        {
            upImg.enabled = true;
            upImg.fillAmount = 0.5f;
            downImg.enabled = true;
        }
        else
        {
            upImg.enabled = true;
            upImg.fillAmount = 1;
            downImg.enabled = false;
        }
        if (pastHpVal > hpVal)
        {
            anim.SetTrigger("Tri_Dmg");
        }
        else if (pastHpVal < hpVal)
        {
            anim.SetTrigger("Tri_Get");
        }
        pastHpVal = hpVal;
    }

    public void HpDanger(bool isOn)         // 체력경고 애니메이션
    {
        if (isOn)
        {
            anim.SetBool("B_Warnning", true);
            anim.SetTrigger("Tri_Warnning");
        }
        else
        {
            anim.SetBool("B_Warnning", false);
            anim.SetTrigger("Tri_Warnning");
        }
    }
}
