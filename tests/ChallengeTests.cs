/*
 * Drives the four challenge modes through the running engine on top of ProgressTest. Helpers map a
 * mode number 1..4 to its bar, unlock flag and best score. A mode is started by pressing the main
 * menu's challenge button, waiting a second, then clicking that mode's bar. Tests play a mode to
 * its end and check the best score, the medal, the result bar and any plane granted. Other tests
 * check that each mode opens at its mark and not one step short of it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeTests : ProgressTest
{
    static ChallengeManager CM { get { return ChallengeManager.Instance; } }

    static ChallengeBar BarOf(int mode)
    {
        // The mode number is 1-based: mode 1 picks challBar1, and 0 or 5 would throw on the array
        // index.
        return new[] { CM.challBar1, CM.challBar2, CM.challBar3, CM.challBar4 }[mode - 1];
    }

    static bool Unlocked(int mode)
    {
        return new[] { Data.isChall1, Data.isChall2, Data.isChall3, Data.isChall4 }[mode - 1];
    }

    static int Best(int mode)
    {
        return new[] { Data.bestChall1, Data.bestChall2, Data.bestChall3, Data.bestChall4 }[mode - 1];
    }

    static bool Active(string prefab)
    {
        // Matches by name prefix, so "E_Plane_WW1_A_" finds any numbered clone. Only objects
        // active in the hierarchy count.
        return EngineLoop.AllObjects.Any(g => g.activeInHierarchy && g.name.StartsWith(prefab));
    }

    // 메인 메뉴의 도전 버튼, 그 다음 모드의 바
    static void StartChallenge(int mode)
    {
        GM.ChallengeBtn();
        EngineLoop.Run(1f);
        BarOf(mode).OnClickBtn();
    }

    // 21: time attack runs its own waves until its 60 s clock runs out; the best and a gold medal are
    // kept, and the first gold brings a challenge plane to the garage.
    [Fact]
    public void TimeAttackRunsOutItsClockKeepsBestAndFirstGoldGrantsChallengePlane()
    {
        Data.isChall1 = true;
        StartChallenge(1);
        Assert.Equal(GameManager.PLAYTYPE.TIMEATT, GM.playType);
        EngineLoop.Run(5f);
        Assert.True(Active("E_Plane_WW1_A_0"));

        DataManager.Instance.ScoreCtrl(160);
        // The 60 s clock runs out within this run and the plane dies; 8 s more reach the result,
        // where 160 is a new best above the 150 gold mark.
        EngineLoop.Run(60f);
        Assert.Equal(Plane.PLANESTATE.DEAD, GM.pc.state);
        EngineLoop.Run(8f);
        Assert.Equal(160, Data.bestChall1);
        // medalSources is indexed by the medal: 0 bronze, 1 silver, 2 gold. A value of 3 means no
        // medal and no result bar.
        Assert.Equal(2, CM.resultMedal);
        ResultBar medal = Bar(ResultBarCtrl.BarType.CHALLENGE_Result);
        Assert.Same(CM.medalSources[2], medal.imgMedal.sprite);
        Assert.True(Char.isChallTimeAttGold);

        GM.GameOverResetGame();
        EngineLoop.Run(3f);
        int plane = RandomBoxManager.Instance.challPlanes[0];
        Assert.Equal(GameManager.ROOMSTATE.GARAGE, GM.roomState);
        Assert.Contains(plane, Data.getPlanes);
        Assert.Equal(plane, Data.selPlaneId);
        Assert.Equal(1, Char.challPlane);
        Assert.Equal(LanguageInput.Instance.popChallPlane, UIManager.Instance.textPopup.text);
    }

    // The other three modes: their own waves and HP, the best kept only when beaten, the medal by the
    // bar's 50 / 100 / 150, and a gold already won brings no second plane (back to the challenge room).
    [Theory]
    [InlineData(2, "Enemy_Missile_A", 0.5f, 60, 50, 60, 0, false)]
    [InlineData(3, "E_Plane_WW1_A_", 0.5f, 0, 49, 49, 3, false)]
    [InlineData(4, "Enemy_Slime", 3f, 0, 120, 120, 1, false)]
    [InlineData(3, "E_Plane_WW1_A_", 0.5f, 0, 150, 150, 2, true)]
    public void ChallengeModeRunsItsWavesKeepsBestAndGivesMedal(int mode, string enemy, float hp, int before, int score, int best, int medal, bool goldBefore)
    {
        Data.isChall2 = Data.isChall3 = Data.isChall4 = true;
        Data.bestChall2 = Data.bestChall3 = Data.bestChall4 = before;
        // One flag sets all three golds. In the last row the earlier gold means no second plane,
        // so the return goes to the challenge room.
        Char.isChallMissGold = Char.isChallOneKillGold = Char.isChallSlimeGold = goldBefore;
        StartChallenge(mode);
        Assert.Equal((GameManager.PLAYTYPE)mode, GM.playType);
        // As the rows give, modes 2 and 3 start the plane on 0.5 HP and mode 4 starts it on 3.
        Assert.Equal(hp, GM.pc.currHP);
        EngineLoop.Run(4f);
        Assert.True(Active(enemy));

        DataManager.Instance.ScoreCtrl(score);
        Die();
        // The best only rises. In the mode-2 row, a score of 50 under the earlier 60 leaves 60. In
        // the mode-3 row from 0, 49 becomes the best but earns medal 3.
        Assert.Equal(best, Best(mode));
        Assert.Equal(medal, CM.resultMedal);
        ResultBar bar = Bar(ResultBarCtrl.BarType.CHALLENGE_Result);
        if (medal == 3) Assert.Null(bar);
        else Assert.Same(CM.medalSources[medal], bar.imgMedal.sprite);

        // Counted before the reset, so any plane granted would show as a larger count.
        int planes = Data.getPlanes.Count;
        GM.GameOverResetGame();
        EngineLoop.Run(3f);
        Assert.Equal(GameManager.ROOMSTATE.CHALLENGE, GM.roomState);
        Assert.Equal(planes, Data.getPlanes.Count);
        Assert.Equal(0, Char.challPlane);
    }

    // 22: each challenge opens on its own mark, with a "new" badge, a log entry, and its bar unlocked.
    static void AssertUnlocked(int mode)
    {
        Assert.True(Unlocked(mode));
        Assert.True(CM.newImg.activeSelf);
        DataInfo.HistoryData entry = Char.historys.Last();
        string[] texts = { LanguageInput.Instance.popChallUnlock1, LanguageInput.Instance.popChallUnlock2, LanguageInput.Instance.popChallUnlock3, LanguageInput.Instance.popChallUnlock4 };
        Assert.Equal(texts[mode - 1], entry.script);
        Assert.Equal(5, entry.getCoin);

        GM.ChallengeBtn();
        EngineLoop.Run(1f);
        ChallengeBar bar = BarOf(mode);
        Assert.True(bar.unlockGrp.activeSelf);
        Assert.True(bar.newImg.activeSelf);
        bar.OnClickBtn();
        Assert.False(bar.newImg.activeSelf);
        Assert.False(CM.newImg.activeSelf);
    }

    [Fact]
    public void TimeAttackOpensAtLevelNumberFive()
    {
        // With levStep 4, SetKillCount sets the kills needed for the next step; the bar shows
        // "4Lv" until the fifth is reached.
        Char.levStep = 4;
        LevelUpManager.Instance.SetKillCount();
        GM.ChallengeBtn();
        EngineLoop.Run(1f);
        Assert.Equal("4Lv", CM.challBar1.texUnLockVal.text);
        GM.ChallengeExit();
        EngineLoop.Run(1f);

        GM.StartBtn();
        EngineLoop.Run(1f);
        // Killing exactly the needed count and then dying raises levStep to 5, which opens time
        // attack.
        Kill(Data.nextLvKillCnt);
        Die(4f);
        Assert.Equal(5, Char.levStep);
        AssertUnlocked(1);
    }

    [Fact]
    public void MissileOpensOnTimeAttackSilver()
    {
        Data.isChall1 = true;
        StartChallenge(1);
        EngineLoop.Run(4f);
        DataManager.Instance.ScoreCtrl(100);
        // 타임 어택에서 맞을 때마다 시계가 10초 준다: 여섯 번이면 끝
        for (int i = 0; i < 6; i++)
        {
            GM.pc.OnDamage(1f, 1f, 1f, false, true);
            EngineLoop.Run(0.2f);
        }
        Assert.Equal(Plane.PLANESTATE.DEAD, GM.pc.state);
        // 12 s more lets the death reach the result, where a score of 100 earns silver (1).
        EngineLoop.Run(12f);
        Assert.Equal(1, CM.resultMedal);
        AssertUnlocked(2);
    }

    [Fact]
    public void OneHitOneKillOpensOnTheFourHundredthKill()
    {
        // 399 kills plus the one kill below make the 400th, the mark for mode 3.
        Char.kill = 399;
        GM.ChallengeBtn();
        EngineLoop.Run(1f);
        Assert.Equal("399 / 400", CM.challBar3.texUnLockVal.text);
        GM.ChallengeExit();
        EngineLoop.Run(1f);

        GM.StartBtn();
        Kill(1);
        EngineLoop.Run(1f);
        AssertUnlocked(3);
    }

    [Fact]
    public void SlimeAttackOpensWhenTheSeventhPlaneReachesAHundredKills()
    {
        // Six planes are already at 100 kills; the selected plane at 99 becomes the seventh after
        // one more kill.
        Data.get100KillMkCnt = 6;
        Char.pDatas[Data.selPlaneId].killCnt = 99;
        GM.ChallengeBtn();
        EngineLoop.Run(1f);
        Assert.Equal("6 / 7", CM.challBar4.texUnLockVal.text);
        GM.ChallengeExit();
        EngineLoop.Run(1f);

        GM.StartBtn();
        Kill(1);
        EngineLoop.Run(1f);
        AssertUnlocked(4);
    }

    // Short of the mark nothing opens: the 399th kill, the sixth plane at 100 kills, a time-attack bronze.
    [Fact]
    public void NothingOpensShortOfTheMark()
    {
        // Each count stays one short: 398 + 1 = 399 kills, 5 + 1 = 6 planes at 100, and a score of
        // 99 is only bronze (0), not the silver mode 2 needs.
        Char.kill = 398;
        Data.get100KillMkCnt = 5;
        Char.pDatas[Data.selPlaneId].killCnt = 99;
        Data.isChall1 = true;
        StartChallenge(1);
        EngineLoop.Run(4f);
        Kill(1);
        DataManager.Instance.ScoreCtrl(99);
        for (int i = 0; i < 6; i++)
        {
            GM.pc.OnDamage(1f, 1f, 1f, false, true);
            EngineLoop.Run(0.2f);
        }
        EngineLoop.Run(12f);
        Assert.Equal(0, CM.resultMedal);
        Assert.Equal(399, Char.kill);
        Assert.Equal(6, Data.get100KillMkCnt);
        Assert.False(Data.isChall2 || Data.isChall3 || Data.isChall4);
    }
}
