/*
 * When enabled with a player present, plays an entry animation, scales itself by the player's
 * field of view and returns to the pool after three seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CanvasInfo : MonoBehaviour
{
    Vector3 originScale;

    public Animator anim;

    void OnEnable()
    {
        if (GameManager.Instance.pc != null)
        {
            init();
        }
    }

    void init()
    {
        originScale = transform.localScale;

        if (anim != null)
        {
            anim.SetTrigger("Tri_In");
        }

        ScaleCtrl();

        StartCoroutine(DelCanvas());
    }

    IEnumerator DelCanvas()
    {
        yield return new WaitForSeconds(3);

        ObjectPoolManager.Instance.Free(gameObject);
        transform.localScale = originScale;
    }

    void ScaleCtrl()
    {
        // For example, currFov 10 above minCamFov gives 10/50 + 0.7 = 0.9 times the original
        // scale.
        float scaleVal = (GameManager.Instance.pc.currFov - GameManager.Instance.minCamFov) / 50 + 0.7f;

        transform.localScale = originScale * scaleVal;
    }
}
