/*
 * Public parameterless methods that pass calls on to other managers: loading progress, random box
 * result, level icon change, popup reset, sounds and coin pickup. Two of them finish in a
 * coroutine. The random box path shows the garage and back buttons 0.2 s after a flash. GetCoin
 * shows a pickup icon, then after 0.6 s adds coins and hides the icon.
 */
using System.Collections;
using UnityEngine;

public class AnimEvent : MonoBehaviour
{
    GameObject getItemIcon;
    Animator animGetItemIcon;

    public void StartLoading()
    {
        GameManager.Instance.LoadingProgress();
    }
    public void RandomBoxGetPlane()
    {
        GameManager.Instance.FadeFlashBang(1);
        StartCoroutine(RndBoxResultDelay());
    }

    IEnumerator RndBoxResultDelay()
    {
        yield return new WaitForSeconds(0.2f);

        GameManager.Instance.GarageBtn(true);
        RandomBoxManager.Instance.backBtn.SetActive(true);
    }

    public void LevelIconChange()
    {
        LevelUpManager.Instance.LevelIconChangeIn();
    }
    
    public void PopupReset()
    {
        UIManager.Instance.animPopup.SetTrigger("Tri_Reset");
    }

    public void PlanePick()
    {
        SoundManager.Instance.PlanePick();
    }

    public void TurnRandomBoxHandle()
    {
        SoundManager.Instance.TurnHandle();
    }
    public void ShakeSound()
    {
        SoundManager.Instance.ShakeGacha();
    }
    public void RewardBoxSound()
    {
        SoundManager.Instance.RewardBox();
    }

    public void GetCoin()
    {
        // The icon is looked up by child name under ItemManager.secondCam on first use, then
        // cached with its Animator.
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Coin").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }
        getItemIcon.SetActive(true);
        animGetItemIcon.SetTrigger("Tri_GetCoin2");
        SoundManager.Instance.GetItem(0);
        StartCoroutine(DelGetItemIcon());
    }

    IEnumerator DelGetItemIcon()
    {
        yield return new WaitForSeconds(0.6f);
        // Coins are added when the icon hides, using the plane's coinMulti at that moment rather
        // than at pickup.
        DataManager.Instance.CoinCtrl(GameManager.Instance.pc.coinMulti);
        getItemIcon.SetActive(false);
    }
}
