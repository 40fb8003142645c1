/*
 * Plays whole runs of the game through its singleton managers, advancing the engine loop by hand
 * in thirtieth-of-a-second frames, and asserts on score, combo, payouts, saved character data, UI
 * text and pooled objects. There is no physics step, so hits are delivered by calling
 * EngineLoop.Trigger or Collide on the colliders of objects the game itself spawned. StartRun arms
 * a plane and presses start. RunUntil polls a condition once per frame against a time limit.
 * NextEnemy waits for a live enemy. ShootDown and ShotByEnemy pin an enemy in front of the plane
 * so that each of their loops lands exactly the hits a case counts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>A normal run: StartBtn from the main menu, the waves, shooting, damage, items, continue and payout.
/// There is no physics engine: the test calls OnTriggerEnter/OnCollisionEnter on the objects the game made.</summary>
public class RunTests : SceneTest
{
    /// <summary>
    /// Length of one simulated frame, used by every RunFrame here; RunUntil's limit divided by it
    /// gives its frame budget, so 10 s allows about 300 frames.
    /// </summary>
    const float Frame = 1f / 30f;
    /// <summary>
    /// These properties are read again on every access, so PC is whatever plane GameManager holds
    /// at that moment, including one rebuilt by MakePC or ContinueAd.
    /// </summary>
    static GameManager GM { get { return GameManager.Instance; } }
    static PlaneBase PC { get { return GameManager.Instance.pc; } }
    static DataManager DM { get { return DataManager.Instance; } }

    /// <summary>
    /// Builds a fresh snapshot list on each call; activeInHierarchy drops objects a pool has
    /// switched off, so returned bullets, items and enemies vanish from the result.
    /// </summary>
    static List<T> Live<T>() where T : Component
    {
        return EngineLoop.AllObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
    }

    /// <summary>
    /// Trigger and Collide take colliders, so every hit here goes through this lookup.
    /// </summary>
    static Collider Coll(Component c) { return c.GetComponent<Collider>(); }

    /// <summary>The start button on the main menu (or the given start, such as a challenge's), with the plane that
    /// the garage would have equipped.</summary>
    static void StartRun(int planeId = 0, System.Action start = null)
    {
        // Id 0 keeps the plane already built; any other id is first added to the owned planes and
        // selected, and MakePC then rebuilds the player plane from that choice.
        if (planeId != 0)
        {
            Data.getPlanes.Add(planeId);
            Data.selPlaneId = planeId;
            GM.MakePC();
        }
        // One second of frames passes before the start action runs; a caller's start delegate,
        // such as the challenge menu's, replaces StartBtn.
        EngineLoop.Run(1f);
        (start ?? GM.StartBtn)();
    }

    /// <summary>
    /// The caller's condition is checked before each frame, so one that already holds costs no
    /// frame. Once t reaches maxSeconds, the &amp;&amp; stops before done runs, and ok keeps its
    /// last result, which makes the assert fail the case.
    /// </summary>
    static void RunUntil(System.Func<bool> done, float maxSeconds)
    {
        bool ok = false;
        for (float t = 0; t < maxSeconds && !(ok = done()); t += Frame) EngineLoop.RunFrame(Frame);
        Assert.True(ok);
    }

    /// <summary>
    /// Returns the first active enemy in LIVE state that also passes the optional filter, waiting
    /// up to 60 s of frames; a filter such as e != target yields a second, different enemy.
    /// </summary>
    static EnemyBase NextEnemy(System.Func<EnemyBase, bool> which = null)
    {
        EnemyBase e = null;
        // The assignment inside the lambda is how the found enemy leaves the polling loop.
        RunUntil(() => (e = Live<EnemyBase>().FirstOrDefault(x => x.state == Plane.PLANESTATE.LIVE && (which == null || which(x)))) != null, 60f);
        return e;
    }

    /// <summary>Holds the enemy ahead of the plane, so the plane locks it and fires; each of its bullets reaches it.</summary>
    static void ShootDown(EnemyBase enemy) { ShootDown(enemy, () => enemy.state, 10f); }

    /// <summary>
    /// Generic form, so slimes and other non-EnemyBase targets can be shot down using their own
    /// state getter and a longer limit.
    /// </summary>
    static void ShootDown(Component target, System.Func<Plane.PLANESTATE> state, float limit)
    {
        RunUntil(() =>
        {
            // Re-placed before every frame, 5 units along the plane's facing, so the enemy's own
            // flight never takes it out of the plane's lock and fire.
            target.transform.position = PC.transform.position + PC.transform.forward * 5f;
            // Every player bullet with an enabled collider is triggered on the target, but only
            // while the target is still LIVE, so no hits land on the wreck in the same pass.
            foreach (BulletCtrl b in Live<BulletCtrl>().Where(b => b.fireOwner == FireCtrl.TYPE.PC && Coll(b).enabled))
                if (state() == Plane.PLANESTATE.LIVE) EngineLoop.Trigger(Coll(b), Coll(target));
            // Ends the wait once the target is DEAD; with no kill inside the limit, RunUntil fails
            // the case.
            return state() == Plane.PLANESTATE.DEAD;
        }, limit);
    }

    /// <summary>Holds the enemy ahead of the plane facing it until it fires; its first bullet reaches the plane.</summary>
    static void ShotByEnemy(EnemyBase enemy)
    {
        // Each frame the enemy is set 4 units ahead and turned to face the plane, so its gun bears
        // on the player.
        RunUntil(() =>
        {
            enemy.transform.position = PC.transform.position + PC.transform.forward * 4f;
            enemy.transform.LookAt(PC.transform);
            // Only the first enemy bullet with an enabled collider is used, and the loop ends
            // right after it hits, so one call lands exactly one hit.
            BulletCtrl b = Live<BulletCtrl>().FirstOrDefault(x => x.fireOwner == FireCtrl.TYPE.ENEMY && Coll(x).enabled);
            if (b == null) return false;
            EngineLoop.Trigger(Coll(b), Coll(PC));
            return true;
        }, 10f);
        // The enemy is then moved 100 units further along the plane's facing and 0.2 s is run
        // before the next call; the damage cases count one hit per call, such as two calls leaving
        // 1 HP.
        enemy.transform.position += PC.transform.forward * 100f;
        EngineLoop.Run(0.2f);
    }

    /// <summary>
    /// One ShotByEnemy per pass until the plane leaves LIVE, so the pass count depends on the HP
    /// and shield charges left.
    /// </summary>
    static void Die()
    {
        EnemyBase enemy = NextEnemy();
        while (PC.state == Plane.PLANESTATE.LIVE) ShotByEnemy(enemy);
    }

    /// <summary>An item dropped where ItemManager puts drops.</summary>
    static Item Drop(string name, Vector3 at)
    {
        // The position is handed to ItemManager.ItemPosOffset before the named item comes from the
        // pool; callers then trigger it on the plane's collider themselves.
        ItemManager.Instance.ItemPosOffset(0f, at);
        return ObjectPoolManager.Instance.Get(name).GetComponent<Item>();
    }

    // ---- 10. normal run ----

    [Fact]
    public void NormalRunShootsLockedEnemyDownAndScores()
    {
        // After the start button, the room is in PLAY, the plane is LIVE, and the first enemy
        // spawned is of the EASY type.
        StartRun();
        Assert.Equal(GameManager.ROOMSTATE.PLAY, GM.roomState);
        Assert.Equal(Plane.PLANESTATE.LIVE, PC.state);
        EnemyBase enemy = NextEnemy();
        Assert.Equal(EnemyBase.ENEMYTYPE.EASY, enemy.eType);

        ShootDown(enemy);
        // The kill came from real fire, so the magazine is below its maximum.
        Assert.True(PC.currBulletCnt < PC.maxBulletCnt);
        // One kill gives score 1, combo 1 and kill count 1, and the character's saved kill count
        // becomes 1; starting from a best of 0, that is a new record, shown as "1".
        Assert.Equal(1, DM.score);
        Assert.Equal(1, DM.combo);
        Assert.Equal(1, DM.killCnt);
        Assert.Equal(1, Saved().chars[0].kill);
        Assert.True(DM.isNewRecord);
        Assert.Equal("1", UIManager.Instance.textBest.text);

        // one shot down while it fires at the plane lets go of its trigger: the wreck fires no more
        EnemyBase shooter = NextEnemy();
        // The shooter is held facing the plane until its fire control reports firing; only then is
        // it shot down, so its trigger must be released on death.
        RunUntil(() =>
        {
            shooter.transform.position = PC.transform.position + PC.transform.forward * 5f;
            shooter.transform.LookAt(PC.transform);
            return shooter.fireCtrl.isFire;
        }, 10f);
        ShootDown(shooter);
        Assert.False(shooter.fireCtrl.isFire);
        // Over 90 frames, or 3 s, no enemy bullet may appear within 0.3 units of the wreck, which
        // is where a fresh shot from it would start.
        for (int i = 0; i < 90; i++)
        {
            EngineLoop.RunFrame(Frame);
            Assert.DoesNotContain(Live<BulletCtrl>(), b => b.fireOwner == FireCtrl.TYPE.ENEMY && Vector3.Distance(b.transform.position, shooter.transform.position) < 0.3f);
        }
    }

    [Fact]
    public void KillsInsideTheComboWindowMultiplyTheScore()
    {
        StartRun();
        ShootDown(NextEnemy());
        ShootDown(NextEnemy());
        // Each kill adds the current combo count: the first kill gives 1, and the second, inside
        // the window, gives 2, so the score is 3.
        Assert.Equal(2, DM.combo);
        Assert.Equal(1 + 2, DM.score);

        // 10.5 s with no kill lets the combo lapse to 0, so the next kill adds 1 and the score
        // becomes 4.
        EngineLoop.Run(10.5f);
        Assert.Equal(0, DM.combo);
        ShootDown(NextEnemy());
        Assert.Equal(3 + 1, DM.score);
    }

    [Fact]
    public void AnItemEnemyEscapesAfter70sOnceAndLeavesTheInRangeCount()
    {
        StartRun();
        // Waves are stopped so that the pooled item enemy below is the only enemy acting on the
        // in-range count.
        WaveManager.Instance.StopAllWave(true);
        EnemyBase item = ObjectPoolManager.Instance.Get("EnemyItemA").GetComponent<EnemyBase>();
        void Hold(float ahead)
        {
            item.transform.position = PC.transform.position + PC.transform.forward * ahead;
            item.transform.LookAt(PC.transform);
        }
        // the plane inside its fire cone, first within its range, then beyond it until it turns to escape
        RunUntil(() => { Hold(5f); return GM.hitAreaInEnemyCnt == 1; }, 5f);
        GameObject mass = null;
        RunUntil(() => { Hold(30f); return (mass = EngineLoop.AllObjects.FirstOrDefault(g => g.activeInHierarchy && g.name.StartsWith("Canvas_EscapeMass"))) != null; }, 75f);

        // 40 units off, its escape marker goes back to the pool once: handed on to another escape, it stays
        RunUntil(() => { Hold(50f); return !mass.activeSelf; }, 1f);
        GameObject next = null;
        // Up to five pool requests, until the pool hands out that same marker again; it stays
        // active for whatever took it.
        for (int i = 0; i < 5 && next != mass; i++) next = ObjectPoolManager.Instance.Get("Canvas_EscapeMass");
        Assert.Same(mass, next);
        // While the item enemy keeps escaping at 50 units, its earlier release must not switch off
        // the marker that was handed on; the enemy must deactivate within 7 s and leave the
        // in-range count at 0.
        RunUntil(() => { Hold(50f); Assert.True(mass.activeSelf); return !item.gameObject.activeSelf; }, 7f);
        Assert.Equal(0, GM.hitAreaInEnemyCnt);
    }

    [Fact]
    public void GrenadeHitsItsTargetFullyAndSplashesOnlyTheOthers()
    {
        // Plane id 9 fires Type10 shots, whose first player bullet is a grenade.
        StartRun(9);
        Assert.Equal(Plane.ATTTYPE.Type10, PC.attType);
        EnemyBase target = NextEnemy();
        EnemyBase near = NextEnemy(e => e != target);
        BulletCtrl grenade = null;
        RunUntil(() =>
        {
            target.transform.position = PC.transform.position + PC.transform.forward * 5f;
            // The second enemy is kept 1 unit to the right of the target, inside the splash.
            near.transform.position = target.transform.position + Vector3.right;
            return (grenade = Live<BulletCtrl>().FirstOrDefault(b => b.fireOwner == FireCtrl.TYPE.PC)) != null;
        }, 5f);
        Assert.Equal(BulletCtrl.BULLTYPE.GRENADE, grenade.bulletType);
        // The grenade is moved onto the target and triggered once, so each HP change below comes
        // from that single hit.
        grenade.transform.position = target.transform.position;

        EngineLoop.Trigger(Coll(grenade), Coll(target));
        // The target loses the full currPow, and its neighbour loses 30 % of it; with currPow 10,
        // the neighbour loses 3. The third argument is decimal precision.
        Assert.Equal(target.maxHP - PC.currPow, target.currHP, 3);
        Assert.Equal(near.maxHP - PC.currPow * 0.3f, near.currHP, 3);
    }

    [Fact]
    public void AHelicopterFliesAtTheShareOfItsTopSpeedThatTheStickAsks()
    {
        // The plane type is set before the run starts.
        PC.planeType = Plane.PLANETYPE.HELICOPTER;
        StartRun();
        EngineLoop.Run(2f);
        // the stick pushed 0.7 of its reach
        Vector2 from = new Vector2(960f, 540f);
        // A touch begins at screen point 960,540; the next frame moves it right by 0.7 of the
        // stick's radius.
        Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
        EngineLoop.RunFrame(Frame);
        Input.SetTouches(new Touch { position = from + new Vector2(GM.joyStick.radius * 0.7f, 0f), phase = TouchPhase.Moved });
        EngineLoop.Run(3f);
        // After 3 s, the stick reads 0.7 of its reach, and the current speed has settled at 0.7 of
        // maxSpeed, to one decimal.
        Assert.Equal(0.7f, GM.joyStick.Coordinates.magnitude, 2);
        Assert.Equal(PC.maxSpeed * 0.7f, PC.currSpeed, 1);
    }

    // ---- 11. coin and gem timers ----

    [Fact]
    public void LivePlayCountsACoinEvery15sAndAGemEvery60sAndThePayoutAddsThem()
    {
        int coins = Char.getCoins, gems = Char.getGems;
        StartRun();
        // The checks fall between ticks of the 15 s coin timer: no coin at 15.5 s after start, one
        // at 16.5 s, three by 61.5 s, along with the first gem.
        EngineLoop.Run(15.5f);
        Assert.Equal("0", GM.textRewardGetCoin.text);
        EngineLoop.Run(1f);
        Assert.Equal("1", GM.textRewardGetCoin.text);
        EngineLoop.Run(45f);
        Assert.Equal("3", GM.textRewardGetCoin.text);
        Assert.Equal("1", GM.textRewardGetGem.text);

        // After the death and 8 s, the payout adds the counted coins and gems to the character,
        // and the coins are written to the saved data.
        Die();
        EngineLoop.Run(8f);
        Assert.Equal(coins + 3, Char.getCoins);
        Assert.Equal(gems + 1, Char.getGems);
        Assert.Equal(coins + 3, Saved().chars[0].getCoins);
    }

    [Fact]
    public void PausedTimeDoesNotCountTowardTheCoin()
    {
        StartRun();
        // 10 s of play, 20 s paused, then 5 s more: paused time is excluded, so 15 s of live play
        // has not yet paid a coin, and 2 more seconds do.
        EngineLoop.Run(10f);
        UIManager.Instance.PauseBtn();
        EngineLoop.Run(20f);
        UIManager.Instance.PauseBtn();
        EngineLoop.Run(5f);
        Assert.Equal("0", GM.textRewardGetCoin.text);
        EngineLoop.Run(2f);
        Assert.Equal("1", GM.textRewardGetCoin.text);
    }

    // ---- 12. player damage, shield and death ----

    [Fact]
    public void EnemyHitsTakeShieldChargesThenHPAndZeroHPEndsTheRun()
    {
        // 다섯 번 더 만들면 (강화할 때처럼) 풀은 처음 쓴 비행기를 다시 준다
        GameObject first = PC.gameObject;
        // MakePC is called five times, so the plane object in use before the run is the one the
        // pool returns.
        for (int i = 0; i < 5; i++) GM.MakePC();
        Assert.Same(first, PC.gameObject);
        StartRun();
        EnemyBase enemy = NextEnemy();
        // One enemy bullet with no shield costs one HP and sets the player-damage flag.
        ShotByEnemy(enemy);
        Assert.Equal(2f, PC.currHP);
        Assert.True(DM.isPcDmg);

        // 4 s passes before the shield item is triggered on the plane, which fills it to the
        // game's maximum charge count.
        EngineLoop.Run(4f);
        EngineLoop.Trigger(Coll(Drop("ItemShield", PC.transform.position)), Coll(PC));
        Assert.Equal(GM.maxShieldVal, PC.shieldVal);
        // With a shield up, a hit takes one charge and leaves HP alone; the next two hits use the
        // last charge and then one HP.
        ShotByEnemy(enemy);
        Assert.Equal(1, PC.shieldVal);
        Assert.Equal(2f, PC.currHP);
        ShotByEnemy(enemy);
        ShotByEnemy(enemy);
        Assert.Equal(0, PC.shieldVal);
        Assert.Equal(1f, PC.currHP);

        // The hit that takes the last HP kills the plane, hides the pause button at once and stops
        // the waves; the game-over canvas shows after 3.5 s.
        ShotByEnemy(enemy);
        Assert.Equal(Plane.PLANESTATE.DEAD, PC.state);
        Assert.False(UIManager.Instance.pauseBtn.activeSelf);
        Assert.False(WaveManager.Instance.isWaveRun);
        EngineLoop.Run(3.5f);
        Assert.True(GM.canvasGameOver.enabled);
    }

    // ---- 13. continue ----

    /// <summary>A run worth a continue: 30 points.</summary>
    static void DieWith30Points()
    {
        // 30 points are added and the plane dies; after 3.5 s, the continue countdown reads 10.
        DM.ScoreCtrl(30);
        Die();
        EngineLoop.Run(3.5f);
        Assert.Equal("10", UIManager.Instance.textContinueCnt.text);
    }

    [Fact]
    public void ContinueAdRebuildsThePlaneAndResumesTheWaves()
    {
        StartRun();
        DieWith30Points();
        // The plane is dead with 0 HP.
        Assert.Equal(0f, PC.currHP);

        // an enemy ahead of the rebuilt plane from its first frame: the plane fires on it once its guns are set
        EnemyBase enemy = NextEnemy();
        GM.ContinueAd();
        RunUntil(() =>
        {
            enemy.transform.position = PC.transform.position + PC.transform.forward * 5f;
            return Live<BulletCtrl>().Any(b => b.fireOwner == FireCtrl.TYPE.PC);
        }, 1.5f);
        // The rebuilt plane is LIVE at full HP, and WaveManager refers to the new plane object.
        Assert.Equal(Plane.PLANESTATE.LIVE, PC.state);
        Assert.Equal(PC.currMaxHP, PC.currHP);
        Assert.Same(PC, WaveManager.Instance.pc);
        // The waves are still stopped right after the continue and running again within 3 s; the
        // room is back in PLAY with the 30 points kept.
        Assert.False(WaveManager.Instance.isWaveRun);
        EngineLoop.Run(3f);
        Assert.True(WaveManager.Instance.isWaveRun);
        Assert.Equal(GameManager.ROOMSTATE.PLAY, GM.roomState);
        Assert.Equal(30, DM.score);

        // one continue per run: the next death goes straight to the payout
        Die();
        EngineLoop.Run(6f);
        Assert.Equal("30", UIManager.Instance.resultScore.text);
        Assert.Equal(30, Saved().chars[0].bestScore);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NoContinueOrTheCountdownGoesToTheResult(bool waitOut)
    {
        // The saved coins are compared after the run, so the coin earned in 16 s of play must
        // reach the saved data by either path.
        int coins = Char.getCoins;
        StartRun();
        EngineLoop.Run(16f);
        DieWith30Points();
        // Either the 14 s countdown runs out, or NoContinue is pressed and 2 s is run; both must
        // end on the result screen with 30 as best score.
        if (waitOut) EngineLoop.Run(14f);
        else { GM.NoContinue(); EngineLoop.Run(2f); }
        Assert.Equal("30", UIManager.Instance.resultScore.text);
        Assert.Equal(30, Saved().chars[0].bestScore);
        Assert.Equal(coins + 1, Saved().chars[0].getCoins);
    }

    // ---- 14. result and payout ----

    [Fact]
    public void ResultSavesTheBestScoreAndResetReturnsToTheMainMenu()
    {
        StartRun();
        // One kill, then death; 6 s later the result shows 1, the saved best is 1, and the
        // game-over canvas is up.
        ShootDown(NextEnemy());
        Die();
        EngineLoop.Run(6f);
        Assert.Equal("1", UIManager.Instance.resultScore.text);
        Assert.Equal(1, Saved().chars[0].bestScore);
        Assert.True(GM.canvasGameOver.enabled);

        // The reset returns to the main room, swaps the canvases, puts the plane back in TITLE
        // state, clears the score and leaves no active enemy.
        GM.GameOverResetGame();
        EngineLoop.Run(2f);
        Assert.Equal(GameManager.ROOMSTATE.MAIN, GM.roomState);
        Assert.True(GM.canvasMainMenu.enabled);
        Assert.False(GM.canvasGameOver.enabled);
        Assert.Equal(Plane.PLANESTATE.TITLE, PC.state);
        Assert.Equal(0, DM.score);
        Assert.Empty(Live<EnemyBase>());
    }

    // ---- 15. pause and resume ----

    [Fact]
    public void PauseFreezesTheRunAndResumeGoesOn()
    {
        StartRun();
        EnemyBase enemy = NextEnemy();
        // Pausing sets isPause and turns the joystick off; 3 s of frames then moves neither the
        // plane nor the enemy.
        UIManager.Instance.PauseBtn();
        Assert.True(GM.isPause);
        Assert.False(GM.joyStick.isJoystick);
        Vector3 pc = PC.transform.position, e = enemy.transform.position;
        EngineLoop.Run(3f);
        Assert.Equal(pc, PC.transform.position);
        Assert.Equal(e, enemy.transform.position);

        // The second press resumes: the plane moves again within 0.5 s and the joystick is back
        // on.
        UIManager.Instance.PauseBtn();
        Assert.False(GM.isPause);
        EngineLoop.Run(0.5f);
        Assert.NotEqual(pc, PC.transform.position);
        Assert.True(GM.joyStick.isJoystick);

        // Pausing and then Return leads to the main room, with the pause flag cleared and the
        // run's enemies gone.
        UIManager.Instance.PauseBtn();
        UIManager.Instance.ReturnBtn();
        EngineLoop.Run(2f);
        Assert.Equal(GameManager.ROOMSTATE.MAIN, GM.roomState);
        Assert.False(GM.isPause);
        Assert.Empty(Live<EnemyBase>());
    }

    [Fact]
    public void LeavingTheAppPausesAPlayingRunOnlyAndReturningKeepsThePause()
    {
        // At the main menu, leaving the app zeroes timeScale without setting isPause; coming back
        // restores timeScale to 1.
        EngineLoop.SendMessage(GM.gameObject, "OnApplicationPause", true);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(GM.isPause);
        EngineLoop.SendMessage(GM.gameObject, "OnApplicationPause", false);
        Assert.Equal(1f, Time.timeScale);

        // During play, leaving the app sets isPause; on return, timeScale is 1 again, but isPause
        // stays set until the player resumes.
        StartRun();
        EngineLoop.SendMessage(GM.gameObject, "OnApplicationPause", true);
        Assert.True(GM.isPause);
        EngineLoop.SendMessage(GM.gameObject, "OnApplicationPause", false);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GM.isPause);
    }

    // ---- 16. items ----

    [Fact]
    public void ABossBoxDropIsPickedUpForCoinsAndAnUpgradeIcon()
    {
        int coins = Char.getCoins;
        StartRun();
        int icons = UpItemGroup.Instance.line1.transform.childCount;
        // A boss burst 3 units ahead drops 9 non-bullet items within 1.5 s: 8 coins and one other.
        ItemManager.Instance.BossBurst(PC.transform.position + PC.transform.forward * 3f);
        EngineLoop.Run(1.5f);
        List<Item> drop = Live<Item>().Where(i => i.type != Item.ITEMTYPE.BULLET).ToList();
        Assert.Equal(9, drop.Count);
        Assert.Equal(8, drop.Count(i => i.type == Item.ITEMTYPE.COIN));

        // Each dropped item is triggered on the plane: 8 coins reach the character and the save,
        // one upgrade icon joins the first row, and no non-bullet item stays active.
        foreach (Item item in drop) EngineLoop.Trigger(Coll(item), Coll(PC));
        EngineLoop.Run(1f);
        Assert.Equal(coins + 8, Char.getCoins);
        Assert.Equal(coins + 8, Saved().chars[0].getCoins);
        Assert.Equal(icons + 1, UpItemGroup.Instance.line1.transform.childCount);
        Assert.Empty(Live<Item>().Where(i => i.type != Item.ITEMTYPE.BULLET));

        // a coin that its animation has turned round is still drawn in by the magnet
        Vector3 at = PC.transform.position;
        // A coin 2 units to the side, turned 180 degrees, must reach within 0.5 units of the plane
        // while the plane is held still for 15 frames, or 0.5 s.
        Item coin = Drop("ItemCoin", at + Vector3.right * 2f);
        coin.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        for (int i = 0; i < 15; i++)
        {
            PC.transform.position = at;
            EngineLoop.RunFrame(Frame);
        }
        Assert.True(Vector3.Distance(coin.transform.position, PC.transform.position) < 0.5f);

        // after the run, the next run's first upgrade (rotation, never in the box) takes the first row again
        UIManager.Instance.PauseBtn();
        UIManager.Instance.ReturnBtn();
        EngineLoop.Run(2f);
        Assert.Equal(icons, UpItemGroup.Instance.line1.transform.childCount);
        StartRun();
        EngineLoop.Trigger(Coll(Drop("ItemRotUp", PC.transform.position)), Coll(PC));
        EngineLoop.Run(1f);
        Assert.Equal(icons + 1, UpItemGroup.Instance.line1.transform.childCount);
    }

    /// <summary>
    /// Maps each pickup name to the value its pickup changes; any other name, here ItemBulletInfi,
    /// reads the infinite-bullet flag as 0 or 1, so a gain of 1 means the flag was switched on.
    /// </summary>
    static float Stat(string item)
    {
        switch (item)
        {
            case "ItemCoin": return Char.getCoins;
            case "ItemGem": return Char.getGems;
            case "ItemHeart": case "ItemHeartFull": return PC.currHP;
            case "ItemHeartUp": return PC.currMaxHP;
            case "ItemBullet": return PC.currBulletCnt;
            case "ItemBulletUp": return PC.currMaxBullCnt;
            case "ItemPowUp": return PC.fireCtrl.power;
            case "ItemSpeedUp": return PC.speed;
            case "ItemRangeUp": return PC.fireRange;
            case "ItemRotUp": return PC.currRotSpeed;
            case "ItemShield": return PC.shieldVal;
            default: return PC.isBulletInfinite ? 1 : 0;
        }
    }

    [Theory]
    [InlineData("ItemCoin", 1f)]
    [InlineData("ItemGem", 1f)]
    [InlineData("ItemHeart", 1f)]
    [InlineData("ItemHeartFull", 2f)]
    [InlineData("ItemHeartUp", 1f)]
    [InlineData("ItemBullet", 30f)]
    [InlineData("ItemBulletUp", 20f)]
    [InlineData("ItemPowUp", 5f)]
    [InlineData("ItemSpeedUp", 0.8f)]
    [InlineData("ItemRangeUp", 1.5f)]
    [InlineData("ItemRotUp", 1f)]
    [InlineData("ItemShield", 2f)]
    [InlineData("ItemBulletInfi", 1f)]
    public void EachPickupChangesWhatItSays(string name, float gain)
    {
        // Two hits leave 1 HP, so both heart items have room to raise HP.
        StartRun();
        EnemyBase enemy = NextEnemy();
        ShotByEnemy(enemy);
        ShotByEnemy(enemy);
        Assert.Equal(1f, PC.currHP);
        EngineLoop.Run(1f);
        // The value is read 1 s after the last hit, just before the pickup.
        float before = Stat(name);
        // a refill stops at the magazine size
        float expected = name == "ItemBullet" ? Mathf.Min(before + gain, PC.currMaxBullCnt) : before + gain;

        // The item is dropped on the plane and triggered at once; after 1 s, the value must equal
        // before plus the case's gain, to three decimals.
        EngineLoop.Trigger(Coll(Drop(name, PC.transform.position)), Coll(PC));
        EngineLoop.Run(1f);
        Assert.Equal(expected, Stat(name), 3);
    }

    // ---- 17. homing missile ----

    [Fact]
    public void ALockedTargetGetsAMissileThatKillsItAndWhatIsNearIt()
    {
        // Plane id 10 carries homing missiles.
        StartRun(10);
        Assert.True(PC.isMissPlane);
        EnemyBase a = NextEnemy();
        EnemyBase b = NextEnemy(e => e != a);
        PCMissile missile = null;
        RunUntil(() =>
        {
            // Enemy a sits 10 units ahead and b sits 1.5 units to its right, until a player
            // missile is active.
            a.transform.position = PC.transform.position + PC.transform.forward * 10f;
            b.transform.position = a.transform.position + PC.transform.right * 1.5f;
            return (missile = Live<PCMissile>().FirstOrDefault()) != null;
        }, 5f);
        EnemyBase target = PC.missileLockTarget;
        // Either enemy may hold the lock; the lock icon's cool time has just restarted from near
        // 0.
        Assert.True(target == a || target == b);
        Assert.True(UIManager.Instance.lockIcon1.coolTime < 0.1f);

        // The same placement holds until the missile deactivates, and its blast must kill both
        // enemies, for 2 kills.
        RunUntil(() =>
        {
            a.transform.position = PC.transform.position + PC.transform.forward * 10f;
            b.transform.position = a.transform.position + PC.transform.right * 1.5f;
            return !missile.gameObject.activeSelf;
        }, 5f);
        Assert.Equal(Plane.PLANESTATE.DEAD, a.state);
        Assert.Equal(Plane.PLANESTATE.DEAD, b.state);
        Assert.Equal(2, DM.killCnt);

        // no new lock until the 10 s cooldown is over
        EnemyBase c = NextEnemy();
        // Over 2 s of frames with a fresh enemy held ahead, no lock is taken.
        for (int i = 0; i < 60; i++)
        {
            c.transform.position = PC.transform.position + PC.transform.forward * 10f;
            EngineLoop.RunFrame(Frame);
        }
        Assert.Null(PC.missileLockTarget);
        // Within 12 s the lock lands on c, and at that moment the icon's cool time equals its
        // maximum.
        RunUntil(() =>
        {
            c.transform.position = PC.transform.position + PC.transform.forward * 10f;
            return PC.missileLockTarget == c;
        }, 12f);
        Assert.Equal(UIManager.Instance.lockIcon1.maxCoolTime, UIManager.Instance.lockIcon1.coolTime);
    }

    [Fact]
    public void AMissileHitInTimeAttackDoesItsDamageAndCostsNoTime()
    {
        // The first challenge is unlocked; the start delegate opens the challenge menu, waits 1 s
        // and clicks its first bar in place of the normal start button.
        Data.isChall1 = true;
        StartRun(10, () =>
        {
            GM.ChallengeBtn();
            EngineLoop.Run(1f);
            ChallengeManager.Instance.challBar1.OnClickBtn();
        });
        EnemyBase target = null;
        PCMissile missile = null;
        RunUntil(() =>
        {
            // The first enemy chosen is kept; the current missile lock wins over any new enemy.
            // NextEnemy runs frames of its own inside this poll.
            target = target ?? PC.missileLockTarget ?? NextEnemy();
            target.transform.position = PC.transform.position + PC.transform.forward * 10f;
            return (missile = Live<PCMissile>().FirstOrDefault()) != null;
        }, 5f);
        Assert.Same(PC.missileLockTarget, target);
        // only the direct hit's 80 takes it down (the splash does 20); the kill adds 5 s to the clock
        target.currHP = 50f;
        float clock = UIManager.Instance.currTime;
        RunUntil(() =>
        {
            target.transform.position = PC.transform.position + PC.transform.forward * 10f;
            return !missile.gameObject.activeSelf;
        }, 5f);
        Assert.Equal(Plane.PLANESTATE.DEAD, target.state);
        Assert.True(UIManager.Instance.currTime > clock);
    }

    // ---- 18. enemy hazards ----

    static void HoldUntilGone(Component hazard, float ahead)
    {
        // Holds a hazard at the given distance until it switches itself off, then runs 0.2 s so
        // that its effect settles.
        RunUntil(() =>
        {
            hazard.transform.position = PC.transform.position + PC.transform.forward * ahead;
            return !hazard.gameObject.activeSelf;
        }, 5f);
        EngineLoop.Run(0.2f);
    }

    [Fact]
    public void BossMissilesMinesAndAirMinesHurtThePlayer()
    {
        StartRun();
        EnemyBase boss = NextEnemy();
        // Boss missiles are fired from the first enemy's fire control, whatever its type: one per
        // fire point, each counted in GameManager's missile count.
        boss.fireCtrl.BossMissileFire();
        EngineLoop.Run(0.3f);
        List<EnemyMissile> missiles = Live<EnemyMissile>();
        Assert.Equal(boss.fireCtrl.firePoints.Length, missiles.Count);
        Assert.Equal(missiles.Count, GM.missileCnt);

        // A missile at 0.5 units costs 0.5 HP and sets the missile-damage flag; an air mine then
        // costs another 0.5.
        HoldUntilGone(missiles[0], 0.5f);
        Assert.Equal(2.5f, PC.currHP);
        Assert.True(DM.isMisDmg);

        HoldUntilGone(ObjectPoolManager.Instance.Get("E_AirMine").GetComponent<AirMine>(), 0.5f);
        Assert.Equal(2f, PC.currHP);

        // the mine's blast also sets off a missile near it
        int mines = Char.mineDestroy;
        EnemyMine mine = ObjectPoolManager.Instance.Get("Enemy_Mine").GetComponent<EnemyMine>();
        // The mine, 3 units ahead, goes off with missiles[1] 2 units beside it: HP drops to 1.5,
        // the mine-destroy count rises by one, that missile is gone and the missile count reaches
        // 0.
        RunUntil(() =>
        {
            mine.transform.position = PC.transform.position + PC.transform.forward * 3f;
            missiles[1].transform.position = mine.transform.position + Vector3.right * 2f;
            return !mine.gameObject.activeSelf;
        }, 5f);
        Assert.Equal(1.5f, PC.currHP);
        Assert.Equal(mines + 1, Char.mineDestroy);
        Assert.False(missiles[1].gameObject.activeSelf);
        Assert.Equal(0, GM.missileCnt);
    }

    [Fact]
    public void ASlimeBumpHurtsAndItsDeathSplitsItInTwo()
    {
        StartRun();
        EnemySlime slime = ObjectPoolManager.Instance.Get("Enemy_Slime").GetComponent<EnemySlime>();
        // The slime's colour is set, so that its reuse can be compared against it.
        slime.rend.material.SetColor("_Color", Color.green);   // the colour its art gives it
        slime.transform.position = PC.transform.position + PC.transform.forward * 5f;
        EngineLoop.Run(1.1f);
        // After 1.1 s, a body collision with the slime costs 0.5 HP.
        EngineLoop.Collide(Coll(slime), Coll(PC));
        Assert.Equal(2.5f, PC.currHP);

        // a power item (+5) first, then the slime is shot down
        EngineLoop.Trigger(Coll(Drop("ItemPowUp", PC.transform.position)), Coll(PC));
        EngineLoop.Run(1f);
        // The slime is shot down with a 30 s limit; it splits into two level-2 slimes, each with
        // 0.7 of the parent's maxHP, counting one kill and one point.
        ShootDown(slime, () => slime.state, 30f);
        List<EnemySlime> kids = Live<EnemySlime>();
        Assert.Equal(2, kids.Count);
        Assert.All(kids, k => Assert.Equal(2, k.level));
        Assert.All(kids, k => Assert.Equal(slime.maxHP * 0.7f, k.currHP, 3));
        Assert.Equal(1, DM.killCnt);
        Assert.Equal(1, DM.score);

        // taken from the pool again, the slime that held the lock is its own colour again and holds
        // nothing: far off, it leaves alone the lock a plane ahead holds now
        EnemyBase plane = NextEnemy();
        // The kids are kept 50 units behind while a plane enemy ahead takes the lock.
        RunUntil(() =>
        {
            plane.transform.position = PC.transform.position + PC.transform.forward * 5f;
            foreach (EnemySlime k in kids) k.transform.position = PC.transform.position - PC.transform.forward * 50f;
            return plane.isLockOn;
        }, 5f);
        EnemySlime again = null;
        // Up to five slimes are drawn from the pool until the original instance comes back, each
        // placed far behind.
        for (int i = 0; i < 5 && again != slime; i++)
        {
            again = ObjectPoolManager.Instance.Get("Enemy_Slime").GetComponent<EnemySlime>();
            again.transform.position = PC.transform.position - PC.transform.forward * 50f;
        }
        Assert.Same(slime, again);
        // For 3 frames the player's lock must hold, and the reused slime must show its set colour.
        for (int i = 0; i < 3; i++)
        {
            plane.transform.position = PC.transform.position + PC.transform.forward * 5f;
            EngineLoop.RunFrame(Frame);
            Assert.True(PC.isLockOn);
        }
        Assert.Equal(Color.green, slime.rend.material.GetColor("_Color"));

        // down one line of kids to level 5, whose death (in a normal run too) drops an item
        EnemySlime kid = kids[0];
        // Each pass kills the current kid and follows one of its children: level 2, then 3, then
        // 4, ending on a level-5 slime.
        for (int level = 2; level < 5; level++)
        {
            ShootDown(kid, () => kid.state, 30f);
            kid = Live<EnemySlime>().First(k => k.level == level + 1);
        }
        // Non-bullet items are counted before the level-5 kill; after it and 1 s, there must be
        // more.
        int drops = Live<Item>().Count(i => i.type != Item.ITEMTYPE.BULLET);
        ShootDown(kid, () => kid.state, 30f);
        EngineLoop.Run(1f);
        Assert.True(Live<Item>().Count(i => i.type != Item.ITEMTYPE.BULLET) > drops);
    }

    // ---- 19. boss cycle and jigsaw ----

    static int Pieces() { return RandomBoxManager.Instance.bossPlanes.Sum(id => Char.pDatas[id].getPiece); }

    [Fact]
    public void EightKillsCallTheBossWhoseDeathAddsAJigsawPieceAndRestartsTheCycle()
    {
        StartRun();
        // The boss counter starts at 8. While it counts down, bullet items are picked up so the
        // magazine never runs dry, and BASIC enemies are shot down until the count reaches 0 and
        // the boss bar shows.
        Assert.Equal(8, DM.bossCntVal);
        while (DM.isBossCnt)
        {
            foreach (Item b in Live<Item>().Where(i => i.type == Item.ITEMTYPE.BULLET)) EngineLoop.Trigger(Coll(b), Coll(PC));
            ShootDown(NextEnemy(e => e.eType == EnemyBase.ENEMYTYPE.BASIC));
        }
        Assert.Equal(0, DM.bossCntVal);
        Assert.True(UIManager.Instance.bossBarObj.activeSelf);

        // shot down while the bar fills: after the continue it fills on for the rebuilt plane
        DieWith30Points();
        GM.ContinueAd();
        EnemyBase boss = NextEnemy(e => e.eType >= EnemyBase.ENEMYTYPE.BOSS1 && e.eType <= EnemyBase.ENEMYTYPE.BOSS3);
        Assert.True(UIManager.Instance.bossBar.fillAmount > 0.99f);
        foreach (Item b in Live<Item>().Where(i => i.type == Item.ITEMTYPE.BULLET)) EngineLoop.Trigger(Coll(b), Coll(PC));
        ShootDown(boss);
        // The boss kill adds one jigsaw piece across the boss planes, also in the save, and
        // restarts the count.
        Assert.Equal(1, Pieces());
        Assert.Equal(1, Saved().chars[0].pDatas.Sum(p => p.getPiece));
        Assert.True(DM.isBossCnt);
        // the next boss needs 3 more kills (11); the boss's own kill is the first of them
        Assert.Equal(8 + 3 - 1, DM.bossCntVal);
        Assert.False(WaveManager.Instance.isBoss);
    }

    [Fact]
    public void TheTenthPieceGrantsTheBossPlaneAfterTheRun()
    {
        // Every boss plane starts at 9 pieces, so whichever boss appears gives a tenth.
        foreach (int id in RandomBoxManager.Instance.bossPlanes) Char.pDatas[id].getPiece = 9;
        StartRun();
        WaveManager.Instance.CallBoss();
        EnemyBase boss = NextEnemy(e => e.eType >= EnemyBase.ENEMYTYPE.BOSS1);
        ShootDown(boss);
        // The boss plane at bossIdx reaches 10 pieces and raises the boss-plane flag, but it is
        // not owned during the run.
        int plane = RandomBoxManager.Instance.bossPlanes[RandomBoxManager.Instance.bossIdx];
        Assert.Equal(10, Char.pDatas[plane].getPiece);
        Assert.True(Data.getBossPlane);
        Assert.DoesNotContain(plane, Data.getPlanes);

        // After death, result and reset, the game goes to the garage, the plane is saved as owned
        // and the flag is saved as cleared.
        Die();
        EngineLoop.Run(6f);
        GM.GameOverResetGame();
        EngineLoop.Run(2f);
        Assert.Equal(GameManager.ROOMSTATE.GARAGE, GM.roomState);
        Assert.Contains(plane, Saved().getPlanes);
        Assert.False(Saved().getBossPlane);
    }

    // ---- 20. ground tiles ----

    [Fact]
    public void StartStagePlacesPatchesAroundThePlaneAndMovesThemAsItFlies()
    {
        // Before any run there are five patches, one active, and it is the centre patch.
        BackGroundManager bg = BackGroundManager.Instance;
        Transform cc0 = bg.ccPatchTr;
        Assert.Equal(5, bg.stagePatches.Count);
        Assert.Single(bg.stagePatches.Where(p => p.gameObject.activeSelf));
        Assert.Equal(StageCtrl.STAGEPOS.CC, cc0.GetComponent<StageCtrl>().stPos);

        StartRun();
        // After 12 s of flight the centre has moved to another patch. The plane lies within 75
        // units of it on x and z, half the 150-unit spacing, and each active patch sits at -150, 0
        // or 150 from the centre on each axis.
        EngineLoop.Run(12f);
        Transform cc = bg.ccPatchTr;
        Assert.NotSame(cc0, cc);
        Assert.Equal(StageCtrl.STAGEPOS.CC, cc.GetComponent<StageCtrl>().stPos);
        Vector3 pc = PC.transform.position - cc.position;
        Assert.True(Mathf.Abs(pc.x) < 75f && Mathf.Abs(pc.z) < 75f);
        foreach (StageCtrl p in bg.stagePatches.Where(p => p.gameObject.activeSelf))
        {
            Vector3 d = p.transform.position - cc.position;
            Assert.Contains(Mathf.Round(d.x), new[] { -150f, 0f, 150f });
            Assert.Contains(Mathf.Round(d.z), new[] { -150f, 0f, 150f });
        }

        // straight across the centre patch's corner: x and z pass the hand-over line in the same poll
        Vector3 from = cc.position;
        // 160 steps of 1.5 units along the diagonal, one frame each, so x and z cross the
        // hand-over line in the same frame.
        for (float d = 0f; d < 240f; d += 1.5f)
        {
            PC.transform.position = new Vector3(from.x + d, PC.transform.position.y, from.z + d);
            EngineLoop.RunFrame(Frame);
        }
        EngineLoop.Run(0.5f);
        cc = bg.ccPatchTr;
        // After 0.5 s more, exactly one patch holds CC, and the plane is within 75 units of it
        // again.
        Assert.Single(bg.stagePatches, p => p.stPos == StageCtrl.STAGEPOS.CC);
        Assert.Equal(StageCtrl.STAGEPOS.CC, cc.GetComponent<StageCtrl>().stPos);
        pc = PC.transform.position - cc.position;
        Assert.True(Mathf.Abs(pc.x) < 75f && Mathf.Abs(pc.z) < 75f);
    }
}
