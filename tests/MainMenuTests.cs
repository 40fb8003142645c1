/*
 * Drives the main scene through a test engine loop and checks the main menu: the first-start
 * state, the loading bar, keeping and wiping the save, the language choice, joystick placement,
 * the sound and FPS toggles, the first tutorial's log entry and the back key. The tests read
 * shared instances such as GameManager, UIManager, DataManager, Char and Data. Several call
 * Restart so that state read back from the save file can be checked. Expected texts come from the
 * language XML files under Resources/Local rather than from fixed strings.
 */
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class MainMenuTests : SceneTest
{
    /// <summary>
    /// Returns one attribute of the first Root/&lt;node&gt; element in the named language file next
    /// to the test binaries; a missing node or attribute ends in a NullReferenceException.
    /// </summary>
    static string Lang(string file, string node, string attr)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Local", file + ".xml"));
        return doc.SelectSingleNode("Root/" + node).Attributes[attr].InnerText;
    }

    // 씬을 내리고 다시 읽는다 (저장 파일은 그대로)
    static void Restart()
    {
        EngineLoop.UnloadScene();
        // Objects held from before the restart belong to the unloaded scene, so tests look them up
        // again afterwards, as the joystick test does.
        StartGame();
    }

    [Fact]
    public void FirstStartReachesMainMenuWithPooledPlaneAndTutorial()
    {
        GameManager gm = GameManager.Instance;
        Assert.Equal(GameManager.ROOMSTATE.MAIN, gm.roomState);
        Assert.True(gm.loadingDone);
        // The player's plane is taken from a pool, so its parent's name starts with "Pool_".
        Assert.StartsWith("Pool_", gm.pc.transform.parent.name);
        Assert.Equal(Char.pDatas[0].hpLv, gm.pc.currHP);
        // Power is the level times 4 plus the plane's base power; for example, powLv 2 gives 8 +
        // power.
        Assert.Equal(Char.pDatas[0].powLv * 4 + gm.pc.power, gm.pc.currPow);
        Assert.True(Data.isFirst);
        Assert.True(TutorialCtrl.Instance.isFirst);
        Assert.Contains("Tri_In", TutorialCtrl.Instance.GetComponent<Animator>().triggers);
        Assert.Equal(Lang("Lang_Eng", "mainTitle", "touch"), LanguageInput.Instance.texTouch.text);
    }

    [Fact]
    public void LoadingBarFollowsThePoolsFillingToFull()
    {
        // The scene is rebuilt without StartGame and run for one second, so the pools are still
        // filling and progress lies strictly between 1 and max - 1.
        EngineLoop.UnloadScene();
        MainScene.Build();
        EngineLoop.Run(1f);
        GameManager gm = GameManager.Instance;
        UIManager ui = UIManager.Instance;
        Assert.False(gm.loadingDone);
        Assert.InRange(gm.currProgVal, 1f, ui.maxProgress - 1f);

        // 타이틀 애니메이션이 풀보다 일찍 끝나면 막대가 채워지는 것이 보인다
        GameObject.Find("GRP_Canvas/Canvas_Title").GetComponent<AnimEvent>().StartLoading();
        // A single 30 fps frame after the title event lets the bar be measured mid-fill.
        EngineLoop.RunFrame(1f / 30f);
        // 호스트가 인스펙터처럼 둔 막대의 전체 너비
        const float full = 400f;
        Assert.InRange(ui.progBar.sizeDelta.x, 1f, full - 1f);
        while (!gm.loadingDone) EngineLoop.RunFrame(1f / 30f);
        Assert.Equal(ui.maxProgress, gm.currProgVal);
        // The width is compared to three decimal places: at full progress the bar spans all 400
        // units.
        Assert.Equal(full, ui.progBar.sizeDelta.x, 3);
    }

    [Fact]
    public void SaveSurvivesRestartAndPlaneStatsComeFromIt()
    {
        Assert.True(File.Exists(DataManager.Instance.dataPath));
        DataManager.Instance.CoinCtrl(35);
        Char.pDatas[0].hpLv = 4;
        Char.pDatas[0].powLv = 2;
        // The save holds coins and levels across the restart: hpLv 4 gives currHP 4, and powLv 2
        // gives 2 * 4 = 8 plus base power.
        DataManager.Instance.Save();

        Restart();

        Assert.Equal(35, Char.getCoins);
        Assert.Equal(4f, GameManager.Instance.pc.currHP);
        Assert.Equal(8 + GameManager.Instance.pc.power, GameManager.Instance.pc.currPow);
    }

    [Fact]
    public void WipeLeavesNewSaveAndAsksForTheScene()
    {
        DataManager.Instance.CoinCtrl(50);
        // The wipe only requests the main scene again, so the test restarts the scene itself to
        // read the new save: zero coins and a first run again.
        UIManager.Instance.ResetGameData();
        Assert.Equal(MainScene.Name, Application.RequestedLevel);

        Restart();
        Assert.Equal(0, Char.getCoins);
        Assert.True(Data.isFirst);
    }

    [Fact]
    public void LanguageButtonFillsTextsAndSaves()
    {
        LanguageCtrl ctrl = UIManager.Instance.languageCtrl;
        LanguageBtn korean = ctrl.btns.First(b => b.type == LanguageCtrl.LanType.KOREA);
        // Selecting Korean fills texts in LanguageInput, the title and the task bars, and disables
        // the chosen button's Button component.
        korean.OnClickBtn();

        Assert.Equal(Lang("Lang_Kor", "mainTitle", "touch"), LanguageInput.Instance.texTouch.text);
        Assert.Equal(Lang("Lang_Kor", "tutorial", "guide1L1"), LanguageInput.Instance.guide1L1);
        Assert.Equal(Lang("Lang_Kor", "task", "task0"), TaskManager.Instance.taskBars[0].taskText.text);
        Assert.True(korean.isSelected);
        Assert.False(korean.GetComponent<UnityEngine.UI.Button>().enabled);

        Restart();
        Assert.Equal(LanguageCtrl.LanType.KOREA, Data.lanType);
        // The texts are checked after 3 s of engine time, once the restarted scene has applied the
        // saved language.
        EngineLoop.Run(3f);
        Assert.Equal(Lang("Lang_Kor", "mainTitle", "touch"), LanguageInput.Instance.texTouch.text);
    }

    [Theory]
    [InlineData(SystemLanguage.Japanese, LanguageCtrl.LanType.JAPAN)]
    [InlineData(SystemLanguage.Vietnamese, LanguageCtrl.LanType.ENGLISH)]
    public void FirstLanguageComesFromTheSystem(SystemLanguage sys, LanguageCtrl.LanType expected)
    {
        // Without a save file the restart is a first start, so the language follows
        // Application.systemLanguage; Vietnamese has no type of its own and gets ENGLISH.
        File.Delete(DataManager.Instance.dataPath);
        Application.systemLanguage = sys;
        Restart();
        Assert.Equal(expected, Data.lanType);
    }

    [Fact]
    public void JoystickPositionIsSavedAndApplied()
    {
        JoysticOption option = Object.FindObjectOfType<JoysticOption>();
        Transform joy = option.joysticTr;
        // A screen canvas sits scaled at the screen's centre, the joystick low on it; clicks keep its height.
        joy.parent.position = new Vector3(640f, 360f, 0f);
        joy.parent.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        joy.localPosition = new Vector3(0f, -250f, 0f);

        option.OnClickRight();
        // A right click moves the joystick to local x 220 and keeps y at -250.
        Assert.Equal(new Vector3(220f, -250f, 0f), joy.localPosition);
        option.OnClickLeft();
        Assert.Equal(-220f, joy.localPosition.x);
        Assert.Equal(JoysticOption.JOYPOSITION.LEFT, Data.joyPos);
        option.OnClickMiddle();
        Assert.Equal(new Vector3(0f, -250f, 0f), joy.localPosition);

        option.OnClickRight();
        Restart();
        joy = Object.FindObjectOfType<JoysticOption>().joysticTr;
        // The saved RIGHT position is checked only after 5 s, once it has been applied to the
        // rebuilt joystick.
        EngineLoop.Run(5f);
        Assert.Equal(220f, joy.localPosition.x);
    }

    [Fact]
    public void SoundAndFpsOptionsToggle()
    {
        UIManager ui = UIManager.Instance;
        ui.OnClickOptionBtn();
        Assert.True(ui.isOptionOut);

        ui.OnClickSoundOption();
        Assert.False(SoundManager.Instance.isSoundOn);
        Assert.Same(ui.soundOffImg, ui.soundBtnImg.sprite);
        ui.OnClickSoundOption();
        Assert.True(SoundManager.Instance.isSoundOn);
        Assert.Same(ui.soundOnImg, ui.soundBtnImg.sprite);

        FPSDisplay fps = DataManager.Instance.GetComponent<FPSDisplay>();
        // The starting state is recorded so the check holds whether the display starts on or off;
        // two toggles restore it.
        bool was = fps.enabled;
        GameManager.Instance.OnOffFps();
        Assert.Equal(!was, fps.enabled);
        GameManager.Instance.OnOffFps();
        Assert.Equal(was, fps.enabled);
    }

    [Fact]
    public void FirstTutorialCloseEndsFirstRunWithTwentyCoinEntry()
    {
        TutorialCtrl tuto = TutorialCtrl.Instance;
        // Three page advances, then a close, complete the first tutorial.
        tuto.ButtonClick(true);
        tuto.ButtonClick(true);
        tuto.ButtonClick(true);
        tuto.PageClose();

        Assert.False(Data.isFirst);
        // Single requires exactly one log entry, worth 20 coins.
        DataInfo.HistoryData entry = Char.historys.Single();
        Assert.Equal(20, entry.getCoin);
        Assert.Equal(LanguageInput.Instance.popFirstLog, entry.script);

        // 첫 도감 방문: 가이드 1이 닫히고 가이드 2가 뜬다
        UIManager.Instance.LogBook(true);
        Assert.True(UIManager.Instance.speech2.activeSelf);
        Assert.False(UIManager.Instance.speech1.activeSelf);
        UIManager.Instance.LogBook(false);

        // 두 번째로 닫을 때는 기록이 늘지 않는다
        UIManager.Instance.OnClickTutorial();
        tuto.PageClose();
        // Closing a second time adds no entry, so the log still holds exactly one.
        Assert.Single(Char.historys);
    }

    [Fact]
    public void BackKeyOnMainMenuAsksThenQuits()
    {
        Animator menu = UIManager.Instance.animMainMenuCanvas;
        // The first Escape only fires the quit animation; only the second one requests the quit.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFrame(0.1f);
        Assert.Contains("Tri_Quit", menu.triggers);
        Assert.False(Application.QuitRequested);

        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFrame(0.1f);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void BackKeyClosesOptionsThenGarageBuyPopupFirst()
    {
        UIManager.Instance.OnClickOptionBtn();
        // With the options panel out, Escape closes it first.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFrame(0.1f);
        Assert.False(UIManager.Instance.isOptionOut);

        GameManager.Instance.GarageBtn(true);
        EngineLoop.Run(1f);
        // The buy popup flag is set directly; Escape clears it and leaves the room state on
        // GARAGE.
        GarageManager.Instance.isBuyPlanePop = true;
        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFrame(0.1f);
        Assert.False(GarageManager.Instance.isBuyPlanePop);
        Assert.Equal(GameManager.ROOMSTATE.GARAGE, GameManager.Instance.roomState);
    }

    [Fact]
    public void BackKeyInRunPausesThenResumes()
    {
        GameManager.Instance.StartBtn();
        // The run is given 3 s so the plane reaches LIVE before Escape pauses it.
        EngineLoop.Run(3f);
        Assert.Equal(Plane.PLANESTATE.LIVE, GameManager.Instance.pc.state);

        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFrame(0.1f);
        Assert.True(GameManager.Instance.isPause);

        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFrame(0.1f);
        Assert.False(GameManager.Instance.isPause);
    }
}
