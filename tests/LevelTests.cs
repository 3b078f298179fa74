/*
 * Drives whole levels through the game host and checks both what the player sees and what the
 * level state holds. The tests cover reaching a level from the map and finishing it, losing every
 * pig, buying boosters, scoring, rage and the transformation, the stack, advice, pausing, sounds,
 * end bonuses and wave spawning. Each test starts a scene or a level, feeds clicks, taps, keys and
 * axes, and advances time with Wait, WaitFor or single frames. It then asserts on the singletons
 * the game exposes. WaitFor takes a condition, a time limit and a label naming what is awaited.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 6 to 10, 13, 15, 16, 18 and 19: a level from the world map to its end.</summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Shorthand for the level singleton, read anew on every use so it follows the controller of
    /// whichever level scene is loaded.
    /// </summary>
    static LevelController Level => LevelController.level;

    [Fact]
    public void TheFirstLevelPlaysFromTheMapToCompleted()
    {
        // Scene 2 is the world map, and clicking Play there must load the level scene, index 3.
        Start(2);
        Wait(0.1f);
        Host.Click("Play");
        Assert.Equal(3, SceneManager.activeScene);
        Wait(0.1f);
        // Five pigs walking onto the stack end the level's start; only then is the status BOOSTER
        // and the booster selection waiting.
        WaitFor(() => Stack.stack.size == 5, 15, "the pigs on the stack");
        Assert.Equal(LevelController.Status.BOOSTER, Level.status);
        Assert.Equal("5", TextOf("Pigs"));
        // Button d ends the selection. In the booster test it adds coins instead of costing them,
        // so it works at any balance, and the first wave starts after the countdown.
        Host.Click("d");
        WaitFor(() => Active("Countdown") && TextOf("Countdown") == "3.. 2.. 1..", 4, "the countdown");
        Assert.Equal("Wave 1", TextOf("WaveBanner"));

        // Play is given up to 150 for the whole three-wave level, which counts as finished only
        // once levelCompleted is set.
        Play(() => Level.levelCompleted, 150);
        Assert.Equal(3, Level.wave);
        Assert.True(Level.currentPoints > 0);
        // Winning level 1 must unlock level 2 and set walkTo to 1 so the map walks the token on;
        // the WorldMap button appears after the rating.
        Assert.True(PlayerData.data.GetLevelStatusById(2).unlocked);
        Assert.Equal(1, PlayerData.data.walkTo);
        WaitFor(() => Active("WorldMap"), 10, "the buttons");

        Host.Click("WorldMap");
        Wait(0.1f);
        // The save file is JSON text, so the check looks for the level 2 entry marked unlocked,
        // written when the map opens.
        Assert.Contains("\"levelId\":2,\"unlocked\":true", File.ReadAllText(Path.Combine(dataPath, "prefs.gd")));
    }

    [Fact]
    public void TheGameIsOverWhenGoblinsRunOffWithEveryPig()
    {
        StartLevel(1);
        // The loop runs at most 200 * 60 = 12000 frames and never throws at goblins, so they carry
        // off pigs until gameOver. It only answers what blocks play: it picks booster d, obeys the
        // ShootHere advice by aiming and sending OnMouseDown to the first PlayerInteraction, and
        // clicks OK on later advice.
        for (int i = 0; i < 200 * 60 && !Level.gameOver; i++)
        {
            if (InGameUI.ui.boosterSelection.activeSelf)
            {
                Host.Click("d");
            }
            else if (Active("ShootHere(Clone)"))
            {
                Host.Aim(12, 5);
                Engine.Frame(input: () => All<PlayerInteraction>()[0].SendMessage("OnMouseDown"));
            }
            else if (Active("OK"))
            {
                Host.Click("OK");
            }
            Engine.Frame();
        }
        // Game over needs every pig gone and noPigLost cleared, with the pig counter reading 0.
        Assert.True(Level.gameOver);
        Assert.Equal(0, Level.currentPigAmount);
        Assert.False(Level.noPigLost);
        Assert.Equal("0", TextOf("Pigs"));
        // Retry appears after a short delay and reloads the level scene, index 3.
        WaitFor(() => Active("Retry"), 2, "the game-over buttons");
        Host.Click("Retry");
        Assert.Equal(3, SceneManager.activeScene);
    }

    /// <summary>Waits for the booster selection, or shows it again as the next wave would.</summary>
    static void OpenBoosterSelection(int coins)
    {
        // While the level is still starting or spawning pigs the selection has not opened yet, so
        // it is awaited first; in any later status it is opened directly.
        if (Level.status == LevelController.Status.STARTING || Level.status == LevelController.Status.SPAWNPIGS)
        {
            WaitFor(() => InGameUI.ui.boosterSelection.activeSelf, 15, "the booster selection");
        }
        // Coins are set before the selection is hidden and shown again, so the slots are judged
        // against the new balance, as the color checks below expect.
        PlayerData.data.coins = coins;
        InGameUI.ui.boosterSelection.SetActive(false);
        InGameUI.ui.ShowBoosterSelection();
    }

    [Fact]
    public void BoostersCostTheirPriceAndApplyWhileTooFewCoinsAreRefused()
    {
        StartLevel(1);
        OpenBoosterSelection(5);
        // With 5 coins slot a cannot be afforded and its text is tinted (206, 90, 90). Clicking it
        // only shows its description and leaves the coins and the selection as they were.
        Assert.Equal(new Color32(206, 90, 90, 255), SelectBooster.booster.slotATxt.color);
        Host.Click("a");
        Assert.True(InGameUI.ui.boosterSelection.activeSelf);
        Assert.Equal(5, PlayerData.data.coins);
        Assert.Equal(SelectBooster.booster.slotA.GetComponent<Booster>().description, TextOf("Description"));

        // Choosing d closes the selection and starts the wave; from 5 coins the balance becomes
        // 20, that is 15 more.
        Host.Click("d");
        Assert.False(InGameUI.ui.boosterSelection.activeSelf);
        Assert.Equal(20, PlayerData.data.coins);
        Assert.Equal(LevelController.Status.STARTWAVE, Level.status);

        // With 100 coins slot a's text turns white, and buying it takes its price and makes its
        // weapon the hero's current weapon.
        OpenBoosterSelection(100);
        Assert.Equal(Color.white, SelectBooster.booster.slotATxt.color);
        GameObject weapon = SelectBooster.booster.slotA.GetComponent<NewWeapon>().weapon;
        int price = SelectBooster.booster.slotA.GetComponent<Booster>().price;
        Host.Click("a");
        Wait(0.1f);
        Assert.Equal(100 - price, PlayerData.data.coins);
        Assert.Equal(weapon, Herrmann.herrmann.currentWeapon);

        // Slot b sets the hero's special weapon and its chance from the slot's
        // ChanceThrowingWeapon settings.
        OpenBoosterSelection(100);
        ChanceThrowingWeapon chance = SelectBooster.booster.slotB.GetComponent<ChanceThrowingWeapon>();
        Host.Click("b");
        Wait(0.1f);
        Assert.Equal(chance.weapon, Herrmann.herrmann.specialWeapon);
        Assert.Equal(chance.chance, Herrmann.herrmann.specialWeaponChance);

        OpenBoosterSelection(100);
        // Slot c air-drops one to three copies of its item, found by the "(Clone)" suffix Unity
        // gives instantiated objects, each landing between 3 and 7 units from the center on either
        // side.
        string item = SelectBooster.booster.slotC.GetComponent<AirDropItems>().itemToDrop.name;
        Host.Click("c");
        Wait(0.1f);
        GameObject[] dropped = All<Transform>().Where(t => t.name == item + "(Clone)").Select(t => t.gameObject).ToArray();
        Assert.InRange(dropped.Length, 1, 3);
        Assert.All(dropped, d => Assert.InRange(Mathf.Abs(d.transform.position.x), 3, 7));
    }

    [Fact]
    public void AKillGivesPointsTimesTheComboFactorACoinAndRage()
    {
        Fight();
        // With the decrease switched off, the 10 rage a kill gives is not worn down before it is
        // read.
        Level.rageBarDecreaseAmount = 0;
        Monster goblin = Goblin(-7);
        // A combo of 25 doubles the kill's points. This goblin gives 20, while the same kill at
        // combo 0 below adds only 10, taking the total from 20 to 30.
        Level.currentCombo = 25;
        int coins = PlayerData.data.coins;
        ThrowAt(goblin);
        Assert.True(goblin.dead);
        Assert.Equal(20, Level.currentPoints);
        Assert.Equal("20", TextOf("Points"));
        // The coin arrives shortly after the kill, so the coin checks wait 0.1 seconds first.
        Wait(0.1f);
        Assert.Equal(coins + 1, PlayerData.data.coins);
        Assert.Equal((coins + 1).ToString(), TextOf("Coins"));
        Assert.Equal(10, Level.rageBar, 3);
        // The bar image fills by rageBar / rageBarMax, compared to five places.
        Assert.Equal(Level.rageBar / Level.rageBarMax, InGameUI.ui.rageBar.fillAmount, 5);

        Level.currentCombo = 0;
        goblin = Goblin(-7);
        ThrowAt(goblin);
        Assert.Equal(30, Level.currentPoints);
    }

    [Fact]
    public void FullRageAndTheRightButtonTransformTheHeroUntilTheTimerBringsHimBack()
    {
        Fight();
        // Kills alternate sides at -7 and 7 until rage is full, and the range check fails the test
        // past 12 kills rather than letting the loop run on.
        for (int kills = 0; Level.rageBar < Level.rageBarMax; kills++)
        {
            Assert.InRange(kills, 0, 12);
            ThrowAt(Goblin(kills % 2 == 0 ? -7 : 7));
        }
        // Four goblins close to the hero, at ±1.5 and ±2.5, are placed for the blast to reach.
        Monster[] goblins = { Goblin(-2.5f), Goblin(-1.5f), Goblin(1.5f), Goblin(2.5f) };
        // The right mouse button with a full bar starts the transformation: time slows to a
        // quarter, the sky darkens and the music switches.
        Host.Press(KeyCode.Mouse1);
        Assert.True(Herrmann.herrmann.schwermann);
        Assert.Equal(0.25f, Time.timeScale);
        Assert.True(BackgroundController.backgroundController.darkenSky);
        Assert.Equal(MusicController.musicController.schwermannMusic, MusicController.musicController.audioSrc.clip);

        // After the blast effect no Explosion objects remain but coins are dropped. Once the
        // change ends, time runs at normal speed and at least one of the four goblins is dead.
        WaitFor(() => Active("AxeplosionEffect(Clone)"), 4, "the blast");
        Wait(0.03f);
        Assert.Empty(All<Explosion>());
        Assert.NotEmpty(All<Coin>());
        WaitFor(() => !Herrmann.herrmann.transforming, 4, "the transformation");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains(goblins, g => g.dead);
        // The bar drains in the transformed state, and two seconds on it must lie between 50 and
        // 90.
        Wait(2);
        Assert.InRange(Level.rageBar, 50, 90);
        float flash = 0;
        // Over 30 frames the lightning overlay's highest alpha must pass 0.5, so at least one
        // flash happens.
        for (int i = 0; i < 30; i++)
        {
            Engine.Frame();
            flash = Mathf.Max(flash, SkyLightningEffect.effect.overlay.color.a);
        }
        Assert.True(flash > 0.5f);

        // When the transformed state ends the bar is 0, and after the change back, holding Fire1
        // throws weapons again.
        WaitFor(() => !Herrmann.herrmann.schwermann, 8, "the end of the transformation");
        Assert.Equal(0, Level.rageBar);
        WaitFor(() => !Herrmann.herrmann.transforming, 1, "the transformation back");
        Host.Aim(-8, -3.6f);
        Input.SetButton("Fire1", true);
        Wait(0.1f);
        Assert.NotEmpty(All<Weapon>());

        Input.SetButton("Fire1", false);
        // AddRage(true) refills the bar for a second transformation. Losing every pig in that
        // state delays the game over: there is no spotlight after 0.5 seconds, but one appears
        // within the following second.
        Level.AddRage(true);
        Host.Press(KeyCode.Mouse1);
        WaitFor(() => !Herrmann.herrmann.transforming, 4, "the second transformation");
        Level.LostPig(Level.currentPigAmount);
        Wait(0.5f);
        Assert.Null(Active("GameOverSpotlight"));
        WaitFor(() => Active("GameOverSpotlight"), 1, "the game over after the transformation's second");
    }

    [Fact]
    public void RageFillsBySteps()
    {
        StartLevel(1);
        Level.rageBarDecreaseAmount = 0;
        // Rage rises 0.25 every 3 seconds on its own, giving 0.25 after 3.05 seconds and 0.5 after
        // 6.05, checked to three places.
        Wait(3.05f);
        Assert.Equal(0.25f, Level.rageBar, 3);
        Wait(3);
        Assert.Equal(0.5f, Level.rageBar, 3);
    }

    [Fact]
    public void AnExplosionBumpsPigsOffTheStackAndTheyWalkBack()
    {
        StartLevel(1);
        WaitFor(() => Stack.stack.size == 5, 15, "the pigs on the stack");
        float height = Herrmann.herrmann.transform.position.y;
        // A large explosion under the stack at (0, -3.8) knocks off pigs so only 1 to 3 remain.
        // This lowers the hero and leaves loose Pig objects, which walk back until the stack holds
        // 5 and the hero is at his first height.
        Spawn("Explosion", 0, -3.8f).GetComponent<Explosion>().size = Explosion.Size.LARGE;
        Wait(0.1f);
        Assert.InRange(Stack.stack.size, 1, 3);
        Assert.True(Herrmann.herrmann.transform.position.y < height);
        Assert.NotEmpty(All<Pig>());
        WaitFor(() => Stack.stack.size == 5, 15, "the pigs back on the stack");
        Assert.Equal(height, Herrmann.herrmann.transform.position.y);
    }

    [Fact]
    public void TheAdvicePausesTheGameUntilItsTargetIsTappedOrItsButtonClicked()
    {
        StartLevel(1);
        WaitFor(() => InGameUI.ui.boosterSelection.activeSelf, 15, "the booster selection");
        // Picking d starts the first wave, which opens an advice that stops time.
        Host.Click("d");
        WaitFor(() => Time.timeScale == 0, 5, "the advice");
        // This advice has exactly one tap target and no OK button. Tapping the target resumes time
        // at once and removes the target, which then compares as false like any destroyed Unity
        // object.
        PlayerInteraction target = Assert.Single(All<PlayerInteraction>());
        Assert.Null(Active("OK"));
        Host.Tap(target.transform.position.x, target.transform.position.y);
        Assert.Equal(1, Time.timeScale);
        Wait(0.1f);
        Assert.False(target);
        // The tap also throws, and the advice object is gone within 1.5 seconds.
        Assert.NotEmpty(All<Weapon>());
        Wait(1.5f);
        Assert.Empty(All<Advice>());

        // Play runs until a later advice with an OK button appears; it pauses time too and resumes
        // it on OK.
        Play(() => Active("OK"), 90);
        WaitFor(() => Time.timeScale == 0, 1, "the second advice");
        Host.Click("OK");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PausingStopsGameTimeAndUnpausingResumesIt()
    {
        Fight();
        Monster goblin = Goblin(-8);
        // The pause button sets the time scale to 0, so a goblin walking from -8 keeps its x for a
        // full second; after Resume it moves right again.
        Host.Click("Pause");
        float x = goblin.transform.position.x;
        Wait(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(x, goblin.transform.position.x);
        Host.Click("Resume");
        Wait(1);
        Assert.True(goblin.transform.position.x > x);

        // PauseGame(1) pauses for about one second: time is still stopped at 0.9 seconds and
        // running again at 1.1.
        Pause.pause.PauseGame(1);
        Wait(0.9f);
        Assert.Equal(0, Time.timeScale);
        Wait(0.2f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ASoundsObjectIsRemovedAfterItsClipAndTheLevelMusicPlays()
    {
        StartLevel(1);
        // On start the music source plays the current level's background music.
        Assert.Equal(Level.currentLevel.backgroundMusic, MusicController.musicController.audioSrc.clip);
        int before = All<AudioController>().Length;
        // The clip holds 44100 samples at 44100 Hz, which is one second, so its AudioController
        // object exists at 0.9 seconds and is gone at 1.1.
        AudioPlayer.audioPlayer.PlaySound(AudioClip.Create("one second", 44100, 1, 44100, false));
        Wait(0.9f);
        Assert.Equal(before + 1, All<AudioController>().Length);
        Wait(0.2f);
        Assert.Equal(before, All<AudioController>().Length);
    }

    [Fact]
    public void ALevelWonWithNoPigTouchedCountsBothBonusesBeforeTheButtons()
    {
        StartLevel(1);
        WaitFor(() => InGameUI.ui.boosterSelection.activeSelf, 15, "the pigs");
        // Setting the wave counter to the wave count, with the status SPAWNING and the spawning
        // and waiting flags set, makes the level end as if its last wave were beaten, starting
        // from 100 points.
        Level.wave = Level.currentLevel.waves.Count;
        Level.SetPoints(100);
        Level.status = LevelController.Status.SPAWNING;
        Level.spawning = true;
        Level.waiting = true;
        // The rating shows first. The first bonus raises 100 to 600 (500 more) and the second
        // raises it to 900 (300 more), and the WorldMap button appears only after both are
        // counted.
        WaitFor(() => Active("LevelCompleted"), 1, "the rating");
        WaitFor(() => Level.currentPoints == 600, 3, "the first bonus");
        Assert.Null(Active("WorldMap"));
        WaitFor(() => Level.currentPoints == 900, 4, "the second bonus");
        Assert.Null(Active("WorldMap"));
        WaitFor(() => Active("WorldMap"), 3, "the buttons");
        Assert.Equal("900", TextOf("Points"));
    }

    [Fact]
    public void WaveActionsSpawnOnTheirSidesAtTheirIntervalsAndTheWaveEndsWithItsLastMonster()
    {
        // Level 3 is used, and its first wave is replaced by one built here.
        StartLevel(3);
        WaitFor(() => Stack.stack.size == Level.pigsAtStart, 15, "the pigs on the stack");
        // Builds a SPAWN action of goblins for a side selection, repeating every second.
        WaveAction Spawning(WaveAction.PositionSelection side, int amount) => new WaveAction
        {
            actionType = WaveAction.ActionType.SPAWN,
            position = side,
            amount = amount,
            interval = 1,
            toSpawn = new List<MonsterSetup> { new MonsterSetup { obj = SpawnObject.Objects.GOBLIN } }
        };
        Wave wave = new GameObject("Wave").AddComponent<Wave>();
        // The wave spawns two goblins on the left, waits 2 seconds, spawns three on both sides,
        // then three on switching sides.
        wave.actionList = new List<WaveAction>
        {
            Spawning(WaveAction.PositionSelection.LEFT, 2),
            new WaveAction { actionType = WaveAction.ActionType.DELAY, delayTime = 2 },
            Spawning(WaveAction.PositionSelection.BOTH, 3),
            Spawning(WaveAction.PositionSelection.SWITCHING, 3)
        };
        Level.currentLevel.waves[0] = wave;
        Host.Click("d");

        List<(float time, float x)> spawns = new List<(float, float)>();
        HashSet<Monster> seen = new HashSet<Monster>();
        // For up to 900 frames each living goblin is logged with the time and x of the frame it is
        // first seen. On later frames it is hit for 10, so every goblin dies soon and the wave can
        // run on and end.
        for (int i = 0; i < 15 * 60; i++)
        {
            Engine.Frame();
            foreach (Monster goblin in All<Monster>().Where(g => !g.dead))
            {
                if (seen.Add(goblin))
                {
                    spawns.Add((Time.time, goblin.transform.position.x));
                }
                else
                {
                    goblin.Hit(10, 0);
                }
            }
        }
        Assert.Equal(8, spawns.Count);
        // Times are measured from the first spawn and rounded to a tenth: 0 and 1 for the left
        // pair, 4 and 4 for the first both-sides pair, 5 for the third both-sides goblin, and 6, 7
        // and 8 for the switching ones.
        float[] after = spawns.Select(s => s.time - spawns[0].time).ToArray();
        Assert.Equal(new[] { 0f, 1, 4, 4, 5, 6, 7, 8 }, after.Select(t => (float)System.Math.Round(t, 1)));
        // Left spawns appear at x = -12. A both-sides pair is mirrored so their x values sum to 0,
        // the single third one is at ±12, and switching spawns alternate sign.
        Assert.Equal(new[] { -12f, -12 }, spawns.Take(2).Select(s => s.x));
        Assert.Equal(0, spawns[2].x + spawns[3].x);
        Assert.Equal(12, Mathf.Abs(spawns[4].x));
        Assert.Equal(-spawns[5].x, spawns[6].x);
        Assert.Equal(-spawns[6].x, spawns[7].x);
        // With its last monster dead the wave ends: the status returns to BOOSTER and the wave
        // counter is 1.
        Assert.Equal(LevelController.Status.BOOSTER, Level.status);
        Assert.Equal(1, Level.wave);
    }

    [Fact]
    public void TheStackHoldsTenPigsAndTheHeroStandsOnTop()
    {
        Fight();
        // Three more pigs at x 6, 7 and 8 walk to the stack, and the loop steps 0.05 seconds at a
        // time for at most 200 frames until the stack holds 10.
        for (int i = 0; i < 3; i++)
        {
            Spawn("Pig", 6 + i, -4.15f);
        }
        for (int i = 0; i < 200 && Stack.stack.size < 10; i++)
        {
            Engine.Frame(0.05f);
        }
        // After two more seconds the stack must still hold 10, the hero must stand on top at y ≈
        // -0.08, and exactly one Pig object must be found.
        Wait(2);
        Assert.Equal(10, Stack.stack.size);
        Assert.Equal(-0.08f, Herrmann.herrmann.transform.position.y, 3);
        Assert.Single(All<Pig>());
    }
}
