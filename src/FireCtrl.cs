/*
 * Spawns pooled bullets from fire points for the player's plane or an enemy. OnEnable resets the
 * bullet speeds and starts SysDelay, which picks the owner type and the bullet pool ID from
 * sibling components; the player values are set only after half a second. FireBtn toggles isFire
 * and starts FireMachine, which fires one volley per interval while isFire holds. For the player
 * it spends ammo and steps the camera FOV. For an enemy it fires three volleys and then pauses two
 * seconds. BulletCreate places and configures each bullet, plays the sounds and particles, then
 * fires the sub weapons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireCtrl : MonoBehaviour
{
    public enum TYPE
    {
        PC,
        ENEMY,
        WINGMAN
    }

    /// <summary>
    /// Defaults to PC, the first enum value, until SysDelay sets it. The PC path of FireMachine
    /// also needs pc, which is set only after the 0.5 second wait.
    /// </summary>
    TYPE type;

    [Header("총알능력치")]
    public float interval = 0.1f;
    public float originBullSpeed = 37;
    public float originBullDrag = 2;
    [HideInInspector]
    public float power = 1;

    [HideInInspector]
    public float bulletSpeed;
    [HideInInspector]
    public float bulletDrag;

    [HideInInspector]
    public bool isFire;
    [HideInInspector]
    public bool fireAble;
    [HideInInspector]
    public string objPoolID;

    /// <summary>
    /// Volleys fired in the current enemy burst, from 0 to 3.
    /// </summary>
    int fireBulletCnt;

    public Transform[] firePoints;
    public Transform[] firePoints_sub;
    public List<ParticleSystem> shellEffs;
    public List<ParticleSystem> muzzleEffs;
    public List<ParticleSystem> shellEffs_sub;
    public List<ParticleSystem> muzzleEffs_sub;

    private PlaneBase pc;

    /// <summary>
    /// Set false only on the player path, while its FireMachine runs, so FireBtn does not start a
    /// second loop for the player.
    /// </summary>
    private bool isFireAble = true;

    [HideInInspector]
    public bool isEmptyAnim;
    [HideInInspector]
    public bool tScreenOut;
    /// <summary>
    /// True fires all of the player's main fire points together. Otherwise each point waits
    /// interval / 2 after its bullet.
    /// </summary>
    public bool isSameTimeFire;

    private void OnEnable()
    {
        isFireAble = true;
        bulletSpeed = originBullSpeed;
        bulletDrag = originBullDrag;
        // Type and pool ID are only set once this coroutine has run, and the player part only
        // after 0.5 seconds, so firing before then uses the old values, or waits for them on a
        // first enable.
        StartCoroutine(SysDelay());
    }

    IEnumerator SysDelay()
    {
        EnemyBase enemy = transform.GetComponent<EnemyBase>();
        if (enemy != null)
        {
            type = TYPE.ENEMY;
            objPoolID = "bullet_Enemy";
            fireAble = true;
            if (enemy.eType == EnemyBase.ENEMYTYPE.BOSS1)
            {
                objPoolID = "bullet_EnemyBoss";
            }
        }

        // The effect lists are built from children named Particle_Shell and Particle_MuzzleFlash
        // only while shellEffs is empty. Lists filled in the Inspector or by an earlier enable are
        // kept. Each fire point needs both children.
        if (shellEffs.Count == 0)
        {
            shellEffs = new List<ParticleSystem>();
            muzzleEffs = new List<ParticleSystem>();
            shellEffs_sub = new List<ParticleSystem>();
            muzzleEffs_sub = new List<ParticleSystem>();
            if (firePoints.Length > 0)
            {
                for (int i = 0; i < firePoints.Length; i++)
                {
                    shellEffs.Add(firePoints[i].Find("Particle_Shell").GetComponent<ParticleSystem>());
                    muzzleEffs.Add(firePoints[i].Find("Particle_MuzzleFlash").GetComponent<ParticleSystem>());
                }
            }

            if (firePoints_sub.Length > 0)
            {
                for (int i = 0; i < firePoints_sub.Length; i++)
                {
                    shellEffs_sub.Add(firePoints_sub[i].Find("Particle_Shell").GetComponent<ParticleSystem>());
                    muzzleEffs_sub.Add(firePoints_sub[i].Find("Particle_MuzzleFlash").GetComponent<ParticleSystem>());
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        if (transform.GetComponent<PlaneBase>() != null)
        {
            type = TYPE.PC;
            pc = transform.GetComponent<PlaneBase>();
            power = pc.currPow;
            // Type17 and Type18 shoot rockets and Type10 and Type14 shoot grenades. Otherwise a
            // UFO shoots lasers, and other planes choose by power: 30 gives bullet_PC_Iron and
            // 24.9 gives bullet_PC.
            if (pc.attType == Plane.ATTTYPE.Type10 || pc.attType == Plane.ATTTYPE.Type14
                || pc.attType == Plane.ATTTYPE.Type17 || pc.attType == Plane.ATTTYPE.Type18)
            {
                if (pc.attType == Plane.ATTTYPE.Type17 || pc.attType == Plane.ATTTYPE.Type18)
                {
                    objPoolID = "bullet_PC_Roket";
                }
                else
                {
                    objPoolID = "bullet_Grenade";
                }
            }
            else
            {
                if (pc.planeType != Plane.PLANETYPE.UFO)
                {
                    if (power < 25)
                    {
                        objPoolID = "bullet_PC";
                    }
                    else
                    {
                        objPoolID = "bullet_PC_Iron";
                    }
                }
                else
                {
                    objPoolID = "bullet_Laser";
                }
            }
        }
    }

    public IEnumerator FireMachine()
    {

        // Firing starts one frame after the button press.
        yield return null;
        while (isFire && GameManager.Instance.pc.state != Plane.PLANESTATE.DEAD)
        {
            if (!GameManager.Instance.isPause)
            {
                if (type == TYPE.PC && pc != null)
                {
                    isFireAble = false;
                    // With no ammo this branch waits only the frame at the loop's end, and shows
                    // the empty message once.
                    if (GameManager.Instance.pc.currBulletCnt > 0)
                    {
                        StartCoroutine(BulletCreate());
                        if (!GameManager.Instance.pc.isBulletInfinite)
                        {
                            // Time attack fires without spending ammo. Infinite bullets skip both
                            // the ammo spend and the FOV change.
                            if (GameManager.Instance.playType != GameManager.PLAYTYPE.TIMEATT)
                            {
                                GameManager.Instance.pc.BulletCtrl(false);  //가지고있는 총알 소모
                            }

                            // The FOV moves only when no missiles are counted, no enemies are in
                            // the hit area and the plane is not evading. Each volley narrows it by
                            // 3 × interval × 8 (2.4° at 0.1 s) or widens it by a flat 2°. The
                            // bound is checked before the step, so it can overshoot by one step.
                            if (GameManager.Instance.missileCnt == 0 && GameManager.Instance.hitAreaInEnemyCnt == 0 && !GameManager.Instance.isEvasion)
                            {
                                if (!tScreenOut)
                                {
                                    if (GameManager.Instance.minCamFov < GameManager.Instance.pc.targetFov)
                                    {
                                        GameManager.Instance.pc.targetFov -= 3f * interval * 8;
                                    }
                                }
                                else
                                {
                                    if (GameManager.Instance.maxCamFov > GameManager.Instance.pc.targetFov)
                                    {
                                        GameManager.Instance.pc.targetFov += 2f;
                                    }
                                }
                                // Eases the plane's zOffset toward 4 while firing under these
                                // conditions.
                                pc.zOffset = Mathf.Lerp(pc.zOffset, 4, Time.deltaTime * 5);
                            }
                        }
                        yield return new WaitForSeconds(interval);
                    }
                    else
                    {
                        if (!isEmptyAnim)
                        {
                            isEmptyAnim = true;
                            UIManager.Instance.EmptyMessageCtrl(true);
                        }
                    }
                }
                else if (type == TYPE.ENEMY)
                {
                    // Fires three volleys one interval apart. The fourth pass starts a single
                    // two-second BurstFireCheck, guarded by fireAble, and later passes wait until
                    // it resets the count.
                    if (fireBulletCnt < 3)
                    {
                        fireBulletCnt += 1;
                        StartCoroutine(BulletCreate());
                    }
                    else if (fireAble)
                    {
                        fireAble = false;
                        StartCoroutine(BurstFireCheck());
                    }
                    yield return new WaitForSeconds(interval);
                }
            }

            yield return null;
        }
        // When the loop ends it stops the camera shake, allows a new loop and hides the empty
        // message.
        GameManager.Instance.pc.isCamShake = false;
        isFireAble = true;
        if (isEmptyAnim)
        {
            isEmptyAnim = false;
            UIManager.Instance.EmptyMessageCtrl(false);
        }
    }

    IEnumerator BurstFireCheck()
    {
        yield return new WaitForSeconds(2);
        fireBulletCnt = 0;
        fireAble = true;
    }

    /// <summary>
    /// Runs once per volley as its own coroutine. With four staggered player points at a 0.1 s
    /// interval, one volley takes 0.2 s, so volleys overlap. Each bullet gets a random yaw of ±1.5°
    /// and takes its speed, drag, owner and power from this component.
    /// </summary>
    IEnumerator BulletCreate()
    {
        for (int i = 0; i < firePoints.Length; i++)
        {
            GameObject _bullet = ObjectPoolManager.Instance.Get(objPoolID);
            _bullet.transform.position = firePoints[i].position;
            _bullet.transform.rotation = firePoints[i].rotation;
            _bullet.transform.Rotate(Vector3.up * Random.Range(-1.5f, 1.5f));
            BulletCtrl bullCtrl = _bullet.GetComponent<BulletCtrl>();
            bullCtrl.currBulletSpeed = bullCtrl.bulletSpeed = bulletSpeed;
            bullCtrl.minusSpeed = bulletDrag;
            bullCtrl.fireOwner = type;
            bullCtrl.bulletPower = power;

            if (objPoolID == "bullet_Grenade")
            {
                bullCtrl.bulletType = BulletCtrl.BULLTYPE.GRENADE;
            }
            if (objPoolID == "bullet_PC_Iron")
            {
                bullCtrl.bulletType = BulletCtrl.BULLTYPE.IRON;
            }
            // Rockets always wait 0.15 s between barrels, whoever fires them.
            if (objPoolID == "bullet_PC_Roket")
            {
                bullCtrl.bulletType = BulletCtrl.BULLTYPE.ROKET;
                yield return new WaitForSeconds(0.15f);
            }
            else
            {
                if (type == TYPE.PC && !isSameTimeFire)
                {
                    yield return new WaitForSeconds(interval / 2);
                }
            }

            // Each barrel's sound plays after its stagger wait, so it trails its bullet.
            if (type == TYPE.PC)
            {
                if (objPoolID == "bullet_Grenade")
                {
                    SoundManager.Instance.GunFire2();
                }
                else if (objPoolID == "bullet_PC_Roket")
                {
                    SoundManager.Instance.RoketFire();
                }
                else
                {
                    if (pc.planeType != Plane.PLANETYPE.UFO)
                    {
                        SoundManager.Instance.GunFire1();
                    }
                    else
                    {
                        SoundManager.Instance.LaserFire();
                    }
                }



            }
            else if (type == TYPE.ENEMY)
            {
                SoundManager.Instance.GunFireEnemy();
            }



        }

        // The particles play once per volley, after every barrel has fired.
        for (int i = 0; i < shellEffs.Count; i++)
        {
            shellEffs[i].Play();
        }
        for (int i = 0; i < muzzleEffs.Count; i++)
        {
            muzzleEffs[i].Play();
        }

        if (type == TYPE.PC)
        {
            GameManager.Instance.pc.mainCamAnim.SetTrigger("Tri_Fire");
        }

        // The sub weapons fire once per volley, after the main barrels.
        if (firePoints_sub.Length > 0)
        {
            SubWPFire();
        }

        yield return null;
    }

    /// <summary>
    /// Sub bullets use the same pool ID and power as the main barrels, at 80% speed and double
    /// drag. Speed 37 becomes 29.6 and drag 2 becomes 4. All of them fire at once, with no stagger.
    /// </summary>
    public void SubWPFire()
    {
        for (int i = 0; i < firePoints_sub.Length; i++)
        {
            GameObject _bullet = ObjectPoolManager.Instance.Get(objPoolID);
            _bullet.transform.position = firePoints_sub[i].position;
            _bullet.transform.rotation = firePoints_sub[i].rotation;
            _bullet.transform.Rotate(Vector3.up * Random.Range(-1.5f, 1.5f));
            BulletCtrl bullCtrl = _bullet.GetComponent<BulletCtrl>();
            bullCtrl.currBulletSpeed = bullCtrl.bulletSpeed = bulletSpeed * 0.8f;
            bullCtrl.minusSpeed = bulletDrag * 2;
            bullCtrl.fireOwner = type;
            bullCtrl.bulletPower = power;
        }

        for (int i = 0; i < shellEffs_sub.Count; i++)
        {
            shellEffs_sub[i].Play();
        }
        for (int i = 0; i < muzzleEffs_sub.Count; i++)
        {
            muzzleEffs_sub[i].Play();
        }
    }

    /// <summary>
    /// Works only while the player plane is LIVE. A player with infinite bullets ignores the
    /// button. A press while a loop runs only sets isFire again.
    /// </summary>
    public void FireBtn(bool isOn)
    {
        if (GameManager.Instance.pc.state == Plane.PLANESTATE.LIVE)
        {
            if (type == TYPE.PC)
            {
                if (!GameManager.Instance.pc.isBulletInfinite)
                {
                    if (isOn)
                    {
                        isFire = true;
                        if (isFireAble)
                        {
                            StartCoroutine(FireMachine());
                        }
                    }
                    else
                    {
                        isFire = false;
                    }
                }
            }
            else
            {
                if (isOn)
                {
                    isFire = true;
                    if (isFireAble)
                    {
                        StartCoroutine(FireMachine());
                    }
                }
                else
                {
                    isFire = false;
                }
            }
        }
    }

    /// <summary>
    /// After 0.3 s, eases a shake value toward 6 while firing and toward 0 otherwise, and writes it
    /// to the camera animator every 0.1 s until pc.isGarageModel is set. While paused the value
    /// holds but is still written.
    /// </summary>
    IEnumerator FireCamShakeCtrl()
    {
        yield return new WaitForSeconds(0.3f);
        float shakeVal = 0;
        while (!pc.isGarageModel)
        {
            if (!GameManager.Instance.isPause)
            {
                if (isFire)
                {
                    shakeVal = Mathf.Lerp(shakeVal, 6, Time.deltaTime * 0.2f);
                }
                else
                {
                    shakeVal = Mathf.Lerp(shakeVal, 0, Time.deltaTime * 0.5f);
                }
            }

            yield return new WaitForSeconds(0.1f);
            GameManager.Instance.pc.mainCamAnim.SetFloat("F_FireID", shakeVal);
        }


    }

    #region SPECIAL_WING
    public void BossMissileFire()
    {
        StartCoroutine(BossMissileFireSys());
    }

    /// <summary>
    /// Fires one missile per fire point, 0.2 s apart, so four points take 0.6 s to the last launch.
    /// </summary>
    public IEnumerator BossMissileFireSys()
    {
        for (int i = 0; i < firePoints.Length; i++)
        {
            GameObject missile = ObjectPoolManager.Instance.Get("Enemy_Missile_A");
            missile.transform.position = firePoints[i].transform.position;
            missile.transform.rotation = firePoints[i].transform.rotation;
            SoundManager.Instance.MissileFire();
            yield return new WaitForSeconds(0.2f);
        }
    }

    #endregion
}
