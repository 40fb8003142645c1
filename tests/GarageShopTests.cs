using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Garage, upgrade, plane purchase, random box, shop, ads and Play Games.</summary>
public class GarageShopTests : SceneTest
{
    // The products behind ShopManager.OnClickPakage1..10, in that order.
    static readonly string[] Packages = { "noad_popup", "plane_ufo", "noad_reward", "coin_1", "coin_2", "pkg_1", "coin_3", "gem_1", "gem_2", "pkg_2" };

    static GameManager Game { get { return GameManager.Instance; } }
    static GarageManager Garage { get { return GarageManager.Instance; } }
    static RandomBoxManager Box { get { return RandomBoxManager.Instance; } }
    static ShopManager Shop { get { return ShopManager.Instance; } }

    /// <summary>
    /// Package i gets the price "$i.99", so the shop test can expect "$0.99" to "$9.99" in button
    /// order; the paid plane gets "$9.49".
    /// </summary>
    static GarageShopTests()
    {
        // The prices the store lists (a test's own setting of the stand-in store).
        for (int i = 0; i < Packages.Length; i++) StandInStore.SetPrice(Packages[i], "$" + i + ".99");
        StandInStore.SetPrice(IAPManager.PRODUCT_PLANE_WW1_B, "$9.49");
    }


    // Planes the save owns, marked in the garage as the game marks a granted plane (RandomMachine -> GetPlaneCheck).
    static void Own(params int[] ids)
    {
        // Each id moves from remainPlanes to getPlanes, and the list is then sorted, so
        // comparisons with ordered arrays such as {0, 3, 9} hold.
        foreach (int id in ids)
        {
            Data.getPlanes.Add(id);
            Data.remainPlanes.Remove(id);
        }
        Data.getPlanes.Sort();
        // The garage points are marked only after both lists are updated.
        foreach (int id in ids) Garage.GetPlaneCheck(Garage.garPlanePoints[id]);
    }

    static void OpenGarage()
    {
        Game.GarageBtn(false);
        EngineLoop.Run(1.5f);
    }

    // A swipe on the garage row that stops over the plane: FirstTouch, one DragCtrl, DragUp.
    static void SwipeTo(int id)
    {
        Input.mousePosition = new Vector3(1000f, 500f, 0f);
        Garage.FirstTouch();
        // The row sits at x = -2 * id for plane id, so dx is the distance still to cover; for
        // example, from x 0 to plane 15 it is -30.
        float dx = -2f * id - Garage.garagePlanesTr.localPosition.x;
        // This assumes DragCtrl moves the row by the mouse change times 0.7 * deltaTime, so a
        // mouse move of dx / (0.7 * deltaTime) covers dx in one call.
        Input.mousePosition += new Vector3(dx / (0.7f * Time.deltaTime), 0f, 0f);
        Garage.DragCtrl();
        Garage.DragUp();
        // Two seconds let the row settle on the plane after DragUp.
        EngineLoop.Run(2f);
    }

    // ShopManager.OnClickPakage1..10, the shop's package buttons.
    static void ClickPackage(int n)
    {
        System.Action[] clicks = { Shop.OnClickPakage1, Shop.OnClickPakage2, Shop.OnClickPakage3, Shop.OnClickPakage4, Shop.OnClickPakage5,
                                   Shop.OnClickPakage6, Shop.OnClickPakage7, Shop.OnClickPakage8, Shop.OnClickPakage9, Shop.OnClickPakage10 };
        // n is 1-based, matching the method numbers and the Packages order.
        clicks[n - 1]();
    }

    /// <summary>
    /// Instantiated objects carry "(Clone)" in their names; stripping it leaves a name such as
    /// "PC_Plane_3".
    /// </summary>
    static string PcName { get { return Game.pc.name.Replace("(Clone)", ""); } }

    // ---- 28. Garage browse and equip

