/*
 * Caches its own transform and the main camera's transform on start.
 */
using UnityEngine;

public class BillboardCanvas : MonoBehaviour
{
    Transform tr;
    Transform mainCameraTr;

    void Start()
    {
        tr = GetComponent<Transform>();
        mainCameraTr = Camera.main.transform;
    }
}
