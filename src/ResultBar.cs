/*
 * Drives one row of the result screen. OnEnable caches the row's child components. MakeBar paints
 * the row for its BarType and spawns a button whose click calls the matching GameManager handler
 * with this row's lineIndex. ReMakeBar turns a spent row grey and shows a hint about the next
 * reward. When the selected character can afford a plane draw, ReMakeBar instead rebuilds the row
 * as the random-box entry; ResultBarCtrl's gara flag, shared by all rows, limits this to the first
 * row that qualifies. Shop rows share ResultBarCtrl.adLine, so consecutive shop rows alternate
 * between a picture row and a priced sell row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultBar : MonoBehaviour {

    public Animator anim;
    public Text textInfo;

    /// <summary>
    /// Chooses the case taken by MakeBar and ReMakeBar; ReMakeBar may switch it to SP_Garage.
    /// </summary>
    public ResultBarCtrl.BarType type;

    Transform btnTr;
    public Image imgBar;
    /// <summary>
    /// Passed to the reward handlers and used by BarAnim: rows 0 and 2 use the Tri_RtoM and
    /// Tri_MtoL triggers, and every other row uses Tri_LtoM and Tri_MtoR.
    /// </summary>
    public int lineIndex;
    /// <summary>
    /// MakeBar paints imgBar with this color; ReMakeBar sets it to colorSpecial before rebuilding
    /// the row as the garage entry.
    /// </summary>
    [HideInInspector]
    public Color barColor;

    /// <summary>
    /// Button spawned by MakeBar under btnTr; ReMakeBar destroys its game object when the row is
    /// spent.
    /// </summary>
    public Button btn;

    public Image imgMedal;

    /// <summary>
    /// Promo picture spawned as a child by the shop cases. MakeBar destroys any previous one before
    /// building, while ReMakeBar only hides it.
    /// </summary>
    GameObject shopImg;

    /// <summary>
    /// Zero until the first OnEnable. Every English size reduction subtracts from this stored size
    /// rather than from the current one, so repeated rebuilds do not keep shrinking the text. For
    /// example, a stored size of 86 gives 66 for the English UFO row on every rebuild.
    /// </summary>
    int orgFntSize;

    Vector3 orgPos;

    /// <summary>
    /// Palette shared by all rows. ReMakeBar uses colorSpecial for the garage entry and colorUsed
    /// to grey out a spent row.
    /// </summary>
    [HideInInspector]
    public static Color colorReward = new Color(0.84f, 0.41f, 0.28f, 1f);
    [HideInInspector]
    public static Color colorAD = new Color(0.22f, 0.59f, 0.73f, 1f);
    [HideInInspector]
    public static Color colorInfo = new Color(0f, 0.3f, 1f, 1f);
    [HideInInspector]
    public static Color colorSpecial = new Color(0.68f, 0.17f, 0.17f, 1f);
    [HideInInspector]
    public static Color colorChallenge = new Color(0.175f, 0.175f, 0.175f, 1f);
    [HideInInspector]
    public static Color colorUsed = Color.gray;

    // Use this for initialization
    void OnEnable() {
        // References are refetched on every enable; the original font size and text position are
        // captured on the first enable only, so MakeBar and ReMakeBar can restore them.
        anim = transform.GetComponent<Animator>();
        // The row needs children named Text and Btn_Position; Find returns null for a missing
        // child and the chained GetComponent call then throws.
        textInfo = transform.Find("Text").GetComponent<Text>();
        imgBar = GetComponent<Image>();

        btnTr = transform.Find("Btn_Position").GetComponent<Transform>();

        // Cleared on each enable, so a re-enabled row shows no text until MakeBar or ReMakeBar
        // fills it.
        textInfo.text = string.Empty;

        if (orgFntSize == 0)
        {
            orgFntSize = textInfo.fontSize;
            orgPos = textInfo.rectTransform.localPosition;
        }
    }

    public void MakeBar()
    {
        // Color, font, size and text position are reset first, so a row rebuilt with a different
        // type does not keep the previous type's settings.
        imgBar.color = barColor;
        textInfo.font = LanguageInput.Instance.setFont;
        textInfo.fontSize = orgFntSize;
        textInfo.rectTransform.localPosition = orgPos;

        // The medal is hidden here and only the challenge case turns it back on.
        if (imgMedal != null)
        {
            imgMedal.enabled = false;
        }

        // The old promo picture is destroyed and the reference cleared, so only a shop case that
        // spawns a new one leaves a picture on the row.
        if(shopImg != null)
        {
            Destroy(shopImg);
        }
        shopImg = null;

        switch (type)
        {
            // Reward rows spawn the present button as a child of btnTr at its position and
            // rotation. The click passes lineIndex to the handler, plays a click sound and turns
            // the background sound off.
            case ResultBarCtrl.BarType.REWARD_LevUp:
                textInfo.text = LanguageInput.Instance.resultLvUp;

                btn = Instantiate(ResultBarCtrl.Instance.btnPresent, btnTr.position, btnTr.rotation, btnTr)
                    .GetComponent<Button>();
                btn.onClick.AddListener(delegate {
                    GameManager.Instance.LevelUpResult(lineIndex);
                    SoundManager.Instance.OnClick(2);
                    SoundManager.Instance.BGSoundOff();
                });
                break;
            case ResultBarCtrl.BarType.AD_NOAD:
                ShopButton sop;

                // adLine is shared through ResultBarCtrl. A shop row built while it is 0 shows
                // only its picture and sets it to 1; the next shop row shows text and a priced
                // sell button and resets it to 0. For example, two AD_UFO rows in a row give the
                // picture first, then the button.
                if (ResultBarCtrl.Instance.adLine == 0)
                {
                    textInfo.text = string.Empty;
                    shopImg = Instantiate(ResultBarCtrl.Instance.imgNoAD, transform);
                    ResultBarCtrl.Instance.adLine++;
                }
                else
                {
                    textInfo.text = LanguageInput.Instance.resultNoAd;
                    ResultBarCtrl.Instance.adLine = 0;
                    btn = Instantiate(ResultBarCtrl.Instance.btnSell, btnTr.position, btnTr.rotation, btnTr)
                        .GetComponent<Button>();
                    btn.onClick.AddListener(delegate {
                        // OnClickResultAD receives 1 for the no-ad popup, 2 for UFO, 3 for
                        // no-video and 4 for the package row.
                        GameManager.Instance.OnClickResultAD(1);
                        SoundManager.Instance.OnClick(2);
                        SoundManager.Instance.BGSoundOff();
                    });
                    // ShopButton is optional on the sell prefab; when present, its price text
                    // comes from the matching ShopManager product.
                    sop = btn.transform.GetComponent<ShopButton>();
                    if(sop != null)
                    {
                        sop.textPrice.text = ShopManager.Instance.btn_NoadPopup.price.ToString();
                    }
                }
                break;
            case ResultBarCtrl.BarType.AD_UFO:
                if (ResultBarCtrl.Instance.adLine == 0)
                {
                    textInfo.text = string.Empty;
                    shopImg = Instantiate(ResultBarCtrl.Instance.imgUFO, transform);
                    ResultBarCtrl.Instance.adLine++;
                }
                else
                {
                    textInfo.text = LanguageInput.Instance.resultUFO;
                    // English shrinks longer texts to fit the bar; other languages keep the
                    // original size.
                    if(DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
                    {
                        textInfo.fontSize = orgFntSize - 20;
                    }
                    ResultBarCtrl.Instance.adLine = 0;
                    btn = Instantiate(ResultBarCtrl.Instance.btnSell, btnTr.position, btnTr.rotation, btnTr)
                        .GetComponent<Button>();
                    btn.onClick.AddListener(delegate {
                        GameManager.Instance.OnClickResultAD(2);
                        SoundManager.Instance.OnClick(2);
                        SoundManager.Instance.BGSoundOff();
                    });
                    sop = btn.transform.GetComponent<ShopButton>();
                    if (sop != null)
                    {
                        sop.textPrice.text = ShopManager.Instance.btn_PlaneUfo.price.ToString();
                    }
                }
                break;
            case ResultBarCtrl.BarType.AD_NOVIDEO:
                if (ResultBarCtrl.Instance.adLine == 0)
                {
                    textInfo.text = string.Empty;
                    shopImg = Instantiate(ResultBarCtrl.Instance.imgNoVideoAD, transform);
                    ResultBarCtrl.Instance.adLine++;
                }
                else
                {
                    textInfo.text = LanguageInput.Instance.resultNoVideoAD;
                    if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
                    {
                        textInfo.fontSize = orgFntSize - 23;
                    }
                    ResultBarCtrl.Instance.adLine = 0;
                    btn = Instantiate(ResultBarCtrl.Instance.btnSell, btnTr.position, btnTr.rotation, btnTr)
                        .GetComponent<Button>();
                    btn.onClick.AddListener(delegate {
                        GameManager.Instance.OnClickResultAD(3);
                        SoundManager.Instance.OnClick(2);
                        SoundManager.Instance.BGSoundOff();
                    });
                    sop = btn.transform.GetComponent<ShopButton>();
                    if (sop != null)
                    {
                        sop.textPrice.text = ShopManager.Instance.btn_NoadReward.price.ToString();
                    }
                }
                break;
            case ResultBarCtrl.BarType.AD_PAK:
                if(ResultBarCtrl.Instance.adLine == 0)
                {
                    textInfo.text = string.Empty;
                    shopImg = Instantiate(ResultBarCtrl.Instance.imgPackage, transform);
                    ResultBarCtrl.Instance.adLine++;
                }
                else
                {
                    textInfo.text = LanguageInput.Instance.resultPPackage;
                    if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
                    {
                        textInfo.fontSize = orgFntSize - 20;
                    }
                    ResultBarCtrl.Instance.adLine = 0;
                    btn = Instantiate(ResultBarCtrl.Instance.btnSell, btnTr.position, btnTr.rotation, btnTr)
                        .GetComponent<Button>();
                    btn.onClick.AddListener(delegate {
                        GameManager.Instance.OnClickResultAD(4);
                        SoundManager.Instance.OnClick(2);
                        SoundManager.Instance.BGSoundOff();
                    });
                    sop = btn.transform.GetComponent<ShopButton>();
                    if (sop != null)
                    {
                        sop.textPrice.text = ShopManager.Instance.btn_PKG1.price.ToString();
                    }
                }
                break;
            case ResultBarCtrl.BarType.REWARD_FreeCoin:
                textInfo.text = LanguageInput.Instance.resultFreeCoin;

                btn = Instantiate(ResultBarCtrl.Instance.btnPresent, btnTr.position, btnTr.rotation, btnTr)
                    .GetComponent<Button>();
                btn.onClick.AddListener(delegate {
                    GameManager.Instance.FreeCoinPresent(lineIndex);
                    SoundManager.Instance.OnClick(2);
                    SoundManager.Instance.BGSoundOff();
                });
                break;
            case ResultBarCtrl.BarType.REWARD_Daily:
                textInfo.text = LanguageInput.Instance.resultDaily;

                btn = Instantiate(ResultBarCtrl.Instance.btnPresent, btnTr.position, btnTr.rotation, btnTr)
                    .GetComponent<Button>();
                btn.onClick.AddListener(delegate {
                    GameManager.Instance.DailyGiftRoom(lineIndex);
                    SoundManager.Instance.OnClick(2);
                    SoundManager.Instance.BGSoundOff();
                });
                break;
            case ResultBarCtrl.BarType.SP_Garage:
                textInfo.text = LanguageInput.Instance.resultRndBox;
                // Here English gets a fixed size of 66 rather than a value derived from
                // orgFntSize.
                if(DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
                {
                    textInfo.fontSize = 66;
                }
                btn = Instantiate(ResultBarCtrl.Instance.btnRndBox, btnTr.position, btnTr.rotation, btnTr)
                    .GetComponent<Button>();
                btn.onClick.AddListener(delegate {
                    GameManager.Instance.ToRandomBoxRoom();
                    SoundManager.Instance.OnClick(2);
                    SoundManager.Instance.BGSoundOff();
                });
                break;
            case ResultBarCtrl.BarType.REWARD_AD:
                textInfo.text = LanguageInput.Instance.getCoin;
                // When video ads are turned off, the no-ad button is spawned and its click calls
                // RewarCoinPresent instead of RewardCoinAd.
                if (!DataManager.Instance.gameData.noVideoADS)
                {
                    btn = Instantiate(ResultBarCtrl.Instance.btnAD, btnTr.position, btnTr.rotation, btnTr)
                        .GetComponent<Button>();
                    btn.onClick.AddListener(delegate {
                        GameManager.Instance.RewardCoinAd(lineIndex);
                        SoundManager.Instance.OnClick(2);
                        SoundManager.Instance.BGSoundOff();
                    });
                }
                else
                {
                    btn = Instantiate(ResultBarCtrl.Instance.btnNoAD, btnTr.position, btnTr.rotation, btnTr)
                        .GetComponent<Button>();
                    btn.onClick.AddListener(delegate {
                        GameManager.Instance.RewarCoinPresent(lineIndex);
                        SoundManager.Instance.OnClick(2);
                        SoundManager.Instance.BGSoundOff();
                    });
                }
                break;
            case ResultBarCtrl.BarType.CHALLENGE_Result:
                textInfo.text = string.Empty;
                imgMedal.enabled = true;
                // resultMedal values 0, 1 and 2 pick the sprite at the same position in
                // medalSources; any other value hides the medal.
                if (ChallengeManager.Instance.resultMedal == 0)
                {
                    imgMedal.sprite = ChallengeManager.Instance.medalSources[0];
                } else if (ChallengeManager.Instance.resultMedal == 1)
                {
                    imgMedal.sprite = ChallengeManager.Instance.medalSources[1];
                } else if(ChallengeManager.Instance.resultMedal == 2)
                {
                    imgMedal.sprite = ChallengeManager.Instance.medalSources[2];
                }
                else
                {
                    imgMedal.enabled = false;
                }
                break;
            default:
                // 아무것도 없는 비어잇는 bar
                break;
        }
    }

    /// <summary>
    /// Puts a used row into its spent state: grey color, text moved to the local origin, button
    /// destroyed, and medal and promo picture hidden. Only then is the row's new content chosen.
    /// </summary>
    public void ReMakeBar()
    {
        imgBar.color = colorUsed;
        textInfo.rectTransform.localPosition = Vector3.zero;
        if (btn != null)
        {
            Destroy(btn.gameObject);
        }
        if (imgMedal != null)
        {
            imgMedal.enabled = false;
        }
        if(shopImg != null)
        {
            shopImg.SetActive(false);
        }

        // If a coin draw is not available, the row shows a hint for its type. If it is, the row
        // becomes the random-box entry instead.
        if (!CoinCheck())
        {
            textInfo.font = LanguageInput.Instance.setFont;
            textInfo.fontSize = orgFntSize;
            // squared bar 일때만 텍스트 변경해주기.
            switch (type)
            {
                case ResultBarCtrl.BarType.REWARD_LevUp:
                    // The text is the localized prefix, then remainKillCnt, then " KILL". For
                    // example, 12 remaining kills end the text with "12 KILL".
                    textInfo.text = LanguageInput.Instance.resultNextLv + LevelUpManager.Instance.remainKillCnt.ToString() + " KILL";
                    BarAnim(true);
                    break;
                case ResultBarCtrl.BarType.REWARD_FreeCoin:
                    textInfo.text = LanguageInput.Instance.resultNextFree + 5.ToString() + LanguageInput.Instance.resultTime;// 5시간 뒤
                    if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
                    {
                        textInfo.fontSize = orgFntSize - 25;
                    }
                    BarAnim(true);
                    break;
                case ResultBarCtrl.BarType.REWARD_Daily:
                    textInfo.text = LanguageInput.Instance.resultNextDaily + ResultBarCtrl.Instance.nextDailyTime.ToString() + LanguageInput.Instance.resultTime;
                    if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
                    {
                        textInfo.fontSize = orgFntSize - 20;
                    }
                    BarAnim(true);
                    break;
                case ResultBarCtrl.BarType.REWARD_AD:
                    // Shows the coins still missing for a draw, computed as the price minus the
                    // character's coins. For example, a price of 1000 and 750 coins shows 250.
                    // Once the garage row exists, this row is left grey without a new text.
                    if (!ResultBarCtrl.Instance.gara)
                    {
                        textInfo.text = LanguageInput.Instance.resultCoinNext +
                            (GameManager.PLANE_COIN_PRICE - DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getCoins).ToString()
                            + LanguageInput.Instance.resultCoin;
                        BarAnim(true);
                        if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
                        {
                            textInfo.fontSize = orgFntSize - 15;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // gara is checked again and then set, so later rows cannot also become the garage
            // entry. MakeBar runs again with SP_Garage and colorSpecial, which replaces the grey,
            // resets font and size, and spawns the random-box button.
            if (!ResultBarCtrl.Instance.gara)
            {
                type = ResultBarCtrl.BarType.SP_Garage;
                barColor = colorSpecial;
                MakeBar();
                BarAnim(true);
                ResultBarCtrl.Instance.gara = true;
            }
        }
    }

    /// <summary>
    /// True only when the selected character has at least PLANE_COIN_PRICE coins, no garage row
    /// exists yet, remainPlanes is not empty, and neither isChallBonus nor getBossPlane is set. If
    /// any one of these fails, ReMakeBar shows the hint text instead.
    /// </summary>
    bool CoinCheck()
    {
        if (DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getCoins >= GameManager.PLANE_COIN_PRICE && !ResultBarCtrl.Instance.gara && DataManager.Instance.gameData.remainPlanes.Count > 0 && !GameManager.Instance.isChallBonus && !DataManager.Instance.gameData.getBossPlane)
        {
            return true;
        }
        return false;
        
    }

    public void BarAnim(bool isIn)
    {
        if (isIn)
        {
            if (lineIndex == 0 || lineIndex == 2)
            {
                anim.SetTrigger("Tri_RtoM");
            }
            else
            {
                anim.SetTrigger("Tri_LtoM");
            }
        }
        else
        {
            if (lineIndex == 0 || lineIndex == 2)
            {
                anim.SetTrigger("Tri_MtoL");
            }
            else
            {
                anim.SetTrigger("Tri_MtoR");
            }
        }
    }
}
