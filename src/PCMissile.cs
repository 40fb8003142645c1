/*
 * Steers a pooled player missile toward one enemy and blows it up on contact. MissileStart sets
 * the target and begins MissileMove, which homes for up to five seconds while the target lives.
 * The missile then flies straight for three more seconds before returning to the pool. BoomMissile
 * ends the flight early, applying area damage through Explosion and freeing the object.
 */
using System.Collections;
using UnityEngine;



public class PCMissile : MonoBehaviour
{
    private EnemyBase target; 
    private Transform targetTr;
    private PlaneBase pc;

    private float currSpeed;   
    private float maxSpeed = 15;

    private Animator mainCamAnim;

    public void MissileStart(Transform tr)  //강제 타겟 호출
    {
        targetTr = tr;
        target = targetTr.GetComponent<EnemyBase>();
        currSpeed = 0F;
        pc = GameManager.Instance.pc;

        // The camera animator is looked up by name once and reused across later launches of this
        // pooled object.
        if(mainCamAnim == null)  //카메라 반동
        {
            mainCamAnim = GameObject.Find("Camera_Main").GetComponent<Camera>().transform.GetComponent<Animator>();
        }

        StartCoroutine(MissileMove());
    }

    private IEnumerator MissileMove()
    {
        float overTime = Time.time + 5F;

        while (Time.time < overTime && target.state == Plane.PLANESTATE.LIVE)  //타겟 추적
        {
            if (!GameManager.Instance.isPause)
            {
                Vector3 dir = targetTr.position - transform.position; //타겟 중심으로 백터 머리 회
                float dist = Vector3.Distance(targetTr.position, transform.position);
                transform.Translate(Vector3.forward * currSpeed * Time.deltaTime, Space.Self);

                Quaternion rot = Quaternion.LookRotation(dir);
                // Turning eases at 2 * deltaTime per frame, while speed eases from zero toward 15
                // at 5 * deltaTime.
                transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 2F);

                if (currSpeed < maxSpeed)
                {
                    currSpeed = Mathf.Lerp(currSpeed, maxSpeed, Time.deltaTime * 5f);
                }

                // Within 0.8 units the target takes a direct hit and the missile explodes, which
                // ends this coroutine.
                if (dist < 0.8F)
                {
                    target.OnDamage(1, 1, 80, false, false);
                    BoomMissile();
                }
            }

            yield return null;
        }

        overTime = Time.time + 3F;

        while(Time.time < overTime)  //적 소멸후 3초 계속 직진 
        {
            if (!GameManager.Instance.isPause)
            {
                transform.Translate(Vector3.forward * currSpeed * Time.deltaTime, Space.Self);

                float dist = Vector3.Distance(targetTr.position, transform.position);
                if (dist < 0.8F)
                {
                    target.OnDamage(1, 1, 80, false, false);
                    BoomMissile();
                }
            }
            else
            {
                overTime += Time.deltaTime;
            }

            yield return null;
        }

        ObjectPoolManager.Instance.Free(transform.gameObject);
    }

    public void BoomMissile()
    {
        // Stopping the coroutines first keeps MissileMove from moving or freeing the object again
        // after it has gone back to the pool.
        this.StopAllCoroutines();
        Explosion();
        SoundManager.Instance.HitMissile();

        mainCamAnim.SetTrigger("Tri_BombSmall");
        ObjectPoolManager.Instance.Free(this.transform.gameObject);

        if (GameManager.Instance.playType == GameManager.PLAYTYPE.MISSILE && pc.state == Plane.PLANESTATE.LIVE)  //미사일 노킬 미션 중 폭팔 체크 
        {
            DataManager.Instance.ScoreCtrl(1, false);
        }
    }

    private void Explosion()
    {
        GameObject eff = ObjectPoolManager.Instance.Get("Eff_Explode");
        eff.transform.position = this.transform.position;
        ObjectPoolManager.Instance.EffectFree(eff, 1.5F);

        // Every collider tagged Enemy within 3 units takes the splash damage, which can include
        // the target already hit directly.
        Collider[] hitColliders = Physics.OverlapSphere(eff.transform.position, 3F);

        foreach(var item in hitColliders)
        {
            if(item.CompareTag("Enemy"))
            {
                EnemyBase enemy = item.GetComponent<EnemyBase>();
                enemy.OnDamage(1, 1, 20F, true, false); //폭파 섬광 1, 1, 20
            }
        }
    }
    
}
