/*
 * Builds the daily gift rows starting at the saved play day. Row i gets day playDay + i and a gift
 * chosen by GiftCtrl's day rules, and row 0's gift is copied to GameManager as today's gift. The
 * value arrays are filled in OnEnable, so MakeDailyGiftBars needs the object to have been enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftCtrl : Singleton<DailyGiftCtrl> {
    public enum GIFTTYPE { COIN,GEM,PLANE};

    public DailyGiftBar[] bars;
    public int todayIndex;
    public Sprite coinImg;
    public Sprite gemImg;
    public Sprite planeImg;

    private int[] coinVals;
    private int[] gemVals;

    private void OnEnable() {
        coinVals = new int[] { 70, 65, 80, 75, 80, 65, 90, 60, 80};
        gemVals = new int[] { 30, 40, 35 };
    }

    public void MakeDailyGiftBars() {
        
        todayIndex = DataManager.Instance.gameData.playDay;

        for (int i = 0; i < bars.Length; i++) {
            bars[i].dayVal = todayIndex + i;

            GiftCtrl(todayIndex + i, bars[i]);

            // This read comes after GiftCtrl, so the copied type and value are already set for row
            // 0.
            if(i ==0) {
                GameManager.Instance.dailyGiftType = bars[i].giftType;
                GameManager.Instance.dailyGiftVal = bars[i].giftVal;
            }

        }
    }

    void GiftCtrl(int _day,DailyGiftBar _bar) {
        int idx = 0;
        // Days 6, 15 and 30 give a plane. Other days with remainder 1 above 3 give gems: day 7
        // gives idx (2 - 1) % 3 = 1, which is 40. Everything else gives coins: day 1 gives 120,
        // and day 11 gives idx 10 % 9 = 1, which is 65.
        if(_day ==6 || _day ==15 || _day == 30) {
            _bar.giftType = GIFTTYPE.PLANE;
            _bar.giftVal = _day;
        } else if(_day % 3 == 1 && _day > 3) {
            _bar.giftType = GIFTTYPE.GEM;
            idx = (_day / 3 -1) % gemVals.Length;
            _bar.giftVal = gemVals[idx];
        }else {
            _bar.giftType = GIFTTYPE.COIN;
            idx = (_day -1) % coinVals.Length;

            if(_day == 1) {
                _bar.giftVal = 120;
            } else {
                _bar.giftVal = coinVals[idx];
            }
        }

        _bar.DisplayBarInfo();
    }


}
