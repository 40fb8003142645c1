/*
 * Keeps the counters for the current run and the saved progress in gameData, and stays alive
 * across scene loads as one shared instance. During play, ScoreCtrl, ComboCtrl, KillCntCtrl,
 * CoinCtrl and GemCtrl update fields on the selected character, gameData.chars[gameData.selChar].
 * They also trigger task checks, record popups and achievements, and refresh the UI. Several of
 * them write the whole GameData to a binary file through Save. Load reads that file back, fills in
 * missing characters, planes and per-plane data so the save matches the current plane list, and
 * saves again. dataPath is only set in Awake, so Save and Load depend on Awake having run first.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Attached to a scene object and kept across scene loads; other components reach it only through
/// Instance.
/// </summary>
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Points at the first DataManager whose Awake ran; any later copy destroys its own GameObject.
    /// </summary>
    [HideInInspector]
    public static DataManager Instance = null;

    //게임 획득 정보들

    [HideInInspector]
    public DataInfo.GameData gameData;

    /// <summary>
    /// Grows by plusScore in ScoreCtrl and is set to 0 by ResetGameData.
    /// </summary>
    [HideInInspector]
    public int score; // 게임 스코어
    [HideInInspector]
    public int combo; // 콤보
    [HideInInspector]
    public int killCnt; // 격추 수
    /// <summary>
    /// Holds the last amount ScoreCtrl added, since it is zeroed at the start of every call; for
    /// example val 10 with combo 3 leaves 30.
    /// </summary>
    [HideInInspector]
    public int plusScore; // +얼마 스코어로 나오는 지
    [HideInInspector]
    public int getBulletItem; // 총알 아이템 획득 수
    [HideInInspector]
    public int getCoinItem; // 코인 아이템 획득 수
    [HideInInspector]
    public int taskKill; // 낙하 중인 적기 격추 수
    [HideInInspector]
    public int taskKillItem;
    /// <summary>
    /// Read by ComboCtrl for task 29: once this is true, that task's bar is pushed to 9999 instead
    /// of waiting for a 20 combo.
    /// </summary>
    [HideInInspector]
    public bool isPcDmg;
    [HideInInspector]
    public bool isMisDmg;
    [HideInInspector]
    public int missileOut;
    [HideInInspector]
    public int mineKill;
    [HideInInspector]
    public int boomCnt;
    /// <summary>
    /// The length of planes.pcPlanes decides how many PlaneData entries Load keeps for the selected
    /// character, and each plane's maxHP seeds its hpLv.
    /// </summary>
    public SC_Planes planes;
    public SC_LevelEmblem levelTexs;
    public LanguageCtrl lanCtrl;
    /// <summary>
    /// Awake overwrites whatever the inspector holds here.
    /// </summary>
    public string dataPath;
    /// <summary>
    /// BestScore acts only while this is false and then sets it; ResetGameData does not clear it.
    /// </summary>
    [HideInInspector]
    public bool isNewRecord;

    /// <summary>
    /// While true, KillCntCtrl counts bossCntVal down by one per counted kill; reaching zero starts
    /// the boss bar and clears this flag.
    /// </summary>
    [HideInInspector]
    public bool isBossCnt;
    [HideInInspector]
    public int bossCntVal;

    private void Awake()
	{
        // The Instance != this test keeps the surviving object from destroying itself if Awake
        // runs on it again.
        if(Instance != null && Instance != this)
		{
            Destroy(gameObject);
            return;
		}
		else
		{
            Instance = this;
            DontDestroyOnLoad(gameObject);

            dataPath = Application.persistentDataPath + "/DogFData.dat";
		}
	}

    /// <summary>
    /// isFirst replaces gameData with a new object, discarding all loaded progress in memory; false
    /// resets only the per-run counters. plusScore, bossCntVal, isBossCnt and isNewRecord are left
    /// as they are.
    /// </summary>
    public void ResetGameData(bool isFirst)
	{
        if (isFirst)
        {
            gameData = new DataInfo.GameData();
        }
        score = 0;
        combo = 0;
        killCnt = 0;
        getBulletItem = 0;
        getCoinItem = 0;
        taskKill = 0;
        isPcDmg = false;
        isMisDmg = false;
        missileOut = 0;
        mineKill = 0;
        taskKillItem = 0;
        boomCnt = 0;
        UIManager.Instance.ScoreDisplay(score);
    }

    /// <summary>
    /// Adds val to the selected character's coins and writes the save file on every call.
    /// </summary>
    public void CoinCtrl(int val)
	{
        gameData.chars[gameData.selChar].getCoins += val;
        UIManager.Instance.GoodsDisp();
        UIManager.Instance.GoodsGetAnim(true);
        SoundManager.Instance.GetPoint();
        Save();
    }

    public void GemCtrl(int val)
    {
        gameData.chars[gameData.selChar].getGems += val;
        UIManager.Instance.GoodsDisp();
        UIManager.Instance.GoodsGetAnim(false);
        SoundManager.Instance.GetPoint();
        Save();
    }

    /// <summary>
    /// Combo multiplies the points except for bullet hits. For example, val 5 gives 5 at combo 0,
    /// gives 20 at combo 4, and gives 5 at combo 4 when isBullet is true.
    /// </summary>
    public void ScoreCtrl(int val, bool isBullet = false)
	{
        plusScore = 0;

        if(combo == 0)
		{
            plusScore += val;
		}
		else
		{
            if (!isBullet)
            {
                plusScore += (val * combo);
            }
            else
            {
                plusScore += val;
            }
		}

        score += plusScore;

        // Each mode compares the score with its own stored best. BestScore does not change that
        // stored value, so every later call that stays above it calls BestScore again, and
        // BestScore saves each time.
        if(GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
		{
            if (score > gameData.chars[gameData.selChar].bestScore)
            {
                BestScore();
            }

            // Task 22 is the score-100 task, checked only while it is uncleared and current, with
            // 5 as the value passed to TaskCheck.
            if (TaskManager.Instance.taskClear[22] == false && score >= 100)
            {
                int i = 22;
                if (TaskManager.Instance.CurrTaskCheck(i))
                {
                    TaskManager.Instance.TaskCheck(i, 5);
                }
            }
            // Each milestone flag lives on the character, so its popup shows once per character.
            // One large jump can fire several: a score of 90 plus 250 gives 340, which fires the
            // 100, 200 and 300 popups in the same call.
            if(score >= 100 && gameData.chars[gameData.selChar].isScore100 == false)
			{
                gameData.chars[gameData.selChar].isScore100 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popBest100, 5, 2);
            }
            if(score >= 200 && gameData.chars[gameData.selChar].isScore200 == false)
            {
                gameData.chars[gameData.selChar].isScore200 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popBest200, 5, 2);
            }
            if (score >= 300 && gameData.chars[gameData.selChar].isScore300 == false)
            {
                gameData.chars[gameData.selChar].isScore300 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popBest300, 5, 2);
            }
            if (score >= 500 && gameData.chars[gameData.selChar].isScore500 == false)
            {
                gameData.chars[gameData.selChar].isScore500 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popBest500, 5, 2);
            }
            if (score >= 1000 && gameData.chars[gameData.selChar].isScore1000 == false)
            {
                gameData.chars[gameData.selChar].isScore1000 = true;
                GameManager.Instance.MakePopUpRecord(LanguageInput.Instance.popBest1000, 5, 2);
            }
        }
        else if (GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
        {
            if (score > gameData.bestChall1)
            {
                BestScore();
            }
        }
		else if (GameManager.Instance.playType == GameManager.PLAYTYPE.MISSILE)
		{
            if (score > gameData.bestChall2)
            {
                BestScore();
            }
        }
		else if (GameManager.Instance.playType == GameManager.PLAYTYPE.ONEKILL)
		{
            if (score > gameData.bestChall3)
            {
                BestScore();
            }
        }
		else if (GameManager.Instance.playType == GameManager.PLAYTYPE.SLIME)
		{
            if (score > gameData.bestChall4)
            {
                BestScore();
            }
        }

        UIManager.Instance.ScoreDisplay(score);
    }

    /// <summary>
    /// Refreshes the best-score text with the live score and, the first time in a run, shows the
    /// new-record effect.
    /// </summary>
    public void BestScore()
    {
        UIManager.Instance.textBest.text = score.ToString();
        if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
		{
            if (isNewRecord == false)
            {
                isNewRecord = true;
                // A stored best of 0 means no earlier record, so the new-record effect is skipped,
                // though isNewRecord is still set.
                if (gameData.chars[gameData.selChar].bestScore != 0)
                {
                    UIManager.Instance.NewRecCtrl();
                }
            }
        }
		else if(GameManager.Instance.playType == GameManager.PLAYTYPE.TIMEATT)
		{
            if(isNewRecord == false)
			{
                isNewRecord = true;
                if (gameData.bestChall1 != 0)
                {
                    UIManager.Instance.NewRecCtrl();
                }
            }
		}
        else if(GameManager.Instance.playType == GameManager.PLAYTYPE.MISSILE)
		{
            if (isNewRecord == false)
            {
                isNewRecord = true;
                if (gameData.bestChall2 != 0)
                {
                    UIManager.Instance.NewRecCtrl();
                }
            }
        }
        else if (GameManager.Instance.playType == GameManager.PLAYTYPE.ONEKILL)
        {
            if (isNewRecord == false)
            {
                isNewRecord = true;
                if (gameData.bestChall3 != 0)
                {
                    UIManager.Instance.NewRecCtrl();
                }
            }
        }
        else if (GameManager.Instance.playType == GameManager.PLAYTYPE.SLIME)
        {
            if (isNewRecord == false)
            {
                isNewRecord = true;
                if (gameData.bestChall4 != 0)
                {
                    UIManager.Instance.NewRecCtrl();
                }
            }
        }

        Save();
    }

    /// <summary>
    /// Tasks 6, 14 and 21 form a chain that needs combos of exactly 5, 10 and 15, and each step
    /// needs the earlier ones cleared. The equality tests mean a combo only counts on the call that
    /// reaches that value.
    /// </summary>
    public void ComboCtrl()
    {
        combo++;
        UIManager.Instance.ComboStart(combo);

        if (GameManager.Instance.playType == GameManager.PLAYTYPE.BASIC)
        {
            if (combo == 5)
            {
                if (TaskManager.Instance.taskClear[6] == false)
                {
                    int i = 6;
                    if (TaskManager.Instance.CurrTaskCheck(i))
                    {
                        TaskManager.Instance.TaskCheck(i, 5);
                    }
                }
            }
            if (combo == 10)
            {
                if (TaskManager.Instance.taskClear[6] && TaskManager.Instance.taskClear[14] == false)
                {
                    int i = 14;
                    if (TaskManager.Instance.CurrTaskCheck(i))
                    {
                        TaskManager.Instance.TaskCheck(i, 7);
                    }
                }
            }
            if (combo == 15)
            {
                if (TaskManager.Instance.taskClear[6] && TaskManager.Instance.taskClear[14] && TaskManager.Instance.taskClear[21] == false)
                {
                    int i = 21;
                    if (TaskManager.Instance.CurrTaskCheck(i))
                    {
                        TaskManager.Instance.TaskCheck(i, 10);
                    }
                }
            }
            // Task 29 wants a 20 combo with no player damage. After isPcDmg is set, every later
            // combo step instead sets its bar to 9999 through TaskBarValCheck.
            if (TaskManager.Instance.taskClear[6] && TaskManager.Instance.taskClear[14] && TaskManager.Instance.taskClear[29] == false)
            {
                int i = 29;
                if (TaskManager.Instance.CurrTaskCheck(i))
                {
                    if (Instance.isPcDmg == false)
                    {
                        if (combo == 20)
                        {
                            TaskManager.Instance.TaskCheck(i, 10);
                        }
                    }
                    else
                    {
                        TaskManager.Instance.TaskBarValCheck(i, 9999);
                    }
                }
            }
        }
    }

    /// <summary>
    /// isPlane false counts the kill as a mine destroyed instead of a plane kill, but killCnt for
    /// the run grows either way.
    /// </summary>
    public void KillCntCtrl(bool isPlane, bool _isBossCnt = true)
    {
        killCnt++;

        if (isPlane)
        {
            gameData.chars[gameData.selChar].kill++;

            // Exact equality means each lifetime milestone fires once, on the kill that reaches
            // it. The 3000 and 10000 steps report achievements instead of popups.
            if (gameData.chars[gameData.selChar].kill == 100)
            {
                KillCntHistory(100, 5);
            }
            else if (gameData.chars[gameData.selChar].kill == 300)
            {
                KillCntHistory(300, 5);
            }
            else if (gameData.chars[gameData.selChar].kill == 500)
            {
                KillCntHistory(500, 5);
            }
            else if (gameData.chars[gameData.selChar].kill == 1000)
            {
                KillCntHistory(1000, 5);
            }
            else if (gameData.chars[gameData.selChar].kill == 2000)
            {
                KillCntHistory(2000, 5);
            }
            else if(gameData.chars[gameData.selChar].kill == 3000)
			{
                GPGSManager.Instance.AchievElitePilot(3000.0f);
			}
            else if(gameData.chars[gameData.selChar].kill == 5000)
			{
                KillCntHistory(5000, 5);
			}
            else if(gameData.chars[gameData.selChar].kill == 10000)
			{
                GPGSManager.Instance.AchievGodOfDogfight(10000.0f);
			}
        }
        else
        {
            ++gameData.chars[gameData.selChar].mineDestroy;

            if(gameData.chars[gameData.selChar].mineDestroy == 100)
			{
                GPGSManager.Instance.AchievMineHunter(100.0f);
			}
        }

        // The unlock runs through a coroutine, so challenge 3 opens half a second after the kill
        // that reaches line3UnlockVal.
        if (gameData.chars[gameData.selChar].kill >= ChallengeManager.Instance.line3UnlockVal && gameData.isChall3 == false)
        {
            StartCoroutine(ChallOnehitOneKillUnlock());
        }

        UIManager.Instance.KillCntCtrl(killCnt);

        // The pre-increment counts this kill first, so the per-plane count going from 99 to 100
        // bumps get100KillMkCnt. Challenge 4 unlocks when that bump makes it equal line4UnlockVal.
        if (++gameData.chars[gameData.selChar].pDatas[gameData.selPlaneId].killCnt == 100)
        {
            if(++gameData.get100KillMkCnt == ChallengeManager.Instance.line4UnlockVal)
			{
                StartCoroutine(ChallSlimeAttUnlock());
			}
        }

        // Callers pass _isBossCnt false to keep a kill out of the boss countdown while still
        // counting it everywhere else.
        if (isBossCnt && _isBossCnt)
        {
            if (--bossCntVal == 0)
            {
                UIManager.Instance.BossBarStart();
                isBossCnt = false;
            }
        }

        Save();
    }

    /// <summary>
    /// Builds the popup text as prefix, number, suffix; for example val 300 puts "300" between
    /// popTotal and popKill, and reward is passed on unchanged.
    /// </summary>
    void KillCntHistory(int val, int reward)
	{
        string message = LanguageInput.Instance.popTotal + val.ToString() + LanguageInput.Instance.popKill;
        GameManager.Instance.MakePopUpRecord(message, reward, 2);
    }

    IEnumerator ChallOnehitOneKillUnlock()
	{
        yield return new WaitForSeconds(0.5f);
        ChallengeManager.Instance.ChallengeUnlock(3);
	}

    IEnumerator ChallSlimeAttUnlock()
	{
        yield return new WaitForSeconds(0.5f);
        ChallengeManager.Instance.ChallengeUnlock(4);
	}

    /// <summary>
    /// File.Create replaces any existing file, so each call rewrites the whole of gameData rather
    /// than appending.
    /// </summary>
    public void Save()
	{
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(dataPath);
        DataInfo.GameData data = gameData;
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// gameData must already exist before this runs, because the lines after the file read use it
    /// even when no file is present or it cannot be read.
    /// </summary>
    public void Load()
	{
        if (File.Exists(dataPath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(dataPath, FileMode.Open);
            DataInfo.GameData data = null;
            // A corrupt save, or one from another version, leaves the fresh data that DataProcess
            // set up.
            try { data = bf.Deserialize(file) as DataInfo.GameData; }
            catch (System.Runtime.Serialization.SerializationException) { }
            file.Close();

            if (data != null) gameData = data;
        }

		// A save without characters gets the default hayden character as entry 0.
		if (gameData.chars.Count == 0)
		{
            gameData.chars.Add(gameData.hayden);
		}
		// An empty plane list marks a first run. Plane 0 becomes owned and selected, every other
		// index goes into remainPlanes, and each prefab gets a PlaneData whose hpLv is its maxHP
		// truncated to int.
		if (gameData.getPlanes.Count == 0)
        {
            gameData.selPlaneId = 0;
            gameData.getPlanes.Add(0);
            gameData.isFirst = true;

            for(int i = 0; i < planes.pcPlanes.Length; ++i)
			{
                if(i != 0)
                {
                    gameData.remainPlanes.Add(i);
                }
                gameData.chars[gameData.selChar].pDatas.Add(new DataInfo.PlaneData());
                gameData.chars[gameData.selChar].pDatas[i].hpLv = (int)planes.pcPlanes[i].GetComponent<PlaneBase>().maxHP;
            }

            lanCtrl.FirstLanguage();
        }
        // This brings older saves up to date when more plane prefabs exist than stored entries.
        // For example, 5 stored entries and 7 prefabs add indices 5 and 6 to remainPlanes, each
        // with a new PlaneData.
        if (planes.pcPlanes.Length > gameData.chars[gameData.selChar].pDatas.Count)
        {
            int getPlusPlaneCnt = planes.pcPlanes.Length - gameData.chars[gameData.selChar].pDatas.Count;
            int currCharPlanesCnt = gameData.chars[gameData.selChar].pDatas.Count;
            for (int i = 0; i < getPlusPlaneCnt; ++i)
            {
                gameData.remainPlanes.Add(currCharPlanesCnt + i);
                gameData.chars[gameData.selChar].pDatas.Add(new DataInfo.PlaneData());
                gameData.chars[gameData.selChar].pDatas[currCharPlanesCnt + i].hpLv = (int)planes.pcPlanes[currCharPlanesCnt + i].GetComponent<PlaneBase>().maxHP;
            }
        }
        // Character 0 is forced to owned, whatever the file said.
        if(gameData.chars[0].isGet == false)
		{
            gameData.chars[0].isGet = true;
		}

        // Runs after the save data is settled and before it is written back.
        LevelUpManager.Instance.SetKillCount();

        Save();
    }

    /// <summary>
    /// Restores the normal time scale first, so a reset made while the game is paused leaves the
    /// restarted game running. It then wipes progress and overwrites the save file.
    /// </summary>
    public void ResetData()
	{
        Time.timeScale = 1.0f;
        ResetGameData(true);
        Save();
        UIManager.Instance.Restart();
    }

    /// <summary>
    /// An idx outside 1 to 4 changes nothing but still rewrites the save. Each valid case sets both
    /// the unlocked flag and its new flag.
    /// </summary>
    public void ChallengeUnlock(int idx)
	{
        switch (idx)
        {
            case 1:
                gameData.isChall1 = true;
                gameData.isChall1New = true;
                break;
            case 2:
                gameData.isChall2 = true;
                gameData.isChall2New = true;
                break;
            case 3:
                gameData.isChall3 = true;
                gameData.isChall3New = true;
                break;
            case 4:
                gameData.isChall4 = true;
                gameData.isChall4New = true;
                break;
        }

        Save();
	}
}