    [Fact]
    public void GarageShowsOwnedPlanesAndGoToPlayEquipsTheOneChosen()
    {
        // an empty slot left in the boss-plane list: it matches no plane
        DataManager.Instance.planes.bossPlanes = DataManager.Instance.planes.bossPlanes.Append(null).ToArray();
        Own(3, 9);
        OpenGarage();
        Assert.Equal(GameManager.ROOMSTATE.GARAGE, Game.roomState);
        Assert.True(Game.canvasGarage.enabled);
        // Plane 0 is owned from the start, so together with Own(3, 9) the owned points are 0, 3
        // and 9.
        Assert.Equal(new[] { 0, 3, 9 }, Garage.garPlanePoints.Where(g => g.isGet).Select(g => g.id));
        Assert.Equal(0, Garage.selPlane.id);

        Garage.OnClickNextPlane(true);
        EngineLoop.Run(1f);
        Assert.Equal(3, Garage.selPlane.id);
        Assert.True(Garage.playBtn.activeSelf);
        Garage.GOToPlay();
        EngineLoop.Run(0.5f);

        Assert.Equal(3, Data.selPlaneId);
        // Reading the file back shows GOToPlay also wrote the save.
        Assert.Equal(3, Saved().selPlaneId);
        Assert.Equal("PC_Plane_3", PcName);
        Assert.Equal(GameManager.ROOMSTATE.MAIN, Game.roomState);
    }

    [Fact]
    public void NextAndPreviousWrapAroundTheOwnedPlanesAndRandomPlayPicksAnOwnedOne()
    {
        Own(3, 9);
        OpenGarage();
        // Previous from plane 0 wraps to the last owned plane, 9, and next from 9 wraps back to 0.
        Garage.OnClickNextPlane(false);
        EngineLoop.Run(1f);
        Assert.Equal(9, Garage.selPlane.id);
        Garage.OnClickNextPlane(true);
        EngineLoop.Run(1f);
        Assert.Equal(0, Garage.selPlane.id);

        for (int i = 0; i < 6; i++)
        {
            Garage.RandomPlay();
            EngineLoop.Run(1f);
            Assert.Contains(Garage.selPlane.id, new[] { 0, 3, 9 });
            // The row must also stop at x = -2 * id for the chosen plane, to three decimals.
            Assert.Equal(-2f * Garage.selPlane.id, Garage.garagePlanesTr.localPosition.x, 3);
        }
    }

    [Fact]
    public void SwipeStopsOnAnyPlaneShowsItsLockAndNextGoesOnToTheNextOwned()
    {
        Own(3);
        OpenGarage();
        // The swipe stops on plane 1 even though it is not owned; next then skips plane 2 and goes
        // on to 3, the next owned plane.
        SwipeTo(1);
        Assert.Equal(1, Garage.selPlane.id);
        Assert.Equal(-2f, Garage.garagePlanesTr.localPosition.x, 3);
        // plane 1 is a daily-gift plane: locked, with the daily message
        Assert.True(Garage.lockBtn.activeSelf);
        Assert.False(Garage.playBtn.activeSelf);
        Assert.Equal("messDaily", LanguageInput.Instance.garMessage);

        Garage.OnClickNextPlane(true);
        EngineLoop.Run(1f);
        Assert.Equal(3, Garage.selPlane.id);
    }

    // ---- 29. Upgrade

    [Fact]
    public void UpgradeRaisesHpOneLevelForItsPriceAndSaves()
    {
        Char.getCoins = 500;
        Char.pDatas[0].hpLv = 1;
        OpenGarage();
        UpgradeBtn hp = Garage.planeInfo.btnHP;
        // At hpLv 1 the next level costs 120: 500 - 120 = 380 coins after, and the price then
        // moves to 250.
        Assert.Equal(120, hp.price);
        Assert.True(hp.btn.enabled);

        hp.OnClick();
        EngineLoop.Run(0.5f);

        Assert.Equal(2, Char.pDatas[0].hpLv);
        Assert.Equal(380, Char.getCoins);
        Assert.Equal(2, Saved().chars[0].pDatas[0].hpLv);
        Assert.Equal(380, Saved().chars[0].getCoins);
        Assert.Equal(2f, Game.pc.maxHP);
        Assert.Equal(250, hp.price);
    }

