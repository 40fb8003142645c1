/*
 * Spawns reward pickups by asking the object pool for named prefabs, and rolls the random drop
 * tables used by containers, enemies and play modes. Each Make method only requests one prefab by
 * key and takes no position, while every drop routine writes itemPos through ItemPosOffset before
 * calling them. The burst coroutines re-roll itemPos before each spawn, so one call scatters
 * several pickups around the same point over time. The unlimited-bullet coroutine counts down a
 * shared end time, reports the remaining seconds to UseItemGroup, and clears the player's firing
 * flags when it stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/****************************
* 게임 내 보상 아이템매니져
* Detail : 파밍보상 등의 아이템 소환
****************************/
public class ItemManager : Singleton<ItemManager>
{
    public GameObject secondCam;
    /// <summary>
    /// Last drop position; every drop routine below overwrites it before spawning, and the burst
    /// coroutines overwrite it again before each individual spawn.
    /// </summary>
    public Vector3 itemPos;

    /// <summary>
    /// Added to the upper bound in MiddleItemMachine, so raising it lowers the odds of the first
    /// two outcomes: at 0 the speed/range/power branch gets 1/2 of that roll, at 2 it gets 1/4.
    /// </summary>
    public int upItemChance;                                                       //리워드 : 특별한 보상(스탯 상승) 아이템 출현 확률

    /// <summary>
    /// Absolute Time.time at which unlimited bullets end, set to now plus 10 seconds each time
    /// BulletInfiniteCtrl starts.
    /// </summary>
    public float bullInfiOverTime;

    #region OnDrop
    public void MakeHeartItem()                         //하트 하나 드랍
    {
        ObjectPoolManager.Instance.Get("ItemHeart");
    }
    public void MakeCoinItem()                          //코인 드랍
    {
        ObjectPoolManager.Instance.Get("ItemCoin");
    }
    public void MakeGemItem()                           //젬 드랍
    {
        ObjectPoolManager.Instance.Get("ItemGem");
    }
    public void MakeRotUpItem()                         //이속상승
    {
        ObjectPoolManager.Instance.Get("ItemRotUp");
    }
    public void MakeRangeUp()                           //사정거리상승
    {
        ObjectPoolManager.Instance.Get("ItemRangeUp");
    }
    public void MakeHPFull()                            //Max Hp회복
    {
        ObjectPoolManager.Instance.Get("ItemHeartFull");
    }
    public void MakePowUp()                             //대미지 증가
    {
        ObjectPoolManager.Instance.Get("ItemPowUp");
    }
    public void MakeBombItem()                          //폭탄(주변 적 제거)
    {
        ObjectPoolManager.Instance.Get("ItemBomb");
    }
    public void MakeShieldItem()                        //10초간 무적
    {
        ObjectPoolManager.Instance.Get("ItemShield");
    }
    public void MakeSpeedUpItem()                       //이동속도용
    {
        ObjectPoolManager.Instance.Get("ItemSpeedUp");
    }

    public void MakeGlistium()                          //사실상 특정조건임
    {
        ObjectPoolManager.Instance.Get("ItemGlistium");
    }

    public void MakeBulletInfi()                        //총알장전시간없이 10초간 발사
    {
        ObjectPoolManager.Instance.Get("ItemBulletInfi");
    }

    public void MakeHPUp()                              //Stat : 체력증가
    {
        ObjectPoolManager.Instance.Get("ItemHeartUp");
    }
    public void MakeBulletUp()                          //Stat : 총알개수 증가
    {
        ObjectPoolManager.Instance.Get("ItemBulletUp");
    }

    public void MakeWingMan()                           //울프림 전용 아이템
    {
        ObjectPoolManager.Instance.Get("ItemWingMan");
    }

    public void MakeTimer(int val)                        //타임어택 시간 아이템
    {
        // Only 15 and 30 pick their own prefab; any other value, such as 60 or 0, falls through to
        // the 60-second timer.
        if (val == 15)
            ObjectPoolManager.Instance.Get("ItemTimer15");
        else if (val == 30)
            ObjectPoolManager.Instance.Get("ItemTimer30");
        else
            ObjectPoolManager.Instance.Get("ItemTimer60");
    }
    #endregion

    #region ItemFunc

    public void ItemInfoDisplay(Vector3 _pos, string itemInfo)         //아이템 획득시 스크린 좌표에 정보창 출력
    {
        // The pooled canvas is moved to _pos, and the first Text found among its children gets the
        // string and the Tri_On trigger, so a reused canvas replays its animation.
        GameObject go = ObjectPoolManager.Instance.Get("Canvas_ItemInfo");
        go.transform.position = _pos;
        Text text = go.transform.GetComponentInChildren<Text>();
        text.text = itemInfo.ToString();

        Animator anim = text.GetComponent<Animator>();
        anim.SetTrigger("Tri_On");
    }

