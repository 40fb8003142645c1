/*
 * Keeps the selected character's log book: a scrolling list of history bars, a badge for unclaimed
 * coins, and statistics such as flight time and kills. Saved history is rebuilt into bars one
 * second after Start. MakeHistory appends both a record and a bar, growing the list by one
 * 170-unit row each time. GetGoods claims a bar's coins, zeroing the record and paying the coins
 * out one by one. FlightHourCheck measures combat time between a start call and a stop call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogBookManager : Singleton<LogBookManager>
{
    public HistoryBar barSource;
    public GameObject scrollContents;
    private GridLayoutGroup scLayoutG;
    public GameObject newImg;

    public Animator animGoods;
    public Animator animCoinGrp;
    public Text goodsVal;

    public Text flightHours;
    public Text getPlanes;
    public Text kills;
    public Text mineDestroy;
    public Text coins;
    public Text gems;
    private DateTime combatStartTime;

    private void Start()
    {
        scrollContents.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        newImg.SetActive(false);
        scLayoutG = scrollContents.GetComponent<GridLayoutGroup>();

        // 0.5625 is a 9:16 portrait ratio, and bar width scales with how far the screen departs
        // from it: 1080x1920 keeps 1275, while 1080x2340 gives a factor of about 0.82 and a width
        // of roughly 1046.
        float measureRate = 0.5625F;
        float resolutionRate = (float)Screen.width / (float)Screen.height;
        float rateIdx = resolutionRate / measureRate;
        scLayoutG.cellSize = new Vector2(1275F * rateIdx, 160F);

        StartCoroutine(LogBookMakeDelay());
    }

 
    IEnumerator LogBookMakeDelay()
    {
        yield return new WaitForSeconds(1.0F);
        MakeFirstHistoryBar();
    }

    public void MakeHistory(string _title, DateTime _date, int getCoin, int barColor)  
    {
        List<DataInfo.HistoryData> historys = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].historys;
        DataInfo.HistoryData newHistory = new DataInfo.HistoryData();
        newHistory.script = _title;
        newHistory.getDate = _date;
        newHistory.getCoin = getCoin;
        newHistory.barColor = barColor;
        historys.Add(newHistory);
        newImg.SetActive(true);

        HistoryBar bar = Instantiate(barSource, scrollContents.transform);
        // The bar gets its index into the history list, which GetGoods later uses to clear that
        // record's coins.
        bar.MakeHistoryBar(_title, _date, getCoin, historys.Count - 1, barColor);
        // Grid rows and content height grow together so the scroll view fits each new bar.
        scrollContents.transform.GetComponent<GridLayoutGroup>().constraintCount++;
        scrollContents.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 170F);

        DataManager.Instance.Save();
    }

    private void MakeFirstHistoryBar()  //첫 시작시 바 생성
    {
        List<DataInfo.HistoryData> historys = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].historys;

        for (int i = 0; i < historys.Count; i++)
        {
            HistoryBar bar = Instantiate(barSource, scrollContents.transform);
            bar.MakeHistoryBar(historys[i].script, historys[i].getDate, historys[i].getCoin, i, historys[i].barColor);
            scrollContents.transform.GetComponent<GridLayoutGroup>().constraintCount++;
            scrollContents.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 170F);
        }

        NewDisplay();
    }

    private void NewDisplay()
    {
        List<DataInfo.HistoryData> historys = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].historys;
        newImg.gameObject.SetActive(false);

        for (int i = 0; i < historys.Count; i++)
        {
            // Any record with coins still to claim keeps the badge on; claimed records have
            // getCoin zero.
            if (historys[i].getCoin > 0)
            {
                newImg.SetActive(true);
                break;
            }
        }
    }


    public void ReflashData()
    {
        TimeSpan timeSpan = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].flightHours;
        int hours = (int)timeSpan.TotalHours;

        if (hours == 0)
        {
            // Under one hour this shows minutes and seconds; under ten hours it shows one-digit
            // hours and minutes, so 2 h 5 min gives 2 H 05 M; otherwise hours are padded to three
            // digits.
            flightHours.text = string.Format("{0:00} M {1:00}", timeSpan.Minutes, timeSpan.Seconds);
        }
        else if (hours < 10)
        {
            flightHours.text = string.Format("{0:0} H {1:00} M", hours, timeSpan.Minutes);
        }
        else
        {
            flightHours.text = string.Format("{0:000} H {1:00} M", hours, timeSpan.Minutes);
        }

        getPlanes.text = DataManager.Instance.gameData.getPlanes.Count.ToString() + " / " + DataManager.Instance.planes.pcPlanes.Length.ToString();
        kills.text = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].kill.ToString();
        mineDestroy.text = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].mineDestroy.ToString();
    }

    public void FlightHourCheck(bool isStart)
    {
        // A stop call adds the time since the last start call, measured in UTC, to the character's
        // total and saves.
        if (isStart)
        {
            combatStartTime = DateTime.UtcNow;
        }
        else
        {
            TimeSpan flightTime = DateTime.UtcNow.Subtract(combatStartTime);
            DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].flightHours += flightTime;
            DataManager.Instance.Save();
        }
    }

    public void GetGoods(int _getCoin, Vector3 pos, int idx)
    {
        List<DataInfo.HistoryData> historys = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].historys;
        goodsVal.text = "+" + _getCoin.ToString();
        animGoods.SetTrigger("Tri_Get");
        animGoods.transform.position = pos;
        // Zeroing the record stops the same coins from being claimed twice, and turns the badge
        // off once none remain.
        historys[idx].getCoin = 0;
        StartCoroutine(PlusCoin(_getCoin));
        NewDisplay();
    }

    private IEnumerator PlusCoin(int coin)
    {
        int remainCoin = coin;
        // After a 0.3 second pause, coins arrive one every 0.08 seconds, so 35 coins take about
        // 3.1 seconds in all.
        yield return new WaitForSeconds(0.3F);

        while (remainCoin > 0)
        {
           DataManager.Instance.CoinCtrl(1);
           animCoinGrp.SetTrigger("Tri_Get");
           remainCoin--;
           yield return new WaitForSeconds(0.08F);
        }
    }
}
