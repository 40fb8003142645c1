/*
 * Runs the player's plane on top of Plane. OnEnable resets ammo, speed, the camera, collider and
 * joystick references, then starts coroutines that run until the plane dies or StopAllCoroutines
 * is called. Loop sends each unpaused frame to PlaneMove, TitleMove or DeadMove according to
 * state. FireCheck turns the isFire flag into FireBtn calls, CamFovCtrl eases the camera FOV
 * toward targetFov, and AutoGun aims the first fire point at autoTarget. Outside callers drive
 * damage, healing, ammo, shield, evasion and missiles through the public methods, which change
 * shared fields such as currBulletCnt, shieldVal and currHP and push the results to the UI and
 * sound managers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaneBase : Plane {

    //데이터---------------------------------------------

    //시스템값---------------------------
    [Space]
    [Header("시스템값 ---------------------------")]

    [HideInInspector]
    public int lastBulletCnt = 200;

    /// <summary>
    /// Copied into both currBulletCnt and currMaxBullCnt on enable. The bullet bar divides by
    /// lastBulletCnt (200 by default) rather than by this value, so with the defaults a full load
    /// of 100 fills half the bar (0.5).
    /// </summary>
    public int maxBulletCnt = 100;
    public float pcBFireRange = 13.0f;
    public int coinMulti = 1;

    //데이터값---------------------------
    const int BULLETCNT = 30;
    /// <summary>
    /// HP restored by a partial heal in HeartCtrl, clamped to currMaxHP. BULLETCNT above is the
    /// ammo added per refill in BulletCtrl, clamped to currMaxBullCnt.
    /// </summary>
    const int HEARTVAL = 1;

    //데이터---------------------------------------------

    //조이스틱
    [HideInInspector]
    public Joystick joyStick;
    //불렛 게이지 양
    [HideInInspector]
    public float bulletBarRatio;

    //카메라
    Camera mainCam;
    /// <summary>
    /// The shake loop starts through the Tri_Run trigger, and unshielded hits play Tri_Hit.
    /// </summary>
    [HideInInspector]
    public Animator mainCamAnim;

    //마그넷
    [HideInInspector]
    public float magnet;
    [HideInInspector]
    public float magnetTime;

    //카메라 쉐이크 값
    int camShake = 0;
    /// <summary>
    /// PlaneMove fires Tri_Run only while this is false and then sets it true. PCCamShake clears it
    /// after two seconds, so the next live frame starts the shake again.
    /// </summary>
    [HideInInspector]
    public bool isCamShake;

    //카메라 Fov값
    [HideInInspector]
    public float currFov;
    /// <summary>
    /// PlaneMove moves this by one per frame, and CamFovCtrl eases currFov and the camera toward
    /// it.
    /// </summary>
    [HideInInspector]
    public float targetFov;

    //오토 타겟
    [HideInInspector]
    public Transform autoTarget;

    //쉴드 생성값
    [HideInInspector]
    public GameObject effShield;
    /// <summary>
    /// Pulled from the pool by MakeShieldEffObj only after a five-second wait, so this field and
    /// effShield stay null until then.
    /// </summary>
    [HideInInspector]
    public GameObject effShieldBreak;
    /// <summary>
    /// Found among the shield's children, including inactive ones. ShieldDmg swaps its texture and
    /// scale.
    /// </summary>
    [HideInInspector]
    public ParticleSystem shieldParticle;
    [HideInInspector]
    public ParticleSystem shieldParticleBreak;

    //무한 탄창
    [HideInInspector]
    public bool isBulletInfinite;

    //이번 게임에서 사용할 윙맨들
    [HideInInspector]
    public List<WingManBase> wingMans;

    /// <summary>
    /// ShieldDmg shows texShieldDmg for 0.1 s and then puts texShieldBase back.
    /// </summary>
    public Texture texShieldBase;
    public Texture texShieldDmg;

    /// <summary>
    /// OnEnable replaces this array with every child SkinnedMeshRenderer. texOrigin is read from
    /// the first one, and TextureCtrl switches all of them between texOrigin and texGray.
    /// </summary>
    public SkinnedMeshRenderer[] skinMRenders;
    public Texture texGray;
    public Texture texOrigin;

    /// <summary>
    /// Collider radius saved on enable so EvasionFlight can set the radius to zero and later
    /// restore it.
    /// </summary>
    float collRadius;

    //회전
    [HideInInspector]
    public float currRotSpeed;

    //현재 총알 양
    [HideInInspector]
    public int currBulletCnt;
    /// <summary>
    /// Upper limit for refills in BulletCtrl, set from maxBulletCnt on enable.
    /// </summary>
    [HideInInspector]
    public int currMaxBullCnt;

    //최고 속도
    [HideInInspector]
    public float speed;

    //기동 비행기인지 아닌지
    public bool isMissPlane;

    //미사일 락온되는 대상
    public EnemyBase missileLockTarget;

    //비행기 등급 표시
    public int planeLv;

    //카메라 타겟
    public Transform camTarget;
    //카메라 Z오프셋
    public float zOffset;

    //iAp용 아이디
    public string iapId;

    //pc 빠른 기동 파편
    ParticleSystem effEvasion;

    RectTransform joyRecTr;

    //무비모드 체크
    [HideInInspector]
    public bool isGarageModel;

    /// <summary>
    /// Order matters here. The base runs first, state is set to TITLE before the coroutines start,
    /// and the first-frame steps of Loop and TitleMove run inside StartCoroutine, so camTarget,
    /// joyStick and the camera must already be assigned when Loop starts.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        // camTarget is replaced only when a child named camTarget exists. Otherwise the inspector
        // value is kept.
        if (transform.Find("camTarget") != null)
        {
            camTarget = transform.Find("camTarget").transform;
        }

        state = PLANESTATE.TITLE;

        currMaxBullCnt = currBulletCnt = maxBulletCnt;
        currRotSpeed = rotSpeed;
        speed = maxSpeed;

        magnet = 2.5f;
        magnetTime = 1.0f;

        anim.SetTrigger("Tri_Reset");

        //카메라
        mainCam = GameObject.Find("Camera_Main").GetComponent<Camera>();
        mainCamAnim = mainCam.transform.GetComponent<Animator>();

        //파이어
        fireCtrl = transform.GetComponent<FireCtrl>();

        // On the first enable the SphereCollider is fetched. On later enables it is already set
        // and only re-enabled.
        if(bodyColl == null)
            bodyColl = transform.GetComponent<SphereCollider>();
        else
            bodyColl.enabled = true;

        // Each enable starts with no shield charges.
        shieldVal = 0;
        StartCoroutine(MakeShieldEffObj());

        currFov = mainCam.fov;
        targetFov = mainCam.fov;
        // Ratio of the cap to lastBulletCnt, e.g. 100 / 200 = 0.5.
        bulletBarRatio = (float)currMaxBullCnt / (float)lastBulletCnt;

        wingMans = new List<WingManBase>();

        isHit = false;

        //카메라 쉐이크 시작
        isCamShake = true;

        StartCoroutine(FireCheck());

        skinMRenders = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Needs at least one child SkinnedMeshRenderer, since index 0 is read directly.
        texOrigin = skinMRenders[0].material.mainTexture;
        collRadius = bodyColl.radius;

        joyStick = GameManager.Instance.canvasMain.transform.Find("Group_Joystick").GetComponent<Joystick>();
        joyRecTr = joyStick.GetComponent<RectTransform>();

        // These attack types mark a missile plane. The flag is set to true here but not cleared in
        // this method.
        if (attType == ATTTYPE.Type11 || attType == ATTTYPE.Type13 || attType == ATTTYPE.Type14 ||
            attType == ATTTYPE.Type16 || attType == ATTTYPE.Type19)
        {
            isMissPlane = true;
        }
        missileLockTarget = null;

        ResetPlane();

        StartCoroutine(Loop());

        //카메라 FOV제어
        StartCoroutine(CamFovCtrl());

        //오토건
        if(attType == ATTTYPE.Type12 || attType == ATTTYPE.Type15 || attType == ATTTYPE.Type19)
        {
            if(state != PLANESTATE.GARAGE)
                StartCoroutine(AutoGun());
        }

        StartCoroutine(DataDelay());

        // effEvasion is pooled once by EvasionFlight and kept across enables, so it is stopped
        // here in case it was still playing.
        if (effEvasion != null)
            effEvasion.Stop();
    }

    /// <summary>
    /// After two seconds, taskEvasionCheck becomes the opposite of task 2's clear flag, which
    /// BullCancle also reads.
    /// </summary>
    IEnumerator DataDelay()
    {
        yield return new WaitForSeconds(2.0f);

        if(TaskManager.Instance.taskClear[2])
            taskEvasionCheck = false;
        else
            taskEvasionCheck = true;
    }

    void ResetPlane()
    {
        // The model is the Animator's transform. It is returned to the local origin and turned -90
        // degrees on Y.
        Transform model = anim.transform;
        anim.SetTrigger("Tri_Reset");
        model.localPosition = Vector3.zero;
        model.localRotation = Quaternion.Euler(0, -90, 0);
    }

    //차고 전시용 모델로 설정
    public void GarageModel()
    {
        // StopAllCoroutines ends Loop, FireCheck, CamFovCtrl and AutoGun. It also ends
        // MakeShieldEffObj if that is still waiting, which leaves the shield objects unset. The
        // tag is cleared as well.
        state = PLANESTATE.GARAGE;
        isGarageModel = true;
        tag = "Untagged";

        for (int i = 0; i < trails.Count; i++)
        {
            trails[i].enabled = false;
        }

        anim.SetTrigger("Tri_OffProp");
        StopAllCoroutines();

        //JetFlame끄기        
        JetFlameOnOff(false);
    }

    /// <summary>
    /// Turning the propeller off also stops every coroutine on this component, the same as
    /// GarageModel. Turning it on restarts none of them.
    /// </summary>
    public void PropellerOn(bool _isOn)
    {
        if(_isOn)
            anim.SetTrigger("Tri_OnProp");
        else
        {
            anim.SetTrigger("Tri_OffProp");
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// true puts each renderer back on its original texture; false puts texGray on all of them.
    /// </summary>
    public void TextureCtrl(bool isGet)
    {
        if(isGet)
        {
            for (int i = 0; i < skinMRenders.Length; i++)
            {
                skinMRenders[i].material.mainTexture = texOrigin;
            }
        }
        else
        {
            for (int i = 0; i < skinMRenders.Length; i++)
            {
                skinMRenders[i].material.mainTexture = texGray;
            }
        }
    }

    /// <summary>
    /// Runs once per frame for the plane's lifetime. While paused it only yields, and states other
    /// than the three checked get no movement.
    /// </summary>
    IEnumerator Loop()
    {
        while (true)
        {
            if(!GameManager.Instance.isPause)
            {
                if (state == PLANESTATE.LIVE)
                {
                    PlaneMove();
                }
                else if (state == PLANESTATE.TITLE)
                {
                    TitleMove();
                }
                else if (state == PLANESTATE.DEAD)
                {
                    DeadMove(false);
                }
            }

            yield return null;
        }
    }

    //쉴드 생성
    IEnumerator MakeShieldEffObj()
    {
        // Retries the pool every 0.5 s until it returns an object, for both effects. Each one is
        // parented to the plane so it follows, then parked inactive.
        yield return new WaitForSeconds(5.0f);

        while (effShield == null)
        {
            effShield = ObjectPoolManager.Instance.Get("Eff_Shield");
            yield return new WaitForSeconds(0.5f);
        }

        shieldParticle = effShield.GetComponentInChildren<ParticleSystem>(true);

        effShield.transform.position = transform.position;
        effShield.transform.SetParent(transform);
        effShield.SetActive(false);

        while (effShieldBreak == null)
        {
            effShieldBreak = ObjectPoolManager.Instance.Get("Eff_Shield_Break");
            yield return new WaitForSeconds(0.5f);
        }

        shieldParticleBreak = effShieldBreak.GetComponentInChildren<ParticleSystem>(true);

        // The break effect sits 0.3 units behind the plane.
        effShieldBreak.transform.position = transform.position - transform.forward * 0.3f;
        effShieldBreak.transform.SetParent(transform);
        effShieldBreak.SetActive(false);
    }

    /// <summary>
    /// Lerp with deltaTime closes a fraction of the gap each frame. At 60 fps, going from 60 to 70
    /// moves about 0.17 on the first frame. It stops on DEAD and leaves the last FOV in place.
    /// </summary>
    IEnumerator CamFovCtrl()
    {
        while (state != PLANESTATE.DEAD)
        {
            currFov = Mathf.Lerp(currFov, targetFov, Time.deltaTime);
            mainCam.fov = currFov;

            yield return null;
        }
    }

    //오토 건
    public IEnumerator AutoGun()
    {
        // Checks every 0.1 s. A target within fireRange and within 60 degrees of forward sets
        // isFire and aims firePoints[0] at it. Otherwise the target is dropped and firing stops.
        // With no target, isFire is left unchanged.
        while (state != PLANESTATE.DEAD)
        {
            //적 방향 바라보기
            if (autoTarget != null)
            {
                Vector3 dir = autoTarget.position - transform.position;
                float angleZ = Vector3.Angle(dir, transform.forward);

                if (Vector3.Distance(autoTarget.position, transform.position) < fireRange && angleZ < 60.0f) //공격 범위값
                {
                    isFire = true;

                    Quaternion lookRot = Quaternion.LookRotation(dir);
                    fireCtrl.firePoints[0].rotation = lookRot;
                }
                else
                {
                    autoTarget = null;
                    isFire = false;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    //타이틀 이동 AI
    IEnumerator TitleMoveAI()
    {
        // Every three seconds it picks 0-4: one chance in five for forward, two for left and two
        // for right.
        float thinkInterval = 3.0f;

        while (state == PLANESTATE.TITLE)
        {
            int rnd = Random.Range(0, 5);
            if (rnd == 0)
            {
                moveState = MOVESTATE.FORWARD;
            }
            else if (rnd == 1 || rnd == 2)
            {
                moveState = MOVESTATE.LEFT;
            }
            else if (rnd == 3 || rnd == 4)
            {
                moveState = MOVESTATE.RIGHT;
            }

            yield return new WaitForSeconds(thinkInterval);
        }
    }

    void TitleMove()
    {
        // The old heading and yaw are recorded before steering so TitleRollCtrl and TrailCtrl can
        // compare them with the new ones.
        pastRotY = transform.rotation.eulerAngles.y;
        pastDir = transform.forward;

        // Steers toward the background manager's target at currSpeed. Nothing moves when that
        // target is null.
        if (BackGroundManager.Instance.pcTargetTr != null)
        {
            Vector3 dir = BackGroundManager.Instance.pcTargetTr.position - transform.position;
            Quaternion lookRot = Quaternion.LookRotation(dir);

            transform.Translate(Vector3.forward * currSpeed * Time.deltaTime, Space.Self);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime);
        }

        // On the title screen the camera target's local z is kept at zero.
        camTarget.localPosition = new Vector3(camTarget.localPosition.x, camTarget.localPosition.y, 0.0f);

        currRotY = transform.rotation.eulerAngles.y;
        // Difference of Euler angles the short way round, so crossing 0/360 stays small; e.g.
        // going from 359 to 1 yields 2.
        float rotY = Mathf.Abs(Mathf.DeltaAngle(pastRotY, currRotY));

        TitleRollCtrl();
        TrailCtrl(rotY);
    }

    MOVESTATE moveState;

    enum MOVESTATE
    { FORWARD, LEFT, RIGHT };

    /// <summary>
    /// pastDir is put into the local space of the new rotation, so the sign of angle shows which
    /// way the plane turned this frame. Negative banks toward +70, positive toward -70, and within
    /// ±0.1 degrees the bank eases back to zero. The bank is applied as the X Euler angle, with Y
    /// fixed at 90 and Z taken from pitchVal.
    /// </summary>
    void TitleRollCtrl()
    {
        float targetRotVal = 70.0f;

        //Check for which direction you are within your type!!
        Vector3 localVelocity = transform.InverseTransformDirection(pastDir);
        float angle = Mathf.Atan2(localVelocity.x, localVelocity.z) * Mathf.Rad2Deg;

        if (angle < -0.1f)
        {
            rotVal = Mathf.Lerp(rotVal, targetRotVal, Time.deltaTime);
        }
        else if (angle > 0.1f)
        {
            rotVal = Mathf.Lerp(rotVal, -targetRotVal, Time.deltaTime);
        }
        else
        {
            rotVal = Mathf.Lerp(rotVal, 0.0f, Time.deltaTime);
        }

        planeTr.localRotation = Quaternion.Euler(rotVal, 90.0f, pitchVal);
    }

    /// <summary>
    /// Last value sent to FireBtn, so FireCheck calls it only when isFire changes.
    /// </summary>
    bool fireBtnAction;

    protected override void PlaneMove()
    {
        base.PlaneMove();

        // Sampled after the base call, so rotY measures only the joystick steering below.
        pastRotY = transform.rotation.eulerAngles.y;

        if (planeType == PLANETYPE.HELICOPTER || planeType == PLANETYPE.UFO)
        {
            // For helicopters and UFOs, speed follows stick magnitude. Above 0.9, and between 0.5
            // and 0.9 alike, the target is maxSpeed scaled by it, and below that the plane slows
            // to zero.
            movPow = new Vector3(joyStick.Coordinates.x, 0.0f, joyStick.Coordinates.y).magnitude;
            if (movPow > 0.9f)
                currSpeed = Mathf.Lerp(currSpeed, maxSpeed * movPow, Time.deltaTime * 3.0f);
            else if (movPow > 0.5f)
                currSpeed = Mathf.Lerp(currSpeed, maxSpeed * movPow, Time.deltaTime * 3.0f);
            else
                currSpeed = Mathf.Lerp(currSpeed, 0.0f, Time.deltaTime * 3.0f);
        }

        // The turn rate scales with currRotSpeed. For example, 30 at 60 fps gives a Slerp factor
        // of 0.05 per frame.
        if (joyStick.planeDir != Vector3.zero)
        {
            Quaternion lookRot = Quaternion.LookRotation(joyStick.planeDir);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * currRotSpeed * 0.1f);
        }

        currRotY = transform.rotation.eulerAngles.y;
        float rotY = Mathf.Abs(Mathf.DeltaAngle(pastRotY, currRotY));
        // Heading measured from world +Z, folded to 0-180. Values from 60 to 120 mean the plane is
        // flying mostly along X.
        float angle = Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;
        angle = Mathf.Abs(angle);

        TrailCtrl(rotY);

        //좌우로 이동시 FOV를 강제로 넓혀줌.
        if ((!isLockOn && !GameManager.Instance.isEvasion) || GameManager.Instance.pc.currBulletCnt == 0
            || GameManager.Instance.missileCnt > 0 || GameManager.Instance.hitAreaInEnemyCnt > 0)
        {
            // Applies when the plane is neither locked on nor evading, or when it is out of ammo,
            // or missiles or enemies in the hit area are counted. targetFov steps by one per frame
            // toward the goal, so it moves back and forth by one around it. For example, maxCamFov
            // 60 while flying sideways gives a goal of 72.
            float checkVal = 1.0f;
            if (angle > 60.0f && angle < 120.0f)
                checkVal = 1.2f;

            if (targetFov < GameManager.Instance.maxCamFov * checkVal)
                targetFov += 1;
            else
                targetFov -= 1;

            zOffset = Mathf.Lerp(zOffset, 0.0f, Time.deltaTime * 3.0f);
        }

        RollCtrl();

        //카메라 쉐이크 시작
        if (!isCamShake)
        {
            isCamShake = true;
            mainCamAnim.SetTrigger("Tri_Run");
        }

        // zOffset, eased toward zero above, moves the camera target along local z.
        camTarget.localPosition = new Vector3(camTarget.localPosition.x, camTarget.localPosition.y, zOffset);
    }

    /// <summary>
    /// After two seconds, isCamShake is cleared and the next live frame fires Tri_Run again.
    /// </summary>
    public void PCCamShake()
    {
        StartCoroutine(CamShakeDelay());
    }

    IEnumerator CamShakeDelay()
    {
        yield return new WaitForSeconds(2.0f);
        isCamShake = false;
    }

    //비행기에 대미지
    public override void OnDamage(float bulletSpeed, float cullBullSpeed, float bulletPower, bool isBomb, bool isEnemy)
    {
        // The base handling runs before the shield check. With no shield, the hit animation and HP
        // UI follow, and HP at or below zero ends the run through PCDestroied.
        base.OnDamage(bulletSpeed, cullBullSpeed, bulletPower, isBomb, isEnemy);
        DataManager.Instance.isPcDmg = true;

        if (shieldVal == 0)
        {
            mainCamAnim.SetTrigger("Tri_Hit");
            UIManager.Instance.HPUIReset();

            if (currHP <= 0.0f)
            {
                GameManager.Instance.PCDestroied();
                SoundManager.Instance.DeathPC();
            }
        }
        else
        {
            // In MISSILE play any hit empties the shield. Otherwise each hit removes one charge,
            // so a shieldVal of 3 absorbs three hits.
            if (GameManager.Instance.playType == GameManager.PLAYTYPE.MISSILE)
                shieldVal = 0;
            else
                shieldVal--;

            UseItemGroup.Instance.ShieldFillDisplay();

            // The last charge hides the shield and shows the break effect, which ShieldDel hides
            // again after a second. Any other hit flashes the shield through ShieldDmg.
            if (shieldVal <= 0)
            {
                effShield.SetActive(false);
                effShieldBreak.SetActive(true);
                StartCoroutine(ShieldDel());
            }
            else
            {
                StartCoroutine(ShieldDmg());
            }

            //쉴드 소리
            SoundManager.Instance.ShieldHit();
        }

        //파편 발생
        GameObject go = ObjectPoolManager.Instance.Get("EFF_DMG_PC");
        // The debris effect appears on every hit, shielded or not, and goes back to the pool after
        // one second.
        go.transform.position = transform.position;
        ObjectPoolManager.Instance.EffectFree(go, 1.0f);
    }

    IEnumerator ShieldDmg()
    {
        // The original scale is saved so the 1.2x pulse can be undone after 0.1 s.
        Vector3 originScl = shieldParticle.transform.localScale;
        ParticleSystemRenderer pr = shieldParticle.GetComponent<ParticleSystemRenderer>();
        pr.material.mainTexture = texShieldDmg;
        shieldParticle.transform.localScale = Vector3.one * 1.2f;
        yield return new WaitForSeconds(0.1f);
        pr.material.mainTexture = texShieldBase;
        shieldParticle.transform.localScale = originScl;
    }

    IEnumerator ShieldDel()
    {
        shieldParticleBreak.Play();
        yield return new WaitForSeconds(1.0f);
        effShieldBreak.SetActive(false);
    }

    //총알 증가량 (true = Plus, false = Minus)
    public void BulletCtrl(bool plus)
    {
        // A refill only happens below the cap. It targets the current count plus 30, clamped, so
        // 85 with a cap of 100 targets 100, not 115. It also clears the empty-ammo message.
        // Spending removes one bullet, never goes below zero, and updates the bar at once.
        if (plus)
        {
            //총알량 제한 체크
            if(currBulletCnt < currMaxBullCnt)
            {
                int result = currBulletCnt + BULLETCNT;

                if (result > currMaxBullCnt)
                    result = currMaxBullCnt;

                StartCoroutine(BulletPlusBlend(result));

                //만약에 비행기 총알이 부족했다면
                if (fireCtrl.isEmptyAnim)
                {
                    UIManager.Instance.EmptyMessageCtrl(false);
                    fireCtrl.isEmptyAnim = false;
                }
            }
        }
        else
        {
            if (currBulletCnt > 0)
                currBulletCnt -= 1;
            else
                currBulletCnt = 0;

            UIManager.Instance.imgBulletBar.fillAmount = (float)currBulletCnt / (float)lastBulletCnt;
        }
    }

    /// <summary>
    /// Adds two per frame and updates the bar after each yield. Odd gaps can step one past the
    /// target before the final assignment sets it back, e.g. 85 → 87 … 99 → 101 → 100.
    /// </summary>
    IEnumerator BulletPlusBlend(int targetCnt)
    {
        while (currBulletCnt < targetCnt)
        {
            currBulletCnt += 2;

            yield return null;

            UIManager.Instance.imgBulletBar.fillAmount = (float)currBulletCnt / (float)lastBulletCnt;
        }

        currBulletCnt = targetCnt;
    }

    //힐
    public void HeartCtrl(bool isFull)
    {
        //해당 값보다 HP상태가 적을 때만 힐 가능
        if (currHP < currMaxHP)
        {
            // A partial heal adds HEARTVAL and is capped. For example, 2.5 of 3 becomes 3. The UI
            // is refreshed only when a heal actually happened.
            if(!isFull)
            {
                float result = currHP + HEARTVAL;

                if (result > currMaxHP)
                    result = currMaxHP;

                currHP = result;
            }
            else
            {
                currHP = currMaxHP;
            }

            UIManager.Instance.HPUIReset();
            UIManager.Instance.OnDanger(false);
        }

        // The smoke coroutine runs even when HP was already full.
        StartCoroutine(SmokeParticleCtrl());
    }

    //부스트 속도 조절
    public void BombSpeedUp()
    {
        StartCoroutine(IBombSpeedUp());
    }

    /// <summary>
    /// For 0.3 s it eases toward twice speed, for 0.3 s back toward speed, then sets speed exactly.
    /// speed holds maxSpeed from OnEnable.
    /// </summary>
    IEnumerator IBombSpeedUp()
    {
        float overTime = Time.time + 0.3f;
        while (Time.time < overTime)
        {
            currSpeed = Mathf.Lerp(currSpeed, speed * 2, Time.deltaTime * 7.0f);
            yield return null;
        }

        overTime = Time.time + 0.3f;
        while (Time.time < overTime)
        {
            currSpeed = Mathf.Lerp(currSpeed, speed, Time.deltaTime * 6.0f);
            yield return null;
        }

        currSpeed = speed;
    }

    /// <summary>
    /// Polls every 0.1 s, so a change in isFire can reach FireBtn up to 0.1 s late.
    /// </summary>
    IEnumerator FireCheck()
    {
        while (state != PLANESTATE.DEAD)
        {
            if (isFire)
            {
                if (!fireBtnAction)
                {
                    fireBtnAction = true;
                    fireCtrl.FireBtn(true);
                }
            }

            if (!isFire)
            {
                if (fireBtnAction)
                {
                    fireBtnAction = false;
                    fireCtrl.FireBtn(false);
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    [HideInInspector]
    public bool isEvasion;
    [HideInInspector]
    public bool taskEvasionCheck;

    //pc 회피기동
    public void EvasionFlight(bool _isStart)
    {
        // Starting resets the roll, shrinks the collider radius to zero and plays the evasion
        // effect. That effect is pooled and parented the first time, then reused. Stopping
        // restores the radius saved in OnEnable and stops the effect.
        if(_isStart)
        {
            rotVal = 0.0f;
            RollStart();
            bodyColl.radius = 0.0f;
            isEvasion = true;

            SoundManager.Instance.EvasionFlight(0);

            if (effEvasion == null)
            {
                effEvasion = ObjectPoolManager.Instance.Get("EFF_Evasion").GetComponent<ParticleSystem>();
                effEvasion.transform.SetParent(transform);
                effEvasion.transform.localPosition = Vector3.zero;
                effEvasion.transform.localScale = Vector3.one;              
            }
            effEvasion.Play();
        }
        else
        {
            bodyColl.radius = collRadius;
            isEvasion = false;
            effEvasion.Stop();
        }
    }

    //PC미사일 - 특정 주기마다 쏴줌
    public void MissileFire()
    {
        // The missile is spawned at the plane's position and rotation and homes on
        // missileLockTarget, which is null after OnEnable, so a caller must set it first.
        GameObject go = ObjectPoolManager.Instance.Get("pc_Missile");
        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
        go.GetComponent<PCMissile>().MissileStart(missileLockTarget.transform);

        SoundManager.Instance.MissileFire();
    }

    //불릿 캔슬 GOOD표시
    public void BullCancle(Vector3 position)
    {
        // The offset is kept so the Good canvas stays at the same spot relative to the plane while
        // GoodDispMov moves it.
        Vector3 offset = position - transform.position;
        GameObject go = ObjectPoolManager.Instance.Get("Canvas_Good");

        StartCoroutine(GoodDispMov(go, offset));

        SoundManager.Instance.GetItem(3);

        //작살내기 미션
        if (!TaskManager.Instance.taskClear[2])
        {
            int taskInt = 2;
            if (TaskManager.Instance.CurrTaskCheck(taskInt))
                TaskManager.Instance.TaskCheck(taskInt, 5);
        }
    }

    IEnumerator GoodDispMov(GameObject _canvas, Vector3 _offset)
    {
        // Ends once the canvas is deactivated, for example when it is returned to the pool.
        while(_canvas.activeSelf)
        {
            _canvas.transform.position = transform.position + _offset;
            yield return null;
        }
    }
}
