/*
 * Keeps a ground of five pooled stage tiles around the aircraft, each labelled by stPos with a
 * slot in a 3x3 grid around a centre tile. StartStage returns the old tiles to the pool, then
 * MakeStageGround picks one random prefab from the basic or challenge list and takes five copies
 * of it: one active centre (CC) and four parked spares (NULL). MakeXPatch, MakeZPatch and
 * MakeDiagonal activate spares 150 units to a side or corner of the centre, or park tiles again
 * when given zero. ChangeStPosition relabels the tiles when the centre moves and starts the new
 * centre's patch system. ccPatchTr is the shared reference that every placement offset is measured
 * from. While the player is in TITLE state, a coroutine moves a target marker to random spots near
 * the centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;

public class BackGroundManager : Singleton<BackGroundManager>
{
    /// <summary>
    /// Holds two prefab arrays, stages for basic play and challStages otherwise; only a prefab's
    /// transform name is used, as the pool key.
    /// </summary>
    public SC_Stages stageSource;

    /// <summary>
    /// StartStage replaces this with a new list of five tiles; a tile's stPos gives its grid slot,
    /// and NULL means parked and inactive.
    /// </summary>
    public List<StageCtrl> stagePatches;
    /// <summary>
    /// Transform of the tile labelled CC, the origin for every ±150 offset. It is kept across
    /// StartStage calls, so a new stage's centre tile is placed where the previous centre was.
    /// </summary>
    [HideInInspector] public Transform ccPatchTr;

    /// <summary>
    /// Prefab instantiated into pcTargetTr the first time a basic stage is built; later stages
    /// reuse that instance.
    /// </summary>
    public GameObject pcTarget;
    [HideInInspector] public Transform pcTargetTr;


    public enum STAGE_WEATHER { CLEAR, RAIN, SNOW, STORM }
    public enum STAGE_TIME { DAYLIGHT, NIGHT }

    public void StartStage(bool isBasic)
    {
        if(stagePatches.Count > 0)
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                // Every tile of the previous stage goes back to the pool before the list is
                // replaced.
                ObjectPoolManager.Instance.Free(stagePatches[i].gameObject);
            }
        }

        stagePatches = new List<StageCtrl>();

        MakeStageGround(isBasic);

        // MakeStageGround has already pointed ccPatchTr at the new centre tile, so this starts
        // that tile's patch system.
        ccPatchTr.GetComponent<StageCtrl>().StartPatchSys();

    }
    void MakeStageGround(bool isBasic)
    {
        // Stops a PCTargetCtrl still running from an earlier stage, so only one coroutine moves
        // the marker.
        StopAllCoroutines();

        int rndVal = 0;

        if (isBasic)
        {
            // One index is drawn for the whole stage, so all five tiles are copies of the same
            // prefab.
            rndVal = Random.Range(0, stageSource.stages.Length);

            if(pcTargetTr == null)
            {
                pcTargetTr = GameObject.Instantiate(pcTarget).transform;
            }

        }
        else
        {
            rndVal = Random.Range(0, stageSource.challStages.Length);
        }


        // i runs from 0 to 4 inclusive, so the stage has five tiles: one centre and four spares.
        for (int i = 0; i <= 4; i++)
        {
            if (isBasic)
            {
                stagePatches.Add(ObjectPoolManager.Instance.Get(stageSource.stages[rndVal].transform.name).GetComponent<StageCtrl>());
            }
            else
            {
                stagePatches.Add(ObjectPoolManager.Instance.Get(stageSource.challStages[rndVal].transform.name).GetComponent<StageCtrl>());
            }
            
            if (i == 0)
            {
                // Only the first tile is active. On a restart it takes the old centre's position,
                // and it then becomes the centre reference.
                stagePatches[i].stPos = StageCtrl.STAGEPOS.CC;
                stagePatches[i].gameObject.SetActive(true);
                if (ccPatchTr != null)
                {
                    stagePatches[i].transform.position = ccPatchTr.position;
                }
                ccPatchTr = stagePatches[i].gameObject.transform;
            }
            else
            {
                // Spares stay inactive with stPos NULL until a Make method claims them.
                stagePatches[i].stPos = StageCtrl.STAGEPOS.NULL;
                stagePatches[i].gameObject.SetActive(false);
            }

        }

        // PCTargetCtrl reads ccPatchTr, so it is started only after the centre is set.
        StartCoroutine(PCTargetCtrl());

    }

    IEnumerator PCTargetCtrl()
    {
        // The centre's x and z are read once, so the marker stays around this position even if
        // ccPatchTr later moves to another tile.
        float xPos = ccPatchTr.position.x;
        float zPos = ccPatchTr.position.z;

        // With int arguments Random.Range returns a whole number from -20 to 19. For example, a
        // centre x of 300 gives a marker x between 280 and 319.
        float rndX = Random.Range(-20, 20);
        float rndZ = Random.Range(-20, 20);

        // The player's current y is used, so the marker stays level with the aircraft.
        pcTargetTr.position = new Vector3(xPos + rndX, GameManager.Instance.pc.transform.position.y, zPos + rndZ);

        // Moves the marker every 2 seconds while the player's state is TITLE; the coroutine ends
        // once the state changes.
        while (GameManager.Instance.pc.state == Plane.PLANESTATE.TITLE)
        {
            rndX = Random.Range(-20, 20);
            rndZ = Random.Range(-20, 20);

            pcTargetTr.position = new Vector3(xPos + rndX, GameManager.Instance.pc.transform.position.y, zPos + rndZ);

            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// xVal is the sign of the x edge the aircraft nears: positive puts a spare tile at +150 x (RC),
    /// negative at -150 x (LC), and zVal, when non-zero, adds the matching corner. Zero sends every
    /// tile outside the centre column back to NULL.
    /// </summary>
    public void MakeXPatch(int xVal, int zVal)
    {
        if(xVal != 0)
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                // Claims the first parked tile in list order; if no tile is NULL, the call places
                // nothing.
                if (stagePatches[i].stPos == StageCtrl.STAGEPOS.NULL)
                {
                    stagePatches[i].gameObject.SetActive(true);

                    if (xVal > 0)
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.RC;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x + 150, ccPatchTr.position.y, ccPatchTr.position.z);

                        // For example, xVal 1 with zVal -1 puts this tile at RC, then
                        // MakeDiagonal(RC, -1) puts a second parked tile at RD, offset (+150,
                        // -150) from the centre.
                        if (zVal != 0)
                            MakeDiagonal(stagePatches[i].stPos, zVal);
                    }
                    if (xVal < 0)
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.LC;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x - 150, ccPatchTr.position.y, ccPatchTr.position.z);

                        if (zVal != 0)
                            MakeDiagonal(stagePatches[i].stPos, zVal);
                    }
                    // Stops after one tile, so each call adds at most one side tile plus its
                    // corner.
                    break;
                }
            }

        }
        else
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                // Tiles labelled CU and CD stay active, so a tile on a z side survives while the x
                // side and all corners are parked.
                if(stagePatches[i].stPos != StageCtrl.STAGEPOS.CU && 
                   stagePatches[i].stPos != StageCtrl.STAGEPOS.CC && 
                   stagePatches[i].stPos != StageCtrl.STAGEPOS.CD)
                {
                    stagePatches[i].stPos = StageCtrl.STAGEPOS.NULL;
                    stagePatches[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors MakeXPatch along z. A positive zVal puts a parked tile at +150 z as CU, a negative
    /// one at -150 z as CD, and a non-zero xVal then adds the corner on that side. A zVal of zero
    /// parks every tile outside the LC, CC, RC row.
    /// </summary>
    public void MakeZPatch(int zVal, int xVal)
    {
        if(zVal != 0)
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                if (stagePatches[i].stPos == StageCtrl.STAGEPOS.NULL)
                {
                    stagePatches[i].gameObject.SetActive(true);

                    if (zVal > 0)
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.CU;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x, ccPatchTr.position.y, ccPatchTr.position.z + 150);
                        // For example, zVal 1 with xVal -1 gives CU, then MakeDiagonal(CU, -1)
                        // takes the else branch and places LU at (-150, +150).
                        if (xVal != 0)
                            MakeDiagonal(stagePatches[i].stPos, xVal);
                    }
                    if (zVal < 0)
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.CD;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x, ccPatchTr.position.y, ccPatchTr.position.z - 150);
                        if (xVal != 0)
                            MakeDiagonal(stagePatches[i].stPos, xVal);
                    }
                    // Stops after the first parked tile, so only one side tile is added per call.
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                if (stagePatches[i].stPos != StageCtrl.STAGEPOS.LC && 
                   stagePatches[i].stPos != StageCtrl.STAGEPOS.CC && 
                   stagePatches[i].stPos != StageCtrl.STAGEPOS.RC)
                {
                    stagePatches[i].stPos = StageCtrl.STAGEPOS.NULL;
                    stagePatches[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Places one parked tile at the corner beside the side slot pos. For CU and CD, posVal picks
    /// right when positive and left otherwise; for RC and LC, it picks up when positive and down
    /// otherwise. Corner offsets are measured from ccPatchTr, not from the side tile. A pos outside
    /// these four places nothing. Both callers pass only a non-zero posVal.
    /// </summary>
    void MakeDiagonal(StageCtrl.STAGEPOS pos, int posVal)
    {

        if(pos == StageCtrl.STAGEPOS.CU)
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                if (stagePatches[i].stPos == StageCtrl.STAGEPOS.NULL)
                {
                    stagePatches[i].gameObject.SetActive(true);

                    if (posVal > 0)
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.RU;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x + 150, ccPatchTr.position.y, ccPatchTr.position.z + 150);
                    }
                    else
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.LU;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x - 150, ccPatchTr.position.y, ccPatchTr.position.z + 150);

                    }
                    // Stops after one tile, so each call fills at most one corner.
                    break;
                }
            }
        }

        if (pos == StageCtrl.STAGEPOS.CD)
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                if (stagePatches[i].stPos == StageCtrl.STAGEPOS.NULL)
                {
                    stagePatches[i].gameObject.SetActive(true);

                    if (posVal > 0)
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.RD;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x + 150, ccPatchTr.position.y, ccPatchTr.position.z - 150);
                    }
                    else
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.LD;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x - 150, ccPatchTr.position.y, ccPatchTr.position.z - 150);

                    }
                    break;
                }
            }
        }

        if (pos == StageCtrl.STAGEPOS.RC)
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                if (stagePatches[i].stPos == StageCtrl.STAGEPOS.NULL)
                {
                    stagePatches[i].gameObject.SetActive(true);

                    if (posVal > 0)
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.RU;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x + 150, ccPatchTr.position.y, ccPatchTr.position.z + 150);
                    }
                    else
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.RD;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x + 150, ccPatchTr.position.y, ccPatchTr.position.z - 150);

                    }
                    break;
                }
            }
        }

        if (pos == StageCtrl.STAGEPOS.LC)
        {
            for (int i = 0; i < stagePatches.Count; i++)
            {
                if (stagePatches[i].stPos == StageCtrl.STAGEPOS.NULL)
                {
                    stagePatches[i].gameObject.SetActive(true);

                    if (posVal > 0)
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.LU;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x - 150, ccPatchTr.position.y, ccPatchTr.position.z + 150);
                    }
                    else
                    {
                        stagePatches[i].stPos = StageCtrl.STAGEPOS.LD;
                        stagePatches[i].transform.position = new Vector3(ccPatchTr.position.x - 150, ccPatchTr.position.y, ccPatchTr.position.z - 150);

                    }
                    break;
                }
            }
        }

    }


    /// <summary>
    /// Shifts the grid labels when the centre moves to the neighbour ccPos. It first finds which
    /// tile holds each label, then renames the line left behind and the line ahead. It changes no
    /// tile positions, only labels and the centre reference. Labels on the far trailing line are
    /// not reassigned, and a ccPos that is not RC, LC, CU or CD changes nothing.
    /// </summary>
    public void ChangeStPosition(StageCtrl.STAGEPOS ccPos)
    {
        StageCtrl lu = null,
                  lc = null,
                  ld = null,
                  cu = null,
                  homC = null,
                  cd = null,
                  ru = null,
                  rc = null,
                  rd = null;

        // If two tiles share a label, the one later in the list is the one kept in the local
        // variable.
        for (int i = 0; i < stagePatches.Count; i ++)
        {
            if(stagePatches[i].stPos == StageCtrl.STAGEPOS.LU)
            {
                lu = stagePatches[i];
            }
            if (stagePatches[i].stPos == StageCtrl.STAGEPOS.LC)
            {
                lc = stagePatches[i];
            }
            if (stagePatches[i].stPos == StageCtrl.STAGEPOS.LD)
            {
                ld = stagePatches[i];
            }
            if (stagePatches[i].stPos == StageCtrl.STAGEPOS.CU)
            {
                cu = stagePatches[i];
            }
            if (stagePatches[i].stPos == StageCtrl.STAGEPOS.CC)
            {
                homC = stagePatches[i];
            }
            if (stagePatches[i].stPos == StageCtrl.STAGEPOS.CD)
            {
                cd = stagePatches[i];
            }
            if (stagePatches[i].stPos == StageCtrl.STAGEPOS.RU)
            {
                ru = stagePatches[i];
            }
            if (stagePatches[i].stPos == StageCtrl.STAGEPOS.RC)
            {
                rc = stagePatches[i];
            }
            if (stagePatches[i].stPos == StageCtrl.STAGEPOS.RD)
            {
                rd = stagePatches[i];
            }
        }

        // For example, moving right turns the old CU, CC and CD into LU, LC and LD, and RU, RC and
        // RD into the new centre column. The tile that was RC becomes ccPatchTr, so later ±150
        // offsets are measured from it.
        if(ccPos == StageCtrl.STAGEPOS.RC)
        {
            if(cu != null)
                cu.stPos = StageCtrl.STAGEPOS.LU;
            if(homC != null)
                homC.stPos = StageCtrl.STAGEPOS.LC;
            if(cd != null)
                cd.stPos = StageCtrl.STAGEPOS.LD;

            if(ru != null)
                ru.stPos = StageCtrl.STAGEPOS.CU;
            if(rc != null)
                rc.stPos = StageCtrl.STAGEPOS.CC;
            if(rd != null)
                rd.stPos = StageCtrl.STAGEPOS.CD;

            // rc is dereferenced without a null check, so this branch requires a tile labelled RC.
            ccPatchTr = rc.gameObject.transform;
            rc.StartPatchSys();
        }
        // Moving left mirrors the right case: the centre column becomes the right column and the
        // left column becomes the centre.
        if (ccPos == StageCtrl.STAGEPOS.LC)
        {
            if (cu != null)
                cu.stPos = StageCtrl.STAGEPOS.RU;
            if (homC != null)
                homC.stPos = StageCtrl.STAGEPOS.RC;
            if (cd != null)
                cd.stPos = StageCtrl.STAGEPOS.RD;

            if (lu != null)
                lu.stPos = StageCtrl.STAGEPOS.CU;
            if (lc != null)
                lc.stPos = StageCtrl.STAGEPOS.CC;
            if (ld != null)
                ld.stPos = StageCtrl.STAGEPOS.CD;

            ccPatchTr = lc.gameObject.transform;
            lc.StartPatchSys();
        }

        // Moving up: the top row becomes the centre row and the old centre row becomes the bottom
        // row.
        if (ccPos == StageCtrl.STAGEPOS.CU)
        {
            if (lu != null)
                lu.stPos = StageCtrl.STAGEPOS.LC;
            if (cu != null)
                cu.stPos = StageCtrl.STAGEPOS.CC;
            if (ru != null)
                ru.stPos = StageCtrl.STAGEPOS.RC;

            if (lc != null)
                lc.stPos = StageCtrl.STAGEPOS.LD;
            if (homC != null)
                homC.stPos = StageCtrl.STAGEPOS.CD;
            if (rc != null)
                rc.stPos = StageCtrl.STAGEPOS.RD;

            // Requires a tile labelled CU, which becomes the new centre reference.
            ccPatchTr = cu.gameObject.transform;
            cu.StartPatchSys();
        }

        // Moving down: the centre row becomes the top row and the bottom row becomes the centre
        // row.
        if (ccPos == StageCtrl.STAGEPOS.CD)
        {
            if (lc != null)
                lc.stPos = StageCtrl.STAGEPOS.LU;
            if (homC != null)
                homC.stPos = StageCtrl.STAGEPOS.CU;
            if (rc != null)
                rc.stPos = StageCtrl.STAGEPOS.RU;

            if (ld != null)
                ld.stPos = StageCtrl.STAGEPOS.LC;
            if (cd != null)
                cd.stPos = StageCtrl.STAGEPOS.CC;
            if (rd != null)
                rd.stPos = StageCtrl.STAGEPOS.RC;

            // Requires a tile labelled CD, which becomes the new centre reference.
            ccPatchTr = cd.gameObject.transform;
            cd.StartPatchSys();
        }
    }
}