    [Fact]
    public void EachLevelCostsItsPriceUpToMaxAndBothAtMaxCountTheUpgraderAchievement()
    {
        Char.getCoins = 2000;
        Char.pDatas[0].hpLv = 0;
        Char.pDatas[0].powLv = 0;
        OpenGarage();
        int upgrader = PlayGamesPlatform.Instance.ReportedSteps("ACHIEVEMENT_UPGRADER_ID");
        PlaneInfoDispCtrl info = Garage.planeInfo;

        // Prices per level from 0 are HP 30, 120, 250, 390 (790 in all) and power 30, 80, 180, 300
        // (590), so 2000 coins cover both with 620 left.
        foreach (var (btn, prices) in new[] { (info.btnHP, new[] { 30, 120, 250, 390 }), (info.btnPow, new[] { 30, 80, 180, 300 }) })
            foreach (int price in prices)
            {
                int coins = Char.getCoins;
                Assert.True(btn.btn.enabled);
                btn.OnClick();
                Assert.Equal(coins - price, Char.getCoins);
            }

        Assert.Equal(4, Char.pDatas[0].hpLv);
        Assert.Equal(4, Char.pDatas[0].powLv);
        // At power level 4 the current power is the base power plus 16.
        Assert.Equal(16 + Game.pc.power, Game.pc.currPow);
        Assert.Equal("MAX", info.btnHP.texPrice.text);
        Assert.False(info.btnHP.btn.enabled);
        Assert.False(info.btnPow.btn.enabled);
        // Maxing both counts one step on the upgrader achievement, compared with the steps
        // reported before.
        Assert.Equal(upgrader + 1, PlayGamesPlatform.Instance.ReportedSteps("ACHIEVEMENT_UPGRADER_ID"));
    }

    [Fact]
    public void UpgradeIsRefusedWithoutTheCoinsOrForAPlaneNotOwned()
    {
        // 29 coins is one short of the 30 a level-0 HP upgrade costs, so the button is disabled
        // and its animator's last trigger is "Tri_Off".
        Char.getCoins = 29;
        Char.pDatas[0].hpLv = 0;
        OpenGarage();
        UpgradeBtn hp = Garage.planeInfo.btnHP;
        Assert.Equal(30, hp.price);
        Assert.False(hp.btn.enabled);
        Assert.Equal("Tri_Off", hp.anim.triggers.Last());

        Char.getCoins = 1000;
        Char.pDatas[15].hpLv = 0;
        // Plane 15 is not owned, so even with 1000 coins its HP button stays disabled.
        SwipeTo(15);
        Assert.Equal(15, Garage.selPlane.id);
        Assert.False(hp.btn.enabled);
    }

    // ---- 30. Buy a plane

    [Fact]
    public void PaidPlaneFromTheBuyPopupIsAddedEquippedAndSaved()
    {
        OpenGarage();
        SwipeTo(15);
        Assert.True(Garage.buyBtn.activeSelf);
        Assert.Equal("$9.49", Garage.textPrice.text);

        Garage.BuyPlane();
        // The product is marked paid between opening the buy popup and confirming it.
        StandInStore.MarkPaid(IAPManager.PRODUCT_PLANE_WW1_B);
        Shop.OnClickPlaneBuy();
        EngineLoop.Run(1f);

        Assert.Equal(new[] { 0, 15 }, Data.getPlanes);
        Assert.Equal(new[] { 0, 15 }, Saved().getPlanes);
        Assert.DoesNotContain(15, Data.remainPlanes);
        Assert.True(Garage.garPlanePoints[15].isGet);
        Assert.Equal(15, Saved().selPlaneId);
        Assert.Equal("PC_Plane_15", PcName);
        Assert.True(Garage.playBtn.activeSelf);
        Assert.False(Garage.isBuyPlanePop);
    }

    [Fact]
    public void UnpaidPlaneIsNotGranted()
    {
        OpenGarage();
        SwipeTo(15);
        Garage.BuyPlane();
        Shop.OnClickPlaneBuy();
        EngineLoop.Run(1f);

        // Nothing was marked paid, so ownership, the save, the garage point and the equipped plane
        // all stay on plane 0.
        Assert.Equal(new[] { 0 }, Data.getPlanes);
        Assert.Equal(new[] { 0 }, Saved().getPlanes);
        Assert.False(Garage.garPlanePoints[15].isGet);
        Assert.True(Garage.buyBtn.activeSelf);
        Assert.Equal("PC_Plane_0", PcName);
    }

