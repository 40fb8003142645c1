using UnityEngine;
using UnityEngine.UI;


/****************************
* 언어 버튼들
* Detail : 언어 선택 버튼
* ***************************/
public class LanguageBtn : MonoBehaviour
{
    private Image btnImg;
    private Color offColor = new Color(0.67f,0.67f, 0.67f);          //선택이 아님
    /// <summary>
    /// The selected button shows this orange; the others show the grey above.
    /// </summary>
    private Color onColor = new Color(1f, 0.72f, 0);                //선택일때 => Resoucrs Color Code : E0AC38
    private Button btn;

    public LanguageCtrl lanCtrl;
    public LanguageCtrl.LanType type;
    public bool isSelected = false;

    private void OnEnable()
    {
        btnImg = transform.GetComponent<Image>();
        btn = transform.GetComponent<Button>();
    }

    public void BtnOn()
    {
        btnImg.color = onColor;
        // The selected language's button is disabled so it can't be clicked again; BtnOff
        // re-enables it.
        btn.enabled = false;
    }

    public void BtnOff()
    {
        btnImg.color = offColor;
        btn.enabled = true;
    }

    public void OnClickBtn()
    {
        lanCtrl.ChangeLanguage(type);
    }
}
