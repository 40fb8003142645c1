/*
 * Pooled homing missile that flies straight for its first second, then steers at the player plane,
 * and explodes on contact or when its countdown runs out. Update lazily gathers the player, camera
 * animator, main canvas and an off-screen warning icon, then chooses between homing (PlaneMove)
 * and straight flight (PCDeadMove). Coroutines started in Inite vary the turn rate, shift the aim
 * point sideways and run the countdown. BoomMissile stops them all, triggers the area Explosion,
 * removes the icon and returns the object to the pool. GameManager.missileCnt goes up on enable
 * and down on disable, so it tracks the missiles currently active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyMissile : MonoBehaviour
{
    private Transform pcTr;
    private PlaneBase pc;
    private Animator mainCamAnim;
    private Vector3 xOffset;

    /// <summary>
    /// Starting speed. Once the player is known, it is overwritten each frame as a multiple of the
    /// player's maxSpeed.
    /// </summary>
    private float movSpeed = 16.0f;
    /// <summary>
    /// Turn rate used as the Slerp factor. RotSpeed re-rolls it.
    /// </summary>
    private float rotSpeed = 1.0f;
    private float dist;

    /// <summary>
    /// Lifetime in seconds before the missile self-destructs. It is also the divisor for the timer
    /// ring's fill.
    /// </summary>
    public float deathTime = 10f;

    public Image timmerImg;
    public GameObject eIconSource;

    public IconMov eIcon;
    private Animator eIconAnm;
    /// <summary>
    /// Seconds of straight flight after spawning before homing begins. Inite resets it to 1 on each
    /// reuse.
    /// </summary>
    private float startDelay = 1f;
    private GameObject mainCanvas;

    /// <summary>
    /// True for 1.5 s after the player dodges. During that time the missile flies straight instead
    /// of homing.
    /// </summary>
    private bool isEvasionMov;

    void OnEnable()
    {
        Inite();
    }

    /// <summary>
    /// Pairs with the increment in Inite. The guard is there because the GameManager instance may
    /// already be null when this runs.
    /// </summary>
    void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.missileCnt--;
        }
    }

    private void Inite()
    {
        pcTr = null;
        isEvasionMov = false;
        startDelay = 1;
        timmerImg.fillAmount = 1;

        // Update creates the icon lazily, so on first use it is still null here and its setup
        // happens there. On reuse the icon is re-enabled and its warning animation replayed.
        if (eIcon != null)
        {
            eIcon.EnableIcon();
        }

        if(eIconAnm!=null)
        {
            eIconAnm.SetTrigger("Tri_Warning");
        }

        GameManager.Instance.missileCnt++;

        StartCoroutine(TargetXOffset());
        StartCoroutine(RotSpeed());
        StartCoroutine(DeathTimmer());
    }

    void Update()
    {
        // References are looked up each frame until found, because the player, camera and canvas
        // may not exist yet when the missile is enabled.
        if(GameManager.Instance.pc != null)
        {
            if (pcTr == null)
            {
                pcTr = GameManager.Instance.pc.transform;
                pc = pcTr.GetComponent<PlaneBase>();
            }
        }
        if(mainCamAnim==null)
        {
            mainCamAnim = GameObject.Find("Camera_Main").GetComponent<Camera>().transform.GetComponent<Animator>();
        }
        if (mainCanvas == null)
        {
            mainCanvas = UIManager.Instance.mainCanvas;
        }
        if (eIcon == null)
        {
            // One icon is instantiated per missile object, under the canvas's Group_EIcon
            // container, and kept across pool reuse.
            eIcon = Instantiate(eIconSource, mainCanvas.transform.Find("Group_EIcon").transform).GetComponent<IconMov>();
        }
        if (eIconAnm == null)
        {
            eIconAnm = eIcon.transform.GetComponent<Animator>();
            eIconAnm.SetTrigger("Tri_Warning");
        }

        // Pause is checked after the lookups, so references still resolve while paused, but the
        // missile does not move.
        if (GameManager.Instance.isPause)
        {
            return;
        }

        // Once startDelay drops below zero, homing runs only while the player is alive and the
        // missile is not in a post-dodge window. Otherwise the missile coasts straight.
        if (startDelay < 0)
        {
            if (pcTr != null)
            {
                if (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
                {
                    if (!isEvasionMov)
                    {
                        PlaneMove();
                    }
                    else
                    {
                        PCDeadMove();
                    }               
                }
                else
                {
                    PCDeadMove();
                }
            }
        }
        else
        {
            startDelay -= Time.deltaTime;

            // During the launch delay it flies straight along its spawn heading.
            PCDeadMove();
        }

        // A player reset clears the missile without an explosion. IconCtrl still runs below on
        // this frame.
        if (GameManager.Instance.pc != null && GameManager.Instance.pc.state == Plane.PLANESTATE.RESET)
        {
            eIcon.isOn = false;
            eIcon.DeletIcon();
            StopAllCoroutines();

            ObjectPoolManager.Instance.Free(this.gameObject);
        }

        IconCtrl();
    }

    /// <summary>
    /// Counts down in steps of 0.1 s. With deathTime 10 that takes 100 steps, and the ring fill
    /// falls by 0.01 each step, from 1 to 0.
    /// </summary>
    private IEnumerator DeathTimmer()
    {
        float currTime = deathTime;

        while (currTime > 0)
        {
            currTime -= 0.1f;

            yield return new WaitForSeconds(0.1f);

            timmerImg.fillAmount = currTime / deathTime;
        }

        // A missile that survives its full lifetime self-destructs here, then counts toward task
        // 18 and the time bonus.
        BoomMissile();

        #region TASK18
        if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
        {
            if(!TaskManager.Instance.taskClear[18])
            {
                int id = 18;

                // Task 18 counts missiles outlasted while DataManager.isMisDmg is false. Once
                // PlaneMove has recorded a missile hit in isMisDmg, the bar is sent 9999 instead.
                if (DataManager.Instance.isMisDmg == false)
                {
                    TaskManager.Instance.TaskBarValCheck(id, ++DataManager.Instance.missileOut);

                    if (TaskManager.Instance.CurrTaskCheck(id))
                    {
                        // Checked off on the fifth expired missile, as counted by missileOut.
                        if (DataManager.Instance.missileOut == 5)
                        {
                            TaskManager.Instance.TaskCheck(id, 5);
                        }
                    }
                }
                else
                {
                    TaskManager.Instance.TaskBarValCheck(id, 9999);
                }
            }
        }
        #endregion

        // In time-attack mode each expired missile adds two seconds, which TimePlusDisplay shows.
        if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
        {
            UIManager.Instance.TimeAttTimeCtrl(2f);
            TimePlusDisplay();
        }
    }

    void TimePlusDisplay()
    {
        GameObject time = ObjectPoolManager.Instance.Get("Canvas_GetTime");

        time.transform.position = this.transform.position;

        Text text = time.transform.GetComponentInChildren<Text>();

        text.text = "+2";
    }

    #region MISSILEFUNC
    /// <summary>
    /// Homing step: the missile flies forward at 1.25 times the player's maxSpeed, turns toward the
    /// player's position plus xOffset, then checks for contact.
    /// </summary>
    protected void PlaneMove()
    {
        // For a player maxSpeed of 10 the missile moves at 12.5 units per second, faster than the
        // player.
        movSpeed = pc.maxSpeed * 1.25f;
        dist = Vector3.Distance(pcTr.position, this.transform.position);
        
        Vector3 gap = pcTr.position + xOffset - this.transform.position;
        transform.Translate(Vector3.forward * movSpeed * Time.deltaTime, Space.Self);

        // LookRotation needs a non-zero direction, so turning is skipped when the aim point
        // coincides with the missile.
        if (gap != Vector3.zero)
        {
            Quaternion rotationTr = Quaternion.LookRotation(gap);

            // Slerp by deltaTime*rotSpeed turns only part way each frame. With rotSpeed 2 and a
            // 0.016 s frame it covers about 3% of the remaining angle.
            transform.rotation = Quaternion.Slerp(transform.rotation,
            rotationTr, Time.deltaTime * rotSpeed);
        }

        if (pc.state == Plane.PLANESTATE.LIVE)
        {
            if (!pc.isEvasion)
            {
                // Contact within 0.8 units damages the player, records missile damage for task 18
                // and destroys the missile.
                if (dist < 0.8f)
                {
                    pc.OnDamage(0, 0, 0.5f, false, true);
                    DataManager.Instance.isMisDmg = true;
                    #region TASK
                    if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
                    {
                        // Task 9 is credited only when the player's state reads DEAD right after
                        // this hit.
                        if (pc.state == Plane.PLANESTATE.DEAD)
                        {
                            if (!TaskManager.Instance.taskClear[9])
                            {
                                int id = 9;

                                if (TaskManager.Instance.CurrTaskCheck(id))
                                {
                                    TaskManager.Instance.TaskCheck(id, 5);
                                }
                            }
                        }
                    }
                    #endregion
                    BoomMissile();      // 파기
                }
            }
            else
            {
                // While the player is evading, a pass within 1.2 units counts as a dodge. The
                // missile stops homing for 1.5 s, and the player's BullCancle is called with the
                // missile's position.
                if (dist < 1.2f)
                {
                    isEvasionMov = true;
                    StartCoroutine(EvasionMovDisable());
                    pc.BullCancle(this.transform.position);
                }
            }
        }
    }

    IEnumerator EvasionMovDisable()
    {
        yield return new WaitForSeconds(1.5f);
        isEvasionMov = false;
    }

    /// <summary>
    /// Picks a new turn rate between 1 and 4 every 2 seconds, so the homing path varies.
    /// </summary>
    IEnumerator RotSpeed()
    {
        while (true)
        {
            rotSpeed = UnityEngine.Random.Range(1f, 4f);
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Every 3 seconds, if the dist last measured by PlaneMove is over 10 units, the aim point
    /// shifts sideways along the player's right axis by a random 0 to 5 units. offsetRange flips
    /// sign each cycle, so the shift alternates right, left, right. Closer in, the missile aims
    /// straight at the player.
    /// </summary>
    IEnumerator TargetXOffset()
    {
        float offsetRange = 5f;
        while (true)
        {
            if (pcTr != null)
            {
                if (dist > 10)
                {
                    xOffset = pcTr.TransformVector(Vector3.right * UnityEngine.Random.Range(0f, offsetRange));
                }
                else
                {
                    xOffset = Vector3.zero;
                }
            }
            yield return new WaitForSeconds(3f);
            offsetRange *= -1;
        }
    }

    /// <summary>
    /// Detonation path shared by contact, timeout and mine blasts. It stops the coroutines, damages
    /// nearby enemies through Explosion, fires Tri_BombSmall on the main camera's animator, removes
    /// the icon and frees the object. In missile mode it scores one point while the player is
    /// alive.
    /// </summary>
    public void BoomMissile()
    {
        StopAllCoroutines();

        SoundManager.Instance.HitMissile();
        Explosion();
        mainCamAnim.SetTrigger("Tri_BombSmall");
        eIcon.DeletIcon();
        
        ObjectPoolManager.Instance.Free(this.gameObject);

        if (GameManager.Instance.playType == GameManager.PLAYTYPE.MISSILE)
        {
            if (pc.state == Plane.PLANESTATE.LIVE)
            {
                DataManager.Instance.ScoreCtrl(1, false);
            }
        }
    }

    /// <summary>
    /// Straight flight used during launch, after dodges and after the player dies. Speed is 1.7
    /// times the player's maxSpeed, or the previous movSpeed if no player is known yet.
    /// </summary>
    private void PCDeadMove()
    {
        if (pc != null)
            movSpeed = pc.maxSpeed * 1.7f;
        transform.Translate(Vector3.forward * movSpeed * Time.deltaTime, Space.Self);

        // The target rotation looks along the current forward with world up, so the slow Slerp
        // keeps the heading and only eases out roll.
        Vector3 worldAhead = transform.TransformVector(Vector3.forward);

        Quaternion rotationTr = Quaternion.LookRotation(worldAhead);

        transform.rotation = Quaternion.Slerp(transform.rotation,
        rotationTr, Time.deltaTime * rotSpeed * 0.08f);
    }

    
    #endregion

    #region ICONDOT_FUNC
    /// <summary>
    /// Shows the edge-of-screen warning icon while the missile is out of view. It passes the icon
    /// the viewport position, the direction from screen centre and a rotation matching the
    /// missile's heading in the horizontal plane.
    /// </summary>
    private void IconCtrl()
    {
       
        Vector2 viewPos = Camera.main.WorldToViewportPoint(transform.position);
        Vector2 dir = viewPos - new Vector2(0.5f, 0.5f);

        // The bottom 22% of the viewport counts as off-screen, so a missile low on screen still
        // gets an icon.
        if (viewPos.x < 0 || viewPos.x > 1 || viewPos.y < 0.22f || viewPos.y > 1)
        {


            if (!eIcon.isOn)
            {
                eIcon.StartMove();
            }

            eIcon.dir = dir;
            eIcon.itemCamPos = viewPos;

            // The heading comes from forward's x and z. A missile flying along +x gives 90
            // degrees, and the icon is rotated to -90 around z.
            float heading = Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;

            eIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -heading));

        }
        else
        {
            if (eIcon.isOn)
            {
                eIcon.isOn = false;
            }
        }
    }

    #endregion

    #region COMMON
    /// <summary>
    /// The missile's blast damage, unlike the mine's, only affects Enemy-tagged colliders within a
    /// 4-unit sphere. The hit count goes to BombHitDisp.
    /// </summary>
    private void Explosion()
    {
        GameObject eff = ObjectPoolManager.Instance.Get("Eff_Explode");

        eff.transform.position = transform.position;

        ObjectPoolManager.Instance.EffectFree(eff, 1.5f);

        int hitCnt = 0;
        Collider[] colls = Physics.OverlapSphere(eff.transform.position, 4f);

        for (int i = 0; i < colls.Length; i++)
        {
            if (colls[i].CompareTag("Enemy"))
            {
                EnemyBase enemy = colls[i].GetComponent<EnemyBase>();
                enemy.OnDamage(1, 1, 100, true, false);
                hitCnt++;

                #region TASK25
                if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
                {
                    if (!TaskManager.Instance.taskClear[25])
                    {
                        int id = 25;
                        
                        if (TaskManager.Instance.CurrTaskCheck(id))
                        {
                            if (enemy.state == Plane.PLANESTATE.DEAD)
                            {
                                TaskManager.Instance.TaskCheck(id, 8);
                            }
                        }
                    }
                }

                #endregion

                // Each enemy the blast leaves dead advances the achievement counter.
                if(enemy.state == Plane.PLANESTATE.DEAD)
                {
                    GPGSManager.Instance.AchievCounterAtt();
                }
            }
        }

        if (hitCnt > 0)
        {
            UIManager.Instance.BombHitDisp(hitCnt);
        }
    }
    #endregion
}