    // ---- 31. Random box

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RandomBoxForCoinsOrGemsShowsTheNewPlaneInTheGarage(bool coins)
    {
        // A coin box costs 200 coins and a gem box 100 gems: 250 - 200 = 50 coins, or 130 - 100 =
        // 30 gems.
        Char.getCoins = 250;
        Char.getGems = 130;
        Game.RandomBoxBtn();
        if (coins) Box.OnClickBuy(); else Box.OnClickNoOverLap();
        Assert.Equal(coins ? 50 : 250, Char.getCoins);
        Assert.Equal(coins ? 130 : 30, Char.getGems);
        int got = Data.selPlaneId;
        Assert.Contains(got, new[] { 15, 16, 17, 18, 19 });

        // The animation event is called by hand to finish the box and move to the garage.
        Object.FindObjectOfType<AnimEvent>().RandomBoxGetPlane();
        EngineLoop.Run(1.5f);

        Assert.Equal(GameManager.ROOMSTATE.GARAGE, Game.roomState);
        Assert.Equal(got, Garage.selPlane.id);
        Assert.True(Garage.imgNew.activeSelf);
        Assert.Equal(new[] { 0, got }, Saved().getPlanes);
        Assert.Equal("PC_Plane_" + got, PcName);
        Assert.Equal(coins ? 130 : 30, Char.getGems);
    }

    [Fact]
    public void DuplicateFromTheCoinBoxPaysTenGems()
    {
        // With planes 15 to 19 already owned, the coin box draws a duplicate: 200 coins are spent,
        // 10 gems are paid instead, and the count stays at 6 planes.
        Own(15, 16, 17, 18, 19);
        Char.getCoins = 200;
        Game.RandomBoxBtn();
        Box.OnClickBuy();
        Object.FindObjectOfType<AnimEvent>().RandomBoxGetPlane();
        EngineLoop.Run(2f);

        Assert.Equal(0, Char.getCoins);
        Assert.Equal(10, Char.getGems);
        Assert.Equal(10, Saved().chars[0].getGems);
        Assert.Equal(6, Data.getPlanes.Count);
        Assert.True(Garage.imgOverlap.activeSelf);

        // With planes 15..19 above the cutoff the coin pool holds plane 0 alone: it is drawn.
        foreach (int id in new[] { 15, 16, 17, 18, 19 }) DataManager.Instance.planes.pcPlanes[id].GetComponent<PlaneBase>().planeLv = 2;
        Char.getCoins = 200;
        Game.RandomBoxBtn();
        Box.OnClickBuy();
        Object.FindObjectOfType<AnimEvent>().RandomBoxGetPlane();
        EngineLoop.Run(2f);
        // The second draw is also a duplicate, plane 0, which brings the gems to 20.
        Assert.Equal(0, Data.selPlaneId);
        Assert.Equal(20, Char.getGems);
    }

    // A returning player with the coins who opens the box in the first seconds after the start gets a plane.
    [Fact]
    public void CoinBoxRightAfterTheStartDrawsAPlane()
    {
        // isFirst false is saved first, so the relaunch below loads it as a returning player.
        Data.isFirst = false;
        Char.getCoins = 200;
        DataManager.Instance.Save();
        Launch();
        MainScene.Build();
        EngineLoop.Run(0.5f);
        GameObject.Find("GRP_Canvas/Canvas_Title").GetComponent<AnimEvent>().StartLoading();
        while (!Game.loadingDone) EngineLoop.RunFrame(1f / 60f);
        EngineLoop.Run(1f);
        Game.RandomBoxBtn();
        Box.OnClickBuy();
        // The box must be opened within five seconds of the start for the check to hold.
        Assert.True(Time.time < 5f, "at " + Time.time);
        Assert.Equal(0, Char.getCoins);
        Assert.Contains(Data.selPlaneId, new[] { 0, 15, 16, 17, 18, 19 });
        Assert.Equal(Data.selPlaneId, Saved().selPlaneId);
    }

    [Theory]
    [InlineData(true, "Not enough coins!", 3000)]
    [InlineData(false, "Not enough gems!", 5500)]
    public void TooFewCoinsOrGemsShowsTheMessageTakesNothingAndLeadsToTheShop(bool coins, string message, float shopY)
    {
        // 199 coins and 99 gems are each one short of a box price.
        Char.getCoins = 199;
        Char.getGems = 99;
        Game.RandomBoxBtn();
        if (coins) Box.OnClickBuy(); else Box.OnClickNoOverLap();

        Assert.Equal(message, LanguageInput.Instance.texLack.text);
        Assert.Equal("Tri_In", Box.animMessage.triggers.Last());
        Assert.Equal(199, Char.getCoins);
        Assert.Equal(99, Char.getGems);
        Assert.Equal(new[] { 0 }, Data.getPlanes);

        Game.RndBoxToShop();
        Assert.Equal(GameManager.ROOMSTATE.SHOP, Game.roomState);
        // The shop content is scrolled to y 3000 after the coin message and to y 5500 after the
        // gem message.
        Assert.Equal(shopY, Shop.contentsRect.localPosition.y);
    }

