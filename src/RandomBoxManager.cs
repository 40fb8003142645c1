/*
 * Runs the plane draw machine. After each enable it finds the positions in DataManager's full
 * plane array of the goods, pay, challenge and boss groups, then removes those positions from the
 * saved remainPlanes pool. The coin and gem buttons charge the selected character and call
 * RandomMachine, which picks a plane index for the given type. For a new plane it inserts the
 * index into the sorted getPlanes list, removes it from remainPlanes, flags GarageManager,
 * recomputes the character's planeCutOff and saves. The group lists must exist before any draw,
 * because RandomMachine reads them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomBoxManager : Singleton<RandomBoxManager>
{
    public Text textCoinVal, textGemVal;
    public Animator animMessage;
    public Animator animMachine;
    public Animator animCoinVal, animGemVal;
    public Animator animBtnBar;
    public Text coinPrice, gemPrice;

    /// <summary>
    /// Components of pcPlanes in array order; a plane's position here is the number stored in
    /// getPlanes, remainPlanes, selPlaneId and the four group lists below.
    /// </summary>
    List<PlaneBase> totalPlanes;
    /// <summary>
    /// Positions in totalPlanes of each special group. The coin draw filters them out and SysDelay
    /// strips them from remainPlanes; RandomMachine types 1, 2, 3 and 5 pick from them.
    /// </summary>
    public List<int> goodsPlanes;
    public List<int> payPlanes;
    public List<int> challPlanes;
    public List<int> bossPlanes;

    public GameObject backBtn;

    /// <summary>
    /// Position in payPlanes read by RandomMachine type 2; it must be set before such a call.
    /// </summary>
    [HideInInspector]
    public int payPlaneIdx;

    /// <summary>
    /// currPlaneIdx is the plane index granted as is by type 4; bossIdx is a position in bossPlanes
    /// read by type 5.
    /// </summary>
    public int currPlaneIdx;
    public int bossIdx;

    private int planeCutOff;

    private void OnEnable()
    {
        // Runs on every enable, so the group lists are rebuilt and the pool is trimmed again each
        // time the object is re-enabled.
        StartCoroutine(SysDelay());
    }

    /// <summary>
    /// Builds the plane lists one frame after enabling, once every object is awake, so a draw soon
    /// after the scene starts finds them; remainPlanes is trimmed five seconds later, presumably so
    /// DataManager has loaded the save data.
    /// </summary>
    IEnumerator SysDelay()
    {
        yield return null;

        // New lists on each run, so a second enable does not append the same indices twice.
        totalPlanes = new List<PlaneBase>();

        goodsPlanes = new List<int>();
        payPlanes = new List<int>();
        challPlanes = new List<int>();
        bossPlanes = new List<int>();

        for (int i = 0; i < DataManager.Instance.planes.pcPlanes.Length; i++)
        {
            totalPlanes.Add(DataManager.Instance.planes.pcPlanes[i].
                                GetComponent<PlaneBase>());
        }

        // Each group entry is compared against every plane component and the matching position j
        // is recorded. For example, if the data's goodsPlanes holds the component of pcPlanes[7],
        // goodsPlanes gets 7.
        for (int i = 0; i < DataManager.Instance.planes.goodsPlanes.Length; i++)
        {
            for (int j = 0; j < totalPlanes.Count; j++)
            {
                if (DataManager.Instance.planes.goodsPlanes[i] == totalPlanes[j])
                {
                    goodsPlanes.Add(j);
                }
            }
        }
        for (int i = 0; i < DataManager.Instance.planes.payPlanes.Length; i++)
        {
            for (int j = 0; j < totalPlanes.Count; j++)
            {
                if (DataManager.Instance.planes.payPlanes[i] == totalPlanes[j])
                {
                    payPlanes.Add(j);
                }
            }
        }
        for (int i = 0; i < DataManager.Instance.planes.challPlanes.Length; i++)
        {
            for (int j = 0; j < totalPlanes.Count; j++)
            {
                if (DataManager.Instance.planes.challPlanes[i] == totalPlanes[j])
                {
                    challPlanes.Add(j);
                }
            }
        }
        for (int i = 0; i < DataManager.Instance.planes.bossPlanes.Length; i++)
        {
            for (int j = 0; j < totalPlanes.Count; j++)
            {
                if (DataManager.Instance.planes.bossPlanes[i] == totalPlanes[j])
                {
                    bossPlanes.Add(j);
                }
            }
        }
        yield return new WaitForSeconds(5);
        // 처음 시작 시 remainPlane에  goodsPlanes, payPlanes, challPlanes, bossPlanes에 추가된 비행기 것들 삭제 해줌
        for (int i = 0; i < goodsPlanes.Count; i++)
        {
            for (int j = 0; j < DataManager.Instance.gameData.remainPlanes.Count; j++)
            {
                if (DataManager.Instance.gameData.remainPlanes[j] == goodsPlanes[i])
                {
                    DataManager.Instance.gameData.remainPlanes.RemoveAt(j);
                }
            }
        }
        for (int i = 0; i < payPlanes.Count; i++)
        {
            for (int j = 0; j < DataManager.Instance.gameData.remainPlanes.Count; j++)
            {
                if (DataManager.Instance.gameData.remainPlanes[j] == payPlanes[i])
                {
                    DataManager.Instance.gameData.remainPlanes.RemoveAt(j);
                }
            }
        }
        for (int i = 0; i < challPlanes.Count; i++)
        {
            for (int j = 0; j < DataManager.Instance.gameData.remainPlanes.Count; j++)
            {
                if (DataManager.Instance.gameData.remainPlanes[j] == challPlanes[i])
                {
                    DataManager.Instance.gameData.remainPlanes.RemoveAt(j);
                }
            }
        }
        for (int i = 0; i < bossPlanes.Count; i++)
        {
            for (int j = 0; j < DataManager.Instance.gameData.remainPlanes.Count; j++)
            {
                if (DataManager.Instance.gameData.remainPlanes[j] == bossPlanes[i])
                {
                    DataManager.Instance.gameData.remainPlanes.RemoveAt(j);
                }
            }
        }
    }

    /// <summary>
    /// Shows both prices from the GameManager constants each time the room opens, and plays the
    /// sold-out bar instead of the buy bar when remainPlanes is empty.
    /// </summary>
    public void InRandomBoxRoom()
    {
        coinPrice.text = GameManager.PLANE_COIN_PRICE.ToString();
        gemPrice.text = GameManager.PLANE_GEM_PRICE.ToString();

        backBtn.SetActive(true);

        if (DataManager.Instance.gameData.remainPlanes.Count == 0)
        {
            animBtnBar.SetTrigger("Tri_SoldOut");
        }
        else
        {
            animBtnBar.SetTrigger("Tri_In");
        }
    }

    /// <summary>
    /// Coin purchase. If the selected character has fewer than PLANE_COIN_PRICE coins, the
    /// localized lack message plays and isLackCoin is set to true. Otherwise the price is deducted
    /// before the draw, the machine animation starts and the back button is hidden for the draw.
    /// The button bar slides out in both cases.
    /// </summary>
    public void OnClickBuy()
    {
        if (DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getCoins < GameManager.PLANE_COIN_PRICE)
        {
            LanguageInput.Instance.rndBoxMessage = "coinLack";
            LanguageInput.Instance.RandomBoxMessage();
            // 메세지
            animMessage.SetTrigger("Tri_In");
            GameManager.Instance.isLackCoin = true;
        }
        else
        {
            DataManager.Instance.CoinCtrl(-GameManager.PLANE_COIN_PRICE);
            animMachine.SetTrigger("Tri_Start");
            animCoinVal.SetTrigger("Tri_Get");
            RandomMachine(true);
            backBtn.SetActive(false);
        }
        animBtnBar.SetTrigger("Tri_Out");
        SoundManager.Instance.OnClick(1);
    }

    /// <summary>
    /// Gem purchase mirrors OnClickBuy but calls RandomMachine(false), which picks from
    /// remainPlanes. isLackCoin is set to false so the shared message path knows gems, not coins,
    /// were short.
    /// </summary>
    public void OnClickNoOverLap()
    {
        if (DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getGems < GameManager.PLANE_GEM_PRICE)
        {
            LanguageInput.Instance.rndBoxMessage = "gemLack";
            LanguageInput.Instance.RandomBoxMessage();
            // 메세지
            animMessage.SetTrigger("Tri_In");
            GameManager.Instance.isLackCoin = false;
        }
        else
        {
            DataManager.Instance.GemCtrl(-GameManager.PLANE_GEM_PRICE);
            animMachine.SetTrigger("Tri_Start");
            animGemVal.SetTrigger("Tri_Get");
            RandomMachine(false);
            backBtn.SetActive(false);
        }
        animBtnBar.SetTrigger("Tri_Out");
        SoundManager.Instance.OnClick(1);
    }

    public void OutRoom()
    {
        animMessage.SetTrigger("Tri_Out");
        animBtnBar.SetTrigger("Tri_Out");
    }


    //랜덤머신 타입이 0이면 gacha. 1부터는 00시에 너겟. remain이 랜덤돌려주기.
    public void RandomMachine(bool _isRnd, int _type = 0, bool isMakePc = true)
    {
        // Picks rndIdx by _type. Type 0 draws at random: from the level-capped coin pool when
        // _isRnd is true, otherwise from remainPlanes. Types 1 and 3 step through the goods and
        // challenge groups with per-character counters. Types 2 and 5 index the pay and boss
        // groups, and type 4 grants currPlaneIdx. Any other type leaves rndIdx at 1. isNew starts
        // true and only a coin draw that hits an owned plane clears it.
        bool isNew = true;
        int rndIdx = 1;
        List<int> tempTotal = new List<int>();
        if (_type == 0)
        {
            if (_isRnd)
            {
                // Coin pool: every plane whose planeLv is within the character's planeCutOff,
                // minus the four groups. For example, with planeCutOff 1 only planes of level 1 or
                // lower qualify.
                for (int i = 0; i < totalPlanes.Count; i++)
                {
                    if (totalPlanes[i].planeLv <= DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planeCutOff)
                    {
                        tempTotal.Add(i);
                    }
                }
                for (int i = 0; i < goodsPlanes.Count; i++)
                {
                    for (int j = 0; j < tempTotal.Count; j++)
                    {
                        if (tempTotal[j] == goodsPlanes[i])
                        {
                            tempTotal.RemoveAt(j);
                        }
                    }
                }
                for (int i = 0; i < payPlanes.Count; i++)
                {
                    for (int j = 0; j < tempTotal.Count; j++)
                    {
                        if (tempTotal[j] == payPlanes[i])
                        {
                            tempTotal.RemoveAt(j);
                        }
                    }
                }
                for (int i = 0; i < challPlanes.Count; i++)
                {
                    for (int j = 0; j < tempTotal.Count; j++)
                    {
                        if (tempTotal[j] == challPlanes[i])
                        {
                            tempTotal.RemoveAt(j);
                        }
                    }
                }
                for (int i = 0; i < bossPlanes.Count; i++)
                {
                    for (int j = 0; j < tempTotal.Count; j++)
                    {
                        if (tempTotal[j] == bossPlanes[i])
                        {
                            tempTotal.RemoveAt(j);
                        }
                    }
                }

                // Range with int bounds excludes the upper value, so every entry can be drawn.
                rndIdx = tempTotal[UnityEngine.Random.Range(0, tempTotal.Count)];

                // A coin draw may repeat an owned plane. Finding it in getPlanes marks a
                // duplicate, which skips the insert, the pool removal and the new-plane work
                // below.
                for (int i = 0; i < DataManager.Instance.gameData.getPlanes.Count; i++)
                {
                    if (DataManager.Instance.gameData.getPlanes[i] == rndIdx)
                    {
                        isNew = false;
                        break;
                    }
                }
            }
            else
            {
                // Gem path: a uniform pick from remainPlanes; isNew stays true here.
                int rndNum = UnityEngine.Random.Range(0, DataManager.Instance.gameData.remainPlanes.Count);
                rndIdx = DataManager.Instance.gameData.remainPlanes[rndNum];
            }
        }
        else if (_type == 1)
        {
            // dailyPlane counts the goods planes already given to the selected character. Each
            // type 1 call hands out the next one in list order and advances the counter, which
            // Save then persists.
            rndIdx = goodsPlanes[DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].dailyPlane];
            DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].dailyPlane++;
        }
        else if (_type == 2)
        {
            rndIdx = payPlanes[payPlaneIdx];
        }
        else if (_type == 3)
        {
            // Same stepping as type 1, using the character's challPlane counter over challPlanes.
            rndIdx = challPlanes[DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].challPlane];
            DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].challPlane++;
        }
        else if (_type == 4)
        {
            rndIdx = currPlaneIdx;
            isNew = true;
        }
        else if (_type == 5)
        {
            rndIdx = bossPlanes[bossIdx];
            isNew = true;
        }

        if (isNew)
        {
            // Keeps getPlanes in ascending order. The copy takes entries up to rndIdx, puts rndIdx
            // before the first larger entry, then copies the rest; if no entry is larger, rndIdx
            // is appended after the last one. For example, [2, 5, 9] with 6 becomes [2, 5, 6, 9],
            // and with 12 it becomes [2, 5, 9, 12].
            List<int> orderTemp = new List<int>();
            bool isInserted = false;
            for (int i = 0; i < DataManager.Instance.gameData.getPlanes.Count; i++)
            {
                // 소팅 되어있음.

                if (!isInserted)
                {
                    if (DataManager.Instance.gameData.getPlanes[i] > rndIdx)
                    {
                        orderTemp.Add(rndIdx);
                        orderTemp.Add(DataManager.Instance.gameData.getPlanes[i]);
                        isInserted = true;
                    }
                    else
                    {
                        orderTemp.Add(DataManager.Instance.gameData.getPlanes[i]);
                        if (i == DataManager.Instance.gameData.getPlanes.Count - 1)
                        {
                            orderTemp.Add(rndIdx);
                        }
                    }
                }
                else
                {
                    orderTemp.Add(DataManager.Instance.gameData.getPlanes[i]);
                }
            }
            DataManager.Instance.gameData.getPlanes = new List<int>();
            DataManager.Instance.gameData.getPlanes = orderTemp;

            // A granted plane leaves the gem pool. Its garage point goes to GetPlaneCheck, and
            // isNew tells GarageManager whether this draw was new or a repeat.
            DataManager.Instance.gameData.remainPlanes.Remove(rndIdx);

            GarageManager.Instance.GetPlaneCheck(GarageManager.Instance.garPlanePoints[rndIdx]);
            GarageManager.Instance.isNew = true;
        }
        else
        {
            GarageManager.Instance.isNew = false;
        }

        // _type = 0 => 고챠 타입 = 1 => goodsPlanes를 순서대로 뱉어내기.  
        // remainPlaens에서 없앰 getplanes에 넣어줌.

        GarageManager.Instance.getPlaneIdx = DataManager.Instance.gameData.selPlaneId = rndIdx;
        // 아이디가 아니라 인덱스

        if (isMakePc) { GameManager.Instance.MakePC(); }
        // Recomputes the level cap from the new owned count, so the next coin draw may admit
        // higher-level planes.
        CutOffCheck();
        // The collector achievement count is reported only while 40 or fewer planes are owned.
        if(DataManager.Instance.gameData.getPlanes.Count <= 40)
        {
            GPGSManager.Instance.AchievCollector(DataManager.Instance.gameData.getPlanes.Count);
        }
        DataManager.Instance.Save();
    }

    /// <summary>
    /// Maps the owned count to the selected character's planeCutOff: 4 to 9 gives 1, 10 to 14 gives
    /// 2, 15 to 19 gives 3, and 20 or more gives 4. Below 4 the stored value is left as it is. For
    /// example, the draw that brings getPlanes to 10 raises the cap from 1 to 2.
    /// </summary>
    private void CutOffCheck()
    {
        int planeCount = DataManager.Instance.gameData.getPlanes.Count;

        if (planeCount >= 4 && planeCount < 10) { DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planeCutOff = 1; }
        else if (planeCount >= 10 && planeCount < 15) { DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planeCutOff = 2; }
        else if (planeCount >= 15 && planeCount < 20) { DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planeCutOff = 3; }
        else if (planeCount >= 20) { DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planeCutOff = 4; }
    }
}
