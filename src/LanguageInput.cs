/*
 * Localizes the game's UI from one XML text asset. LanguageSetting parses langSource into xmlDoc
 * and picks a font from the saved language type. It then runs one setter per screen section in a
 * fixed order. Each setter selects the Root/<section> elements and copies attributes of the first
 * match either into Text components, with the chosen font, or into public string fields. The
 * parsed document stays in xmlDoc, so the public re-setters such as GarageMessage,
 * RandomBoxMessage and ContinueSet work only after LanguageSetting has run once.
 */
using UnityEngine;
using System.Xml;
using UnityEngine.UI;

public class LanguageInput : Singleton<LanguageInput>
{
	/// <summary>
	/// Source of all displayed text. It must be XML with a Root element holding the section
	/// elements the setters query, and every attribute they name must exist or the lookup throws.
	/// </summary>
	public TextAsset langSource;
	/// <summary>
	/// Candidate fonts. LanguageSetting copies one into setFont, and MainTitleSet also uses engFont
	/// directly for texTouch.
	/// </summary>
	public Font engFont, korFont, japFont;

	/// <summary>
	/// Parsed copy of langSource, created only in LanguageSetting. Every setter queries it, so
	/// calling any of them before LanguageSetting fails with a null reference.
	/// </summary>
	XmlDocument xmlDoc;

	/// <summary>
	/// Font chosen for the current language at runtime; hidden in the Inspector because
	/// LanguageSetting overwrites it.
	/// </summary>
	[HideInInspector]
	public Font setFont;

	[Header("Main Title ----------------")]
	public Text texTouch;
	public Text texQuit, texQuitYes, texQuitNo;

	[Header("Language Option ----------------")]
	public Text texLangTitle;

	[Header("Joystick Option ----------------")]
	public Text texJoyTitle;

	[Header("Log Book ----------------")]
	public Text texFlyHours;
	public Text texGetPlanes;
	public Text texKills;
	public Text texMineDest;

	[Header("Garage ----------------")]
	public Text texKillMk;
	public Text texAttType;
	public Text texNew, texOverLap;
	public Text texMoney;
	public Text texGarMessage;

	[Header("Shop ----------------")]
	public Text texNoAds1;
	public Text texNoAds2;
	public Text texOneSell;
	public Text texCoinUfo1, texCoinUfo2;
	public Text texNoVideo1, texNoVideo2;

	[Header("Challenges --------------")]
	public Text texTimeAtt;
	public Text texMissile;
	public Text texOneHit;
	public Text texSlime;
	public Text texCondition1, texCondition2, texCondition3, texCondition4;
	public Text texCurrent1, texCurrent2, texCurrent3;

	[Header("RandomBox -----------")]
	public Text texRnd;
	public Text texNoOvLap, texLack;
	public Text texGoShop;
	public Text texNoMorePlane;

	[Header("GameMain ---------------")]
	public Text texContinue;
	public Text texExit;

	[Header("GameOver ---------------")]
	public Text texYes, texNoExit, texContinue2;

	/// <summary>
	/// The result strings are only stored here; nothing in this class shows them on a label.
	/// </summary>
	[Header("Result ---------------")]
	public string resultLvUp;
	public string resultFreeCoin, resultDaily, resultRndBox;
	public string getCoin;
	public string resultNextLv, resultNextFree, resultTime, resultNextDaily, resultCoinNext;
	public string resultCoin, resultNoAd, resultNoVideoAD, resultUFO, resultPPackage;

	[Header("Daily Gift -----------")]
	public Text texDailyTitle;

	public string day;

	[Header("Task --------------")]
	public string task0;
	public string task1, task2, task3, task4, task5, task6, task7, task8, task9, task10;
	public string task11, task12, task13, task14, task15, task16, task17, task18, task19, task20;
	public string task21, task22, task23, task24, task25, task26, task27, task28, task29;

