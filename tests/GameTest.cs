using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh at a scene of the host, with its progress in a temporary
/// folder and the random numbers seeded, and drives it with the commands' input.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        UnityEngine.Random.InitState(7);
    }

    /// <summary>The game's code threw nothing along the way.</summary>
    public void Dispose()
    {
        int exceptions = Engine.exceptions;
        Engine.Reset();
        Directory.Delete(dataPath, true);
        Assert.Equal(0, exceptions);
    }

    protected static void Start(int scene) => Host.Start(scene);

    /// <summary>Starts scene 3 or 4 at the level with that id, as the world map's start button does.</summary>
    protected static void StartLevel(int levelId, int scene = 3)
    {
        Host.Start(1);
        PlayerData.data.currentLevel = LevelData.All().First(l => l.levelId == levelId);
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    protected static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
    protected static void WaitFor(Func<bool> condition, float seconds, string what)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition())
            {
                return;
            }
            Engine.Frame();
        }
        Assert.Fail("timed out waiting for " + what);
    }

    /// <summary>
    /// Plays a level as a player would until the condition holds: takes the coins at each booster
    /// selection, closes a tutorial by its target or its button, and throws at the nearest monster.
    /// </summary>
    protected static void Play(Func<bool> until, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !until(); i++)
        {
            PlayerInteraction target = All<PlayerInteraction>().FirstOrDefault();
            Monster nearest = All<Monster>().Where(m => !m.dead && m.tag == "Monster")
                .OrderBy(m => Mathf.Abs(m.transform.position.x)).FirstOrDefault();
            if (InGameUI.ui.boosterSelection.activeSelf)
            {
                Host.Click("d");
            }
            else if (target)
            {
                Host.Tap(target.transform.position.x, target.transform.position.y);
            }
            else if (Active("OK"))
            {
                Host.Click("OK");
            }
            else
            {
                if (nearest)
                {
                    Host.Aim(nearest.transform.position.x, nearest.transform.position.y);
                }
                Input.SetButton("Fire1", nearest);
                Engine.Frame();
            }
        }
        Input.SetButton("Fire1", false);
        Assert.True(until(), "the level did not get there in time");
    }

    /// <summary>
    /// A level whose pigs stand on the stack and whose only wave waits, so that just the monsters a
    /// test brings come.
    /// </summary>
    protected static void Fight()
    {
        StartLevel(3);
        WaitFor(() => Stack.stack.size == LevelController.level.pigsAtStart, 15, "the pigs on the stack");
        Wave wave = new GameObject("Wave").AddComponent<Wave>();
        wave.actionList = new List<WaveAction> { new WaveAction { actionType = WaveAction.ActionType.DELAY, delayTime = 600 } };
        LevelController.level.currentLevel.waves = new List<Wave> { wave };
        Host.Click("d");
        Wait(3);
    }

    protected static Monster Goblin(float x)
    {
        GameObject goblin = Spawn("Goblin", x, -3.6f);
        Engine.Frame();
        return goblin.GetComponent<Monster>();
    }

    protected static void ThrowAt(Monster monster, float seconds = 3)
    {
        for (int i = 0; i < seconds * 60 && !monster.dead; i++)
        {
            Host.Aim(monster.transform.position.x, monster.transform.position.y);
            Input.SetButton("Fire1", true);
            Engine.Frame();
        }
        Input.SetButton("Fire1", false);
    }

    protected static GameObject Active(string name) =>
        Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name);

    protected static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    protected static string TextOf(string name) =>
        Object.FindObjectsOfType<UnityEngine.UI.Text>().Last(t => t.name == name).text;

    /// <summary>Clones a prefab of the current scene into play.</summary>
    protected static GameObject Spawn(string prefab, float x, float y) =>
        Object.Instantiate(Object.FindObjectsOfType<Transform>(true).First(t => t.name == prefab && !t.gameObject.activeInHierarchy).gameObject,
            new Vector3(x, y, 0), Quaternion.identity);
}
