/*
 * One row of the daily gift list. OnEnable looks up its child text and image components by name.
 * DisplayBarInfo, called by DailyGiftCtrl after it sets dayVal, giftType and giftVal, writes the
 * day, the amount and the right icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftBar : MonoBehaviour {
    public DailyGiftCtrl.GIFTTYPE giftType;
    public Text textDayVal;
    public Text textDay;
    public Text textGiftVal;
    public Image icon;
    public Image icon2;
    public int dayVal;
    public int giftVal;

    void OnEnable() {
        // Transform.Find returns null for a missing child name, so a row without these exact child
        // names throws here.
        textDayVal = this.transform.Find("Text_dayVal").GetComponent<Text>();
        textDay = this.transform.Find("Text_day").GetComponent<Text>();
        textGiftVal = this.transform.Find("Text_val").GetComponent<Text>();
        icon = this.transform.Find("Image_icon").GetComponent<Image>();
        icon2 = this.transform.Find("Image_icon2").GetComponent<Image>();
    }

    public void DisplayBarInfo() {
        textDayVal.text = dayVal.ToString();
        textDay.text = LanguageInput.Instance.day;
        textDay.font = LanguageInput.Instance.setFont;
        textGiftVal.text = giftVal.ToString();

        if (giftType == DailyGiftCtrl.GIFTTYPE.COIN) {
            icon.enabled = true;
            icon.sprite = DailyGiftCtrl.Instance.coinImg;
            icon2.enabled = false;
        }
        if (giftType == DailyGiftCtrl.GIFTTYPE.GEM) {
            icon.enabled = true;
            icon.sprite = DailyGiftCtrl.Instance.gemImg;
            icon2.enabled = false;
        }
        // A plane gift uses the second icon and blanks the amount text, since GiftCtrl stores the
        // day number in giftVal for planes.
        if(giftType == DailyGiftCtrl.GIFTTYPE.PLANE) {
            icon.enabled = false;
            icon2.enabled = true;
            icon2.sprite = DailyGiftCtrl.Instance.planeImg;
            textGiftVal.text = string.Empty;
        }
    }
}
