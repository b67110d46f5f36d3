/*
 * Plays single runs through the scene: the start, packs of blocks falling and sliding, taps,
 * kills, difficulty, the player's movement, death, the results and rewarded videos. Tests reach a
 * playing state through FirstPackLanded, then set spawner, saver or block fields directly to jump
 * to the case under test. They advance with Wait or Until and read fields, label texts and the
 * console lines. Private state, such as a block's star flag or a loaded video, is set through
 * reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 8: a run, from its start to its results.</summary>
public class RoundTests : GameTest
{
    /// <summary>
    /// Colour of a landed block at rest; the end of a tap flash and the break burst are compared
    /// with it.
    /// </summary>
    private static readonly Color green = new Color(0, 1, 0);

    [Fact]
    public void StartButtonSendsPacksThatFallLandSlideAndGoBackToThePool()
    {
        scene.Command("StartButton");
        Assert.False(scene.menu.MenuCanvas.activeSelf);
        Assert.True(scene.menu.GameCanvas.activeSelf);
        Assert.Equal(1, Count("banner shown"));
        // For 148 frames after the start the first pack stays inactive. It lands within the next
        // 60, at y 0.1, with every block's hp between 1 and 3.
        scene.Wait(148);
        Assert.False(scene.packs[0].gameObject.activeSelf);
        Until(() => scene.packs[0].imgFloor.activeSelf, 60);
        scene.Wait(1);
        var pack = scene.packs[0].transform;
        Assert.Equal(.1f, pack.position.y);
        Assert.All(Blocks(), b => Assert.InRange(b.hp, 1, 3));
        Assert.All(Blocks(), b => Assert.Equal(green, b.rend.material.color));
        // At the starting speed the landed pack moves 0.16 in z each frame.
        var z = pack.position.z;
        scene.Wait(1);
        Assert.Equal(z - .16f, pack.position.z, 3);
        Until(() => scene.packs[1].gameObject.activeSelf, 160);
        // With the player moved to y 10, the pack slides on until it goes back to the pool at (0,
        // 15.2, 56.45) with no active blocks.
        scene.player.transform.position = new Vector3(0, 10, 0);
        Until(() => !scene.packs[0].gameObject.activeSelf, 500);
        Assert.Equal(new Vector3(0, 15.2f, 56.45f), pack.position);
        Assert.Empty(Blocks());
    }

    [Fact]
    public void LayoutsWithExtrasComeOnlyFromDifficultyThree()
    {
        var pack = scene.packs[0];
        FirstPackLanded();
        // Setting setup makes the pack lay out again on the next frame. Forty layouts at the
        // starting difficulty never use the extras, while forty at baseHp 3 use them at least
        // once.
        for (int i = 0; i < 40; i++)
        {
            pack.setup = true;
            scene.Wait(1);
        }
        Assert.DoesNotContain(pack.extras, e => e.activeSelf);
        scene.spawner.baseHp = 3;
        for (int i = 0; i < 40; i++)
        {
            pack.setup = true;
            scene.Wait(1);
        }
        Assert.Contains(pack.extras, e => e.activeSelf);
    }

    [Fact]
    public void LayoutsSixAndSevenShiftTheOuterBlocksSideways()
    {
        var pack = scene.packs[0];
        Enemy first = pack.blocks[0].GetComponent<Enemy>(), last = pack.blocks[3].GetComponent<Enemy>();
        scene.Command("StartButton");
        Until(() => pack.gameObject.activeSelf);
        // Re-lays the pack, for up to 300 frames, until the first block gets a sideways move. Once
        // the pack is past z 40, the outer blocks sit at ±1.3 if mov1 was chosen and at ±4
        // otherwise.
        for (int i = 0; i < 300 && !first.mov1 && !first.mov2; i++)
        {
            pack.setup = true;
            scene.Wait(1);
        }
        var inward = first.mov1;
        Until(() => pack.transform.position.z < 40);
        Assert.Equal(inward ? -1.3f : -4, first.transform.position.x, 3);
        Assert.Equal(inward ? 1.3f : 4, last.transform.position.x, 3);
    }

    [Fact]
    public void TapTakesTheAttackOffABlockAndAddsItToTheScore()
    {
        var blocks = FirstPackLanded();
        // An attack of 1 takes hp 5 to 4 and adds 1 to the score. The block flashes white and is
        // green again within 10 frames.
        blocks[0].hp = 5;
        Tap(blocks[0]);
        Assert.Equal(4, blocks[0].hp);
        Assert.Equal("1", scene.spawner.scoreText.text);
        Assert.Equal(Color.white, blocks[0].rend.material.color);
        Assert.Equal(1, Count("sound: click (volume 1)"));
        scene.Wait(10);
        Assert.Equal(green, blocks[0].rend.material.color);

        blocks[1].hp = 5;
        // Two touches in one call hit both blocks, 4 to 3 and 5 to 4, so the score goes from 1 to
        // 1 + 2 = 3.
        scene.Tap(blocks[0].transform.position.x, .5f, blocks[1].transform.position.x, .5f);
        Assert.Equal(3, blocks[0].hp);
        Assert.Equal(4, blocks[1].hp);
        Assert.Equal("3", scene.spawner.scoreText.text);
    }

    [Fact]
    public void EveryTwentyTapsRaiseTheSpeedUpToThirty()
    {
        // Twenty taps raise velo by one, to 11. At 30, twenty more taps leave it there.
        var block = FirstPackLanded()[0];
        block.hp = 1000;
        for (int i = 0; i < 20; i++) Tap(block);
        Assert.Equal(11, scene.spawner.velo);
        scene.spawner.velo = 30;
        for (int i = 0; i < 20; i++) Tap(block);
        Assert.Equal(30, scene.spawner.velo);
    }

    [Fact]
    public void ScoreAndHpLabelsSwitchToKAndM()
    {
        // Labels truncate rather than round: 12344 + 1 = 12345 reads 12K, and 3000 − 1 = 2999
        // reads 2K, not 3K. Likewise 25599999 + 1 reads 25M and 1500001 − 1 = 1500000 reads 1M.
        var block = FirstPackLanded()[0];
        scene.spawner.score = 12344;
        block.hp = 3000;
        Tap(block);
        Assert.Equal("12K", scene.spawner.scoreText.text);
        Assert.Equal("2K", block.tm.text);
        scene.spawner.score = 25599999;
        block.hp = 1500001;
        Tap(block);
        Assert.Equal("25M", scene.spawner.scoreText.text);
        Assert.Equal("1M", block.tm.text);
    }

    [Fact]
    public void ABlockAtZeroHpGoesBackToThePoolWithVibrationSoundAndBurst()
    {
        // A kill disables the block, vibrates and plays the break sound. It also moves the first
        // pooled burst to the block's x in the block's colour and counts one kill toward the
        // difficulty.
        var block = FirstPackLanded()[0];
        block.hp = 1;
        var x = block.transform.position.x;
        Tap(block);
        Assert.False(block.gameObject.activeSelf);
        Assert.Equal(1, Count("vibrate"));
        Assert.Equal(1, Count("sound: break (volume 1)"));
        var burst = scene.spawner.particles[0];
        Assert.Equal(x, burst.transform.position.x);
        Assert.Equal(green, burst.GetComponent<Renderer>().material.color);
        Assert.Equal(1, scene.spawner.stackingCount);
    }

    [Fact]
    public void FifteenKillsRaiseTheDifficultyFromTheTablesThenByTenPercent()
    {
        // The fifteenth kill raises baseHp from 1 to 2 and takes the hp range 2 to 6 from the
        // tables.
        var block = FirstPackLanded()[0];
        scene.spawner.stackingCount = 14;
        block.hp = 1;
        Tap(block);
        Assert.Equal(2, scene.spawner.baseHp);
        Assert.Equal((2, 6), (scene.spawner.minRange, scene.spawner.maxRange));

        // With baseHp at the tables' length, the range grows by itself. Fifteen counted kills are
        // enough for the next frame to apply it: min stays 9 and max becomes 20 × 1.1 = 22.
        scene.spawner.baseHp = scene.spawner.clickRangeMin.Length;
        (scene.spawner.minRange, scene.spawner.maxRange) = (9, 20);
        scene.spawner.stackingCount = 15;
        scene.Wait(1);
        Assert.Equal((9, 22), (scene.spawner.minRange, scene.spawner.maxRange));
    }

    [Fact]
    public void KillingAStarClearsTheBlocksItOverlapsIntoTheScore()
    {
        var blocks = FirstPackLanded();
        // starPowered is private, so it is set by reflection on two blocks, whose colour then
        // changes from frame to frame. Killing the first star from 1 hp clears every other active
        // block, each adding its remaining 7 hp: 1 + 7 × (n − 1). The clear gives one vibration
        // and one break sound and uses only the first star deleter.
        var starPowered = typeof(Enemy).GetField("starPowered", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (var block in blocks) block.hp = 7;
        starPowered.SetValue(blocks[0], true);
        starPowered.SetValue(blocks[1], true);
        scene.Wait(1);
        var colour = blocks[0].rend.material.color;
        scene.Wait(1);
        Assert.NotEqual(colour, blocks[0].rend.material.color);

        blocks[0].hp = 1;
        Tap(blocks[0]);
        scene.Wait(1);
        Assert.Empty(Blocks());
        Assert.Equal(1 + 7 * (blocks.Length - 1), scene.spawner.score);
        Assert.Equal(1, Count("vibrate"));
        Assert.Equal(1, Count("sound: break (volume 1)"));
        Assert.True(scene.spawner.starDeleters[0].activeSelf);
        Assert.False(scene.spawner.starDeleters[1].activeSelf);
    }

    [Fact]
    public void TheMoveTriggerSendsThePlayerTowardARandomLane()
    {
        // With every block at 0 hp the player is sent toward a lane from Scene.Lanes. Each frame
        // closes 2.4% of the remaining gap, so a gap of 4 shrinks by 0.096.
        foreach (var block in FirstPackLanded()) block.hp = 0;
        Until(() => scene.player.xRandom != 0);
        Assert.Contains(scene.player.xRandom, Scene.Lanes);
        var x = scene.player.transform.position.x;
        scene.Wait(1);
        Assert.Equal(x + (scene.player.xRandom - x) * .024f, scene.player.transform.position.x, 4);
    }

    [Fact]
    public void DeathStopsTimeAndTheResultsBankTheScoreAndKeepTheHighscore()
    {
        // Death shows the results screen, sets timeScale to 0 and fills the bar halfway in 150
        // frames. After 301 the upgrade screen replaces it and time runs again. The score of 1234
        // is banked, kept as highscore, posted to the leaderboard and saved.
        FirstPackLanded();
        scene.spawner.score = 1234;
        Die();
        Assert.True(scene.menu.MorteCanvas.activeSelf);
        Assert.Equal(0, Time.timeScale);
        scene.Wait(150);
        Assert.Equal(.5f, scene.menu.barra.fillAmount, 1);
        scene.Wait(151);
        Assert.True(scene.menu.UpgradeCanvas.activeSelf);
        Assert.False(scene.menu.MorteCanvas.activeSelf || scene.menu.GameCanvas.activeSelf || scene.spawner.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal((1234, 1234), (scene.saver.money, scene.saver.highscore));
        Assert.Equal("1234", scene.menu.afterScore.text);
        Assert.Equal("1234", scene.ui.pointsText.text);
        Assert.Equal("HighScore\n1234", scene.spawner.pontosRoundText.text);
        Assert.Equal(1234, PlayGamesPlatform.Instance.best["YOUR_LEADERBOARD_ID"]);
        Assert.Contains("\"money\":1234", File.ReadAllText(folder + "/playerInfo.dat"));
    }

    [Fact]
    public void AVideoContinuesTheRunOnceWithASecondOfGrace()
    {
        // Records whether menu.watching is set at the moment the reward is paid.
        var watchingDuringVideo = false;
        RewardBasedVideoAd.Instance.OnAdRewarded += (sender, reward) => watchingDuringVideo = scene.menu.watching;
        FirstPackLanded();
        Die();
        // With the private loaded flag cleared, the video does not play and nothing changes.
        // RequestVideo then loads it again.
        typeof(RewardBasedVideoAd).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(RewardBasedVideoAd.Instance, false);
        scene.Command("showVideo 0");
        Assert.False(scene.menu.watching);
        scene.ads.RequestVideo();
        scene.Command("showVideo 0");
        // The reward continues the run: the results close, death is cleared, time runs and every
        // pack is back in the pool. backFromDeath is set for a grace period that ends within 50
        // frames.
        Assert.True(watchingDuringVideo);
        Assert.False(scene.menu.MorteCanvas.activeSelf || scene.menu.watching || scene.player.died);
        Assert.True(scene.player.backFromDeath);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain(scene.packs, p => p.gameObject.activeSelf);
        scene.Wait(50);
        Assert.False(scene.player.backFromDeath);

        // A second death goes straight to the upgrade screen, and only one video was played.
        Die();
        Assert.True(scene.menu.UpgradeCanvas.activeSelf);
        Assert.Equal(1, Count("rewarded video played"));
    }

    [Fact]
    public void AVideoOnTheResultsDoublesTheLastDepositOnce()
    {
        // The results video doubles the 300 just banked to 600, while achievMoney stays 300. The
        // double button is then disabled, so DoublePoints changes nothing and the save holds 600.
        FirstPackLanded();
        scene.spawner.score = 300;
        Die();
        scene.Wait(301);
        scene.Command("showVideo 1");
        Assert.Equal((600, 300), (scene.saver.money, scene.saver.achievMoney));
        Assert.False(scene.saver.doublePointsButton.interactable);
        scene.Command("DoublePoints");
        Assert.Equal(600, scene.saver.money);
        Assert.Contains("\"money\":600", File.ReadAllText(folder + "/playerInfo.dat"));
    }

    [Fact]
    public void TheRewardLatchGrantsNothingUntilTheNextVideoIsRequested()
    {
        // AddingMoney makes 100 the last deposit. With travaVideo set, the first video pays
        // nothing; the second call pays the deposit again, taking money from 100 to 200.
        scene.saver.AddingMoney(100);
        scene.Command("UpgradeBoostedButton");
        scene.ads.travaVideo = true;
        scene.Command("showVideo 1");
        Assert.Equal(100, scene.saver.money);
        scene.Command("showVideo 1");
        Assert.Equal(200, scene.saver.money);
    }
}
