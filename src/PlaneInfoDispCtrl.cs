/*
 * Shows stats and upgrade controls for the plane picked in the garage. AbilityCalculate reads the
 * selected character's data for that plane, gives the HP and power levels to the upgrade buttons,
 * sets the level-bar sprites and the attack-type icon, and shows JicsawCtrl pieces only for planes
 * in the boss list. UpHP and UpPow raise a level, rebuild the player plane, spend coins, redraw
 * through AbilityCalculate and save. They read currPlane, so AbilityCalculate must run first.
 */
using UnityEngine;

public class PlaneInfoDispCtrl : MonoBehaviour
{
    /// <summary>
    /// Indexed directly by level, so it needs a sprite for every level from 0 to the highest
    /// stored, e.g. at least five for level 4.
    /// </summary>
    public Sprite[] abilLvBarImgs;

    //---------------------------
    [Header(" ---------------------------- ")]
    [Space]
    public UnityEngine.UI.Image imgAttType;

    //---------------------------
    [Header(" ---------------------------- ")]
    [Space]
    public UnityEngine.UI.Image imgHp;
    public UnityEngine.UI.Image imgPow;

    //---------------------------
    [Header(" ---------------------------- ")]
    [Space]
    public UpgradeBtn btnHP;
    public UpgradeBtn btnPow;

    /// <summary>
    /// Set by AbilityCalculate. Both upgrade methods look up their data through it.
    /// </summary>
    GaragePlane currPlane;
    int hp;
    int pow;

    //---------------------------
    [Header(" ---------------------------- ")]
    [Space]
    public GameObject grpJicsaw;
    public JicsawCtrl[] jicsaws;

    // Use this for initialization
    void Start()
    {
        // Collects the pieces once, then hides the group until a boss plane is shown.
        jicsaws = grpJicsaw.GetComponentsInChildren<JicsawCtrl>();
        grpJicsaw.SetActive(false);
    }

    //능력치 표시
    public void AbilityCalculate(GaragePlane garagePoint)
    {
        currPlane = garagePoint;

        DataInfo.PlaneData pdata = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].pDatas[currPlane.id];

        // Both buttons take the plane's owned flag.
        btnHP.isGet = btnPow.isGet = currPlane.isGet;
        //업그레이드
        hp = pdata.hpLv;
        btnHP.SetPrice(hp);

        pow = pdata.powLv;
        btnPow.SetPrice(pow);

        BarDisp(hp, pow);
        AttTypeDisp(currPlane.plane.attType);

        // Hidden first, so a plane that is not in the boss list never shows the previous plane's
        // pieces.
        grpJicsaw.SetActive(false);

        //합성 조각
        if (RandomBoxManager.Instance.bossPlanes.Count > 0)
        {
            // On the first match the group is shown and pieces below getPiece are filled. For
            // example, getPiece 2 with four pieces fills the first two and empties the other two.
            for (int i = 0; i < RandomBoxManager.Instance.bossPlanes.Count; i++)
            {
                if (RandomBoxManager.Instance.bossPlanes[i] == currPlane.id)
                {                    
                    grpJicsaw.SetActive(true);
                    
                    for (int k = 0; k < jicsaws.Length; k++)
                    {
                        if (k < pdata.getPiece)
                            jicsaws[k].SetImage(true);
                        else
                            jicsaws[k].SetImage(false);
                    }
                    break;
                }
            }
        }
    }

    void BarDisp(int hp, int pow)
    {
        imgHp.sprite = abilLvBarImgs[hp];
        imgPow.sprite = abilLvBarImgs[pow];
    }

    /// <summary>
    /// Type1 to Type21 map to attTypeImgs indices 0 to 20 (TypeN uses N-1). Any other type leaves
    /// the current sprite unchanged.
    /// </summary>
    void AttTypeDisp(Plane.ATTTYPE type)
    {
        if (type == Plane.ATTTYPE.Type1)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[0];

        if (type == Plane.ATTTYPE.Type2)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[1];

        if (type == Plane.ATTTYPE.Type3)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[2];

        if (type == Plane.ATTTYPE.Type4)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[3];

        if (type == Plane.ATTTYPE.Type5)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[4];

        if (type == Plane.ATTTYPE.Type6)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[5];

        if (type == Plane.ATTTYPE.Type7)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[6];

        if (type == Plane.ATTTYPE.Type8)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[7];

        if (type == Plane.ATTTYPE.Type9)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[8];

        if (type == Plane.ATTTYPE.Type10)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[9];

        if (type == Plane.ATTTYPE.Type11)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[10];

        if (type == Plane.ATTTYPE.Type12)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[11];

        if (type == Plane.ATTTYPE.Type13)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[12];

        if (type == Plane.ATTTYPE.Type14)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[13];

        if (type == Plane.ATTTYPE.Type15)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[14];

        if (type == Plane.ATTTYPE.Type16)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[15];

        if (type == Plane.ATTTYPE.Type17)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[16];

        if (type == Plane.ATTTYPE.Type18)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[17];

        if (type == Plane.ATTTYPE.Type19)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[18];

        if (type == Plane.ATTTYPE.Type20)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[19];

        if (type == Plane.ATTTYPE.Type21)
            imgAttType.sprite = DataManager.Instance.planes.attTypeImgs[20];
    }

    //업그레이드 - HP
    public void UpHP(int _price)
    {
        // The achievement fires when this increment leaves both levels at 4, e.g. HP going from 3
        // to 4 while power is already 4. The plane is rebuilt before the coins are spent, the
        // panel redraws, then the game saves.
        DataInfo.PlaneData pdata = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].pDatas[currPlane.id];
        pdata.hpLv += 1;

        if (pdata.hpLv == 4 && pdata.powLv == 4)
        {
            GPGSManager.Instance.AchievUpgrader();            
        }

        GameManager.Instance.MakePC();
        DataManager.Instance.CoinCtrl(-_price);

        AbilityCalculate(currPlane);
        DataManager.Instance.Save();
    }

    //업그레이드 - 파워
    public void UpPow(int _price)
    {
        // Mirrors UpHP for power. Both methods run the same 4-and-4 check, so whichever upgrade
        // completes the pair fires the achievement.
        DataInfo.PlaneData pdata = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].pDatas[currPlane.id];
        pdata.powLv += 1;

        if (pdata.hpLv == 4 && pdata.powLv == 4)
        {
            GPGSManager.Instance.AchievUpgrader();
        }

        GameManager.Instance.MakePC();
        DataManager.Instance.CoinCtrl(-_price);

        AbilityCalculate(currPlane);
        DataManager.Instance.Save();
    }
}
