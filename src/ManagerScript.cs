/*
 * Holds a static point counter and the latest instance; both methods set the counter and then ask
 * UIScript's instance to refresh its points text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManagerScript : MonoBehaviour {
    public static ManagerScript Instance { get; private set; }
    public static int Counter { get; private set; }

     void Start()
    {
        Instance = this;
    }
    public void IncrementCounter(int points)
    {
        Counter = points;
        UIScript.Instance.UpdatePointsText();
    }
    public void RestartGame()
    {
        Counter = 0;
        UIScript.Instance.UpdatePointsText();
    }
}
