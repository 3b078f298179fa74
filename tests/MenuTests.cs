/*
 * Drives the screens outside the levels by scene index. The splash (0) leads to the menu (1),
 * which opens credits (5), how-to (6) and the world map (2); the map loads a level (3) or an
 * endless level (4), and scene 7 is a scene for throwing a test projectile. Tests click named
 * buttons, tap, press keys and set axes. They then check the active scene, the map token's
 * position, the saved prefs.gd and the objects that survive scene loads.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 1 to 4 and 20: splash, menu, credits and how-to, world map and the test scene.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Scene and Token are looked up on every read so they follow scene loads; Token is found by
    /// name in the map scene.
    /// </summary>
    static int Scene => SceneManager.activeScene;
    static GameObject Token => GameObject.Find("PlayerToken");

    [Fact]
    public void TheSplashLoadsTheMenuAfterItsTimeOrAtATap()
    {
        // The splash moves on by itself between 2.9 and 3.1 seconds, or at once on any tap.
        Start(0);
        Wait(2.9f);
        Assert.Equal(0, Scene);
        Wait(0.2f);
        Assert.Equal(1, Scene);

        Start(0);
        Host.Tap(0, 0);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void TheMenuShowsTheVersionAndEachButtonLoadsItsScreen()
    {
        Start(1);
        Wait(0.1f);
        // The menu shows its version text, and Back from credits or how-to returns to the menu.
        Assert.Equal("v1.0", TextOf("Version"));
        Host.Click("Credits");
        Assert.Equal(5, Scene);
        Host.Click("Back");
        Assert.Equal(1, Scene);
        Host.Click("HowTo");
        Assert.Equal(6, Scene);
        Host.Click("Back");
        Host.Click("Start");
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void EscapeQuitsAndTheBandLinkOpens()
    {
        bool quit = false;
        string url = null;
        System.Action onQuit = () => quit = true;
        System.Action<string> onUrl = u => url = u;
        // The quitting and URL events are hooked only for this test and unhooked in finally, so
        // later tests never see these handlers even when an assertion fails.
        Application.quitting += onQuit;
        Application.urlOpened += onUrl;
        try
        {
            Start(5);
            // The Band button on the credits scene must open the band's page, and Escape in the
            // menu must quit.
            Host.Click("Band");
            Assert.Equal("https://www.facebook.com/detraktor/", url);
            Start(1);
            Host.Press(KeyCode.Escape);
            Assert.True(quit);
        }
        finally
        {
            Application.quitting -= onQuit;
            Application.urlOpened -= onUrl;
        }
    }

    [Fact]
    public void MenuMusicPlaysOnAcrossScenesUntilALevelStarts()
    {
        Start(0);
        // The menu music object keeps playing through the map as a single instance and is
        // destroyed when a level starts from the map.
        AudioSource music = GameObject.Find("MenuMusic").GetComponent<AudioSource>();
        Host.Tap(0, 0);
        Host.Click("Start");
        Wait(0.1f);
        Assert.True(music);
        Assert.Single(All<MenuMusic>());

        Host.Click("Play");
        Wait(0.1f);
        Assert.False(music);
    }

    [Fact]
    public void OpeningTheMapShowsTheCoinsAndSavesProgress()
    {
        Start(1);
        // Coins set before the map opens show on it, and opening the map writes them to prefs.gd.
        PlayerData.data.coins = 12;
        Host.Click("Start");
        Wait(0.1f);
        Assert.Equal("12", TextOf("Coins"));
        Assert.Contains("\"coins\":12", File.ReadAllText(Path.Combine(dataPath, "prefs.gd")));
    }

    [Fact]
    public void TappingAnUnlockedSpotWalksTheTokenThereWhileALockedSpotDoesNothing()
    {
        Start(1);
        // With level 2 unlocked, the token starts at Spot1, the spot whose Play button is active.
        PlayerData.data.GetLevelStatusById(2).unlocked = true;
        Host.Click("Start");
        Wait(0.1f);
        Assert.Equal("Spot1", Active("Play").transform.parent.name);

        // A tap at (2, -1) hits a locked spot, so after two seconds the token is still at spot 1's
        // (-6, -2). A tap at (-2, 0) walks it to spot 2, which becomes the current level.
        Host.Tap(2, -1);
        Wait(2);
        Assert.Equal(new Vector3(-6, -2, 0), Token.transform.position);

        Host.Tap(-2, 0);
        WaitFor(() => Active("Play") && Active("Play").transform.parent.name == "Spot2", 3, "the start button of spot 2");
        Assert.Equal(new Vector3(-2, 0, 0), Token.transform.position);
        Assert.Equal(2, PlayerData.data.currentLevel.levelId);

        Host.Click("Play");
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void UpAndDownWalkTheTokenSpotBySpotAndEndlessLevelsLoadTheirOwnScene()
    {
        Start(1);
        // With every level unlocked, holding Vertical up walks the token spot by spot to Spot4. A
        // short push down steps back to Spot3, and a short push up returns.
        PlayerData.data.levelStatus.ForEach(s => s.unlocked = true);
        Host.Click("Start");
        Wait(0.1f);
        Input.SetAxis("Vertical", 1);
        WaitFor(() => Active("Play") && Active("Play").transform.parent.name == "Spot4", 10, "the last spot");
        Input.SetAxis("Vertical", -1);
        Wait(0.1f);
        Input.SetAxis("Vertical", 0);
        WaitFor(() => Active("Play") && Active("Play").transform.parent.name == "Spot3", 5, "a step back");
        Input.SetAxis("Vertical", 1);
        Wait(0.1f);
        Input.SetAxis("Vertical", 0);
        WaitFor(() => Active("Play") && Active("Play").transform.parent.name == "Spot4", 5, "the endless spot");

        // Spot4 holds an endless level, so Play loads scene 4 instead of 3.
        Host.Click("Play");
        Assert.Equal(4, Scene);
    }

    [Fact]
    public void AfterAWonLevelTheTokenWalksOnToTheNextSpot()
    {
        Start(1);
        PlayerData.data.GetLevelStatusById(2).unlocked = true;
        // A walkTo of 1 makes the map walk the token from spot 1 to spot 2 at (-2, 0) on opening
        // and then reset walkTo to -1.
        PlayerData.data.walkTo = 1;
        Host.Click("Start");
        WaitFor(() => Token.transform.position == new Vector3(-2, 0, 0), 3, "the token at spot 2");
        Assert.Equal(-1, PlayerData.data.walkTo);
    }

    [Fact]
    public void EscapeReturnsFromTheMapToTheMenu()
    {
        Start(2);
        Host.Press(KeyCode.Escape);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void TheCongratulationsShowOnceAfterTheFinalLevel()
    {
        Start(1);
        // The congratz flag shows the overlay on the map. Once it is closed, leaving for the menu
        // and reopening the map shows nothing.
        PlayerData.data.congratz = true;
        Host.Click("Start");
        Wait(0.1f);
        Assert.NotNull(Active("Overlay"));
        Host.Click("Close");
        Assert.Null(Active("Overlay"));

        Host.Press(KeyCode.Escape);
        Host.Click("Start");
        Wait(0.1f);
        Assert.Null(Active("Overlay"));
    }

    [Fact]
    public void Fire1ThrowsATestProjectileTowardTheMouse()
    {
        Start(7);
        // Aiming at (6, -3) gives a throw angle of 0, so the projectile flies right more than one
        // unit in 0.2 seconds and keeps y at -3.
        Host.Aim(6, -3);
        Host.Command("hold Fire1");
        Wait(0.1f);
        TestProjectile projectile = Assert.Single(All<TestProjectile>());
        Assert.Equal(0, projectile.angle, 2);
        float x = projectile.transform.position.x;
        Wait(0.2f);
        Assert.True(projectile.transform.position.x > x + 1);
        Assert.Equal(-3, projectile.transform.position.y, 2);
    }
}
