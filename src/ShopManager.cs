/*
 * Runs the shop screen. On enable it sizes the grid cells to the screen's aspect and, 3 seconds
 * later, covers the one-time products the save marks as owned. The OnClick handlers set isBtnBuy
 * and pass a product id to IAPManager, and the BuyPakage methods grant goods. For one-time
 * products they also write the owned flag to the save and to ResultBarCtrl, so the result screen
 * stops offering it. Coins and gems are counted in by PlusEffect coroutines that save when done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : Singleton<ShopManager>
{
    public ShopButton btn_NoadPopup, btn_PlaneUfo, btn_NoadReward, btn_Coin1, btn_Coin2, btn_PKG1, btn_Coin3, btn_Gem1, btn_Gem2, btn_PKG2;
    public Text textCoinVal, textGemVal;

    public RectTransform contentsRect;

    public Animator animBlack;
    /// <summary>
    /// True once any purchase button has been pressed since the shop was last enabled; the one-time
    /// BuyPakage methods branch on it.
    /// </summary>
    private bool isBtnBuy;


    private void OnEnable()
    {
        isBtnBuy = false;
        StartCoroutine(SysDelay());
        
        // Cell width scales with how much wider the screen is than 9:16. A 1080x2160 screen gives
        // dif 0.5, gap 0.889 and a cell about 1022 wide, while the height stays 640.
        float dif_base = 0.5625f;
        float dif = (float)Screen.width / Screen.height;
        float gap = dif / dif_base;
        contentsRect.transform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1150f * gap, 640f);
    }

    /// <summary>
    /// Moves the list only vertically, keeping its x and z.
    /// </summary>
    public void RectPosReset(int yVal)
    {
        contentsRect.localPosition = new Vector3(contentsRect.localPosition.x, yVal, contentsRect.localPosition.z);
    }

    /// <summary>
    /// Fading in also starts BlackOutCheck, which fades back out on the first frame the primary
    /// mouse button or touch is held.
    /// </summary>
    public void BlackCtrl(bool isOn)
    {
        if (isOn)
        {
            StartCoroutine(BlackOutCheck());
            animBlack.SetTrigger("Tri_In");
        }
        else
        {
            animBlack.SetTrigger("Tri_Out");
        }
    }

    private IEnumerator BlackOutCheck()
    {
        while(true)
        {
            if (Input.GetMouseButton(0))
            {
                BlackCtrl(false);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// ShopButton.OnEnable hides each close image, so ShopBtnDisp must run after it; the 3-second
    /// wait orders the two.
    /// </summary>
    private IEnumerator SysDelay()
    {
        yield return new WaitForSeconds(3f);
        ShopBtnDisp();
    }

    /// <summary>
    /// This method only disables: an owned product gets its close image and an inactive button, and
    /// nothing here turns them back on.
    /// </summary>
    private void ShopBtnDisp()
    {
        if(DataManager.Instance.gameData.noAD)
        {
            btn_NoadPopup.closeImg.SetActive(true);
            btn_NoadPopup.btn.enabled=false;
        }
        if (DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planePakage)
        {
            btn_PKG1.closeImg.SetActive(true);
            btn_PKG1.btn.enabled = false;
        }
        if (DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planeCoinUfo)
        {
            btn_PlaneUfo.closeImg.SetActive(true);
            btn_PlaneUfo.btn.enabled = false;
        }
        if (DataManager.Instance.gameData.noVideoADS)
        {
            btn_NoadReward.closeImg.SetActive(true);
            btn_NoadReward.btn.enabled = false;
        }
    }

    /// <summary>
    /// Each handler plays click sound 2 and asks IAPManager to buy one fixed product id.
    /// </summary>
    public void OnClickPakage1()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_NOAD_POPUP);
    }
    public void OnClickPakage2()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_PLANE_UFO);
    }
    public void OnClickPakage3()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_NOAD_REWARD);
    }

    public void OnClickPakage4()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_COIN_1);
    }
    public void OnClickPakage5()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_COIN_2);
    }
    public void OnClickPakage6()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_PKG_1);
    }

    public void OnClickPakage7()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_COIN_3);
    }
    public void OnClickPakage8()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_GEM_1);
    }
    public void OnClickPakage9()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_GEM_2);
    }
    public void OnClickPakage10()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(IAPManager.PRODUCT_PKG_2);
    }

    /// <summary>
    /// The product id comes from the plane selected in the garage.
    /// </summary>
    public void OnClickPlaneBuy()
    {
        isBtnBuy = true;
        SoundManager.Instance.OnClick(2);
        IAPManager.Instance.OnBtnPurchaseClicked(GarageManager.Instance.selPlane.plane.iapId);
    }

    /// <summary>
    /// Marks no-ads as owned in both the save and ResultBarCtrl, so the result screen drops that
    /// sale offer. payPlaneIdx pairs with the product: 0 here, 2 for UFO, 3 for no-video and 1 for
    /// the plane package.
    /// </summary>
    public void BuyPakage1()
    {
        RandomBoxManager.Instance.payPlaneIdx = 0;
        DataManager.Instance.gameData.noAD = ResultBarCtrl.Instance.isSellNOAD = true;
        ADSManager.Instance.PopCheck();
        ShopBtnDisp();
        // With no click in this shop since enable, only the random machine runs; after a click the
        // flash, popup, bonus flag and bonus-plane routine run instead.
        if (!isBtnBuy)
        {
            RandomBoxManager.Instance.RandomMachine(false, 2, false);
        }
        else
        {
            GameManager.Instance.FadeFlashBang(0);
            GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop1, 5, 2);
            GameManager.Instance.isPayBonus = true;
            StartCoroutine(GetBonusPlane());
        }
        DataManager.Instance.Save();
    }

    public void BuyPakage2()
    {
        RandomBoxManager.Instance.payPlaneIdx = 2;
        DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planeCoinUfo = ResultBarCtrl.Instance.isSellUFO = true;
        ShopBtnDisp();
        if (!isBtnBuy)
        {
            RandomBoxManager.Instance.RandomMachine(false, 2, false);
        }
        else
        {
            GameManager.Instance.FadeFlashBang(0);
            GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop2, 5, 2);
            GameManager.Instance.isUFOGet = true;
            StartCoroutine(GetBonusPlane());
        }
        DataManager.Instance.Save();
    }

    public void BuyPakage3()
    {
        RandomBoxManager.Instance.payPlaneIdx = 3;
        DataManager.Instance.gameData.noVideoADS = ResultBarCtrl.Instance.isSellNoVideoAD= true;
        ShopBtnDisp();
        if (!isBtnBuy)
        {
            RandomBoxManager.Instance.RandomMachine(false, 2, false);
        }
        else
        {
            GameManager.Instance.FadeFlashBang(0);
            GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop3, 5, 2);
            GameManager.Instance.isPayBonus = true;
            // The no-video product also counts in 600 coins.
            GetGoods(600, 0);
            StartCoroutine(GetBonusPlane());
        }
        DataManager.Instance.Save();
    }

    /// <summary>
    /// Coin and gem packs leave isBtnBuy and the owned flags alone; their save comes from
    /// PlusEffect when counting ends.
    /// </summary>
    public void BuyPakage4()
    {
        GetGoods(520, 0);
        GameManager.Instance.FadeFlashBang(0);
        GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop4, 5, 2);
    }

    public void BuyPakage5()
    {
        GetGoods(990, 0);
        GameManager.Instance.FadeFlashBang(0);
        GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop5, 5, 2);
    }

    public void BuyPakage6()
    {
        RandomBoxManager.Instance.payPlaneIdx = 1;
        // This method has no Save call of its own; only in the clicked branch do the two
        // PlusEffect coroutines save when they finish.
        DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].planePakage = ResultBarCtrl.Instance.isPlanePakage = true;
        ShopBtnDisp();
        if (!isBtnBuy)
        {
            RandomBoxManager.Instance.RandomMachine(false, 2, false);
        }
        else
        {           
            GameManager.Instance.FadeFlashBang(0);
            GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop6, 5, 2);
            GameManager.Instance.isPayBonus = true;
            StartCoroutine(GetBonusPlane());
            GetGoods(900, 160);
        }
    }

    public void BuyPakage7()
    {
        GetGoods(2050, 0);
        GameManager.Instance.FadeFlashBang(0);
        GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop7, 5, 2);
    }

    public void BuyPakage8()
    {
        GetGoods(0, 127);
        GameManager.Instance.FadeFlashBang(0);
        GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop8, 5, 2);
    }

    public void BuyPakage9()
    {
        GetGoods(0, 420);
        GameManager.Instance.FadeFlashBang(0);
        GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop9, 5, 2);
    }

    public void BuyPakage10()
    {
        GetGoods(1280, 640);
        GameManager.Instance.FadeFlashBang(0);
        GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popShop10, 5, 2);
    }

    /// <summary>
    /// Runs the random machine with its last flag set, then calls GarageBtn(true) after 1 second.
    /// </summary>
    private IEnumerator GetBonusPlane()
    {
        RandomBoxManager.Instance.RandomMachine(false, 2,true);
        yield return new WaitForSeconds(1f);
        GameManager.Instance.GarageBtn(true);
    }

    /// <summary>
    /// The coin and gem counters run side by side; a zero amount skips its loop but still waits 1
    /// second and saves.
    /// </summary>
    private void GetGoods(int _coin, int _gem)
    {
        StartCoroutine(PlusEffect(_coin, true));
        StartCoroutine(PlusEffect(_gem, false));
    }

    /// <summary>
    /// Credits one unit every 0.07 seconds and adds the rest at once after 31 units, so 520 coins
    /// pay 31 over about 2.2 seconds, then 489 in one step.
    /// </summary>
    private IEnumerator PlusEffect(int _rewardVal, bool isCoin)
    {
        int rewardVal = _rewardVal;
        int stepCnt = 0;
        yield return new WaitForSeconds(1f);
        while (rewardVal > 0)
        {
            if (isCoin)
            {
                DataManager.Instance.CoinCtrl(1);
            }
            else
            {
                DataManager.Instance.GemCtrl(1);
            }
            rewardVal--;
            yield return new WaitForSeconds(0.07f);
            if (++stepCnt > 30)
            {
                if (isCoin)
                {
                    DataManager.Instance.CoinCtrl(rewardVal);
                }
                else
                {
                    DataManager.Instance.GemCtrl(rewardVal);
                }
                break;
            }
        }
        DataManager.Instance.Save();
    }
}
