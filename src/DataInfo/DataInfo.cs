/*
 * Serializable data classes for the saved game. GameData holds global progress, settings, daily
 * gift state and the challenge flags and best scores. It also holds a list of CharacterData with
 * each character's stats, achievement flags, level and lists of PlaneData, TaskData and
 * HistoryData. Field initializers give a new save its defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace DataInfo {
    [Serializable]
    public class GameData {
        public bool isFirst = true;

        //플레이어
        public bool guideUpgrade;
        public List<int> getPlanes = new List<int>();
        public List<int> remainPlanes = new List<int>();
        public int selPlaneId;
        //업그레이드관련
        public int selChar;
        /// <summary>
        /// ChallengeBar reads chars[selChar], so an entry must exist at the selected index.
        /// </summary>
        public List<CharacterData> chars = new List<CharacterData>();
        public CharacterData hayden = new CharacterData();
        public int nextLvKillCnt;
        public int currLvKillCnt;
        public bool isFullLv;
        public bool isGetlvUpReward; //  레벨업보상
        public DateTime getDailyTime;
        public int lvUPReward; //레벨달성보스 지급보상
        //광고
        public DateTime freeCoinTime = DateTime.UtcNow;
        public bool noAD;
        public bool noVideoADS;

        //일일보상
        public bool isGetDailyReward = true;
        /// <summary>
        /// This is the first day of the gift list; day 1 gives 120 coins.
        /// </summary>
        public int playDay = 1;

        //챌린지
        public bool isChall1New;
        public bool isChall2New;
        public bool isChall3New;
        public bool isChall4New;

        /// <summary>
        /// These are the unlock flags, indexed by challenge number 1-4, that ChallengeBar checks.
        /// </summary>
        public bool isChall1;
        public bool isChall2;
        public bool isChall3;
        public bool isChall4;

        /// <summary>
        /// These best scores are compared against each bar's bronze, silver and gold thresholds.
        /// </summary>
        public int bestChall1;
        public int bestChall2;
        public int bestChall3;
        public int bestChall4;

        /// <summary>
        /// Shown on a locked challenge 4 against ChallengeManager.line4UnlockVal.
        /// </summary>
        public int get100KillMkCnt;

        public LanguageCtrl.LanType lanType;

        public bool getBossPlane;
        public JoysticOption.JOYPOSITION joyPos = JoysticOption.JOYPOSITION.MIDDLE; //조이스틱 위치 저장
    }//gamedata

    //캐릭터 별  데이터
    [Serializable]
    public class CharacterData {
        public bool isGet;
        public int getCoins;
        public int getGems;

        public int bestScore;
        /// <summary>
        /// Shown on a locked challenge 3 against ChallengeManager.line3UnlockVal.
        /// </summary>
        public int kill;
        public int mineDestroy;
        public int remainKillCnt;
        public bool isTaskClear;
        public int planeCutOff;
        public bool isFirstPlane;

        public TimeSpan flightHours = new TimeSpan();

        //업적 체크
        public bool isPlane10;
        public bool isPlane20;
        public bool isPlane30;
        public bool isPlane50;
        public bool isPlaneFull;

        public bool isChallTimeAttGold;
        public bool isChallMissGold;
        public bool isChallOneKillGold;
        public bool isChallSlimeGold;

        public bool isScore100;
        public bool isScore200;
        public bool isScore300;
        public bool isScore500;
        public bool isScore1000;

        public bool isBoss1Kill;

        public List<TaskData> taskDatas = new List<TaskData>();
        public List<HistoryData> historys = new List<HistoryData>();
        public List<PlaneData> pDatas = new List<PlaneData>();

        //레벨
        public int level = 1;
        public int levStep = 1;

        public int dailyPlane;
        public int challPlane;

        //전체 비행기 업그레이드 패키지
        public bool planePakage;
        public bool planeCoinUfo;
    }
    [Serializable]
    public class PlaneData {
        public int killCnt;
        public int hpLv;
        public int powLv;
        public int getPiece;
    }

    [Serializable]
    public class TaskData {
        public int id;
        public DateTime completDate;
    }

    [Serializable]
    public class HistoryData {
        public string script;
        public DateTime getDate;
        public int getCoin;
        public int barColor;
    }
}
