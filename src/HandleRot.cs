/*
 * Every frame, turns a UI arrow to follow the player plane's heading, converting its yaw into a
 * negated z rotation on pcDirUITr.
 */
using System.Collections;
using UnityEngine;

public class HandleRot : MonoBehaviour
{
    private RectTransform recTr;
    public RectTransform pcDirUITr;
    private Joystick joySt;

    private void OnEnable()
    {
        recTr = transform.GetComponent<RectTransform>();
        joySt = transform.GetComponentInParent<Joystick>();
        StartCoroutine(RotCtrl());
    }
    IEnumerator RotCtrl()
    {
        while (true)
        {
            if (GameManager.Instance.pc != null)
            {
                // Negated because Unity's y rotation turns clockwise seen from above, while a UI z
                // rotation turns counter-clockwise.
                pcDirUITr.eulerAngles = Vector3.forward * -GameManager.Instance.pc.transform.rotation.eulerAngles.y;
            }
            yield return null;
        }
    }
}
