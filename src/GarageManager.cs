/*
 * Runs the plane garage. It builds a row of display points, one per plane prefab, spaced pSpacing
 * apart along x under one parent, and the player scrolls that row by dragging or with the next,
 * previous and random buttons. Scrolling moves the parent, and TargetPosCalcul snaps its x to a
 * slot. TargetDisp then turns that slot into targetIndex, moves the matching point under
 * Pos_Target and makes it selPlane. Next and previous step only through owned planes, tracked by
 * atGetPlanesIdx as a position in getPlanes. Start must run before MakeGarageData. The class also
 * shows the new or duplicate badge after a plane is won and routes plane purchases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageManager : Singleton<GarageManager>
{
    public GameObject grpGarage;
    public Transform garagePlanesTr;
    public GameObject garagePoint;
    public GameObject playBtn;
    public GameObject buyBtn;
    public GameObject lockBtn;
    public Text textPrice;
    public Text textCoinVal;
    public Text textGemVal;

    /// <summary>
    /// Screen x of the touch on the previous drag frame; DragCtrl subtracts it from currPos to get
    /// movSpeed in pixels per frame.
    /// </summary>
    private float pastPos;
    private float currPos;
    /// <summary>
    /// Last drag delta. After release it is reused as the fling speed, which DragMovEnd clamps to
    /// ±80 and eases toward 0.
    /// </summary>
    private float movSpeed;
    /// <summary>
    /// True while a finger is down; a new touch setting it again stops both loops in DragMovEnd.
    /// </summary>
    private bool dragStart;

    /// <summary>
    /// Display points in plane id order; entry i carries id i and rests at local x = i * pSpacing.
    /// </summary>
    public List<GaragePlane> garPlanePoints;
    /// <summary>
    /// Transform of each plane model's first Animator child, put back at the origin by PlanePosFix.
    /// </summary>
    private List<Transform> planeModelTrs;
    /// <summary>
    /// Leftmost allowed x of the row, which is never positive: with 5 planes and pSpacing 2 it is
    /// -8, which centres the last plane.
    /// </summary>
    private float rPosLimit;
    /// <summary>
    /// Slot under the centre, derived from targetPos.x / pSpacing: a targetPos.x of -6 gives 3.
    /// </summary>
    private int targetIndex;
    /// <summary>
    /// Local position of the row parent that the release animation settles on.
    /// </summary>
    private Vector3 targetPos;
    /// <summary>
    /// Fixed anchor in the garage group; the selected point is re-parented here so it stays still
    /// while the row moves.
    /// </summary>
    private Transform tPosTr;
    public GaragePlane selPlane;

    /// <summary>
    /// Distance between neighbouring planes. Every conversion between an x position and a plane
    /// index in this class multiplies or divides by it.
    /// </summary>
    private float pSpacing = 2f;
    private int prevTargetIndex = -1;

    public GameObject grpPlaneCnt;
    private Text getPlaneCnt;
    private Text totalPlaneCnt;
    public GameObject imgNew;
    public GameObject imgOverlap;
    private Animator animNew;
    private Animator animOverlap;

    public PlaneInfoDispCtrl planeInfo;

    public Text texUpgrade;
    private Animator animUpgrade;

    public ParticleSystem effGet;
    /// <summary>
    /// Picks which badge appears when arriving from a random box: the new-plane badge with effects,
    /// or the duplicate badge.
    /// </summary>
    public bool isNew = false;
    /// <summary>
    /// Id of the plane just won; the row is moved to centre it, and it becomes the selection in
    /// game data.
    /// </summary>
    public int getPlaneIdx = 0;
    /// <summary>
    /// A position inside getPlanes, not a plane id; the next and previous buttons step it by one.
    /// </summary>
    private int atGetPlanesIdx = 0;

    public Animator animBuyPlanePop;
    /// <summary>
    /// True while the buy pop-up is open; PurchasePlane uses it to choose between its two purchase
    /// paths.
    /// </summary>
    public bool isBuyPlanePop = false;

    private void Start()
    {
        // Objects are looked up by name, so the scene needs GRP_Garage with a GRP_GaragePlanes
        // child, and grpPlaneCnt needs children named Text_Get and Text_Total.
        grpGarage = GameObject.Find("GRP_Garage").gameObject;
        garagePlanesTr = grpGarage.transform.Find("GRP_GaragePlanes");
        getPlaneCnt = grpPlaneCnt.transform.Find("Text_Get").GetComponent<Text>();
        totalPlaneCnt = grpPlaneCnt.transform.Find("Text_Total").GetComponent<Text>();
        animNew = imgNew.GetComponent<Animator>();
        animOverlap = imgOverlap.GetComponent<Animator>();
        animUpgrade = texUpgrade.transform.GetComponent<Animator>();
    }
    public void MakeGarageData()
    {
        MakeGaragePoint();
        // Computed after the points exist because it depends on their count; with a single plane
        // it is 0 and the row cannot move.
        rPosLimit = -pSpacing * (garPlanePoints.Count - 1);
        tPosTr = grpGarage.transform.Find("Pos_Target");
        // Places the row on the saved plane with both badges hidden.
        GarageInTargetPositionSet(false);
    }
    private void MakeGaragePoint()
    {
        garPlanePoints = new List<GaragePlane>();
        planeModelTrs = new List<Transform>();

        // Rebuilds both lists from scratch with one entry per prefab, so list index, point id and
        // prefab index all match.
        for (int i = 0; i < DataManager.Instance.planes.pcPlanes.Length; i++)
        {
            GameObject ob = Instantiate(garagePoint, garagePlanesTr);
            ob.transform.position = new Vector3(i * pSpacing, 0, 0);
            GaragePlane gPoint = ob.GetComponent<GaragePlane>();
            gPoint.id = i;

            garPlanePoints.Add(gPoint);

            // Marks ownership before the model is added to the table below; the point's own
            // FindPlane coroutine later finds the model and applies the owned or unowned look.
            GetPlaneCheck(gPoint);
            Transform tableTr = ob.GetComponent<GaragePlane>().tableTr;
            PlaneBase pBase = Instantiate(DataManager.Instance.planes.pcPlanes[i], Vector3.zero, tableTr.rotation, tableTr).GetComponent<PlaneBase>();
            pBase.transform.localPosition = Vector3.zero;
            // The table is turned only after the model is attached as its child, so the model
            // turns with it.
            tableTr.localRotation = Quaternion.Euler(0f, 50, 0f);
            // Takes the first child with an Animator; a prefab without one makes this line throw.
            planeModelTrs.Add(pBase.transform.GetComponentInChildren<Animator>().transform);

            pBase.GarageModel();
        }
    }
    public void GetPlaneCheck(GaragePlane gPoint)
    {
        // Scans every owned id. A match sets isGet, and if the model is already found it also
        // refreshes the texture and starts the propeller. A miss leaves isGet as it was, so this
        // never clears ownership.
        for (int i = 0; i < DataManager.Instance.gameData.getPlanes.Count; i++)
        {
            if(DataManager.Instance.gameData.getPlanes[i] == gPoint.id)
            {
                gPoint.isGet = true;
                if (gPoint.plane != null)
                {
                    gPoint.ReloadPlane();
                    gPoint.plane.PropellerOn(true);
                }
            }
        }
        // Runs on every call, so building the garage rewrites the counter once per plane.
        PlaneCntDisplay();
    }
    private void PlaneCntDisplay()
    {
        getPlaneCnt.text = DataManager.Instance.gameData.getPlanes.Count.ToString();
        totalPlaneCnt.text = DataManager.Instance.planes.pcPlanes.Length.ToString();
    }
    public void GarageInTargetPositionSet(bool fromRndBox)
    {
        if(fromRndBox == true)
        {
            if(isNew == true)
            {
                NewMessageCtrl(true, true);
                effGet.Play();
                SoundManager.Instance.FireWorks();
            }
            else
            {
                NewMessageCtrl(true, false);
            }
            // Moves the row so that the won plane sits at x = 0: id 3 with pSpacing 2 gives a
            // local x of -6.
            garagePlanesTr.localPosition = new Vector3(-pSpacing * getPlaneIdx, 0f, 0f);

            DataManager.Instance.gameData.selPlaneId = getPlaneIdx;

            #region 전투기 카운트 업적 체크 (최초 보유 or 10개 or 20개 or 30개 or 50개 or 모두 획득)
            // The first-plane record fires at a count of 2, not 1. Each flag on the selected
            // character keeps its pop-up from showing again, and the counts must match exactly.
            if (DataManager.Instance.gameData.getPlanes.Count == 2 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isFirstPlane == false)
            {
                DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isFirstPlane = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popFirstPlane, 5, 1);
            }
            if (DataManager.Instance.gameData.getPlanes.Count == 10 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlane10 == false)
            {
                DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlane10 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popPlane10, 5, 1);
            }
            if (DataManager.Instance.gameData.getPlanes.Count == 20 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlane20 == false)
            {
                DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlane20 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popPlane20, 5, 1);
            }
            if (DataManager.Instance.gameData.getPlanes.Count == 30 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlane30 == false)
            {
                DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlane30 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popPlane30, 5, 1);
            }
            if (DataManager.Instance.gameData.getPlanes.Count == 50 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlane50 == false)
            {
                DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlane50 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popPlane50, 5, 1);
            }
            if (DataManager.Instance.gameData.getPlanes.Count == DataManager.Instance.planes.pcPlanes.Length && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlaneFull == false)
            {
                DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isPlaneFull = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popAllPlane, 5, 1);
            }
            #endregion
        }
        else
        {
            NewMessageCtrl(false, true);
            garagePlanesTr.localPosition = new Vector3(-pSpacing * DataManager.Instance.gameData.selPlaneId, 0f, 0f);
        }

        // Sets the snap target to where the row already stands, so a later DragMovEnd has nothing
        // left to move.
        targetPos = new Vector3(garagePlanesTr.localPosition.x, 0f, 0f);
        // TargetDisp turns targetPos into targetIndex and makes the matching point selPlane;
        // PlanePosFix then clears any drift in the model positions.
        TargetDisp();
        PlanePosFix();
        // Reads selPlane as set by TargetDisp just above, so the two calls must stay in this
        // order.
        garPlanePoints[selPlane.id].StartSelect();

        #region 현재 보유중인 전투기를 배열의 잡아줄 index 매칭
        // If the selected plane is not owned, no entry matches and atGetPlanesIdx keeps its
        // previous value.
        for (int i = 0; i < DataManager.Instance.gameData.getPlanes.Count; i++)
        {
            if(selPlane.id == DataManager.Instance.gameData.getPlanes[i])
            {
                atGetPlanesIdx = i;
                break;
            }
        }
        #endregion
    }
    private void PlanePosFix()
    {
        for (int i = 0; i < planeModelTrs.Count; i++)
        {
            planeModelTrs[i].localPosition = Vector3.zero;
        }
    }
    public void FirstTouch()
    {
        // Sets both ends to the touch point, so the first DragCtrl frame starts from a zero delta
        // instead of the last drag's position.
        pastPos = currPos = Input.mousePosition.x;
        dragStart = true;
    }
    public void DragCtrl()
    {
        currPos = Input.mousePosition.x;
        // Delta in pixels since the last frame: a 50-pixel move, scaled by 0.7 over a 1/60 s
        // frame, shifts the row about 0.58 units.
        movSpeed = currPos - pastPos;
        garagePlanesTr.Translate(Vector3.right * movSpeed * 0.7f * Time.deltaTime, Space.Self);
        pastPos = currPos;
        // Recomputes the snap slot every frame, so the selection and the info panel follow the row
        // during the drag.
        TargetPosCalcul();
        NewMessageCtrl(false, true);
    }
    public void DragUp()
    {
        dragStart = false;
        // Clearing dragStart first lets the release loops run. OnClickNextPlane and RandomPlay
        // also call this after setting targetPos, to reuse the same glide.
        StartCoroutine(DragMovEnd());
    }
    IEnumerator DragMovEnd()
    {
        // Caps the fling at 80 so a fast swipe cannot carry the row far past its slot.
        if(Mathf.Abs(movSpeed) > 80f)
        {
            if (movSpeed > 0f)
            {
                movSpeed = 80f;
            }
            else
            {
                movSpeed = -80f;
            }
        }

        RandomBoxManager.Instance.currPlaneIdx = targetIndex;

        // Coasts with a decaying speed until it drops to 20 or below. Starting at 80, each 60 fps
        // frame keeps about 92% of the speed, so this takes about 16 frames. targetPos is not
        // recomputed while the row coasts.
        while (Mathf.Abs(movSpeed) > 20f && dragStart == false)
        {
            movSpeed = Mathf.Lerp(movSpeed, 0f, Time.deltaTime * 5f);
            garagePlanesTr.Translate(Vector3.right * movSpeed * 0.3f * Time.deltaTime, Space.Self);
            yield return null;
        }
        // Eases the position toward targetPos; once within 0.05 units it snaps exactly to
        // targetPos.
        while(Mathf.Abs(targetPos.x - garagePlanesTr.localPosition.x) > 0.05f && dragStart == false)
        {
            // A factor of deltaTime * 20 closes about a third of the remaining gap per 60 fps
            // frame.
            garagePlanesTr.localPosition = Vector3.Lerp(garagePlanesTr.localPosition, targetPos, Time.deltaTime * 20f);
            yield return null;
        }
        // Also runs when a new touch ended the loops early, which puts the row on targetPos at
        // once.
        garagePlanesTr.localPosition = targetPos;
        movSpeed = 0f;

        #region category 스와이프 조작시 UI 보유 전투기 index 설정
        // Realigns atGetPlanesIdx to where the swipe landed, so the next and previous buttons
        // continue from there; getPlanes must have at least one entry.
        int nearestIdx = atGetPlanesIdx;

        // When the selected id is above the current entry, the walk goes forward to the last owned
        // id not greater than it. It stops at the first larger id, so it finds that entry only if
        // getPlanes is in ascending order. Example: with {0, 3, 7}, index 0 and selection 5, it
        // ends on index 1 (id 3).
        if(selPlane.id > DataManager.Instance.gameData.getPlanes[atGetPlanesIdx])
        {
            for (int i = atGetPlanesIdx; i < DataManager.Instance.gameData.getPlanes.Count; i++)
            {
                if(DataManager.Instance.gameData.getPlanes[i]<=selPlane.id)
                {
                    nearestIdx = i;
                }
                else
                {
                    break;
                }
            }
            atGetPlanesIdx = nearestIdx;

        }
        else if (selPlane.id < DataManager.Instance.gameData.getPlanes[atGetPlanesIdx])
        {
            // When the selected id is below, the walk goes back to the last owned id not smaller
            // than it: with {0, 3, 7}, index 2 and selection 2, it ends on index 1 (id 3).
            for (int i = atGetPlanesIdx; i >= 0; i--)
            {
                if (DataManager.Instance.gameData.getPlanes[i] >= selPlane.id)
                {
                    nearestIdx = i;
                }
                else
                {
                    break;
                }
            }
            atGetPlanesIdx = nearestIdx;
        }
        #endregion
    }
    public void OnClickNextPlane(bool isNext)
    {
        #region 전투기 텀에 따라 다음/이전 전투기 조작 delta값 추가 (보유 전투기중에서만 이동 가능)
        if (isNext)
        {
            // An unowned selection below the current entry keeps the index, so the move lands on
            // that entry; otherwise the index advances. With {0, 3, 7} and index 1: a selection of
            // 2 moves to 3, and a selection of 5 moves to 7.
            if (atGetPlanesIdx < DataManager.Instance.gameData.getPlanes.Count-1 || selPlane.id < DataManager.Instance.gameData.getPlanes[atGetPlanesIdx])
            {
                if(selPlane.id >= DataManager.Instance.gameData.getPlanes[atGetPlanesIdx])
                {
                    atGetPlanesIdx++;
                }
            }
            else
            {
                // Wraps from the last owned plane to the first, and from the first to the last
                // below; an unowned plane short of that end entry moves to it instead.
                atGetPlanesIdx = 0;
            }
        }
        else
        {
            // Mirror of the forward case: with {0, 3, 7}, index 1 and an unowned selection of 5,
            // the index stays and the move lands on 3; a selection of 3 drops to index 0.
            if(atGetPlanesIdx > 0 || selPlane.id > DataManager.Instance.gameData.getPlanes[atGetPlanesIdx])
            {
                if (selPlane.id <= DataManager.Instance.gameData.getPlanes[atGetPlanesIdx])
                {
                    atGetPlanesIdx--;
                }
            }
            else
            {
                atGetPlanesIdx = DataManager.Instance.gameData.getPlanes.Count-1;
            }

        }

        #endregion

        // Turns the owned-list position back into a plane id and then into the row x: id 7 gives
        // -14.
        int planeIndex = DataManager.Instance.gameData.getPlanes[atGetPlanesIdx];

        targetPos = new Vector3(-pSpacing * planeIndex, 0f, 0f);
        TargetDisp();
        DragUp();
        NewMessageCtrl(false, true);

        SoundManager.Instance.OnClick(2);
    }
    private void TargetPosCalcul()
    {
        // Left of the first plane the target clamps to 0, and past the last plane it clamps to
        // rPosLimit.
        if (garagePlanesTr.localPosition.x > 0f)
        {
            targetPos = Vector3.zero;
        }
        else if (garagePlanesTr.localPosition.x < rPosLimit)
        {
            targetPos = new Vector3(rPosLimit, 0f, 0f);
        }
        else
        {
            // C# % keeps the sign of x, so the remainder lies in (-2, 0]. A magnitude above 1
            // means the next slot to the left is nearer: x = -3.4 gives -1.4 and floors to -4,
            // while x = -2.6 gives -0.6 and lands on -2. The threshold 1 and Floor land on a slot
            // only while pSpacing is 2.
            bool isOverThan = (Mathf.Abs(garagePlanesTr.localPosition.x % pSpacing) > 1f);
            if (isOverThan)
            {
                targetPos = new Vector3(Mathf.Floor(garagePlanesTr.localPosition.x), 0f, 0f);
            }
            else
            {
                targetPos = new Vector3(garagePlanesTr.localPosition.x - (garagePlanesTr.localPosition.x % pSpacing), 0f, 0f);
            }
        }
        TargetDisp();
    }
    public void TargetDisp()
    {
        // Abs maps x values left of 0 to positive slots, so -6 / 2 gives 3; the int cast truncates
        // any fraction.
        targetIndex = (int)Mathf.Abs(targetPos.x / pSpacing);
        for (int i = 0; i < garPlanePoints.Count; i++)
        {
            // Every point other than the target returns under the row at its own slot, undoing an
            // earlier move to Pos_Target.
            if (i != targetIndex)
            {
                garPlanePoints[i].transform.SetParent(garagePlanesTr);
                garPlanePoints[i].transform.localPosition = new Vector3(i * pSpacing, 0f, 0f);
                continue;
            }
            // A new target ends the old selection's effects and refreshes the level icons and the
            // info panel; the same target only restarts its effects.
            if (selPlane != garPlanePoints[i])
            {
                if (selPlane != null)
                {
                    selPlane.EndSelected();
                }
                selPlane = garPlanePoints[i];
                garPlanePoints[i].transform.SetParent(tPosTr);
                garPlanePoints[i].transform.localPosition = Vector3.zero;

                garPlanePoints[i].StartSelect();
                LevelIconCtrl.Instance.TargetDateRead(garPlanePoints[i].id);
                PlaneInfoDisp(i);
            }
            else
            {
                garPlanePoints[i].transform.SetParent(tPosTr);
                garPlanePoints[i].transform.localPosition = Vector3.zero;
                garPlanePoints[i].StartSelect();
            }
        }
        prevTargetIndex = targetIndex;
    }
    public void PlaneInfoDisp(int index)
    {
        // Skipped until the point's FindPlane coroutine has found its model.
        if (garPlanePoints[index].plane != null)
        {
            planeInfo.AbilityCalculate(garPlanePoints[index]);
        }
    }
    public void GOToPlay()
    {
        GameManager.Instance.FadeCtrl(false, true, 0.3f);
        // The player object is rebuilt only when the choice differs from the saved one, but the
        // save is written either way.
        if (selPlane.id != DataManager.Instance.gameData.selPlaneId)
        {
            DataManager.Instance.gameData.selPlaneId = selPlane.id;
            GameManager.Instance.MakePC();
        }
        DataManager.Instance.Save();
        GameManager.Instance.ToMainBackBtn();
    }
    public void PlayBtnCtrl(bool isGet)
    {
        // An owned plane shows only Play; any other plane shows either Lock or Buy.
        if (isGet)
        {
            playBtn.SetActive(true);
            buyBtn.SetActive(false);
            lockBtn.SetActive(false);
        }
        else
        {
            bool isLock = false;
            playBtn.SetActive(false);

            // The lists are checked in the order daily, bonus, challenge, boss; each match calls
            // GarageMessage, so an id found in several lists is shown the message of the last one.
            for (int i = 0; i < RandomBoxManager.Instance.goodsPlanes.Count; i++)
            {
                if(selPlane.id == RandomBoxManager.Instance.goodsPlanes[i])
                {
                    isLock = true;
                    LanguageInput.Instance.garMessage = "messDaily";
                    LanguageInput.Instance.GarageMessage();
                    break;
                }
            }
            for (int i = 0; i < RandomBoxManager.Instance.payPlanes.Count; i++)
            {
                if (selPlane.id == RandomBoxManager.Instance.payPlanes[i])
                {
                    isLock = true;
                    LanguageInput.Instance.garMessage = "messBonus";
                    LanguageInput.Instance.GarageMessage();
                    break;
                }
            }
            for (int i = 0; i < RandomBoxManager.Instance.challPlanes.Count; i++)
            {
                if (selPlane.id == RandomBoxManager.Instance.challPlanes[i])
                {
                    isLock = true;
                    LanguageInput.Instance.garMessage = "messChall";
                    LanguageInput.Instance.GarageMessage();
                    break;
                }
            }
            for (int i = 0; i < RandomBoxManager.Instance.bossPlanes.Count; i++)
            {
                if (selPlane.id == RandomBoxManager.Instance.bossPlanes[i])
                {
                    isLock = true;
                    LanguageInput.Instance.garMessage = "messBossPlane";
                    LanguageInput.Instance.GarageMessage();
                    break;
                }
            }
            if (isLock)
            {
                lockBtn.SetActive(true);
                buyBtn.SetActive(false);
            }
            else
            {
                lockBtn.SetActive(false);
                buyBtn.SetActive(true);
                // Only planes that are in none of the four lists reach Buy, priced from the
                // model's iapId.
                textPrice.text = IAPManager.Instance.SetPlaneLocalPrice(selPlane.plane.iapId);
            }
        }
    }
    public void RandomPlay()
    {        
        // The chosen plane is picked only from owned planes.
        if (selPlane != null)
        {
            // Ended here because TargetDisp ends the old selection only when the target changes;
            // if the same plane is drawn, TargetDisp starts it again.
            selPlane.EndSelected();
        }

        #region 보유중인 전투기 중에서 랜덤으로 전투기 index 선정
        // Integer Range excludes the upper bound, so rndIdx is a valid index, but an empty
        // getPlanes makes the next line throw.
        int rndIdx = UnityEngine.Random.Range(0, DataManager.Instance.gameData.getPlanes.Count);
        int selPlaneIdx = DataManager.Instance.gameData.getPlanes[rndIdx];

        targetPos = new Vector3(-pSpacing * selPlaneIdx, 0f, 0f);
        #endregion

        TargetDisp();
        DragUp();
        NewMessageCtrl(false, true);

        SoundManager.Instance.OnClick(2);
    }
    /// <summary>
    /// When _isActive is false, both badges are hidden; otherwise _isNew picks the new badge or the
    /// duplicate badge, and only the duplicate path adds gems.
    /// </summary>
    public void NewMessageCtrl(bool _isActive, bool _isNew = true)
    {
        if (_isActive)
        {
            if (_isNew)
            {
                imgNew.SetActive(true);
                imgOverlap.SetActive(false);
                animNew.SetTrigger("Tri_Play");
            }
            else
            {
                imgNew.SetActive(false);
                imgOverlap.SetActive(true);
                StartCoroutine(OverLapReward());
            }
        }
        else
        {
            imgNew.SetActive(false);
            imgOverlap.SetActive(false);
        }

    }
    IEnumerator OverLapReward()
    {
        animOverlap.SetTrigger("Tri_Play");
        // The 10 gems are added one second after the duplicate animation starts, once for each
        // call.
        yield return new WaitForSeconds(1f);
        DataManager.Instance.GemCtrl(10);
    }
    public void UpgradeEff(bool isHp)
    {
        GameManager.Instance.FadeFlashBang(2);
        // Only the label differs between the two upgrades; the flash and the Tri_In animation are
        // shared.
        if (isHp == true)
        {
            texUpgrade.text = "HP UPGRADE";
        }
        else
        {
            texUpgrade.text = "POWER UPGRADE";
        }

        animUpgrade.SetTrigger("Tri_In");
    }
    public void BuyPlane()
    {
        isBuyPlanePop = true;
        animBuyPlanePop.SetTrigger("Tri_Buy");

        SoundManager.Instance.OnClick(2);
    }
    public void CloseBuyPlane()
    {
        isBuyPlanePop = false;
        animBuyPlanePop.SetTrigger("Tri_BuyClose");

        SoundManager.Instance.OnClick(1);
    }
    public void PurchasePlane(string _iapId)
    {
        playBtn.SetActive(true);
        buyBtn.SetActive(false);
        lockBtn.SetActive(false);

        NewMessageCtrl(true, true);

        // Without the pop-up, the bought plane is found by iapId and handed to the random box
        // manager. From the pop-up, currPlaneIdx keeps the value the last DragMovEnd gave it, and
        // it also keeps its value when no iapId matches.
        if (isBuyPlanePop == false)
        {
            for (int i = 0; i < DataManager.Instance.planes.pcPlanes.Length; i++)
            {
                if (_iapId == DataManager.Instance.planes.pcPlanes[i].GetComponent<PlaneBase>().iapId)
                {
                    RandomBoxManager.Instance.currPlaneIdx = i;
                    break;
                }
            }
        }
        else
        {
            CloseBuyPlane();

            GameManager.Instance.FadeFlashBang(0);
            effGet.Play();
            GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popBuyPlane1, 5, 2);
            SoundManager.Instance.FireWorks();
        }

        // Both paths end in the same RandomMachine call, which runs after the badge and pop-up
        // changes above.
        RandomBoxManager.Instance.RandomMachine(false, 4, true);
    }
}