	[Header("PopUp -------------")]
	public string popChallUnlock1;
	public string popChallUnlock2, popChallUnlock3, popChallUnlock4;
	public string popBest100, popBest200, popBest300, popBest500, popBest1000, popTotal, popKill;
	public string popDailyPlane, popChallPlane, popBonusPlane, popUfoGet, popTimeAtt, popAvoidMissile, popOneHit, popSlimeAtt;
	public string popFirstPlane, popPlane10, popPlane20, popPlane30, popPlane50, popAllPlane;
	public string popRankUp;
	public string popShop1, popShop2, popShop3, popShop4, popShop5, popShop6, popShop7, popShop8, popShop9, popShop10;
	public string popFirstLog;
	public string popBoss1Kill;
	public string popBuyPlane1;
	/// <summary>
	/// Unlike the surrounding string fields, these are labels, filled and given setFont at the end
	/// of PopUpSet.
	/// </summary>
	public Text popBuyPlane, popBuyYes;
	public string popBossPiece;
	public string popGetBoss;

	[Header("Tutorial -----------")]
	public string tutoP1L1;
	public string tutoP1L2, tutoP1L3;
	public string tutoP2L1, tutoP2L2, tutoP2L3;
	public string tutoP3L1, tutoP3L2, tutoP3L3;
	public string tutoP4L1, tutoP4L2, tutoP4L3;

	public string guide1L1, guide1L2;
	public string guide2L1, guide2L2;
	public string guide3L1, guide3L2;
	public string guide4L1, guide4L2;
	public string guide5L1, guide5L2;

	/// <summary>
	/// Holds an attribute name, not display text: GarageMessage looks up this key in the garage
	/// section. To change the message, assign another attribute name and call GarageMessage again.
	/// </summary>
	public string garMessage = "messDaily";
	/// <summary>
	/// Attribute name looked up in the randomBox section by RandomBoxMessage, used the same way as
	/// garMessage.
	/// </summary>
	public string rndBoxMessage = "coinLack";

