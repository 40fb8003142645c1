/*
 * Looks up the child Image_Front and Image_Back images on each enable so other code can set them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseItem : MonoBehaviour {

    public Image frontImg;
    public Image backImg;

    void OnEnable()
    {
        this.frontImg   = transform.Find("Image_Front").GetComponent<Image>();
        this.backImg    = transform.Find("Image_Back").GetComponent<Image>();
    }
}
