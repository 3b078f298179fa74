/*
 * Builds the level objects once, under roots kept across scene loads, and keeps them in a static
 * list that All returns. Each level is a GameObject with a Level script; its waves are child
 * objects holding lists of wave actions. Spawn, Delay and Advice build those actions, and M
 * describes one monster entry. All returns an empty list until Build runs. Calling Build again
 * creates a second set of objects and replaces the list.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;
using Equip = MonsterSetup.Equipment;
using Monsters = SpawnObject.Objects;
using Side = WaveAction.PositionSelection;

/// <summary>
/// The levels as the inspector would hold them, built once and kept across scenes: a first level
/// that teaches throwing, a level with every monster, the final level with the airship and the
/// endless level.
/// </summary>
public static class LevelData
{
    /// <summary>
    /// Empty until Build runs.
    /// </summary>
    static List<Level> levels = new List<Level>();

    public static List<Level> All() => levels;

    public static List<Level> Build()
    {
        Transform root = Go("Levels").transform;
        // Kept across scene loads so the Level scripts outlive the scene that built them.
        Object.DontDestroyOnLoad(root.gameObject);
        // An inactive holder, also kept across loads, for the target object that an advice step
        // points at.
        Transform prefabs = Prefabs("LevelPrefabs");
        Object.DontDestroyOnLoad(prefabs.gameObject);
        // A 1.5 by 1.5 trigger with PlayerInteraction, which the first advice step uses as its
        // interaction object.
        GameObject target = Go("ShootHere", prefabs);
        Sprite(target);
        Box(target, 1.5f, 1.5f, true);
        Add<PlayerInteraction>(target);

        // Each NewLevel call takes the level id, its name and the number of pigs at start,
        // followed by its waves.
        levels = new List<Level>
        {
            NewLevel(root, 1, "First blood", 5,
                Wave(Advice("Aim at a goblin and hold the mouse button to throw. Tap the target to throw now!", target),
                    Spawn(Side.LEFT, 2, 2f, M(Monsters.GOBLIN)), Delay(1.5f), Spawn(Side.RIGHT, 2, 1.5f, M(Monsters.GOBLIN))),
                Wave(Advice("Goblins come from both sides now.", null),
                    Spawn(Side.BOTH, 4, 2f, M(Monsters.GOBLIN)), Spawn(Side.SWITCHING, 3, 1f, M(Monsters.GOBLIN), 2f)),
                Wave(Spawn(Side.RANDOM, 0, 1f, M(Monsters.GOBLIN), M(Monsters.GOBLIN, Equip.ARMOR), M(Monsters.GOBLIN)))),
            NewLevel(root, 2, "Every monster", 6,
                Wave(Spawn(Side.LEFT, 1, 1f, M(Monsters.GOBLIN, Equip.ARMOR)), Spawn(Side.RIGHT, 1, 1f, M(Monsters.GOBLIN, Equip.SHIELD)),
                    Spawn(Side.LEFT, 1, 1f, M(Monsters.GOBLIN, Equip.HEAVY_SHIELD)), Spawn(Side.RIGHT, 1, 1f, M(Monsters.SMALL_GOBLIN, Equip.ARMOR)),
                    Spawn(Side.LEFT, 1, 1f, M(Monsters.POWERUP, Equip.NONE, PowerUp.powerUpType.FIRE))),
                Wave(Spawn(Side.RIGHT, 1, 2f, M(Monsters.ROGUE)), Spawn(Side.LEFT, 1, 2f, M(Monsters.CROSSBOW_GOBLIN, Equip.ARMOR)),
                    Spawn(Side.RIGHT, 1, 2f, M(Monsters.GARGOYLE)), Spawn(Side.RIGHT, 1, 1f, M(Monsters.POWERUP, Equip.NONE, PowerUp.powerUpType.ICE))),
                Wave(Spawn(Side.LEFT, 1, 2f, M(Monsters.GOBLET)), Spawn(Side.RIGHT, 1, 2f, M(Monsters.FLYING_GOBLET)),
                    Spawn(Side.LEFT, 1, 1f, M(Monsters.POWERUP, Equip.NONE, PowerUp.powerUpType.LIGHTNING)))),
            NewLevel(root, 3, "The airship", 8,
                Wave(Spawn(Side.BOTH, 2, 2f, M(Monsters.GOBLIN))),
                Wave(Spawn(Side.RIGHT, 1, 1f, M(Monsters.AIRSHIP)))),
            NewLevel(root, 4, "Endless", 6)
        };
        // The indexes follow the list order, so index 2 is level id 3 and index 3 is level id 4.
        levels[2].finalLevel = true;
        levels[3].endlessLevel = true;
        // An endless level replaces each wave with a random one; the list only sets how many.
        levels[3].waves.AddRange(new Wave[100]);
        return levels;
    }

    static Level NewLevel(Transform root, int id, string name, int pigs, params Wave[] waves)
    {
        GameObject go = Go(name, root);
        foreach (Wave wave in waves)
        {
            // The waves were created as scene roots and move under their level here.
            wave.transform.SetParent(go.transform);
        }
        return Add<Level>(go, l =>
        {
            l.levelId = id;
            l.levelName = name;
            l.pigsAtStart = pigs;
            l.additionalObjects = new List<AdditionalLevelObjects>();
            // The waves are copied into a new list; the endless level starts empty and gets its
            // entries from Build.
            l.waves = new List<Wave>(waves);
            // Each level gets its own sky, clouds and skyline sprites, sized like the background
            // objects LevelScene builds: 24 by 14, 22 by 3 and 24 by 5.
            l.sky = new Sprite("sky") { size = new Vector2(24, 14) };
            l.clouds = new Sprite("clouds") { size = new Vector2(22, 3) };
            l.skyline = new Sprite("skyline") { size = new Vector2(24, 5) };
        });
    }

    /// <summary>
    /// Each wave starts as its own root object until NewLevel reparents it.
    /// </summary>
    static Wave Wave(params WaveAction[] actions) => Add<Wave>(Go("Wave"), w => w.actionList = new List<WaveAction>(actions));

    /// <summary>
    /// Unless given, the monster wears nothing and the power-up type is RANDOM.
    /// </summary>
    static MonsterSetup M(Monsters obj, Equip equip = Equip.NONE, PowerUp.powerUpType powerUp = PowerUp.powerUpType.RANDOM) =>
        new MonsterSetup { obj = obj, equip = equip, powerUpType = powerUp };

    /// <summary>
    /// Overload choice: Spawn(side, 3, 1f, M(...), 2f) takes the other overload because 2f is not a
    /// MonsterSetup, and sets intervalMax 2. This overload always passes intervalMax 0.
    /// </summary>
    static WaveAction Spawn(Side side, int amount, float interval, MonsterSetup first, params MonsterSetup[] more) =>
        Spawn(side, amount, interval, 0, Join(first, more));

    static WaveAction Spawn(Side side, int amount, float interval, MonsterSetup monster, float intervalMax) =>
        Spawn(side, amount, interval, intervalMax, new List<MonsterSetup> { monster });

    /// <summary>
    /// The values are stored as given, an amount of 0 included. adviceText is set to an empty
    /// string rather than left null.
    /// </summary>
    static WaveAction Spawn(Side side, int amount, float interval, float intervalMax, List<MonsterSetup> toSpawn) => new WaveAction
    {
        actionType = WaveAction.ActionType.SPAWN,
        position = side,
        amount = amount,
        interval = interval,
        intervalMax = intervalMax,
        toSpawn = toSpawn,
        adviceText = string.Empty
    };

    static List<MonsterSetup> Join(MonsterSetup first, MonsterSetup[] more)
    {
        // Keeps the order as written, first entry first.
        List<MonsterSetup> all = new List<MonsterSetup> { first };
        all.AddRange(more);
        return all;
    }

    static WaveAction Delay(float seconds) => new WaveAction
    {
        actionType = WaveAction.ActionType.DELAY,
        delayTime = seconds,
        toSpawn = new List<MonsterSetup>(),
        adviceText = string.Empty
    };

    /// <summary>
    /// The arrow is LEFT only when there is an interaction object, otherwise NONE. The box and
    /// interaction positions are the same for every advice step.
    /// </summary>
    static WaveAction Advice(string text, GameObject interaction) => new WaveAction
    {
        actionType = WaveAction.ActionType.ADVICE,
        adviceText = text,
        advicePosition = new Vector2(0, 40),
        arrowPosition = interaction ? global::Advice.AdviceArrowPosition.LEFT : global::Advice.AdviceArrowPosition.NONE,
        playerInteraction = interaction,
        playerInteractionPosition = new Vector2(-4, -1),
        toSpawn = new List<MonsterSetup>()
    };
}