	/// <summary>
	/// Reparses langSource on every call, so calling it again after the saved language changes
	/// reapplies fonts and sizes. The text itself always comes from whatever langSource holds,
	/// since lanType only selects fonts and sizes here. A malformed source makes LoadXml throw
	/// before any label changes.
	/// </summary>
	public void LanguageSetting()
	{
		xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(langSource.text);
		// Any language type other than ENGLISH, KOREA or JAPAN falls back to korFont, the same as
		// Korean.
		if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
			setFont = engFont;
		else if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.KOREA)
			setFont = korFont;
		else if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.JAPAN)
			setFont = japFont;
		else
			setFont = korFont;

		// GarageSet and RandomBoxSet end by refreshing their message labels, and GameOverSet ends
		// with ContinueSet; otherwise each setter reads only its own section. If one setter
		// throws, the sections after it keep their previous text.
		MainTitleSet();
		LangOptionSet();
		JoyOptionSet();
		LogBookSet();
		GarageSet();
		ShopSet();
		ChallengeSet();
		RandomBoxSet();
		GameMainSet();
		GameOverSet();
		GameResultSet();
		DailyGift();
		TaskSet();
		PopUpSet();
		TutorialSet();
	}

	void MainTitleSet()
	{
		// SelectNodes may match several elements, but only the first is read. With no match,
		// nodes[0] is null and the attribute access throws.
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/mainTitle");
		// texTouch uses setFont only for Japanese; every other language, Korean included, shows it
		// in engFont.
		if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.JAPAN)
			texTouch.font = setFont;
		else
			texTouch.font = engFont;
		// The quit dialog always uses setFont, unlike texTouch.
		texQuitNo.font = texQuitYes.font = texQuit.font = setFont;

		// Attributes[name] returns null for a missing attribute, so a key absent from the XML
		// throws here rather than leaving the label empty.
		texTouch.text = nodes[0].Attributes["touch"].InnerText;
		texQuit.text = nodes[0].Attributes["quit"].InnerText;
		texQuitYes.text = nodes[0].Attributes["yes"].InnerText;
		texQuitNo.text = nodes[0].Attributes["no"].InnerText;
	}

	void LangOptionSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/langOption");
		texLangTitle.font = setFont;

		texLangTitle.text = nodes[0].Attributes["langTitle"].InnerText;
	}

	void JoyOptionSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/joystickOption");
		texJoyTitle.font = setFont;

		texJoyTitle.text = nodes[0].Attributes["joyTitle"].InnerText;
	}

	void LogBookSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/logBook");
		texFlyHours.font = texMineDest.font = texKills.font = texGetPlanes.font = setFont;

		texFlyHours.text = nodes[0].Attributes["flyHours"].InnerText;
		texGetPlanes.text = nodes[0].Attributes["getPlanes"].InnerText;
		texKills.text = nodes[0].Attributes["kills"].InnerText;
		texMineDest.text = nodes[0].Attributes["mineDest"].InnerText;
	}

	void GarageSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/garage");
		// texGarMessage is left out here because GarageMessage sets its font.
		texKillMk.font = texOverLap.font = texNew.font = texAttType.font = setFont;

		texKillMk.text = nodes[0].Attributes["killMk"].InnerText;
		texAttType.text = nodes[0].Attributes["attType"].InnerText;
		texNew.text = nodes[0].Attributes["new"].InnerText;
		texOverLap.text = nodes[0].Attributes["overLap"].InnerText;

		GarageMessage();
	}

	/// <summary>
	/// Public so the garage message can be swapped without redoing the whole section. It reads the
	/// attribute whose name is held in garMessage, for example the default messDaily.
	/// </summary>
	public void GarageMessage()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/garage");
		texGarMessage.font = setFont;
		texGarMessage.text = nodes[0].Attributes[garMessage].InnerText;
	}

	void ShopSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/shop");
		texNoAds1.font = texNoAds2.font = texOneSell.font = texCoinUfo1.font
						= texCoinUfo2.font = texNoVideo1.font = texNoVideo2.font = setFont;

		texNoAds1.text = nodes[0].Attributes["noAds1"].InnerText;
		texNoAds2.text = nodes[0].Attributes["noAds2"].InnerText;
		texOneSell.text = nodes[0].Attributes["oneSell"].InnerText;
		texCoinUfo1.text = nodes[0].Attributes["coinUfo1"].InnerText;
		texCoinUfo2.text = nodes[0].Attributes["coinUfo2"].InnerText;
		// The no-video labels read the videoAd1 and videoAd2 keys.
		texNoVideo1.text = nodes[0].Attributes["videoAd1"].InnerText;
		texNoVideo2.text = nodes[0].Attributes["videoAd2"].InnerText;

		// Font sizes for the two no-ads labels: English gets 110 for both, Japanese 88 and 126,
		// and every other language 126 for both. These overwrite whatever size the labels had in
		// the scene.
		if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.ENGLISH)
		{
			texNoAds1.fontSize = texNoAds2.fontSize = 110;
		}
		else if (DataManager.Instance.gameData.lanType == LanguageCtrl.LanType.JAPAN)
		{
			texNoAds1.fontSize = 88;
			texNoAds2.fontSize = 126;
		}
		else
			texNoAds1.fontSize = texNoAds2.fontSize = 126;

	}

	void ChallengeSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/challenge");
		texTimeAtt.font = texMissile.font = texOneHit.font = texSlime.font
			= texCondition1.font = texCondition2.font = texCondition3.font = texCondition4.font
			= texCurrent1.font = texCurrent2.font = texCurrent3.font = setFont;

		texTimeAtt.text = nodes[0].Attributes["timeAtt"].InnerText;
		texMissile.text = nodes[0].Attributes["missile"].InnerText;
		texOneHit.text = nodes[0].Attributes["oneHit"].InnerText;
		texSlime.text = nodes[0].Attributes["slimeAtt"].InnerText;

		texCondition1.text = nodes[0].Attributes["condition1"].InnerText;
		texCondition2.text = nodes[0].Attributes["condition2"].InnerText;
		texCondition3.text = nodes[0].Attributes["condition3"].InnerText;
		texCondition4.text = nodes[0].Attributes["condition4"].InnerText;

		texCurrent1.text = nodes[0].Attributes["current1"].InnerText;
		texCurrent2.text = nodes[0].Attributes["current2"].InnerText;
		texCurrent3.text = nodes[0].Attributes["current3"].InnerText;
	}

	void RandomBoxSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/randomBox");
		// texLack is not in this list; RandomBoxMessage sets its font.
		texRnd.font = texNoMorePlane.font = texNoOvLap.font = texGoShop.font = setFont;

		texRnd.text = nodes[0].Attributes["rndPick"].InnerText;
		texNoOvLap.text = nodes[0].Attributes["noOverLap"].InnerText;
		texGoShop.text = nodes[0].Attributes["goShop"].InnerText;
		texNoMorePlane.text = nodes[0].Attributes["noMorePlane"].InnerText;

		RandomBoxMessage();
	}

	/// <summary>
	/// Reads the attribute named by rndBoxMessage, coinLack by default, so assigning another key
	/// and calling this again changes the label.
	/// </summary>
	public void RandomBoxMessage()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/randomBox");
		texLack.font = setFont;
		texLack.text = nodes[0].Attributes[rndBoxMessage].InnerText;
	}

	void GameMainSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/gameMain");
		texContinue.font = texExit.font = setFont;

		texContinue.text = nodes[0].Attributes["continue"].InnerText;
		texExit.text = nodes[0].Attributes["exit"].InnerText;
	}

	void GameOverSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/gameOver");
		// texYes gets its font here but its text from ContinueSet, which depends on the ad
		// setting.
		texYes.font = texContinue2.font = texNoExit.font = setFont;

		texNoExit.text = nodes[0].Attributes["no"].InnerText;
		texContinue2.text = nodes[0].Attributes["continue"].InnerText;
		ContinueSet();
	}

	/// <summary>
	/// Picks yesAD while noVideoADS is false and yesNoAd once it is true. It is public so the label
	/// can be refreshed when that flag changes without reloading other sections.
	/// </summary>
	public void ContinueSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/gameOver");
		if (!DataManager.Instance.gameData.noVideoADS)
			texYes.text = nodes[0].Attributes["yesAD"].InnerText;
		else
			texYes.text = nodes[0].Attributes["yesNoAd"].InnerText;
	}

	/// <summary>
	/// Stores strings only and touches no Text component or font, so this section needs no scene
	/// references.
	/// </summary>
	public void GameResultSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/gameResult");

		resultLvUp = nodes[0].Attributes["resultLvUp"].InnerText;
		resultFreeCoin = nodes[0].Attributes["resultFreeCoin"].InnerText;
		resultDaily = nodes[0].Attributes["resultDaily"].InnerText;
		resultRndBox = nodes[0].Attributes["resultRndBox"].InnerText;
		getCoin = nodes[0].Attributes["getCoin"].InnerText;
		resultNextLv = nodes[0].Attributes["resultNextLv"].InnerText;
		resultNextFree = nodes[0].Attributes["resultNextFree"].InnerText;
		resultTime = nodes[0].Attributes["resultTime"].InnerText;
		resultNextDaily = nodes[0].Attributes["resultNextDaily"].InnerText;
		resultCoinNext = nodes[0].Attributes["resultCoinNext"].InnerText;
		resultCoin = nodes[0].Attributes["resultCoin"].InnerText;
		resultNoAd = nodes[0].Attributes["resultNoAd"].InnerText;
		resultNoVideoAD = nodes[0].Attributes["resultNoVideoAD"].InnerText;
		resultUFO = nodes[0].Attributes["resultUFO"].InnerText;
		resultPPackage = nodes[0].Attributes["resultPPackage"].InnerText;
	}

	public void DailyGift()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/dailyGift");
		texDailyTitle.font = setFont;

		texDailyTitle.text = nodes[0].Attributes["title"].InnerText;
		// day is kept as a raw string; only the title goes straight to a label.
		day = nodes[0].Attributes["day"].InnerText;
	}

	/// <summary>
	/// Thirty task strings, task0 through task29, each read from the attribute of the same name.
	/// Adding a task needs both a field and a line here.
	/// </summary>
	public void TaskSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/task");

		task0 = nodes[0].Attributes["task0"].InnerText;
		task1 = nodes[0].Attributes["task1"].InnerText;
		task2 = nodes[0].Attributes["task2"].InnerText;
		task3 = nodes[0].Attributes["task3"].InnerText;
		task4 = nodes[0].Attributes["task4"].InnerText;
		task5 = nodes[0].Attributes["task5"].InnerText;
		task6 = nodes[0].Attributes["task6"].InnerText;
		task7 = nodes[0].Attributes["task7"].InnerText;
		task8 = nodes[0].Attributes["task8"].InnerText;
		task9 = nodes[0].Attributes["task9"].InnerText;
		task10 = nodes[0].Attributes["task10"].InnerText;
		task11 = nodes[0].Attributes["task11"].InnerText;
		task12 = nodes[0].Attributes["task12"].InnerText;
		task13 = nodes[0].Attributes["task13"].InnerText;
		task14 = nodes[0].Attributes["task14"].InnerText;
		task15 = nodes[0].Attributes["task15"].InnerText;
		task16 = nodes[0].Attributes["task16"].InnerText;
		task17 = nodes[0].Attributes["task17"].InnerText;
		task18 = nodes[0].Attributes["task18"].InnerText;
		task19 = nodes[0].Attributes["task19"].InnerText;
		task20 = nodes[0].Attributes["task20"].InnerText;
		task21 = nodes[0].Attributes["task21"].InnerText;
		task22 = nodes[0].Attributes["task22"].InnerText;
		task23 = nodes[0].Attributes["task23"].InnerText;
		task24 = nodes[0].Attributes["task24"].InnerText;
		task25 = nodes[0].Attributes["task25"].InnerText;
		task26 = nodes[0].Attributes["task26"].InnerText;
		task27 = nodes[0].Attributes["task27"].InnerText;
		task28 = nodes[0].Attributes["task28"].InnerText;
		task29 = nodes[0].Attributes["task29"].InnerText;
	}

	void PopUpSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/popup");

		popChallUnlock1 = nodes[0].Attributes["challUnlock1"].InnerText;
		popChallUnlock2 = nodes[0].Attributes["challUnlock2"].InnerText;
		popChallUnlock3 = nodes[0].Attributes["challUnlock3"].InnerText;
		popChallUnlock4 = nodes[0].Attributes["challUnlock4"].InnerText;

		popBest100 = nodes[0].Attributes["best100"].InnerText;
		popBest200 = nodes[0].Attributes["best200"].InnerText;
		popBest300 = nodes[0].Attributes["best300"].InnerText;
		popBest500 = nodes[0].Attributes["best500"].InnerText;
		popBest1000 = nodes[0].Attributes["best1000"].InnerText;
		// Field names and XML keys differ in places: popTotal comes from overLap and popKill from
		// Kill. Attribute lookup is case-sensitive, so the XML must spell Kill with a capital K.
		popTotal = nodes[0].Attributes["overLap"].InnerText;
		popKill = nodes[0].Attributes["Kill"].InnerText;

		popDailyPlane = nodes[0].Attributes["dailyPlane"].InnerText;
		popChallPlane = nodes[0].Attributes["challPlane"].InnerText;
		popBonusPlane = nodes[0].Attributes["bonusPlane"].InnerText;
		popUfoGet = nodes[0].Attributes["ufo"].InnerText;
		popTimeAtt = nodes[0].Attributes["timeAtt"].InnerText;
		popAvoidMissile = nodes[0].Attributes["avoidMissile"].InnerText;
		popOneHit = nodes[0].Attributes["oneHit"].InnerText;
		popSlimeAtt = nodes[0].Attributes["slimeAtt"].InnerText;

		popFirstPlane = nodes[0].Attributes["firstPlane"].InnerText;
		popPlane10 = nodes[0].Attributes["plane10"].InnerText;
		popPlane20 = nodes[0].Attributes["plane20"].InnerText;
		popPlane30 = nodes[0].Attributes["plane30"].InnerText;
		popPlane50 = nodes[0].Attributes["plane50"].InnerText;
		popAllPlane = nodes[0].Attributes["planeAll"].InnerText;

		popRankUp = nodes[0].Attributes["rankUp"].InnerText;

		popShop1 = nodes[0].Attributes["shop1"].InnerText;
		popShop2 = nodes[0].Attributes["shop2"].InnerText;
		popShop3 = nodes[0].Attributes["shop3"].InnerText;
		popShop4 = nodes[0].Attributes["shop4"].InnerText;
		popShop5 = nodes[0].Attributes["shop5"].InnerText;
		popShop6 = nodes[0].Attributes["shop6"].InnerText;
		popShop7 = nodes[0].Attributes["shop7"].InnerText;
		popShop8 = nodes[0].Attributes["shop8"].InnerText;
		popShop9 = nodes[0].Attributes["shop9"].InnerText;
		popShop10 = nodes[0].Attributes["shop10"].InnerText;

		popFirstLog = nodes[0].Attributes["firstLog"].InnerText;

		popBoss1Kill = nodes[0].Attributes["boss1Kill"].InnerText;
		// popBuyPlane1 is a string from buyPlaneMess, distinct from the popBuyPlane label filled
		// below from buyPlane.
		popBuyPlane1 = nodes[0].Attributes["buyPlaneMess"].InnerText;

		popBossPiece = nodes[0].Attributes["bossPiece"].InnerText;
		popGetBoss = nodes[0].Attributes["getBoss"].InnerText;

		// Only these two popup entries are Text components, so they alone receive setFont; the
		// rest are stored as strings.
		popBuyPlane.text = nodes[0].Attributes["buyPlane"].InnerText;
		popBuyYes.text = nodes[0].Attributes["buyYes"].InnerText;
		popBuyPlane.font = popBuyYes.font = setFont;
	}

	/// <summary>
	/// Four tutorial pages of three lines each, then five guides of two lines each, all stored as
	/// strings without fonts.
	/// </summary>
	public void TutorialSet()
	{
		XmlNodeList nodes = xmlDoc.SelectNodes("Root/tutorial");

		tutoP1L1 = nodes[0].Attributes["page1L1"].InnerText;
		tutoP1L2 = nodes[0].Attributes["page1L2"].InnerText;
		tutoP1L3 = nodes[0].Attributes["page1L3"].InnerText;

		tutoP2L1 = nodes[0].Attributes["page2L1"].InnerText;
		tutoP2L2 = nodes[0].Attributes["page2L2"].InnerText;
		tutoP2L3 = nodes[0].Attributes["page2L3"].InnerText;

		tutoP3L1 = nodes[0].Attributes["page3L1"].InnerText;
		tutoP3L2 = nodes[0].Attributes["page3L2"].InnerText;
		tutoP3L3 = nodes[0].Attributes["page3L3"].InnerText;

		tutoP4L1 = nodes[0].Attributes["page4L1"].InnerText;
		tutoP4L2 = nodes[0].Attributes["page4L2"].InnerText;
		tutoP4L3 = nodes[0].Attributes["page4L3"].InnerText;

		guide1L1 = nodes[0].Attributes["guide1L1"].InnerText;
		guide1L2 = nodes[0].Attributes["guide1L2"].InnerText;

		guide2L1 = nodes[0].Attributes["guide2L1"].InnerText;
		guide2L2 = nodes[0].Attributes["guide2L2"].InnerText;

		guide3L1 = nodes[0].Attributes["guide3L1"].InnerText;
		guide3L2 = nodes[0].Attributes["guide3L2"].InnerText;

		guide4L1 = nodes[0].Attributes["guide4L1"].InnerText;
		guide4L2 = nodes[0].Attributes["guide4L2"].InnerText;

		guide5L1 = nodes[0].Attributes["guide5L1"].InnerText;
		guide5L2 = nodes[0].Attributes["guide5L2"].InnerText;
	}
}
