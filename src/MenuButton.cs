/*
 * Runs the menu, death, upgrade, tutorial and rating screens by toggling canvases and calling into
 * the spawner, the player and AdMobManager.admobInstance. After a death, the death canvas runs a
 * six-second countdown bar that pauses while a continue video plays. When the countdown runs out,
 * GoToAfterDeath moves to the upgrade screen. ContinueGame is the path AdMobManager takes when the
 * continue video rewards the player. While an upgrade canvas is open, Update refreshes its money,
 * power and cost labels from saver.saveData on every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
    /// <summary>
    /// AdMobManager sets and clears this around the continue video, and the countdown bar stops
    /// while it is true.
    /// </summary>
    public bool watching = false;
    public bool showRate = false;

    public PlayerMovement player;
    public GameObject GameCanvas, MenuCanvas, MorteCanvas, UpgradeCanvas, UpgradeFromMenuCanvas, spawner, doublePointButton, upgButtonMenu, upgButtonAfter, TutorialCanvas, rateCanvasApp;
    public Text menuTotal, menuPowerUp, menuCost, afterScore, afterPowerUp, afterTotal, afterGained, afterCost;
    public Image barra;
    /// <summary>
    /// ContinueGame clears this, and GoToAfterDeath and RestartButton set it again.
    /// </summary>
    public bool canContinue = true;
    /// <summary>
    /// This holds the seconds left of the six-second countdown; each reset puts it back to 6 and
    /// fills the bar.
    /// </summary>
    private float barraShrink = 6;

    public void Update()
    {
        if (MorteCanvas.gameObject.activeSelf && !watching)
        {
            barra.fillAmount = barraShrink / 6;
            // Unscaled time keeps the countdown running even when Time.timeScale is 0.
            barraShrink -= 1 * Time.unscaledDeltaTime;

            if (barraShrink <= 0)
            {
                GoToAfterDeath();
            }
        }

        if (UpgradeFromMenuCanvas.activeSelf)
        {
            // Totals switch units only from 10,000 up and are truncated: 12,345,678 shows as 12M
            // and 45,600 shows as 45K, while 9,999 is shown in full.
            if (saver.saveData.money >= 10000000)
            {
                menuTotal.text = "total: " + (saver.saveData.money / 1000000) + "M";
            }
            else if (saver.saveData.money >= 10000)
            {
                menuTotal.text = "total: " + (saver.saveData.money / 1000) + "K";
            }
            else
            {
                menuTotal.text = "total: " + saver.saveData.money;
            }

            menuPowerUp.text = string.Empty + saver.saveData.clickNum;

            if (saver.saveData.costPerUpg >= 10000000)
            {
                menuCost.text = string.Empty + (saver.saveData.costPerUpg / 1000000) + "M";
            }
            else if (saver.saveData.costPerUpg >= 10000)
            {
                menuCost.text = string.Empty + (saver.saveData.costPerUpg / 1000) + "K";
            }
            else
            {
                menuCost.text = string.Empty + saver.saveData.costPerUpg;
            }
        }

        if (UpgradeCanvas.activeSelf)
        {
            if (saver.saveData.money >= 10000000)
            {
                afterTotal.text = "total: " + (saver.saveData.money / 1000000) + "M";
            }
            else if (saver.saveData.money >= 10000)
            {
                afterTotal.text = "total: " + (saver.saveData.money / 1000) + "K";
            }
            else
            {
                afterTotal.text = "total: " + saver.saveData.money;
            }

            afterPowerUp.text = string.Empty + saver.saveData.clickNum;

            if (saver.saveData.lastDeposit >= 10000000)
            {
                afterScore.text = string.Empty + (saver.saveData.lastDeposit / 1000000) + "M";
                // The watch-to-gain label offers the same amount as the last deposit.
                afterGained.text = "Watch to gain\n" + (saver.saveData.lastDeposit / 1000000) + "M points";
            }
            else if (saver.saveData.lastDeposit >= 10000)
            {
                afterScore.text = string.Empty + (saver.saveData.lastDeposit / 1000) + "K";
                afterGained.text = "Watch to gain\n" + (saver.saveData.lastDeposit / 1000) + "K points";
            }
            else
            {
                afterScore.text = string.Empty + saver.saveData.lastDeposit;
                afterGained.text = "Watch to gain\n" + saver.saveData.lastDeposit + " points";
            }

            if (saver.saveData.costPerUpg >= 10000000)
            {
                afterCost.text = string.Empty + (saver.saveData.costPerUpg / 1000000) + "M";
            }
            else if (saver.saveData.costPerUpg >= 10000)
            {
                afterCost.text = string.Empty + (saver.saveData.costPerUpg / 1000) + "K";
            }
            else
            {
                afterCost.text = string.Empty + saver.saveData.costPerUpg;
            }
        }
    }

    public void GoToAfterDeath()
    {
        barra.fillAmount = 1;
        barraShrink = 6;
        MorteCanvas.SetActive(false);
        GameCanvas.SetActive(false);
        UpgradeCanvas.SetActive(true);

        // ResetEnemys gets true here, and false from RestartButton and ResetButton.
        if (spawner.activeSelf)
        {
            spawner.GetComponent<SpawnerEnemy>().ResetEnemys(true);
        }

        player.xRandom = 0;
        player.died = false;
        Time.timeScale = 1;
        doublePointButton.GetComponent<Button>().interactable = true;
        watching = false;
        canContinue = true;
        // The banner is hidden before the interstitial, which can freeze game time until it is
        // closed; showInter shows an ad on only one call in three.
        AdMobManager.admobInstance.HideBanner();
        AdMobManager.admobInstance.showInter();
    }

    public void StartButton()
    {
        Time.timeScale = 1;
        MenuCanvas.SetActive(false);
        GameCanvas.SetActive(true);
        spawner.SetActive(true);
        // This shows the spawner's baseClick on its label as the run starts.
        spawner.GetComponent<SpawnerEnemy>().baseclickText.text = string.Empty + spawner.GetComponent<SpawnerEnemy>().baseClick;
        AdMobManager.admobInstance.ShowBanner();
    }

    public void ContinueGame()
    {
        barra.fillAmount = 1;
        barraShrink = 6;
        MorteCanvas.SetActive(false);
        canContinue = false;

        player.died = false;
        // backFromDeath is set only here, and RestartButton clears it.
        player.backFromDeath = true;

        Time.timeScale = 1;
        AdMobManager.admobInstance.ShowBanner();

        // Only the enemies are reset, and a new continue video is requested right away.
        spawner.GetComponent<SpawnerEnemy>().ResetOnlyEnemies();
        AdMobManager.admobInstance.RequestVideo();
    }

    public void RestartButton()
    {
        // The restart closes the upgrade and death screens, then resets the spawner or activates
        // it if it was off. It clears the death and continue flags before showing the banner,
        // preloading a video and offering an interstitial.
        UIScript.Instance.Restart();

        if (UpgradeCanvas.activeSelf)
        {
            UpgradeCanvas.SetActive(false);
        }
        barra.fillAmount = 1;
        barraShrink = 6;

        doublePointButton.GetComponent<Button>().interactable = true;
        MorteCanvas.SetActive(false);

        if (spawner.activeSelf)
        {
            spawner.GetComponent<SpawnerEnemy>().ResetEnemys(false);
        }
        else
        {
            spawner.SetActive(true);
        }

        watching = false;
        canContinue = true;
        player.died = false;
        player.backFromDeath = false;
        Time.timeScale = 1;
        GameCanvas.SetActive(true);
        AdMobManager.admobInstance.ShowBanner();
        AdMobManager.admobInstance.RequestVideo();
        AdMobManager.admobInstance.showInter();
    }

    /// <summary>
    /// This restarts the enemies and the player state without touching the canvases or ads.
    /// </summary>
    public void ResetButton()
    {
        spawner.GetComponent<SpawnerEnemy>().ResetEnemys(false);
        player.xRandom = 0;
        player.died = false;
        Time.timeScale = 1;
    }

    public void ResetToMenu()
    {
        UIScript.Instance.Restart();

        if (GameCanvas.activeSelf)
        {
            GameCanvas.SetActive(false);
        }

        // The menu can be reached from any screen, so every other canvas is switched off first.
        UpgradeCanvas.SetActive(false);
        UpgradeFromMenuCanvas.SetActive(false);
        MorteCanvas.SetActive(false);
        AdMobManager.admobInstance.RequestVideo();

        if (TutorialCanvas.activeSelf)
        {
            TutorialCanvas.SetActive(false);
        }

        MenuCanvas.SetActive(true);

        // The rating prompt shows over the main menu this time, and displayAd = 1 pushes the next
        // interstitial two calls away.
        if (showRate)
        {
            AdMobManager.admobInstance.displayAd = 1;
            RateURL();
        }
    }

    public void UpgradeButton()
    {
        MenuCanvas.SetActive(false);
        UpgradeFromMenuCanvas.SetActive(true);
    }

    public void UpgradeBoostedButton()
    {
        MenuCanvas.SetActive(false);
        UpgradeCanvas.SetActive(true);
    }

    public void RateURL()
    {
        Debug.LogWarning("open url for rating");
        rateCanvasApp.SetActive(true);
        // Clearing the flag means the prompt appears only once until showRate is set again.
        showRate = false;
    }

    public void RateApp(bool answer)
    {
        // Accepting opens the store page for this app's identifier but leaves the prompt open;
        // declining only hides it.
        if (answer)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        }
        else
        {
            rateCanvasApp.SetActive(false);
        }
    }

    public void DoublePoints()
    {
        // This grants double points directly, without a video.
        saver.saveData.AddDoublePoint();
    }

    public void Tutorial()
    {
        MenuCanvas.SetActive(false);
        TutorialCanvas.SetActive(true);
    }
}
