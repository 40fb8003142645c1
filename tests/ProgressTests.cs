using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main scene at the main menu, once the scripts have read the save (they wait 5 s).</summary>
public abstract class ProgressTest : SceneTest
{
    protected static GameManager GM { get { return GameManager.Instance; } }
    protected static ResultBarCtrl Bars { get { return ResultBarCtrl.Instance; } }

    protected ProgressTest() { EngineLoop.Run(2f); }

    // 적기를 떨어뜨릴 때마다 게임이 세는 대로
    protected static void Kill(int n)
    {
        for (int i = 0; i < n; i++) DataManager.Instance.KillCntCtrl(true);
    }

    // 적의 총알이 비행기를 떨어뜨린다: 게임 오버, 지급, 결과 화면까지
    protected static void Die(float more = 0f)
    {
        GM.pc.OnDamage(1f, 1f, 99f, false, true);
        EngineLoop.Run(8f + more);
    }

    protected static ResultBar Bar(ResultBarCtrl.BarType type)
    {
        return Bars.madeBars.FirstOrDefault(b => b.type == type);
    }

    // 바의 버튼, 보상 방이 지급하고 돌아오기 버튼
    protected static void Claim(ResultBar bar)
    {
        bar.btn.onClick.Invoke();
        EngineLoop.Run(4f);
        Assert.True(RewardRoomManager.Instance.backBtn.activeSelf);
        GM.CloseRewardRoom();
        EngineLoop.Run(1f);
    }
}

public class ProgressTests : ProgressTest
{
    static int[] OpenTasks()
    {
        return TaskManager.Instance.currTasks.Select(t => (int)t[0]).ToArray();
    }

    // 23: the run's kills count down on the result screen; at the mark the level rises (the count waits
    // for the level icon animation's event), and the level's coins are paid from the result bar.
    [Fact]
    public void KillsCountDownToLevelUpAndItsCoinsArePaid()
    {
        GM.StartBtn();
        EngineLoop.Run(2f);
        Kill(10);
        Die();
        Assert.Equal(2, Char.levStep);
        Assert.Equal(70, Data.lvUPReward);
        Assert.Equal(16, Data.nextLvKillCnt);
        Assert.Equal(2, DataManager.Instance.killCnt);

        GameObject icon = UIManager.Instance.animCalculLevelUp.gameObject;
        (icon.GetComponent<AnimEvent>() ?? icon.AddComponent<AnimEvent>()).LevelIconChange();
        EngineLoop.Run(2f);
        Assert.Equal(2, Data.currLvKillCnt);
        Assert.Equal(14, Saved().chars[0].remainKillCnt);

        ResultBar bar = Bar(ResultBarCtrl.BarType.REWARD_LevUp);
        int coins = Char.getCoins;
        Claim(bar);
        Assert.Equal(coins + 70, Char.getCoins);
        Assert.Equal(0, Data.lvUPReward);
        Assert.Equal(LanguageInput.Instance.resultNextLv + "14 KILL", bar.textInfo.text);
    }

    // Kills needed = round(50n / (n + 50)) * 8 for level number n; a remainder saved from an unfinished
    // level is kept; from 86 on there is no count.
    [Theory]
    [InlineData(1, 1, 0, 8, 8)]
    [InlineData(2, 5, 0, 64, 64)]
    [InlineData(17, 5, 0, 248, 248)]
    [InlineData(1, 2, 5, 16, 5)]
    [InlineData(18, 1, 0, 0, 0)]
    public void KillsNeededFollowTheLevelNumber(int level, int step, int remain, int needed, int remainAfter)
    {
        Char.level = level;
        Char.levStep = step;
        Char.remainKillCnt = remain;
        Data.nextLvKillCnt = 0;
        LevelUpManager.Instance.SetKillCount();
        Assert.Equal(needed, Data.nextLvKillCnt);
        Assert.Equal(remainAfter, Char.remainKillCnt);
        Assert.Equal(needed == 0, Data.isFullLv);
        Assert.Equal(needed != 0, UIManager.Instance.grpKillExp.activeSelf);
    }

