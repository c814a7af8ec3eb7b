/*
 * Checks the menu scene and what it leads to: first-launch prefs, sound, browsing, buying and
 * selecting ships, screens, store purchases through the Store stub, rewarded video and banners,
 * the leaderboard, rating, quitting, and the Benchmark03 scene. Results are read from PlayerPrefs,
 * from which screens are active, and from console output that Play captures. Store.PayDuring is
 * the only way a purchase succeeds.
 */
using System.Linq;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    static Menu Menu => Find<Menu>();

    /// <summary>
    /// Indices of the active screens. The tests use 0 for main, 1 for ships, 2 for shop and 3 for
    /// the gift screen.
    /// </summary>
    static int[] ShownScreens() => Enumerable.Range(0, Menu.screens.Length).Where(i => Menu.screens[i].activeSelf).ToArray();

    /// <summary>
    /// Names of the ship models now shown on the ships screen.
    /// </summary>
    static string[] ShownShips() => Enumerable.Range(0, Menu.spaceshipsParent.transform.childCount)
        .Select(i => Menu.spaceshipsParent.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name).ToArray();

    /// <summary>
    /// The three power-up counts added up; a first launch gives 3.
    /// </summary>
    static int PowerUps() => PlayerPrefs.GetInt("magnet") + PlayerPrefs.GetInt("shield") + PlayerPrefs.GetInt("explode");

    [Fact]
    public void FirstLaunchGivesShipZeroAndOneOfEachPowerUpAndKeepsOneMusic()
    {
        Start("Menu");
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "spaceship0", "magnet", "shield", "explode" }.Select(PlayerPrefs.GetInt));
        Assert.Equal("0", Menu.moneyText.text);
        Assert.Equal("HIGH SCORE 0", Menu.hScoreText.text);
        Run("Menu.PlayBtn", "SpaceshipMain.MenuBtn");
        // After returning from the game, the kept music object is not duplicated.
        Assert.Single(FindAll<AudioSource>(), a => a.name == "BackgroundMusic");
    }

    [Fact]
    public void SoundButtonMutesEverySoundAndTheGameFollows()
    {
        Start("Menu");
        Run("Menu.SoundOnOffBtn");
        // A sound pref of 1 means muted.
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.Equal("soundOff", Menu.soundOnOffImage.sprite.name);
        Assert.True(GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().mute);
        Run("Menu.PlayBtn");
        AudioSource[] sounds = FindAll<AudioSource>();
        // The game's sounds are collected before the frame, and all are muted one frame later.
        Run("frames 1");
        Assert.All(sounds, a => Assert.True(a.mute));
        Run("SpaceshipMain.MenuBtn", "Menu.SoundOnOffBtn");
        Assert.Equal("soundOn", Menu.soundOnOffImage.sprite.name);
        Assert.All(FindAll<AudioSource>(), a => Assert.False(a.mute));
    }

    [Fact]
    public void ShipsScreenShowsOneShipAndStopsAtEitherEnd()
    {
        Start("Menu");
        Run("Menu.SpaceshipsBtn", "Menu.SpaceshipsLeftBtn");
        Assert.Equal(new[] { 1 }, ShownScreens());
        Assert.Equal(new[] { "Spaceship0" }, ShownShips());
        Assert.True(Menu.selectBtn.activeSelf);
        Assert.False(Menu.buyBtn.activeSelf);
        // Four steps right from ship 0 end on Spaceship3, which the test takes as the last ship.
        Run("Menu.SpaceshipsRightBtn", "Menu.SpaceshipsRightBtn", "Menu.SpaceshipsRightBtn", "Menu.SpaceshipsRightBtn");
        Assert.Equal(new[] { "Spaceship3" }, ShownShips());
        Assert.Equal("BUY 500", Menu.buyBtn.transform.GetChild(0).GetComponent<Text>().text);
        Assert.False(Menu.selectBtn.activeSelf);
    }

    [Fact]
    public void BuyingTakesThePriceAndOwnsTheShipButNotWithTooLittleMoney()
    {
        Start("Menu");
        PlayerPrefs.SetInt("money", 150);
        Run("Menu.SpaceshipsBtn", "Menu.SpaceshipsRightBtn", "Menu.BuyBtn");
        // Ship 1 costs 100, so 150 - 100 = 50 is left.
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.Equal("50", Menu.moneyText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("spaceship1"));
        Assert.True(Menu.selectBtn.activeSelf);
        // Ship 2 costs more than the 50 left, so nothing changes.
        Run("Menu.SpaceshipsRightBtn", "Menu.BuyBtn");
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.Equal(0, PlayerPrefs.GetInt("spaceship2"));
        Assert.True(Menu.buyBtn.activeSelf);
    }

    [Fact]
    public void SelectedShipIsStoredAndFliesInTheGame()
    {
        Start("Menu");
        PlayerPrefs.SetInt("spaceship2", 1);
        Run("Menu.SpaceshipsBtn", "Menu.SpaceshipsRightBtn", "Menu.SpaceshipsRightBtn", "Menu.SelectBtn");
        Assert.Equal(2, PlayerPrefs.GetInt("currentSpaceship"));
        Assert.Equal(new[] { 0 }, ShownScreens());
        Run("Menu.PlayBtn");
        SpaceshipMain fleet = Find<SpaceshipMain>();
        // One extra ship gives the leader a follower.
        fleet.SpawnSpaceship(1);
        Run("frames 1");
        // The leader shows the selected ship's body and the follower shows its part.
        Assert.Equal(new[] { "spaceship2Body", "spaceship2Part" }, fleet.childSpaceships.Select(s => s.GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void ScreenButtonsShowExactlyOneScreen()
    {
        Start("Menu");
        Run("Menu.ShopBtn");
        Assert.Equal(new[] { 2 }, ShownScreens());
        Run("Menu.ShopBackBtn");
        Assert.Equal(new[] { 0 }, ShownScreens());
        Run("Menu.OpenScreen 3");
        Assert.Equal(new[] { 3 }, ShownScreens());
        Run("Menu.CloseGift");
        Assert.Equal(new[] { 0 }, ShownScreens());
    }

    [Fact]
    public void ShopGrantsOnlyWhatTheStoreIsPaidFor()
    {
        Start("Menu");
        // Outside PayDuring the stub declines: magnet stays 1 and the failure is logged.
        Run("Purchaser.Buy 0");
        Assert.Equal(1, PlayerPrefs.GetInt("magnet"));
        Assert.Contains("OnPurchaseFailed", output.ToString());
        // Products 0 to 3 add 5 to each power-up (1 + 5 = 6) and set noads, which also removes the
        // banner.
        Store.PayDuring(() => Run("Purchaser.Buy 0", "Purchaser.Buy 1", "Purchaser.Buy 2", "Purchaser.Buy 3"));
        Assert.Equal(new[] { 6, 6, 6, 1 }, new[] { "magnet", "shield", "explode", "noads" }.Select(PlayerPrefs.GetInt));
        Assert.Contains("Banner YOUR_BANNER_AD_UNIT_ID is gone", output.ToString());
        output.GetStringBuilder().Clear();
        Run("Menu.PlayBtn");
        // With noads set, the game scene shows no banner.
        Assert.DoesNotContain("Banner", output.ToString());
    }

    [Fact]
    public void WatchedVideoPaysThreeOfOnePowerUpAndLoadsTheNext()
    {
        Start("Menu");
        Run("Menu.WatchVideoBtn");
        // 3 from the first launch plus 3 from the reward.
        Assert.Equal(6, PowerUps());
        Assert.Equal(new[] { 3 }, ShownScreens());
        Assert.StartsWith("YOU EARNED 3", Menu.screens[3].transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
        Run("Menu.PlayBtn");
        // Split gives one part more than the number of matches, so this counts banner shows in
        // menu and game.
        Assert.Equal(2, output.ToString().Split("Banner YOUR_BANNER_AD_UNIT_ID shows").Length - 1);
        // Each scene that goes destroys its banner, so one is left.
        output.GetStringBuilder().Clear();
        Run("SpaceshipMain.RestartBtn", "SpaceshipMain.MenuBtn");
        Assert.Equal(new[] { 2, 2 }, new[] { "shows", "is gone" }.Select(s => output.ToString().Split("Banner YOUR_BANNER_AD_UNIT_ID " + s).Length - 1));
        // Offline at the menu's start, no video is loaded and the button does nothing.
        Application.internetReachability = NetworkReachability.NotReachable;
        Start("Menu");
        Run("Menu.WatchVideoBtn");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.DoesNotContain("Exception", output.ToString());
        Assert.Equal(new[] { 0 }, ShownScreens());
    }

    [Fact]
    public void MenuLeftForTheGameIsNotPaidAgain()
    {
        Start("Menu");
        // The reward is paid once even after the menu was left and loaded again, so the total is
        // still 6.
        Run("Menu.PlayBtn", "SpaceshipMain.MenuBtn", "Menu.WatchVideoBtn");
        Assert.Equal(6, PowerUps());
        Assert.Equal(new[] { 3 }, ShownScreens());
    }

    [Fact]
    public void LeaderboardShowsTheScoreReportedAtGameOver()
    {
        Start("Menu");
        // Sign-in at the menu's start logs this text.
        Assert.Contains("Login Sucess", output.ToString());
        Run("Menu.PlayBtn");
        Find<SpaceshipMain>().SpawnSpaceship(3);
        // Four ships against health 10 end the game. The shown score of 3 matches the three ships
        // added.
        GameTests.FlyInto(10);
        Run("frames 90");
        GameObject gameover = Find<SpaceshipMain>().gameoverUI;
        Assert.True(gameover.activeSelf);
        // On the game-over UI, child 4 holds the score and child 3 the high score.
        Assert.Equal("SCORE\n3", gameover.transform.GetChild(4).GetComponent<Text>().text);
        Assert.Equal("HIGH SCORE\n3", gameover.transform.GetChild(3).GetComponent<Text>().text);
        Assert.Contains("Interstitial", output.ToString());
        Run("SpaceshipMain.MenuBtn", "Menu.ShowLeaderBoard");
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: best 3", output.ToString());
    }

    [Fact]
    public void RateOpensTheStorePageOfTheApp()
    {
        Start("Menu");
        Run("Menu.RateBtn");
        // The rate link carries the app's bundle identifier.
        Assert.Contains("details?id=" + Application.bundleIdentifier, output.ToString());
    }

    [Fact]
    public void PlayLoadsTheGameAndEscapeOnTheMenuQuits()
    {
        Start("Menu");
        bool quit = false;
        // The stub's Application.Quit raises quitting, so this flag shows whether Escape on the
        // menu quit.
        void OnQuit() => quit = true;
        Application.quitting += OnQuit;
        Run("Menu.PlayBtn");
        Assert.True(Find<SpaceshipMain>() != null);
        Run("SpaceshipMain.MenuBtn", "key Escape");
        Application.quitting -= OnQuit;
        Assert.True(quit);
    }

    [Fact]
    public void BenchmarkSpawnsTextMeshProOrTextMeshLabels()
    {
        // Type 0 spawns TextMeshPro labels and type 1 TextMesh labels: twelve "@" labels either
        // way. The TextMesh ones use the benchmark font's material.
        Program.benchmarkSpawnType = 0;
        Start("Benchmark03");
        Assert.Equal(12, FindAll<TextMeshPro>().Count(t => t.text == "@" && t.transform.position.y == 0));
        Program.benchmarkSpawnType = 1;
        Start("Benchmark03");
        Material material = Find<TMPro.Examples.Benchmark03>().TheFont.material;
        Assert.Equal(12, FindAll<TextMesh>().Count(t => t.text == "@" && t.GetComponent<Renderer>().sharedMaterial == material));
    }
}
