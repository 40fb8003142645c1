/*
 * Runs a four-page tutorial panel. PageOn opens it at page 1, ButtonClick moves pageNo back or
 * forward, and PageDisp redraws the image, three text lines, arrow buttons and page dots. The
 * Animator fetched in OnEnable drives the open, close and close-button triggers, so the object
 * must be enabled before PageOn or PageClose is called. On a first run the close button appears
 * only when page 4 is reached, and closing then starts the in-game guide, fills its texts and
 * saves that the first run is over.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialCtrl : Singleton<TutorialCtrl>
{
    /// <summary>
    /// Page content is set in the Inspector. Because this is a class, its script lines are
    /// overwritten in place with localized text each time the page is shown.
    /// </summary>
    [System.Serializable]public class TutoPage
    {
        public Sprite tutoImg;
        public string scriptLine1;
        public string scriptLine2;
        public string scriptLine3;
    }

    public TutoPage page1;
    public TutoPage page2;
    public TutoPage page3;
    public TutoPage page4;
    
    public Image tutoPage;
    public Text script1;
    public Text script2;
    public Text script3;

    private int pageNo;
    public GameObject prevBtn;
    public GameObject nextBtn;
    public Sprite pointOn;
    public Sprite pointOff;
    public Image pagePoint1;
    public Image pagePoint2;
    public Image pagePoint3;
    public Image pagePoint4;
    private Animator anim;
    public GameObject closeBtn;
    /// <summary>
    /// True only during a first run, until page 4 has fired the close-button trigger, so that
    /// trigger fires once.
    /// </summary>
    bool isCloseBtnOn;
    [HideInInspector]public bool isFirst;

    public Text texGuide1L1, texGuide1L2, texGuide2L1, texGuide2L2, texGuide3L1, texGuide3L2, texGuide4L1, texGuide4L2, texGuide5L1, texGuide5L2;

    void OnEnable()
    {
        pageNo = 1;
        anim = transform.GetComponent<Animator>();
    }

    /// <summary>
    /// Passing true holds the close button back until page 4 and marks the run as first, so
    /// PageClose will start the guide. Passing false shows the close button at once.
    /// </summary>
    public void PageOn(bool _isFirst)
    {
        pageNo = 1;
        anim.SetTrigger("Tri_In");
        if(_isFirst)
        {
            isCloseBtnOn = isFirst = _isFirst;
        }
        else
        {
            anim.SetTrigger("Tri_CloseOn");
            isFirst = false;
        }

        PageDisp();
    }

    public void PageClose()
    {
        anim.SetTrigger("Tri_Out");
        anim.SetTrigger("Tri_CloseOff");
        UIManager.Instance.isTutoOn = false;

        if (isFirst)
        {
            UIManager.Instance.speech1.SetActive(true);
            UIManager.Instance.guideBlack.SetActive(true);

            texGuide1L1.text = LanguageInput.Instance.guide1L1;
            texGuide1L2.text = LanguageInput.Instance.guide1L2;
            texGuide2L1.text = LanguageInput.Instance.guide2L1;
            texGuide2L2.text = LanguageInput.Instance.guide2L2;
            texGuide3L1.text = LanguageInput.Instance.guide3L1;
            texGuide3L2.text = LanguageInput.Instance.guide3L2;
            texGuide4L1.text = LanguageInput.Instance.guide4L1;
            texGuide4L2.text = LanguageInput.Instance.guide4L2;
            texGuide5L1.text = LanguageInput.Instance.guide5L1;
            texGuide5L2.text = LanguageInput.Instance.guide5L2;

            // Moves guideBlack into the option button's sibling slot, then moves the log book into
            // guideBlack's new slot. The second call reads the index the first call just set, so
            // swapping these two lines changes the draw order.
            UIManager.Instance.guideBlack.transform.SetSiblingIndex(UIManager.Instance.btnOptionTr.GetSiblingIndex());
            UIManager.Instance.logBookTr.SetSiblingIndex(UIManager.Instance.guideBlack.transform.GetSiblingIndex());
            UIManager.Instance.animSpeech1.SetTrigger("Tri_In");

            // 로그북 On
            GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popFirstLog, 20, 2);

            // 배너 불러오기
            if (!DataManager.Instance.gameData.noAD)
            { ADMobCtrl.Instance.BannerDisplay(true); }

            // 초기설정 마무리
            DataManager.Instance.gameData.isFirst = false;
            // Writes the cleared first-run flag to storage along with the rest of gameData.
            DataManager.Instance.Save();
        }

        SoundManager.Instance.OnClick(1); 
    }

    /// <summary>
    /// Each branch picks a page, fills its lines from LanguageInput, hides the previous button on
    /// page 1 and the next button on page 4, and lights only that page's dot. A pageNo outside 1–4
    /// matches no branch, shows page1's stored content and leaves the buttons and dots as they
    /// were.
    /// </summary>
    void PageDisp()
    {
        // This local shadows the Image field of the same name, which is why the final assignments
        // use this.
        TutoPage tutoPage = page1;

        if(pageNo == 1)
        {
            tutoPage = page1;
            tutoPage.scriptLine1 = LanguageInput.Instance.tutoP1L1;
            tutoPage.scriptLine2 = LanguageInput.Instance.tutoP1L2;
            tutoPage.scriptLine3 = LanguageInput.Instance.tutoP1L3;
            prevBtn.SetActive(false);
            nextBtn.SetActive(true);
            pagePoint1.sprite = pointOn;
            pagePoint2.sprite = pointOff;
            pagePoint3.sprite = pointOff;
            pagePoint4.sprite = pointOff;
        }
        else if(pageNo == 2)
        {
            tutoPage = page2;
            tutoPage.scriptLine1 = LanguageInput.Instance.tutoP2L1;
            tutoPage.scriptLine2 = LanguageInput.Instance.tutoP2L2;
            tutoPage.scriptLine3 = LanguageInput.Instance.tutoP2L3;
            prevBtn.SetActive(true);
            nextBtn.SetActive(true);
            pagePoint1.sprite = pointOff;
            pagePoint2.sprite = pointOn;
            pagePoint3.sprite = pointOff;
            pagePoint4.sprite = pointOff;
        }
        else if(pageNo == 3)
        {
            tutoPage = page3;
            tutoPage.scriptLine1 = LanguageInput.Instance.tutoP3L1;
            tutoPage.scriptLine2 = LanguageInput.Instance.tutoP3L2;
            tutoPage.scriptLine3 = LanguageInput.Instance.tutoP3L3;
            prevBtn.SetActive(true);
            nextBtn.SetActive(true);
            pagePoint1.sprite = pointOff;
            pagePoint2.sprite = pointOff;
            pagePoint3.sprite = pointOn;
            pagePoint4.sprite = pointOff;
        }
       else if (pageNo == 4)
        {
            tutoPage = page4;
            tutoPage.scriptLine1 = LanguageInput.Instance.tutoP4L1;
            tutoPage.scriptLine2 = LanguageInput.Instance.tutoP4L2;
            tutoPage.scriptLine3 = LanguageInput.Instance.tutoP4L3;
            prevBtn.SetActive(true);
            nextBtn.SetActive(false);
            pagePoint1.sprite = pointOff;
            pagePoint2.sprite = pointOff;
            pagePoint3.sprite = pointOff;
            pagePoint4.sprite = pointOn;

            if(isCloseBtnOn)
            {
                anim.SetTrigger("Tri_CloseOn");
                isCloseBtnOn = false;
            }
        }

        this.tutoPage.sprite = tutoPage.tutoImg;
        this.script1.text = tutoPage.scriptLine1;
        this.script2.text = tutoPage.scriptLine2;
        this.script3.text = tutoPage.scriptLine3;
    }

    /// <summary>
    /// There is no bounds check here. pageNo stays within 1–4 only because PageDisp hides the
    /// previous button on page 1 and the next button on page 4. For example, pressing previous on
    /// page 4 gives 3 and brings the next button back.
    /// </summary>
    public void ButtonClick(bool isNext)
    {
        if(isNext)
        {
            pageNo++;
        }
        else
        {
            pageNo--;
        }

        PageDisp();
        SoundManager.Instance.OnClick(2); 
    }

}
