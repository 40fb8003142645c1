/*
 * Runs the game's screen flow and each play session from one scene-wide component. On enable it
 * waits one frame, finds every canvas and camera by name, loads saved data and shows the title; a
 * loading loop then hands off to the main menu. Every screen change goes through PageSwitch, which
 * turns each canvas and camera pair on or off together, while roomState records the current screen
 * and steers the Escape key and the reward timers. A run starts in StartBtn or ChllageStart and
 * ends in PCDestroied. It then passes through an optional continue, the coin and gem payout and
 * the score and level-up results. ResetCommon finishes it by rebuilding the player plane and
 * routing to the next screen, and many steps are coroutines chained by fixed waits, so their order
 * and delays depend on each other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using System;

public class GameManager : Singleton<GameManager> 
{
	//플래이어 
	[HideInInspector]
	public Transform spawnTr; 				//스폰 포인트 
	/// <summary>
	/// Rebuilt from the object pool by each MakePC call. Its state (LIVE, DEAD, RESET) gates the
	/// back key, slow motion, the reward timers and the end-of-run flow.
	/// </summary>
	public PlaneBase pc; 						//플레이어 스크립트  *
	/// <summary>
	/// Written by GamePauseCtrl and cleared on enable and on death; the back key chooses pause or
	/// resume from it, and the reward timers stop counting while it is true.
	/// </summary>
	[HideInInspector]
	public bool isPause; 

	[HideInInspector]
	public CameraTarget camTarget; 			//타겟팅

	//캔바스 & 카메라  *
	[HideInInspector]
	public GameObject canvasGRP;

	//-title
	[HideInInspector]
	public Canvas canvasTitle;
	/// <summary>
	/// Shown through the _mainUI flag of PageSwitch together with camMainUI; it is the in-play
	/// button layer.
	/// </summary>
	[HideInInspector]
	public Canvas canvasMain; 
	[HideInInspector]
	public Canvas canvasFade; 

	//-mainMenu
	[HideInInspector]
	public Canvas canvasMainMenu; 

	//-garage
	[HideInInspector]
	public Canvas canvasGarage; 
	/// <summary>
	/// Has no flag of its own in PageSwitch: it is shown whenever the garage or the random box page
	/// is shown, and hidden otherwise.
	/// </summary>
	[HideInInspector]
	public Canvas canvasGarageBack; 

	//-challenge
	[HideInInspector]
	public Canvas canvasChallenge;

	//-randombox
	[HideInInspector]
	public Canvas canvasRandomBox;

	//-shop
	[HideInInspector]
	public Canvas canvasShop;

	//-gameOver
	[HideInInspector]
	public Canvas canvasGameOver;

	//-reward
	[HideInInspector]
	public Canvas canvasReward;

	//-daily
	[HideInInspector]
	public Canvas canvasDaily;

	//-log
	[HideInInspector]
	public Canvas canvasLogBook;



	/// <summary>
	/// Each camera below is filled by ComponentGet from a named child of GRP_Cameras and enabled or
	/// disabled in PageSwitch alongside its canvas.
	/// </summary>
	[HideInInspector]
	public Camera camMainPlay; 
	[HideInInspector]
	public Camera camMainUI;
	[HideInInspector]
	public Camera camTitle; 
	[HideInInspector]
	public Camera camFade;
	[HideInInspector]
	public Camera camMainMenu; 
	[HideInInspector]
	public Camera camGarage; 
	/// <summary>
	/// Toggled by the same garage flag as camGarage, so the 3D garage view and its UI always appear
	/// together.
	/// </summary>
	[HideInInspector]
	public Camera camGarage3D; 
	[HideInInspector]
	public Camera camGarageBack; 
	[HideInInspector]
	public Camera camChallenge; 
	[HideInInspector]
	public Camera camRandomBox; 
	[HideInInspector]
	public Camera camRandomBox3D; 
	[HideInInspector]
	public Camera camShop; 
	[HideInInspector]
	public Camera camGameOver;
	[HideInInspector]
	public Camera camReward;
	[HideInInspector]
	public Camera camReward3D;
	[HideInInspector]
	public Camera camDaily;
	[HideInInspector]
	public Camera camLogBook;
	//camGRP
	[HideInInspector]
	public GameObject camGRP; 
	/// <summary>
	/// Animator on Camera_Main_GRP. Tri_ToPlay moves the view into play at run start and
	/// Tri_ToTitle moves it back during reset; camMainPlay and camFollow are looked up beneath it.
	/// </summary>
	[HideInInspector]
	public Animator animMainCamGrp; 

	//광고
	[HideInInspector]
	public Canvas canvasADS; 
	/// <summary>
	/// Hidden at load; this class only ever disables the ads canvas and camera, in PopupExit,
	/// CancleContinueAd and RewarCoinPresent.
	/// </summary>
	[HideInInspector]
	public Camera camADS; 

	//애니메이션
	[HideInInspector]
	public Animator animTitle;
	/// <summary>
	/// Animator on Image_FadeBlack, driven by FadeCtrl and FadeFlashBang through named triggers.
	/// </summary>
	[HideInInspector]
	public Animator animFade; 

	/// <summary>
	/// heightLock is set true on death, and set false again 3 seconds after a continue or at the
	/// start of a reset.
	/// </summary>
	[HideInInspector]
	public CameraFollow camFollow;

	public float maxCamFov = 110f;
	public float minCamFov = 65f;

	/// <summary>
	/// Zero means no continue has been used this run. GameContinue sets it to 1, which lets MakePC
	/// bring the new plane up already LIVE and stops GameOverProcess from offering a second
	/// continue. LevelUpProgress and ReturnBtnResetGame put it back to 0.
	/// </summary>
	int continueCnt; 

	public int maxShieldVal = 2;

	/// <summary>
	/// Fetched lazily from the DataManager object the first time OnOffFps runs.
	/// </summary>
	FPSDisplay fpsDisp; 

	/// <summary>
	/// Zeroed on enable and in ResetCommon, so each run starts from a clean count.
	/// </summary>
	[HideInInspector]
	public int missileCnt; 
	[HideInInspector]
	public int hitAreaInEnemyCnt; 

	[HideInInspector]
	public bool isUpGGuideOn; 

	/// <summary>
	/// ProgressCtrl only reads these two: it pushes currProgVal to the progress bar every frame and
	/// ends only once loadingDone becomes true.
	/// </summary>
	public bool loadingDone; 
	public float currProgVal;

	/// <summary>
	/// Seconds of live, unpaused play since the last timed coin; a coin is earned each time it
	/// reaches cntTimeCoin (15 seconds). The gem pair below works the same way with a 60-second
	/// period.
	/// </summary>
	float currTimeCoin; 
	float cntTimeCoin = 15; 
	float currTimeGem;
	float cntTimeGem = 60;

	public Text textTimmerCoin;
	public Text textTimmerGem;
	public Image imgCoin; 
	public Image imgGem;  
	public Text textRewardGetCoin; // 플레이 중 얻을 수 있는 보상 코인량
	public Text textRewardGetGem; // 플레이 중 얻을 수 있는 보상 코인량
	/// <summary>
	/// Counts earned during the current run, reset when the timer coroutines start and paid into
	/// the wallet one unit at a time by TimeReward.
	/// </summary>
	int getRewardCoin; 
	int getRewardGem; 

	public Animator animGetReCoin; //코인이미지 애니
	public Animator animGetReGem; //코인이미지 애니
	public Animator animTimeReward;

	public Text textCoinVal; //코인 개수 표시
	public Text textGemVal; //젬 개수 표시

	public Text textGetCoin; //플레이에서 얻은 코인 개수 표시
	public Text textGetGem; //플레이에서 얻은 코인 개수 표시
	public GameObject grpGoods; 
	public GameObject grpTimeRewardBox;
	/// <summary>
	/// False at run start and set true one second later when the timers begin; TimeReward pays out
	/// only if it is true, so ending the run within that second skips the payout.
	/// </summary>
	bool isTimeReward;

	[HideInInspector]
	public Joystick joyStick; 

	/// <summary>
	/// Capacity of the slow-motion gauge; currSlowVal starts full at this value, and slow motion
	/// can only start when the gauge is full.
	/// </summary>
	float slowVal = 10;
	float currSlowVal;
	bool isSlow;
	/// <summary>
	/// True from the start of slow motion until 0.5 seconds after normal speed is restored in
	/// SlowValDown.
	/// </summary>
	public bool isEvasion;

	/// <summary>
	/// Makes the main-menu back key a two-step quit: the first press shows the quit popup, the
	/// second quits.
	/// </summary>
	bool isQuitPop; 

	/// <summary>
	/// These bonus flags are consumed in InGarageRoomDelay, where each true flag shows one popup
	/// and is then cleared.
	/// </summary>
	[HideInInspector]
	public bool isPayBonus;
	[HideInInspector]
	public bool isDailyBonus;
	[HideInInspector]
	public bool isChallBonus;

	[HideInInspector]
	public bool isUFOGet; 

	public bool isLackCoin; 

	/// <summary>
	/// Row of the result bar list that the player picked last; DailyGiftRoomDelay and
	/// DailyGiftResult read it after DailyGiftRoom or a reward call has stored it.
	/// </summary>
	int lineIndex; 

	// 일일 보상 값.
	[HideInInspector]
	public DailyGiftCtrl.GIFTTYPE dailyGiftType; 
	[HideInInspector]
	public int dailyGiftVal; 

	/// <summary>
	/// Selects the shop scroll position in ShopBtn and is reset to 0 there, so a plain ShopBtn call
	/// after any other entry opens at the top.
	/// </summary>
	int shopY; 

	public enum ROOMSTATE
	{	MAIN,
		PLAY,
		GARAGE,
		CHALLENGE,
		OPTION,
		RANDOMBOX,
		SHOP,
		REWARD,
		DAILYGIFT,
		LOGBOOK
	}
	/// <summary>
	/// Current screen. The back key, PopupExit and both reward timer loops branch on it, and the
	/// timers run only while it is PLAY.
	/// </summary>
	public ROOMSTATE roomState; 

	public enum PLAYTYPE
	{	BASIC,
		TIMEATT,
		MISSILE,
		ONEKILL,
		SLIME
	}
	/// <summary>
	/// Mode of the current run; it decides which best score is shown and saved and whether
	/// challenge medals are checked. ResetCommon sets it back to BASIC.
	/// </summary>
	public PLAYTYPE playType; 
		
	public const int PLANE_COIN_PRICE = 200; 
	public const int PLANE_GEM_PRICE = 100; 

	#region ...Mono..

	/// <summary>
	/// Unity calls this when the app is sent to the background or brought back. The pause UI opens
	/// only during a live run, but the time scale is stopped for every screen. On resume the time
	/// scale goes back to 1 without regard to isPause.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause){
			// 게임 오버가 아닐때 게임중이면.
			if(roomState == ROOMSTATE.PLAY && pc.state == Plane.PLANESTATE.LIVE){
				UIManager.Instance.AppPause();
			}
			Time.timeScale = 0;
		}
		else{
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// The Escape key is also what Unity reports for the Android back button, so both reach
	/// BackBtnCtrl.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)){
			BackBtnCtrl(); 
		}
	}
	/// <summary>
	/// The branches are tested in order and only the first match runs. A live run toggles pause, a
	/// dead one resets to the menu, and the main menu quits, closes the option or language panel or
	/// steps back in the tutorial. Other rooms return to the main menu; in the garage, an open buy
	/// popup is closed first. On the first tutorial page the key does nothing.
	/// </summary>
	void BackBtnCtrl()
	{
		// 게임 중이면.
		if(roomState == ROOMSTATE.PLAY && pc.state == Plane.PLANESTATE.LIVE){
			//pause가 아니면.
			if(!isPause){
				// pause 호출.
				UIManager.Instance.PauseBtn();
			}else{
				// replay 호출.
				UIManager.Instance.ReturnBtn();
			}
		}
		//게임 오버 상태면.
		else if(roomState == ROOMSTATE.PLAY && pc.state == Plane.PLANESTATE.DEAD){
			// On the game-over screen the back key acts like the result screen's button that
			// returns to the menu.
			GameOverResetGame();
		}
		// main 상태 이면.
		else if(roomState == ROOMSTATE.MAIN && !UIManager.Instance.isOptionOut && !UIManager.Instance.isTutoOn && !UIManager.Instance.isLangOn){
			// 종료 팝업 없으면 
			if(!isQuitPop){
				UIManager.Instance.animMainMenuCanvas.SetTrigger("Tri_Quit");
				isQuitPop = true; 
			}else{ // 있으면. 
				//quit
				QuitGame(true);
			}
		}
		// 옵션 패널 상태.
		else if(roomState == ROOMSTATE.MAIN && UIManager.Instance.isOptionOut && !UIManager.Instance.isLangOn ){
			// 이전 화면으로. 
			UIManager.Instance.OnClickOptionBtn();
		}
		// 언어 패널 상태. 
		else if(roomState == ROOMSTATE.MAIN && !UIManager.Instance.isOptionOut && UIManager.Instance.isLangOn ){
			// 이전 화면으로.
			UIManager.Instance.languageCtrl.PopUpClose();
		}
		// 튜토리얼 패널 상태 .
		else if(roomState == ROOMSTATE.MAIN && UIManager.Instance.isTutoOn ){
			// 첫 화면이 아니면. 
			if(!UIManager.Instance.tutorialCtrl.isFirst){
				// 이전 화면으로. 
				UIManager.Instance.tutorialCtrl.PageClose();
			}
		}
		// 도감 화면.
		else if(roomState == ROOMSTATE.LOGBOOK){
			// 이전 화면으로.
			UIManager.Instance.LogBook(false);
		}
		// 상점 화면. 
		else if(roomState == ROOMSTATE.SHOP){
			// 이전 화면으로. 
			ToMainBackBtn();
		}
		// 격납고 화면. 
		else if(roomState == ROOMSTATE.GARAGE){
			// 구매 팝업 열려있으면. 
			if(GarageManager.Instance.isBuyPlanePop){
				// 구매 팝업만 닫는다. 이전 화면으로.
				GarageManager.Instance.CloseBuyPlane();
			}else{
				// 이전 화면으로. 
				ToMainBackBtn();
			}
		}
		// 도전 화면. 
		else if(roomState == ROOMSTATE.CHALLENGE){
			// 이전 화면으로. 
			ChallengeExit();
		}
	}

	/// <summary>
	/// Passing false hides the quit popup and clears isQuitPop, so the next back press asks again
	/// instead of quitting.
	/// </summary>
	public void QuitGame(bool isQuit)
	{
		if(isQuit){
			Application.Quit();
		}else{
			UIManager.Instance.animMainMenuCanvas.SetTrigger("Tri_QuitCancle");
			isQuitPop = false; 
		}
	}
	#endregion ...Mono..

	#region ...기본 세팅..

	/// <summary>
	/// Resets per-session counters and state synchronously, then leaves the scene lookups and data
	/// loading to LoadDelay.
	/// </summary>
	void OnEnable()
	{
		missileCnt = 0;
		hitAreaInEnemyCnt = 0;
		continueCnt = 0; 
		currSlowVal = slowVal; 

		roomState = ROOMSTATE.MAIN;
		isPause = false; 

		imgCoin.fillAmount = 0; 

		getRewardCoin = 0;


		StartCoroutine(LoadDelay());
	}
	/// <summary>
	/// Waits one frame before setup. The order matters: ComponentGet must fill every canvas and
	/// camera reference before DataProcess and GameFirstStart use them.
	/// </summary>
	IEnumerator LoadDelay()
	{
		yield return null; 

		ComponentGet();

		DataProcess();

		GameFirstStart();
	}
	public void LoadingProgress()
	{
		StartCoroutine(ProgressCtrl());
	}
	/// <summary>
	/// Updates the progress bar once per frame until loadingDone is true, then runs EndProgress
	/// exactly once.
	/// </summary>
	IEnumerator ProgressCtrl()
	{
		UIManager.Instance.grpProgress.SetActive(true);
		while(!loadingDone){
			UIManager.Instance.ProgressBarCtrl(currProgVal);
			yield return null;
		}
		EndProgress();
	}
	/// <summary>
	/// Starts purchases, pushes achievements and requests a banner for players without the no-ads
	/// purchase. It then fades out and back in over 0.6 seconds while GotoMainMenu switches pages
	/// under the black screen.
	/// </summary>
	public void EndProgress()
	{
		IAPManager.Instance.IAPStarter();
		AchievReflash();

		if(!DataManager.Instance.gameData.noAD){
			ADMobCtrl.Instance.RequestBanner();
		}
		
		FadeCtrl(true, true, 0.6f);
		GotoMainMenu();
	}
	/// <summary>
	/// Builds the player plane and opens the main menu. The upgrade guide shows only when it has
	/// never been shown and the selected character has collected at least 30 coins. Its flag is
	/// saved at once, so the guide appears a single time.
	/// </summary>
	public void GotoMainMenu()
	{
		MakePC();
		ChallengeManager.Instance.NewCheck();

		StartCoroutine(MainMenuEnter());

		// 가이드 출력.
		if(!DataManager.Instance.gameData.guideUpgrade && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getCoins >= 30){
			StartCoroutine(GuideDelay());
			isUpGGuideOn = true; 
			// Text Setting.
			TutorialCtrl.Instance.texGuide3L1.text = LanguageInput.Instance.guide3L1;
			TutorialCtrl.Instance.texGuide3L2.text = LanguageInput.Instance.guide3L2;
			TutorialCtrl.Instance.texGuide4L1.text = LanguageInput.Instance.guide4L1;
			TutorialCtrl.Instance.texGuide4L2.text = LanguageInput.Instance.guide4L2;
			// Save
			DataManager.Instance.gameData.guideUpgrade = true;
			DataManager.Instance.Save();
		}
		SoundManager.Instance.PlaneBaseSound(8);
	}
	/// <summary>
	/// Moves the dark overlay right after the option button and then moves the garage button to the
	/// overlay's index, so the two sit next to each other in draw order; after 0.5 seconds the
	/// speech bubble and overlay appear.
	/// </summary>
	IEnumerator GuideDelay()
	{
		UIManager.Instance.guideBlack.transform.SetSiblingIndex(UIManager.Instance.btnOptionTr.GetSiblingIndex()+1);
		UIManager.Instance.garageBtnTr.SetSiblingIndex(UIManager.Instance.guideBlack.transform.GetSiblingIndex());
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.speech3.SetActive(true);
		UIManager.Instance.guideBlack.SetActive(true);
		UIManager.Instance.animSpeech3.SetTrigger("Tri_In");
	}
	/// <summary>
	/// The 0.5-second wait lands inside the 0.6-second fade started by EndProgress, so the camera
	/// and page switch happen while the screen is dark. First-time players get the tutorial after
	/// another 0.3 seconds instead of the banner.
	/// </summary>
	IEnumerator MainMenuEnter()
	{
		yield return new WaitForSeconds(0.5f);
		camTitle.enabled = false;
		camMainPlay.enabled = true;

		PageSwitch(false, true, false, false, false, false, false, false, false, false, false);
		roomState = ROOMSTATE.MAIN;
		UIManager.Instance.MainMenuAnim(true);

		if(DataManager.Instance.gameData.isFirst){
			// 튜토리얼을 위한 ui 셋팅.
			yield return new WaitForSeconds(0.3f);
			UIManager.Instance.TutorialOn(true);
		}else{
			//배너 광고 요청.
			if(!DataManager.Instance.gameData.noAD){
				ADMobCtrl.Instance.BannerDisplay(true);
			}
		}
	}
	/// <summary>
	/// Opens the challenge room 0.1 seconds after a challenge run is reset.
	/// </summary>
	IEnumerator ChallengeEnter()
	{
		yield return new WaitForSeconds(0.1f);
		ChallengeBtn();
	}
	/// <summary>
	///  * pc 생성 체크 *
	/// 현재 pc의 위치를 저장 후 비활성화 한다.
	/// scriptable Object 에서 현재 선택된 plane의 정보.
	///  pc의 정보 수정.
	/// </summary>
	public void MakePC()
	{
		// The first plane spawns at the spawn point. Later ones take the background patch's x and
		// z at the spawn height, and the old plane goes back to the pool before the new one is
		// taken.
		Vector3 pPos; 
		if(pc == null){
			pPos = spawnTr.position;
		}else{
			Vector3 patchPos = BackGroundManager.Instance.ccPatchTr.position;
			pPos = new Vector3(patchPos.x, spawnTr.position.y, patchPos.z);
			ObjectPoolManager.Instance.Free(pc.gameObject);
		}
		//pc 생성.

		DataInfo.PlaneData planeData = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].pDatas[DataManager.Instance.gameData.selPlaneId]; 
		// HP is set from the saved hpLv, and power is powLv times 4 plus the prefab's base power;
		// for example powLv 3 with base power 10 gives 22.
		pc = ObjectPoolManager.Instance.Get(DataManager.Instance.planes.pcPlanes[DataManager.Instance.gameData.selPlaneId].name).GetComponent<PlaneBase>();
		pc.maxHP = pc.currMaxHP = pc.currHP = planeData.hpLv; 
		pc.currPow = (planeData.powLv*4) + pc.power; 
		pc.transform.position = pPos;
		pc.transform.rotation = spawnTr.rotation;
		// The joystick reference is taken only from the first plane built and kept after that.
		if(joyStick == null){
			joyStick = pc.joyStick;
		}
		WaveManager.Instance.pc = pc; 
		// After a continue the plane must come up LIVE immediately, because no GameStartSystem
		// call follows.
		if(continueCnt==1){
			pc.state = Plane.PLANESTATE.LIVE;
		}
		BackGroundManager.Instance.StartStage(true);

		UIManager.Instance.UIRemake();

		camFollow.target = pc.camTarget;
	}
	/// <summary>
	/// Every lookup is by hierarchy name, so renaming a scene object under GRP_Canvas or
	/// GRP_Cameras leaves the matching lookup without a result and the GetComponent call on it
	/// fails.
	/// </summary>
	void ComponentGet()
	{		
		//캔바스
		canvasGRP = GameObject.Find("GRP_Canvas");
		//-title
		canvasTitle = canvasGRP.transform.Find("Canvas_Title").GetComponent<Canvas>();
		canvasMain = canvasGRP.transform.Find("Canvas_Main").GetComponent<Canvas>();
		canvasFade = canvasGRP.transform.Find("Canvas_Fade").GetComponent<Canvas>();

		//-mainMenu
		canvasMainMenu = canvasGRP.transform.Find("Canvas_MainMenu").GetComponent<Canvas>();

		//-garage
		canvasGarage = canvasGRP.transform.Find("Canvas_Garage").GetComponent<Canvas>();
		canvasGarageBack = canvasGRP.transform.Find("Canvas_GarageBack").GetComponent<Canvas>();

		//-challenge
		canvasChallenge = canvasGRP.transform.Find("Canvas_Challenge").GetComponent<Canvas>();

		//-randombox
		canvasRandomBox = canvasGRP.transform.Find("Canvas_RandomBox").GetComponent<Canvas>();

		//-shop
		canvasShop = canvasGRP.transform.Find("Canvas_Shop").GetComponent<Canvas>();

		//-gameOver
		canvasGameOver = canvasGRP.transform.Find("Canvas_GameOver").GetComponent<Canvas>();

		//-reward
		canvasReward = canvasGRP.transform.Find("Canvas_Reward").GetComponent<Canvas>();

		//-daily
		canvasDaily = canvasGRP.transform.Find("Canvas_DailyGift").GetComponent<Canvas>();

		//-log
		canvasLogBook = canvasGRP.transform.Find("Canvas_LogBook").GetComponent<Canvas>();


		//카메라
		camGRP = GameObject.Find("GRP_Cameras");
		animMainCamGrp = camGRP.transform.Find("Camera_Main_GRP").GetComponent<Animator>();
		camMainPlay = animMainCamGrp.transform.Find("Cam_Play/Camera_Main").GetComponent<Camera>(); 
		camMainUI = camGRP.transform.Find("Camera_UI").GetComponent<Camera>(); 
		camTitle = camGRP.transform.Find("Camera_Title").GetComponent<Camera>(); 
		camFade = camGRP.transform.Find("Camera_Fade").GetComponent<Camera>(); 
		camMainMenu = camGRP.transform.Find("Camera_MainMenu").GetComponent<Camera>(); 
		camGarage = camGRP.transform.Find("Camera_Garage_UI").GetComponent<Camera>(); 
		camGarage3D = camGRP.transform.Find("Camera_Garage_3D").GetComponent<Camera>(); 
		camGarageBack = camGRP.transform.Find("Camera_Garage_Base").GetComponent<Camera>(); 
		camChallenge = camGRP.transform.Find("Camera_Challenge").GetComponent<Camera>(); 
		camRandomBox = camGRP.transform.Find("Camera_RandomBox").GetComponent<Camera>();
		camRandomBox3D = camGRP.transform.Find("Camera_RandomBox_3D").GetComponent<Camera>(); 
		camShop = camGRP.transform.Find("Camera_Shop").GetComponent<Camera>(); 
		camGameOver = camGRP.transform.Find("Camera_GameOver").GetComponent<Camera>(); 
		camReward = camGRP.transform.Find("Camera_Reward").GetComponent<Camera>(); 
		camReward3D = camGRP.transform.Find("Camera_Reward_3D").GetComponent<Camera>(); 
		camDaily = camGRP.transform.Find("Camera_DailyGift").GetComponent<Camera>(); 
		camLogBook = camGRP.transform.Find("Camera_LogBook").GetComponent<Camera>(); 
		camFollow = animMainCamGrp.transform.Find("Cam_Play").GetComponent<CameraFollow>(); 
		camTarget = GameObject.FindObjectOfType<CameraTarget>();

		canvasADS = canvasGRP.transform.Find("Canvas_ADS").GetComponent<Canvas>(); 
		camADS = camGRP.transform.Find("Camera_ADS").GetComponent<Camera>(); 

		// The ads canvas and camera start hidden.
		canvasADS.enabled = false;
		camADS.enabled = false;

		//애니메이션
		animTitle = canvasTitle.GetComponent<Animator>(); 
		animFade = canvasFade.transform.Find("Image_FadeBlack").GetComponent<Animator>(); 

		//플레이어 
		spawnTr = GameObject.Find("PlaneSpawn").GetComponent<Transform>();
	}
	/// <summary>
	/// Data가 없으면 gamedata 초기화후 저장.
	/// Data가 있으면 gamedata loading. 
	/// </summary>
	void DataProcess()
	{
		// 초기화 데이터 셋팅.
		DataManager.Instance.ResetGameData(true);
		// 불러오기. 
		DataManager.Instance.Load();
		// Defaults are written first and the saved data is loaded over them; the new-record flag
		// is cleared so a fresh session never starts out claiming a record.
		DataManager.Instance.isNewRecord = false;

		// 재화 표시. 
		UIManager.Instance.GoodsDisp();

		// 격납고 초기화.
		GarageManager.Instance.MakeGarageData();

		// PopUp check - 격납고와 챌린지 다녀온 후 획득 비행기. 
		ADSManager.Instance.PopCheck();
	}
	/// <summary>
	/// 게임 시작 -no ads.
	/// camMainPlay 끄기.
	/// mainui 끄기.
	/// fade out
	/// title in.
	/// </summary>
	void GameFirstStart()
	{
		// Turns the play camera off and shows only the title, starting from black and fading in
		// after 0.2 seconds.
		camMainPlay.enabled = false; 
		PageSwitch(true, false, false, false, false, false, false, false, false, false, false);
		FadeCtrl(false, true, 0.2f);
		animTitle.SetTrigger("Tri_In");
	}
	/// <summary>
	/// fade 효과. 
	/// 1. out -> in
	/// 2. out 
	/// 3. in
	/// </summary>
	/// <param name="isOut">If set to <c>true</c> is out.</param>
	/// <param name="isIn">If set to <c>true</c> is in.</param>
	/// <param name="delay">Delay.</param>
	public void FadeCtrl(bool isOut, bool isIn, float delay)
	{
		// Only three combinations act: out and in fades out and back in after the delay, out alone
		// fades out, and in alone snaps to black then fades in. Passing false for both does
		// nothing.
		if(isOut && isIn){
			StartCoroutine(FadeInOut(delay));
		}
		if(isOut && !isIn){
			animFade.SetTrigger("Tri_FadeOut");
		}
		if(!isOut && isIn){
			StartCoroutine(FadeIn(delay));
		}
	}
	IEnumerator FadeInOut(float delay)
	{
		animFade.SetTrigger("Tri_FadeOut");
		yield return new WaitForSeconds(delay);
		animFade.SetTrigger("Tri_FadeIn");
	}
	IEnumerator FadeIn(float delay)
	{
		animFade.SetTrigger("Tri_Black");
		yield return new WaitForSeconds(delay);
		animFade.SetTrigger("Tri_FadeIn");
	}

	public void FadeFlashBang(int val)
	{
		// Values other than 0, 1 and 2 trigger no flash.
		if(val == 0){
			animFade.SetTrigger("Tri_FlashBang");
		}else if(val == 1){
			animFade.SetTrigger("Tri_FlashBang1");
		}else if(val == 2){
			animFade.SetTrigger("Tri_FlashBang2");
		}
	}
	/// <summary>
	/// 씬에 그려질 ui, camera를 bool 타입으로 정해준다.
	/// 씬 전환을 위한 함수.
	/// </summary>
	public void PageSwitch( bool _title, bool _mainMenu, bool _mainUI, bool _garage, bool _challenge, bool _randombox, 
		                     bool _shop, bool _gameOver, bool _reward, bool _daily, bool _logbook)
	{
		// The 11 flags follow the order of the parameter list, and each one sets its canvas and
		// its camera (or cameras) to the same value, so any page not passed as true is hidden. For
		// example, GameStartSystem passes true only for main menu and main UI.
		canvasTitle.enabled = _title;
		camTitle.enabled = _title; 

		canvasMainMenu.enabled = _mainMenu; 
		camMainMenu.enabled = _mainMenu; 

		// ui버튼 관련 캔버스,카메라.
		canvasMain.enabled = _mainUI; 
		camMainUI.enabled = _mainUI; 

		// 격납고 관련 캔버스, 카메라. 
		canvasGarage.enabled = _garage; 
		camGarage.enabled = _garage; 
		camGarage3D.enabled = _garage; 

		canvasChallenge.enabled = _challenge; 
		camChallenge.enabled = _challenge; 

		canvasRandomBox.enabled = _randombox; 
		camRandomBox.enabled = _randombox; 
		camRandomBox3D.enabled = _randombox; 

		if(_randombox || _garage){
			canvasGarageBack.enabled = true; 
			camGarageBack.enabled = true; 
		}else{
			camGarageBack.enabled = false; 
			canvasGarageBack.enabled = false; 
		}

		canvasShop.enabled = _shop; 
		camShop.enabled = _shop; 

		canvasGameOver.enabled = _gameOver; 
		camGameOver.enabled = _gameOver; 

		canvasReward.enabled = _reward; 
		camReward.enabled = _reward; 
		camReward3D.enabled = _reward;

		canvasDaily.enabled = _daily; 
		camDaily.enabled = _daily; 

		canvasLogBook.enabled = _logbook; 
		camLogBook.enabled = _logbook; 
	}

	#endregion ...기본 세팅.

	#region ...버튼 , 인게임 진행시스템..

	/// <summary>
	/// 게임 시작.
	/// </summary>
	public void StartBtn()
	{
		// Timed rewards stay off until TimeRewardStart turns them on one second later.
		isTimeReward = false;
		playType = PLAYTYPE.BASIC;

		UIManager.Instance.isHpMake = true; 
		UIManager.Instance.isBullMake = true; 
		// Starts the basic waves and shows the selected character's best score.
		WaveManager.Instance.StartWave();
		UIManager.Instance.textBest.text = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].bestScore.ToString();

		// The task popup appears one second in, only when there are current tasks.
		if(TaskManager.Instance.currTasks.Count > 0){
			StartCoroutine(TaskSys());
		}

		UIManager.Instance.OnDanger(false);
		//앱 활성화 시 Banner광고 
		if(!DataManager.Instance.gameData.noAD){
			ADMobCtrl.Instance.BannerDisplay(false);
		}

		// GameStartSystem switches the pages and sets roomState to PLAY, which the reward timers
		// started below need in order to keep looping.
		GameStartSystem();
		GamePlaySoundStart();

		grpTimeRewardBox.SetActive(false);
		StartCoroutine(TimeRewardStart());
	}
	public void GamePlaySoundStart()
	{
		StartCoroutine(StartSound());
	}
	/// <summary>
	/// Plays the click, then 0.2 seconds later the plane sound, and lowers the background music to
	/// half volume.
	/// </summary>
	IEnumerator StartSound()
	{
		SoundManager.Instance.OnClick(2);
		yield return new WaitForSeconds(0.2f);
		SoundManager.Instance.StartPlane();
		SoundManager.Instance.adoSourceBG.volume = 0.5f;
	}
	IEnumerator TaskSys()
	{
		yield return new WaitForSeconds(1f);
		UIManager.Instance.TaskPopUpStart(true);
	}
	/// <summary>
	/// After one second both timer coroutines start; they run side by side and stop by themselves
	/// when roomState leaves PLAY.
	/// </summary>
	IEnumerator TimeRewardStart()
	{
		yield return new WaitForSeconds(1f);
		isTimeReward = true;
		grpTimeRewardBox.SetActive(true);

		StartCoroutine(TimeRewardCoinSys());
		StartCoroutine(TimeRewardGemSys());
	}
	/// <summary>
	/// 도전 모드 시작.
	/// </summary>
	public void ChllageStart(int idx)
	{
		// Index 1 is time attack, 2 missile evasion, 3 one-hit-one-kill and 4 slime attack. Any
		// other value runs only the shared steps, with playType left unchanged.
		grpTimeRewardBox.SetActive(false);
		isTimeReward = false; 
		// 타임어택
		if(idx == 1){
			playType = PLAYTYPE.TIMEATT;
			WaveManager.Instance.StartTimeAttack();

			UIManager.Instance.textBest.text = DataManager.Instance.gameData.bestChall1.ToString();
		}
		// 미사일 회피 
		else if(idx == 2){
			playType = PLAYTYPE.MISSILE;
			WaveManager.Instance.StartMissile();
			UIManager.Instance.textBest.text = DataManager.Instance.gameData.bestChall2.ToString();
			// The missile and one-kill modes start the plane at 0.5 HP instead of its upgraded
			// maximum.
			pc.currHP = 0.5f; 
		}
		// 원턴 원킬 
		else if(idx == 3){
			playType = PLAYTYPE.ONEKILL;
			WaveManager.Instance.StartOneHitOneKill();
			UIManager.Instance.textBest.text = DataManager.Instance.gameData.bestChall3.ToString();
			pc.currHP = 0.5f; 
		}
		// 슬라임 어택 
		else if(idx == 4){
			playType = PLAYTYPE.SLIME;
			WaveManager.Instance.StartSlimeAttack();
			UIManager.Instance.textBest.text = DataManager.Instance.gameData.bestChall4.ToString();
		}
		StartCoroutine(TimeRewardStart());

		UIManager.Instance.ChallTitleUI(idx);
		GameStartSystem();
	}

	/// <summary>
	/// Shared start for the basic mode and every challenge. The per-run data is reset before the
	/// plane is set LIVE and roomState becomes PLAY, so scores and timers start from zero.
	/// </summary>
	void GameStartSystem()
	{
		UIManager.Instance.UIDisplayCheck();
		ItemManager.Instance.upItemChance = 0; 

		// 조이스틱 재활성화.
		joyStick.StartJoystick();

		//scoreProgress 초기화.
		DataManager.Instance.ResetGameData(false);

		// mainUI on mainMenu off
		PageSwitch(false, true, true, false, false, false, false, false, false, false, false);
		// pause btn on
		UIManager.Instance.pauseBtn.SetActive(true);
		// 카메라 시작 연출.
		UIManager.Instance.MainMenuAnim(false);
		animMainCamGrp.SetTrigger("Tri_ToPlay");

		// PC 애니메이션 시작. 
		pc.anim.SetFloat("F_Rnd", UnityEngine.Random.Range(0,4));
		pc.anim.SetTrigger("Tri_Start");

		pc.PCCamShake();

		pc.state = Plane.PLANESTATE.LIVE;
		// 조작 가능 상태로 변경.
		roomState = ROOMSTATE.PLAY;

		// missile off 
		UIManager.Instance.missileUI.SetActive(false);

		LogBookManager.Instance.FlightHourCheck(true); 
		StartCoroutine(MissileUIDelay());
	}
	/// <summary>
	/// The missile UI stays hidden for the first 2 seconds of a run and is then shown only for
	/// planes that can fire missiles.
	/// </summary>
	IEnumerator MissileUIDelay()
	{		
		yield return new WaitForSeconds(2f);
		// missile on.
		if(pc.isMissPlane){
			UIManager.Instance.missileUI.SetActive(true); 
		}else{
			UIManager.Instance.missileUI.SetActive(false);
		}
	}

	/// <summary>
	/// enter 소리관련  - 버튼 */*
	/// </summary>
	public void EnterSoundCtrl()
	{
		SoundManager.Instance.OnClick(0);
		SoundManager.Instance.BGSoundOff( );
	}
	/// <summary>
	/// 격납고 열기.
	/// garageInTargetPos.
	/// 현재 방에 대한 처리.
	/// 화면전환.
	/// 애니메이션 실행 
	/// </summary>
	public void GarageBtn(bool fromRndBox)
	{

		// Coming from the random box, the click sound is skipped and the random box room is closed
		// through OutRoom before the state changes.
		UIManager.Instance.animMainMenuCanvas.SetTrigger("Tri_Out");

		GarageManager.Instance.GarageInTargetPositionSet(fromRndBox);

		if(roomState == ROOMSTATE.RANDOMBOX){
			RandomBoxManager.Instance.OutRoom();
		}

		//격납고으로 룸 상태 변경. 
		roomState = ROOMSTATE.GARAGE; 

		LevelIconCtrl.Instance.TargetDateRead(DataManager.Instance.gameData.selPlaneId);
		GarageManager.Instance.PlaneInfoDisp(DataManager.Instance.gameData.selPlaneId);
		StartCoroutine(InGarageRoomDelay());

		//가이드 작동.
		if(isUpGGuideOn){
			UIManager.Instance.animSpeech3.SetTrigger("Tri_Out");
			UIManager.Instance.speech3.SetActive(false);
			UIManager.Instance.guideBlack.SetActive(false);
			UIManager.Instance.speech4.SetActive(true);
			UIManager.Instance.animSpeech4.SetTrigger("Tri_In");
			UIManager.Instance.garageBlack.SetActive(true);
			UIManager.Instance.animGarageBlack.SetTrigger("Tri_In3");
		}

		// 격납고 버튼을 눌렀을때.
		if(!fromRndBox){
			EnterSoundCtrl();
		}

		// 배너 광고 off
		if(!DataManager.Instance.gameData.noAD){
			ADMobCtrl.Instance.BannerDisplay(false);
		}
	}
	/// <summary>
	/// The page switch waits 0.3 seconds and the bonus popups another 0.8 seconds. Each pending
	/// bonus shows one popup and log entry, with a coin value of 5 or 2, and its flag is then
	/// cleared so it is never shown twice.
	/// </summary>
	IEnumerator InGarageRoomDelay()
	{
		yield return new WaitForSeconds(0.3f);

		PageSwitch(false, false, false, true, false, false, false, false, false, false, false);
		yield return new WaitForSeconds(0.8f);

		// 일일 보상 출력.
		if(isDailyBonus){
			MakePopUpRecord(LanguageInput.Instance.popDailyPlane, 5, 1);
			isDailyBonus = false;
		}
		// 도전 보상 출력.
		if(isChallBonus){
			MakePopUpRecord(LanguageInput.Instance.popChallPlane, 5, 1);
			isChallBonus = false;
		}
		// 결제 보상.
		if(isPayBonus){
			MakePopUpRecord(LanguageInput.Instance.popBonusPlane, 2, 1);
			isPayBonus = false; 
		}
		if(isUFOGet){
			MakePopUpRecord(LanguageInput.Instance.popUfoGet, 2, 1);
			isUFOGet = false; 
		}

	}
	/// <summary>
	/// 도감 화면으로
	/// </summary>
	public void LogBookEnter()
	{
		UIManager.Instance.animMainMenuCanvas.SetTrigger("Tri_Out");
		roomState = ROOMSTATE.LOGBOOK;
		StartCoroutine(InLogBookDelay());
	}
	/// <summary>
	/// Switches to the log book after 0.3 seconds and fires a popup ad if ADSManager has one
	/// queued.
	/// </summary>
	IEnumerator InLogBookDelay()
	{
		yield return new WaitForSeconds(0.3f);
		PageSwitch(false, false, false, false, false, false, false, false, false, false, true);
		//배너 광고 off
		if(!DataManager.Instance.gameData.noAD){
			ADMobCtrl.Instance.BannerDisplay(false);
		}

		if(ADSManager.Instance.popUpFire){
			PopupAD();
		}
	}
	/// <summary>
	/// 도전 선택 
	/// </summary>
	public void ChallengeBtn()
	{
		// Hides the challenge guide bubble if it is showing, then enters the challenge room after
		// 0.3 seconds.
		UIManager.Instance.animMainMenuCanvas.SetTrigger("Tri_Out");
		roomState = ROOMSTATE.CHALLENGE;
		StartCoroutine(InChallRoomDelay());

		if(ChallengeManager.Instance.isChallGuide){
			UIManager.Instance.animSpeech5.SetTrigger("Tri_Out");
			UIManager.Instance.speech5.SetActive(false);
			UIManager.Instance.guideBlack.SetActive(false);
		}
		EnterSoundCtrl();
	}
	IEnumerator InChallRoomDelay()
	{
		yield return new WaitForSeconds(0.3f);
		//배너 광고 off
		if(!DataManager.Instance.gameData.noAD){
			ADMobCtrl.Instance.BannerDisplay(false);
		}

		//[활성화]
		System.GC.Collect();
		ChallengeManager.Instance.EnterRoom(true);
		// * challenge in 애니메이션 video 이벤트 *
		PageSwitch(false, false, false, false, true, false, false, false, false, false, false);
	}
	/// <summary>
	/// 도전 모드 -> main
	/// </summary>
	public void ChallengeExit()
	{
		ChallengeManager.Instance.EnterRoom(false);
		// ToMain is invoked by its name as a string, so renaming that method would make this call
		// silently do nothing.
		Invoke("ToMain", 0.3f); 

		SoundManager.Instance.OnClick(1);
		SoundManager.Instance.PlaneBaseSound(8);
	}
	/// <summary>
	/// 격납고, 상점에서 메인으로...
	/// </summary>
	public void ToMainBackBtn()
	{
		SoundManager.Instance.OnClick(1);
		SoundManager.Instance.PlaneBaseSound(8);
		ToMain();
	}
	/// <summary>
	/// Shows the main menu. Coming from the random box, that room is closed through OutRoom first.
	/// The same one-time upgrade-guide check as in GotoMainMenu runs here, and the banner comes
	/// back for players without the no-ads purchase.
	/// </summary>
	void ToMain()
	{
		//[활성화]
		PageSwitch(false, true, false, false, false, false, false, false, false, false, false);

		if(roomState == ROOMSTATE.RANDOMBOX){
			RandomBoxManager.Instance.OutRoom();
		}
		roomState = ROOMSTATE.MAIN;
		UIManager.Instance.MainMenuAnim(true);


		UIManager.Instance.animMainCanvas.SetTrigger("Tri_OutIdle");

		//가이드 표시.
		//가이드 작동.
		if(!DataManager.Instance.gameData.guideUpgrade && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getCoins >= 30){
			StartCoroutine(GuideDelay());
			isUpGGuideOn = true; 
			// Text Setting.
			TutorialCtrl.Instance.texGuide3L1.text = LanguageInput.Instance.guide3L1;
			TutorialCtrl.Instance.texGuide3L2.text = LanguageInput.Instance.guide3L2;
			TutorialCtrl.Instance.texGuide4L1.text = LanguageInput.Instance.guide4L1;
			TutorialCtrl.Instance.texGuide4L2.text = LanguageInput.Instance.guide4L2;
			// Save
			DataManager.Instance.gameData.guideUpgrade = true;
			DataManager.Instance.Save();
		}

		//배너 광고 on
		if(!DataManager.Instance.gameData.noAD){
			ADMobCtrl.Instance.BannerDisplay(true);
		}
	}
	/// <summary>
	/// 랜덤 박스로.
	/// </summary>
	public void RandomBoxBtn()
	{
		//[활성화]
		PageSwitch(false, false, false, false, false, true, false, false, false, false, false);
		// The time-attack bar is hidden so it cannot show over the random box.
		UIManager.Instance.timeAttBar.SetActive(false);

		roomState = ROOMSTATE.RANDOMBOX;
		RandomBoxManager.Instance.InRandomBoxRoom();

		SoundManager.Instance.OnClick(0);
	}
	/// <summary>	
	/// 격납고 나가기.  상점으로. 
	/// </summary>
	public void RndBoxToShop()
	{
		// Too few coins opens the shop at position 5 (offset 3000); otherwise at position 6
		// (offset 5500).
		if(isLackCoin){
			shopY = 5; 
		}else{
			shopY = 6; 
		}
		ShopBtn();
	}
	/// <summary>
	/// 상점으로.
	/// </summary>
	public void ShopBtn()
	{
		//[활성화]
		PageSwitch(false, false, false, false, false, false, true, false, false, false, false);

		// shopY picks the scroll offset: 0 is the top and 1 to 4 also dim the screen through
		// BlackCtrl. Values above 6 leave the scroll where it was.
		if(shopY == 0){ // gem
			ShopManager.Instance.RectPosReset(0);
		}else if(shopY == 1){ // coinshop1
			ShopManager.Instance.BlackCtrl(true);
			ShopManager.Instance.RectPosReset(0);
		}
		else if(shopY == 2){ //coinshop2
			ShopManager.Instance.BlackCtrl(true);
			ShopManager.Instance.RectPosReset(1740);
		}
		else if(shopY == 3){ //noads
			ShopManager.Instance.BlackCtrl(true);
			ShopManager.Instance.RectPosReset(2385);
		}
		else if(shopY == 4){ // all
			ShopManager.Instance.BlackCtrl(true);
			ShopManager.Instance.RectPosReset(4340);
		}
		else if(shopY == 5){ // gem
			ShopManager.Instance.RectPosReset(3000);
		}	
		else if(shopY == 6){ // 상점 - 전체.
			ShopManager.Instance.RectPosReset(5500);
		}	
		// 랜덤 박스에서 왔을때 처리. 
		if(roomState == ROOMSTATE.RANDOMBOX){
			RandomBoxManager.Instance.OutRoom();
		}
		roomState = ROOMSTATE.SHOP;
		shopY = 0; 
		SoundManager.Instance.OnClick(0);
	}
	/// <summary>
	///  이어하기 
	/// </summary>
	public void GameContinue()
	{
		// Set before MakePC runs so the rebuilt plane comes up LIVE. The 0.3-second fade matches
		// the 0.3-second wait in MakePcDelay, so the plane is replaced behind the black screen.
		continueCnt = 1; 
		FadeCtrl(false, true, 0.3f );
		StartCoroutine(MakePcDelay());
	}
	IEnumerator MakePcDelay()
	{
		PageSwitch(false, false, true, false, false, false, false, false, false, false, false);
		yield return new WaitForSeconds(0.3f);
		MakePC();
		StartCoroutine(ContinueDelay());
		pc.state = Plane.PLANESTATE.LIVE;
		UIManager.Instance.pauseBtn.SetActive(true);
	}
	/// <summary>
	/// Declining the continue ad goes back to the game-over page, hides the ads layer and starts
	/// the timed reward payout.
	/// </summary>
	public void CancleContinueAd()
	{	
		PageSwitch(false, false, false, false, false, false, false, true, false, false, false);
		canvasADS.enabled = false;
		camADS.enabled = false;

		StartCoroutine(TimeReward());

	}
	/// <summary>
	/// Waves resume and the camera height is unlocked 3 seconds after a continue, giving the player
	/// time before enemies return.
	/// </summary>
	IEnumerator ContinueDelay()
	{
		yield return new WaitForSeconds(3f); 
		WaveManager.Instance.isWaveRun = true;
		camFollow.heightLock = false;
	}
	/// <summary>
	/// 무적상태.
	/// </summary>
	public void TimeSlow(bool _isOn)
	{
		// 죽어 있을때는 작동 안됨.
		if(pc.state == Plane.PLANESTATE.LIVE){
			if(_isOn){
				if(currSlowVal >= slowVal)
				{
					UIManager.Instance.timeBar.enabled = true;
					Time.timeScale = 0.3f; 
					isSlow = true;
					StartCoroutine(SlowValDown());
				}
			}else{
				Time.timeScale = 1.0f;
				isSlow = false;
				StartCoroutine(SlowValUp());
			}
		}
	}
	/// <summary>
	/// Time.deltaTime is scaled, so at time scale 0.3 the gauge drains about 30 × 0.3 = 9 units per
	/// real second. A full gauge of 10 therefore lasts about 1.1 real seconds. The loop also ends
	/// early on release or on death.
	/// </summary>
	IEnumerator SlowValDown()
	{
		pc.EvasionFlight(true);
		isEvasion = true;
		pc.targetFov = 30; 
		while(currSlowVal > 0 && isSlow && pc.state == Plane.PLANESTATE.LIVE)
		{
			currSlowVal -= Time.deltaTime*30;
			yield return null;
			UIManager.Instance.timeBar.fillAmount = currSlowVal/slowVal;
		}
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(0.5f); 
		isEvasion = false;
		pc.EvasionFlight(false);
	}
	/// <summary>
	/// Refills at slowVal units per second at normal speed, so an empty gauge of 10 is full again
	/// in about one second. The bar is hidden only once it is full or the plane is no longer alive.
	/// </summary>
	IEnumerator SlowValUp()
	{
		while(currSlowVal < slowVal && !isSlow && pc.state == Plane.PLANESTATE.LIVE)
		{
			currSlowVal += Time.deltaTime*slowVal;
			yield return null;
			UIManager.Instance.timeBar.fillAmount = currSlowVal/slowVal;
		}
		if(currSlowVal >= slowVal || pc.state != Plane.PLANESTATE.LIVE){
			UIManager.Instance.timeBar.enabled = false; 
		}
	}
	/// <summary>
	/// pc destroy 소리 나면. 
	/// </summary>
	public void PCDestroied()
	{
		// Restores normal speed, in case the plane died during slow motion, and stops the waves.
		// The camera height is locked before the game-over sequence starts.
		Time.timeScale = 1f;
		WaveManager.Instance.StopAllWave(false);
		camFollow.heightLock = true; 
		pc.mainCamAnim.SetTrigger("Tri_Idle");

		UIManager.Instance.pauseBtn.SetActive(false);
		isPause = false; 
		StartCoroutine(GameOverProcess());
	}
	/// <summary>
	/// After a 3-second wait, a continue is offered only for basic runs with a score of at least 30
	/// and no continue used yet. Otherwise a queued popup ad runs, or the reward payout starts
	/// directly. The item cleanup after the wait runs in both cases.
	/// </summary>
	IEnumerator GameOverProcess()
	{
		// 게임오버 task 
		if(playType == PLAYTYPE.BASIC && TaskManager.Instance.currTasks.Count > 0){
			UIManager.Instance.TaskPopUpStart(false);
		}

		PageSwitch(false, false, false, false, false, false, false, true, false, false, false);
		grpGoods.SetActive(false);

		if(DataManager.Instance.score >= 30 && continueCnt == 0 && playType == PLAYTYPE.BASIC){
			yield return new WaitForSeconds(3f);
			UIManager.Instance.ContinueCntDown(true);
		}else{
			yield return new WaitForSeconds(3f);
			if(ADSManager.Instance.popUpFire){
				PopupAD();
			}else{
				StartCoroutine(TimeReward());
			}
		}

		UpItemGroup.Instance.ResetGetItem();
		UseItemGroup.Instance.RemoveAllIcons(); 
		UIManager.Instance.OnDanger(false);
	}
	/// <summary>
	/// fade out 시작. 결과 보상화면으로 넘어간다. 
	/// </summary>
	public IEnumerator TimeReward()
	{
		// Pays the timed rewards one unit at a time, 0.1 seconds apart, updating the counters as
		// they fall. For example, 3 coins and 1 gem take 1 + 0.3 + 0.1 + 0.7 = 2.1 seconds before
		// ScoreDisp runs. Without timed rewards it waits one frame and goes straight to the score.
		if(isTimeReward){
			grpGoods.SetActive(true);
			animTimeReward.SetTrigger("Tri_In");
			textGetCoin.text = getRewardCoin.ToString();
			textGetGem.text = getRewardGem.ToString();

			yield return new WaitForSeconds(1f);
			while(getRewardCoin > 0){
				// 골드 재화 카운트
				DataManager.Instance.CoinCtrl(1);
				getRewardCoin--;
				textGetCoin.text = getRewardCoin.ToString();
				yield return new WaitForSeconds(0.1f);
			}
			while(getRewardGem > 0){
				// 젬 재화 카운트
				DataManager.Instance.GemCtrl(1);
				getRewardGem--;
				textGetGem.text = getRewardGem.ToString();
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.7f);
			grpGoods.SetActive(false);
			animTimeReward.SetTrigger("Tri_Out");

			ScoreDisp();
		}else{
			yield return null;
			ScoreDisp();
		}
	}
	/// <summary>
	/// Stops the waves, shows the score, stops flight-time logging and works out challenge medals
	/// for non-basic runs. The new-record flag decides whether the best-score animation plays and
	/// which of the five saved bests is overwritten. The flag is then cleared.
	/// </summary>
	public void ScoreDisp()
	{
		SoundManager.Instance.adoSourceBG.volume = 0.3f;

		WaveManager.Instance.StopAllWave(true);
		UIManager.Instance.resultScore.text = DataManager.Instance.score.ToString();
		UIManager.Instance.timeAttBar.SetActive(false);
		LogBookManager.Instance.FlightHourCheck(false);

		if(playType != PLAYTYPE.BASIC){
			ChallengeManager.Instance.MedalCalcul(DataManager.Instance.score);
		}

		if(DataManager.Instance.isNewRecord){
			UIManager.Instance.animScore.SetTrigger("Tri_BestIn");
			if(playType == PLAYTYPE.BASIC){
				DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].bestScore = DataManager.Instance.score;
			}else if(playType == PLAYTYPE.TIMEATT){
				DataManager.Instance.gameData.bestChall1 = DataManager.Instance.score; 
			}else if(playType == PLAYTYPE.MISSILE){
				DataManager.Instance.gameData.bestChall2 = DataManager.Instance.score; 
			}else if(playType == PLAYTYPE.ONEKILL){
				DataManager.Instance.gameData.bestChall3 = DataManager.Instance.score;
			}else if(playType == PLAYTYPE.SLIME){
				DataManager.Instance.gameData.bestChall4 = DataManager.Instance.score;
			}
			DataManager.Instance.Save();
		}else{
			UIManager.Instance.animScore.SetTrigger("Tri_In");
		}
		DataManager.Instance.isNewRecord = false; 

		StartCoroutine(LevelUpProgress());
	}
	/// <summary>
	/// Clears continueCnt for the next run, shows the kill counts and runs the level-up
	/// calculation. It then checks the challenge unlocks and first gold medals and saves once at
	/// the end.
	/// </summary>
	IEnumerator LevelUpProgress()
	{
		yield return new WaitForSeconds(0.5f);

		continueCnt = 0; 
		UIManager.Instance.resultKillCnt.text = DataManager.Instance.killCnt.ToString(); 
		UIManager.Instance.resultNextLvKillCnt.text = DataManager.Instance.gameData.nextLvKillCnt.ToString();
		UIManager.Instance.resultCurrKillCnt.text = DataManager.Instance.gameData.currLvKillCnt.ToString();
		UIManager.Instance.animCalculLevelUp.SetTrigger("Tri_In");

		yield return new WaitForSeconds(0.1f);
		LevelUpManager.Instance.CalculateLevelUp();

		yield return new WaitForSeconds(0.1f); 

		if(DataManager.Instance.gameData.isFullLv){
			ResultBarCtrl.Instance.ResultMake();	
		}
		// 도전 중 획득한 도전의 증표 2단계 해금. 
		if(playType == PLAYTYPE.TIMEATT){
			if(ChallengeManager.Instance.resultMedal == 1 || ChallengeManager.Instance.resultMedal == 2){
				if(DataManager.Instance.gameData.isChall2 == false){
					StartCoroutine(ChallMissileUnLock());
				}
			}
		}
		// 이번 판이 도전모드였고.
		// 타임 어택이었고. 
		// 금메달 이상 이었고. 
		// 이전에 해당 캐릭터가 타임어택 골드메달을 획득하지 않았다면.
		if(playType == PLAYTYPE.TIMEATT && ChallengeManager.Instance.resultMedal == 2 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isChallTimeAttGold == false){
			// 타임 어택을. bool을 true.
			// 도전 팝업 on. 
			DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isChallTimeAttGold = true;
			MakePopUpRecord(LanguageInput.Instance.popTimeAtt, 7,1);
			isChallBonus = true;
		}
		// 이번 판이 도전모드였고.
		// 미사일 회피 였고
		// 금메달 이상 이었고. 
		// 이전에 해당 캐릭터가 미사일 회피 골드메달을 획득하지 않았다면.
		if(playType == PLAYTYPE.MISSILE && ChallengeManager.Instance.resultMedal == 2 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isChallMissGold == false){
			// 미사일 회피.
			// 도전 팝업 on. 
			DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isChallMissGold = true;
			MakePopUpRecord(LanguageInput.Instance.popAvoidMissile, 7,1);
			isChallBonus = true;
		}
		// 이번 판이 도전모드였고.
		// 원킬 원턴 이였고
		// 금메달 이상 이었고. 
		// 이전에 해당 캐릭터가 원킬원턴 골드메달을 획득하지 않았다면.
		if(playType == PLAYTYPE.ONEKILL && ChallengeManager.Instance.resultMedal == 2 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isChallOneKillGold == false){
			// 원킬 원턴. 
			// 도전 팝업 on. 
			DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isChallOneKillGold = true;
			MakePopUpRecord(LanguageInput.Instance.popOneHit, 7,1);
			isChallBonus = true;
		}
		// 이번 판이 도전모드였고.
		// 슬라임 어택 이였고
		// 금메달 이상 이었고. 
		// 이전에 해당 캐릭터가 슬라임 어택 골드메달을 획득하지 않았다면.
		if(playType == PLAYTYPE.SLIME && ChallengeManager.Instance.resultMedal == 2 && DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isChallSlimeGold == false){
			// 슬라임 어택. 
			// 도전 팝업 on. 
			DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isChallSlimeGold = true;
			MakePopUpRecord(LanguageInput.Instance.popSlimeAtt, 7,1);
			isChallBonus = true;
		}


		// Tasks reset only after basic runs; challenge runs leave them as they were.
		if(playType == PLAYTYPE.BASIC){
			TaskManager.Instance.ResetTask();
		}

		DataManager.Instance.Save();
	}
	IEnumerator ChallMissileUnLock()
	{
		yield return new WaitForSeconds(3f);
		ChallengeManager.Instance.ChallengeUnlock(2);
	}
	/// <summary>
	/// 팝업 셋팅.
	/// </summary>
	public void MakePopUpRecord(string message, int _coin, int barColor)
	{
		SoundManager.Instance.PopupOn();
		UIManager.Instance.PopupFire(message);
		LogBookManager.Instance.MakeHistory(message, System.DateTime.Now, _coin, barColor);
	}
	/// <summary>
	/// game * title
	/// 레벨업 & 팝업 다운 & animReset.
	/// 광고 체크.
	/// 리셋 후 
	/// </summary>
	public void GameOverResetGame()
	{
		// Returns from the result screen to the menu: result animations are reset behind a
		// one-second fade, and ResetCommon(0) picks the destination.
		UIManager.Instance.resultDownBtns.SetActive(false);
		ResultBarCtrl.Instance.BarAnimStart(false);

		roomState = ROOMSTATE.MAIN;
		FadeCtrl(true, true, 1f);

		UIManager.Instance.animScore.SetTrigger("Tri_Reset");
		UIManager.Instance.animCalculLevelUp.SetTrigger("Tri_Reset");
		StartCoroutine(ResetCommon(0));
		SoundManager.Instance.OnClick(1); 

		SoundManager.Instance.BGSoundOff();
	}
	/// <summary>
	/// title * replay
	/// 레벨업 & 팝업 다운
	/// 광고 체크.
	/// 리셋 .
	/// </summary>
	public void ReturnBtnResetGame()
	{
		// Time Scale 리셋.
		Time.timeScale = 1f; 
		// Quits a run from the pause menu. It restores normal speed, stops the waves and clears
		// the items, then resets through ResetCommon(0) like a finished run.
		roomState = ROOMSTATE.MAIN;

		UpItemGroup.Instance.ResetGetItem();
		UseItemGroup.Instance.RemoveAllIcons(); 

		UIManager.Instance.timeAttBar.SetActive(false);
		WaveManager.Instance.StopAllWave(true);

		UseItemGroup.Instance.RemoveAllIcons();

		// task 초기화.
		if(playType == PLAYTYPE.BASIC){
			TaskManager.Instance.ResetTask();
		}
		
		continueCnt = 0;
		FadeCtrl(true, true, 1f);

		StartCoroutine(ResetCommon(0));
	}
	public void AchievReflash()
	{
		// Each achievement is pushed only while the stored progress is below its target: 3000 or
		// 10000 kills, 100 mines and 40 planes. Master progress is (level − 1) × 5 + levStep, so
		// level 3 at step 2 sends 12. All five best scores are then posted to their leaderboards.
		DataInfo.GameData data = DataManager.Instance.gameData;
		if(data.chars[data.selChar].kill < 3000){
			GPGSManager.Instance.AchievElitePilot(data.chars[data.selChar].kill);
		}
		if(data.chars[data.selChar].kill < 10000){
			GPGSManager.Instance.AchievGodOfDogfight(data.chars[data.selChar].kill);
		}
		if(data.chars[data.selChar].mineDestroy < 100){
			GPGSManager.Instance.AchievMineHunter(data.chars[data.selChar].mineDestroy);
		}
		if(data.getPlanes.Count < 40){
			GPGSManager.Instance.AchievCollector(data.getPlanes.Count);
		}
		GPGSManager.Instance.AchievMaster((data.chars[data.selChar].level-1)*5 + data.chars[data.selChar].levStep);

		GPGSManager.Instance.LeaderBoardMainGameSet(data.chars[data.selChar].bestScore);
		GPGSManager.Instance.LeaderBoardTimeAttackSet(data.bestChall1);
		GPGSManager.Instance.LeaderBoardAvoidMissileSet(data.bestChall2);
		GPGSManager.Instance.LeaderBoardOneHitOneKillSet(data.bestChall3);
		GPGSManager.Instance.LeaderBoardSlimeAttackSet(data.bestChall4);
	}
	/// <summary>
	/// reset 관련 공통 함수.
	/// </summary>
	IEnumerator ResetCommon (int idx)
	{
		// camerafollow off.
		camFollow.heightLock = false; 
		missileCnt = 0; 
		hitAreaInEnemyCnt = 0; 

		// 업적 갱신.
		AchievReflash();
		yield return new WaitForSeconds(0.1f);

		UIManager.Instance.LevelUpProgressBar();
		animMainCamGrp.SetTrigger("Tri_ToTitle");
		pc.state = Plane.PLANESTATE.RESET; 
		pc.mainCamAnim.SetTrigger("Tri_Idle");

		yield return new WaitForSeconds(0.1f);

		DataManager.Instance.ResetGameData(false);
		DataManager.Instance.Save();
		System.GC.Collect();

		if(idx == 0){
			// 어떤 화면으로 보낼지 토글 정리. 
			// 일단 기본 화면으로.
			if(playType == PLAYTYPE.BASIC){
				// A boss plane earned in a basic run is granted through the random machine and
				// shown in the garage instead of the main menu. Its flag is cleared and saved so
				// it is granted only once.
				if(DataManager.Instance.gameData.getBossPlane){ 
					DataManager.Instance.gameData.getBossPlane = false; 
					RandomBoxManager.Instance.RandomMachine(false, 5, true);
					GarageBtn(true);
					UIManager.Instance.animJigsaw.SetTrigger("Tri_Get");
					SoundManager.Instance.PlanePick();
					DataManager.Instance.Save();
				}else{
					GotoMainMenu();
				}
			}else{// 격납고 화면으로 보낸다. 
				// Challenge runs return to the garage when a first-gold bonus was earned,
				// otherwise to the challenge room.
				ChallengeManager.Instance.NewCheck();
				if(isChallBonus){
					RandomBoxManager.Instance.RandomMachine(false, 3, true);
					GarageBtn(true);
				}else{
					StartCoroutine(ChallengeEnter());
				}
			}
		}
		else if(idx == 1){ // 랜덤 박스로 보낸다.
			RandomBoxBtn();
		}
		else if(idx == 2){ //격납고
			GarageBtn(true);
		}
		else if(idx == 3){ //상점 
			ShopBtn();
		}

		MakePC();
		playType = PLAYTYPE.BASIC;
		yield return new WaitForSeconds(1f);
		UIManager.Instance.animMainCanvas.SetTrigger("Tri_OutIdle");
	}

	/// <summary>
	/// 광고
	/// </summary>
	public void ContinueAd()
	{
		// Players with the no-video-ads purchase skip the video and get the continue through
		// ADResult directly.
		UIManager.Instance.ContinueCntDown(false);
		ADSManager.Instance.state = ADSManager.ADState.CONTINUE;
		if(!DataManager.Instance.gameData.noVideoADS){
			ADSManager.Instance.RewardAds();
		}else{
			ADSManager.Instance.ADResult();
		}

		SoundManager.Instance.OnClick(0);
	}
	/// <summary>
	/// Declining the continue goes straight to the timed reward payout.
	/// </summary>
	public void NoContinue()
	{
		SoundManager.Instance.OnClick(1);
		UIManager.Instance.ContinueCntDown(false);
		StartCoroutine(TimeReward());
	}
	public void PopupAD()
	{
		ADSManager.Instance.state = ADSManager.ADState.POPUP;
		ADSManager.Instance.PoupAds();
	}
	public void PopupExit()
	{
		// Restores the page that matches the current room after a popup ad closes; other rooms
		// keep whatever pages are active, and the ads layer is hidden in every case.
		if(roomState == ROOMSTATE.PLAY){
			PageSwitch(false, false, false, false, false, false, false, true, false, false, false);
		}
		else if(roomState == ROOMSTATE.LOGBOOK){
			PageSwitch(false, false, false, false, false, false, false, false, false, false, true);
		}
		else if(roomState == ROOMSTATE.MAIN){
			PageSwitch(false, true, false, false, false, false, false, false, false, false, false);
		}
		canvasADS.enabled = false;
		camADS.enabled = false;
	}
	/// <summary>
	/// After the wait, opens the reward room and plays the coin effect for type 0 or the gem effect
	/// for type 1.
	/// </summary>
	IEnumerator ToRewardRoom(float waitTime, int type)
	{
		yield return new WaitForSeconds(waitTime);
		PageSwitch(false, false, false, false, false, false, false, false, true, false, false);
		roomState = ROOMSTATE.REWARD; 
		// 0 코인. 1 젬.
		if(type == 0){
			RewardRoomManager.Instance.CoinRewardEffect();
		}else if(type == 1){
			RewardRoomManager.Instance.GemRewardEffect();
		}		
	}
	/// <summary>
	/// Returns from the reward room to the game-over page and refreshes the result rows; roomState
	/// goes back to PLAY, the state the result screen uses.
	/// </summary>
	public void CloseRewardRoom()
	{
		RewardRoomManager.Instance.backBtn.SetActive(false);
		PageSwitch(false, false, false, false, false, false, false, true, false, false, false);
		roomState = ROOMSTATE.PLAY; 
		RewardRoomManager.Instance.animRewardTxt.SetTrigger("Tri_Reset");
		ResultBarCtrl.Instance.RewardLineReflash();
		SoundManager.Instance.OnClick(1);
	}
	public void NoADGetCoin()
	{
		PageSwitch(false, false, false, false, false, false, false, true, false, false, false);
		roomState = ROOMSTATE.PLAY; 
		ResultBarCtrl.Instance.RewardLineReflash();
	}
	/// <summary>
	/// 카메라 쉐이크를 멈춘다.
	/// </summary>
	public void GamePauseCtrl(bool _isPause)
	{
		isPause = _isPause;
		if(isPause){
			pc.mainCamAnim.SetTrigger("Tri_Idle");
		}else{
			pc.mainCamAnim.SetTrigger("Tri_Run");
		}
	}
	#endregion ...버튼 , 인게임 진행시스템.

	#region ...result..
	#region ...result 버튼.
	/// <summary>
	/// 레벨 보상 - 레이어
	/// </summary>
	/// <param name="index">Index.</param>
	public void LevelUpResult(int index)
	{
		// Pays the stored level-up reward as coins, then clears it so the same reward cannot be
		// claimed twice.
		ResultReward(DataManager.Instance.gameData.lvUPReward, index, 0.5f, 0);
		DataManager.Instance.gameData.lvUPReward = 0; 
		DataManager.Instance.gameData.isGetlvUpReward = false;
	}
	/// <summary>
	/// free 7번째 코인.
	/// </summary>
	public void FreeCoinPresent(int index)
	{
		// Gives 50 coins and sets the next free coin five hours ahead in UTC.
		ResultBarCtrl.Instance.isFreeCoin = false;
		ResultReward(50, index, 0.5f, 0);
		DataManager.Instance.gameData.freeCoinTime = System.DateTime.UtcNow.AddHours(5);

	}
	/// <summary>
	/// 일일 보상 창
	/// </summary>
	/// <param name="index">Index.</param>
	public void DailyGiftRoom(int index)
	{
		lineIndex = index; 
		StartCoroutine(DailyGiftRoomDelay());
	}
	/// <summary>
	/// Hides the chosen result row, builds the daily gift bars and opens the daily page after 0.5
	/// seconds.
	/// </summary>
	IEnumerator DailyGiftRoomDelay()
	{		
		ResultBarCtrl.Instance.madeBars[lineIndex].BarAnim(false);
		DailyGiftCtrl.Instance.MakeDailyGiftBars();
		UIManager.Instance.resultDownBtns.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		roomState = ROOMSTATE.DAILYGIFT;
		PageSwitch(false, false, false, false, false, false, false, false, false, true, false);
	}
	public void ToRandomBoxRoom()
	{
		UIManager.Instance.resultDownBtns.SetActive(false);
		ResultBarCtrl.Instance.BarAnimStart(false);
		FadeCtrl(false, true, 0.3f);

		roomState = ROOMSTATE.RANDOMBOX;

		UIManager.Instance.animScore.SetTrigger("Tri_Reset");
		UIManager.Instance.animCalculLevelUp.SetTrigger("Tri_Reset");
		StartCoroutine(ResetCommon(1));
	}

	/// <summary>
	/// 결과 광고보고 보상받기
	/// </summary>
	public void RewardCoinAd(int index)
	{
		// Stores the chosen row on both classes before the video ad plays, so the reward code can
		// find it afterwards.
		lineIndex = index; 
		RewardRoomManager.Instance.lineIndex = lineIndex; 
		ADSManager.Instance.state = ADSManager.ADState.REWARD_COIN;
		ADSManager.Instance.RewardAds();
	}
	public void RewarCoinPresent(int index)
	{
		canvasADS.enabled = false;
		camADS.enabled = false;
		lineIndex = index; 
		RewardRoomManager.Instance.lineIndex = lineIndex;
		// 서버광고 재생 준비, 보상 전달, 광고 시작. 
		ResultReward(50, lineIndex, 0, 0);
		// 다음 시간 셋팅.
		ResultBarCtrl.Instance.timeGetCoinAD = System.DateTime.Now.AddMinutes(6);
	}
	public void DailyGiftResult()
	{
		// Coins and gems go through the reward room, while a plane triggers the random machine and
		// the garage flow. The claim is then stored with today's date and playDay is advanced.
		if(dailyGiftType == DailyGiftCtrl.GIFTTYPE.COIN){
			ResultReward(dailyGiftVal, lineIndex, 0, 0);
		}
		if(dailyGiftType == DailyGiftCtrl.GIFTTYPE.GEM){
			ResultReward(dailyGiftVal, lineIndex, 0, 1);
		}
		if(dailyGiftType == DailyGiftCtrl.GIFTTYPE.PLANE){
			DailyRewardGetPlane();
		}
		DataManager.Instance.gameData.isGetDailyReward = false;
		DataManager.Instance.gameData.getDailyTime = DateTime.Now;
		DataManager.Instance.gameData.playDay++;
		// Hours left until local midnight; for example, at 15:40 it is 24 − 15 = 9.
		ResultBarCtrl.Instance.nextDailyTime = 24-DateTime.Now.Hour; 
		SoundManager.Instance.OnClick(3);
	}
	/// <summary>
	/// 리워드 코인 & 젬을 받으러 리워드 룸에 들어간다.
	/// </summary>
	public void ResultReward(int val, int index, float waitTime, int rewardType)
	{
		RewardRoomManager.Instance.rewardVal = val; 
		RewardRoomManager.Instance.lineIndex = index; 
		// On the daily gift screen the result rows are not visible, so the row animation and
		// buttons are left alone.
		if(roomState != ROOMSTATE.DAILYGIFT){
			ResultBarCtrl.Instance.madeBars[index].BarAnim(false);
			UIManager.Instance.resultDownBtns.SetActive(false);
		}
		StartCoroutine(ToRewardRoom(waitTime,rewardType));

	}
	/// <summary>
	/// Flashes the screen, grants a plane through the random machine and resets to the garage with
	/// ResetCommon(2); isDailyBonus makes the garage show the daily popup.
	/// </summary>
	void DailyRewardGetPlane()
	{
		FadeFlashBang(1);
		UIManager.Instance.resultDownBtns.SetActive(false);
		ResultBarCtrl.Instance.BarAnimStart(false);
		UIManager.Instance.animScore.SetTrigger("Tri_Reset");
		UIManager.Instance.animCalculLevelUp.SetTrigger("Tri_Reset");
		isDailyBonus = true;
		RandomBoxManager.Instance.RandomMachine(false, 1, true);
		StartCoroutine(ResetCommon(2));
	}
	/// <summary>
	/// 상점 or 게임 재시작 
	/// </summary>
	public void OnClickResultAD(int idx)
	{
		// Sets shopY so that ResetCommon(3), through ShopBtn, opens the shop at the requested
		// position.
		shopY = idx; 
		UIManager.Instance.resultDownBtns.SetActive(false);
		ResultBarCtrl.Instance.BarAnimStart(false);

		FadeCtrl(true, true, 1f);
		UIManager.Instance.animScore.SetTrigger("Tri_Reset");
		UIManager.Instance.animCalculLevelUp.SetTrigger("Tri_Reset");
		StartCoroutine(ResetCommon(3));
	}
	#endregion ...result 버튼 .
	#endregion ...result..

	#region ..보상 관련..
	/// <summary>
	/// fps guage.
	/// </summary>
	public void OnOffFps()
	{
		if(fpsDisp == null){
			fpsDisp = DataManager.Instance.transform.GetComponent<FPSDisplay>();
		}
		// Toggles the FPS display on and off with each call.
		if(fpsDisp.enabled){
			fpsDisp.enabled = false;
		}
		else{
			fpsDisp.enabled = true; 
		}
	}
	// 획득 타이머 및 이미지, 텍스트 조절. 
	IEnumerator TimeRewardCoinSys()
	{ 	
		// Each frame of live, unpaused play adds deltaTime, and the fill shows the share of the 15
		// seconds passed. For example, after 6 seconds the fill is 0.4 and the text reads 9.0. At
		// 15 seconds a coin is added, the timer restarts and the loop waits 0.5 seconds. While
		// paused or dead it rechecks every second, and once roomState leaves PLAY the fill is
		// cleared.
		currTimeCoin = 0f;
		getRewardCoin = 0;
		textRewardGetCoin.text = getRewardCoin.ToString();
		while(roomState == ROOMSTATE.PLAY){
			if(!isPause && pc.state == Plane.PLANESTATE.LIVE){
				textTimmerCoin.text = (cntTimeCoin - currTimeCoin).ToString("N1");
				yield return null; 
				if(currTimeCoin < cntTimeCoin){
					imgCoin.fillAmount = (currTimeCoin%cntTimeCoin)/cntTimeCoin;
					currTimeCoin += Time.deltaTime;
				}else{
					currTimeCoin = 0; 
					textTimmerCoin.text = "0";
					imgCoin.fillAmount = 1;
					getRewardCoin++; 
					animGetReCoin.SetTrigger("Tri_Get2");
					textRewardGetCoin.text = getRewardCoin.ToString();
					SoundManager.Instance.GetItem(0);
					yield return new WaitForSeconds(0.5f);
				}
			}else{
				yield return new WaitForSeconds(1f);
			}
		}
		imgCoin.fillAmount = 0; 
	}
	IEnumerator TimeRewardGemSys()
	{ 	
		// Works like the coin timer with a 60-second period: after 45 seconds the fill is 0.75 and
		// the text reads 15.0.
		currTimeGem = 0f;
		getRewardGem = 0;
		textRewardGetGem.text = getRewardGem.ToString();
		while(roomState == ROOMSTATE.PLAY){
			if(!isPause && pc.state == Plane.PLANESTATE.LIVE){
				textTimmerGem.text = (cntTimeGem - currTimeGem).ToString("N1");
				yield return null; 
				if(currTimeGem < cntTimeGem){
					imgGem.fillAmount = (currTimeGem%cntTimeGem)/cntTimeGem;
					currTimeGem += Time.deltaTime;
				}else{
					currTimeGem = 0; 
					textTimmerGem.text = "0";
					imgGem.fillAmount = 1;
					getRewardGem++; 
					animGetReGem.SetTrigger("Tri_Get2");
					textRewardGetGem.text = getRewardGem.ToString();
					SoundManager.Instance.GetItem(0);
					yield return new WaitForSeconds(0.5f);
				}
			}else{
				yield return new WaitForSeconds(1f);
			}
		}
		imgGem.fillAmount = 0; 
	}

	#endregion ..보상 관련..
}
