/*
 * Runs a pooled projectile. Each enable resets its renderer, collider and length, then starts
 * Loop, which moves it forward at a decaying speed and stretches it with that speed. When the
 * speed drops to 10 or less, it hides, waits half a second and returns to the pool. On a trigger
 * hit it damages the target if the owner and tag match, spawns an impact effect and frees itself.
 * A grenade also damages other enemies within 2 units at 30% power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletCtrl : MonoBehaviour
{
    /// <summary>
    /// Sets which tags it reacts to: PC hits Enemy and EnemySlime, ENEMY hits Player, WINGMAN hits
    /// Enemy only.
    /// </summary>
    public FireCtrl.TYPE fireOwner;
    [HideInInspector] public float bulletSpeed = 30.0f;
    [HideInInspector] public BULLTYPE bulletType;
    /// <summary>
    /// Loop uses this as the starting speed and stops moving the bullet once it is 10 or less.
    /// </summary>
    [HideInInspector] public float currBulletSpeed = 0.0f;
    [HideInInspector] public float bulletPower = 0.0f;

    MeshRenderer ms;
    Collider coll; 
    /// <summary>
    /// Captured only on the first enable, while ms is still null, so each reuse restores the
    /// prefab's length rather than a shrunken one.
    /// </summary>
    float originScaleZ;

    EnemyBase enemy;
    EnemySlime enemySlime;
    PlaneBase pc; 

    public enum BULLTYPE {BULLET, GRENADE, IRON, ROKET}

    public float minusSpeed = 1.5f;

    void OnTriggerEnter(Collider _coll)
    {       
        if(fireOwner == FireCtrl.TYPE.PC && _coll.CompareTag("Enemy"))
        {
            // Stored so Explosion can skip the enemy hit directly, which takes full damage below.
            enemy = _coll.transform.GetComponent<EnemyBase>();
            if (bulletType == BULLTYPE.GRENADE)
            {
                Explosion();
                SoundManager.Instance.HitBig();
            }
            else if(bulletType == BULLTYPE.IRON || bulletType == BULLTYPE.ROKET)
            {
                IronHit();
                if(bulletType == BULLTYPE.IRON)
                    SoundManager.Instance.HitSmall();
                else
                    SoundManager.Instance.HitBig();
            }
            else
            {
                BulletHit();
                SoundManager.Instance.HitSmall();
            }

            ObjectPoolManager.Instance.Free(transform.gameObject);

            enemy.OnDamage(bulletSpeed, currBulletSpeed, bulletPower, false, false);
        }

        if (fireOwner == FireCtrl.TYPE.ENEMY && _coll.CompareTag("Player"))
        {            
            ObjectPoolManager.Instance.Free(transform.gameObject);

            _coll.transform.GetComponent<PlaneBase>().OnDamage(bulletSpeed, currBulletSpeed, bulletPower, false, true);

            BulletHit(true);
            SoundManager.Instance.HitSmall();
        }

        if (fireOwner == FireCtrl.TYPE.WINGMAN && _coll.CompareTag("Enemy"))
        {
            ObjectPoolManager.Instance.Free(transform.gameObject);

            _coll.transform.GetComponent<EnemyBase>().OnDamage(bulletSpeed, currBulletSpeed, bulletPower, false, false);
        }

        if (fireOwner == FireCtrl.TYPE.PC && _coll.CompareTag("EnemySlime"))
        {
            enemySlime = _coll.transform.GetComponent<EnemySlime>();
            if (bulletType == BULLTYPE.GRENADE)
            {
                Explosion();
            }
            else if (bulletType == BULLTYPE.IRON || bulletType == BULLTYPE.ROKET)
            {
                IronHit();
            }
            else
            {
                BulletHit();
            }

            ObjectPoolManager.Instance.Free(transform.gameObject);

            // Slimes get fixed speed values of 1 plus the bullet's position.
            enemySlime.OnDamage(1, 1, bulletPower, transform.position);            
        }

    }

    void OnEnable()
    {
        // The first enable caches the components; later enables turn back on the renderer and
        // collider that Loop switched off.
        if (ms == null)
        {
            originScaleZ = transform.localScale.z;
            ms  = GetComponent<MeshRenderer>();
        }
        else
            ms.enabled = true;

        if (coll == null)
        {
            coll = GetComponent<Collider>();
        }
        else
            coll.enabled = true;

        pc = GameManager.Instance.pc;
        // Clears the targets from the previous flight so Explosion does not skip a stale one.
        enemy = null;
        enemySlime = null;

        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, originScaleZ);

        StartCoroutine(Loop());
    }


    IEnumerator Loop()
    {
        bool isEvasion = false;

        yield return null;

        while (currBulletSpeed > 10)
        {
            if (!GameManager.Instance.isPause)
            {                

                transform.Translate(Vector3.forward * currBulletSpeed * Time.deltaTime, Space.Self);
                // Eases toward 20% of the current speed. For example, speed 30, deltaTime 0.02 and
                // minusSpeed 1.5 give t = 0.03, so 30 + (6 - 30) × 0.03 = 29.28.
                currBulletSpeed = Mathf.Lerp(currBulletSpeed, currBulletSpeed * 0.2f, Time.deltaTime * minusSpeed);

                // Length is speed/10 times the original, so the bullet is three times as long at
                // speed 30 and near normal as speed nears 10.
                transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, currBulletSpeed / 10 * originScaleZ);
                

                // In basic play, an enemy bullet within 0.7 units of an evading player calls
                // BullCancle once per flight.
                if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC && fireOwner == FireCtrl.TYPE.ENEMY
                    && pc.isEvasion && Vector3.Distance(transform.position, pc.transform.position) < 0.7f && !isEvasion)
                {
                    isEvasion = true;
                    pc.BullCancle(transform.position);
                }
                
            }

            yield return null;
        }        

        // A grenade that slows down without hitting anything still explodes where it stops.
        if(bulletType == BULLTYPE.GRENADE)
            Explosion();

        ms.enabled = false;
        coll.enabled = false;

        // Stays hidden and non-colliding for half a second before returning to the pool.
        yield return new WaitForSeconds(0.5f);
        ObjectPoolManager.Instance.Free(transform.gameObject);
    }

    void Explosion()
    {
        SoundManager.Instance.GrenadeBoom();

        GameObject eff_Expl = ObjectPoolManager.Instance.Get("Eff_Grenade");
        eff_Expl.transform.position = transform.position;
        ObjectPoolManager.Instance.EffectFree(eff_Expl, 1.0f);

        Collider[] colls = Physics.OverlapSphere(eff_Expl.transform.position, 2.0f);

        for(int i =0; i < colls.Length; i++)
        {
            if (colls[i].CompareTag("Enemy"))
            {
                EnemyBase ENM = colls[i].GetComponent<EnemyBase>();
                if (enemy != ENM)
                {
                    // Splash damage is 30% of the bullet's power; for example, power 10 deals 3.
                    ENM.OnDamage(1, 1, bulletPower * 0.3f, true, false);
                }
            }

            if (colls[i].CompareTag("EnemySlime"))
            {
                EnemySlime eSlime = colls[i].GetComponent<EnemySlime>();
                if(enemySlime != eSlime)
                {
                    eSlime.OnDamage(1, 1, bulletPower * 0.3f, transform.position);
                }
            }
        }
    }

    void IronHit()
    {
        GameObject eff_Impact = ObjectPoolManager.Instance.Get("Eff_BulletIron");
        eff_Impact.transform.position = transform.position;
        ObjectPoolManager.Instance.EffectFree(eff_Impact, 1.0f);
    }

    void BulletHit(bool isPC = false)
    {
        GameObject eff_Impact = ObjectPoolManager.Instance.Get("Eff_DMG");
        eff_Impact.transform.position = transform.position;
        ObjectPoolManager.Instance.EffectFree(eff_Impact, 1.0f);
    }
}
