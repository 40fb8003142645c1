using UnityEngine;
using UnityEngine.UI;


/****************************
* 이미지 조각 컨트롤러
* Detail : 타입별 획득 유뮤에 따른 이미지 조각 출력
* ***************************/
public class JicsawCtrl : MonoBehaviour
{
    public UnityEngine.UI.Image jicsawImg;
    public Sprite offImg;
    public Sprite onImg;

    private void OnEnable()
    {
        // The Image is fetched again on each enable, so jicsawImg points at this object's own
        // Image whatever the Inspector holds.
        jicsawImg = transform.GetComponent<UnityEngine.UI.Image>();
    }

    /// <summary>
    /// true shows the collected sprite, false the missing one.
    /// </summary>
    public void SetImage(bool isGet)
    {
        if(isGet)
        {
            jicsawImg.sprite = onImg;
        }
        else
        {
            jicsawImg.sprite = offImg;
        }
    }

}
