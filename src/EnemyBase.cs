/*
 * Flies one pooled enemy plane against the player's plane, steers it, fires at the player when in
 * range, and on death pays out score, drops, boss pieces and task progress. Each enable resets the
 * instance through Inite, which caches components and starts the timed loops: a fire loop
 * (FireCheck, or FireMissileCheck for BOSS3), FSM, rotation and speed randomizers, TargetXOffset
 * and EnemyFireAICheck. Update, when unpaused, steers with PlaneMove, SpeedCtrl and StateCheck (or
 * EscapeMove) and places the off-screen icon. The class shares state with GameManager's player: it
 * counts itself in hitAreaInEnemyCnt and sets or clears the player's autoTarget, isLockOn, isFire
 * and missileLockTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyBase : Plane
{
    /// <summary>
    /// Chooses the fire loop, the cone width, rolling, mine drops, death drops and which wave
    /// counter is lowered.
    /// </summary>
    public ENEMYTYPE eType;
    public enum POSITONSTATE { FRONT, BACK};
    /// <summary>
    /// FRONT when StateCheck finds this enemy in the player's forward half, otherwise BACK;
    /// PlaneMove and SpeedCtrl branch on it.
    /// </summary>
    private POSITONSTATE posState;
    public enum MOVESTATE { CHASE, IDLE,DODGE};
    /// <summary>
    /// Rerolled by FSM every thinkInterval seconds; also picks the turn direction in PCDeadMove.
    /// </summary>
    private MOVESTATE movState;
    /// <summary>
    /// Passed to DataManager.ScoreCtrl on death.
    /// </summary>
    public int score = 1;
    /// <summary>
    /// How many coin thresholds lie between full and zero HP; see coinPoint.
    /// </summary>
    public int hitCoin = 1;
    public int currHitCoin;
    public enum ENEMYTYPE { BASIC, MIDDLE, ITEM, BOSS1, BOSS2, BOSS3, EASY };
    /// <summary>
    /// Distance to the player, written only in Update while both are alive; the fire and targeting
    /// loops read the last measured value at their own rates.
    /// </summary>
    private float dist;
    /// <summary>
    /// Wait length of FSM, rewritten every frame by FrontStateMove for the current movement state.
    /// </summary>
    private float thinkInterval = 2f;

    //이벤트 시간추가
    public float plusTime = 5;

    public GameObject grpHpbar;
    private Image imgHpbar;
    public GameObject eIconSource;

    private Transform pcTr;
    private PlaneBase pc;

    /// <summary>
    /// Sideways offset along the player's right axis, added to the aim point so the chase does not
    /// head straight at the player.
    /// </summary>
    private Vector3 xOffset;

    /// <summary>
    /// Per-enemy turn rate, redrawn every 5 s between 30% and 100% of rotSpeed.
    /// </summary>
    private float rndRotSpeed;
    /// <summary>
    /// Distance at which SpeedCtrl switches between speeding up and slowing down; redrawn every 4
    /// s.
    /// </summary>
    private float speedChangeDist;

    private GameObject mainCanvas;
    public IconMov eIcon;

    /// <summary>
    /// Set 70 s after enable for ITEM enemies; from then Update calls EscapeMove instead of
    /// steering.
    /// </summary>
    private bool isEscape;
    private GameObject escapeMass;
    private bool isEscapeBlink;
    private Animator eIconAnm;

    private bool isWingMan;

    private Animator animSight;

    /// <summary>
    /// HP below which the next coin drop happens; recomputed in Inite and in OnDamage.
    /// </summary>
    private int coinPoint;

    Vector3 rndDir;

    /// <summary>
    /// Copied from the player's isMissPlane at Inite; gates the missile lock logic in
    /// CheckEnemyTarget.
    /// </summary>
    private bool isPCMissile;

    private bool wasPcDead;
    private bool isPcRemake;

    /// <summary>
    /// True while a fire loop runs, so the reacquire step in Update does not start a second one.
    /// </summary>
    private bool isFireCheck;

    /// <summary>
    /// Whether this enemy is currently counted in GameManager.hitAreaInEnemyCnt; every path that
    /// leaves play must decrement once and clear it.
    /// </summary>
    private bool isAttIn;

    public Transform[] bossBackAttTrs;
    /// <summary>
    /// True while BOSS2 keeps the player in its rear arc; Boss1Mine loops while it holds.
    /// </summary>
    private bool isMineAtt;
    private IEnumerator boss1MineCor;

    /// <summary>
    /// True when this enemy holds the player's lock-on, so only this enemy may release it.
    /// </summary>
    private bool isFireTarget;

    private bool isDelDelay;

    /// <summary>
    /// A pooled object is reset here each time it is enabled, but only when a player plane exists,
    /// since Inite reads it.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        if(GameManager.Instance.pc != null)
        {
            Inite();
        }
    }

    private void OnDisable()
    {
        // Stopping the coroutines skips the end of the fire loop, so the flag is cleared here for
        // the next enable.
        isFireCheck = false;
        StopAllCoroutines();
    }

    private void Start()
    {
        // Start runs once per instance after the first OnEnable, so the first Inite sees eIcon as
        // null and skips EnableIcon.
        mainCanvas = UIManager.Instance.mainCanvas;

        eIcon= Instantiate(eIconSource, mainCanvas.transform.Find("Group_EIcon")).GetComponent<IconMov>();

        eIcon.etype = eType;
    }

    private void Update()
    {
        // pcTr is rebuilt when it is missing, and again once after the player dies and comes back.
        // isPcRemake is raised one frame after wasPcDead, which marks that the player was dead.
        if(pcTr == null || isPcRemake)
        {
            if(GameManager.Instance.pc != null)
            {
                pc =GameManager.Instance.pc;
                pcTr = pc.transform;
            }
            if(pcTr != null)
            {
                // Only the fire loop is guarded; TargetXOffset and EnemyFireAICheck end on their
                // own when the player dies, so they are always restarted.
                if (!isFireCheck)
                {
                    if (eType != ENEMYTYPE.BOSS3)
                        StartCoroutine(FireCheck());
                    else
                        StartCoroutine(FireMissileCheck());
                }
         
                StartCoroutine(TargetXOffset());
                StartCoroutine(EnemyFireAICheck());
                isPcRemake = false;
            }
        }

        // While paused nothing moves and icons are not updated.
        if (GameManager.Instance.isPause == false)
        {
            // While the player is dead, the enemy only drifts through PCDeadMove and arms wasPcDead
            // for the reacquire step above.
            if (GameManager.Instance.pc.state != PLANESTATE.DEAD)
            {
                if (wasPcDead)
                {
                    isPcRemake = true;
                    wasPcDead = false;
                }

                if (state == PLANESTATE.LIVE)
                {
                    dist = Vector3.Distance(pcTr.position, transform.position);



                    if (isEscape == false)
                    {
                        // Aim point is the player's position shifted sideways by xOffset.
                        planeDir = pcTr.position + xOffset - transform.position;
                        PlaneMove();
                        SpeedCtrl();
                        StateCheck();
                    }
                    else
                    {
                        EscapeMove();
                    }

                    if (GameManager.Instance.pc.wingMans.Count > 0)
                    {
                        isWingMan = true;                        
                    }
                    else
                    {
                        isWingMan = false;
                    }
    
                }
                else if (state == PLANESTATE.DEAD)
                {
                    DeadMove(true);
                }
                // When the player resets, every enemy hides its icon and returns itself to the
                // pool.
                if (GameManager.Instance.pc.state == PLANESTATE.RESET)
                {
                    eIcon.isOn = false;
                    eIcon.DeletIcon();
                    StopAllCoroutines();
                    ObjectPoolManager.Instance.Free(this.gameObject);
                }
            }
            else
            {
                PCDeadMove();
                wasPcDead = true;                
            }
            IconCtrl();
        }
    }

    /// <summary>
    /// Order matters: state is set to LIVE before CoroutineStart because the loops test it, and
    /// SetComponent runs before bodyColl, imgHpbar and anim are used.
    /// </summary>
    private void Inite()
    {        
        state = PLANESTATE.LIVE;
        // SetComponent refills pcTr straight away, while pc stays null until one of the lazy
        // lookups fills it.
        pcTr = null;
        pc = null;
        SetComponent();

        if (eIcon != null)
        {
            eIcon.EnableIcon();
        }

        if (bodyColl != null)
        {
            bodyColl.enabled = true;
        }

        // Restores all coin thresholds for a fresh life.
        currHitCoin = hitCoin;

        isEscape = false;
        isEscapeBlink = false;
        isDelDelay = false;

        isFireTarget = false;
        SightCtrl(false);

        bodyColl.enabled = true;

        isAttIn = false;
        // ITEM, BOSS1 and BOSS2 start rolling here; SpeedCtrl does not start a roll for these
        // types.
        if(eType == ENEMYTYPE.ITEM || eType == ENEMYTYPE.BOSS1 || eType == ENEMYTYPE.BOSS2)
        {
            isRolling = true;
        }

        // Fill runs from 0 to 1 as the HP fraction.
        imgHpbar.fillAmount = currHP / maxHP;

        ResetPlane();

        CoroutineStart();

        // (int)maxHP / (hitCoin + 1) uses integer division: with maxHP 90 and hitCoin 2, each step
        // is 30, so coinPoint starts at 60.
        coinPoint = (int)maxHP / (hitCoin + 1) * currHitCoin;

        if (GameManager.Instance.pc.isMissPlane)
        {
            isPCMissile = true;
        }
        else
        {
            isPCMissile = false;
        }

        isMineAtt = false;
    
    }

    /// <summary>
    /// Puts the model child back at the local origin, facing -90 on Y, and plays the reset
    /// animation trigger.
    /// </summary>
    private void ResetPlane()
    {
        Transform pl = anim.transform;

        anim.SetTrigger("Tri_Reset");
        pl.localPosition = Vector3.zero;
        pl.localRotation = Quaternion.Euler(0, -90, 0);
    }

    /// <summary>
    /// Each lookup runs only when its field is empty, so a reused pooled object keeps its cached
    /// components.
    /// </summary>
    private void SetComponent()
    {
        pcTr = GameManager.Instance.pc.transform;

        if(fireCtrl == null)
        {
            fireCtrl = transform.GetComponent<FireCtrl>();
        }
        if (grpHpbar == null)
        {
            // imgHpbar is looked up only together with grpHpbar, the first time; on later enables
            // the bar group is re-shown after OnDamage hid it on death.
            grpHpbar = transform.Find("Canvas/Group_HPBar").gameObject;
            imgHpbar = transform.Find("Canvas/Group_HPBar/bar_hp").GetComponent<Image>();
        }
        else
        {
            grpHpbar.SetActive(true);
        }

        if(animSight == null)
        {
            animSight =transform.Find("Canvas_Sight").GetComponent<Animator>();
        }

        if(anim == null)
        {
            anim = transform.GetComponentInChildren<Animator>();
        }

        if(bodyColl == null)
        {
            bodyColl = transform.GetComponent<SphereCollider>();
        }

    }

    /// <summary>
    /// Each loop ends by its own condition (mostly state leaving LIVE or the player dying), and
    /// OnDisable stops them all.
    /// </summary>
    private void CoroutineStart()
    {
        if (eType != ENEMYTYPE.BOSS3)
            StartCoroutine(FireCheck());
        else
            StartCoroutine(FireMissileCheck());

        StartCoroutine(RotSpeedRandom());
        StartCoroutine(SpeedChanDistCtrl());
        StartCoroutine(FSM());
        StartCoroutine(TargetXOffset());
        StartCoroutine(EnemyFireAICheck());

        if (eType == ENEMYTYPE.ITEM)
        {
            StartCoroutine(EscapeCount());
        }
    }

    /// <summary>
    /// After 70 s alive, an ITEM enemy starts escaping.
    /// </summary>
    IEnumerator EscapeCount()
    {
        yield return new WaitForSeconds(70);
        isEscape = true;
    }

    /// <summary>
    /// Returns true when the target lies inside this enemy's forward cone and more than 0.5 units
    /// away. Cone half-angle is 25 degrees, or 100 for BOSS1 and BOSS2. Entering or leaving the
    /// cone changes hitAreaInEnemyCnt only on the edge, guarded by isAttIn.
    /// </summary>
    bool FireEnableCheck(Vector3 _pos)
    {
        Vector3 toTarget = _pos - transform.position;
        float angle = Vector3.Angle(toTarget, transform.forward);

        float xAngleRange = 25;

        if (eType == ENEMYTYPE.BOSS1 || eType==ENEMYTYPE.BOSS2)
        {
            xAngleRange = 100;
        }

        if(dist > 0.5f)
        {

       
        if (angle < xAngleRange)
        {
            if (isAttIn == false)
            {
                GameManager.Instance.hitAreaInEnemyCnt++;
                isAttIn = true;
            }          

            return true;
        }
        else
        {
            if (isAttIn)
            {
                GameManager.Instance.hitAreaInEnemyCnt--;            
                isAttIn = false;
            }

            if(eType == ENEMYTYPE.BOSS2)
            {
                // Target direction in this enemy's local frame, so the bearing is measured from
                // its nose.
                Vector3 _dir = transform.InverseTransformDirection(toTarget);

                // Atan2(x, z) gives 0 straight ahead and 180 straight behind; for local (0, 0, -1)
                // it is 180.
                float _y = Mathf.Atan2(_dir.x, _dir.z) * Mathf.Rad2Deg;

                // Negative bearings are shifted into 0-360, so the rear arc 140-220 is one
                // interval, within 40 degrees of straight behind.
                if (_y <0f) _y += 360;

                if (_y > 140 && _y < 220)
                {
                    // A mine loop starts only on entry into the rear arc; any older loop is
                    // stopped first so one runs at a time.
                    if (isMineAtt==false)
                    {
                            isMineAtt = true;

                            if (boss1MineCor != null)
                                StopCoroutine(boss1MineCor);

                            StartCoroutine(boss1MineCor=Boss1Mine());
                    }

                }
                else
                {
                    isMineAtt = false;
                }


            }

            return false;
        }
        }
        else
        {          
            return false;
        }
    }

    /// <summary>
    /// Drops a pooled air mine at a random rear attach point every 2 s while the player stays
    /// behind and both planes live. The int Random.Range excludes its upper bound, so any index
    /// into bossBackAttTrs is valid. Clearing isMineAtt on exit lets the next entry into the rear
    /// arc start a new loop.
    /// </summary>
    IEnumerator Boss1Mine()
    {    
        while(isMineAtt==true && state == PLANESTATE.LIVE
            && pc.state == PLANESTATE.LIVE)
        {        
            int rnd = Random.Range(0, bossBackAttTrs.Length);

            GameObject enemy=ObjectPoolManager.Instance.Get("E_AirMine");

            enemy.transform.position = bossBackAttTrs[rnd].position;

            yield return new WaitForSeconds(2f);
        }
        isMineAtt = false;
    }

    /// <summary>
    /// Acts only on a change of isFire, so FireBtn and the warning trigger fire once per start or
    /// stop rather than every poll.
    /// </summary>
    void FireOutput(bool _fire)
    {
        if (_fire)
        {
            if (isFire == false)
            {
                isFire = true;
                StartCoroutine(FireDelay());
                UIManager.Instance.animWarningImg.SetTrigger("Tri_On");
            }
        }
        else
        {
            if (isFire == true)
            {
                isFire = false;
                fireCtrl.FireBtn(false);
            }
        }
    }

    IEnumerator FireDelay()
    {
        // Delays the fire press by about one frame's length after isFire is set.
        yield return new WaitForSeconds(Time.deltaTime);
        fireCtrl.FireBtn(true);
    }

    /// <summary>
    /// Polls every 0.3 s while the player and this enemy live and the room is in PLAY. Within
    /// fireRange it fires if the cone check passes; BOSS1 skips the cone check. On exit it releases
    /// the trigger.
    /// </summary>
    IEnumerator FireCheck()
    {
        isFireCheck = true;
        // One frame of delay before the first check gives Update a chance to measure dist.
        yield return null;

        while (GameManager.Instance.pc.state != PLANESTATE.DEAD
            && state != PLANESTATE.DEAD
            && GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            if (dist < fireRange)
            {
                // 보스1 광역기 쓸떈 Check 하지마
                if (eType == ENEMYTYPE.BOSS1)
                {
                    FireOutput(true);
                }
                else if(FireEnableCheck(pcTr.position))
                {
                    FireOutput(true);
                }
                else
                {

                    FireOutput(false);
                }
            }
            else
            {
                if(isFire==true)
                {                 
                    isFire = false;
                    fireCtrl.FireBtn(false);

                }
            }


            yield return new WaitForSeconds(0.3f);
        }


        isFireCheck = false;
        FireOutput(false);
    }

    /// <summary>
    /// BOSS3 weapon loop: waits 5 s, then within 7 units fires a boss missile and waits 13 s;
    /// otherwise checks again every 0.5 s.
    /// </summary>
    IEnumerator FireMissileCheck()
    {
        isFireCheck = true;
        yield return new WaitForSeconds(5f);

        while (state != PLANESTATE.DEAD && GameManager.Instance.pc.state != PLANESTATE.DEAD
            && GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY)
        {
            if (dist < 7f)
            {
                fireCtrl.BossMissileFire();
                yield return new WaitForSeconds(13f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        isFireCheck = false;
    }

    /// <summary>
    /// Each pass picks CHASE, IDLE or DODGE with equal odds; DODGE also picks left or right with
    /// equal odds. The wait uses the thinkInterval FrontStateMove set during the previous state,
    /// and in the BACK state of non-ITEM enemies it stays unchanged.
    /// </summary>
    IEnumerator FSM()
    {
        while (state == PLANESTATE.LIVE)
        {
            int rnd = Random.Range(0, 3);
            if (rnd == 0)
            {
                movState = MOVESTATE.CHASE;
            }
            else if (rnd == 1)
            {
                movState = MOVESTATE.IDLE;
            }
            else
            {
                int dir = Random.Range(0, 2);
                if(dir==0)
                {
                    rndDir = Vector3.left;
                }
                else
                {
                    rndDir = Vector3.right;
                }
                movState = MOVESTATE.DODGE;
            }

            yield return new WaitForSeconds(thinkInterval);
        }
    }

    /// <summary>
    /// Yaw is sampled before and after steering; the size of the change feeds TrailCtrl, then
    /// RollCtrl runs.
    /// </summary>
    protected override void PlaneMove()
    {
        base.PlaneMove();

        pastRotY = transform.rotation.eulerAngles.y;

        if (posState == POSITONSTATE.BACK)
        {
            // ITEM enemies always use the front behaviour, so they never turn in pursuit from
            // behind.
            if(eType == ENEMYTYPE.ITEM)
            {
                FrontStateMove();
            }
            else
            {
                BackStateMove();
            }
        }
        else if (posState == POSITONSTATE.FRONT)
        {
            FrontStateMove();
        }

        currRotY = transform.rotation.eulerAngles.y;

        TrailCtrl(Mathf.Abs(currRotY - pastRotY));

        RollCtrl();
    }

    /// <summary>
    /// Escaping enemies stop steering and fly straight ahead while easing speed toward maxSpeed.
    /// </summary>
    void EscapeMove()
    {
        EscapeMassMove();

        transform.Translate(Vector3.forward * currSpeed * Time.deltaTime, Space.Self);

        currSpeed = Mathf.Lerp(currSpeed, maxSpeed, Time.deltaTime * 0.5f);

        // Once the escaping enemy is 40 units away it is released. This check runs every frame, so
        // isDelDelay lets DelDelay start only once.
        if(dist > 40f && !isDelDelay)
        {
            isDelDelay = true;
            StartCoroutine(DelDelay());
        }
    }

    /// <summary>
    /// The pooled marker is fetched once and its blink is triggered once, then each frame it is
    /// placed one unit behind the enemy.
    /// </summary>
    void EscapeMassMove()
    {
        if (escapeMass == null)
        {
            escapeMass = ObjectPoolManager.Instance.Get("Canvas_EscapeMass");
        }

        if (isEscapeBlink == false)
        {
            isEscapeBlink = true;
            escapeMass.transform.GetComponentInChildren<Animator>().
                SetTrigger("Tri_Blink");
        }

        escapeMass.transform.position = transform.position - transform.forward;

    }

    IEnumerator DelDelay()
    {
        // The marker is returned at once, the enemy itself only after 6 more seconds.
        ObjectPoolManager.Instance.Free(escapeMass);
        yield return new WaitForSeconds(6f);
        // Leaving play, it leaves the in-range counter too, as the death branch does.
        if (isAttIn)
        {
            GameManager.Instance.hitAreaInEnemyCnt--;
            isAttIn = false;
        }
        ObjectPoolManager.Instance.Free(this.gameObject);
        eIcon.DeletIcon();
    }

    /// <summary>
    /// While the player is dead the enemy keeps flying and turns slowly by its last movement state:
    /// CHASE to its left, DODGE to its right, IDLE straight on.
    /// </summary>
    void PCDeadMove()
    {
        transform.Translate(Vector3.forward * currSpeed * Time.deltaTime, Space.Self);

        Vector3 _dir = Vector3.forward;

        if (movState == MOVESTATE.CHASE)
        {
            _dir = Vector3.left;
        }
        if(movState==MOVESTATE.DODGE)
        {
            _dir = Vector3.right;
        }

        // TransformVector turns the local direction into world space, so the target rotation is
        // always 90 degrees to the side and the Slerp keeps circling.
        Quaternion rot = Quaternion.LookRotation(transform.TransformVector(_dir));

        transform.rotation = Quaternion.Slerp(transform.rotation, rot,
           Time.deltaTime * rndRotSpeed * 0.08f);
    }

    /// <summary>
    /// Steers straight at the aim point from behind. The turn factor is 0.1, or 0.5 when the player
    /// is a helicopter below speed 2, so an enemy turns five times faster onto a nearly stationary
    /// helicopter.
    /// </summary>
    private void BackStateMove()
    {
        Quaternion rot;
        float dirChange = 0.1f;

        if (pc == null )
        {
            pc = GameManager.Instance.pc;
        }
        else if(pc.planeType==PLANETYPE.HELICOPTER && pc.currSpeed < 2)
        {
            dirChange = 0.5f;
        }

        // LookRotation needs a nonzero direction, so no turn is made when the aim point coincides
        // with the enemy.
        if (planeDir != Vector3.zero)
        {

             rot = Quaternion.LookRotation(planeDir);

        
            transform.rotation = Quaternion.Slerp(transform.rotation,rot,
                Time.deltaTime * rndRotSpeed * dirChange);


        }
    }
    /// <summary>
    /// In front of the player: CHASE turns toward the aim point at factor 0.1, IDLE keeps its
    /// heading, DODGE turns toward its chosen side at factor 0.05. Each state also sets how long
    /// FSM waits next.
    /// </summary>
    private void FrontStateMove()
    {
        Quaternion rot;
        if (movState == MOVESTATE.CHASE)
        {
            if (planeDir != Vector3.zero)
            {

                 rot = Quaternion.LookRotation(planeDir);

                transform.rotation = Quaternion.Slerp(transform.rotation, rot,
                    Time.deltaTime * rndRotSpeed*0.1f);
            }
            thinkInterval = 2f;
        }

        if (movState == MOVESTATE.IDLE)
        {
            // isLockOn is set by SightCtrl when the player holds this enemy locked, which
            // stretches an idle spell to 3.5 s.
            if (isLockOn == true)
            {
                thinkInterval = 3.5f;
            }
            else
            {
                thinkInterval = 1f;
            }
        }

        if (movState == MOVESTATE.DODGE)
        {
             rot = Quaternion.LookRotation(transform.TransformVector(rndDir));
            transform.rotation = Quaternion.Slerp(transform.rotation, rot,
                Time.deltaTime * rndRotSpeed*0.05f);
            thinkInterval = 2.5f;
        }
    }

    /// <summary>
    /// Every 2 s draws an offset between 0 and offsetRange along the player's right axis; the range
    /// flips sign each round, so the offset alternates between the player's right and left sides.
    /// </summary>
    IEnumerator TargetXOffset()
    {
        float offsetRange = 5;

        while(GameManager.Instance.pc.state != PLANESTATE.DEAD)
        {          
            xOffset = pcTr.TransformVector(Vector3.right * Random.Range(0,offsetRange));          

            yield return new WaitForSeconds(2f);

            offsetRange *= -1;
        }
    }

    /// <summary>
    /// Behind the player the enemy speeds up when far and slows when near, to close in and stay
    /// there; in front it slows when far and speeds up when near. Example: behind at dist 8 with
    /// speedChangeDist 5, currSpeed eases toward maxSpeed at rate 0.5.
    /// </summary>
    void SpeedCtrl()
    {
        if (posState == POSITONSTATE.BACK)
        {
            if (dist > speedChangeDist)
            {
                currSpeed = Mathf.Lerp(currSpeed, maxSpeed, Time.deltaTime * 0.5f);
            }
            else
            {
                currSpeed = Mathf.Lerp(currSpeed, minSpeed, Time.deltaTime * 1f);
            }
        }
        else
        {
            if (dist > speedChangeDist)
            {
                currSpeed = Mathf.Lerp(currSpeed, minSpeed, Time.deltaTime * 2f);
            }

            else
            {
                currSpeed = Mathf.Lerp(currSpeed, maxSpeed, Time.deltaTime * 1f);
            }
        }

        // Closer than 0.7 units, the player starts a roll if not rolling, and this enemy rolls too
        // unless it is ITEM, BOSS1 or BOSS2.
        if (dist < 0.7f)
        {
            if (GameManager.Instance.pc.isRolling == false)
            {
                GameManager.Instance.pc.RollStart();
                if(eType!=ENEMYTYPE.ITEM && eType != ENEMYTYPE.BOSS1 && eType != ENEMYTYPE.BOSS2)
                RollStart();
            }
        }
    }

    /// <summary>
    /// Direction to this enemy in the player's local frame; a bearing within 90 degrees either side
    /// is FRONT. Directly ahead gives 0 (FRONT), directly behind 180 (BACK).
    /// </summary>
    void StateCheck()
    {
        Vector3 dir = (transform.position - pcTr.position).normalized;

        Vector3 _dir = pcTr.InverseTransformDirection(dir);

        float _y = Mathf.Atan2(_dir.x, _dir.z) * Mathf.Rad2Deg;

        if (Mathf.Abs(_y) < 90f)
        {
            posState = POSITONSTATE.FRONT;
        }
        else
        {
            posState = POSITONSTATE.BACK;
        }
    }

    IEnumerator RotSpeedRandom()
    {
        while(state == PLANESTATE.LIVE)
        {
            rndRotSpeed = Random.Range(rotSpeed * 0.3f, rotSpeed);
            yield return new WaitForSeconds(5f);
        }
    }

    IEnumerator SpeedChanDistCtrl()
    {
        while(state== PLANESTATE.LIVE)
        {
            // The int Random.Range returns 4, 5 or 6.
            speedChangeDist = Random.Range(4, 7);
            yield return new WaitForSeconds(4f);
        }
    }

    /// <summary>
    /// The base call applies the damage; afterwards state tells whether this hit killed the enemy.
    /// Death clears the player's fire and lock state, pays boss pieces, drops and task progress by
    /// play type, and stops this enemy's loops.
    /// </summary>
    public override void OnDamage(float bulletSpeed,float cullBullSpeed, float bulletPower, bool isBomb,bool isEnemy)
    {
        base.OnDamage(bulletSpeed, cullBullSpeed, bulletPower, isBomb, isEnemy);

        imgHpbar.fillAmount = currHP / maxHP;

        if (state == PLANESTATE.DEAD)
        {
            eIcon.DeletIcon();
            GameManager.Instance.pc.isFire = false;
            GameManager.Instance.pc.isLockOn = false;
            isFireTarget = false;
            SightCtrl(false);
            grpHpbar.SetActive(false);

            if (eType == ENEMYTYPE.BOSS1 || eType == ENEMYTYPE.BOSS2 || eType==ENEMYTYPE.BOSS3)
            {
                // Slot 0, 1, 2 for BOSS1-3 selects which entry of RandomBoxManager.bossPlanes owns
                // the plane data that gains a piece.
                int bossSlot = 0;
                if(eType==ENEMYTYPE.BOSS1)              
                bossSlot = 0;              
                else if(eType==ENEMYTYPE.BOSS2)
                    bossSlot = 1;
                else if (eType == ENEMYTYPE.BOSS3)
                    bossSlot = 2;

                DataInfo.PlaneData data = DataManager.Instance.gameData.
                    chars[DataManager.Instance.gameData.selChar].pDatas[RandomBoxManager.Instance.bossPlanes[bossSlot]];

                // Pieces stop at 10; reaching exactly 10 flags the boss plane as earned and
                // records its slot. Each added piece is saved at once.
                if (data.getPiece < 10)
                {
                    data.getPiece++;

                    if (data.getPiece == 10)
                    {
                        GameManager.Instance.MakePopUpRecord(
                            LanguageInput.Instance.popGetBoss, 5, 1);

                        DataManager.Instance.gameData.getBossPlane = true;

                        RandomBoxManager.Instance.bossIdx = bossSlot;
                    }
                    else
                    {
                        GameManager.Instance.MakePopUpRecord(
                            LanguageInput.Instance.popBossPiece, 5, 1);
                    }
                    DataManager.Instance.Save();
                }
            }

            SoundManager.Instance.DeathEnemy();

            if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC )
            {
                if (eType == ENEMYTYPE.BASIC)
                {
                    // Range(0, 6) gives 0-5, so a BASIC enemy drops items five times in six.
                    int _rnd = Random.Range(0, 6);
                    if (_rnd != 0)
                    {
                        ItemManager.Instance.BasicItemMachine(transform.position);
                    }
                    WaveManager.Instance.basicCnt--;
                }
                else if (eType == ENEMYTYPE.MIDDLE)
                {
                    ItemManager.Instance.MiddleItemMachine(this.transform.position);
                    WaveManager.Instance.middleCnt--;
                }
                else if (eType == ENEMYTYPE.BOSS1 || eType == ENEMYTYPE.BOSS2 || eType == ENEMYTYPE.BOSS3)
                {
                    WaveManager.Instance.RestartBossSys();
                    ItemManager.Instance.BossBurst(this.transform.position);
                    DataInfo.GameData data = DataManager.Instance.gameData;

                    // Any of the three boss types sets isBoss1Kill the first time, with its popup
                    // and a save.
                    if (data.chars[data.selChar].isBoss1Kill == false)
                    {
                        data.chars[data.selChar].isBoss1Kill = true;

                        GameManager.Instance.MakePopUpRecord(
                            LanguageInput.Instance.popBoss1Kill,5,2);

                        DataManager.Instance.Save();
                    }

                }
                else if (eType == ENEMYTYPE.ITEM)
                {
                    if(escapeMass!= null)
                    {
                        ObjectPoolManager.Instance.Free(escapeMass);
                    }
                    ItemManager.Instance.ItemEnemyItemMachine(this.transform.position);

                    //황금비행기 동시잡기 퀘스트 
                    if (!TaskManager.Instance.taskClear[5])
                    {
                        int _tk5 = 5;

                        if (TaskManager.Instance.CurrTaskCheck(_tk5))
                        {                 
                            TaskManager.Instance.TaskCheck(_tk5, 5);
                        }
                    }
                    //황금비항기 퀘스트
                    if (TaskManager.Instance.taskClear[5] && 
                        !TaskManager.Instance.taskClear[17])
                    {
                        int _tk17 = 17; 

                        // The assignment expression increments taskKillItem and passes the new
                        // value; task 17 completes when it reaches 2.
                        TaskManager.Instance.TaskBarValCheck(_tk17,
                            DataManager.Instance.taskKillItem =
                            DataManager.Instance.taskKillItem + 1);

                        if (TaskManager.Instance.CurrTaskCheck(_tk17)
                            && DataManager.Instance.taskKillItem == 2)
                        {
                            TaskManager.Instance.TaskCheck(_tk17, 5);
                        }
                    }
                }

                // Tasks form a chain: each later block runs only when the earlier tasks are
                // cleared. Tasks 4, 7, 13, 20 and 27 share the one taskKill counter, which is set
                // to 0 when one of them completes.
                if (!TaskManager.Instance.taskClear[0])
                {
                    int _tk0 = 0;

                    if (TaskManager.Instance.CurrTaskCheck(_tk0))
                    {
                        TaskManager.Instance.TaskCheck(_tk0, 5);
                    }
                }

                //주차장 지키기
                if(!TaskManager.Instance.taskClear[4] &&
                    TaskManager.Instance.taskClear[0])
                {
                    int _tk4 = 4;

                    if (TaskManager.Instance.CurrTaskCheck(_tk4))
                    {
                        TaskManager.Instance.TaskBarValCheck(_tk4,
                            DataManager.Instance.taskKill =
                            DataManager.Instance.taskKill + 1);

                        if (DataManager.Instance.taskKill == 5)
                        {
                            TaskManager.Instance.TaskCheck(_tk4, 5);
                            DataManager.Instance.taskKill = 0;
                        }
                    }
                }

                //무장(7)
                if (TaskManager.Instance.taskClear[4] &&
                    TaskManager.Instance.taskClear[0] &&
                    !TaskManager.Instance.taskClear[7])
                {
                    int _tk7 = 7;

                    if (TaskManager.Instance.CurrTaskCheck(_tk7))
                    {
                        // Task 7 counts only kills made while isPcDmg is false; otherwise the bar
                        // is sent 9999 instead of a count.
                        if (!DataManager.Instance.isPcDmg)
                        {
                            TaskManager.Instance.TaskBarValCheck(_tk7,
                          DataManager.Instance.taskKill =
                          DataManager.Instance.taskKill + 1);

                            if (DataManager.Instance.taskKill == 5)
                            {
                                TaskManager.Instance.TaskCheck(_tk7, 5);
                                DataManager.Instance.taskKill = 0;
                            }
                        }
                        else
                        {
                            TaskManager.Instance.TaskBarValCheck(_tk7, 9999);
                        }

                    }
                }

                //전투기 파괴 퀘스트(13)
                if (TaskManager.Instance.taskClear[4] &&
                    TaskManager.Instance.taskClear[0] &&
                    TaskManager.Instance.taskClear[7] &&
                    !TaskManager.Instance.taskClear[13])
                {
                    int _tk13 = 13;

                    if (TaskManager.Instance.CurrTaskCheck(_tk13))
                    {
                        TaskManager.Instance.TaskBarValCheck(_tk13,
                            DataManager.Instance.taskKill =
                            DataManager.Instance.taskKill + 1);

                        if (DataManager.Instance.taskKill == 20)
                        {
                            TaskManager.Instance.TaskCheck(_tk13, 7);
                            DataManager.Instance.taskKill = 0;
                        }
                    }
                }

                //보너스 스코어 (20)
                if (TaskManager.Instance.taskClear[4] &&
                    TaskManager.Instance.taskClear[0] &&
                    TaskManager.Instance.taskClear[7] &&         
                    !TaskManager.Instance.taskClear[20])
                {
                    int _tk20 = 20;

                    if (TaskManager.Instance.CurrTaskCheck(_tk20))
                    {
                        if (!DataManager.Instance.isPcDmg)
                        {
                            TaskManager.Instance.TaskBarValCheck(_tk20,
                          DataManager.Instance.taskKill =
                          DataManager.Instance.taskKill + 1);

                            if (DataManager.Instance.taskKill == 10)
                            {
                                TaskManager.Instance.TaskCheck(_tk20, 10);
                                DataManager.Instance.taskKill = 0;
                            }
                        }
                        else
                        {
                            TaskManager.Instance.TaskBarValCheck(_tk20, 9999);
                        }
                       
                    }
                }

                //PART2: 퍼펙트 도요새 
                //산악지대 보스 잡기 
                if (TaskManager.Instance.taskClear[4] &&
                 TaskManager.Instance.taskClear[0] &&
                 TaskManager.Instance.taskClear[7] &&
                 TaskManager.Instance.taskClear[13] &&
                 TaskManager.Instance.taskClear[20] &&
                 !TaskManager.Instance.taskClear[27])
                {
                    int _tk27 = 27;

                    if (TaskManager.Instance.CurrTaskCheck(_tk27))
                    {
                        TaskManager.Instance.TaskBarValCheck(_tk27,
                            DataManager.Instance.taskKill =
                            DataManager.Instance.taskKill + 1);

                        if (DataManager.Instance.taskKill == 30)
                        {
                            TaskManager.Instance.TaskCheck(_tk27, 15);
                            DataManager.Instance.taskKill = 0;
                        }
                    }
                }
            }
            else if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
            {
                // Time attack: every kill adds plusTime, one kill in four (Range(0, 4) == 0)
                // bursts coins, and the "+time" text is shown.
                UIManager.Instance.TimeAttTimeCtrl(plusTime);
                int rnd = Random.Range(0, 4);

                if (rnd == 0)
                {
                    ItemManager.Instance.CoinBurst(this.transform.position);
                }

                TimePlusDisplay();

                if (eType == ENEMYTYPE.BASIC)
                {
                    WaveManager.Instance.basicCnt--;
                }
                else if (eType == ENEMYTYPE.MIDDLE)
                {
                    ItemManager.Instance.TimeAttBurstItem(this.transform.position);
                    WaveManager.Instance.middleCnt--;
                }
            }
            else if (GameManager.Instance.playType == GameManager.PLAYTYPE.ONEKILL)
            {
                ItemManager.Instance.OneKillBurstItem(transform.position);
            }

            // No further hits can reach a dead enemy.
            bodyColl.enabled = false;
            DataManager.Instance.ComboCtrl();

            // EASY kills are counted with the second flag false.
            if (eType != ENEMYTYPE.EASY)
            {
                DataManager.Instance.KillCntCtrl(true, true);
            }
            else
            {
                DataManager.Instance.KillCntCtrl(true, false);
            }
            DataManager.Instance.ScoreCtrl(score, false);

            if(isAttIn)
            {
                GameManager.Instance.hitAreaInEnemyCnt--;             
                isAttIn = false;
            }

            // A dead enemy may not stay the player's missile target.
            if(pc.missileLockTarget==this)
            {
                pc.missileLockTarget = null;
            }

            // Firing is let go as FireCheck's own exit would, then this stops the loops that depend
            // on LIVE, along with any mine loop.
            FireOutput(false);
            StopAllCoroutines();
        }
        else
        {
            // Each non-fatal hit extends the combo timer by 0.2.
            UIManager.Instance.overComboTime += 0.2f;
        }

        // The floating damage number is skipped in ONEKILL.
        if(GameManager.Instance.playType != GameManager.PLAYTYPE.ONEKILL)
        HitValDisplay(dmgVal);

        // Each crossed threshold drops one coin chance and lowers coinPoint by one step. Example:
        // maxHP 90, hitCoin 2, coinPoint 60; a hit to HP 20 passes 60 (currHitCoin 1, coinPoint
        // 30) and 30 (currHitCoin 0), giving two chances.
        if (currHitCoin > 0)
        {
            if (currHP < coinPoint)
            {
                while (currHP < coinPoint)
                {
                    currHitCoin--;

                    coinPoint = (int)maxHP / (hitCoin + 1) * currHitCoin;

                    // Each chance pays one time in three, always for ITEM enemies.
                    if (Random.Range(0, 3) == 0 || eType==ENEMYTYPE.ITEM)
                    {
                        ItemManager.Instance.CoinBurst(this.transform.position);
                    }

                    // With no thresholds left, coinPoint is 0; the break ends the loop there even
                    // if HP went below zero.
                    if (currHitCoin == 0)
                    {

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Viewport coordinates run 0-1; outside that, or below 0.22 in y, a live enemy counts as
    /// off-screen and gets an edge icon pointing from the screen centre. On screen the icon is
    /// hidden, and the missile lock icon is steered when this enemy is the missile target.
    /// </summary>
    void IconCtrl()
    {
        Vector2 viewPos = Camera.main.WorldToViewportPoint(transform.position);

        Vector2 dir = viewPos - new Vector2(0.5f,0.5f);

        if((viewPos.x < 0 || viewPos.x > 1 || viewPos.y < 0.22f|| viewPos.y > 1)
            && state == PLANESTATE.LIVE)
        {
                if(eIcon.isOn==false)
                {
                    eIcon.StartMove();
                }

                eIcon.dir = dir;

                eIcon.itemCamPos = viewPos;

                // Yaw from the forward vector's x and z, negated so the icon's Z rotation follows
                // the heading on screen.
                float _iz = (Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg);

                eIcon.transform.rotation = Quaternion.Euler(new Vector3(0,0,-_iz));

                // eIconAnm is cached on first use, so the blink-end trigger fires once per
                // escaping enemy.
                if(isEscape == true && eIconAnm==null)
                {
                    eIconAnm = eIcon.transform.GetComponent<Animator>();
                    eIconAnm.SetTrigger("Tri_BlinkEnd");
                }
        }
        else
        {
            if(eIcon.isOn==true)
            {
                eIcon.isOn = false;
            }

            if(pc == null)
            {
                pc = GameManager.Instance.pc;
            }
            else if(pc.missileLockTarget == this)
            {               
                UIManager.Instance.lockIcon1.dir = dir;
            }

        }
    }

    /// <summary>
    /// Shows a pooled "+plusTime" text at the enemy.
    /// </summary>
    void TimePlusDisplay()
    {
        GameObject tempObj = ObjectPoolManager.Instance.Get("Canvas_GetTime");

        tempObj.transform.position = transform.position;

        Text tempText = tempObj.transform.GetComponentInChildren<Text>();

        tempText.text = "+"+ plusTime;
    }

    /// <summary>
    /// Shows a pooled damage number rounded up, at font size 25.
    /// </summary>
    void HitValDisplay(float dmgVal)
    {
        GameObject tempObj = ObjectPoolManager.Instance.Get("Canvas_CharInfo");

        tempObj.transform.position = transform.position;

        Text tempText = tempObj.transform.GetComponentInChildren<Text>();

        tempText.text = Mathf.Ceil(dmgVal).ToString();
        tempText.fontSize = 25;

    }

    /// <summary>
    /// Every 0.1 s evaluates this enemy as a target for the player while both are alive.
    /// </summary>
    IEnumerator EnemyFireAICheck()
    {
        while(state == PLANESTATE.LIVE 
            && GameManager.Instance.pc.state != PLANESTATE.DEAD)
        {
            CheckEnemyTarget(GameManager.Instance.pc);
         
            yield return new WaitForSeconds(0.1f);
        }
    }


    /// <summary>
    /// Decides from the player's side whether this enemy is aimed at. posAngle is the angle between
    /// the player's nose and this enemy. Attack types Type12, Type15 and Type19 use auto targeting;
    /// the others use a lock-on cone. A separate pass handles missile locking.
    /// </summary>
    private void CheckEnemyTarget(Plane _plane)
    {
        float _angle = 20;
        float _dist = 2;

        Vector3 fromPlane = transform.position - _plane.transform.position;

        float posAngle = Vector3.Angle(fromPlane, _plane.transform.forward);

        if (dist < _plane.fireRange)
        {

            if(_plane.attType == Plane.ATTTYPE.Type12 || _plane.attType==Plane.ATTTYPE.Type15
                || _plane.attType == Plane.ATTTYPE.Type19)
            {
                // Within 60 degrees, this enemy becomes autoTarget when there is none, or when it
                // lies closer to the first fire point's forward axis than the current target.
                if (posAngle < 60f)
                {
                    if (GameManager.Instance.pc.autoTarget == null)
                    {
                        GameManager.Instance.pc.autoTarget = transform;

                    }
                    else
                    {
                        Vector3 _dir = GameManager.Instance.pc.fireCtrl.firePoints[0].forward;
                        Vector3 targetDir = GameManager.Instance.pc.autoTarget.transform.position
                            - GameManager.Instance.pc.fireCtrl.firePoints[0].position;
                        Vector3 enemyDir = transform.position
                            - GameManager.Instance.pc.fireCtrl.firePoints[0].position;

                        float _targetAngle = Vector3.Angle(_dir, targetDir);
                        float _enemyAngle = Vector3.Angle(_dir, enemyDir);

                        if (_targetAngle > _enemyAngle)
                        {
                            GameManager.Instance.pc.autoTarget = transform;
                        }

                    }
                }

            }
            else
            {
            // Lock cone is 60 degrees for Type8, otherwise 25, and the enemy must be over 1 unit
            // away.
            if (_plane.attType == Plane.ATTTYPE.Type8)
            {
                _angle = 60;
            }
            else
            {
                _angle = 25;
            }

            _dist = 1f;

            if (posAngle < _angle && dist > _dist)
            {

                // Only the first enemy to enter takes the lock; later ones see isLockOn already
                // set.
                if (_plane.isLockOn == false)
                {
                    _plane.isFire = true;
                    _plane.isLockOn = true;

                    isFireTarget = true;
                    SightCtrl(true);
                    
                }

                // Screen-out is reported when this enemy holds the lock, or when the player has no
                // missiles or no enemy counts as in the hit area.
                if(isFireTarget == true || GameManager.Instance.missileCnt == 0 ||GameManager.Instance.hitAreaInEnemyCnt==0)
                {  
                    FovCtrl(_plane);
                }
            }
            else
            {
                // Only the enemy that took the lock releases it, so leaving enemies do not clear
                // another enemy's lock.
                if (_plane.isLockOn&&isFireTarget==true)
                {
                    _plane.isFire = false;
                    _plane.isLockOn = false;

                    isFireTarget = false;
                    SightCtrl(false);
                }
            }
            }


        }

        else if (_plane == GameManager.Instance.pc)
        {
            if (_plane.isLockOn && isFireTarget==true)
            {
                _plane.isFire = false;
                _plane.isLockOn = false;

                isFireTarget = false;
                SightCtrl(false);
            }
        }

        // Missile locks change only while the lock icon's cooldown equals its maximum.
        if (UIManager.Instance.lockIcon1.coolTime
        == UIManager.Instance.lockIcon1.maxCoolTime)
        {
            if (isPCMissile == true)
            {
                // A missile plane locks this enemy between 7 and 40 units and within 45 degrees,
                // when no other target is held; outside that window the enemy drops its own lock.
                if (dist > 7 && dist < 40 && posAngle < 45f)
                {
                    if (pc == null)
                    {
                        pc = GameManager.Instance.pc;
                    }
                    if (pc.missileLockTarget == null)
                    {
                        pc.missileLockTarget = this;

                        UIManager.Instance.lockIcon1.OnOff(true);
                    }
                }
                else
                {
                    if (pc == null)
                    {
                        pc = GameManager.Instance.pc;
                    }
                    if (pc.missileLockTarget == this)
                    {
                        pc.missileLockTarget = null;
                        UIManager.Instance.lockIcon1.OnOff(false);
                    }

                }
            }
            else
            {
                if (pc == null)
                {
                    pc = GameManager.Instance.pc;
                }
                if (pc.missileLockTarget == this)
                {
                    pc.missileLockTarget = null;
                    UIManager.Instance.lockIcon1.OnOff(false);
                }
            }

        }
    }

    /// <summary>
    /// On shows the sight and plays its enter trigger; off only plays the exit trigger, leaving the
    /// object active. The result is mirrored in isLockOn, which FrontStateMove reads.
    /// </summary>
    private void SightCtrl(bool _isOn)
    {
        if (_isOn == true)
        {
            animSight.gameObject.SetActive(true);
            animSight.SetTrigger("Tri_In");
        }
        else
        {
            animSight.SetTrigger("Tri_OutIdle");
        }

        isLockOn = _isOn;
    }

    /// <summary>
    /// Tells the player's fire control whether its target is off-screen, by whether IconCtrl has
    /// this enemy's edge icon on.
    /// </summary>
    void FovCtrl(Plane pc)
    {
        if(eIcon.isOn==true)
        {
            pc.fireCtrl.tScreenOut = true;
        }
        else
        {
            pc.fireCtrl.tScreenOut = false;
        }
    }
}
