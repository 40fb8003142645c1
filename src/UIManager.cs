/*
 * Drives the game's HUD and menu screens. It builds HP icons and the bullet bar from the player
 * plane's stats, copies coin and gem totals into other managers' text fields, and runs timed
 * displays as coroutines: the combo window, the boss approach bar, the continue countdown and the
 * time-attack timer. Awake caches the original sizes and finds mainCanvas, which OnEnable then
 * reads; UIRemake waits 0.1 s before rebuilding. Challenge setup sets isHpMake and isBullMake, and
 * UIDisplayCheck later applies them. Pause, option and guide handlers fire animator triggers and
 * reorder siblings so the right panel draws on top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIManager : Singleton<UIManager> 
	{
		public GameObject hpbarGroup;
		public Transform groupHpTr;
		public GameObject bulletBarGroup;
		public Image imgBulletBar;
		public RectTransform imgBulletBarBgRec;
		/// <summary>
		/// Authored size of the bullet bar background, read once in Awake; BulletUIBlend scales
		/// only the height by the plane's bulletBarRatio and keeps this width.
		/// </summary>
		private float bulletbarW;
		private float bulletbarH;

		public Text textCoinVal;
		public Text textGemVal;
		public Text textCombo;
		public Text textComboOut;
		public Text textScore;
		public Text textBest;

		public GameObject grpBombHit;
		public Text textBombHitVal;
		[HideInInspector] public Animator animBombHit;

		private Image imgComboFill;
		public GameObject groupCombo;
		/// <summary>
		/// Length in seconds of the current combo window. ComboStart picks 7, 3 or 10 by play type,
		/// and ComboSys divides the time left by it to get the fill.
		/// </summary>
		private float comboRemainTime = 10;
		private Animator animCombo;

		public GameObject groupKillCnt;
		public Text killCnt;
		private Animator killCntAnim;
		public GameObject newRecord;
		public GameObject messEmpty;
		public Text messItemInfo;
		private Animator newRecAnim;
		private Animator animMessEmpty;
		private Animator animMessItemInfo;
	/// <summary>
	/// Time-attack limit in seconds. TimeAttTimeCtrl clamps currTime to the range 0 to this value.
	/// </summary>
	[HideInInspector] private float maxTime = 60f;
		
		/// <summary>
		/// True while a ComboSys loop is running, so further ComboStart calls only push
		/// overComboTime later instead of starting a second loop.
		/// </summary>
		private bool isCombo = false;
		/// <summary>
		/// Absolute Time.time at which the combo window closes.
		/// </summary>
		[HideInInspector] public float overComboTime = 0;
		private FireCtrl pcFire;

		// canvas setting
		[HideInInspector] public GameObject mainCanvas;
		[HideInInspector] public CanvasScaler mainCanScal;
		[HideInInspector] public float canvasWidth;
		[HideInInspector] public float canvasHeight;
		/// <summary>
		/// Set by the challenge setup methods and applied to the HP group and bullet bar by
		/// UIDisplayCheck.
		/// </summary>
		[HideInInspector] public bool isHpMake = false;
		[HideInInspector] public bool isBullMake = false;

		// HP panels
		public GameObject hpIconSource;
		/// <summary>
		/// One icon per point of max HP, in order; icon i shows the HP between i and i+1.
		/// </summary>
		List<GameObject> hps;

		public GameObject pauseBtn;

		public Image timeBar;

		public Text textContinueCnt;
		public Animator animGrpContinue;
		public Animator animCalculLevelUp;
		public Animator animPlayScore;

		public Animator animScore;

		public Animator animMainCanvas;
		public Animator animMainMenuCanvas;
		public GameObject resultDownBtns;
		public Text resultScore;
		public Text resultKillCnt;

		public GameObject grpKillExp;
		public Text resultNextLvKillCnt;
		public Text resultCurrKillCnt;
		public GameObject grpProgressBar;
		public Image killCntRatioBar;
		public Image killCntUpdateBar;
		public Image currLevelImg;
		public Image nextLevelImg;
		public Image titleLevelImg;

		public Animator[] animCoinVals;
		public Animator[] animGemVals;

		public bool isCountDown;

		// PopUp
		[Header("---- PopUp ----")]
		public Camera camPouup;
		public Animator animPopup;
		public Text textPopup;
		public Animator animTaskPopup;
		public TutorialCtrl tutorialCtrl;
		public Animator animTutorial;
		public LanguageCtrl languageCtrl;

		// challenge
		[Header("---- PopUp ----")]
		[Space(5)]
		public GameObject grpChallTitle;
		public Text challTitle;
		[HideInInspector] public Animator animChallTitle;

		public GameObject timeAttBar;
		public Image timeLineImg;
	[HideInInspector] public float currTime;
		public Animator animTimeBar;
		public MissileLockIcon lockIcon1;


		public GameObject missileUI;

		//Event
		public GameObject grpProgress;
		public RectTransform progBar;
		public float maxProgress;
		/// <summary>
		/// Full width of progBar, recorded in Awake before the bar is collapsed to zero.
		/// </summary>
		private float progXSize;

		//Option
		public bool isOptionOut;
		public Animator animOption;
		public Image imgVideo;
		[HideInInspector] public bool isTutoOn;
		public Animator animJoyOption;
		[HideInInspector] public bool isLangOn;

		// Guide
		[Header("---- GUIDE ----")]
		[Space(5)]
		public GameObject guideBlack;
		public Transform logBookTr;
		public Transform btnOptionTr;
		public Transform grpOptionTr;
		public Transform garageBtnTr;
		public Transform btnChallTr;
		public GameObject logBookBlack;
		public Animator animLogBookBlack;
		public GameObject garageBlack;
		public Animator animGarageBlack;
		public GameObject speech1; [HideInInspector] public Animator animSpeech1;
		public GameObject speech2; [HideInInspector] public Animator animSpeech2;
		public GameObject speech3; [HideInInspector] public Animator animSpeech3;
		public GameObject speech4; [HideInInspector] public Animator animSpeech4;
		public GameObject speech5; [HideInInspector] public Animator animSpeech5;

		// etc
		[Header("---- ETC ----")]
		[Space(5)]
		public GameObject bossBarObj;
		public Image bossBar;
		public Animator animBossBar;
		public Animator animBossTex;
		public Sprite soundOnImg;
		public Sprite soundOffImg;
		public Image soundBtnImg;

		public GameObject dmgVinet;
		[HideInInspector] public Animator animDmg;
		public Animator animWarningImg;
		public Animator animJigsaw;

		private Joystick joystick;

		/// <summary>
		/// Each combo warning trigger fires once per window; ComboStart clears all three so a
		/// renewed window can warn again.
		/// </summary>
		private bool isWarn1 = false;
		private bool isWarn2 = false;
		private bool isWarn3 = false;

		/// <summary>
		/// Handle kept so ContinueCntDown(false) can stop the running countdown.
		/// </summary>
		Coroutine cntDownCorot;
		Coroutine killCntCorot;

		// ------------------------
		void Awake () 
		{
			imgBulletBar = bulletBarGroup.transform.Find("bar_bullet").GetComponent<Image>();
			imgBulletBarBgRec = bulletBarGroup.transform.Find ("bar_bg").GetComponent<RectTransform> ();
			// Read before anything resizes the background, so later heights are relative to its
			// authored size.
			bulletbarW = imgBulletBarBgRec.sizeDelta.x;
			bulletbarH = imgBulletBarBgRec.sizeDelta.y;
			animCombo = groupCombo.GetComponent<Animator>();
			timeBar.enabled = false;

			// The full width has to be stored before the next line shrinks the bar to zero, which
			// makes the progress bar start empty.
			progXSize = progBar.sizeDelta.x;
			progBar.sizeDelta = new Vector2(0f, progBar.sizeDelta.y);

			grpProgress.SetActive (false);
			// Looked up here because OnEnable, which Unity runs after Awake, reads this canvas's
			// CanvasScaler and its Group_HP child.
			mainCanvas = GameObject.Find ("Canvas_Main");
		}

		/// <summary>
		/// Width is progXSize times val / maxProgress; for example, progXSize 400, maxProgress 50
		/// and val 20 give 160. val is not clamped, so values above maxProgress widen the bar past
		/// progXSize.
		/// </summary>
		public void ProgressBarCtrl(float val) {
			float percent = val / maxProgress;
			float progress = progXSize * percent;
			progBar.sizeDelta = new Vector2 (progress, progBar.sizeDelta.y);
		}

		void OnEnable() 
		{
			// The combo fill is the first Image found under the combo text; ComboSys drives its
			// fillAmount.
			imgComboFill = textCombo.GetComponentInChildren<Image>();

			// Animators are cached and every popup group is hidden, so each enable starts with
			// these panels off.
			groupCombo.SetActive(false);
			killCntAnim = groupKillCnt.GetComponent<Animator>();
			groupKillCnt.SetActive(false);
			newRecAnim = newRecord.GetComponent<Animator>();
			newRecord.SetActive(false);

			animMessEmpty = messEmpty.GetComponent<Animator>();
			messEmpty.SetActive(false);
			animMessItemInfo = messItemInfo.transform.GetComponent<Animator>();
			messItemInfo.gameObject.SetActive(false);

			mainCanScal = mainCanvas.GetComponent<CanvasScaler>();

			groupHpTr = mainCanvas.transform.Find("Group_HP").GetComponent<Transform>();
			resultDownBtns.SetActive (false);

			animChallTitle = grpChallTitle.GetComponent<Animator>();
			grpChallTitle.SetActive(false);

			timeAttBar.SetActive(false);

			camPouup.enabled = true;

			animBombHit = grpBombHit.GetComponent<Animator> ();
			animSpeech1 = speech1.GetComponent<Animator>();
			speech1.SetActive(false);
			animSpeech2 = speech2.GetComponent<Animator>();
			speech2.SetActive(false);
			animSpeech3 = speech3.GetComponent<Animator>();
			speech3.SetActive(false);
			animSpeech4 = speech4.GetComponent<Animator>();
			speech4.SetActive(false);
			animSpeech5 = speech5.GetComponent<Animator>();
			speech5.SetActive(false);

			animDmg = dmgVinet.GetComponent<Animator>();
			dmgVinet.SetActive(false);
			
			guideBlack.SetActive (false);
			logBookBlack.SetActive (false);
			garageBlack.SetActive (false);

			bossBarObj.SetActive (false);
			animBossTex.gameObject.SetActive (false);

			// The button is reset to the on sprite on every enable, whatever
			// SoundManager.isSoundOn holds.
			soundBtnImg.sprite = soundOnImg;

			// Runs last because it needs mainCanScal, which is assigned above.
			CalculCanvas();
		}

		public void UIRemake() {
			StartCoroutine (UIMake());
		}

		IEnumerator UIMake() {
			// The 0.1 s delay lets the plane's HP and bullet stats settle before the icons and
			// bars are built from them.
			yield return new WaitForSeconds (0.1f);

			HPUIMake();
			BulletUIMake();

			LevelUpProgressBar ();
			this.LevelIconCtrl();
		}
	//---------- HP
		void HPUIMake ()
		{
			// Old icons are destroyed before the list is replaced, so a rebuild never leaves stale
			// icons under groupHpTr.
			if (hps != null) {
				for (int i=0; i<hps.Count; i++) {
					Destroy (hps [i].gameObject);
				}
			}
			hps = new List<GameObject> ();

			// One icon per max HP point; for example, maxHP 3 gives three icons, which HPUIReset
			// then fills from currHP.
			for (int i=0; i<GameManager.Instance.pc.maxHP; i++) {
				hps.Add (Instantiate (hpIconSource, groupHpTr) as GameObject);
				}

			HPUIReset ();

		}

		public void HPUIPlus() {
			// The new icon is appended last, and HPUIReset runs before the trigger so its hpVal is
			// already set when the HP-up animation plays.
			hps.Add (Instantiate (hpIconSource, groupHpTr) as GameObject);
			HPUIReset ();

			HPIconCtrl selIcon = hps [hps.Count - 1].GetComponent<HPIconCtrl> ();
			selIcon.anim.SetTrigger ("Tri_HPUp");
		}

		public void HPUIReset() {

			for (int i=0; i<hps.Count; i++) {
				HPIconCtrl hpIcon = hps [i].GetComponent<HPIconCtrl> ();
				
				// With currHP 2.5 and four icons, icon 0 sees 2.5 (full), icon 1 sees 1.5 (full),
				// icon 2 sees 0.5 (half) and icon 3 sees -0.5 (empty).
				if (GameManager.Instance.pc.currHP - i >= 1) {
					hpIcon.hpVal = 1;
				} else if (GameManager.Instance.pc.currHP - i > 0) {
					hpIcon.hpVal = 0.5f;
				} else {
					hpIcon.hpVal = 0f;
				}

				hpIcon.UICtrl ();

				// Only the first icon shows the danger state, and only while currHP is above 0 and
				// at most 1.
				if (i == 0) {
					if (GameManager.Instance.pc.currHP <= 1 && GameManager.Instance.pc.currHP > 0) {
						hpIcon.HpDanger (true);
					} else {
						hpIcon.HpDanger (false);
					}
				}
			}
		}

	//------------ Bullet;
		public void BulletUIMake() {

			// The background height eases in its own coroutine while the fill ratio is set at
			// once.
			StartCoroutine (BulletUIBlend());

			// The float casts keep the ratio fractional; for example, 15 of 30 bullets gives 0.5.
			imgBulletBar.fillAmount = (float)GameManager.Instance.pc.currBulletCnt / (float)GameManager.Instance.pc.lastBulletCnt;

		}

		IEnumerator BulletUIBlend() 
		{
			float _height = imgBulletBarBgRec.sizeDelta.y;
			// The loop runs only while the target height exceeds the current one by more than 1,
			// so the bar grows smoothly. A smaller target skips the loop and is applied at once by
			// the final assignment.
			while (bulletbarH * GameManager.Instance.pc.bulletBarRatio - _height > 1) {
				// Lerp with Time.deltaTime * 3 closes about three-quarters of the gap per second
				// at 60 fps; for example, going from 100 to 150 nears 149 in about three seconds,
				// and then the loop ends.
				_height = Mathf.Lerp (_height, bulletbarH * GameManager.Instance.pc.bulletBarRatio, Time.deltaTime * 3f);
				imgBulletBarBgRec.sizeDelta = new Vector2 (bulletbarW, _height);
				yield return null;
			}
			// Snaps to the exact target, because the Lerp stops up to 1 unit short.
			imgBulletBarBgRec.sizeDelta = new Vector2 (bulletbarW, bulletbarH * GameManager.Instance.pc.bulletBarRatio);

		}

	// GoodsDisp
		public void GoodsDisp() {

			Text uiCoin = UIManager.Instance.textCoinVal;
			// Totals come from the selected character's record, and the same string is written to
			// every manager's coin field so all screens agree.
			string strCoin = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getCoins.ToString();

			GameManager.Instance.textCoinVal.text = strCoin;
			RewardRoomManager.Instance.textCoinVal.text = strCoin;
			LogBookManager.Instance.coins.text = strCoin;
			ShopManager.Instance.textCoinVal.text = strCoin;
			GarageManager.Instance.textCoinVal.text = strCoin;
			RandomBoxManager.Instance.textCoinVal.text = strCoin; 

			uiCoin.text = strCoin;


			Text uiGem = UIManager.Instance.textGemVal;
			// Gems follow the same path as coins.
			string strGem = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].getGems.ToString();

			GameManager.Instance.textGemVal.text = strGem;
			RewardRoomManager.Instance.textGemVal.text = strGem;
			LogBookManager.Instance.gems.text = strGem;
			ShopManager.Instance.textGemVal.text = strGem;
			GarageManager.Instance.textGemVal.text = strGem;
			RandomBoxManager.Instance.textGemVal.text = strGem;

			uiGem.text = strGem; 
		}

		public void GoodsGetAnim(bool isCoin) {
			// Plays Tri_Get on every animator in the matching array.
			if (isCoin) {
				for (int i=0; i<animCoinVals.Length; i++) {
					animCoinVals [i].SetTrigger ("Tri_Get");
				}
			} else {
				for (int i=0; i<animGemVals.Length; i++) {
					animGemVals [i].SetTrigger ("Tri_Get");
				}
			}
		}

	//------------ ETC
		public void Restart()
		{
			// Reloads the scene that is currently loaded.
			Application.LoadLevelAsync(Application.loadedLevel);
		}


		public void ResetGameData() {
			DataManager.Instance.ResetData ();
		}

		void CalculCanvas() {
			// The canvas height stays at the reference height, and its width grows with the
			// screen's aspect ratio.
			float canWidth = mainCanScal.referenceResolution.x;
			float canHeight = mainCanScal.referenceResolution.y;

			// With a 1280x720 reference and a 1920x1080 screen, percent is 1280*1080/720 = 1920,
			// width is 1, and canvasWidth is 1280. A 2400x1080 screen gives width 1.25 and
			// canvasWidth 1600.
			float percent = (canWidth * Screen.height) / canHeight;
			float width = Screen.width / percent;
	
			canvasWidth = canWidth * width;
			canvasHeight = canHeight;
		}

		public void ComboStart(int _combo)
		{
			// Shorter windows in time attack (7 s) and one-kill (3 s) modes; every other play type
			// gets 10 s.
			if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT) {
				comboRemainTime = 7;
			} else if (GameManager.Instance.playType == GameManager.PLAYTYPE.ONEKILL) {
				comboRemainTime = 3;
			} else {
				comboRemainTime = 10;
			}

			// A combo of zero or less leaves the group as it is but still renews the window.
			if (_combo > 0) {
				groupCombo.SetActive (true);
			}

			string comboTxt = "+" + _combo.ToString ();
			textComboOut.text = comboTxt;
			textCombo.text = comboTxt;

			// For example, a TIMEATT combo at Time.time 20 closes at 27.
			overComboTime = Time.time + comboRemainTime;
			animCombo.SetTrigger("Tri_Combo");

			isWarn1 = false;
			isWarn2 = false;
			isWarn3 = false;

			// A new loop is started only when none is running; a running loop reads the updated
			// overComboTime and comboRemainTime.
			if (!isCombo) {
				isCombo = true;
				StartCoroutine (ComboSys());
							}
		}

		public void BombHitDisp(int val) {
			animBombHit.SetTrigger ("Tri_In");
			textBombHitVal.text = val.ToString ();
		}

		/// <summary>
		/// Runs until the window expires or the plane leaves the LIVE state. The fill is the time
		/// left divided by the window length. Warnings fire once each as the fill drops below 0.8,
		/// 0.5 and 0.3.
		/// </summary>
		IEnumerator ComboSys()
		{
			while (Time.time < overComboTime && GameManager.Instance.pc.state == PlaneBase.PLANESTATE.LIVE) 
			{
				yield return null;
				// The fill is updated after the yield; for example, 6 s left of a 10 s window
				// gives 0.6, which has already passed the 0.8 warning but not the 0.5 one.
				imgComboFill.fillAmount = (overComboTime - Time.time) / comboRemainTime;

				if (imgComboFill.fillAmount < 0.8 && !isWarn1) {
					isWarn1 = true; 
					animCombo.SetTrigger("Tri_Warnning1");
				}
				if (imgComboFill.fillAmount < 0.5 && !isWarn2) {
					isWarn2 = true; animCombo.SetTrigger("Tri_Warnning2");
				} 
					
				if (imgComboFill.fillAmount < 0.3 && !isWarn3) {
					isWarn3 = true; animCombo.SetTrigger("Tri_Warnning3");
				}
			}

			// Reached on timeout or once the plane is no longer LIVE. The combo panel closes and
			// the stored combo count drops to zero.
			isCombo = false; 
			groupCombo.SetActive(false);
			DataManager.Instance.combo = 0;
		}

	public void BossBarStart() {
		bossBarObj.SetActive (true);
		animBossBar.SetTrigger ("Tri_start");
		animBossBar.SetFloat ("F_Speed", 1);
		StartCoroutine (BossBarFill());
	}

	IEnumerator BossBarFill() {
		// This local counter is separate from the time-attack currTime field.
		float overTime = 50f;
		float currTime = 0;
		bool isBoss = false;

		// The loop also ends early once the room leaves PLAY.
		while (currTime < overTime && GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY) {
			// The bar advances only while the game is unpaused and the plane is LIVE. It gains 0.1
			// per 0.1 s wait, so it fills after 50 s of such time.
			if (GameManager.Instance.isPause == false && GameManager.Instance.pc.state == PlaneBase.PLANESTATE.LIVE) {
				currTime += 0.1f;
				bossBar.fillAmount = currTime / overTime;
				// Fires once, at 30 s of progress, flagging WaveManager that the boss is near.
				if (bossBar.fillAmount > 0.6 && !isBoss) {
					isBoss = true;
					WaveManager.Instance.isBoss = true;
				}

				// Animation speed rises from 1 at empty to 4 when full.
				animBossBar.SetFloat ("F_Speed", 1 + bossBar.fillAmount * 3);
			}

			yield return new WaitForSeconds (0.1f);
		}

		animBossBar.SetTrigger ("Tri_Out");
		animBossBar.SetFloat ("F_Speed", 1);

		// The boss is called only if play is still running. Otherwise the pending boss is recorded
		// in DataManager with a count of 1.
		if (GameManager.Instance.roomState == GameManager.ROOMSTATE.PLAY) {
			WaveManager.Instance.CallBoss();
			yield return new WaitForSeconds (1);
			animBossTex.gameObject.SetActive (true);
			animBossTex.SetTrigger ("Tri_Boss");
		} else {
			DataManager.Instance.isBossCnt = true;
			DataManager.Instance.bossCntVal = 1;
		}

		// The bar and boss text stay up for 3 s before they are hidden.
		yield return new WaitForSeconds (3);

		bossBarObj.SetActive (false);
		animBossTex.gameObject.SetActive (false);
	}

	public void ScoreDisplay(int score) {
		textScore.text = score.ToString();
		animPlayScore.SetTrigger ("Tri_Get");
	}
		
	public void KillCntCtrl(int _killCnt) {
		// Single kills show nothing; the counter appears from 2 upward.
		if (_killCnt > 1) {
			groupKillCnt.SetActive(true);
			killCntAnim.SetTrigger ("Tri_On");

			killCnt.text = _killCnt.ToString();
			// Restarting the hide timer keeps the panel up for 1.2 s after the latest multi-kill
			// instead of the first one.
			if (killCntCorot != null)
				StopCoroutine (killCntCorot);
			killCntCorot = StartCoroutine (KillCntDisable());
		}
	}

	IEnumerator KillCntDisable() {
		yield return new WaitForSeconds (1.2f);
		groupKillCnt.SetActive(false);
	}

	public void NewRecCtrl() {
		newRecord.SetActive (true);
		newRecAnim.SetTrigger ("Tri_On");
	}

	public void EmptyMessageCtrl(bool _on) {
		if (_on) {
		messEmpty.SetActive (true);
			animMessEmpty.SetTrigger ("Tri_Empty");
		} else {
			animMessEmpty.SetTrigger ("Tri_Stop");
			messEmpty.SetActive (false);
		}
	}

	public void ItemInfoAnim(string info) {
		messItemInfo.gameObject.SetActive (true);
		messItemInfo.text = info;
		animMessItemInfo.SetTrigger ("Tri_ItemInfo");
	}

		public void FireBtnOn(bool isOn) {
			// The FireCtrl is fetched from the player plane on first use and reused on every later
			// call.
			if (pcFire == null) {
				pcFire = GameManager.Instance.pc.GetComponent<FireCtrl> ();
			}

			if (isOn) {
				pcFire.FireBtn (true);
			} else {
				pcFire.FireBtn (false);
			}
		}
	//-------------------
		public void ContinueCntDown(bool isStart) 
		{
			if (isStart) {
			// The video icon shows only when video ads are still enabled for this player.
			if (!DataManager.Instance.gameData.noVideoADS) {
				imgVideo.enabled = true;
			} else {
				imgVideo.enabled = false;
			}
				LanguageInput.Instance.ContinueSet ();
				// The handle is stored so the stop branch can end this coroutine.
				cntDownCorot = StartCoroutine(CntDownMachine ());
				animGrpContinue.SetTrigger ("Tri_In");
			} else {
				StopCoroutine (cntDownCorot);
				animGrpContinue.SetTrigger ("Tri_Out");
			}
			
		}
		
		IEnumerator CntDownMachine() 
		{
			// Shows 10 down to 0, which is 11 ticks of about one second each. It then closes the
			// continue panel and, as NoContinue does, pays the run's rewards and shows the score.
			for (int i = 10; i >= 0; i--) {	
				textContinueCnt.text = i.ToString ();
				animGrpContinue.SetTrigger ("Tri_CountDown");
				yield return new WaitForSeconds (1f);
		}
			ContinueCntDown (false);
			GameManager.Instance.StartCoroutine (GameManager.Instance.TimeReward ());
		}

		public void PauseBtn()
		{		Time.timeScale = 1;
				SoundManager.Instance.OnClick(0);
			if (joystick == null) {
				joystick = GameManager.Instance.joyStick;
			}

			// Pausing hides the pause button, widens the camera toward maxCamFov, stops
			// flight-hour counting, mutes background sound and disables the joystick. Resuming
			// reverses each step and restarts the base sound.
			if (!GameManager.Instance.isPause) {
				GameManager.Instance.GamePauseCtrl (true);
				
				pauseBtn.SetActive (false);
				animMainCanvas.SetTrigger ("Tri_PauseIn");

				GameManager.Instance.pc.targetFov = GameManager.Instance.maxCamFov;

				LogBookManager.Instance.FlightHourCheck(false);

				// The task popup moves only in BASIC play and only when there are current tasks.
				if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC && TaskManager.Instance.currTasks.Count > 0) {
					animTaskPopup.SetTrigger ("Tri_InPause");
				}
				SoundManager.Instance.BGSoundOff();
				joystick.isJoystick = false;
				joystick.JoyDisplay (false);
			} else {
				GameManager.Instance.GamePauseCtrl (false);
				pauseBtn.SetActive (true);
				animMainCanvas.SetTrigger ("Tri_PauseOut");

				LogBookManager.Instance.FlightHourCheck(true);

				if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC && TaskManager.Instance.currTasks.Count > 0) {
					animTaskPopup.SetTrigger ("Tri_OutPause");
				}
				SoundManager.Instance.PlaneBaseSound(8f);
				joystick.isJoystick = true;
				joystick.JoyDisplay (true);
			}
		}

		public void AppPause() {
			// Only ever pauses: when the game is already paused it does nothing, so it never
			// resumes.
			if (!GameManager.Instance.isPause) {
				PauseBtn ();
			}
		}

		public void ReturnBtn() 
		{
			// Unpauses before resetting the game, and restores the pause button and HUD for the
			// next run.
			GameManager.Instance.GamePauseCtrl (false);
			GameManager.Instance.ReturnBtnResetGame ();
			pauseBtn.SetActive (true);
			animMainCanvas.SetTrigger ("Tri_PauseOut");
			SoundManager.Instance.OnClick(1);
			if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC && TaskManager.Instance.currTasks.Count > 0) {
				animTaskPopup.SetTrigger ("Tri_OutPause");
			}
		}



		public void LevelUpProgressBar() {

		DataInfo.GameData gameData = DataManager.Instance.gameData;
		int charIdx = gameData.selChar;

			// Shows the share of kills already made toward the next level; for example, next 100
			// with 40 remaining gives 0.6. The second bar gives currLvKillCnt / nextLvKillCnt, so
			// 50 gives 0.5.
			killCntRatioBar.fillAmount = (float)(gameData.nextLvKillCnt - gameData.chars [charIdx].remainKillCnt) / (float)gameData.nextLvKillCnt;
			killCntUpdateBar.fillAmount = (float)gameData.currLvKillCnt / (float)gameData.nextLvKillCnt;
		}


		public void LevelIconCtrl() {
			// Each level has five step icons. The icon after step 5 is the first icon of the
			// following level, held in lastImgs.
			Sprite currSprite = null;
			Sprite nextSprite = null;

			DataInfo.GameData gameData = DataManager.Instance.gameData;
			int charIdx = gameData.selChar;

			Sprite[] iconImgs = new Sprite[5];
			Sprite lastImgs = new Sprite();

			// Levels 1 to 17 each copy their five sprites and take the next level's first sprite.
			// At level 18 only slot 0 is set, so steps other than 1 get null sprites.
			if (gameData.chars [charIdx].level == 1) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv1 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv2 [0];
			}

			if (gameData.chars [charIdx].level == 2) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv2 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv3 [0];
			}

			if (gameData.chars [charIdx].level == 3) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv3 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv4 [0];
			}

			if (gameData.chars [charIdx].level == 4) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv4 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv5 [0];
			}

			if (gameData.chars [charIdx].level == 5) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv5 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv6 [0];
			}

			if (gameData.chars [charIdx].level == 6) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv6 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv7 [0];
			}

			if (gameData.chars [charIdx].level == 7) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv7 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv8 [0];
			}

			if (gameData.chars [charIdx].level == 8) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv8 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv9 [0];
			}

			if (gameData.chars [charIdx].level == 9) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv9 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv10 [0];
			}

			if (gameData.chars [charIdx].level == 10) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv10 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv11 [0];
			}

			if (gameData.chars [charIdx].level == 11) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv11 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv12 [0];
			}

			if (gameData.chars [charIdx].level == 12) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv12 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv13 [0];
			}

			if (gameData.chars [charIdx].level == 13) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv13 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv14 [0];
			}

			if (gameData.chars [charIdx].level == 14) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv14 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv15 [0];
			}

			if (gameData.chars [charIdx].level == 15) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv15 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv16 [0];
			}

			if (gameData.chars [charIdx].level == 16) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv16 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv17 [0];
			}

			if (gameData.chars [charIdx].level == 17) {
				for (int i=0; i<5; i++) {
					iconImgs [i] = DataManager.Instance.levelTexs.img_Lv17 [i];
				}
				lastImgs = DataManager.Instance.levelTexs.img_Lv18 [0];
			}

			if (gameData.chars [charIdx].level == 18) {
				iconImgs [0] = DataManager.Instance.levelTexs.img_Lv18 [0];
			}

			// levStep 1 to 5 picks the current and next icons; any other value leaves both null.
			switch (gameData.chars [charIdx].levStep) {
			case 1:
				currSprite = iconImgs [0]; nextSprite = iconImgs [1];
				break;
			case 2:
				currSprite = iconImgs [1]; nextSprite = iconImgs [2];
				break;
			case 3:
				currSprite = iconImgs [2]; nextSprite = iconImgs [3];
				break;
			case 4:
				currSprite = iconImgs [3]; nextSprite = iconImgs [4];
				break;
			case 5:
				currSprite = iconImgs [4]; nextSprite = lastImgs;
				break;
			}

			currLevelImg.sprite = titleLevelImg.sprite = currSprite;
			nextLevelImg.sprite = nextSprite;


			Text currText = currLevelImg.transform.GetComponentInChildren<Text> ();

			// The displayed level is (level - 1) * 5 + levStep; for example, level 3 step 2 shows
			// 12, and the next label shows 13.
			int level = (gameData.chars [charIdx].level - 1) * 5 + gameData.chars [charIdx].levStep;

			string strText = level.ToString ();
			titleLevelImg.transform.GetComponentInChildren<Text> ().text = strText;
			currText.text = strText;
			nextLevelImg.transform.GetComponentInChildren<Text> ().text = ((gameData.chars [charIdx].level - 1) * 5 + gameData.chars [charIdx].levStep + 1).ToString ();
		}

	public void MainMenuAnim(bool isIn) {
		StartCoroutine (MainMenuDelay(isIn));
	}

	IEnumerator MainMenuDelay(bool isIn) {
		// Both directions wait 0.2 s. Going out, the menu plays its exit, waits 0.5 s, switches
		// pages with only the third flag set, then waits 0.3 s before the play HUD enters.
		yield return new WaitForSeconds (0.2f);
		if (isIn) {
			animMainMenuCanvas.SetTrigger ("Tri_In");
		} else {
			animMainMenuCanvas.SetTrigger ("Tri_Out");
			yield return new WaitForSeconds (0.5f);
			GameManager.Instance.PageSwitch (false, false, true, false, false, false, false, false, false, false, false);
			yield return new WaitForSeconds (0.3f);
			animMainCanvas.SetTrigger ("Tri_PlayIn");
		}
	}

	public void PopupFire(string _txt)
	{	
		animPopup.SetTrigger ("Tri_In");
		// The font is taken from the current language before the text is assigned.
		textPopup.font = LanguageInput.Instance.setFont;
		textPopup.text = _txt.ToString();
	}
		
	// challenge
	public void ChallTitleUI(int idx) {
		// Indices 1 to 4 set the title and the HUD flags for that challenge. Any other index
		// leaves both unchanged but still shows the title after 1.5 s.
		if (idx == 1) {
			challTitle.text = "TIME ATTACK";
			TimeAttackCtrl ();
		} else if (idx == 2) {
			challTitle.text = "AVOID MISSILE";
			AvoidMissileCtrl ();
		} else if (idx == 3) {
			challTitle.text = "ONEHIT ONEKILL";
			OneHitOneKillCtrl ();
		} else if (idx == 4) {
			challTitle.text = "SLIME ATTACK";
			SlimeAttack ();
		}
		StartCoroutine (ChallTitle());
	}

	IEnumerator ChallTitle() {
		yield return new WaitForSeconds (1.5f);
		grpChallTitle.SetActive (true);
		animChallTitle.SetTrigger ("Tri_In");
	}

	// Challenge
	void TimeAttackCtrl() {
		// Time attack hides both the HP and bullet UI; after 3 s the time bar appears and its
		// countdown starts.
		isHpMake = false;
		isBullMake = false;
		StartCoroutine (TimeBarDisp());
	}

	IEnumerator TimeBarDisp() {
		yield return new WaitForSeconds (3);
		timeAttBar.SetActive (true);
		StartCoroutine (TimeAttTimmerCtrl());
	}

	void AvoidMissileCtrl() {
		isHpMake = false;
		isBullMake = false;
	}

	/// <summary>
	/// One-hit-one-kill keeps only the bullet bar, and slime attack below shows both.
	/// </summary>
	void OneHitOneKillCtrl() {
		isHpMake = false;
		isBullMake = true;
	}

	void SlimeAttack() {
		isHpMake = true;
		isBullMake = true;

	}

	public void UIDisplayCheck() {
		// Applies the flags chosen by the challenge setup to the HP group and the bullet bar.
		if (isHpMake) {
			groupHpTr.gameObject.SetActive (true);
		} else {
			groupHpTr.gameObject.SetActive (false);
		}

		if (isBullMake) {
			bulletBarGroup.SetActive (true);
		} else {
			bulletBarGroup.SetActive (false);
		}
	}

	IEnumerator TimeAttTimmerCtrl() {
		// Restarts from the full 60 s. currTime drops by Time.deltaTime each frame, so 45 s left
		// shows a fill of 0.75.
		currTime = maxTime;
		while (currTime > 0) {
			currTime -= Time.deltaTime;
			timeLineImg.fillAmount = currTime / maxTime;

			yield return null;

			// Checked after each frame; leaving TIMEATT ends the timer quietly, without killing
			// the plane.
			if (GameManager.Instance.playType != GameManager.PLAYTYPE.TIMEATT) {
				yield break;
			}
		}
		timeLineImg.fillAmount = 0;
		// Running out of time kills the plane and reports the destruction to GameManager.
		GameManager.Instance.pc.Dead ();
		GameManager.Instance.PCDestroied ();
	}

	public void TimeAttTimeCtrl(float val) {
		// Zero counts as a heal.
		if (val < 0) {
			animTimeBar.SetTrigger ("Tri_Hit");
		} else {
			animTimeBar.SetTrigger ("Tri_Heal");
		}
		
		// The result is clamped to 0..maxTime; for example, 55 + 10 becomes 60 and 3 - 5 becomes
		// 0. The timer coroutine then reads the new value on its next frame.
		currTime += val;
		if (currTime > maxTime) {
			currTime = maxTime;
		}

		if (currTime < 0) {
			currTime = 0;
		}
	}

	public void LogBook(bool isOpen) {
		if (isOpen) {
			LogBookManager.Instance.ReflashData ();
			GameManager.Instance.LogBookEnter ();
			// Runs only on the first tutorial pass: speech 1 gives way to speech 2, the log book
			// button takes the option group's sibling index so it draws at that layer, and the
			// dark overlay comes up. Clearing isFirst keeps this from repeating.
			if (tutorialCtrl.isFirst) {
				animSpeech1.SetTrigger ("Tri_Out"); speech1.SetActive (false);
				guideBlack.SetActive (false);
				logBookTr.transform.SetSiblingIndex (grpOptionTr.GetSiblingIndex());
				speech2.SetActive (true);
				animSpeech2.SetTrigger ("Tri_In");
				logBookBlack.SetActive (true);
				animLogBookBlack.SetTrigger ("Tri_In2");
				tutorialCtrl.isFirst = false;
			}
			SoundManager.Instance.OnClick(0);
			SoundManager.Instance.BGSoundOff();
		} else {
			GameManager.Instance.ToMainBackBtn ();
			// Leaving the log book shows the popup ad only when ADSManager has flagged one.
			if (ADSManager.Instance.popUpFire) {
				GameManager.Instance.PopupAD();
			}
			SoundManager.Instance.OnClick(1);
		}
	}

	public void TaskPopUpStart(bool isStart) {
		if (isStart) {
			animTaskPopup.SetTrigger ("Tri_In");
		} else {
			animTaskPopup.SetTrigger ("Tri_In2");
		}
	}

	public void TutorialOn(bool _isFirst) {
		tutorialCtrl.PageOn (_isFirst);
	}

	// Option
	public void OnClickOptionBtn() {
		// isOptionOut true means the panel is showing, set when Tri_Out is fired.
		if (isOptionOut) {
			isOptionOut = false;
			animOption.SetTrigger ("Tri_In");
		} else {
			isOptionOut = true;
			animOption.SetTrigger ("Tri_Out");
			// If the garage button is drawn after the option group, it is moved ahead of it so the
			// options render over it; for example, children A, O, G become G, A, O.
			if (garageBtnTr.GetSiblingIndex() > grpOptionTr.GetSiblingIndex()) {
				garageBtnTr.SetSiblingIndex (grpOptionTr.GetSiblingIndex() - 1);
			}
		}
		SoundManager.Instance.OnClick(0);
	}

	public void OnClickTutorial() {
		// Toggles the option panel first, closing it when it is open, then opens the tutorial and
		// marks it on.
		OnClickOptionBtn ();
		TutorialOn (false);
		isTutoOn = true;
		SoundManager.Instance.OnClick(0);
	}

	public void OnClickJoystick() {
		OnClickOptionBtn ();
		animJoyOption.SetTrigger ("Tri_In");
		SoundManager.Instance.OnClick(0);
	}

	public void CloseJoyOption() {
		animJoyOption.SetTrigger ("Tri_Out");
		SoundManager.Instance.OnClick(1);
	}

	public void OnClickShop() {
			SoundManager.Instance.OnClick(0);
			SoundManager.Instance.BGSoundOff();
		animMainMenuCanvas.SetTrigger ("Tri_Out");
		GameManager.Instance.ShopBtn ();
		// The banner is hidden only for players who still see ads.
		if (!DataManager.Instance.gameData.noAD) {
			ADMobCtrl.Instance.BannerDisplay (false);
		}
	}

	public void OnClickLanguage() {
		OnClickOptionBtn ();
		languageCtrl.PopUpOn ();
		isLangOn = true;
		SoundManager.Instance.OnClick(0);
	}

	public void OnDanger(bool isOn) {
		if (isOn) {
			dmgVinet.SetActive (true);
			animDmg.SetTrigger ("Tri_Danger");
		} else {
			animDmg.SetTrigger ("Tri_Exit");
			dmgVinet.SetActive (false);
		}
	}

	public void OnClickSoundOption() {
		// In both branches the click plays while isSoundOn is still true, before the switch-off or
		// after the switch-on.
		if (SoundManager.Instance.isSoundOn) {
			SoundManager.Instance.OnClick (0);
			SoundManager.Instance.isSoundOn = false;
			SoundManager.Instance.BGSoundOff ();
			soundBtnImg.sprite = soundOffImg;
		} else {
			SoundManager.Instance.isSoundOn = true;
			SoundManager.Instance.OnClick (0);
			SoundManager.Instance.PlaneBaseSound (8);
			soundBtnImg.sprite = soundOnImg;
		}
	}
}
