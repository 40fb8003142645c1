/*
 * Watches the player's position relative to this stage tile every 0.1 seconds while the tile's
 * stPos is CC. XLine and ZLine turn the offset into band values of -1, 0 or 1 and, past 75 units,
 * ask BackGroundManager to change stage position; the loop ends as soon as stPos is no longer CC.
 * When a band's absolute value changes between ticks, BackGroundManager is asked for a new X or Z
 * patch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageCtrl : MonoBehaviour
{
    public enum STAGEPOS { LU, CU, RU, LC, CC, RC, LD, CD, RD, NULL}
    public STAGEPOS stPos = STAGEPOS.NULL;

    PlaneBase pc;

    int overXLine, overZLine;
    int prevXLine, prevZLine;

    bool isTitle;

    public void StartPatchSys()
    {
        StartCoroutine(PCPosSencer());
    }

    IEnumerator PCPosSencer()
    {
        bool isFirst = true;
        pc = GameManager.Instance.pc;
        Vector3 pcPos = Vector3.zero;
        while (stPos == STAGEPOS.CC)
        {
            if(pc == null)
            {
                pc = GameManager.Instance.pc;
            }
            else
            {
                pcPos = pc.transform.position - transform.position;
                XLine(pcPos.x);
                // ZLine is skipped when the call made from XLine has already moved this stage off
                // CC.
                if (stPos == STAGEPOS.CC)
                    ZLine(pcPos.z);
                if (stPos != STAGEPOS.CC)
                    yield break;
            }
            

            if (!isFirst)
            {
                // Absolute values are compared, so entering or leaving a band triggers a patch,
                // while a jump from 1 to -1 between ticks does not.
                if (Mathf.Abs(overXLine) != Mathf.Abs(prevXLine))
                {
                    BackGroundManager.Instance.MakeXPatch(overXLine, overZLine);
                }
                if (Mathf.Abs(overZLine) != Mathf.Abs(prevZLine))
                {
                    BackGroundManager.Instance.MakeZPatch(overZLine, overXLine);
                }
            }
            else
                isFirst = false;

            yield return new WaitForSeconds(0.1f);
            prevXLine = overXLine;
            prevZLine = overZLine;
        }
        
    }

    void XLine(float xPos)
    {
        // Example: an x offset of 50 gives overXLine 1 only; an offset of 80 also requests RC. The
        // Z bands use 35 instead of 45.
        if (xPos > 45)
        {
            overXLine = 1;
            if (xPos > 75)
                BackGroundManager.Instance.ChangeStPosition(STAGEPOS.RC);
        }
        else if (xPos < -45)
        {
            overXLine = -1;
            if (xPos < -75)
                BackGroundManager.Instance.ChangeStPosition(STAGEPOS.LC);
        }
        else
        {
            overXLine = 0;
        }
    }
    void ZLine(float zPos)
    {
        if (zPos > 35)
        {
            overZLine = 1;
            if (zPos > 75)
                BackGroundManager.Instance.ChangeStPosition(STAGEPOS.CU);
        }
        else if (zPos < -35)
        {
            overZLine = -1;
            if (zPos < -75)
                BackGroundManager.Instance.ChangeStPosition(STAGEPOS.CD);
        }
        else
        {
            overZLine = 0;
        }
    }
}
