/*
 * A pooled timed mine. Each enable refills its countdown image and, if a player plane exists,
 * starts a loop that checks the distance every 0.1 s. It blows up early with damage when the plane
 * is within 1 unit. Otherwise it blows up after 5 s, doing damage only if the last measured
 * distance was under 1.2. The blast takes a pooled effect, may damage the plane and shake the
 * camera, then returns the mine to the pool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AirMine : MonoBehaviour
{
    public Image timmerImg;

    PlaneBase pc;
    Animator mainCamAnim;
    float deathTime = 5f;

    private void OnEnable()
    {
        pc = GameManager.Instance.pc;
        timmerImg.fillAmount = 1f;
        if(mainCamAnim == null)
        {
            // The camera animator is found by name once and kept for later reuses of this pooled
            // mine.
            mainCamAnim = GameObject.Find("Camera_Main").GetComponent<Camera>().transform.GetComponent<Animator>();
        }
        if(pc != null)
        {
            StartCoroutine(Loop());
        }
    }

    IEnumerator Loop()
    {
        float currTime = deathTime;
        float _dist = 0f;

        while (currTime > 0f)
        {
            _dist = Vector3.Distance(pc.transform.position, transform.position);
            if(_dist < 1f )
            {
                BoomMine(true);
            }

            currTime -= 0.1f;
            yield return new WaitForSeconds(0.1f);
            
            // For example, after 10 ticks currTime is 4, so fillAmount is 4 / 5 = 0.8.
            timmerImg.fillAmount = (currTime / deathTime);

        }

        if (_dist < 1.2f)
        {
            BoomMine(true);
        }else
        {
            BoomMine(false);
        }
    }

    public void BoomMine(bool isDmg = false)
    {
        StopAllCoroutines();

        GameObject eff = ObjectPoolManager.Instance.Get("Eff_Explode");
        eff.transform.position = transform.position;

        // The explosion effect goes back to the pool after 1.5 s.
        ObjectPoolManager.Instance.EffectFree(eff, 1.5f);
        Collider[] colls = Physics.OverlapSphere(eff.transform.position, 4f);
        if (isDmg)
        {
            pc.OnDamage(0f, 0f,0.5f, false, true);
            mainCamAnim.SetTrigger("Tri_BombSmall");
        }
        ObjectPoolManager.Instance.Free(this.gameObject);
    }
}
