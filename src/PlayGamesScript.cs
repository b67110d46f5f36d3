/*
 * Sets up the Google Play Games platform as Unity's Social backend at startup, signs the local
 * user in, and exposes static helpers to post a score and open the leaderboard screen.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PlayGamesScript : MonoBehaviour {
    public bool success;
    public Image img;

    /// <summary>
    /// The platform must be initialized and activated before Authenticate so that Social calls
    /// route to Play Games.
    /// </summary>
    void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        SignIn();
    }

    void SignIn()
    {
        // The callback sets success asynchronously; until authentication reports back, the field
        // keeps its previous value.
        Social.localUser.Authenticate((bool logged) => {
            if (logged)
            {
                success = true;
                Debug.Log("Successful Login");
            }
            else
            {
                success = false;
                Debug.Log("Login Failed");
            }
        });
    }

    public static void AddScoreToLeaderboard(string leaderboardId, int score)
    {
        // The lambda's success is the report result, not the instance field; failures are ignored.
        Social.ReportScore(score, leaderboardId, (bool success) => {
            if (success)
            {
                Debug.Log("Success");
            }
            else
            {
            }
        });
    }

    public static void ShowLeaderboardsUI()
    {
        Social.ShowLeaderboardUI();
    }
}
