/*
 * Shows a kill count as two rows of icons. The hundreds digit lights that many icons in GRP_Big
 * and the remainder lights that many in GRP_Small. The icons are looked up by name each time the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIconCtrl : Singleton<LevelIconCtrl>
{
    public Transform grpBig;
    public Transform grpSmall;
    public Image[] BigIcons;
    public Image[] SmallIcons;

    void OnEnable()
    {
        // Find returns null if a child is missing, so both groups must exist. These lookups repeat
        // on every enable, and all icons start hidden.
        grpBig = transform.Find("GRP_Big").GetComponent<Transform>();
        grpSmall = transform.Find("GRP_Small").GetComponent<Transform>();
        BigIcons = grpBig.GetComponentsInChildren<Image>();
        SmallIcons = grpSmall.GetComponentsInChildren<Image>();
        IconActive(0, 0);
    }

    /// <summary>
    /// Reads killCnt of entry id for the character at selChar. For example, 235 lights 2 big and 35
    /// small icons, with each count capped by its array's length. An out-of-range id throws.
    /// </summary>
    public void TargetDateRead(int id)
    {
        int killCount = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].pDatas[id].killCnt;
        int bVal = killCount / 100;
        int sVal = killCount % 100;
        IconActive(bVal, sVal);
    }

    void IconActive(int bVal, int sVal)
    {
        for (int i = 0; i < BigIcons.Length; i++)
        {
            if (i < bVal)
                BigIcons[i].enabled = true;
            else
                BigIcons[i].enabled = false;
        }

        for (int i = 0; i < SmallIcons.Length; i++)
        {
            if (i < sVal)
                SmallIcons[i].enabled = true;
            else
                SmallIcons[i].enabled = false;
        }
    }
}
