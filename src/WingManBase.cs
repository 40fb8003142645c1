/*
 * Drives a pooled wingman that chases the transform trWing plus a random sideways offset, with its
 * speed set by whether it is ahead of or behind that point. Each unpaused frame, Update either
 * follows, runs the death motion, or drifts away once the player is dead, and it keeps an
 * edge-of-screen icon in step. OnEnable starts the fire-rate and offset coroutines, which run
 * until the player dies. Free removes the wingman from the player's wingMans list and returns it
 * to the object pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WingManBase : Plane
{
  EnemyBase.POSITONSTATE posState;
  EnemyBase.MOVESTATE movState;

  float dist;
  /// <summary>
  /// Distance from trWing inside which a wingman that is behind it eases down to minSpeed instead
  /// of catching up.
  /// </summary>
  float closeRange = 1f;

  public GameObject hpbar;
  Image imgHpbar;

  public GameObject eIconSource;
 
  public Transform trWing;
  Vector3 xOffset;

  GameObject mainCanvas;
  IconMov eIcon;

  /// <summary>
  /// Set for 2 s by FireCheck after sustained fire; while it is set, fire requests are not counted.
  /// </summary>
  bool fireLock;
  /// <summary>
  /// Guards PCDeadMove so that FreeDelay is started only once.
  /// </summary>
  bool isFree;

  protected override void OnEnable()
  {
    base.OnEnable();
    if (GameManager.Instance.pc != null)
    {
      Inite();
    }
  }

  void Inite()
  {
    SetComponent();
    state = PLANESTATE.LIVE;
    isFree = false;

    // Start runs after the first OnEnable, so the icon does not exist yet on the first activation.
    if(eIcon != null)
    {
      eIcon.EnableIcon();
    }
    if (bodyColl != null)
      bodyColl.enabled = true;
    isHit = false;
    bodyColl.enabled = true;
    imgHpbar.fillAmount = currHP / maxHP;
    ResetPlane();
    StartCoroutine(FireCheck());
    StartCoroutine(TargetXOffset());
  }

  void Start()
  {
    mainCanvas = UIManager.Instance.mainCanvas;
    eIcon = Instantiate(eIconSource, mainCanvas.transform.Find("Group_EIcon").transform).GetComponent<IconMov>();
  }

  // Update is called once per frame
  void Update()
  {
    if (!GameManager.Instance.isPause)
    {
      // Entering the MAIN room returns the wingman to the pool, whatever its state.
      if (GameManager.Instance.roomState == GameManager.ROOMSTATE.MAIN)
      {
        Free();
      }

      if (GameManager.Instance.pc.state != PLANESTATE.DEAD)
      {
        if (state == PLANESTATE.LIVE)
        {
          // planeDir aims at trWing shifted by the offset from TargetXOffset, but dist is measured
          // to trWing itself.
          dist = Vector3.Distance(trWing.position, transform.position);
          planeDir = trWing.position + xOffset - transform.position;
          PlaneMove();
          SpeedCtrl();
          StateCheck();
        }
        else if (state == PLANESTATE.DEAD)
        {
          DeadMove(true);
        }
      }
      else
      {
        PCDeadMove();
      }

      IconCtrl();
    }
  }

  void SetComponent()
  {
    if (bodyColl == null)
    {
      bodyColl = transform.GetComponent<SphereCollider>();
    }

    if (fireCtrl == null)
    {
      fireCtrl = transform.GetComponent<FireCtrl>();
    }

    if (imgHpbar == null)
    {
      imgHpbar = hpbar.GetComponent<Image>();
    }

    if (anim == null)
    {
      anim = transform.GetComponentInChildren<Animator>();
    }

    if (bodyColl == null)
    {
      bodyColl = transform.GetComponent<SphereCollider>();
    }
  }

  void ResetPlane()
  {
    Transform itTr = anim.transform;
    anim.SetTrigger("Tri_Reset");
    itTr.localPosition = Vector3.zero;
    itTr.localRotation = Quaternion.Euler(0, -90, 0);
  }

  void StateCheck()
  {
    // Gives the direction from trWing to the wingman in trWing's local space; its yaw from
    // trWing's forward decides the side. For example, a wingman directly behind gives local
    // (0,0,-1), and Atan2(0,-1) is 180 degrees, so the result is BACK.
    Vector3 dirNormalized = (transform.position - trWing.position).normalized;
    Vector3 dirFromAtoB = trWing.InverseTransformDirection(dirNormalized);
    float tDirX = Mathf.Atan2(dirFromAtoB.x, dirFromAtoB.z) * Mathf.Rad2Deg;
    if (Mathf.Abs(tDirX) < 90)
    {
      posState = EnemyBase.POSITONSTATE.FRONT;
    }
    else
    {
      posState = EnemyBase.POSITONSTATE.BACK;
    }
  }

  void SpeedCtrl()
  {
    // When behind, it catches up at rate 0.5 until it is within closeRange. When ahead, it brakes
    // four times as fast so the leader passes it.
    if (posState == EnemyBase.POSITONSTATE.BACK)
    {
      if (dist > closeRange)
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
      currSpeed = Mathf.Lerp(currSpeed, minSpeed, Time.deltaTime * 2);
    }
  }

  protected override void PlaneMove()
  {
    base.PlaneMove();

    pastRotY = transform.rotation.eulerAngles.y;

    if (planeDir != Vector3.zero)
    {
      Quaternion nextRot = Quaternion.LookRotation(planeDir);

      transform.rotation = Quaternion.Slerp(transform.rotation, nextRot, Time.deltaTime * rotSpeed * 0.1f);
    }

    currRotY = transform.rotation.eulerAngles.y;

    // DeltaAngle handles wrap-around, so a yaw going from 359 to 1 degree gives 2, not 358.
    TrailCtrl(Mathf.Abs(Mathf.DeltaAngle(pastRotY, currRotY)));

    RollCtrl();
  }

  void IconCtrl()
  {
    Vector2 itemCamPos = Camera.main.WorldToViewportPoint(transform.position);
    Vector2 itemDir = itemCamPos - new Vector2(0.5f, 0.5f);

    // Off-screen means outside the viewport horizontally, above it, or in its bottom 22 percent.
    if ((itemCamPos.x < 0 || itemCamPos.x > 1 ||
        itemCamPos.y < 0.22f || itemCamPos.y > 1) &&
        state == PLANESTATE.LIVE)
    {
      if (!eIcon.isOn)
      {
        eIcon.StartMove();
      }

      eIcon.dir = itemDir;
      eIcon.itemCamPos = itemCamPos;

      // The heading's yaw is negated onto the icon's z axis so the icon points the way the wingman
      // flies.
      float angle = Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;
      eIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -angle));
    }
    else
    {
      if (eIcon.isOn)
      {
        eIcon.isOn = false;
      }
    }
  }

  /// <summary>
  /// Every 0.1 s, a tick with a fire request raises fireCnt and clears the request, and an idle tick
  /// lowers it. Sustained fire reaches 6 in 0.6 s, and the next request locks firing for 2 s.
  /// </summary>
  IEnumerator FireCheck()
  {
    float interval = 0.1f;
    int fireCnt = 0;

    while (GameManager.Instance.pc.state != PLANESTATE.DEAD)
    {
      if (isFire && !fireLock)
      {
        if (fireCnt < 6)
        {
          fireCnt++;
        }
        else
        {
          fireLock = true;
          fireCnt = 0;
          StartCoroutine(FireCoolTime());
        }
        // Clearing the request makes each request count for at most one tick.
        isFire = false;
      }
      else
      {
        if (fireCnt > 0)
        {
          fireCnt--;
        }
        else
        {
          fireCnt = 0;
        }
      }
      yield return new WaitForSeconds(interval);
    }
  }

  IEnumerator FireCoolTime()
  {
    yield return new WaitForSeconds(2f);
    fireLock = false;
  }

  public override void OnDamage(float bulletSpeed, float cullBullSpeed, float bulletPower, bool isBomb, bool isEnemy)
  {
    base.OnDamage(bulletSpeed, cullBullSpeed, bulletPower, isBomb, isEnemy);
    imgHpbar.fillAmount = currHP / maxHP;
    // A dead wingman leaves the player's list and stops its coroutines but is not pooled here;
    // Update keeps calling DeadMove for it.
    if(state == PLANESTATE.DEAD)
    {
      eIcon.DeletIcon();
      bodyColl.enabled = false;
      GameManager.Instance.pc.wingMans.Remove(this);
      StopAllCoroutines();
    }
  }

  void PCDeadMove()
  {
    transform.Translate(Vector3.forward * currSpeed * Time.deltaTime, Space.Self);

    Vector3 freeRot = Vector3.forward;

    // LookRotation along the current forward with the default world up keeps the heading but
    // slowly levels the roll.
    var rot = Quaternion.LookRotation(transform.TransformVector(freeRot));
    transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 0.08f);

    if (!isFree)
    {
      isFree = true;
      StartCoroutine(FreeDelay());
    }
  }

  IEnumerator TargetXOffset()
  {
    float offsetRange = 5;

    while (GameManager.Instance.pc.state != PLANESTATE.DEAD)
    {
      if (trWing != null)
      {
        // Picks an offset of 0 to 5 units along trWing's right. The sign of offsetRange flips
        // after each wait, so the target alternates sides, for example up to 5 right, then up to 5
        // left.
        xOffset = trWing.TransformVector(Vector3.right * Random.Range(0, offsetRange));
      }

      yield return new WaitForSeconds(Random.Range(0f, 2f));

      offsetRange *= -1;
    }
  }

  IEnumerator FreeDelay()
  {
    yield return new WaitForSeconds(3f);
    Free();
  }

  /// <summary>
  /// Runs both on entering the MAIN room and 3 s after the player dies.
  /// </summary>
  void Free()
  {
    eIcon.DeletIcon();
    bodyColl.enabled = false;
    GameManager.Instance.pc.wingMans.Remove(this);
    StopAllCoroutines();
    ObjectPoolManager.Instance.Free(transform.gameObject);
  }
}
