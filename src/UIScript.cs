/*
 * Connects UI callers to ManagerScript (its static Counter and its Instance methods) and hands
 * saver.saveData.highscore to PlayGamesScript's leaderboard call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows ManagerScript's counter and hands the round's points and the highscore on.
/// </summary>
public class UIScript : MonoBehaviour {
    public static UIScript Instance { get; private set; }

    public Text pointsText;

    private const string leaderboardId = "YOUR_LEADERBOARD_ID";

    void Start()
    {
        // Instance stays null until this script's Start has run.
        Instance = this;
    }
    public void UpdatePointsText()
    {
        pointsText.text = string.Empty + ManagerScript.Counter;
    }
    public void GetPoint(int points)
    {
        ManagerScript.Instance.IncrementCounter(points);
    }
    public void Restart()
    {
        ManagerScript.Instance.RestartGame();
    }
    public void SendHighScore()
    {
        PlayGamesScript.AddScoreToLeaderboard(leaderboardId, saver.saveData.highscore);
    }
}
