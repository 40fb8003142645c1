/*
 * Sets up the Google Play Games platform once when the object wakes, makes it the backend of
 * Unity's Social API, and starts sign-in right away. The other methods are thin forwards. Buttons
 * open the built-in achievement and leaderboard screens, each game mode posts a long score to its
 * own leaderboard, and the achievement methods either turn a raw count into a percentage or add
 * one step to an incremental achievement. Every report passes a null callback, so whether a post
 * succeeded is never seen here.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

public class GPGSManager : Singleton<GPGSManager>
{
    private void Awake()
    {
        // Builds a default configuration with no extra options, which InitializeInstance needs
        // before Activate routes Social calls to the platform.
        PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().Build();

        // 초기화 (최초 한번만)
        PlayGamesPlatform.InitializeInstance(configuration);
        // Verbose plugin logging is switched on unconditionally.
        PlayGamesPlatform.DebugLogEnabled = true;

        // PlayGamesPlatform의 인스턴스로 Social을 설정
        PlayGamesPlatform.Activate();

        // Sign-in starts as soon as the platform is active, so the player is prompted on startup
        // without pressing anything.
        LoginStart();
    }
    public void LoginStart()
    {
        Debug.Log("로그인 스타트 ");
        // An already signed-in user skips Authenticate, so calling LoginStart again only logs the
        // name.
        if (Social.localUser.authenticated)
        {
            Debug.Log("로그인 성공 : " + Social.localUser.userName);
        }
        else
        {
            // The callback runs later, when the platform answers; a failure is only logged and
            // nothing retries it.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success == true)
                {
                    Debug.Log("로그인 성공 : " + Social.localUser.userName);
                }
                else
                {
                    Debug.Log("로그인 실패");
                }
            });
        }
    }
    public void OnBtnShowAchievement()
    {
        Social.ShowAchievementsUI();
    }
    public void OnBtnShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
    public void LeaderBoardMainGameSet(long score)     //메인게임 
    {
        // The score is sent unchanged, and the null callback gives no sign of whether it was
        // accepted.
        Social.ReportScore(score, "LEADERBOARD_MAIN_GAME_ID", null);
    }
    public void LeaderBoardTimeAttackSet(long score)   //타임어택
    {
        Social.ReportScore(score, "LEADERBOARD_TIME_ATTACK_ID", null);
    }
    public void LeaderBoardAvoidMissileSet(long score) //미사일회피
    {
        Social.ReportScore(score, "LEADERBOARD_AVOID_MISSILE_ID", null);
    }
    public void LeaderBoardOneHitOneKillSet(long score)//원히트원킬
    {
        Social.ReportScore(score, "LEADERBOARD_ONE_HIT_ONE_KILL_ID", null);
    }
    public void LeaderBoardSlimeAttackSet(long score)  //슬라임어택
    {
        Social.ReportScore(score, "LEADERBOARD_SLIME_ATTACK_ID", null);
    }
    public void AchievElitePilot(float val)
    {
        // Maps a raw count onto the 0–100 scale that ReportProgress expects, with 3000 as the full
        // mark: 1500 gives 50, and values above 3000 give more than 100.
        float per = val / 3000 * 100;
        Social.ReportProgress("ACHIEVEMENT_ELITE_PILOT_ID", per, null);
    }
    public void AchievGodOfDogfight(float val)
    {
        float per = val / 10000 * 100;
        Social.ReportProgress("ACHIEVEMENT_GOD_OF_DOGFIGHT_ID", per, null);
    }
    public void AchievCollector(float val)
    {
        float per = val / 40 * 100;
        Social.ReportProgress("ACHIEVEMENT_COLLECTOR_ID", per, null);
    }
    public void AchievMineHunter(float val)
    {
        // Dividing by 100 and then multiplying by 100 leaves the value as it is, so val is
        // reported directly as the percentage.
        float per = val / 100 * 100;
        Social.ReportProgress("ACHIEVEMENT_MINE_HUNTER_ID", per, null);
    }
    public void AchievCounterAtt()
    {
        // Adds one step to an incremental achievement instead of setting a percentage, so each
        // call counts once; it goes through the Play Games instance because Social has no
        // increment call.
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_COUNTER_ATTACK_ID", 1, null);
    }
    public void AchievMaster(float val)
    {
        float per = val / 86 * 100;
        Social.ReportProgress("ACHIEVEMENT_MASTER_ID", per, null);
    }
    public void AchievUpgrader()
    {
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_UPGRADER_ID", 1, null);
    }
}