    // The coins are for the level number just finished (70, 50, 45, then 35); after step 5 the rank rises.
    [Theory]
    [InlineData(2, 50, 1, 3)]
    [InlineData(3, 45, 1, 4)]
    [InlineData(5, 35, 2, 1)]
    public void LevelRewardByLevelNumberAndRankUpAfterStepFive(int step, int coins, int level, int nextStep)
    {
        Char.levStep = step;
        Char.remainKillCnt = 0;
        LevelUpManager.Instance.SetKillCount();
        DataManager.Instance.killCnt = Data.nextLvKillCnt;
        LevelUpManager.Instance.CalculateLevelUp();
        EngineLoop.Run(5f);
        Assert.Equal(coins, Data.lvUPReward);
        Assert.Equal(level, Char.level);
        Assert.Equal(nextStep, Char.levStep);
        Assert.Equal(level == 2, Char.historys.Any(h => h.script == LanguageInput.Instance.popRankUp));
    }

    // 24: after a run the free-coin bar pays 50 coins through the reward room, then not for 5 hours.
    [Fact]
    public void FreeCoinBarPaysFiftyThenWaitsFiveHours()
    {
        Data.isGetDailyReward = false;
        Data.getDailyTime = DateTime.Now;
        GM.StartBtn();
        EngineLoop.Run(2f);
        Die();
        ResultBar bar = Bar(ResultBarCtrl.BarType.REWARD_FreeCoin);
        int coins = Char.getCoins;
        Claim(bar);
        Assert.Equal(coins + 50, Char.getCoins);
        Assert.InRange(Data.freeCoinTime, DateTime.UtcNow.AddHours(4.9), DateTime.UtcNow.AddHours(5));
        Assert.Equal(LanguageInput.Instance.resultNextFree + "5" + LanguageInput.Instance.resultTime, bar.textInfo.text);

        GM.GameOverResetGame();
        EngineLoop.Run(3f);
        GM.StartBtn();
        EngineLoop.Run(2f);
        Die();
        Assert.Null(Bar(ResultBarCtrl.BarType.REWARD_FreeCoin));
    }

    // Bars by priority, three at most: level-up, garage (200 coins), daily; free coin not after a level-up
    // or daily bar; the coin ad not after a free-coin or daily bar. With nothing due line 0 falls back (here
    // to a rebuild with a sale due). Each bar slides in once.
    [Theory]
    [InlineData(true, 200, true, true, true, "REWARD_LevUp,SP_Garage,REWARD_Daily")]
    [InlineData(false, 0, true, true, true, "REWARD_Daily")]
    [InlineData(false, 0, false, true, true, "REWARD_FreeCoin")]
    [InlineData(false, 0, false, false, true, "REWARD_AD")]
    [InlineData(false, 0, false, false, false, "AD_NOVIDEO,AD_NOVIDEO")]
    public void ResultBarsComeInOrderOfPriority(bool levelUp, int coins, bool daily, bool freeCoin, bool coinAd, string bars)
    {
        Data.isGetlvUpReward = levelUp;
        Char.getCoins = coins;
        Data.isGetDailyReward = daily;
        Data.getDailyTime = daily ? DateTime.MinValue : DateTime.Now;
        Data.freeCoinTime = freeCoin ? DateTime.UtcNow.AddMinutes(-1) : DateTime.UtcNow.AddHours(5);
        Bars.timeGetCoinAD = coinAd ? DateTime.Now.AddMinutes(-1) : DateTime.Now.AddMinutes(5);
        Bars.ResultMake();
        Assert.Equal(bars, string.Join(",", Bars.madeBars.Select(b => b.type)));
        EngineLoop.Run(2f);
        Assert.All(Bars.madeBars, b => Assert.Single(b.anim.triggers, t => t.EndsWith("toM")));
    }

