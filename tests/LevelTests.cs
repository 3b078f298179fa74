using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 6 to 10, 13, 15, 16, 18 and 19: a level from the world map to its end.</summary>
public class LevelTests : GameTest
{
    static LevelController Level => LevelController.level;

    [Fact]
    public void TheFirstLevelPlaysFromTheMapToCompleted()
    {
        Start(2);
        Wait(0.1f);
        Host.Click("Play");
        Assert.Equal(3, SceneManager.activeScene);
        Wait(0.1f);
        WaitFor(() => Stack.stack.size == 5, 15, "the pigs on the stack");
        Assert.Equal(LevelController.Status.BOOSTER, Level.status);
        Assert.Equal("5", TextOf("Pigs"));
        Host.Click("d");
        WaitFor(() => Active("Countdown") && TextOf("Countdown") == "3.. 2.. 1..", 4, "the countdown");
        Assert.Equal("Wave 1", TextOf("WaveBanner"));

        Play(() => Level.levelCompleted, 150);
        Assert.Equal(3, Level.wave);
        Assert.True(Level.currentPoints > 0);
        Assert.True(PlayerData.data.GetLevelStatusById(2).unlocked);
        Assert.Equal(1, PlayerData.data.walkTo);
        WaitFor(() => Active("WorldMap"), 10, "the buttons");

        Host.Click("WorldMap");
        Wait(0.1f);
        Assert.Contains("\"levelId\":2,\"unlocked\":true", File.ReadAllText(Path.Combine(dataPath, "prefs.gd")));
    }
}
