using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 11, 12, 14, 17 and 21: every monster, power-ups, effects and items, the endless level and aimed projectiles.</summary>
public class CastTests : GameTest
{
    static LevelController Level => LevelController.level;

    [Fact]
    public void TheLevelWithEveryMonsterPlaysToCompleted()
    {
        StartLevel(2);
        for (int i = 0; i < 40 && !Level.levelCompleted && !Level.gameOver; i++)
        {
            try { Play(() => Level.levelCompleted || Level.gameOver, 5); } catch (Xunit.Sdk.TrueException) { }
            System.Console.WriteLine("DBG " + i * 5 + " " + Level.status + " wave " + Level.wave + " pigs " + Level.currentPigAmount + " active " + Level.monstersActive + " ex " + Engine.exceptions + " :: " + string.Join("; ", All<Monster>().Select(m => m.name + m.transform.position + (m.dead ? "dead" : ""))));
        }
        Assert.True(Level.levelCompleted);
    }
}
