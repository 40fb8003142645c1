/*
 * Drives one display point in the garage. It finds the plane model on its Table child, applies the
 * owned or unowned texture, and animates selection. StartSelect and EndSelected each stop every
 * coroutine on the point before starting their own, so the blend, spin and delayed propeller of
 * one selection never overlap the next. Selection scales the table up fivefold and moves it to (0,
 * 2.5, -4). Owned planes also spin, and the point asks GarageManager to show Play or Buy/Lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GaragePlane : MonoBehaviour
{
    public int id;
    public bool isGet;
    public Transform tableTr;
    public PlaneBase plane;
    public GameObject shadow;

    /// <summary>
    /// Uniform table scale while selected; deselection returns it to 1.
    /// </summary>
    private float targetScale = 5f;
    private Vector3 targetPos = new Vector3(0f, 2.5f, -4f);

    private bool isFirst = false;
    private GameObject shadowObj;
    private void OnEnable()
    {
        tableTr = transform.Find("Table").GetComponent<Transform>();
        StartCoroutine(FindPlane());
        // The shadow is made on the first enable only.
        if (shadowObj == null)
        {
            shadowObj = Instantiate(shadow, transform);
        }
    }
    IEnumerator FindPlane()
    {
        // Polls once per frame until a PlaneBase appears under the table, because the model can be
        // attached after this point is enabled.
        while (plane == null)
        {
            plane = tableTr.GetComponentInChildren<PlaneBase>();
            yield return null;
        }
        ReloadPlane();
    }
    public void ReloadPlane()
    {
        // Needs plane to be set; FindPlane calls it only after finding one, and GarageManager only
        // after a null check.
        plane.TextureCtrl(isGet);
    }
    public void StartSelect()
    {
        // This also stops a running FindPlane, which is why it is restarted just below when no
        // model has been found yet.
        StopAllCoroutines();
        if(plane == null)
        {
            StartCoroutine(FindPlane());
        }
        StartCoroutine(SelectBlend(true));
        if (isGet)
        {
            StartCoroutine(TurnTable());
            if (plane != null)
            {

                plane.PropellerOn(true);
                // Only the first selection of an owned plane gets the extra propeller call two
                // seconds later.
                if (isFirst == false)
                {
                    isFirst = true;
                    StartCoroutine(PropOnDelay());
                }
            }
            GarageManager.Instance.PlayBtnCtrl(true);
        }
        else
        {
            GarageManager.Instance.PlayBtnCtrl(false);
        }
    }
    IEnumerator PropOnDelay()
    {
        yield return new WaitForSeconds(2f);
        plane.PropellerOn(true);
    }
    public void EndSelected()
    {
        StopAllCoroutines();
        StartCoroutine(SelectBlend(false));
        if(plane != null)
        {
            plane.PropellerOn(false);
        }
    }
    IEnumerator SelectBlend(bool isSel)
    {
        // The blend runs for half a second and then snaps to the end values; at 60 fps each frame
        // closes about a third of the remaining gap.
        float overTime = Time.time + 0.5f;
        Vector3 _scale;
        Vector3 _pos;
        if (isSel)
        {
            _scale = Vector3.one * targetScale;
            _pos = targetPos;
        }
        else
        {
            _scale = Vector3.one;
            _pos = Vector3.zero;
        }

        while (Time.time < overTime)
        {
            tableTr.localScale = Vector3.Lerp(tableTr.localScale, _scale, Time.deltaTime * 20f);
            tableTr.localPosition = Vector3.Lerp(tableTr.localPosition, _pos, Time.deltaTime * 20f);
            yield return null;
        }
        tableTr.localScale = _scale;
        tableTr.localPosition = _pos;
    }
    IEnumerator TurnTable()
    {
        // Spins at 60 degrees a second until the room state leaves GARAGE or this point's
        // coroutines are stopped.
        while (GameManager.Instance.roomState == GameManager.ROOMSTATE.GARAGE)
        {
            tableTr.Rotate(Vector3.up, Time.deltaTime * 60f);
            yield return null;
        }
    }
}