    // With 200 coins the garage bar leads to the random box.
    [Fact]
    public void GarageBarLeadsToTheRandomBox()
    {
        Char.getCoins = 200;
        Bars.ResultMake();
        Bar(ResultBarCtrl.BarType.SP_Garage).btn.onClick.Invoke();
        EngineLoop.Run(1f);
        Assert.Equal(GameManager.ROOMSTATE.RANDOMBOX, GM.roomState);
    }

    // A sale comes first once its 3 minutes are up: an image line, then its text with the sell button,
    // which opens the shop at that offer (only the plane package is left unbought here).
    [Fact]
    public void SaleBarOpensTheShopAtItsOffer()
    {
        Bars.isSellNOAD = Bars.isSellNoVideoAD = Bars.isSellUFO = true;
        typeof(ResultBarCtrl).GetField("timeADCycle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Bars, DateTime.Now.AddMinutes(-1));
        Bars.ResultMake();
        Assert.Equal(new[] { ResultBarCtrl.BarType.AD_PAK, ResultBarCtrl.BarType.AD_PAK }, Bars.madeBars.Take(2).Select(b => b.type));
        Assert.Null(Bars.madeBars[0].btn);
        Assert.Equal(LanguageInput.Instance.resultPPackage, Bars.madeBars[1].textInfo.text);

        Bars.madeBars[1].btn.onClick.Invoke();
        EngineLoop.Run(1f);
        Assert.Equal(GameManager.ROOMSTATE.SHOP, GM.roomState);
        Assert.Equal(4340f, ShopManager.Instance.contentsRect.localPosition.y);
    }

    // The coin-ad bar pays 50 coins after the rewarded video, or at once when video ads were bought off.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CoinAdBarPaysFifty(bool noVideoAds)
    {
        Data.noVideoADS = noVideoAds;
        Data.isGetDailyReward = false;
        Data.getDailyTime = DateTime.Now;
        Data.freeCoinTime = DateTime.UtcNow.AddHours(5);
        Bars.timeGetCoinAD = DateTime.Now.AddMinutes(-1);
        GM.StartBtn();
        EngineLoop.Run(2f);
        Die();
        ResultBar bar = Bar(ResultBarCtrl.BarType.REWARD_AD);
        int coins = Char.getCoins;
        Claim(bar);
        Assert.Equal(coins + 50, Char.getCoins);
        Assert.True(Bars.timeGetCoinAD > DateTime.Now.AddMinutes(5));
    }

    // 25: the daily bar opens the gift room (day playDay and the six after); its gift is paid and
    // playDay rises; the same day brings no second gift.
    [Fact]
    public void DailyGiftPaysTodaysGiftOnceADay()
    {
        GM.StartBtn();
        EngineLoop.Run(2f);
        Die();
        ResultBar bar = Bar(ResultBarCtrl.BarType.REWARD_Daily);
        bar.btn.onClick.Invoke();
        EngineLoop.Run(1f);
        Assert.Equal(GameManager.ROOMSTATE.DAILYGIFT, GM.roomState);
        DailyGiftBar[] days = DailyGiftCtrl.Instance.bars;
        Assert.Equal(Enumerable.Range(1, days.Length), days.Select(d => d.dayVal));
        Assert.Equal("120", days[0].textGiftVal.text);

        int coins = Char.getCoins;
        GM.DailyGiftResult();
        EngineLoop.Run(4f);
        Assert.Equal(coins + 120, Char.getCoins);
        Assert.Equal(2, Data.playDay);
        GM.CloseRewardRoom();
        EngineLoop.Run(1f);
        Assert.StartsWith(LanguageInput.Instance.resultNextDaily, bar.textInfo.text);

        GM.GameOverResetGame();
        EngineLoop.Run(3f);
        GM.StartBtn();
        EngineLoop.Run(2f);
        Die();
        Assert.Null(Bar(ResultBarCtrl.BarType.REWARD_Daily));
        Assert.Equal(2, Saved().playDay);
    }

    // Coins from the table, gems on days past 3 with day % 3 == 1, a plane on days 6, 15 and 30.
    [Theory]
    [InlineData(2, DailyGiftCtrl.GIFTTYPE.COIN, 65)]
    [InlineData(7, DailyGiftCtrl.GIFTTYPE.GEM, 40)]
    [InlineData(6, DailyGiftCtrl.GIFTTYPE.PLANE, 0)]
    public void DailyGiftByDay(int day, DailyGiftCtrl.GIFTTYPE type, int val)
    {
        Data.playDay = day;
        Bars.ResultMake();
        Bar(ResultBarCtrl.BarType.REWARD_Daily).btn.onClick.Invoke();
        EngineLoop.Run(1f);
        Assert.Equal(type, GM.dailyGiftType);
        int coins = Char.getCoins, gems = Char.getGems;
        GM.DailyGiftResult();
        EngineLoop.Run(4f);
        Assert.Equal(day + 1, Data.playDay);
        Assert.Equal(coins + (type == DailyGiftCtrl.GIFTTYPE.COIN ? val : 0), Char.getCoins);
        Assert.Equal(gems + (type == DailyGiftCtrl.GIFTTYPE.GEM ? val : 0), Char.getGems);
        if (type == DailyGiftCtrl.GIFTTYPE.PLANE)
        {
            int plane = RandomBoxManager.Instance.goodsPlanes[0];
            Assert.Contains(plane, Data.getPlanes);
            Assert.Equal(plane, Data.selPlaneId);
            Assert.Equal(GameManager.ROOMSTATE.GARAGE, GM.roomState);
            Assert.Equal(LanguageInput.Instance.popDailyPlane, UIManager.Instance.textPopup.text);
        }
    }

    // A new calendar day since the last gift sets the gift flag on a result screen; the next one shows the daily bar.
    [Fact]
    public void NewCalendarDayBringsTheDailyBarBack()
    {
        Data.isGetDailyReward = false;
        Data.getDailyTime = DateTime.Now.AddDays(-1);
        Bars.ResultMake();
        Assert.True(Data.isGetDailyReward);
        Bars.ResultMake();
        Assert.NotNull(Bar(ResultBarCtrl.BarType.REWARD_Daily));
    }

    // 26: three open tasks; downing an enemy plane clears task 0 (date, log entry with its coins, saved);
    // after the run the next task takes its place, marked new.
    [Fact]
    public void DownedEnemyClearsTaskZeroAndTheNextTaskOpensAfterTheRun()
    {
        Assert.Equal(new[] { 0, 1, 2 }, OpenTasks());
        GM.StartBtn();
        EngineLoop.Run(3f);
        EnemyBase enemy = EngineLoop.AllObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<EnemyBase>()).First(e => e != null);
        enemy.OnDamage(1f, 1f, 999f, false, false);
        Assert.True(TaskManager.Instance.taskClear[0]);
        DataInfo.HistoryData entry = Char.historys.Last();
        Assert.Equal(LanguageInput.Instance.task0, entry.script);
        Assert.Equal(5, entry.getCoin);
        Assert.Equal(DateTime.Today, Saved().chars[0].taskDatas[0].completDate.Date);

        Die();
        Assert.Equal(new[] { 3, 1, 2 }, OpenTasks());
        TaskBarCtrl bar = TaskManager.Instance.taskBars[0];
        Assert.Equal(LanguageInput.Instance.task3, bar.taskText.text);
        Assert.True(bar.newImg.activeSelf);
    }

