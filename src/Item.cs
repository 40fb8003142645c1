/*
 * Drives one pickup in the world. When it is enabled again, it shows itself, moves to a spot, and
 * starts two coroutines: a three-phase lifetime timer and a pull toward the player. While it is
 * off screen, it also steers an edge icon on the main canvas. Touching a collider tagged Player
 * runs GetItem, which switches on type to a handler that applies the effect, records task progress
 * in BASIC play and plays a sound. Apart from the bomb, the handlers hide the mesh and collider at
 * once, show a shared animation object found under ItemManager's second camera, and free the item
 * after 0.6 seconds. The handlers, the lifetime timer and the pull loop all end in DelItem, which
 * stops this object's coroutines and hands it to ObjectPoolManager, so OnEnable must fully reset a
 * reused instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Unity's SelectionBase makes a click on any child mesh in the Scene view select this object, so
/// the root holding Item is what gets picked.
/// </summary>
[SelectionBase]
public class Item : MonoBehaviour
{
    /// <summary>
    /// type defaults to 0, so BULLET must stay the first member.
    /// </summary>
    public enum ITEMTYPE

    {

        BULLET,     //총알
        HEART,      //체력회복
        COIN,       //코인
        ROTUP,      //회전속도 증가
        RANGEUP,    //사거리 증가
        HEARTFULL,  //체력전부회복
        POWUP,      //공격력 증가
        BACKATT,    //후방공격
        BOMB,       //바닥에 폭탄(주변에 폭발)
        SHIELD,     //쉴드(3회)
        SPEEDUP,    //이동속도 증가
        GLISTIUM,   //글리치움
        INFINITE,   //무한총알
        MAGNET,     //주변의 코인이나 총알을 흡수
        HPUP,       //체력증가
        BULLETUP,   //총알 용량 증가
        WINGMAN,    //동료기체 생성 (10초간 플레이어 기체의 1/2데미지를 주며, 2대까지 생성가능)
        GEM,        //원석
        TIMER15,    //타임 어택용 타이머
        TIMER30,    //타임 어택용 타이머
        TIMER60     //타임 어택용 타이머

    }


    /// <summary>
    /// type picks the branch in three places: the spawn position in init, the handler in GetItem
    /// and, through that handler, which animation object is looked up by name.
    /// </summary>
    public ITEMTYPE type = 0;

    /// <summary>
    /// Prefab for the off-screen pointer. Start instantiates it under Group_ItemIcon on the main
    /// canvas. When it is null, Update never calls IconCtrl.
    /// </summary>
    public GameObject itemIconSource = null;
    /// <summary>
    /// Handed to UpItemGroup.GetItem by the upgrade coroutines after their 0.6 s delay.
    /// </summary>
    public GameObject itemIconSource2 = null; //강화아이템 획득 아이콘 전용
    /// <summary>
    /// The IconMov made in Start lives on the canvas, not under this object, so init and DelItem
    /// must show and hide it explicitly.
    /// </summary>
    IconMov itemIcon = null;
    GameObject mainCanvas = null;
    Animator iconAnim;
    Animator itemAnim;
    /// <summary>
    /// Text passed to ItemManager.ItemInfoDisplay at pickup. The bullet, heart, coin, gem and bomb
    /// paths also pass the item position; the other paths pass only the text.
    /// </summary>
    public string itemInfo = null;

    /// <summary>
    /// Shared animation object under ItemManager.secondCam. It is found by name on the first pickup
    /// of this instance and then kept across pool reuse, because each handler asks for one fixed
    /// name.
    /// </summary>
    GameObject getItemIcon;
    Animator animGetItemIcon;

    /// <summary>
    /// DelTimmer splits this lifetime into three equal waits; the default 20 gives about 6.67 s
    /// each.
    /// </summary>
    public float delTime = 20f; //아이템 소멸 시간

    /// <summary>
    /// GetItemCommon hides these renderers at pickup and init shows them again. init reads Length,
    /// so the array must be assigned, even if empty.
    /// </summary>
    public MeshRenderer[] msRenderer = null;
    public SkinnedMeshRenderer smsRenderer = null;
    /// <summary>
    /// If left unassigned, init fetches the Collider on this object the first time; on later
    /// enables it only re-enables it.
    /// </summary>
    public Collider itemColl = null; //비활성화 시키기 위해

    /// <summary>
    /// Fetched from UpItemGroup.Instance on the first pickup and used by the upgrade coroutines.
    /// </summary>
    UpItemGroup upItemGroup = null;
    

    /// <summary>
    /// Both trigger and solid contact count as a pickup. The delayed handlers disable itemColl
    /// first, so a second contact during the wait cannot run GetItem again.
    /// </summary>
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player"))
            GetItem();
        
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.collider.CompareTag("Player"))
            GetItem();
    }


    /// <summary>
    /// Runs on each pool reuse. init is skipped while GameManager has no player, because the spawn
    /// scatter and the pull loop both read pc.
    /// </summary>
    private void OnEnable() //아이템 재소환시
    {

        if(GameManager.Instance.pc != null)
            init();

    }

    /// <summary>
    /// Undoes what GetItemCommon and DelItem did on the previous use: it restores the collider,
    /// renderers and icon, then restarts the timer and the pull loop.
    /// </summary>
    void init()
    {

        itemAnim = transform.GetComponent<Animator>();
    
        //-- 메쉬 렌더러, Collider, Icon 활성화(이전에 아이템 획득시 비활성화 했었기 때문에)
        if (itemColl == null)
            itemColl = transform.GetComponent<Collider>();
        else
            itemColl.enabled = true;

        if (msRenderer.Length > 0)
        {
            for (int i = 0; i < msRenderer.Length; i++)
            {
                msRenderer[i].enabled = true;
            }
        }

        if (smsRenderer != null)
        {
            smsRenderer.enabled = true;
        }
        

        // The int overload of Random.Range excludes its max, so f_rotId is 0 or 1.
        if (type == ITEMTYPE.GLISTIUM)
        {
            itemAnim.SetFloat("f_rotId", Random.Range(0, 2));
        }

        // Only bullet pickups scatter around the player; every other type is moved to the spot
        // ItemManager stored as itemPos, such as where an enemy fell.
        if (type == ITEMTYPE.BULLET)
            RandomItemEnable();
        else
            DestroyItemEnable();


        // On the first enable, Start has not run yet, so itemIcon is still null here; Start
        // creates it afterwards.
        if (itemIcon != null)
            itemIcon.EnableIcon();


        // Both coroutines end in DelItem. The StopAllCoroutines there ends the other one, so a
        // second DelItem cannot free the pooled object again.
        StartCoroutine(DelTimmer());
        StartCoroutine(MagnetMov());
    }

    /// <summary>
    /// Start runs once per instance, after the first OnEnable, so the canvas icon is created once
    /// and reused across pool cycles.
    /// </summary>
    void Start()
    {
        mainCanvas = UIManager.Instance.mainCanvas;

        if (itemIconSource != null)
        {
            itemIcon = Instantiate(itemIconSource, mainCanvas.transform.Find("Group_ItemIcon").transform).GetComponent<IconMov>();
            iconAnim = itemIcon.GetComponent<Animator>();
        }
    }

    void Update()
    {
        if (itemIconSource != null)
            IconCtrl();
    }

    void IconCtrl()
    {
        //-- Icon 관련
        Vector2 itemCamPos = Camera.main.WorldToViewportPoint(transform.position);

        // dir points from the screen centre to the item. For example, viewport (1.2, 0.5) gives
        // (0.7, 0), to the right. The z part of WorldToViewportPoint is dropped by the Vector2
        // assignment.
        Vector2 dir = itemCamPos - new Vector2(0.5f, 0.5f);

        // Viewport runs 0 to 1 on each axis. Beyond the sides or top counts as off screen, and the
        // lower bound is 0.22, so the bottom 22 percent of the view is treated as hidden too.
        if (itemCamPos.x < 0 || itemCamPos.x > 1 || itemCamPos.y < 0.22f || itemCamPos.y > 1f)
        {
            // EnableIcon and StartMove run only on a frame where isOn is false. dir and itemCamPos
            // are then fed on each frame the item stays off screen.
            if (!itemIcon.isOn)
            {
                itemIcon.EnableIcon();
                itemIcon.StartMove();

            }
            itemIcon.dir = dir;
            itemIcon.itemCamPos = itemCamPos;

        }
        else
        {
            // Back in view, only isOn is cleared; nothing else is called on the icon here.
            if (itemIcon.isOn)
            {
                itemIcon.isOn = false;

            }
        }
    }

    void RandomItemEnable()
    {

        // Scatters within a 10 by 10 square centred on the player, at the player's height. For
        // example, a player at (10, 0, 4) with offsets -3 and 2 puts the item at (7, 0, 6).
        Vector3 pos = GameManager.Instance.pc.transform.position;

        float posX = Random.Range(-5f, 5f);
        float posZ = Random.Range(-5f, 5f);

        transform.position = new Vector3(pos.x + posX, pos.y, (pos.z + posZ));
    }

    void DestroyItemEnable()
    {
        // Reads whatever ItemManager last stored, so itemPos must be set before this item is
        // enabled.
        transform.position = ItemManager.Instance.itemPos;
    }
    //--------Item 세부 효과 코드
    void GetItem()
    {
        if(upItemGroup == null)
        {
            upItemGroup = UpItemGroup.Instance;
        }
        // Only RANGEUP, POWUP, SPEEDUP, HPUP and BULLETUP raise upItemChance; ROTUP and MAGNET do
        // not. BACKATT, GLISTIUM and WINGMAN have no case, so for them only the icon removal and
        // effect below run.
        switch (type)
        {
            case ITEMTYPE.BULLET:
                GetBullet();
                // The sound argument groups the types: 0 for coin and gem, 2 for shield and
                // infinite bullets, 3 for both hearts, and 1 for the rest.
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.HEART:
                GetHeart();
                SoundManager.Instance.GetItem(3);
                break;
            case ITEMTYPE.COIN:
                GetCoin();
                SoundManager.Instance.GetItem(0);
                break;
            case ITEMTYPE.ROTUP:
                GetRotUp();
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.RANGEUP:
                GetRangeUp();
                ItemManager.Instance.upItemChance++;
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.HEARTFULL:
                GetHeartFull();
                SoundManager.Instance.GetItem(3);
                break;
            case ITEMTYPE.POWUP:
                GetPowUp();
                ItemManager.Instance.upItemChance++;
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.BOMB:
                GetBomb();
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.SHIELD:
                GetShield();
                SoundManager.Instance.GetItem(2);
                break;
            case ITEMTYPE.SPEEDUP:
                GetSpeedUp();
                ItemManager.Instance.upItemChance++;
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.INFINITE:
                GetBulletInfinite();
                SoundManager.Instance.GetItem(2);
                break;
            case ITEMTYPE.MAGNET:
                GetMagnet();
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.HPUP:
                GetHPUp();
                ItemManager.Instance.upItemChance++;
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.BULLETUP:
                GetBulletUp();
                ItemManager.Instance.upItemChance++;
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.GEM:
                GetGem();
                SoundManager.Instance.GetItem(0);
                break;
            case ITEMTYPE.TIMER15:
                GetTimer(15f);
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.TIMER30:
                GetTimer(30f);
                SoundManager.Instance.GetItem(1);
                break;
            case ITEMTYPE.TIMER60:
                GetTimer(60f);
                SoundManager.Instance.GetItem(1);
                break;
        }


        // Runs for each type, including those the switch skips; the handlers' later DelItem calls
        // DeletIcon again.
        if (itemIcon != null)
            itemIcon.DeletIcon();

        GetEffect();


    }


    void GetBullet()
    {
        //총알아이템은 개수가 많은 관계로 재사용 가능한 이펙트로 대체

        if(getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Bullet").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        // Task progress counts only in BASIC play. Both bullet tasks share the getBulletItem
        // counter: task 1 finishes at 8, then task 11 keeps counting from there to 20.
        if(GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
        {
            if (!TaskManager.Instance.taskClear[1])
            {
                int taskCode = 1; //task -> 총알 8개 획득하기
                TaskManager.Instance.TaskBarValCheck(taskCode, ++DataManager.Instance.getBulletItem);

                // TaskCheck is called only when the counter equals exactly 8 and task 1 is the
                // current task; at other counts only the bar value is sent.
                if (DataManager.Instance.getBulletItem == 8)
                {
                    if (TaskManager.Instance.CurrTaskCheck(taskCode))
                        TaskManager.Instance.TaskCheck(taskCode, 5);
                }
            }
            if (TaskManager.Instance.taskClear[1] && !TaskManager.Instance.taskClear[11])
            {
                int taskCode = 11; //task -> 총알 20개 획득하기
                TaskManager.Instance.TaskBarValCheck(taskCode, ++DataManager.Instance.getBulletItem);

                if (DataManager.Instance.getBulletItem == 20)
                {
                    if (TaskManager.Instance.CurrTaskCheck(taskCode))
                        TaskManager.Instance.TaskCheck(taskCode, 5);
                }
            }
        }
        

        // Score is added on each bullet pickup in any play type, before the 0.6 s coroutine
        // credits the bullets.
        DataManager.Instance.ScoreCtrl(1, true);

        StartCoroutine(GetBulletIconCtrl());
    }

    void GetHeart()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_HP").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        // GetHeart passes false and GetHeartFull passes true; both use the Tri_GetHP animation and
        // call pc.HeartCtrl after the delay.
        StartCoroutine(GetHeartIconCtrl(false));
    }

    void GetHeartFull()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_HPFull").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetHeartIconCtrl(true));
    }

    void GetCoin()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Coin").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
        {
            if (!TaskManager.Instance.taskClear[3])
            {
                int taskCode = 3; //task -> 코인 5개 획득하기
                TaskManager.Instance.TaskBarValCheck(taskCode, ++DataManager.Instance.getCoinItem);

                if (DataManager.Instance.getCoinItem == 5)
                {
                    if (TaskManager.Instance.CurrTaskCheck(taskCode))
                        TaskManager.Instance.TaskCheck(taskCode, 5);
                }
            }

            // Coins mirror the bullet tasks: task 3 completes at 5, then task 23 keeps counting
            // the same getCoinItem to 20, and passes 8 instead of 5 to TaskCheck.
            if (TaskManager.Instance.taskClear[3] && !TaskManager.Instance.taskClear[23])
            {
                int taskCode = 23; //task -> 코인 20개 획득하기
                TaskManager.Instance.TaskBarValCheck(taskCode, ++DataManager.Instance.getCoinItem);

                if (DataManager.Instance.getCoinItem == 20)
                {
                    if (TaskManager.Instance.CurrTaskCheck(taskCode))
                        TaskManager.Instance.TaskCheck(taskCode, 8);
                }
            }
        }
        

        // The coin amount is not credited here; DelGetItemIcon(true) credits it after 0.6 s.
        GetCoinIconCtrl();
    }

    void GetGem()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Gem").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        GetGemIconCtrl();
    }

    void GetRotUp()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_RotUp").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetRotUpCtrl());
    }

    void GetSpeedUp()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_SpeedUp").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetSpeedUpCtrl());
    }

    void GetRangeUp()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_RangeUp").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetRangeUpCtrl());
    }

    void GetPowUp()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_PowUp").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetPowUpCtrl());

        if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT) //타임 어택 모드에서 획득한 파워유 아이템은 Wave Clear 보너스 리워드 용도(타임어택 Result에서 획득 내역 출력에 사용)
        {
            WaveManager.Instance.powItem++;
        }
    }

    /// <summary>
    /// seconds selects the matching animation object on the first pickup and is later passed to
    /// UIManager.TimeAttTimeCtrl; the three timer types pass 15, 30 and 60.
    /// </summary>
    void GetTimer(float seconds) //타임 어택용
    {
        if (getItemIcon == null)
        {
            if(seconds == 15f)
            {
                getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Timer15").gameObject;
            }
            else if(seconds == 30f)
            {
                getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Timer30").gameObject;
            }
            else if(seconds == 60f)
            {
                getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Timer60").gameObject;
            }

            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetTimerCtrl(seconds));
    }
    /// <summary>
    /// The bomb acts at once, with no 0.6 s wait: it damages what is in range, updates tasks and
    /// frees the item through GetItemCtrl in the same call.
    /// </summary>
    void GetBomb()
    {
        GameObject objBomb = ObjectPoolManager.Instance.Get("Eff_Bomb");

        // The blast centre sits 3 units behind the player along its facing. A player at the origin
        // facing +z puts it at (0, 0, -3). OverlapSphere then gathers each collider within 14
        // units of that point.
        Vector3 pos = GameManager.Instance.pc.transform.position - 3f * GameManager.Instance.pc.transform.forward;

        objBomb.transform.position = pos;

        //-- 폭발 범위 내 콜라이더 검사
        Collider[] colls = Physics.OverlapSphere(objBomb.transform.position, 14f);

        GameManager.Instance.pc.mainCamAnim.SetTrigger("Tri_Bomb");
        GameManager.Instance.pc.BombSpeedUp();

        int hitCnt = 0, deadCnt = 0; //hitCnt : 폭발에 맞은 횟수, deadCnt : 폭발에 맞아서 죽은 적
        SoundManager.Instance.Bomb();

        if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
        {
            // Task 24 counts bomb uses in boomCnt, not hits, and completes only on the exact third
            // use while it is the current task.
            if (!TaskManager.Instance.taskClear[24])
            {
                int taskCode = 24; //task -> 폭탄아이템 3개 사용
                TaskManager.Instance.TaskBarValCheck(taskCode, ++DataManager.Instance.boomCnt);

                if (TaskManager.Instance.CurrTaskCheck(taskCode) && DataManager.Instance.boomCnt == 3)
                {
                    TaskManager.Instance.TaskCheck(taskCode, 5);
                }
            }
        }
        for (int i = 0; i < colls.Length; i++)
        {
            if (colls[i].CompareTag("Enemy"))
            {
                // The int overload of Random.Range gives 100 to 199 damage per enemy, stored as
                // float.
                float atk = Random.Range(100, 200);

                EnemyBase eb = colls[i].GetComponent<EnemyBase>();
                eb.OnDamage(1, 1, atk, true, false);
                hitCnt++;

                // deadCnt counts only enemies whose state is DEAD right after OnDamage; mines and
                // missiles raise hitCnt only.
                if (eb.state == Plane.PLANESTATE.DEAD)
                    deadCnt++;

                if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
                {
                    // This check repeats for each later enemy while deadCnt stays 1; taskClear[8]
                    // and CurrTaskCheck decide whether TaskCheck is called.
                    if (deadCnt == 1)
                    {
                        if (!TaskManager.Instance.taskClear[8])
                        {
                            int taskCode = 8; //task -> 폭탄아이템으로 적 기체 1대 잡기
                            if (TaskManager.Instance.CurrTaskCheck(taskCode))
                                TaskManager.Instance.TaskCheck(taskCode, 5);
                        }
                    }
                }
            }
            else if (colls[i].CompareTag("MINE"))
            {
                colls[i].GetComponent<EnemyMine>().Explosion();

                hitCnt++;
            }
            else if (colls[i].CompareTag("MISSILE"))
            {
                colls[i].GetComponent<EnemyMissile>().BoomMissile();

                hitCnt++;

                if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
                {
                    if (!TaskManager.Instance.taskClear[12])
                    {
                        int taskCode = 12; //task -> 폭탄아이템으로 적 미사일 파괴하기
                        if (TaskManager.Instance.CurrTaskCheck(taskCode))
                            TaskManager.Instance.TaskCheck(taskCode, 5);
                    }
                }
            }
        }

        // hitCnt mixes enemies, mines and missiles. For example, two enemies and one missile give
        // 3, enough for task 16 once task 8 is already cleared.
        if (hitCnt > 0)
        {
            UIManager.Instance.BombHitDisp(hitCnt);
            if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
            {
                if (TaskManager.Instance.taskClear[8] && !TaskManager.Instance.taskClear[16]) //폭탄아이템으로 적 기체 1대 잡기 완료되어 있고(TaskClear[8] == true), 다음 타스크인 폭탄아이템으로 적 유닛 3대 파괴 해당 사항(TaskClear[16] == false)일때만 아래 구문 실행
                {
                    if (hitCnt >= 3)
                    {
                        int taskCode = 16; //task -> 폭탄아이템으로 적 유닛 3대 파괴하기
                        if (TaskManager.Instance.CurrTaskCheck(taskCode))
                            TaskManager.Instance.TaskCheck(taskCode, 5);
                    }
                }
            }
        }



        // The bomb path shows the info text at the item spot and frees the item immediately,
        // without GetItemCommon or an animation object.
        GetItemCtrl();
    }
    void GetShield()
    {
        // OnShield is called only when no shield was up; a pickup while shielded just refills
        // shieldVal to maxShieldVal.
        if (GameManager.Instance.pc.shieldVal <= 0)
        {
            UseItemGroup.Instance.OnShield();
        }

        GameManager.Instance.pc.effShield.SetActive(true); //쉴드 이펙트
        GameManager.Instance.pc.shieldParticle.Play(); //플레이어 쉴드 파티클
        GameManager.Instance.pc.shieldVal = GameManager.Instance.maxShieldVal;

        UseItemGroup.Instance.ShieldFillDisplay();

        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Shield").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        GetUseItemIconCtrl();
    }

    void GetBulletInfinite()
    {
        // The first pickup forces firing on, sets the flag and starts ItemManager's run. A pickup
        // during the run instead overwrites bullInfiOverTime with Time.time + 10.
        if (!GameManager.Instance.pc.isBulletInfinite)
        {
            if (!GameManager.Instance.pc.fireCtrl.isFire)
            {
                GameManager.Instance.pc.fireCtrl.FireBtn(true);
            }

            GameManager.Instance.pc.isBulletInfinite = true;

            ItemManager.Instance.StartBulletInfinite();

            UseItemGroup.Instance.OnBullet();

        }
        else
        {
            ItemManager.Instance.bullInfiOverTime = Time.time + 10;
        }

        // Both branches refill to maxBulletCnt. The bar shows currBulletCnt over lastBulletCnt, so
        // 120 of 200 fills 0.6.
        GameManager.Instance.pc.currBulletCnt = GameManager.Instance.pc.maxBulletCnt;
        UIManager.Instance.imgBulletBar.fillAmount = (float)(GameManager.Instance.pc.currBulletCnt) / (float)(GameManager.Instance.pc.lastBulletCnt);


        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_BullInfi").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        GetUseItemIconCtrl();
    }

    void GetMagnet()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_Magnet").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetMagnetCtrl());
    }


    void GetHPUp()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_HPUp").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetHPUpCtrl());
    }

    void GetBulletUp()
    {
        if (getItemIcon == null)
        {
            getItemIcon = ItemManager.Instance.secondCam.transform.Find("GetItem_BulletUp").gameObject;
            animGetItemIcon = getItemIcon.GetComponent<Animator>();
        }

        StartCoroutine(GetBulletUpCtrl());
    }

    void GetEffect()
    {
        // Pooled pickup effect placed at the item spot, then passed to EffectFree with a 1 s
        // delay.
        GameObject eff = ObjectPoolManager.Instance.Get("EFF_GetItem");
        eff.transform.position = transform.position;

        ObjectPoolManager.Instance.EffectFree(eff, 1f);
    }

    void GetPointDisplay()
    {
        // Floating label from a pooled canvas: its text is "x" plus plusScore, at size 25 in
        // green, and its Animator gets Tri_On.
        GameObject display = ObjectPoolManager.Instance.Get("Canvas_CharInfo");
        display.transform.position = transform.position;

        Text txtDisp = display.transform.GetComponentInChildren<Text>();
        txtDisp.text = "x" + DataManager.Instance.plusScore.ToString();
        txtDisp.fontSize = 25;
        txtDisp.color = Color.green;

        Animator anim = txtDisp.GetComponent<Animator>();
        anim.SetTrigger("Tri_On");
    }

    void GetItemCtrl()
    {
        ItemManager.Instance.ItemInfoDisplay(transform.position, itemInfo);

        DelItem();
    }

    /// <summary>
    /// Coin and gem share the Tri_GetCoin animation; they differ only in what their delayed
    /// coroutine credits.
    /// </summary>
    void GetCoinIconCtrl()
    {
        getItemIcon.SetActive(true);

        animGetItemIcon.SetTrigger("Tri_GetCoin");

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(transform.position, itemInfo);

        StartCoroutine(DelGetItemIcon(true));

    }

    void GetGemIconCtrl()
    {
        getItemIcon.SetActive(true);

        animGetItemIcon.SetTrigger("Tri_GetCoin");

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(transform.position, itemInfo);

        StartCoroutine(DelGemItem());

    }

    /// <summary>
    /// Used by shield and infinite bullets, whose effect is already applied before this runs; the
    /// 0.6 s wait here only delays the cleanup.
    /// </summary>
    void GetUseItemIconCtrl()
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetUseItem");

        StartCoroutine(DelGetItemIcon(false));
    }

    IEnumerator GetBulletIconCtrl()
    {
        // The item is hidden first so it looks taken at once; pc.BulletCtrl credits the bullets
        // only after the 0.6 s animation.
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(transform.position, itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetBullet");

        yield return new WaitForSeconds(0.6f);

        GameManager.Instance.pc.BulletCtrl(true);

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetHeartIconCtrl(bool isFull)
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(transform.position, itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetHP");

        yield return new WaitForSeconds(0.6f);

        if (isFull)
            GameManager.Instance.pc.HeartCtrl(true);
        else
            GameManager.Instance.pc.HeartCtrl(false);

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetTimerCtrl(float seconds)
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetUseItem");

        yield return new WaitForSeconds(0.6f);

        UIManager.Instance.TimeAttTimeCtrl(seconds);

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetPowUpCtrl() //강화 아이템 - 공격력
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetUpgrade");

        // The stat change waits 0.6 s. If DelTimmer or MagnetMov calls DelItem in that window,
        // StopAllCoroutines ends this coroutine and the change is never applied; the same holds
        // for the other delayed pickups.
        yield return new WaitForSeconds(0.6f);

        upItemGroup.GetItem(ITEMTYPE.POWUP, itemIconSource2);
        // Each POWUP adds a flat 5 to power, so three pickups add 15.
        GameManager.Instance.pc.fireCtrl.power += 5f;

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetRangeUpCtrl() //강화 아이템 - 사거리
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetUpgrade");

        yield return new WaitForSeconds(0.6f);

        upItemGroup.GetItem(ITEMTYPE.RANGEUP, itemIconSource2);
        // Range comes from three values together. Each pickup adds 5 bullet speed, lowers drag by
        // 0.2 and adds 1.5 to fireRange, so two pickups lower drag by 0.4.
        GameManager.Instance.pc.fireCtrl.bulletSpeed += 5f;
        GameManager.Instance.pc.fireCtrl.bulletDrag -= 0.2f;
        GameManager.Instance.pc.fireRange += 1.5f;

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetRotUpCtrl() //강화 아이템 - 회전속도
    {
        
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetUpgrade");

        yield return new WaitForSeconds(0.6f);

        upItemGroup.GetItem(ITEMTYPE.ROTUP, itemIconSource2);
        // Each ROTUP adds 1 to currRotSpeed.
        GameManager.Instance.pc.currRotSpeed += 1;

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetSpeedUpCtrl() //강화 아이템 - 이동속도
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetUpgrade");

        yield return new WaitForSeconds(0.6f);

        upItemGroup.GetItem(ITEMTYPE.SPEEDUP, itemIconSource2);
        GameManager.Instance.pc.speed += 0.8f;
        // speed grows by 0.8, and currSpeed is then set to maxSpeed.
        GameManager.Instance.pc.currSpeed = GameManager.Instance.pc.maxSpeed;

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetMagnetCtrl() //강화 아이템 - 흡수력
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetUpgrade");

        yield return new WaitForSeconds(0.6f);

        upItemGroup.GetItem(ITEMTYPE.MAGNET, itemIconSource2);
        // MagnetMov multiplies magnet by 1.3 for its radius, so each pickup widens the pull radius
        // by 0.78. The extra 0.25 in magnetTime lengthens the acceleration phase.
        GameManager.Instance.pc.magnet += 0.6f;
        GameManager.Instance.pc.magnetTime += 0.25f;

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetHPUpCtrl() //강화 아이템 - 체력증가
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetHP");

        yield return new WaitForSeconds(0.6f);

        // Raises the maximum HP by one and adds a slot to the HP UI.
        GameManager.Instance.pc.currMaxHP++;
        UIManager.Instance.HPUIPlus();

        getItemIcon.SetActive(false);
        DelItem();
    }

    IEnumerator GetBulletUpCtrl() //강화 아이템 - 총알 최대치 증가
    {
        getItemIcon.SetActive(true);

        GetItemCommon();

        ItemManager.Instance.ItemInfoDisplay(itemInfo);

        animGetItemIcon.SetTrigger("Tri_GetBullet");

        yield return new WaitForSeconds(0.6f);

        // The cap is 200. From 190, adding 20 would give 210, so it is set to 200; from 170 it
        // becomes 190.
        if (GameManager.Instance.pc.currMaxBullCnt + 20 > 200)
        {
            GameManager.Instance.pc.currMaxBullCnt = 200;
        }
        else
        {
            GameManager.Instance.pc.currMaxBullCnt += 20;
        }

        // bulletBarRatio is recomputed from the new cap over lastBulletCnt before UIManager
        // rebuilds the bullet UI.
        GameManager.Instance.pc.bulletBarRatio = (float)GameManager.Instance.pc.currMaxBullCnt / (float)GameManager.Instance.pc.lastBulletCnt;
        UIManager.Instance.BulletUIMake();

        getItemIcon.SetActive(false);
        DelItem();
    }

    /// <summary>
    /// Hides the item without freeing it, so the coroutine that follows keeps running on this
    /// object; init reverses each step on the next reuse.
    /// </summary>
    void GetItemCommon()
    {
        //-- 메쉬 렌더러, Collider, Icon 비활성화
        for (int i = 0; i < msRenderer.Length; i++)
        {
            msRenderer[i].enabled = false;
        }

        if (smsRenderer != null)
        {
            smsRenderer.enabled = false;
        }

        // itemColl must be set by init before a pickup, since it is disabled here without a null
        // check.
        itemColl.enabled = false;
    }

    /// <summary>
    /// Shared delay for coins and use items; only coins credit anything, multiplied by the player's
    /// coinMulti.
    /// </summary>
    IEnumerator DelGetItemIcon(bool isCoin)
    {
        yield return new WaitForSeconds(0.6f);

        if (isCoin)
            DataManager.Instance.CoinCtrl(GameManager.Instance.pc.coinMulti);

        getItemIcon.SetActive(false);
        DelItem();
    }


    IEnumerator DelGemItem()
    {
        yield return new WaitForSeconds(0.6f);

        // Each gem pickup credits exactly one gem.
        DataManager.Instance.GemCtrl(1);

        getItemIcon.SetActive(false);
        DelItem();
    }

    /// <summary>
    /// Reached from the pickups, the lifetime timer and the pull loop. StopAllCoroutines ends any
    /// of them still pending, so none frees this object a second time after ObjectPoolManager.Free.
    /// </summary>
    void DelItem()
    {
        if (itemIcon != null)
        {
            itemIcon.isOn = false;
            itemIcon.DeletIcon();
        }

        if (getItemIcon != null)
            getItemIcon.SetActive(false);

        StopAllCoroutines();

        ObjectPoolManager.Instance.Free(transform.gameObject);
    }

    IEnumerator DelTimmer()
    {
        // The first trigger is set one frame after enable. The later triggers follow three equal
        // waits.
        yield return null;
        if (iconAnim != null)
        {
            iconAnim.SetTrigger("Tri_Idle");
        }
        if (itemAnim != null)
        {
            itemAnim.SetTrigger("Tri_Idle");
        }
        
        // With delTime 20, each wait is about 6.67 s. The item starts blinking near 6.67 s,
        // switches to BlinkEnd near 13.33 s and is freed near 20 s.
        yield return new WaitForSeconds(delTime / 3);

        if (iconAnim != null)
            iconAnim.SetTrigger("Tri_Blink");

        if (itemAnim != null)
            itemAnim.SetTrigger("Tri_Blink");

        yield return new WaitForSeconds(delTime / 3);

        if (iconAnim != null)
            iconAnim.SetTrigger("Tri_BlinkEnd");

        if (itemAnim != null)
            itemAnim.SetTrigger("Tri_BlinkEnd");

        yield return new WaitForSeconds(delTime / 3);

        DelItem();
    }

    IEnumerator MagnetMov()
    {
        float _speed = 0;
        float pullTime = 0;

        

        // The loop runs only while the player is LIVE; once the state changes it exits and frees
        // the item.
        while (GameManager.Instance.pc.state == Plane.PLANESTATE.LIVE)
        {

            // While paused, nothing in the body runs, so speed, pullTime and position all freeze.
            if (!GameManager.Instance.isPause)
            {
                // With magnet 5, the item is pulled when it is closer than 6.5 units.
                if (Vector3.Distance(GameManager.Instance.pc.transform.position, transform.position) < GameManager.Instance.pc.magnet * 1.3f)
                {
                    // Inside the radius the speed grows by 0.6 per frame for magnetTime seconds,
                    // then falls by 0.15 per frame. Once pullTime passes five times magnetTime, it
                    // restarts and the pull begins again.
                    if (pullTime < GameManager.Instance.pc.magnetTime)
                    {
                        _speed += 0.6f;
                    }
                    else
                    {
                        if (_speed > 0)
                            _speed -= 0.15f;
                        else
                            _speed = 0;

                        if (pullTime > GameManager.Instance.pc.magnetTime * 5)
                        {
                            pullTime = 0;
                        }
                    }

                    pullTime += Time.deltaTime;
                }
                else
                {
                    // Outside the radius, speed decays the same way and pullTime resets, so
                    // re-entering starts a fresh acceleration phase.
                    if (_speed > 0)
                        _speed -= 0.15f;
                    else
                        _speed = 0;

                    pullTime = 0;
                }

                // Each frame moves a fraction speed times deltaTime of the remaining gap. For
                // example, speed 6 at 0.016 s per frame covers about 9.6 percent of the distance.
                transform.Translate((GameManager.Instance.pc.transform.position - transform.position) * _speed * Time.deltaTime, Space.World);
            }
            yield return null;
        }

        DelItem();
    }
}
