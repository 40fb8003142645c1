/*
 * Drives the on-screen missile lock: the outer box tracks the locked target, an inner box closes
 * in on it, and the missile fires once the lock completes. OnOff starts MoveIcon, which starts
 * MoveInBox after 0.8 seconds. MoveInBox runs for 0.4 seconds and then starts FireMissile, which
 * fires after another 0.4 seconds and starts the CoolTime refill. The coroutines share isIconOn,
 * isLockOn and isFire to end or guard each stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissileLockIcon : MonoBehaviour
{
    private bool isIconOn;
    PlaneBase pc;

    [HideInInspector] public Vector2 dir;
    private Vector3 originPos;

    public Animator animUI;
    public GameObject outBox;
    public GameObject inBox;
    private bool isLockOn;
    private bool isFire;
    public Image coolTimeFill;

    [HideInInspector] public float coolTime;
    public float maxCoolTime = 10F; //10

    void Start()
    {
        originPos = transform.position;
        OnOff(false);
        inBox.SetActive(false);

        coolTime = maxCoolTime;
        coolTimeFill.fillAmount = 1F;
    }

    public void OnOff(bool isOn)
    {
        outBox.SetActive(isOn);
        isIconOn = isOn;
        pc = GameManager.Instance.pc;

        if (isOn)
        {
            StartCoroutine(MoveIcon());
            SoundManager.Instance.LockStart();
        }
        else
        {
            isFire = false;
            isLockOn = false;
            SoundManager.Instance.adoSourceLockOn.Stop();
        }
        
    }

    private IEnumerator MoveIcon()
    {
        animUI.SetTrigger("Tri_Start");
        float startTime = Time.time;

        while (isIconOn && pc.state != Plane.PLANESTATE.DEAD && pc.missileLockTarget != null)
        {
            if (pc.missileLockTarget.eIcon.img.enabled) //UI좌표범위
            {
                transform.position = pc.missileLockTarget.eIcon.transform.position;
            }
            else  //캔버스 만큼 확대 or 축소...
            {
                float width = UIManager.Instance.canvasWidth;
                float height = UIManager.Instance.canvasHeight;

                // Off-screen targets are placed along dir scaled to the canvas, with the two
                // factors cancelling, so dir.x 0.4 on a 1080-wide canvas gives x 432.
                float x = dir.x * 2 * width * 0.5F;
                float y = dir.y * 2 * height * 0.5F;
                transform.localPosition = new Vector2(x, y);
            }

            yield return null;

            // This is checked after yielding, so the lock begins once the icon has followed the
            // target for 0.8 seconds.
            if (Time.time - startTime > 0.8F && isLockOn == false)
            {
                isLockOn = true;
                inBox.SetActive(true);
                inBox.transform.position = originPos;
                StartCoroutine(MoveInBox());
            }
        }

        isLockOn = false;
        inBox.SetActive(false);
        outBox.SetActive(false);
    }

    private IEnumerator MoveInBox()
    {
        float startTime = Time.time;

        while(isLockOn)
        {
            if (!GameManager.Instance.isPause)
            {
                if (Time.time - startTime < 0.4F)
                {
                    inBox.transform.position = Vector3.Lerp(inBox.transform.position, outBox.transform.position, Time.deltaTime * 10F);
                }
                else
                {
                    inBox.transform.position = outBox.transform.position;
                    // isFire keeps more than one FireMissile from starting per lock while this
                    // loop keeps running.
                    if (!isFire)
                    {
                        isFire = true;
                        animUI.SetTrigger("Tri_Red");
                        StartCoroutine(FireMissile());
                        SoundManager.Instance.LockOn();
                    }
                }
            }
            else
            {
                // Pausing pushes the start time forward so the 0.4 second approach does not run
                // out during a pause.
                startTime += Time.deltaTime;
            }

            yield return null;
        }

        isFire = false;
    }

    private IEnumerator FireMissile()
    {
        yield return new WaitForSeconds(0.4F);
        
        if (pc.state == Plane.PLANESTATE.LIVE && pc.missileLockTarget != null)
        {
            pc.MissileFire();
            coolTime = 0F;
            coolTimeFill.fillAmount = 0F;
            StartCoroutine(CoolTime());
        }

        // The icon is turned off whether or not the missile actually fired.
        OnOff(false);
        isLockOn = false;
    }

    private IEnumerator CoolTime()
    {
        // The fill refills over maxCoolTime seconds, not counting paused frames, and is forced
        // full when the loop ends, including when the plane stops being alive.
        while(coolTime < maxCoolTime && pc.state == Plane.PLANESTATE.LIVE)
        {
            if (!GameManager.Instance.isPause)
            {
                coolTime += Time.deltaTime;
                coolTimeFill.fillAmount = coolTime / maxCoolTime;
            }
            yield return null;
        }

        coolTime = maxCoolTime;
        coolTimeFill.fillAmount = coolTime / maxCoolTime;
    }
    
}
