/*
 * Plays the game through Game.run commands and checks the UI texts, scene objects, physics values,
 * saved prefs and Console lines that result. Each case builds its own Game with fresh(), which
 * rewrites the prefs file before the constructor resets the engine, so no scene or save carries
 * over from an earlier case. The engine's scene, the prefs file and Console output are static and
 * shared, which is why parallel runs are turned off. Waits are in seconds and pass as 0.02 s
 * frames, so wait 1 is 50 frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of shared/JOBS.md, played on the example's scene the way the example plays them.
public class GameTests
{
    // A new start of the game on these saved prefs.
    static Game fresh(string best = "0", string gold = "0", string skins = "_0_", string skin = "0")
    {
        // Deleting the file first keeps keys from an earlier case out; every value, numbers
        // included, is then stored as a string.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("best", best);
        PlayerPrefs.SetString("gold", gold);
        // Unlocked skins are written as indices, each wrapped in underscores, as "_0__2_" for
        // skins 0 and 2.
        PlayerPrefs.SetString("unlockedskins", skins);
        PlayerPrefs.SetString("lastSelectedSkin", skin);
        return new Game();
    }

    static Game started()
    {
        var game = fresh();
        game.run("start");
        return game;
    }

    /// <summary>
    /// Prefabs are not in Engine.objects, so only pickups placed in the scene are counted, in the
    /// order they were created.
    /// </summary>
    static GameObject[] pickups() => Engine.objects.Where(g => g.tag is "money" or "bullet" or "speed").ToArray();
    static StringWriter listen()
    {
        // Console output is redirected and not restored, so the ad stubs' lines land in this
        // writer for the rest of the case.
        var output = new StringWriter();
        Console.SetOut(output);
        return output;
    }

    static void clearPickups()
    {
        // Destroy takes the pickups out at once, so the gun meets none in the frames that follow.
        foreach (var pickup in pickups()) UnityEngine.Object.Destroy(pickup);
    }

    static GameObject gun(Game game) => game.manager.player;
    static Rigidbody2D body(Game game) => gun(game).GetComponent<Rigidbody2D>();
    /// <summary>
    /// Field 7 of the screen line is the shop list.
    /// </summary>
    static string shop(Game game) => game.screen().Split(" | ")[7];

    [Fact]
    public void StartARun()
    {
        var game = started();
        Assert.True(game.ui.gamePanel.activeSelf);
        Assert.False(game.ui.startPanel.activeSelf);
        Assert.Equal("12", game.ui.bulletText.text);
        Assert.Equal("0", game.ui.scoreText.text);
        Assert.Equal("gun 0(Clone)", gun(game).name);
        // The first batch is 30 pickups, all above the gun's starting height.
        Assert.Equal(30, pickups().Count(p => p.transform.position.y > gun(game).transform.position.y));
    }

    [Fact]
    public void Shoot()
    {
        var game = started();
        game.run("wait 1");
        float vy = body(game).velocity.y;
        game.run("tap");
        // A shot costs one bullet, adds more than 10 to upward velocity, spins the gun, plays its
        // particle and brightens the camera background, which returns to 0.12 red within 0.3 s.
        Assert.Equal("11", game.ui.bulletText.text);
        Assert.True(body(game).velocity.y > vy + 10);
        Assert.NotEqual(0, body(game).angularVelocity);
        Assert.True(game.manager.player.transform.children[0].GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Camera.main.backgroundColor.r > 0.3f);
        game.run("wait 0.3");
        Assert.Equal(0.12f, Camera.main.backgroundColor.r, 3);
    }

    [Fact]
    public void NoShotWithoutBullets()
    {
        var game = started();
        // With no pickups nothing refills the bullets, so twelve taps empty the gun and the
        // thirteenth gives no push; gravity alone then lowers the velocity.
        clearPickups();
        for (int i = 0; i < 12; i++) game.run("tap");
        float vy = body(game).velocity.y;
        game.run("tap");
        Assert.Equal("0", game.ui.bulletText.text);
        Assert.True(body(game).velocity.y < vy);
    }

    [Fact]
    public void Fly()
    {
        var game = started();
        game.run("wait 1");
        float y = gun(game).transform.position.y;
        // After a second the gun is above 10 units, the camera sits 0.5 below it, and the score is
        // the whole part of its height, so 12.7 shows 12.
        Assert.True(y > 10);
        Assert.Equal(y - 0.5f, Camera.main.transform.position.y, 3);
        Assert.Equal(((int)y).ToString(), game.ui.scoreText.text);
    }

    [Fact]
    public void SpeedCapsAndWrap()
    {
        var game = started();
        body(game).velocity = new Vector2(5, 30);
        gun(game).transform.position = new Vector3(2.7f, 1, 0);
        // One frame: a sideways speed of 5 is held to 2 and the upward speed to at most 20; x of
        // 2.7 wraps to -2.5, and the mirror case of -2.7 wraps to 2.5.
        game.run("wait 0");
        Assert.Equal(2, body(game).velocity.x);
        Assert.True(body(game).velocity.y <= 20);
        Assert.Equal(-2.5f, gun(game).transform.position.x, 3);
        body(game).velocity = new Vector2(-5, 0);
        gun(game).transform.position = new Vector3(-2.7f, 1, 0);
        game.run("wait 0");
        Assert.Equal(-2, body(game).velocity.x);
        Assert.Equal(2.5f, gun(game).transform.position.x, 3);
    }

    [Fact]
    public void CameraAndScoreNeverGoDown()
    {
        var game = started();
        clearPickups();
        // Over the 0.8 s after this point the gun drops below the camera's height, while the
        // camera and the score stay where they were.
        game.run("wait 2.2");
        float top = Camera.main.transform.position.y;
        string score = game.ui.scoreText.text;
        game.run("wait 0.8");
        Assert.True(gun(game).transform.position.y < top);
        Assert.Equal(top, Camera.main.transform.position.y);
        Assert.Equal(score, game.ui.scoreText.text);
    }

    [Fact]
    public void NewBatchOnlyBelowTwelveUnitsWithEverySixteenthASpeedPickup()
    {
        var game = started();
        // last is 3 below the top pickup; with the gun 12.5 below it no batch is added, with the
        // gun 11.5 below it a second batch of 30 is, and the speed pickups sit at indices 15 and
        // 45 of all 60.
        float last = pickups().Max(p => p.transform.position.y) - 3;
        body(game).velocity = Vector2.zero;
        gun(game).transform.position = new Vector3(0, last - 12.5f, 0);
        game.run("wait 0");
        Assert.Equal(30, pickups().Length);
        gun(game).transform.position = new Vector3(0, last - 11.5f, 0);
        game.run("wait 0");
        Assert.Equal(60, pickups().Length);
        Assert.Equal(new[] { 15, 45 }, Enumerable.Range(0, 60).Where(i => pickups()[i].tag == "speed"));
    }

    [Fact]
    public void PickUp()
    {
        var game = started();
        // The tap leaves 11 bullets; each kind of pickup is then placed on the gun itself and must
        // be hidden two frames later.
        game.run("tap");
        game.run("wait 1.5");
        clearPickups();
        int gold = game.manager.golds;
        foreach (var prefab in new[] { game.manager.moneyPrefab, game.manager.bulletPrefab, game.manager.speedPrefab })
        {
            var pickup = UnityEngine.Object.Instantiate(prefab);
            pickup.transform.position = gun(game).transform.position;
            float vy = body(game).velocity.y;
            game.run("wait 0.04");
            Assert.False(pickup.activeSelf);
            if (prefab.tag == "speed") Assert.True(body(game).velocity.y > vy);
        }
        // The coin adds one gold, and the bullet box brings the count back to 12.
        Assert.Equal((gold + 1).ToString(), game.ui.goldText.text);
        Assert.Equal("12", game.ui.bulletText.text);
    }

    [Fact]
    public void GameOver()
    {
        // Gold starts at 3 and increaseGold raises it during the run, so the saved gold must match
        // the shown gold after the end.
        var game = fresh(gold: "3");
        game.run("start");
        var played = gun(game);
        game.manager.increaseGold();
        // Six seconds without a tap is long enough for the run to end and the start panel to
        // return.
        game.run("wait 6");
        Assert.True(game.ui.startPanel.activeSelf);
        Assert.False(game.ui.gamePanel.activeSelf);
        // The run's gun has left the scene, the player now held by the manager is kinematic, the
        // pickups are gone and the camera is back at 0.
        Assert.False(played.live);
        Assert.Equal(RigidbodyType2D.Kinematic, body(game).bodyType);
        Assert.Equal(-0.5f, played.transform.position.y);
        Assert.Empty(pickups());
        Assert.Equal(0, Camera.main.transform.position.y);
        Assert.Equal("BEST SCORE:" + game.ui.scoreText.text, game.ui.bestText.text);
        Assert.Equal(int.Parse(game.ui.scoreText.text), PlayerPrefs.GetInt("best"));
        Assert.Equal(game.ui.goldText.text, PlayerPrefs.GetInt("gold").ToString());
        game.run("start");
        Assert.Equal("0", game.ui.scoreText.text);
    }

    [Fact]
    public void BestKeptWhenALaterRunScoresLess()
    {
        // A best of 500 is above what this run without taps scores, so both the text and the save
        // keep 500.
        var game = fresh(best: "500");
        game.run("start");
        game.run("wait 6");
        Assert.Equal("BEST SCORE:500", game.ui.bestText.text);
        Assert.Equal(500, PlayerPrefs.GetInt("best"));
    }

    [Fact]
    public void Restart()
    {
        var game = started();
        // The end panel is shown by hand, and restart must hide it along with the game panel.
        game.ui.endPanel.SetActive(true);
        game.run("restart");
        Assert.True(game.ui.startPanel.activeSelf);
        Assert.False(game.ui.gamePanel.activeSelf);
        Assert.False(game.ui.endPanel.activeSelf);
    }

    [Fact]
    public void SkinShop()
    {
        // With skins 0 and 2 owned and 2 selected, row 1 offers buy, the others offer select, and
        // row 2 carries the tick.
        var game = fresh(skins: "_0__2_", skin: "2");
        Assert.Equal("shop 0 select, 10 buy, 25 select*", shop(game));
        Assert.Same(game.shop.skins[1].sprite, game.item(1).skinImage.sprite);
        game.run("start");
        Assert.Equal("gun 2(Clone)", gun(game).name);
    }

    [Fact]
    public void BuyASkin()
    {
        var game = fresh(gold: "15");
        // 15 gold pays the 10 for skin 1, leaving 5 saved, adding 1 to the owned list and
        // selecting it.
        game.run("buy 1");
        Assert.Equal("shop 0 select, 10 select*, 25 buy", shop(game));
        Assert.Equal("5", game.ui.goldText.text);
        Assert.Equal(5, PlayerPrefs.GetInt("gold"));
        Assert.Contains("_1_", PlayerPrefs.GetString("unlockedskins"));
        game.run("start");
        Assert.Equal("gun 1(Clone)", gun(game).name);
    }

    [Fact]
    public void SkinTooDearOrOwned()
    {
        var game = fresh(gold: "15", skins: "_0__1_");
        string before = game.screen();
        // 25 is more than 15, so buying skin 2 changes nothing; buying skin 1, already owned,
        // selects it without charging.
        game.run("buy 2");
        Assert.Equal(before, game.screen());
        game.run("buy 1");
        Assert.Equal("shop 0 select, 10 select*, 25 buy", shop(game));
        Assert.Equal("15", game.ui.goldText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("lastSelectedSkin"));
    }

    [Fact]
    public void SelectASkin()
    {
        var game = fresh(skins: "_0__1_");
        game.run("select 1");
        Assert.Equal("shop 0 select, 10 select*, 25 buy", shop(game));
        Assert.Equal(1, PlayerPrefs.GetInt("lastSelectedSkin"));
        game.run("start");
        Assert.Equal("gun 1(Clone)", gun(game).name);
    }

    [Fact]
    public void SavedProgressComesBack()
    {
        // 30 gold buys skin 2 for 25; after a finished run, a new Game built without fresh() must
        // read best, gold and skins back from the file.
        var game = fresh(gold: "30");
        game.run("buy 2");
        game.run("start");
        game.run("wait 6");
        string best = game.ui.bestText.text, gold = game.ui.goldText.text;
        game = new Game();
        Assert.Equal(best, game.ui.bestText.text);
        Assert.Equal(gold, game.ui.goldText.text);
        Assert.Equal("shop 0 select, 10 buy, 25 select*", shop(game));
    }

    [Fact]
    public void ShopScroll()
    {
        var game = fresh();
        // The list ends at -0.04 times the drag on each axis: (10, -20) gives (-0.4, 0.8).
        game.run("drag 10 -20");
        Assert.Equal(-0.4f, game.shop.grid.position.x, 3);
        Assert.Equal(0.8f, game.shop.grid.position.y, 3);
    }

    [Fact]
    public void AdsStart()
    {
        // Listening starts before the Game is built, because the banner line is written during its
        // setup.
        var output = listen();
        var game = fresh();
        Assert.Contains("ads: banner at the bottom", output.ToString());
        Assert.True(Heyzap.HZIncentivizedAd.IsAvailable());
        game.run("adtest");
        Assert.Contains("ads: mediation test suite", output.ToString());
    }

    [Fact]
    public void InterstitialNotInTheFirstMinuteThenOnceAMinute()
    {
        var output = listen();
        var game = started();
        // The first run ends about 6 s in, inside the first minute, so no interstitial shows;
        // after 55 s more the next end is past a minute and shows one, and an end right after that
        // does not.
        game.run("wait 6");
        Assert.DoesNotContain("interstitial", output.ToString());
        game.run("wait 55");
        game.run("start");
        game.run("wait 6");
        Assert.Contains("interstitial", output.ToString());
        output.GetStringBuilder().Clear();
        game.run("start");
        game.run("wait 6");
        Assert.DoesNotContain("interstitial", output.ToString());
    }

    [Fact]
    public void RewardedAdForRevive()
    {
        var game = fresh();
        // After a watch, the watch time is no longer DateTime.MaxValue and a rewarded ad is
        // available again.
        game.run("watch");
        Assert.NotEqual(DateTime.MaxValue, game.ads.lastAdWatchDateTime);
        Assert.True(Heyzap.HZIncentivizedAd.IsAvailable());
    }

    [Fact]
    public void RewardedAdOpensTheGateNextFrameAndPaysOnce()
    {
        var game = fresh();
        // checkTime opens only a frame after the ad; once the time is set back to MaxValue, a
        // second success call leaves it there, so one watch pays once.
        game.ads.ShowRewardedForRevive();
        Assert.False(game.ads.checkTime);
        Engine.frame();
        Assert.True(game.ads.checkTime);
        game.ads.lastAdWatchDateTime = DateTime.MaxValue;
        game.ads.onIncentivizedAdSuccess();
        Assert.Equal(DateTime.MaxValue, game.ads.lastAdWatchDateTime);
    }

    [Fact]
    public void ReviveCountdown()
    {
        var game = fresh();
        // The count reads 5 on activation and drops by one each second to 0; 1.25 s later the
        // button is shrinking, and 0.5 s after that it is hidden.
        var counts = new[] { game.run("revive") }.Concat(Enumerable.Range(0, 5).Select(i => game.run("wait 1"))).Select(s => s.Split(" | ").Last());
        Assert.Equal(new[] { "revive 5", "revive 4", "revive 3", "revive 2", "revive 1", "revive 0" }, counts);
        game.run("wait 1.25");
        Assert.True(game.revive.transform.localScale.x < 1);
        game.run("wait 0.5");
        Assert.False(game.revive.activeSelf);
    }

    [Fact]
    public void HidingTheReviveButtonStopsItsTweens()
    {
        var game = fresh();
        game.run("revive");
        game.run("wait 0.2");
        // Once the button is hidden its scale must stay where it stopped, so its tweens end when
        // the object is deactivated.
        game.revive.SetActive(false);
        var scale = game.revive.transform.localScale;
        game.run("wait 1");
        Assert.Equal(scale, game.revive.transform.localScale);
    }
}
