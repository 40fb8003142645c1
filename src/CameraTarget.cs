/*
 * Holds a title-camera flag, player transform and z-offset state for the camera.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour
{
    public bool isTitleCam;
    public Transform pcTr;

    Transform tr;

    [HideInInspector]public float zOffset = 0.0f;

    [HideInInspector] public bool offsetSignIn = false;

    Vector3 movPos;

}