    // ---- 32. Shop

    [Fact]
    public void ShopShowsTheStorePricesAndAPaidCoinPackPaysItsCoins()
    {
        UIManager.Instance.OnClickShop();
        Assert.Equal(GameManager.ROOMSTATE.SHOP, Game.roomState);
        Assert.True(Game.canvasShop.enabled);
        ShopButton[] buttons = { Shop.btn_NoadPopup, Shop.btn_PlaneUfo, Shop.btn_NoadReward, Shop.btn_Coin1, Shop.btn_Coin2, Shop.btn_PKG1, Shop.btn_Coin3, Shop.btn_Gem1, Shop.btn_Gem2, Shop.btn_PKG2 };
        for (int i = 0; i < buttons.Length; i++) Assert.Equal("$" + i + ".99", buttons[i].textPrice.text);

        StandInStore.MarkPaid("coin_1");
        ClickPackage(4);
        EngineLoop.Run(5f);

        // coin_1 pays 520 coins onto a save that starts at 0.
        Assert.Equal(520, Char.getCoins);
        Assert.Equal(520, Saved().chars[0].getCoins);
    }

    /// <summary>
    /// Each row gives the package number, the coins and gems saved after, and the plane granted (-1
    /// for none). Packages 1, 2, 3 and 6 also set their own flags. Package 4 is covered by the coin
    /// test above.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0, 4)]
    [InlineData(2, 0, 0, 6)]
    [InlineData(3, 600, 0, 7)]
    [InlineData(5, 990, 0, -1)]
    [InlineData(6, 900, 160, 5)]
    [InlineData(7, 2050, 0, -1)]
    [InlineData(8, 0, 127, -1)]
    [InlineData(9, 0, 420, -1)]
    [InlineData(10, 1280, 640, -1)]
    public void EachPaidPackageGrantsWhatItSells(int package, int coins, int gems, int plane)
    {
        UIManager.Instance.OnClickShop();
        StandInStore.MarkPaid(Packages[package - 1]);
        ClickPackage(package);
        EngineLoop.Run(5f);

        DataInfo.GameData saved = Saved();
        Assert.Equal(coins, saved.chars[0].getCoins);
        Assert.Equal(gems, saved.chars[0].getGems);
        Assert.Equal(package == 1, saved.noAD);
        Assert.Equal(package == 2, saved.chars[0].planeCoinUfo);
        Assert.Equal(package == 3, saved.noVideoADS);
        Assert.Equal(package == 6, saved.chars[0].planePakage);
        // A new save owns only plane 0, so the save holds {0} or {0, plane}.
        Assert.Equal(plane < 0 ? new[] { 0 } : new[] { 0, plane }, saved.getPlanes);
        if (plane >= 0)
        {
            Assert.Equal(GameManager.ROOMSTATE.GARAGE, Game.roomState);
            Assert.Equal(plane, Garage.selPlane.id);
        }
    }

    [Fact]
    public void UnpaidPackagesGrantNothing()
    {
        UIManager.Instance.OnClickShop();
        // All ten packages are clicked with none marked paid.
        for (int i = 1; i <= 10; i++) ClickPackage(i);
        EngineLoop.Run(5f);

        DataInfo.GameData saved = Saved();
        Assert.Equal(0, saved.chars[0].getCoins);
        Assert.Equal(0, saved.chars[0].getGems);
        Assert.False(saved.noAD || saved.noVideoADS || saved.chars[0].planeCoinUfo || saved.chars[0].planePakage);
        Assert.Equal(new[] { 0 }, saved.getPlanes);
        Assert.Equal(GameManager.ROOMSTATE.SHOP, Game.roomState);
    }

    // ---- 33. Ads

    [Fact]
    public void BannerIsShownOnTheMainMenuAndHiddenInTheGarage()
    {
        // The flag is saved before the relaunch so that the start reads this player as returning.
        Data.isFirst = false;
        DataManager.Instance.Save();
        Launch();
        StartGame();
        Assert.True(BannerView.last.shown);
        OpenGarage();
        Assert.False(BannerView.last.shown);
        Garage.GOToPlay();
        Assert.True(BannerView.last.shown);

        // the interstitial and the rewarded video were requested at the start, so either can be shown
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
        // These pass as long as showing the ads throws nothing.
        ADMobCtrl.Instance.ShowInterstitialAd();
        ADMobCtrl.Instance.ShowRewardAd();
    }