    // A condition met for a task that is not open (score 100, task 22) clears nothing.
    [Fact]
    public void TaskNotOpenIsNotCleared()
    {
        GM.StartBtn();
        EngineLoop.Run(1f);
        DataManager.Instance.ScoreCtrl(100);
        Assert.False(TaskManager.Instance.taskClear[22]);
        Assert.DoesNotContain(Char.historys, h => h.script == LanguageInput.Instance.task22);
    }

    // When the last three are done no task opens, and the all-done entry (10 coins) is logged once.
    [Fact]
    public void LastTasksDoneLogTheAllDoneEntryOnce()
    {
        Char.taskDatas.Clear();
        for (int i = 0; i < 30; i++)
            Char.taskDatas.Add(new DataInfo.TaskData { id = i, completDate = i < 27 ? DateTime.Now : DateTime.MinValue });
        TaskManager.Instance.ReadyTask();
        TaskManager.Instance.SetupTaskBar();
        Assert.Equal(new[] { 27, 28, 29 }, OpenTasks());

        foreach (int id in new[] { 27, 28, 29 }) TaskManager.Instance.TaskCheck(id, 5);
        TaskManager.Instance.ResetTask();
        TaskManager.Instance.ResetTask();
        Assert.Empty(OpenTasks());
        Assert.Single(Char.historys, h => h.getCoin == 10);
        Assert.True(Char.isTaskClear);
    }

