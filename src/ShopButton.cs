/*
 * Shop entry that hides its close image on every enable and copies its price string into the label
 * on SetPrice.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
    public string price;
    public Text textPrice;
    public GameObject closeImg;
    public Button btn;
    private void OnEnable()
    {
        if(closeImg != null)
        {
            closeImg.SetActive(false);
        }
    }
    public void SetPrice()
    {
        textPrice.text = price;
    }
}
