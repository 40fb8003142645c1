/*
 * Fills one log-book row with a title, a formatted date, a reward amount and a tint, and lets the
 * player claim the reward. Claiming passes the coin amount, the button position and the row id to
 * LogBookManager. It then hides the button and, if speech2 is showing, plays its exit animation
 * before disabling it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class HistoryBar : MonoBehaviour
{
    public Text taskTitle;
    public Text date;

    private Image barImg;
    public Animator animBtn;
    private Image btnImg;

    public int id;
    private int coin;

    private Color originColor;
    private Color blueColor = new Color(0, 0.9f, 0.98f, 0.3f);
    private Color redColor = new Color(1, 0.3f, 0.3f, 0.3f);
    
    private void OnEnable()
    {
        btnImg = animBtn.transform.GetComponent<Image>();
        barImg = transform.GetComponent<Image>();
        // The prefab colour is kept so that barColor 0 can restore it.
        originColor = barImg.color;
    }
    public void MakeHistoryBar(string _title, DateTime _date, int getCoin, int idx, int barColor)
    {
        id = idx;
        taskTitle.text = _title;
        date.text = _date.ToString("yy/MM/dd HH:mm");

        coin = getCoin;

        // A zero reward hides the claim button; a nonzero reward does not re-enable it.
        if(getCoin == 0)
        {
            btnImg.enabled = false;
        }
        // 0 keeps the original tint, 1 tints blue, and any other value tints red.
        if(barColor == 0)
        {
            barImg.color = originColor;
        }
        else if(barColor == 1)
        {
            barImg.color = blueColor;
        }
        else
        {
            barImg.color = redColor;
        }
    }
    public void OnClickGetGoods()
    {
        LogBookManager.Instance.GetGoods(coin, animBtn.transform.position, id);

        animBtn.SetTrigger("Tri_Get");

        btnImg.enabled = false;

        if(UIManager.Instance.speech2.activeSelf)
        {
            StartCoroutine(CloseSpeech2());
        }
        GameManager.Instance.FadeFlashBang(2);

        SoundManager.Instance.GetHistoryGift();
    }
    IEnumerator CloseSpeech2()
    {
        UIManager.Instance.animSpeech2.SetTrigger("Tri_Out");
        UIManager.Instance.animLogBookBlack.SetTrigger("Tri_Out2");
        // The objects are disabled two seconds later, which gives both exit animations time to
        // play.
        yield return new WaitForSeconds(2f);
        UIManager.Instance.speech2.SetActive(false);
        UIManager.Instance.logBookBlack.SetActive(false);
    }
}