    // 27: the log book shows kills, mines and planes from the save; an entry's coins are paid once.
    [Fact]
    public void LogBookShowsTheSaveAndPaysAnEntryOnce()
    {
        Char.kill = 99;
        Char.mineDestroy = 3;
        GM.StartBtn();
        EngineLoop.Run(1f);
        Kill(1);
        DataManager.Instance.KillCntCtrl(false);
        Die();
        GM.GameOverResetGame();
        EngineLoop.Run(3f);

        UIManager.Instance.LogBook(true);
        EngineLoop.Run(1f);
        LogBookManager log = LogBookManager.Instance;
        Assert.Equal(GameManager.ROOMSTATE.LOGBOOK, GM.roomState);
        Assert.Equal("100", log.kills.text);
        Assert.Equal("4", log.mineDestroy.text);
        Assert.Equal("1 / " + DataManager.Instance.planes.pcPlanes.Length, log.getPlanes.text);

        HistoryBar bar = log.scrollContents.GetComponentsInChildren<HistoryBar>().Last();
        Assert.Equal(LanguageInput.Instance.popTotal + "100" + LanguageInput.Instance.popKill, bar.taskTitle.text);
        Assert.True(log.newImg.activeSelf);
        int coins = Char.getCoins;
        bar.OnClickGetGoods();
        EngineLoop.Run(2f);
        Assert.Equal(coins + 5, Char.getCoins);
        Assert.False(log.newImg.activeSelf);

        // 다음 시작: 항목은 받을 것 없이 다시 만들어진다
        EngineLoop.UnloadScene();
        MainScene.Build();
        MainScene.RunToMainMenu();
        EngineLoop.Run(2f);
        UIManager.Instance.LogBook(true);
        EngineLoop.Run(1f);
        bar = LogBookManager.Instance.scrollContents.GetComponentsInChildren<HistoryBar>().Last();
        Assert.False(bar.animBtn.GetComponent<Image>().enabled);
        bar.OnClickGetGoods();
        EngineLoop.Run(2f);
        Assert.Equal(coins + 5, Char.getCoins);
    }

    // Flight time: minutes and seconds under an hour, then hours and minutes, three digits from 10 h.
    [Theory]
    [InlineData(0, 5, 7, "05 M 07")]
    [InlineData(3, 7, 0, "3 H 07 M")]
    [InlineData(12, 30, 0, "012 H 30 M")]
    public void FlightHoursShownByTheirSize(int h, int m, int s, string shown)
    {
        Char.flightHours = new TimeSpan(h, m, s);
        UIManager.Instance.LogBook(true);
        Assert.Equal(shown, LogBookManager.Instance.flightHours.text);
    }
}
