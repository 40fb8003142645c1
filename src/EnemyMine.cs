/*
 * Pooled proximity mine that charges a red ring while the player plane stays within 5 units, and
 * detonates when the charge reaches 1 or the player comes within 1 unit. Update moves the charge
 * value expVal up and down. The LerpDisp coroutine, started in OnEnable, eases the ring's fill
 * toward that value, and Explosion handles the blast, rewards and task progress. A mine leaving
 * play through DelMine or Explosion decrements WaveManager's mineCnt and returns itself to the
 * object pool. A blast detonates other mines within 4 units, so explosions can chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyMine : MonoBehaviour
{
    /// <summary>
    /// Cached player transform. It stays null until GameManager has a player, and until then Update
    /// does nothing else.
    /// </summary>
    private Transform pcTr;

    public Image imgRedZone;
    public Animator anim;
    private float dist;
    /// <summary>
    /// Charge from 0 to 1. It rises by one per second spent in range, so a mine the player lingers
    /// near detonates after about a second.
    /// </summary>
    private float expVal;
    /// <summary>
    /// Latch flags, so each animator trigger fires once per switch between charging and draining
    /// rather than every frame.
    /// </summary>
    private bool isAnimBlink;
    private bool isAnimMinus;
    private bool isBoom;

    /// <summary>
    /// Resets per-use state because the pool recycles this object. The ring coroutine is restarted
    /// here because DelMine and Explosion stop all coroutines.
    /// </summary>
    void OnEnable()
    {
        pcTr = null;
        dist = 0;
        expVal = 0;
        imgRedZone.fillAmount = expVal;
        isAnimBlink = false;
        isBoom = false;

        StartCoroutine(LerpDisp());
    }

    private void DelMine()
    {
        StopAllCoroutines();

        WaveManager.Instance.mineCnt--;
        ObjectPoolManager.Instance.Free(this.gameObject);
    }

    void Update()
    {
        // On the frame the player transform is first found, the method still returns, so tracking
        // starts on the next frame.
        if (pcTr == null)
        {
            if (GameManager.Instance.pc != null)
            {
                pcTr = GameManager.Instance.pc.transform;
            }
            return;
        }

        if (GameManager.Instance.isPause)
        {
            return;
        }

        if (isBoom)
        {
            return;
        }

        if (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            dist = Vector3.Distance(pcTr.position, this.transform.position);

            // Inside 5 units the mine charges. Contact under 1 unit skips the charge and explodes
            // at once.
            if (dist < 5)
            {
                if (dist < 1)
                {
                    Explosion();
                    return;
                }

                // With frames of about 0.0167 s (60 fps), expVal reaches 1 after roughly 60 frames
                // in range.
                if (expVal < 1)
                {
                    expVal += Time.deltaTime;
                }
                else
                {
                    // Bonus time in time-attack mode comes only from a mine that reaches full
                    // charge, not from a contact explosion under 1 unit.
                    if(GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
                    {
                        UIManager.Instance.TimeAttTimeCtrl(3f);
                        TimePlusDisplay();
                    }

                    Explosion();
                    return;
                }

                if(!isAnimBlink)
                {
                    anim.SetTrigger("Tri_Blink");
                    isAnimBlink = true;
                    isAnimMinus = false;
                }
            }
            else
            {
                // Out of range, the charge drains at a tenth of the rate it built, so a full ring
                // takes about ten seconds to empty.
                if (expVal > 0)
                {
                    expVal -= Time.deltaTime * 0.1f;

                    if (!isAnimMinus)
                    {
                        anim.SetTrigger("Tri_Minus");
                        isAnimMinus = true;
                        isAnimBlink = false;
                    }

                }
            }
        }

        // This check also runs while the player is dead, using the last measured dist. A mine more
        // than 60 units away, or a player reset, removes the mine without an explosion.
        if (GameManager.Instance.pc.state == Plane.PLANESTATE.RESET || dist > 60)
        {
            DelMine();
        }
    }

    /// <summary>
    /// Spawns a pooled floating label at the mine to show the three seconds just added by
    /// TimeAttTimeCtrl.
    /// </summary>
    void TimePlusDisplay()
    {
        GameObject time = ObjectPoolManager.Instance.Get("Canvas_GetTime");
        
        time.transform.position = this.transform.position;
        
        Text text = time.transform.GetComponentInChildren<Text>();

        text.text = "+3";
    }

    #region COMMON
    /// <summary>
    /// Marks the mine as exploded so Update ignores it, then returns it to the pool and spawns
    /// coins and a possible gem. It then damages what lies in a 6-unit sphere, using per-tag
    /// ranges, and updates task progress.
    /// </summary>
    public void Explosion()
    {
        DataManager.Instance.KillCntCtrl(false, true);

        isBoom = true;
        WaveManager.Instance.mineCnt--;
        StopAllCoroutines();

        anim.SetTrigger("Tri_Stop");

        GameObject eff = ObjectPoolManager.Instance.Get("Eff_Explode_Mine");

        eff.transform.position = transform.position;

        ObjectPoolManager.Instance.EffectFree(eff, 3.0f);
        ObjectPoolManager.Instance.Free(this.gameObject);

        // The upper bound is drawn again on every pass. The first pass always runs, the second
        // runs only if that draw is 2, and a third can never run, giving one or two coin bursts.
        for (int i = 0; i < Random.Range(1, 3); i++)
        {
            ItemManager.Instance.CoinBurst(transform.position);
        }

        if (GameManager.Instance.playType == GameManager.PLAYTYPE.MISSILE)
        {
            // One chance in ten of a gem, in missile mode only.
            if(Random.Range(0,10)==0)
            {
                ItemManager.Instance.ItemPosOffset(2.0f, GetComponent<Transform>().position);
                ItemManager.Instance.MakeGemItem();
            }
        }

        SoundManager.Instance.Mine();

        int hitCnt = 0;
        // Every collider inside the 6-unit sphere is checked, but each tag applies its own
        // distance: 3.5 for the player, 4 for mines, 5 for missiles. Enemy planes are hit anywhere
        // inside the 6 units.
        Collider[] colls = Physics.OverlapSphere(eff.transform.position, 6.0f);
        for (int i = 0; i < colls.Length; i++)
        {
            if (colls[i].CompareTag("Player"))
            {
                if (Vector3.Distance(transform.position, colls[i].GetComponent<Transform>().position) < 3.5f)
                {
                    colls[i].GetComponent<Plane>().OnDamage(1, 1, 0.5f, true, true);
                }
            }
            else if (colls[i].CompareTag("Enemy"))
            {
                Plane enemy = colls[i].GetComponent<Plane>();

                enemy.OnDamage(1, 1, 100, true, false);

                hitCnt++;

                #region TASK19
                if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
                {
                    if (enemy.state == Plane.PLANESTATE.DEAD)
                    {
                        if (!TaskManager.Instance.taskClear[19])
                        {
                            int id = 19;

                            if (TaskManager.Instance.CurrTaskCheck(id))
                            {
                                TaskManager.Instance.TaskCheck(id, 5);
                            }
                        }
                    }
                }
                #endregion
            }
            else if (colls[i].CompareTag("MINE"))
            {
                if (Vector3.Distance(transform.position, colls[i].GetComponent<Transform>().position) < 4f)
                {
                    // Chain reaction: the nearby mine runs its own Explosion, with its own coins,
                    // rewards and task updates.
                    colls[i].GetComponent<EnemyMine>().Explosion();
                }
            }
            else if (colls[i].CompareTag("MISSILE"))
            {
                if (Vector3.Distance(transform.position, colls[i].GetComponent<Transform>().position) < 5f)
                {
                    colls[i].GetComponent<EnemyMissile>().BoomMissile();
                    hitCnt++;
                }
            }
        }

        // hitCnt counts enemy planes and missiles caught in the blast and feeds the multi-hit
        // display and the two-kill task below.
        if (hitCnt > 0)
        {
            UIManager.Instance.BombHitDisp(hitCnt);
        }


        #region TASK28
        if (hitCnt >= 2)
        {
            if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
            {
                if(!TaskManager.Instance.taskClear[28])
                {
                    int id = 28;

                    if (TaskManager.Instance.CurrTaskCheck(id))
                    {
                        TaskManager.Instance.TaskCheck(id, 8);
                    }
                }
            }
        }
        #endregion

        #region TASK10 - ENGINEBOOST2

        // Tasks 10, 15 and 26 form a sequence that shares DataManager.mineKill as its progress
        // counter. Two mine explosions clear 10, then three clear 15, then five clear 26, and the
        // counter resets to 0 when a task is checked off.
        if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
        {
            if (!TaskManager.Instance.taskClear[10])
            {
                int id = 10;

                TaskManager.Instance.TaskBarValCheck(id, ++DataManager.Instance.mineKill);

                if (DataManager.Instance.mineKill == 2)
                {
                    if (TaskManager.Instance.CurrTaskCheck(id))
                    {
                        TaskManager.Instance.TaskCheck(id, 5);
                        DataManager.Instance.mineKill = 0;
                    }
                }
            }

            if (TaskManager.Instance.taskClear[10])
            {
                if (!TaskManager.Instance.taskClear[15])
                {
                    int id = 15;

                    TaskManager.Instance.TaskBarValCheck(id, ++DataManager.Instance.mineKill);

                    if (DataManager.Instance.mineKill == 3)
                    {
                        if (TaskManager.Instance.CurrTaskCheck(id))
                        {
                            TaskManager.Instance.TaskCheck(id, 5);
                            DataManager.Instance.mineKill = 0;
                        }
                    }
                }
            }

            if (TaskManager.Instance.taskClear[10] && TaskManager.Instance.taskClear[15])
            {
                if (!TaskManager.Instance.taskClear[26])
                {
                    int id = 26;

                    TaskManager.Instance.TaskBarValCheck(id, ++DataManager.Instance.mineKill);
                    if (DataManager.Instance.mineKill == 5)
                    {
                        if (TaskManager.Instance.CurrTaskCheck(id))
                        {
                            TaskManager.Instance.TaskCheck(id, 8);
                            DataManager.Instance.mineKill = 0;
                        }
                    }
                }
            }
        }
        #endregion
        StopAllCoroutines();
    }

    /// <summary>
    /// The ring eases toward expVal at a rate of deltaTime*5 rather than jumping to it, and once the
    /// charge has drained, values under 0.05 snap to an empty ring.
    /// </summary>
    IEnumerator LerpDisp()
    {
        // Starts from the current charge, which OnEnable has just set to 0.
        float currExpVal = expVal;

        while (true)
        {
            // Each frame the value closes a deltaTime*5 fraction of the remaining gap. At 0.016 s
            // that is 8%, so heading from empty toward 1 it reads 0.08 after one frame and about
            // 0.15 after two.
            currExpVal = Mathf.Lerp(currExpVal, expVal, Time.deltaTime * 5);

            yield return null;

            if (currExpVal < 0.05f && expVal <= 0)
            {
                currExpVal = 0;
            }

            // The value computed before the yield is written on the next frame, so the ring trails
            // the computation by one frame.
            imgRedZone.fillAmount = currExpVal;
        }
    }
    #endregion
}
