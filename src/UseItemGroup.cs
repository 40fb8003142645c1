/*
 * Manages the side-of-screen icons for active shield and bullet items. OnShield and OnBullet first
 * queue the icon's animator in iconAnims. After a 0.7 second delay they show the icon and call
 * PlusMov, which rearranges the icons by their count. The bullet fill follows bulletFillVal, which
 * is set outside this class, until it drops to zero. ShieldFillDisplay is called on each shield
 * change and removes the icon at zero. MinusMov closes the gap left by a removed icon, and
 * RemoveAllIcons resets everything when a game ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// 아이템쪽 정리
/// </summary>
public class UseItemGroup : Singleton<UseItemGroup> {
    //게임중에 사용할 아이템 이미지(화면 왼쪽에 일정 구간에 표시됨)
    public UseItem shieldIcon;
    public UseItem bulletIcon;
    public UseItem powMagIcon;

    //이펙트 생성
    public Animator animShieldIcon;
    public Animator animBulletIcon;
    public Animator animPoWMagIcon;
    /// <summary>
    /// Animators of displayed icons in slot order, with index 0 the first added. PlusMov and
    /// MinusMov choose triggers by position in this list.
    /// </summary>
    private List<Animator> iconAnims;

    //아이템 Fill Amount값
    [HideInInspector]
    public float bulletFillVal  = 0.0f;
    [HideInInspector]
    public float powMagFillVal  = 0.0f;
    /// <summary>
    /// Count of icons on screen. It rises only after the create delay, so for 0.7 seconds it can be
    /// lower than iconAnims.Count.
    /// </summary>
    private int currIconCnt = 0;

    /// <summary>
    /// Divisor for the bullet fill. For example, bulletFillVal 4 gives fillAmount 0.4.
    /// </summary>
    public const float BULL_OVERTIME = 10;

    void OnEnable()
    {
        iconAnims = new List<Animator> ();
        shieldIcon.gameObject.SetActive (false);
        bulletIcon.gameObject.SetActive (false);
        powMagIcon.gameObject.SetActive (false);

        animShieldIcon = shieldIcon.transform.GetComponent<Animator>();
        animBulletIcon = bulletIcon.transform.GetComponent<Animator>();
        animPoWMagIcon = powMagIcon.transform.GetComponent<Animator>();
    }


    /// <summary>
    /// The animator joins iconAnims at once, which fixes its slot before the delayed icon appears.
    /// </summary>
    public void OnShield() {
        iconAnims.Add(animShieldIcon);
        StartCoroutine (ShieldFillStart ());
    }

    public void OnBullet() {
        iconAnims.Add(animBulletIcon);
        StartCoroutine (BulletFillDisplay());
    }

    IEnumerator BulletFillDisplay() {
        yield return new WaitForSeconds(0.7f); //시작 애니메이터 델레이
        bulletIcon.gameObject.SetActive (true);
        animBulletIcon.SetTrigger ("Tri_Create");
        PlusMov();
        yield return new WaitForSeconds (0.1f); //잔상 생성 델레이
        animBulletIcon.SetTrigger ("Tri_Use");

        // The loop checks once per frame and ends only when bulletFillVal reaches 0 or below
        // outside this coroutine. If it is already 0 after the delay, the icon is deleted right
        // away.
        while (bulletFillVal > 0) {
            bulletIcon.frontImg.fillAmount  = bulletFillVal / BULL_OVERTIME;            
            yield return null;
        }

        animBulletIcon.SetTrigger ("Tri_Delete");
        yield return new WaitForSeconds (0.3f); //꺼지는 모션 제어
        MinusMov(animBulletIcon);
    }

    /// <summary>
    /// 방어막 지속표시 델레이
    /// </summary>
    /// <returns></returns>
    IEnumerator ShieldFillStart() {
        yield return new WaitForSeconds(0.7f); //시작 애니메이터 델레이
        shieldIcon.gameObject.SetActive (true);
        animShieldIcon.SetTrigger ("Tri_Create");
        PlusMov();
    }

    /// <summary>
    /// 방어막 잔상관련
    /// </summary>
    public void ShieldFillDisplay() {
        // Fill is current shield over maximum, with the casts making it a float division. For
        // example, 3 of 5 gives 0.6.
        shieldIcon.frontImg.fillAmount = (float)GameManager.Instance.pc.shieldVal / (float)GameManager.Instance.maxShieldVal;
        // A shield at zero or below plays the delete motion and frees its slot after 0.3 seconds;
        // otherwise only the damage flash plays.
        if (GameManager.Instance.pc.shieldVal <= 0) {
            animShieldIcon.SetTrigger ("Tri_Delete");
            StartCoroutine(ShieldIconDelDelay()); //꺼지는 모션 제어
        }
        else {
            animShieldIcon.SetTrigger ("Tri_Damage");
        }
    }

    IEnumerator ShieldIconDelDelay() {
        yield return new WaitForSeconds(0.3f);
        MinusMov(animShieldIcon);
    }

    private void PlusMov () {
        currIconCnt++;
        // With two icons, the first moves left and the second right. A third icon shifts the first
        // two again with Tri_Move, and a single icon stays put.
        if (currIconCnt == 2) { //2개 
            iconAnims[0].SetTrigger ("Tri_MToL");
            iconAnims[1].SetTrigger ("Tri_MToR");
        }
        else if (currIconCnt == 3) { //3개
            iconAnims[0].SetTrigger ("Tri_Move");
            iconAnims[1].SetTrigger ("Tri_Move");
        }
        else{ //1개

        }
    }

    private void MinusMov (Animator _anim) {
        int preNum = 0;
        // Finds the removed icon's slot; if it isn't in the list, preNum stays 0.
        for (int i=0; i<iconAnims.Count; i++) {
            if (_anim == iconAnims[i]) {
                preNum = i;
                break;
            }
        }
        if(currIconCnt == 1) {
        }
        if (currIconCnt == 2) { 
            iconAnims[0].SetTrigger ("Tri_returnM");
            iconAnims[1].SetTrigger ("Tri_returnM");
        }
        if (currIconCnt == 3) {
            // Example with [A, B, C] and A removed: B returns to the middle, C moves left, and A
            // resets. B is then moved to the end, giving [A, C, B], and the final Remove leaves
            // [C, B], matching the new left/right order.
            if (preNum == 0) {
                iconAnims[1].SetTrigger("Tri_returnM");
                iconAnims[2].SetTrigger ("Tri_MToL");
                iconAnims[0].SetTrigger ("Tri_Reset");
                Animator tempAnim = iconAnims[1];
                iconAnims.Remove(tempAnim);
                iconAnims.Add(tempAnim);
            } else if(preNum == 1) {
                iconAnims[0].SetTrigger ("Tri_returnM");
                iconAnims[2].SetTrigger ("Tri_MToR");
                iconAnims[1].SetTrigger ("Tri_Reset");
            } else if(preNum == 2) {
                iconAnims[0].SetTrigger ("Tri_returnM");
                iconAnims[1].SetTrigger("Tri_returnM");
                iconAnims[2].SetTrigger ("Tri_Reset");
            }
        }
        // The removed animator is taken out last, after the triggers have used the old positions.
        currIconCnt--;
        iconAnims.Remove(_anim);
    }

    /// <summary>
    /// 게임 끝났을때 초기화
    /// </summary>
	public void RemoveAllIcons(){
		// Stopping coroutines first keeps any pending create, fill or delete step from acting on
		// the freshly reset list and count.
		StopAllCoroutines ();
        bulletFillVal = 0;
        powMagFillVal = 0;

		iconAnims = new List<Animator> ();
		shieldIcon.gameObject.SetActive (false);
		bulletIcon.gameObject.SetActive (false);
		powMagIcon.gameObject.SetActive (false);
		currIconCnt = 0;
	}
}
