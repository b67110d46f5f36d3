/*
 * Checks the menu side of the game by sending named button commands to the scene and stepping
 * frames. It then reads back saver fields, which canvases are shown, label texts, the data file
 * and the lines written to the console. Each test starts from the fresh game the base class builds
 * in its own folder. Tests that call Restart keep that folder and the same line writer, so the
 * second start finds what the first one left behind, and Count still includes lines from before
 * the restart. A results screen is reached with Die followed by 301 frames, the time the results
 * bar takes to fill.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 to 15: upgrades, screens, settings, saves, Play Games, ads and scenery.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Raw text of the save in this test's folder. Assertions look only for fragments such as
    /// "money":120 in it, so they check that a field holds a value, not how the file is laid out.
    /// </summary>
    private string Save => File.ReadAllText(folder + "/playerInfo.dat");

    /// <summary>
    /// Names of the active canvases in the fixed order of the array below, joined by single spaces,
    /// so an expected value such as "MenuCanvas rateCanvasApp" depends on that order.
    /// </summary>
    private string Shown()
    {
        var menu = scene.menu;
        var canvases = new[] { menu.MenuCanvas, menu.GameCanvas, menu.MorteCanvas, menu.UpgradeCanvas, menu.UpgradeFromMenuCanvas, menu.TutorialCanvas, menu.rateCanvasApp };
        return string.Join(" ", canvases.Where(c => c.activeSelf).Select(c => c.name));
    }

    /// <summary>
    /// The first purchase takes the table's first cost of 50 from 20000, leaving 19950, which the K
    /// label truncates to 19K. The attack goes from 1 to 2 in both saver and spawner, and the next
    /// cost is 100. The second purchase costs 100, makes the attack 3 and the next cost 200, and
    /// brings up the rating canvas. RateApp true opens the store page once and false closes the
    /// canvas. With only 10 left, the third purchase changes nothing and logs instead.
    /// </summary>
    [Fact]
    public void BuyingRaisesTheAttackAndTakesTheNextCostFromThePriceTable()
    {
        scene.saver.money = 20000;
        scene.Command("ResetToMenu");
        scene.Command("UpgradeButton");
        scene.Command("Buying");
        Assert.Equal((2, 19950, 100), (scene.saver.clickNum, scene.saver.money, scene.saver.costPerUpg));
        Assert.Equal(2, scene.spawner.baseClick);
        Assert.Equal(1, Count("sound: upgrade (volume 1)"));
        Assert.Equal(("total: 19K", "2", "100"), (scene.menu.menuTotal.text, scene.menu.menuPowerUp.text, scene.menu.menuCost.text));
        Assert.Contains("\"clickNum\":2", Save);
        Assert.False(scene.menu.rateCanvasApp.activeSelf);

        scene.Command("Buying");
        Assert.True(scene.menu.rateCanvasApp.activeSelf);
        scene.Command("RateApp true");
        Assert.Equal(1, Count("open url: https://play.google.com/store/apps/details?id=com.company.game"));
        scene.Command("RateApp false");
        Assert.Equal("UpgradeFromMenuCanvas", Shown());

        scene.saver.money = 10;
        scene.Command("Buying");
        Assert.Equal((3, 10, 200), (scene.saver.clickNum, scene.saver.money, scene.saver.costPerUpg));
        Assert.Equal(1, Count("log: Not enough cash"));

        // With showRate set, returning to the menu shows the rating canvas over it and counts one
        // ad display.
        scene.menu.showRate = true;
        scene.Command("ResetToMenu");
        Assert.Equal("MenuCanvas rateCanvasApp", Shown());
        Assert.Equal(1, scene.ads.displayAd);
        scene.Command("RateApp false");
        Assert.Equal("MenuCanvas", Shown());
    }

    /// <summary>
    /// At attack 7 with six upgrades done the table no longer applies, so the next cost is 1000 ×
    /// 1.1 = 1100. The boosted screen shows the result in its after* labels, where 25001000 − 1000
    /// = 25000000 reads 25M.
    /// </summary>
    [Fact]
    public void PastThePriceTableTheCostGrowsTenPercent()
    {
        (scene.saver.clickNum, scene.saver.upgTimes, scene.saver.costPerUpg, scene.saver.money) = (7, 6, 1000, 25001000);
        scene.Command("UpgradeBoostedButton");
        scene.Command("Buying");
        Assert.Equal(1100, scene.saver.costPerUpg);
        Assert.Equal(("total: 25M", "8", "1100"), (scene.menu.afterTotal.text, scene.menu.afterPowerUp.text, scene.menu.afterCost.text));
    }

    [Fact]
    public void ButtonsMoveBetweenTheScreens()
    {
        // A first start with no save shows the tutorial on top of the menu.
        Assert.Equal("MenuCanvas TutorialCanvas", Shown());
        scene.Command("ResetToMenu");
        Assert.Equal("MenuCanvas", Shown());
        scene.Command("Tutorial");
        Assert.Equal("TutorialCanvas", Shown());
        scene.Command("ResetToMenu");
        scene.Command("UpgradeButton");
        Assert.Equal("UpgradeFromMenuCanvas", Shown());
        scene.Command("ResetToMenu");
        scene.Command("UpgradeBoostedButton");
        Assert.Equal("UpgradeCanvas", Shown());
        scene.Command("RestartButton");
        Assert.Equal("GameCanvas", Shown());
        Assert.True(scene.spawner.gameObject.activeSelf);
        Assert.Equal("0", scene.ui.pointsText.text);
        // ResetButton banks the run's score of 50 into money and zeroes the score while staying on
        // the game screen.
        scene.spawner.score = 50;
        scene.Command("ResetButton");
        Assert.Equal("GameCanvas", Shown());
        Assert.Equal((50, 0), (scene.saver.money, scene.spawner.score));
    }

    [Fact]
    public void SoundAndVibrationSettingsToggleAndComeBackFromTheSave()
    {
        // Both toggles switch off, so volumes drop to 0 and the off images show. Breaking a block
        // then logs its sound at volume 0 and no vibration.
        scene.Command("VolumeAll");
        scene.Command("turnVibrate");
        Assert.True(scene.sound.img1.activeSelf && scene.saver.imgBlockVibra.activeSelf);
        Assert.Equal((0, 0, 0), (scene.sound.breakAudio.volume, scene.sound.clickAudio.volume, scene.sound.upgAudio.volume));
        var block = FirstPackLanded()[0];
        block.hp = 1;
        Tap(block);
        Assert.Equal(0, Count("vibrate"));
        Assert.Equal(1, Count("sound: break (volume 0)"));

        scene.Command("pause");
        // The settings come back after the restart. Count still sees the earlier lines because
        // Restart keeps the same writer, so the single vibrate line comes from switching vibration
        // back on.
        Restart();
        Assert.True(scene.sound.img1.activeSelf && scene.saver.imgBlockVibra.activeSelf);
        Assert.Equal(0, scene.sound.clickAudio.volume);
        scene.Command("VolumeAll");
        scene.Command("turnVibrate");
        Assert.False(scene.sound.img1.activeSelf || scene.saver.imgBlockVibra.activeSelf);
        Assert.Equal(1, scene.sound.clickAudio.volume);
        Assert.Equal(1, Count("vibrate"));
    }

    [Fact]
    public void ProgressGoesToPlayerInfoAndComesBackAtTheNextStart()
    {
        // On a first start the tutorial shows, the defaults are money 0, attack 1 and cost 50, and
        // no file exists until something is saved.
        Assert.True(scene.menu.TutorialCanvas.activeSelf);
        Assert.Equal((0, 1, 50), (scene.saver.money, scene.saver.clickNum, scene.saver.costPerUpg));
        Assert.False(File.Exists(folder + "/playerInfo.dat"));
        scene.Command("StartButton");
        scene.spawner.score = 120;
        scene.Command("ResetButton");
        Assert.Contains("\"money\":120", Save);

        // Quit comes before Restart. The next start finds the file, skips the tutorial and
        // restores money, achievMoney and highscore at 120.
        PlayerLoop.Quit();
        Restart();
        Assert.False(scene.menu.TutorialCanvas.activeSelf);
        Assert.Equal((120, 120, 120), (scene.saver.money, scene.saver.achievMoney, scene.saver.highscore));
        // ResetSave clears money but keeps the highscore and saves it.
        scene.Command("ResetSave");
        Assert.Equal((0, 120), (scene.saver.money, scene.saver.highscore));
        Assert.Contains("\"highscore\":120", Save);
    }

    [Fact]
    public void ThePlayerSignsInAndTheLeaderboardShowsTheHighscore()
    {
        // Sign-in happens once, during the start the constructor builds.
        Assert.Equal(1, Count("log: Successful Login"));
        FirstPackLanded();
        scene.spawner.score = 70;
        Die();
        // 301 frames let the results bar finish, which records the score of 70 for the leaderboard
        // line checked below.
        scene.Wait(301);
        scene.Command("ResetToMenu");
        scene.Command("ShowLeaderboardsUI");
        Assert.Equal(1, Count("leaderboard YOUR_LEADERBOARD_ID: 70"));
    }

    [Fact]
    public void TheBannerShowsInRunsAndEveryThirdResultsOrRestartShowsAnInterstitial()
    {
        // At the start the banner is hidden once and never shown. It shows when the first pack
        // lands and hides again on death.
        Assert.Equal((1, 0), (Count("banner hidden"), Count("banner shown")));
        FirstPackLanded();
        Assert.Equal(1, Count("banner shown"));
        Die();
        Assert.True(Count("banner hidden") > 1);
        // Playing the continue video leaves a freshly loaded video behind.
        scene.Command("showVideo 0");
        Assert.True(GoogleMobileAds.Api.RewardBasedVideoAd.Instance.IsLoaded());
        Die();
        scene.Command("RestartButton");
        // After this death and the results, an interstitial covers the screen and holds timeScale
        // at 0. Buttons under it are refused until a tap anywhere closes it and time runs again.
        Die();
        scene.Wait(301);
        Assert.Equal(1, Count("interstitial shown"));
        Assert.Equal(0, Time.timeScale);
        scene.Command("RestartButton");
        Assert.Equal(1, Count("no button RestartButton on the screen"));
        scene.Tap(0, 0);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SceneryLoopsAtTheSpawnersSpeedAndEffectsFollow()
    {
        // At speed 20, one frame moves a scenery piece 0.32 back in z, which is 20 × 0.016. Within
        // 20 frames the piece is past z 80, so it has looped back to the far end.
        var piece = scene.scenery[0].transform;
        scene.Command("StartButton");
        scene.spawner.velo = 20;
        var z = piece.position.z;
        scene.Wait(1);
        Assert.Equal(z - .32f, piece.position.z, 3);
        Until(() => piece.position.z > 80, 20);

        Until(() => scene.packs[0].imgFloor.activeSelf);
        // copyRender takes whoCopy's material colour within one frame.
        scene.copyRender.whoCopy.material.color = new Color(1, 0, 1);
        scene.Wait(1);
        Assert.Equal(new Color(1, 0, 1), scene.copyRender.GetComponent<MeshRenderer>().material.color);

        // The pulse keeps growing after death, even though death sets timeScale to 0.
        Die();
        var scale = scene.pulse.transform.localScale.x;
        scene.Wait(1);
        Assert.True(scene.pulse.transform.localScale.x > scale);
    }
}