    [Fact]
    public void WithNoAdThereIsNoBannerAndNoPopupTimer()
    {
        Data.isFirst = false;
        Data.noAD = true;
        DataManager.Instance.Save();
        // The banner from before the relaunch is kept, so the same object afterwards shows no new
        // banner was made.
        BannerView before = BannerView.last;
        Launch();
        StartGame();
        Assert.Same(before, BannerView.last);
        Assert.False(ADSManager.Instance.popUpAble);
        // 215 s in 0.3 s steps runs past the 210 s popup timer.
        EngineLoop.Run(215f, 0.3f);
        Assert.False(ADSManager.Instance.popUpFire);
    }

    [Fact]
    public void PopupAdComesAfterItsTimerOnEnteringTheLogBook()
    {
        // PopupMachine starts with the scene (ADSManager.PopCheck in DataProcess) and counts 210 s down
        while (!ADSManager.Instance.popUpFire && Time.time < 400f) EngineLoop.RunFrame(0.1f);
        Assert.True(ADSManager.Instance.popUpFire);
        Assert.True(Time.time > 210f);

        Game.LogBookEnter();
        EngineLoop.Run(1f);
        Assert.Equal(GameManager.ROOMSTATE.LOGBOOK, Game.roomState);
        Assert.False(ADSManager.Instance.popUpFire);
    }

    [Fact]
    public void RewardedVideoOnTheResultScreenPaysFiftyCoins()
    {
        // The result screen is built first, and the rewarded ad on it then pays 50 coins.
        ResultBarCtrl.Instance.ResultMake();
        Game.RewardCoinAd(0);
        EngineLoop.Run(5f);

        Assert.Equal(GameManager.ROOMSTATE.REWARD, Game.roomState);
        Assert.Equal(50, Char.getCoins);
        Assert.Equal(50, Saved().chars[0].getCoins);
    }

    // ---- 34. Play Games

    [Fact]
    public void LoginThenAchievReflashReportsWhatTheSaveHasEarned()
    {
        Assert.True(Social.localUser.authenticated);
        Own(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
        Char.kill = 1500;
        Char.mineDestroy = 60;
        Char.level = 10;
        Char.levStep = 3;
        Char.bestScore = 987654;
        Data.bestChall1 = 9001;
        Data.bestChall2 = 9002;
        Data.bestChall3 = 9003;
        Data.bestChall4 = 9004;

        Game.AchievReflash();

        PlayGamesPlatform pg = PlayGamesPlatform.Instance;
        Assert.Equal(50, pg.ReportedProgress("ACHIEVEMENT_ELITE_PILOT_ID"), 3);
        Assert.Equal(15, pg.ReportedProgress("ACHIEVEMENT_GOD_OF_DOGFIGHT_ID"), 3);
        Assert.Equal(60, pg.ReportedProgress("ACHIEVEMENT_MINE_HUNTER_ID"), 3);
        Assert.Equal(30, pg.ReportedProgress("ACHIEVEMENT_COLLECTOR_ID"), 3);
        Assert.Equal(48f / 86 * 100, pg.ReportedProgress("ACHIEVEMENT_MASTER_ID"), 3);
        // Leaderboards get the best scores unchanged: the main game from bestScore and each
        // challenge from its own best.
        Assert.Equal(987654, pg.ReportedScore("LEADERBOARD_MAIN_GAME_ID"));
        Assert.Equal(9001, pg.ReportedScore("LEADERBOARD_TIME_ATTACK_ID"));
        Assert.Equal(9002, pg.ReportedScore("LEADERBOARD_AVOID_MISSILE_ID"));
        Assert.Equal(9003, pg.ReportedScore("LEADERBOARD_ONE_HIT_ONE_KILL_ID"));
        Assert.Equal(9004, pg.ReportedScore("LEADERBOARD_SLIME_ATTACK_ID"));
        // Opening the achievement and leaderboard screens must not throw.
        GPGSManager.Instance.OnBtnShowAchievement();
        GPGSManager.Instance.OnBtnShowLeaderboard();
    }
}
