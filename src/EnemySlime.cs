/*
 * Drives one pooled slime enemy that wanders toward random points near the player's plane, takes
 * hits with a white flash and a floating damage number, and shows an edge-of-screen icon while it
 * is off screen. Update binds to GameManager's player plane once it exists, then starts two
 * coroutines: one picks a new move target every 3 to 7 seconds, and one checks every frame whether
 * this slime should be the plane's gun lock or homing target. Slimes share lock-on through the
 * player plane's isLockOn and autoTarget fields, not with each other. On death the slime splits
 * into two smaller, weaker children until level 5, where it drops an item instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemySlime : MonoBehaviour
{
    public Collider collider;
    /// <summary>
    /// Starting HP, copied into currMaxHP and currHP by Inite on every enable.
    /// </summary>
    public float maxHP = 300;
    public float originScale = 0.6f;
    public int score = 1;

    /// <summary>
    /// Split generation: 1 after Inite, and each child gets its parent's level plus one. A slime
    /// that dies at level 5 or more drops an item instead of splitting.
    /// </summary>
    public int level = 1;
    [HideInInspector]
    public float currMaxHP;
    [HideInInspector]
    public float currHP;
    [HideInInspector]
    public float currScale;
    public GameObject eIconSource;
    public IconMov eIcon;
    [HideInInspector]
    public Plane.PLANESTATE state;
    [HideInInspector]
    public float dmgVal;

    PlaneBase pc; //추적 대상 플레인 컴포넌트
    Transform pcTr;// 추적 대상 플레인 Tr
    /// <summary>
    /// True only for the slime that claimed the plane's isLockOn, so only that slime releases the
    /// lock when the plane turns away or it leaves range.
    /// </summary>
    bool isFireTarget;

    /// <summary>
    /// When set, Update rebinds to the player plane and restarts the AI coroutines on the next
    /// frame, then clears it.
    /// </summary>
    bool isPcRemake;

    public Animator anim1;
    public Animator anim2;
    public Animator anim3;
    public Renderer rend;
    Color originColor;
    GameObject mainCanvas;

    Vector3 movTarget;

    /// <summary>
    /// Touching the player deals 0.5 damage through the plane's OnDamage and starts its roll. The
    /// collider stays off for the first second after each enable (see Delay), so a fresh or
    /// just-split slime cannot hit at once.
    /// </summary>
    void OnCollisionEnter(Collision _coll)
    {
        if (_coll.collider.CompareTag("Player"))
        {
            pc.OnDamage(0, 0, 0.5f, false, true);
            pc.RollStart();
        }
    }
    void Start()
    {
        mainCanvas = UIManager.Instance.mainCanvas;
        // The icon is created once per instance and parented under Group_EIcon on the main canvas.
        // Pooled reuse keeps it.
        eIcon = Instantiate(eIconSource, mainCanvas.transform.Find("Group_EIcon").transform).GetComponent<IconMov>();
    }

    void OnEnable()
    {
        Inite();
    }

    /// <summary>
    /// Resets a slime taken from the pool. Children get their level, scale and HP from MakeChild
    /// after this reset.
    /// </summary>
    void Inite()
    {
        // Clearing the target makes Update rebind and restart the AI coroutines for this life.
        pcTr = null;
        currHP = currMaxHP = maxHP;
        level = 1;
        currScale = originScale;
        transform.localScale = new Vector3(originScale, originScale, originScale);
        // On the very first enable Start has not run yet, so eIcon is still null and is skipped
        // here.
        if (eIcon != null) eIcon.EnableIcon();
        state = Plane.PLANESTATE.LIVE;
        isFireTarget = false;
        if (collider == null)
            collider = transform.GetComponent<Collider>();
        // The collider is turned back on by Delay one second later.
        collider.enabled = false;
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1);
        collider.enabled = true;
    }
    void Update()
    {
        // Runs until a player plane exists. Once bound, it runs again only after Inite or
        // isPcRemake.
        if (pcTr == null || isPcRemake)
        {
            if (GameManager.Instance.pc != null)
            {
                pcTr = GameManager.Instance.pc.transform;
                pc = pcTr.GetComponent<PlaneBase>();
            }
            if (pcTr != null)
            {
                // The three animators always get the same three triggers, rotated by a random
                // offset. For example, ranVal 1 gives anim1 Tri_3, anim2 Tri_1 and anim3 Tri_2.
                int ranVal = Random.Range(0, 3);
                if (ranVal == 0)
                {
                    anim1.SetTrigger("Tri_1");
                    anim2.SetTrigger("Tri_2");
                    anim3.SetTrigger("Tri_3");
                }
                else if (ranVal == 1)
                {
                    anim1.SetTrigger("Tri_3");
                    anim2.SetTrigger("Tri_1");
                    anim3.SetTrigger("Tri_2");
                }
                else
                {
                    anim1.SetTrigger("Tri_2");
                    anim2.SetTrigger("Tri_3");
                    anim3.SetTrigger("Tri_1");
                }
                // The colour is captured here so that DmgColor and Dead can restore it after the
                // white flash.
                originColor = rend.material.GetColor("_Color");
                // The first target is the plane itself, until TargetChange picks an offset point.
                movTarget = pcTr.position;
                StartCoroutine(EnemyFireAICheck());
                StartCoroutine(TargetChange());
            }
            isPcRemake = false;
        }
        // While paused the slime neither moves nor updates its icon.
        if (pcTr != null && !GameManager.Instance.isPause)
        {
            if (GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
            {
                if (state == Plane.PLANESTATE.LIVE)
                {
                    Move();
                }
                // When the player plane resets, the slime removes its icon, stops its coroutines
                // and returns itself to the pool.
                if (GameManager.Instance.pc.state == Plane.PLANESTATE.RESET)
                {
                    eIcon.isOn = false;
                    eIcon.DeletIcon();
                    StopAllCoroutines();
                    ObjectPoolManager.Instance.Free(transform.gameObject);
                }
            }
            // The icon keeps updating even while the player is dead.
            IconCtrl();
        }
    }

    /// <summary>
    /// Turns gradually toward movTarget while always moving forward 2 units per second, so the
    /// slime circles and curves rather than stopping on the point. The zero check avoids
    /// LookRotation on a zero vector when the slime stands exactly on the target.
    /// </summary>
    void Move()
    {
        Vector3 toTarget = movTarget - transform.position;
        if (toTarget != Vector3.zero)
        {
            var targetRotation = Quaternion.LookRotation(toTarget);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 2f);
        }
        transform.Translate(Vector3.forward * Time.deltaTime * 2f, Space.Self);
    }
    /*단계별*/
    IEnumerator TargetChange()
    {
        // Each pass picks a point within ±10 units on x and z around the plane's current position,
        // at the plane's height. For example, a plane at (5, 0, 5) with offsets 3 and -8 gives (8,
        // 0, -3). The int Range waits 3 to 7 whole seconds.
        float xOffset = 0, zOffset = 0;
        while (state == Plane.PLANESTATE.LIVE && GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            xOffset = Random.Range(-10f, 10f);
            zOffset = Random.Range(-10f, 10f);
            movTarget = new Vector3(pcTr.position.x + xOffset, pcTr.position.y, pcTr.position.z + zOffset);
            yield return new WaitForSeconds(Random.Range(3, 8));
        }
    }
    IEnumerator EnemyFireAICheck()
    {
        // Runs once per frame while both this slime and the player are alive.
        while ((state == Plane.PLANESTATE.LIVE) && GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            CheckEnemyTarget(GameManager.Instance.pc);
            yield return null;
        }
    }
    /// <summary>
    /// fireAngle is the angle between the plane's facing and the direction from the plane to this
    /// slime, so 0 means dead ahead. The plane's fireRange limits every lock.
    /// </summary>
    void CheckEnemyTarget(Plane _plane)
    {
        float dist = Vector3.Distance(_plane.transform.position, this.transform.position);
        float angle = 20f;
        float minDist = 2f;
        Vector3 dir = this.transform.position - _plane.transform.position;
        float fireAngle = Vector3.Angle(dir, _plane.transform.forward);

        if (dist < _plane.fireRange)
        {
            //유도탄
            if (_plane.attType == Plane.ATTTYPE.Type12
                || _plane.attType == Plane.ATTTYPE.Type15
                || _plane.attType == Plane.ATTTYPE.Type19)
            {
                // For the homing attack types, any slime within 60° of the plane's facing can
                // claim an empty autoTarget. It replaces the current target when it lies closer to
                // the first fire point's aim, for example 10° against 30°. Since every slime
                // checks each frame, the target settles on the in-cone slime nearest the gun's
                // line.
                if (fireAngle < 60)
                {
                    if (GameManager.Instance.pc.autoTarget == null)
                    {
                        GameManager.Instance.pc.autoTarget = this.transform;
                    }
                    else
                    {
                        Vector3 PCFireAngle = GameManager.Instance.pc.fireCtrl.firePoints[0].forward;
                        Vector3 PCToMonsterAngle = GameManager.Instance.pc.autoTarget.transform.position - GameManager.Instance.pc.fireCtrl.firePoints[0].position;
                        Vector3 PCToNewMonsterAngle = this.transform.position - GameManager.Instance.pc.fireCtrl.firePoints[0].position;

                        float fireAngleToMonster = Vector3.Angle(PCFireAngle, PCToMonsterAngle);
                        float fireAngleToNewMonster = Vector3.Angle(PCFireAngle, PCToNewMonsterAngle);
                        if (fireAngleToMonster > fireAngleToNewMonster)
                        {
                            GameManager.Instance.pc.autoTarget = this.transform;
                        }
                    }
                }
            }
            else// 기본탄 , 로켓
            {
                // Type8 uses a wider 60° cone, and other gun types 25°. Slimes within 1 unit of
                // the plane are excluded.
                if (_plane.attType == Plane.ATTTYPE.Type8)
                {
                    angle = 60;
                }
                else
                {
                    angle = 25;
                }

                minDist = 1;
                if (fireAngle < angle && dist > minDist)
                {
                    // The first slime in the cone while no lock exists claims it and turns the
                    // plane's firing on.
                    if (!_plane.isLockOn)
                    {
                        _plane.isFire = true;
                        _plane.isLockOn = true;
                        isFireTarget = true;
                    }

                    // The lock owner always drives the camera FOV flag. Other slimes in the cone
                    // may set it only when the missile count or the hit-area enemy count is zero.
                    if (isFireTarget)
                    {
                        FovCtrl(_plane);
                    }
                    else
                    {
                        if (GameManager.Instance.missileCnt == 0 || GameManager.Instance.hitAreaInEnemyCnt == 0)
                            FovCtrl(_plane);
                    }

                }
                else
                {
                    // Leaving the cone releases the lock only when this slime owns it.
                    if (_plane.isLockOn && isFireTarget)
                    {
                        _plane.isFire = false;
                        _plane.isLockOn = false;
                        isFireTarget = false;
                    }
                }
            }

        }
        else
        {
            // Out of range, the owner releases the lock the same way.
            if (_plane == GameManager.Instance.pc) //12. 사거리에 이이상일경우
            {
                if (_plane.isLockOn && isFireTarget)
                {
                    _plane.isFire = false;
                    _plane.isLockOn = false;
                    isFireTarget = false;
                }
            }
        }
    }

    // Camera FOV Ctrl
    void FovCtrl(Plane pc)
    {
        // tScreenOut mirrors whether this slime's off-screen icon is showing. FireCtrl widens the
        // camera FOV while it is true and narrows it otherwise.
        if (eIcon.isOn)
        {
            pc.fireCtrl.tScreenOut = true;
        }
        else
        {
            pc.fireCtrl.tScreenOut = false;
        }
    }
    /* 데미지 계산 */
    public virtual void OnDamage(float bulletSpeed, float cullBullSpeed, float bulletPower, Vector3 pos)
    { 
        // For Type10 and Type14 the full bulletPower applies. Other types scale it by the bullet's
        // remaining speed, so a 10-power bullet slowed from 37 to 18.5 deals 5. bulletSpeed must
        // be nonzero.
        if (GameManager.Instance.pc.attType == Plane.ATTTYPE.Type10 ||
            GameManager.Instance.pc.attType == Plane.ATTTYPE.Type14) //10.14 == 추격탄 무제한 , 니유 == 스킬 지속 중
        {
            dmgVal = bulletPower;
        }
        else
        {
            dmgVal = bulletPower * (cullBullSpeed / bulletSpeed);
        }
        currHP -= dmgVal;
        StartCoroutine(DmgColor());
        HitValDisplay(dmgVal, pos);
        anim1.SetTrigger("Tri_Hit");
        // The slime dies at zero or below, and any overkill is ignored.
        if (currHP <= 0)
        {
            Dead();
        }
    }

    void HitValDisplay(float dmgVal, Vector3 pos)
    {
        GameObject charInfo = ObjectPoolManager.Instance.Get("Canvas_CharInfo");

        // The label is raised by scaling height, for example a hit at y = 10 shows at y = 11.
        charInfo.transform.position = new Vector3(pos.x, pos.y * 1.1f, pos.z);

        Text Text_DMG = charInfo.transform.GetComponentInChildren<Text>();
        // Damage is rounded up for display, so 4.2 shows as 5.
        Text_DMG.text = Mathf.Ceil(dmgVal).ToString();
        Text_DMG.fontSize = 18;
    }

    /*플레이어블 피격 색표현*/
    IEnumerator DmgColor()
    {
        // A 0.05 second white flash, then the colour captured at bind time returns.
        rend.material.SetColor("_Color", Color.white);
        yield return new WaitForSeconds(0.05f);
        rend.material.SetColor("_Color", originColor);
    }
    //화면에 아이콘 출력
    void IconCtrl()
    {
        // Viewport coordinates run from 0 to 1. The lower bound of 0.22 treats the bottom 22% of
        // the screen as off screen as well.
        Vector2 viewPos = Camera.main.WorldToViewportPoint(transform.position);
        // The offset from the screen centre tells the icon which edge to point from.
        Vector2 dir = viewPos - new Vector2(0.5f, 0.5f);
        if ((viewPos.x < 0.0f || viewPos.x > 1.0f || viewPos.y < 0.22f || viewPos.y > 1.0f) && state == Plane.PLANESTATE.LIVE)
        {
            if (!eIcon.isOn)
            {
                eIcon.StartMove();
            }

            eIcon.dir = dir;
            eIcon.itemCamPos = viewPos;

            // The slime's yaw from its forward vector, for example 90° when it faces +x. It is
            // negated to turn the 2D icon the same way on screen.
            float angle = Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;
            eIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -angle));
        }
        else
        {
            // Coming back on screen, or being dead, hides the icon.
            if (eIcon.isOn)
            {
                eIcon.isOn = false;
            }
        }
    }
    /*hp 가 0 이하일 시 Dead() 를 호출하여 아래 명령어를 실행하여 enemy를 제거한다. (풀링)*/
    void Dead()
    {
        // DEAD ends both AI coroutine loops. The plane's fire and lock flags are cleared whichever
        // slime owned them.
        state = Plane.PLANESTATE.DEAD;
        GameObject effSlime = ObjectPoolManager.Instance.Get("Eff_SlimeBreak");
        effSlime.transform.position = this.transform.position;
        ObjectPoolManager.Instance.EffectFree(effSlime, 1.5f);
        eIcon.DeletIcon();
        GameManager.Instance.pc.isFire = false;
        GameManager.Instance.pc.isLockOn = false;
        DataManager.Instance.ComboCtrl();
        DataManager.Instance.ScoreCtrl(score, false);

        // Only an original level-1 slime lowers the wave's slime count and adds a kill, so
        // children do not count toward the wave.
        if (level == 1)
        {
            WaveManager.Instance.slimeCnt--;
            DataManager.Instance.KillCntCtrl(true, true);
        }

        // Coroutines stop before the children are spawned and before this object is freed to the
        // pool. A hit flash they cut short is undone here.
        StopAllCoroutines();
        rend.material.SetColor("_Color", originColor);
        if (level < 5)
        {
            MakeChild();
        }
        else
        {
            ItemManager.Instance.SlimeAttBurstItem(this.transform.position);
        }
        ObjectPoolManager.Instance.Free(transform.gameObject);
    }

    /*id : level == 1 인 Prefab 의 자식 복제*/
    void MakeChild()
    {
        // Spawns two children within ±3 units of the parent, with a random yaw. Scale shrinks by
        // 0.8 each generation: 0.6, then 0.48, then 0.384. HP is 70% of the child's own currMaxHP,
        // so 300 becomes 210.
        for (int i = 0; i < 2; i++)
        {
            GameObject childSlime = ObjectPoolManager.Instance.Get("Enemy_Slime");
            EnemySlime childES = childSlime.transform.GetComponent<EnemySlime>();

            float xOffset = Random.Range(-3.0f, 3.0f);
            float zOffset = Random.Range(-3.0f, 3.0f);

            childSlime.transform.position = new Vector3(this.transform.position.x + xOffset, this.transform.position.y, this.transform.position.z + zOffset);
            childSlime.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            childES.currScale = currScale * 0.8f;
            childSlime.transform.localScale = new Vector3(childES.currScale, childES.currScale, childES.currScale);
            childES.level = level + 1;
            childES.currHP = childES.currMaxHP *= 0.7f;
        }
    }
}
