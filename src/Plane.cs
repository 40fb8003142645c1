/*
 * Base behaviour for an aircraft: it holds health, speed and visual state, takes damage, dies,
 * banks and rolls its model, and drives trails, smoke and jet flame. OnEnable resets this state
 * each time the object is enabled, and the EffectSet coroutine attaches two pooled smoke systems
 * once loading is done. PlaneMove, DeadMove and RollCtrl are protected virtual and are not called
 * inside this class, so derived types call or override them. PlaneMove must run before RollCtrl in
 * a frame, because RollCtrl reads the pastDir that PlaneMove saved. The Rolling coroutine and
 * RollCtrl both write rotVal and planeTr's rotation, and isRolling keeps RollCtrl out while a roll
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Plane : MonoBehaviour {
	/// <summary>
	/// HELICOPTER and UFO get a smaller bank limit and a forward pitch in RollCtrl; the other types
	/// only bank.
	/// </summary>
	public enum PLANETYPE {
		PLANE, HELICOPTER, MODERN, UFO
	}
	public enum ATTTYPE {
		Type1, Type2, Type3, Type4, Type5, Type6, Type7, Type8, Type9, Type10, Type11, Type12, Type13, Type14,
		Type15, Type16, Type17, Type18, Type19, Type20, Type21
	}
	/// <summary>
	/// Of these states, only DEAD is set or checked here.
	/// </summary>
	public enum PLANESTATE {
		LIVE, DEAD, TITLE, GARAGE, RESET
	}


	public PLANETYPE planeType		= PLANETYPE.PLANE;
	public ATTTYPE attType 			= ATTTYPE.Type1;
	[HideInInspector] public PLANESTATE state;

	public float maxHP 	 			= 20f;
	public float maxSpeed			= 10f;
	public float minSpeed 			= 10f;
	public float rotSpeed 			= 15f;
	[HideInInspector] public bool isRolling		= false;

	public Transform planeTr;
	[HideInInspector] public bool isFire			= false;
	[HideInInspector] public FireCtrl fireCtrl;
	[HideInInspector] public bool isLockOn			= false;
	[HideInInspector] public float currHP;
	[HideInInspector] public float currSpeed;
	protected Vector3 planeDir					= Vector3.zero;
	[HideInInspector] public float movPow			= 0;
	protected float rotVal						= 0;
	protected float pitchVal					= 0;
	public Animator anim;
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so Dead picks a death clip index from
	/// 0 to 3.
	/// </summary>
	private int deadClipCnt						= 4;
	protected Vector3 pastDir;

	public SphereCollider bodyColl;
	private ParticleSystem psSmoke1;
	private ParticleSystem psSmoke2;
	/// <summary>
	/// Any nonzero value makes OnDamage ignore the hit completely.
	/// </summary>
	[HideInInspector] public int shieldVal			= 0;
	[HideInInspector] public float dmgVal			= 0;
	/// <summary>
	/// Set by a hit when isPC is true and cleared 0.1 seconds later by HitDelay, so further hits in
	/// that window deal zero damage.
	/// </summary>
	protected bool isHit						= false;
	public List<TrailRenderer> trails;
	[HideInInspector] public float pastRotY			    = 0f;
	[HideInInspector] public float currRotY			    = 0f;
	public float trailTime							= 0.4f;

	public float fireRange 						= 15f;
	public float power 							= 1f;
	[HideInInspector] public float currPow			= 0f;
	[HideInInspector] public float currMaxHP		= 0f;
	public bool isAttacked						= false;
	// 제트기 불꽃 프레임 배열
	public GameObject[] jetFrames;

	// ==== Initilize Func ================================================
	protected virtual void OnEnable() {
		// 최대 hp 적용
		currHP 	= currMaxHP = maxHP;
		// 최대 이동 속도 적용
		currSpeed = maxSpeed;
		isRolling = false;

		// 라인 렌더러 초기설정
		TrailRenderer[] tempSmoke = gameObject.transform.GetComponentsInChildren<TrailRenderer>();
		// The list is rebuilt on every enable. Each trail starts with time 0 and disabled, and
		// TrailCtrl turns it back on.
		trails 		= new List<TrailRenderer>();
		if(tempSmoke.Length > 0) {
			for(int ii=0; ii<tempSmoke.Length; ii++) {
				trails.Add(tempSmoke[ii]);
				tempSmoke[ii].time 		= 0.0f;
				tempSmoke[ii].enabled 	= false;
				// Clearing isTrailOn makes the next TrailCtrl call enable the trails again.
				isTrailOn				= false;
			}
		}

		// 애니메이션 컴포넌트 찾기
		anim = transform.GetComponentInChildren<Animator>();
		pitchVal = 0f;

		// The smoke systems are fetched only while either is still null, so later re-enables keep
		// the ones already parented here.
		if(psSmoke1 == null || psSmoke2 == null) {
			StartCoroutine(EffectSet());
		}

		// 프로펠러 회전 설정
		anim.SetTrigger("Tri_OnProp");
		isLockOn = false;
		isFire = false;

		JetFlameOnOff(true);
	}

	private IEnumerator EffectSet() {
		// Polls once per frame until the game manager reports loading done, because the pool
		// cannot be used before that.
		while(!GameManager.Instance.loadingDone) {
			yield return null;
		}

		psSmoke1 = ObjectPoolManager.Instance.Get("Eff_Smoke_1").GetComponent<ParticleSystem>();
		psSmoke2 = ObjectPoolManager.Instance.Get("Eff_Smoke_2").GetComponent<ParticleSystem>();
	
		// Parenting and zeroing the local position make the smoke follow the plane's center.
		psSmoke1.transform.SetParent(transform);
		psSmoke2.transform.SetParent(transform);

		psSmoke1.transform.localPosition 	= Vector3.zero;
		psSmoke2.transform.localPosition 	= Vector3.zero;
		
		psSmoke1.transform.localScale		= Vector3.one;
		psSmoke2.transform.localScale		= Vector3.one;

		// With a cap of 0 particles, psSmoke1.Play emits nothing until SmokeParticleCtrl raises
		// the cap.
		psSmoke1.maxParticles 				= 0;

	}

	// ──────────────────────────────────────────────────────────────────────────────
	//   :::::: J E T : F L A M E : :   O N   /   O F F : :  :   :    :     :        :          :
	// ──────────────────────────────────────────────────────────────────────────────
	//****************************************************************************
	// 제트기 불꽃 프레임 온오프 함수
	//****************************************************************************
	public void JetFlameOnOff(bool isOn) {
		// jetFrames must be assigned; an empty array simply does nothing.
		if(jetFrames.Length > 0) {
			for(int ii=0; ii<jetFrames.Length; ii++) {
				jetFrames[ii].SetActive(isOn);
			}
		}
	}


	// ──────────────────────────────────────────────────────────────────────────────
	//   :::::: M O V : :   A N D   :     :       :     :        :          :
	// ──────────────────────────────────────────────────────────────────────────────
	//****************************************************************************
	// 오브젝트 움직임 제어 함수
	//****************************************************************************
    protected virtual void PlaneMove() {
		// 조절 전 방향값 저장
		pastDir = transform.forward;

		// Moves currSpeed units per second along the object's own forward axis.
		transform.Translate(Vector3.forward * currSpeed * Time.deltaTime, Space.Self);

    }

	
	/// <summary>
	/// While currSpeed is above 0.3, the wreck glides forward, sinks 0.03 units each call, and its
	/// speed eases toward 0. For example, speed 10 with deltaTime 0.02 becomes 10 − 10·0.004 =
	/// 9.96. Once the speed drops to 0.3 or below and isFree is true, the coroutines and smoke stop
	/// and the object goes back to the pool.
	/// </summary>
	protected virtual void DeadMove(bool isFree) {

		if(currSpeed > 0.3f) {
			transform.Translate(Vector3.forward * currSpeed * Time.deltaTime, Space.Self);
			transform.Translate(Vector3.down * 0.03f, Space.World);

			currSpeed = Mathf.Lerp(currSpeed, 0, Time.deltaTime * 0.2f);

		} else {
			if(isFree){
				StopAllCoroutines();
				psSmoke2.Stop();
				ObjectPoolManager.Instance.Free(transform.gameObject);
			}

		}

	}

	// ──────────────────────────────────────────────────────────────────────────────
	//   :::::: R O L L : :   A N D   :     :       :     :        :          :
	// ──────────────────────────────────────────────────────────────────────────────
	//****************************************************************************
	// 비행기 눕히기 애니메이션 제어 처리
	//****************************************************************************
    protected virtual void RollCtrl() {
        // Bank limit in degrees: 85 for planes and 60 for helicopters and UFOs.
        float rotCutVal = 85;

        if(planeType == PLANETYPE.HELICOPTER || planeType == PLANETYPE.UFO){ 
            rotCutVal = 60f;
        }

        // Skipped while Rolling owns the model rotation.
        if(!isRolling) {
            // 1. 이동값이 일정치 이상 이동해야만 눕히기 처리
            if(currSpeed > 5f) {
                // 2. 이전 이동 방향값을 기준으로 좌우에 따라 눕힘값 적용
                Vector3 dirMove = transform.InverseTransformDirection(pastDir);
                // resVal is the signed yaw angle in degrees from the current forward to the
                // forward saved before this frame's turn. For example, a local pastDir of (−0.1,
                // 0, 1) gives about −5.7°, so rotVal eases toward +rotCutVal.
                float resVal = Mathf.Atan2(dirMove.x, dirMove.z) * Mathf.Rad2Deg;

                // Turns within ±0.5° count as straight flight and ease the bank back to 0.
                if(resVal < -0.5f) {
                    rotVal = Mathf.Lerp(rotVal, rotCutVal, Time.deltaTime * 2f);
                } else if(resVal > 0.5f) {
                    rotVal = Mathf.Lerp(rotVal, -rotCutVal, Time.deltaTime * 2f);
                } else {
                    rotVal = Mathf.Lerp(rotVal, 0, Time.deltaTime * 3f);
                }

                // Helicopters and UFOs also tilt their nose toward 25° while moving faster than 5.
                if(planeType == PLANETYPE.HELICOPTER || planeType == PLANETYPE.UFO) {
                    if(currSpeed > 5f) {
                        pitchVal = Mathf.Lerp(pitchVal, 25f, Time.deltaTime * 1.5f);
                    } else {
                        pitchVal = Mathf.Lerp(pitchVal, 0f, Time.deltaTime * 2f);
                    }
                }

            } else {
                rotVal = Mathf.Lerp(rotVal, 0, Time.deltaTime * 3f);
            }

            // On planeTr, local x carries the bank, y stays at 90, and z carries the pitch.
            planeTr.localRotation = Quaternion.Euler(rotVal, 90.0f, pitchVal);

        }
    }

    // ──────────────────────────────────────────────────────────────────────────────
	//   :::::: R O L L I N G : :   A N D   :     :       :     :        :          :
	// ──────────────────────────────────────────────────────────────────────────────
	//****************************************************************************
	// 비행기 회전 동작 함수
	//****************************************************************************
    protected virtual IEnumerator Rolling() {

		// 2회전할 때까지 도는 처리
		float overTime 	= Time.time + 2f;
		isRolling 		= true;
		rotVal			= 0;
		// The Lerp closes the gap to 720 by a fraction of 1.5·deltaTime per frame, so it only
		// approaches 720; stopping at 718 ends the loop. At 60 fps the gap shrinks by 2.5% a
		// frame, and reaching 2 degrees takes about 232 frames, or close to 4 seconds. During a
		// pause, rotVal does not change.
		while(rotVal < 718) {
			if(!GameManager.Instance.isPause) {
				rotVal = Mathf.Lerp(rotVal, 720f, Time.deltaTime * 1.5f);
				planeTr.localRotation = Quaternion.Euler(rotVal, 90.0f, 0);
			} else {
				overTime += Time.deltaTime;
			}
			yield return null;
		}

		// 회전 초기화
		rotVal = 0;
		// Two full turns equal 0 degrees, so snapping back gives no visible jump.
		planeTr.localRotation = Quaternion.Euler(0, 90.0f, 0);

		// isRolling is cleared one frame after the reset, so RollCtrl takes over only on the next
		// frame.
		yield return null;
		isRolling = false;

    }

	/// <summary>
	/// The guard keeps two Rolling coroutines from fighting over rotVal.
	/// </summary>
	public void RollStart() {
        if(!isRolling) {
            StartCoroutine(Rolling());
        }
    }

	// ──────────────────────────────────────────────────────────────────────────────
	//   :::::: D A M A G E : :   A N D   :     :       :     :        :          :
	// ──────────────────────────────────────────────────────────────────────────────

    public virtual void OnDamage(float bulletSpeed, float cullBullSpeed, float bulletPower, bool isBomb, bool isPC) {
		// Dead or shielded planes ignore the hit.
		if(state != PLANESTATE.DEAD) {
			if(shieldVal == 0) {
				
				// When isPC is false, damage scales with cullBullSpeed / bulletSpeed unless the
				// player's attType is Type10 or Type14. For example, power 2, cullBullSpeed 5 and
				// bulletSpeed 10 give 1.
				if(!isPC) {

					// 공격 타입별 대미지
					if(GameManager.Instance.pc.attType == Plane.ATTTYPE.Type10 || GameManager.Instance.pc.attType == Plane.ATTTYPE.Type14) {
						dmgVal = bulletPower;
					} else {
						dmgVal = bulletPower * (cullBullSpeed / bulletSpeed);
					}

				} else {
					if(!isHit) {
						// In TIMEATT mode, a hit takes 10 seconds off the timer instead of HP.
						if(GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT) {
							dmgVal = 0;
							UIManager.Instance.TimeAttTimeCtrl(-10f);
						} else {
							dmgVal = bulletPower;
						}
						isHit = true;
						StartCoroutine(HitDelay());
					} else {
						dmgVal = 0;
					}
				}

				currHP -= dmgVal;

				// Smoke plays on every accepted hit, even one that deals zero damage.
				psSmoke1.Play();
				StartCoroutine(SmokeParticleCtrl());

				// In ONEKILL mode, any unblocked hit kills, whatever dmgVal was.
				if(GameManager.Instance.playType == GameManager.PLAYTYPE.ONEKILL) {
					currHP = 0;
				}

				if(currHP <= 0) {
					Dead();

				} else {
					// A surviving plane has a 1-in-3 chance to start a roll, since Range(0, 3)
					// returns 0, 1 or 2.
					if(Random.Range(0, 3) == 0 && !isRolling) {
						StartCoroutine(Rolling());
					}

					// ===== 2020-01-06 UI 관련 처리
					if(isPC && currHP <= 0.5f) {
						UIManager.Instance.OnDanger(true);
					}
				}
				
			}
		}
    }

	public void Dead() {
		state = PLANESTATE.DEAD;

		anim.SetFloat("I_DeadID", Random.Range(0, deadClipCnt));
		anim.SetTrigger("Tri_Dead");

		// 콜라이더 끄기
		bodyColl.enabled = false;

		JetFlameOnOff(false);

		psSmoke1.Stop();
		// The damage smoke switches to the second smoke system, which DeadMove stops when the
		// wreck is freed.
		psSmoke2.Play();
	}

	private IEnumerator HitDelay() {
		yield return new WaitForSeconds(0.1f);
		isHit = false;
	}

	// ──────────────────────────────────────────────────────────────────────────────
	//   :::::: E F F E C T : :   P L A Y : :  :   :    :     :        :          :
	// ──────────────────────────────────────────────────────────────────────────────
	public IEnumerator SmokeParticleCtrl() {
		// The ratio is read before the 0.8-second wait, so the cap matches HP at the time of the
		// hit. For example, 12 of 20 HP gives 0.6, which leads to 10 particles. A later call
		// overwrites an earlier cap.
		float hpRatio 	= currHP / currMaxHP;
		yield return new WaitForSeconds(0.8f);
		if(hpRatio > 0.7f && hpRatio < 1f) {
			psSmoke1.maxParticles = 5;
		} else if(hpRatio <= 0.7f && hpRatio > 0.4f) {
			psSmoke1.maxParticles = 10;
		} else if(hpRatio <= 0.4f) {
			psSmoke1.maxParticles = 25;
		} else if(hpRatio == 1.0f) {
			psSmoke1.maxParticles = 0;
		}
	}

	// ──────────────────────────────────────────────────────────────────────────────
	//   :::::: T R A I L : : BLEND:     :       :     :        :          :
	// ──────────────────────────────────────────────────────────────────────────────
	public void TrailBlend(TrailRenderer _trail, bool isOn) {
		if(isOn) {
			// Each call moves the time by 0.005, not per second, and clamps it to [0, trailTime].
			// Going from 0 to 0.4 takes 80 calls.
			if(_trail.time < trailTime) {
				_trail.time += 0.005f;
			} else {
				_trail.time = trailTime;
			}
		} else {
			if(_trail.time > 0) {
				_trail.time -= 0.005f;
			} else {
				_trail.time = 0f;
			}
		}
	}

	// ──────────────────────────────────────────────────────────────────────────────
	//   :::::: T R A I L : C T R l : :    :     :        :          :
	// ──────────────────────────────────────────────────────────────────────────────
	bool isTrailOn;
	public void TrailCtrl(float rotY) {
		bool isOn;
		// Values of rotY below 1 fade the trails out, and larger values grow them.
		if(rotY < 1.0f) {
			isOn = false;
		} else {
			isOn = true;
		}
		for(int ii=0; ii<trails.Count; ii++) {
			TrailBlend(trails[ii], isOn);
		}

		// Runs on the first call after OnEnable and enables all trails.
		if(!isTrailOn) {
			for(int ii=0; ii<trails.Count; ii++) {
				trails[ii].enabled = true;
			}
			isTrailOn = true;
		}
	}
}