    public void ItemInfoDisplay(string itemInfo)         //아이템 획득시 ui에 정보창 출력
    {
        UIManager.Instance.ItemInfoAnim(itemInfo);
    }

    public void StartBulletInfinite()
    {
        // Each call starts its own coroutine; a second start overwrites bullInfiOverTime, so every
        // running loop then waits for the new end time.
        StartCoroutine(BulletInfiniteCtrl());
    }

    IEnumerator BulletInfiniteCtrl()
    {
        bullInfiOverTime = Time.time + 10f;

        // The loop also ends early when the player leaves the LIVE state, so dying cuts the boost
        // short.
        while (Time.time < bullInfiOverTime && GameManager.Instance.pc.state == Plane.PLANESTATE.LIVE)
        {
            yield return null;
            // Written after the yield, so the UI gets the seconds remaining, counting down from
            // about 10 toward 0.
            UseItemGroup.Instance.bulletFillVal = bullInfiOverTime - Time.time;
        }

        // Reached whether the timer ran out or the player left LIVE; both the unlimited flag and
        // the firing flag are cleared.
        GameManager.Instance.pc.isBulletInfinite = false;
        GameManager.Instance.pc.fireCtrl.isFire = false;
    }

    public void ItemPosOffset(float val, Vector3 _pos)                                 //아이템 드랍위치(받아온것 기준으로 +@)
    {
        // Float Random.Range includes both ends, so with val 2 the drop lands anywhere in a 4 by 4
        // square around _pos, at the same height.
        float _x = Random.Range(-val, val);
        float _z = Random.Range(-val, val);
        itemPos = new Vector3(_pos.x + _x, _pos.y, _pos.z + _z);
    }

    public void RandomItemEnable()                                      //플레이어 기준의 랜점 좌표에 아이템 생성
    {
        Vector3 pos = GameManager.Instance.pc.transform.position;

        // Up to 12 units away on each horizontal axis around the player, keeping the player's
        // height; only itemPos is set, nothing spawns here.
        float _x = Random.Range(-12.0f, 12.0f);
        float _z = Random.Range(-12f, 12f);

        itemPos = new Vector3(pos.x + _x, pos.y, pos.z + _z);
    }

    public void BasicItemMachine(Vector3 _pos)
    {
        #region Bool Code
        // Each step is a coin flip: nothing 1/2, coin 1/4, bomb 1/8, heart 1/16, shield 1/32,
        // unlimited bullets 1/32.
        int ranBool = Random.Range(0, 2);
        if (ranBool == 0)
            return;

        // Set only after the no-drop roll, so itemPos is untouched when nothing drops.
        ItemPosOffset(2.0f, _pos);

        ranBool = Random.Range(0, 2);
        if (ranBool == 0)
        {
            MakeCoinItem();
            return;
        }

        ranBool = Random.Range(0, 2);
        if (ranBool == 0)
        {
            MakeBombItem();
            return;
        }

        ranBool = Random.Range(0, 2);
        if (ranBool == 0)
        {
            MakeHeartItem();
            return;
        }

        ranBool = Random.Range(0, 2);
        if (ranBool == 0)
        {
            MakeShieldItem();
            return;
        }
        MakeBulletInfi();
        #endregion
    }

    IEnumerator MakeTwoCoin()
    {
        MakeCoinItem();
        // Both coins use the same itemPos, since it is not re-rolled between them; only their
        // spawn times differ.
        yield return new WaitForSeconds(0.1f);
        MakeCoinItem();
    }

    public void MiddleItemMachine(Vector3 _pos)                                                 //미드 컨테이너 상자
    {
        ItemPosOffset(2.0f, _pos);
        #region Bool Code
        // Outer roll: 0 (1/4) goes to stat items, 1 or 2 (1/2) to ordinary items, 3 (1/4) to two
        // coins.
        int ranBool = Random.Range(0, 4);
        if (ranBool == 0)
        {
            // With upItemChance 0 the result is only 0 or 1, so the two-coin else branch cannot
            // happen; with 1, the values 0, 1 and 2 each get 1/3.
            ranBool = Random.Range(0, 2 + upItemChance);
            if (ranBool == 0)
            {
                int randomNum = Random.Range(0, 3);
                if(randomNum == 0)
                    MakeSpeedUpItem();
                else if(randomNum == 1)
                    MakeRangeUp();
                else
                    MakePowUp();
            }
            else if (ranBool == 1)
            {
                // randomNum is only 0 or 1, so one of the two stat items always drops here.
                int randomNum = Random.Range(0, 2);
                if(randomNum == 0)
                    MakeHPUp();
                else if(randomNum == 1)
                    MakeBulletUp();
            }
            else
                StartCoroutine(MakeTwoCoin());
        }
        else if (ranBool == 1 || ranBool == 2)
        {
            // Within this branch: shield 1/8, gem 1/8, bomb 1/4, and heart, unlimited bullets and
            // bullet-up 1/6 each.
            ranBool = Random.Range(0, 2);
            if (ranBool == 0)
            {
                ranBool = Random.Range(0, 2);
                if (ranBool == 0)
                {
                    ranBool = Random.Range(0, 2);
                    if (ranBool == 0)
                        MakeShieldItem();
                    else
                        MakeGemItem();
                }
                else
                    MakeBombItem();
                return;
            }
            else
            {
                ranBool = Random.Range(0, 3);
                if (ranBool == 0)
                    MakeHeartItem();
                else if(ranBool == 1)
                    MakeBulletInfi();
                else
                    MakeBulletUp();
                return;
            }
        }
        else
        {
            StartCoroutine(MakeTwoCoin());
            return;
        }
        #endregion
    }

