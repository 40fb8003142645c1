/*
 * Central sound player reached through Singleton<SoundManager>: game and UI code call one method
 * per event, and each method picks a clip from the serialized fields and plays it at a fixed
 * volume. Three AudioSources split the work: adoSourceBG loops the engine sound for the current
 * plane, adoSourceLockOn carries only the lock-start cue so it can be cut off, and adoSourceSfx
 * plays every other one-shot. Each play method first checks isSoundOn, so clearing that flag
 * blocks new sounds, while BGSoundOff still works. Plane-specific sounds read
 * GameManager.Instance.pc.planeType at call time, so that player object must exist before they are
 * called.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    public AudioSource adoSourceSfx;
    public AudioSource adoSourceBG;
    /// <summary>
    /// Kept apart from adoSourceSfx so LockOn can stop the lock-start cue without cutting off other
    /// effects.
    /// </summary>
    public AudioSource adoSourceLockOn;

    public AudioClip sfxPropPlane;
    public AudioClip sfxHelicopter;
    public AudioClip sfxModernPlane;
    public AudioClip sfxUFO;
    public AudioClip sfxGrenadeBoom;


    /// <summary>
    /// Arrays used with Random.Range or with the gunIdx/gunEIdx counters must hold at least one
    /// clip, since an empty array leads to indexing element 0 or -1.
    /// </summary>
    public AudioClip[] sfxGun1;
    public AudioClip[] sfxGun2;
    public AudioClip sfxLaser;
    public AudioClip[] sfxRokets;
    public AudioClip[] sfxEGun;
    public AudioClip[] sfxEDeath;
    public AudioClip[] sfxPCDeath;
    public AudioClip[] sfxHitBig;
    public AudioClip[] sfxEHit;
    public AudioClip sfxShieldHit;
    public AudioClip[] sfxStartProps;
    public AudioClip[] sfxStartHelicopters;
    public AudioClip[] sfxStartModerns;
    public AudioClip[] sfxStartUfo;
    public AudioClip sfxEvasionProp;
    public AudioClip sfxEvasionHelicopter;
    public AudioClip sfxEvasionModern;
    public AudioClip sfxEvasionUFO;
    public AudioClip sfxFireWorks;
    public AudioClip sfxPlanePick;
    public AudioClip sfxTurnHandle;
    public AudioClip sfxShakeGacha;
    public AudioClip sfxUpgrade;
    public AudioClip sfxGetPoint;
    public AudioClip sfxLvCount;
    public AudioClip sfxMissile;
    public AudioClip sfxMissileHit;
    public AudioClip sfxLockStart;
    public AudioClip sfxLockOn;
    public AudioClip sfxRewardBox;
    public AudioClip sfxBoom;
    public AudioClip sfxMine;
    public AudioClip[] sfxGetItem;

    /// <summary>
    /// Cycling indexes: gunIdx is shared by GunFire1, GunFire2 and RoketFire, and gunEIdx is used
    /// only by GunFireEnemy. Each call steps the index down and wraps to the last element at zero.
    /// With 3 clips and a starting index of 0, the sequence is 2, 1, 0, 2.
    /// </summary>
    int gunIdx, gunEIdx;

    public AudioClip sfxBtn1, sfxBtn2, sfxBtn3, sfxBtn4, sfxGet1, sfxPopup, sfxLvUP;

    /// <summary>
    /// Hidden from the Inspector and set true in OnEnable, so sound is back on each time the
    /// component is enabled; any caller can clear it to mute new sounds.
    /// </summary>
    [HideInInspector]
    public bool isSoundOn;

    private void OnEnable()
    {
        isSoundOn = true;
    }

    /// <summary>
    /// Loops the engine sound for the player's plane type on the background source. If the type
    /// matches none of the four branches, the previous clip stays assigned and is restarted. The
    /// default volume of 8 is passed straight to AudioSource.volume.
    /// </summary>
    public void PlaneBaseSound(float vol = 8)
    {
        if(isSoundOn)
        {
            adoSourceBG.loop = true;
            if (GameManager.Instance.pc.planeType == Plane.PLANETYPE.HELICOPTER)
                adoSourceBG.clip = sfxHelicopter;
            else if (GameManager.Instance.pc.planeType == Plane.PLANETYPE.PLANE)
                adoSourceBG.clip = sfxPropPlane;
            else if (GameManager.Instance.pc.planeType == Plane.PLANETYPE.MODERN)
                adoSourceBG.clip = sfxModernPlane;
            else if (GameManager.Instance.pc.planeType == Plane.PLANETYPE.UFO)
                adoSourceBG.clip = sfxUFO;
            adoSourceBG.volume = vol;
            adoSourceBG.Play();
        }
    }

    /// <summary>
    /// Not gated by isSoundOn, so the loop can be stopped even after sound is turned off.
    /// </summary>
    public void BGSoundOff()
    {
        adoSourceBG.Stop();
    }

    /// <summary>
    /// Steps gunIdx before playing, so the first call after start, with gunIdx at 0, plays the last
    /// clip of sfxGun1.
    /// </summary>
    public void GunFire1()
    {
        if(isSoundOn)
        {
            if (gunIdx > 0)
                --gunIdx;
            else
                gunIdx = sfxGun1.Length - 1;

            adoSourceSfx.PlayOneShot(sfxGun1[gunIdx], 0.6f);
        }
        
    }

    public void GunFire2()
    {
        if (isSoundOn)
        {
            if (gunIdx > 0)
                --gunIdx;
            else
                gunIdx = sfxGun2.Length - 1;

            adoSourceSfx.PlayOneShot(sfxGun2[gunIdx], 0.6f);
        }
    }

    public void LaserFire()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxLaser, 0.6f);
    }

    /// <summary>
    /// Uses the same gunIdx as the gun methods, but wraps against sfxRokets.Length.
    /// </summary>
    public void RoketFire()
    {
        if (isSoundOn)
        {
            if (gunIdx > 0)
                --gunIdx;
            else
                gunIdx = sfxRokets.Length - 1;

            adoSourceSfx.PlayOneShot(sfxRokets[gunIdx], 0.4f);
        }
    }

    public void LockStart()
    {
        if (isSoundOn)
        {
            // Played on the separate lock-on source so that LockOn can silence it later.
            adoSourceLockOn.PlayOneShot(sfxLockStart, 0.8f);
        }
    }

    public void LockOn()
    {
        if (isSoundOn)
        {
            // Stopping the lock-on source first ends the lock-start cue; the confirmation then
            // plays on the general source.
            adoSourceLockOn.Stop();
            adoSourceSfx.PlayOneShot(sfxLockOn, 0.8f);
        }
    }

    public void MissileFire()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxMissile, 0.6f);
    }

    public void GunFireEnemy()
    {
        if (isSoundOn)
        {
            if (gunEIdx > 0)
                --gunEIdx;
            else
                gunEIdx = sfxEGun.Length - 1;

            adoSourceSfx.PlayOneShot(sfxEGun[gunEIdx], 0.4f);
        }
    }

    public void HitSmall()
    {
        if (isSoundOn)
        {
            // Random.Range with int arguments excludes the upper bound, so r is a valid index into
            // a non-empty array.
            int r = Random.Range(0, sfxEHit.Length);
            adoSourceSfx.PlayOneShot(sfxEHit[r], 0.5f);
        }
    }

    public void HitBig()
    {
        if (isSoundOn)
        {
            int r = Random.Range(0, sfxHitBig.Length);
            adoSourceSfx.PlayOneShot(sfxHitBig[r], 0.8f);
        }
    }

    public void HitMissile()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxMissileHit, 0.8f);
    }

    public void DeathEnemy()
    {
        if (isSoundOn)
        {
            int r = Random.Range(0, sfxEDeath.Length);
            adoSourceSfx.PlayOneShot(sfxEDeath[r], 0.8f);
        }
    }

    public void DeathPC()
    {
        if (isSoundOn)
        {
            int r = Random.Range(0, sfxPCDeath.Length);
            adoSourceSfx.PlayOneShot(sfxPCDeath[r], 0.8f);
        }
    }

    public void GrenadeBoom()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxGrenadeBoom, 0.4f);
    }

    public void StartPlane()
    {
        if (isSoundOn)
        {
            // clip stays null if planeType matches none of the four cases.
            AudioClip clip = null;
            switch (GameManager.Instance.pc.planeType)
            {
                case Plane.PLANETYPE.PLANE:
                    // Each plane type has its own pool of start clips, and one is picked at
                    // random.
                    clip = sfxStartProps[Random.Range(0, sfxStartProps.Length)];
                    break;
                case Plane.PLANETYPE.HELICOPTER:
                    clip = sfxStartHelicopters[Random.Range(0, sfxStartHelicopters.Length)];
                    break;
                case Plane.PLANETYPE.MODERN:
                    clip = sfxStartModerns[Random.Range(0, sfxStartModerns.Length)];
                    break;
                case Plane.PLANETYPE.UFO:
                    clip = sfxStartUfo[Random.Range(0, sfxStartUfo.Length)];
                    break;
            }

            adoSourceSfx.PlayOneShot(clip, 0.7f);
        }
    }

    public void EvasionFlight(int idx)
    {
        if (isSoundOn)
        {
            if (GameManager.Instance.pc.planeType == Plane.PLANETYPE.HELICOPTER)
                adoSourceSfx.PlayOneShot(sfxEvasionHelicopter, 0.8f);
            else if (GameManager.Instance.pc.planeType == Plane.PLANETYPE.PLANE)
                adoSourceSfx.PlayOneShot(sfxEvasionProp, 0.8f);
            else if (GameManager.Instance.pc.planeType == Plane.PLANETYPE.MODERN)
                adoSourceSfx.PlayOneShot(sfxEvasionModern, 0.8f);
            else if (GameManager.Instance.pc.planeType == Plane.PLANETYPE.UFO)
                adoSourceSfx.PlayOneShot(sfxEvasionUFO, 0.8f);
        }
    }

    public void FireWorks()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxFireWorks, 0.6f);
    }

    public void PlanePick()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxPlanePick, 0.5f);
    }

    public void TurnHandle()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxTurnHandle, 0.5f);
    }

    public void Upgrade()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxUpgrade, 0.6f);
    }

    public void GetPoint()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxGetPoint, 1f);
    }

    public void LvCount()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxLvCount, 0.7f);
    }

    public void RewardBox()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxRewardBox, 0.8f);
    }

    public void Bomb()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxBoom, 0.8f);
    }

    public void Mine()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxMine, 0.8f);
    }

    /// <summary>
    /// idx selects an element of sfxGetItem directly and must be within its bounds; item 2 plays at
    /// 0.6, all others at 0.8.
    /// </summary>
    public void GetItem(int idx)
    {
        if (isSoundOn)
        {
            float vol = 0.8f;
            if (idx == 2)
                vol = 0.6f;

            adoSourceSfx.PlayOneShot(sfxGetItem[idx], vol);
        }
    }
    public void ShieldHit()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxShieldHit, 0.8f);
    }

    /// <summary>
    /// Maps button index 0 to 3 onto sfxBtn1 to sfxBtn4, with volumes 0.8, 0.5, 0.8 and 0.8; any
    /// other index falls back to sfxBtn1 at full volume 1.
    /// </summary>
    public void OnClick(int idx)
    {
        if(isSoundOn)
        {
            AudioClip clip = sfxBtn1;
            float vol = 1f;
            if(idx == 0)
            {
                clip = sfxBtn1;
                vol = 0.8f;
            }
            else if (idx == 1)
            {
                clip = sfxBtn2;
                vol = 0.5f;
            }
            else if (idx == 2)
            {
                clip = sfxBtn3;
                vol = 0.8f;
            }
            else if (idx == 3)
            {
                clip = sfxBtn4;
                vol = 0.8f;
            }

            adoSourceSfx.PlayOneShot(clip, vol);
        }
    }

    public void GetHistoryGift()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxGet1, 0.8f);
    }

    public void PopupOn()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxPopup, 0.8f);
    }

    public void ShakeGacha()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxShakeGacha, 0.8f);
    }

    public void LevelUP()
    {
        if (isSoundOn)
            adoSourceSfx.PlayOneShot(sfxLvUP, 0.7f);
    }
}
