/*
 * Spawns enemies and items for several game modes on timers. Each public Start method resets some
 * shared counters and caps, publishes the boss counter to DataManager, and launches a set of
 * coroutines that loop while the room is in PLAY or the player is alive. The loops check
 * GameManager's pause flag and, in normal waves, isWaveRun and isBoss before spawning. Every enemy
 * goes through MakeEnemy, which maps a numeric id to a pooled object, raises the matching counter
 * and places the enemy at a random offset around the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveManager : Singleton<WaveManager>
{
    /// <summary>
    /// While true, the normal-wave loops thin out: TrainingPlane and MakeMissile spawn one enemy
    /// per cycle, BasicPlaneWave spawns one plane and waits 40s, and MiddlePlaneWave and
    /// MakeItemPlane hold until it turns false.
    /// </summary>
    [HideInInspector] public bool isBoss = false;

    /// <summary>
    /// StartWave fills this from GameManager when empty, but MakeEnemy and the coroutines read
    /// GameManager.Instance.pc directly.
    /// </summary>
    public PlaneBase pc;
    /// <summary>
    /// Per-kind spawn counters that MakeEnemy raises and the wave loops compare with the caps
    /// below; this class only raises or resets them, and they are public so other code can change
    /// them.
    /// </summary>
    public int basicCnt;
    public int middleCnt;
    public int missileCnt;
    public int mineCnt;
    public int slimeCnt;

    /// <summary>
    /// Starts at defaultBossCnt in StartWave, grows by 3 on each RestartBossSys, and is copied to
    /// DataManager.bossCntVal by every Start method.
    /// </summary>
    int currBossCnt;
    /// <summary>
    /// 1 makes MakeEnemy pick the first prefab set; any higher value, reached through
    /// RestartBossSys, picks the WW2 prefabs.
    /// </summary>
    int stageLv;
    /// <summary>
    /// TimeAttItem only offers a power-up while this is below 3; StartTimeAttack resets it to 0.
    /// </summary>
    [HideInInspector] public int powItem;
    [HideInInspector] public bool isWaveRun;
    /// <summary>
    /// Each current cap starts low and the matching Limit...CntCtrl coroutine raises it by one per
    /// step until it reaches the max, e.g. basic 6 up to 20.
    /// </summary>
    int maxLimitBasicCnt = 20;
    int currLimitBasicCnt = 6;

    int maxLimitMiddleCnt = 5;
    int currLimitMiddleCnt = 1;

    int maxLimitMissileCnt = 10;
    int currLimitMissileCnt = 1;

    int maxLimitMineCnt = 12;
    int maxLimitSlimeCnt = 7;



    int defaultBossCnt = 8;
    /// <summary>
    /// Boss ids still to be drawn in the current cycle; SetBoss must have filled it before CallBoss
    /// runs.
    /// </summary>
    List<int> bosses;

    /// <summary>
    /// Normal mode. Only basicCnt and middleCnt are cleared here, so mine and slime counters carry
    /// over from earlier runs.
    /// </summary>
    public void StartWave()
    {
        if (pc == null) pc = GameManager.Instance.pc;
        isWaveRun = true;
        basicCnt = 0;
        middleCnt = 0;
        currLimitBasicCnt = 6;
        currLimitMiddleCnt = 1;
        currLimitMissileCnt = 1;
        stageLv = 1;
        currBossCnt = defaultBossCnt;
        DataManager.Instance.isBossCnt = true;
        DataManager.Instance.bossCntVal = currBossCnt;
        isBoss = false;
        // Builds the boss pool so a later CallBoss has ids to draw from.
        SetBoss();

        // EasyPlane launches the other normal waves itself, after its fifth plane.
        StartCoroutine(EasyPlane());
        StartCoroutine(LimitBasicCntCtrl());
        StartCoroutine(LimitMiddleCntCtrl());
        StartCoroutine(LimitMissileCntCtrl());

        StartCoroutine(MakeBulletItem(8f));
    }

    /// <summary>
    /// Time-attack mode, with a lower basic cap of 3. Only basic and middle cap growth is started,
    /// so the missile cap stays at 1. currBossCnt is not reset, so DataManager receives whatever
    /// value it last had.
    /// </summary>
    public void StartTimeAttack()
    {
        stageLv = 1;
        isWaveRun = true;
        basicCnt = 0;
        middleCnt = 0;
        powItem = 0;
        DataManager.Instance.isBossCnt = false;
        DataManager.Instance.bossCntVal = currBossCnt;
        currLimitBasicCnt = 3;
        currLimitMiddleCnt = 1;
        currLimitMissileCnt = 1;

        StartCoroutine(TimeAtt1());
        StartCoroutine(TimeAtt2());
        StartCoroutine(TimeAtt3());
        StartCoroutine(TimeAtt4());
        StartCoroutine(TimeAtt5());
        StartCoroutine(TimeAttItem());

        StartCoroutine(LimitBasicCntCtrl());
        StartCoroutine(LimitMiddleCntCtrl());
    }

    /// <summary>
    /// Missile-dodging mode. No counters are cleared, so mineCnt keeps its earlier value and counts
    /// against the cap of 5 in AvoidMissileMine.
    /// </summary>
    public void StartMissile()
    {
        stageLv = 1;
        isWaveRun = true;
        StartCoroutine(AvoidMissile());
        StartCoroutine(AvoidMissileMine());
        StartCoroutine(AvoidMissileItem());
        DataManager.Instance.isBossCnt = false;
        DataManager.Instance.bossCntVal = currBossCnt;
    }

    /// <summary>
    /// Plane-only mode with a bullet item every 30s and no cap checks on spawns.
    /// </summary>
    public void StartOneHitOneKill()
    {
        stageLv = 1;
        isWaveRun = true;

        StartCoroutine(OneKill1());
        StartCoroutine(MakeBulletItem(30));
        DataManager.Instance.isBossCnt = false;
        DataManager.Instance.bossCntVal = currBossCnt;
    }

    /// <summary>
    /// Slime mode. slimeCnt is cleared because MakeSlime keeps only one slime at a time.
    /// </summary>
    public void StartSlimeAttack()
    {
        stageLv = 1;
        isWaveRun = true;
        slimeCnt = 0;

        StartCoroutine(MakeSlime());
        StartCoroutine(SlimeMissile());
        StartCoroutine(MakeBulletItem(10f));
        DataManager.Instance.isBossCnt = false;
        DataManager.Instance.bossCntVal = currBossCnt;
    }

    /// <summary>
    /// With allReset, every coroutine of this component stops and nothing restarts until a Start
    /// method runs again. Otherwise only isWaveRun is cleared: loops that test it stop spawning but
    /// keep running, and loops that test only pause or death are not affected.
    /// </summary>
    public void StopAllWave(bool allReset)
    {
        if (allReset)
        {
            isBoss = false;
            StopAllCoroutines();
        }
        else
        {
            isWaveRun = false;
        }
    }


    #region Normal Wave
    /// <summary>
    /// Spawns ten easy planes with growing gaps (1s, 1.5s, 2s, ... 5.5s) and ignores pause. After
    /// the fifth plane and its 3s wait, it starts the five normal waves once.
    /// </summary>
    IEnumerator EasyPlane()
    {
        int cnt = 0;
        float delay = 0;
        yield return new WaitForSeconds(2f);
        while (cnt < 10)
        {
            MakeEnemy(-2);
            yield return new WaitForSeconds(1f + delay);
            delay += 0.5f;
            cnt++;
            if (cnt == 5)
            {
                StartCoroutine(TrainingPlane());
                StartCoroutine(BasicPlaneWave());
                StartCoroutine(MiddlePlaneWave());
                StartCoroutine(MakeItemPlane());
                StartCoroutine(MakeMissile());
            }
        }
    }

    /// <summary>
    /// For the first 120s it sends bursts of makeCnt planes 3s apart, with each burst one smaller
    /// (6, 5, ... down to 1), then waits 15s plus 1s. After that it sends two planes every 30s with
    /// no cap or pause check.
    /// </summary>
    IEnumerator TrainingPlane()
    {
        // The deadline is measured from when this coroutine starts, not from the start of the
        // wave.
        float overTime = Time.time + 120;
        int makeCnt = 6;
        yield return new WaitForSeconds(2f);

        while (Time.time < overTime)
        {
            if (!GameManager.Instance.isPause && isWaveRun)
            {
                if (!isBoss)
                {
                    for (int i = 0; i < makeCnt; i++)
                    {
                        if (basicCnt < currLimitBasicCnt)
                        {
                            MakeEnemy(-1);
                        }
                        yield return new WaitForSeconds(3);
                    }
                    if (makeCnt > 1) makeCnt--;
                }
                else
                {
                    MakeEnemy(-1);
                }
                yield return new WaitForSeconds(15f);
            }
            else
            {
                // Matches the 1s wait below, so time spent paused or stopped pushes the deadline
                // back instead of using it up.
                overTime += 1f;
                if (GameManager.Instance.roomState != GameManager.ROOMSTATE.PLAY)
                {
                    yield break;
                }
            }
            yield return new WaitForSeconds(1f);
        }


        while (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            MakeEnemy(-1);
            MakeEnemy(-1);
            yield return new WaitForSeconds(30f);
        }
    }

    /// <summary>
    /// Sends one plane after 20s, then after 30 more seconds runs repeated bursts. A burst is 2 to
    /// 4 planes (integer Random.Range excludes 5), or a single plane during a boss, each only if
    /// under the basic cap.
    /// </summary>
    IEnumerator BasicPlaneWave()
    {
        yield return new WaitForSeconds(20);
        MakeEnemy(0);
        yield return new WaitForSeconds(30);
        int makeCnt = 1;
        while (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            if (!GameManager.Instance.isPause && isWaveRun)
            {
                if (isBoss)
                {
                    makeCnt = 1;
                }
                else
                {
                    makeCnt = Random.Range(2, 5);
                }
                for (int i = 0; i < makeCnt; i++)
                {
                    if (basicCnt < currLimitBasicCnt)
                    {
                        MakeEnemy(0);
                    }
                    yield return new WaitForSeconds(3f);
                }
                if (isBoss)
                {
                    yield return new WaitForSeconds(40);
                }
                else
                {
                    yield return new WaitForSeconds(20f);
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// From 60s on, it adds one middle plane whenever the count is under the cap, then waits
    /// 15–25s. The inner waits hold even if the game is paused meanwhile.
    /// </summary>
    IEnumerator MiddlePlaneWave()
    {
        yield return new WaitForSeconds(60);
        while (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            if (!GameManager.Instance.isPause && isWaveRun)
            {
                while (isBoss)
                {
                    yield return new WaitForSeconds(0.3f);
                }
                while (middleCnt >= currLimitMiddleCnt)
                {
                    yield return null;
                }
                MakeEnemy(1);
                yield return new WaitForSeconds(Random.Range(15f, 25f));
            }
            yield return null;
        }
    }

    /// <summary>
    /// From 70s on, each cycle waits for any boss to end, waits 10s more, spawns one item plane if
    /// active, then waits 60–79s.
    /// </summary>
    IEnumerator MakeItemPlane()
    {
        yield return new WaitForSeconds(70);
        while (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            while (isBoss)
            {
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(10);
            if (!GameManager.Instance.isPause && isWaveRun)
            {
                MakeEnemy(10);
            }
            yield return new WaitForSeconds(Random.Range(60, 80));
        }
    }

    /// <summary>
    /// A burst fires rnd+1 missiles, with rnd drawn below the current cap, so it is 1 to cap
    /// missiles; e.g. a cap of 3 gives 1, 2 or 3. Missiles are spaced 0–5s apart, and bursts 20–49s
    /// apart.
    /// </summary>
    IEnumerator MakeMissile()
    {
        yield return new WaitForSeconds(Random.Range(80, 100));
        while (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            if (!GameManager.Instance.isPause && isWaveRun)
            {
                if (!isBoss)
                {
                    int rnd = Random.Range(0, currLimitMissileCnt);
                    for (int i = 0; i < rnd + 1; i++)
                    {
                        MakeEnemy(20);
                        yield return new WaitForSeconds(Random.Range(0f, 5f));
                    }
                }
                else
                {
                    MakeEnemy(20);
                }
                yield return new WaitForSeconds(Random.Range(20, 50));
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Lays bursts of mines 0.2s apart. Burst size grows 2, 3, 4 and the gap shrinks from 30s by 1s
    /// per burst down to 10s. When the mine cap is reached it waits for the count to drop, and that
    /// slot's mine is skipped.
    /// </summary>
    IEnumerator MakeMine()
    {
        int maxCnt = 2;
        float nextDelay = 30f;
        yield return new WaitForSeconds(Random.Range(70, 120));
        while (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            if (!GameManager.Instance.isPause && isWaveRun)
            {
                for (int i = 0; i < maxCnt; i++)
                {
                    if (mineCnt < maxLimitMineCnt)
                    {
                        MakeEnemy(30);
                    }
                    else
                    {
                        while (mineCnt >= maxLimitMineCnt)
                        {
                            yield return null;
                        }
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                if (maxCnt < 4)
                {
                    maxCnt++;
                }
                yield return new WaitForSeconds(nextDelay);
                if (nextDelay > 10f)
                {
                    nextDelay -= 1;
                }
            }
            yield return null;
        }
    }


    /// <summary>
    /// Raises the basic cap by one after 45s, then after 50s, 55s and so on, until the cap reaches
    /// its max or the player dies. The pause flag is read only before each wait, so a pause that
    /// starts during a wait does not delay the raise.
    /// </summary>
    IEnumerator LimitBasicCntCtrl()
    {
        int delay = 45;
        yield return new WaitForSeconds(1f);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD && currLimitBasicCnt < maxLimitBasicCnt)
        {
            if (!GameManager.Instance.isPause)
            {
                yield return new WaitForSeconds(delay);
                currLimitBasicCnt++;
                delay += 5;
            }
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Same pattern for the middle cap, starting at 60s and adding 7s per step.
    /// </summary>
    IEnumerator LimitMiddleCntCtrl()
    {
        int delay = 60;
        yield return new WaitForSeconds(1f);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD && currLimitMiddleCnt < maxLimitMiddleCnt)
        {
            if (!GameManager.Instance.isPause)
            {
                yield return new WaitForSeconds(delay);
                currLimitMiddleCnt++;
                delay += 7;
            }
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Same pattern for the missile cap, starting at 80s and adding 10s per step.
    /// </summary>
    IEnumerator LimitMissileCntCtrl()
    {
        int delay = 80;
        yield return new WaitForSeconds(1f);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD && currLimitMissileCnt < maxLimitMissileCnt)
        {
            if (!GameManager.Instance.isPause)
            {
                yield return new WaitForSeconds(delay);
                currLimitMissileCnt++;
                delay += 10;
            }
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion
    #region Make_Object

    /// <summary>
    /// Picks a spawn offset away from the player. x is drawn in 0–20 and y in 0–30. If both fall in
    /// the inner box (x&lt;10, y&lt;20), one of them is pushed out to 15 or 25. Each sign is then
    /// flipped at random, and y is applied to the world z axis. Example: x=4, y=12 can become x=15,
    /// then (-15, 12).
    /// </summary>
    void MakeEnemy(int id)
    {
        GameObject obj = null;
        Vector3 pcPos = GameManager.Instance.pc.transform.position;
        float x = Random.Range(0, 20f);
        float y = Random.Range(0, 30f);
        if (x < 10 && y < 20)
        {
            if (Random.Range(0, 2) == 0)
            {
                x = 15;
            }
            else
            {
                y = 25f;
            }
        }
        int rnd1 = Random.Range(0, 2);
        int rnd2 = Random.Range(0, 2);
        if (rnd1 == 0) x *= -1;
        if (rnd2 == 0) y *= -1;


        // Ids -2, -1, 0 and 1 are planes. -1 and 0 count toward basicCnt and 1 counts toward
        // middleCnt; stageLv chooses the prefab.
        if (id == -2)
        {
            obj = ObjectPoolManager.Instance.Get("E_Plane_Easy");
        }
        else if (id == -1)
        {
            if (stageLv == 1)
            {
                obj = ObjectPoolManager.Instance.Get("E_Plane_WW1_A_0");
            }
            else
            {
                obj = ObjectPoolManager.Instance.Get("E_Plane_WW2_A");
            }
            basicCnt++;
        }
        else if (id == 0)
        {
            if (stageLv == 1)
            {
                obj = ObjectPoolManager.Instance.Get("E_Plane_WW1_A_1");
            }
            else
            {
                obj = ObjectPoolManager.Instance.Get("E_Plane_WW2_B");
            }
            basicCnt++;
        }
        else if (id == 1)
        {
            if (stageLv == 1)
            {
                obj = ObjectPoolManager.Instance.Get("EnemyA");
            }
            else
            {
                obj = ObjectPoolManager.Instance.Get("E_Plane_WW2_C");
            }
            middleCnt++;
        }
        // Ids 10 and 20 are not counted. 30 and 40 raise mineCnt and slimeCnt, and 50–52 are the
        // bosses drawn in CallBoss.
        if (id == 10) obj = ObjectPoolManager.Instance.Get("EnemyItemA");
        if (id == 20) obj = ObjectPoolManager.Instance.Get("Enemy_Missile_A");
        if (id == 30)
        {
            obj = ObjectPoolManager.Instance.Get("Enemy_Mine");
            mineCnt++;
        }
        if (id == 40)
        {
            obj = ObjectPoolManager.Instance.Get("Enemy_Slime");
            slimeCnt++;
        }
        if (id == 50) obj = ObjectPoolManager.Instance.Get("EnemyBoss_1");
        if (id == 51) obj = ObjectPoolManager.Instance.Get("EnemyBoss_2");
        if (id == 52) obj = ObjectPoolManager.Instance.Get("EnemyBoss_3");

        // The enemy keeps the player's height and gets a random heading about the vertical axis.
        obj.transform.position = new Vector3(pcPos.x + x, pcPos.y, pcPos.z + y);
        obj.transform.rotation = Quaternion.EulerAngles(0f, Random.Range(0, 360), 0f);
    }
    #endregion

    #region TimeAttack
    /// <summary>
    /// Takes an ItemBullet from the pool every delay seconds, plus a frame, while waves run
    /// unpaused in PLAY.
    /// </summary>
    IEnumerator MakeBulletItem(float delay)
    {
        yield return new WaitForSeconds(1f);
        while (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            yield return null;
            if (!GameManager.Instance.isPause && isWaveRun)
            {
                yield return new WaitForSeconds(delay);
                ObjectPoolManager.Instance.Get("ItemBullet");
            }
        }
    }

    /// <summary>
    /// The loop runs while the player is alive or the first 180s have not passed. The Random.Range
    /// bound in the for condition is redrawn on every check, so burst length varies within 3–6.
    /// </summary>
    IEnumerator TimeAtt1()
    {
        float overTime = Time.time + 180;
        yield return new WaitForSeconds(2f);

        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD || Time.time < overTime)
        {
            if (!GameManager.Instance.isPause)
            {
                for (int i = 0; i < Random.Range(3, 7); i++)
                {
                    if (basicCnt < currLimitBasicCnt)
                    {
                        MakeEnemy(-1);
                    }
                    yield return new WaitForSeconds(1);
                }
                yield return new WaitForSeconds(8f);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Bursts grow from 2 planes by one per round up to 6, spaced 1s apart, with 12s between
    /// rounds.
    /// </summary>
    IEnumerator TimeAtt2()
    {
        int makeCnt = 2;
        yield return new WaitForSeconds(20);

        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                for (int i = 0; i < makeCnt; i++)
                {
                    if (basicCnt < currLimitBasicCnt)
                    {
                        MakeEnemy(0);
                    }
                    yield return new WaitForSeconds(1);
                }
                if (makeCnt < 6)
                {
                    makeCnt++;
                }
                yield return new WaitForSeconds(12f);
            }
            yield return null;
        }
    }

    /// <summary>
    /// From 15s on, it adds a middle plane every 30–119s. The spawn is gated on basicCnt against
    /// the basic cap.
    /// </summary>
    IEnumerator TimeAtt3()
    {
        yield return new WaitForSeconds(15);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                
                if (basicCnt < currLimitBasicCnt)
                {
                    MakeEnemy(1);
                }
                yield return new WaitForSeconds(Random.Range(30, 120));
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// From 60s on, it sends one or two missiles at once every 10–19s; the bound is redrawn on each
    /// loop check.
    /// </summary>
    IEnumerator TimeAtt4()
    {
        yield return new WaitForSeconds(60f);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                for (int i = 0; i < Random.Range(1, 3); i++)
                {
                    MakeEnemy(20);
                }
                yield return new WaitForSeconds(Random.Range(10, 20));
            }
            yield return null;
        }
    }

    /// <summary>
    /// From 80s on, it lays one mine every 10s with no mine cap.
    /// </summary>
    IEnumerator TimeAtt5()
    {
        yield return new WaitForSeconds(80);
        yield return null;
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                MakeEnemy(30);
                yield return new WaitForSeconds(10);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Each round enables a random item through ItemManager and then makes a power-up (1 in 8 while
    /// powItem is below 3) or else a bomb item. The gap is a float range from 20+extra to 40+extra,
    /// with extra growing 5s per round, so the third round waits 30–50s.
    /// </summary>
    IEnumerator TimeAttItem()
    {
        float extraDelay = 0;
        yield return new WaitForSeconds(20);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            yield return null;
            if (!GameManager.Instance.isPause)
            {
                int rnd = Random.Range(0, 8);
                ItemManager.Instance.RandomItemEnable();
                if (rnd == 0 && powItem < 3)
                {
                    ItemManager.Instance.MakePowUp();
                }
                else
                {
                    ItemManager.Instance.MakeBombItem();
                }
                yield return new WaitForSeconds(Random.Range(20 + extraDelay, 40 + extraDelay));
                extraDelay += 5;
            }
        }
    }
    #endregion

    #region AvoidMissileWave
    /// <summary>
    /// Round n fires n missiles 1s apart, then pauses 4–7s, so the pressure grows without limit
    /// over time.
    /// </summary>
    IEnumerator AvoidMissile()
    {
        yield return new WaitForSeconds(3);
        int cnt = 1;
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                for (int i = 0; i < cnt; i++)
                {
                    MakeEnemy(20);
                    yield return new WaitForSeconds(1);
                }
                yield return new WaitForSeconds(Random.Range(4, 8));
                cnt++;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Every 10s it lays up to three mines, keeping at most 5 on the field. While at the cap it
    /// polls every 0.1s and skips that slot.
    /// </summary>
    IEnumerator AvoidMissileMine()
    {
        yield return new WaitForSeconds(10);
        yield return null;
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (mineCnt < 5)
                    {
                        MakeEnemy(30);
                    }
                    else
                    {
                        while (mineCnt >= 5)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                yield return new WaitForSeconds(10);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Every 20–29s it enables a random item and, one time in five, also makes a shield item.
    /// </summary>
    IEnumerator AvoidMissileItem()
    {
        yield return new WaitForSeconds(20);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            yield return null;
            if (!GameManager.Instance.isPause)
            {
                int rnd = Random.Range(0, 5);
                ItemManager.Instance.RandomItemEnable();
                if (rnd == 0)
                {
                    ItemManager.Instance.MakeShieldItem();
                }
                yield return new WaitForSeconds(Random.Range(20, 30));
            }            
        }
    }
    #endregion
    #region OneHitOneKill
    /// <summary>
    /// Bursts of about 2–4 planes (bound redrawn per check), each randomly id -1 or 0, spaced 1s
    /// apart, with 5s between bursts; no cap is checked.
    /// </summary>
    IEnumerator OneKill1()
    {
        yield return new WaitForSeconds(2);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                for (int i = 0; i < Random.Range(2, 5); i++)
                {
                    int rnd = Random.Range(0, 2);
                    if (rnd == 0)
                    {
                        MakeEnemy(-1);
                    }
                    else if (rnd == 1)
                    {
                        MakeEnemy(0);
                    }
                    yield return new WaitForSeconds(1);
                }
                yield return new WaitForSeconds(5f);
            }
            yield return null;
        }
    }

    #endregion
    #region SlimeWave
    /// <summary>
    /// Keeps one slime at a time. If one exists it waits until slimeCnt drops below 1, then still
    /// waits 10s before the next check.
    /// </summary>
    IEnumerator MakeSlime()
    {
        yield return new WaitForSeconds(2f);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                if (slimeCnt < 1)
                {
                    MakeEnemy(40);
                }
                else
                {
                    while (slimeCnt >= 1)
                    {
                        yield return null;
                    }
                }                
                yield return new WaitForSeconds(10f);
            }
            yield return null;
        }
    }

    /// <summary>
    /// From 15s on, it repeats three missiles spaced 1–5s apart, followed by a 10–19s rest.
    /// </summary>
    IEnumerator SlimeMissile()
    {
        yield return new WaitForSeconds(15f);
        while (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                MakeEnemy(20);
                yield return new WaitForSeconds(Random.Range(1f, 5f));
                MakeEnemy(20);
                yield return new WaitForSeconds(Random.Range(1f, 5f));
                MakeEnemy(20);
                yield return new WaitForSeconds(Random.Range(10, 20));
            }
            yield return null;
        }
    }
    #endregion

    #region BossWave
    /// <summary>
    /// Creates a new list, so any ids still left are dropped.
    /// </summary>
    void SetBoss()
    {
        bosses = new List<int>();
        bosses.Add(50);
        bosses.Add(51);
        bosses.Add(52);
    }
    /// <summary>
    /// Draws bosses without repeats: with [50,51,52], drawing 51 leaves [50,52]. When the list
    /// empties after the third boss it is refilled, so every boss appears once per cycle of three.
    /// </summary>
    public void CallBoss()
    {
        int rnd = Random.Range(0, bosses.Count);
        MakeEnemy(bosses[rnd]);
        bosses.RemoveAt(rnd);
        if (bosses.Count == 0)
        {
            SetBoss();
        }
    }

    /// <summary>
    /// Turns boss counting back on with 3 more than last time (8, 11, 14, ...), clears isBoss so
    /// normal waves resume full spawning, and raises stageLv so MakeEnemy switches to the WW2
    /// planes.
    /// </summary>
    public void RestartBossSys()
    {
        DataManager.Instance.isBossCnt = true;
        currBossCnt += 3;
        DataManager.Instance.bossCntVal = currBossCnt;
        isBoss = false;
        stageLv++;
    }

    /// <summary>
    /// Adds a single slime after a random 5–29s.
    /// </summary>
    IEnumerator SlimeMake()
    {
        yield return new WaitForSeconds(Random.Range(5, 30));
        MakeEnemy(40);
    }
    #endregion
}