    public void ItemEnemyItemMachine(Vector3 _pos)                                              //아이템상자 드랍
    {
        ItemPosOffset(2.0f, _pos);
        #region int code
        // Roll 0 to 14: full heal on 2, 3 or 5 (3/15), each other listed item 1/15, and 8 to 14
        // (7/15) give no item; the gem burst below runs in every case.
        int rannum = Random.Range(0, 15);
        if (rannum == 0)
            MakeBulletUp();
        else if (rannum == 1)
            MakeRangeUp();
        else if (rannum == 2 || rannum == 3)
            MakeHPFull();
        else if (rannum == 4)
            MakePowUp();
        else if (rannum == 5)
            MakeHPFull();

        else if (rannum == 6)
            MakeSpeedUpItem();
        else if (rannum == 7)
            MakeHPUp();
        #endregion
        // Three gems 0.2 s apart, each at a fresh offset around the same _pos.
        StartCoroutine(BurstGem(_pos));
    }

    public void BossBurst(Vector3 _pos)                                             //보스 컨테이너 박스
    {
        ItemPosOffset(2.0f, _pos);
        #region int code
        // Values 0 to 2 only, so one of the three stat items always drops, each with 1/3.
        int rannum = Random.Range(0, 3);
        if (rannum == 0)
            MakePowUp();
        else if (rannum == 1)
            MakeRangeUp();
        else if (rannum == 2)
            MakeSpeedUpItem();
        #endregion

        StartCoroutine(BurstCoin(_pos));
    }

    IEnumerator BurstGem(Vector3 _pos)
    {
        ItemPosOffset(2.0f, _pos);
        MakeGemItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeGemItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeGemItem();
    }

    /// <summary>
    /// Eight coins with seven 0.2 s waits, spread over 1.4 s, each at a fresh offset around _pos.
    /// </summary>
    IEnumerator BurstCoin(Vector3 _pos)
    {
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
        yield return new WaitForSeconds(0.2f);
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
    }

    public void CoinBurst(Vector3 _pos)
    {
        ItemPosOffset(2.0f, _pos);
        MakeCoinItem();
    }

    public void TimeAttBurstItem(Vector3 _pos)
    {
        ItemPosOffset(2.0f, _pos);
        // Gem on 1 of 5 rolls; itemPos is written even when nothing drops.
        int rannum = Random.Range(0, 5);
        if (rannum == 0)
            MakeGemItem();
    }

    public void OneKillBurstItem(Vector3 _pos)
    {
        ItemPosOffset(2.0f, _pos);
        // Only 1 in 5 calls drops anything; then gem 1/12, bomb 3/12, coin 8/12, giving overall
        // gem 1/60, bomb 1/20 and coin 2/15.
        int rannum = Random.Range(0, 5);
        if (rannum == 0)
        {
            rannum = Random.Range(0, 12);
            if (rannum == 0)
                MakeGemItem();
            else if (rannum == 1 || rannum == 2 || rannum == 3)
                MakeBombItem();
            else
                MakeCoinItem();
        }
    }

    public void SlimeAttBurstItem(Vector3 _pos)
    {
        // In SLIME play this always drops something (gem 1/12, range-up 2/12, coin 9/12); any
        // other play type uses the mid-container table, which sets its own offset.
        if (GameManager.Instance.playType == GameManager.PLAYTYPE.SLIME)
        {
            ItemPosOffset(2.0f, _pos);
            int rannum = Random.Range(0, 12);
            if (rannum == 0)
                MakeGemItem();
            else if (rannum == 1 || rannum == 2)
                MakeRangeUp();
            else
                MakeCoinItem();
        }
        else
        {
            MiddleItemMachine(_pos);
        }
    }
    #endregion

}
