/*
 * Signs the player into Google Play Games and reports achievements and the high-score leaderboard
 * through it. Awake keeps one persistent instance, and Start activates the Play Games platform and
 * authenticates. CheckCharacterAchivement and CheckScoreAchivement read GameManager state and
 * report every achievement whose threshold is met. Every report requires an authenticated user,
 * while the Show methods start sign-in when there is none.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SocialPlatformManager : MonoBehaviour
{

       //GPGS 리더보드 ID리스트

    //ANDROID
    public const string ACHIVEMENT_CHARACTER_FIRST = "get_first_character";
    public const string ACHIVEMENT_CHARACTER_5 = "get_5_characters";
    public const string ACHIVEMENT_CHARACTER_10 = "get_10_characters";
    public const string ACHIVEMENT_CHARACTER_20 = "get_20_characters";
    public const string ACHIVEMENT_CHARACTER_ALL = "get_all_characters";

    public const string SCORE_OVER_100 = "score_over_100";
    public const string SCORE_OVER_200 = "score_over_200";
    public const string SCORE_OVER_1000 = "score_over_1000";
    public const string SCORE_OVER_10000 = "score_over_10000";
    public const string SCORE_OVER_100000 = "score_over_100000";

        
    //IOS
    public const string IOS_HIGH_SCORE_LEADER_BOARD = "leaderboard_highscore";

    //FackBook Url
    public const string FBLink = "https://www.facebook.com/taltatix/";
    public const string AppStoreLink = "https://itunes.apple.com/app/idYOUR_APP_STORE_ID?mt=8";
    public const string GooglePlayLink = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";

  
    /// <summary>
    /// Set by the first Awake. Later instances destroy their own GameObject, so Instance stays the
    /// first one.
    /// </summary>
    static bool created = false;
    //get set
    public static SocialPlatformManager Instance { get; set; } // singleton





    private void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
        if (Instance == null) Instance = GetComponent<SocialPlatformManager>();
    }

    // Use this for initialization
    void Start()
    {
        //[GPGS]
        //Creating configuration
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        // Activate makes Play Games the target of the Social calls, so the later Social.localUser
        // and ShowAchievementsUI calls go to Google Play Games.
        PlayGamesPlatform.Activate();

        //Login
        if (!Social.localUser.authenticated)
        {
            // Authentication is asynchronous. Until it succeeds, all the report methods below do
            // nothing.
            Social.localUser.Authenticate((bool success) => {
                // handle success or failure
                if (success)
                {
                    Debug.Log("GPGS Login yesyes");
                }
                else
                {

                    Debug.Log("GPGS Login nonono");

                }
            });
        }
    }

    /// <summary>
    /// Each threshold is checked on its own, so reaching one also re-reports every lower one. For
    /// example, 12 owned characters reports the achievements for 2, 3 and 10, but not those for 20
    /// or 30.
    /// </summary>
    public void CheckCharacterAchivement()
    {
        //업적 체크
        int count = CountOwnedCharacters();
        if (count>=2)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQBw", 100d);
        }
        if (count>=3)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQCA", 100d);
        }

        if (count>=10)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQCQ", 100d);

        }

        if (count>=20)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQCg", 100d);
        }

        if(count>=30)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQCw", 100d);
        }
    }

    int CountOwnedCharacters()
    {
        int count = 0;
        // Counts the true entries in GameManager.CharacterArray. An empty array gives 0 and
        // reports nothing.
        for (int i = 0; i < GameManager.CharacterArray.Length; i++)
        {
            if (GameManager.CharacterArray[i] == true)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The best point is rounded to the nearest integer before the comparisons, so 199.6 becomes
    /// 200 and reports both the 100 and 200 achievements.
    /// </summary>
    public void CheckScoreAchivement()
    {
        //업적 체크
        int count = Mathf.RoundToInt(GameManager.CurrentBestPoint);
        if (count >= 100)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQAg", 100d);
        }
        if (count >= 200)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQAw", 100d);
        }

        if (count >= 1000)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQBA", 100d);

        }

        if (count >= 10000)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQBQ", 100d);
        }

        if (count >= 100000)
        {
            ReportAchievementProgress("CgkIityt-dkHEAIQBg", 100d);
        }
    }

    //Login
    void HandleAuthenticated(bool success)
    {
        // Used as the callback when the Show methods sign in. It only logs, so the requested UI
        // does not open after a successful sign-in.
        if (success)
        {
            Debug.Log("**** Handle Authenticated Success"+success);
        }
        else
        {
            Debug.Log("**** Handle Authenticated FAILED"+success);
        }
    }


    // score를 받아 리더보드로 보내줌. GPGS 7에서 deprecated way의 리더보드만 지원
    public void ReportLeaderBoardScore(long score)
    {
        // Without an authenticated user the score is dropped, not queued for later.
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportScore(score, "CgkIityt-dkHEAIQAQ", (bool success) => {
                if (success)
                {
                    Debug.Log("****GoogleplayService Leaderboard Report Success****");
                }
                else
                {
                    Debug.Log("****GoogleplayService Leaderboard Report Failed****");
                }
            });
        }
    }
    //업적 진행 보내줌. GPGS 7에서 deprecated way의 업적만 지원
    public void ReportAchievementProgress(string achievementId, double progress)
    {
        if (Social.localUser.authenticated)
        {
            // A progress of 100 marks the achievement complete. The callback ignores the result.
            PlayGamesPlatform.Instance.ReportProgress(achievementId, progress, (bool success) => {
                // handle success or failure

            });

        }

    }
    void HandleAchivementReported(bool success)
    {
        if (success)
        {
            Debug.Log("**** HandleAchivementReported Success" + success);

        }
        else
        {
            Debug.Log("**** HandleAchivementReported FAILED" + success);
        }
    }

    void HandleProgressReported(bool success)
    {
        // handle success or failure
    }


    //업적 보상.
    public void ShowAchivements()
    {
        // Without a signed-in user this starts sign-in instead, and the player has to call again
        // to see the UI.
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            //authenticated failed
            Social.localUser.Authenticate(HandleAuthenticated);

        }
    }

    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {

            // Opens the same leaderboard id that ReportLeaderBoardScore writes to.
            PlayGamesPlatform.Instance.ShowLeaderboardUI("CgkIityt-dkHEAIQAQ");
        }
        else
        {
            //authenticated failed
            Social.localUser.Authenticate(HandleAuthenticated);

        }
    }
}
