/*
 * Builds every scene of the game in code: Register maps each build index to a builder, and a scene
 * load runs that builder through Scene. Scene always makes sure the cross-scene PlayerData exists
 * first, then adds an EventSystem, runs the scene's own build step and ends with Placeholders. The
 * credits and how-to scenes share one builder, Back, and both level scenes share LevelScene.Build,
 * each passing its own index. The only state kept between scenes is the static data field, which
 * points at the PlayerData that survives loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using static Build;

/// <summary>
/// The scenes by build index: 0 splash, 1 menu, 2 world map, 3 level, 4 endless level, 5 credits,
/// 6 how-to, 7 the test scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set once by Persistent and read on every later scene build, so PlayerData is made a single
    /// time rather than once per scene.
    /// </summary>
    static PlayerData data;

    /// <summary>
    /// Must run before any scene is loaded, because a load looks its index up in these builders;
    /// indices 3 and 4 pass their index on to LevelScene.Build.
    /// </summary>
    public static void Register()
    {
        SceneManager.builders[0] = () => Scene(Splash);
        SceneManager.builders[1] = () => Scene(Menu);
        SceneManager.builders[2] = () => Scene(WorldMap);
        SceneManager.builders[3] = () => Scene(() => LevelScene.Build(3));
        SceneManager.builders[4] = () => Scene(() => LevelScene.Build(4));
        SceneManager.builders[5] = () => Scene(() => Back(true));
        SceneManager.builders[6] = () => Scene(() => Back(false));
        SceneManager.builders[7] = () => Scene(TestScene);
    }

    /// <summary>
    /// Persistent runs before build, so a scene's own objects can find PlayerData even when play
    /// starts at a scene other than the splash.
    /// </summary>
    static void Scene(System.Action build)
    {
        Persistent();
        Add<EventSystem>(Go("EventSystem"));
        build();
        Placeholders();
    }

    /// <summary>
    /// The objects that live across scenes: the level list and PlayerData. The splash scene makes
    /// them; a start at a later scene makes them there.
    /// </summary>
    static void Persistent()
    {
        // data converts to false while no PlayerData exists, or once it has been destroyed; after
        // the first build it is true, so later scenes return here and keep the existing holder and
        // its progress.
        if (data)
        {
            return;
        }
        List<Level> levels = LevelData.Build();
        GameObject holder = Go("PlayerData");
        Object.DontDestroyOnLoad(holder);
        data = Add<PlayerData>(holder, p =>
        {
            p.walkTo = -1;
            p.currentLevel = levels[0];
            p.levelStatus = new List<LevelStatus>();
            // Every level starts locked except the first, and finishing one unlocks only the next
            // in list order. For levels A, B and C this gives A unlocked with [B's id], B locked
            // with [C's id] and C locked with an empty list.
            for (int i = 0; i < levels.Count; i++)
            {
                p.levelStatus.Add(new LevelStatus
                {
                    levelId = levels[i].levelId,
                    unlocked = i == 0,
                    unlockOnFinish = i + 1 < levels.Count ? new List<int> { levels[i + 1].levelId } : new List<int>()
                });
            }
        });
    }

    static void MenuMusic()
    {
        GameObject music = Go("MenuMusic");
        Add<AudioSource>(music, a => { a.clip = BlankClip; a.loop = true; a.playOnAwake = true; });
        Add<MenuMusic>(music);
    }

    static void Splash()
    {
        MenuMusic();
        GameObject splash = Go("Splash");
        Sprite(splash, 20, 12);
        Box(splash, 30, 20, false);
        Add<Loading>(splash, l => { l.loadingTime = 3; l.sceneToLoadIndex = 1; l.skipable = true; });
    }

    static void Menu()
    {
        MenuMusic();
        Add<GameSetup>(Go("GameSetup"), g => g.version = "v1.0");
        GameObject canvas = Go("Menu");
        MainMenuUI ui = Add<MainMenuUI>(canvas);
        // The strings must match method names on MainMenuUI, so renaming StartGame, HowTo or
        // Credits there means changing them here too.
        ui.startBtn = Button("Start", canvas.transform, ui, "StartGame");
        ui.howToBtn = Button("HowTo", canvas.transform, ui, "HowTo");
        ui.creditsBtn = Button("Credits", canvas.transform, ui, "Credits");
        ui.version = Text("Version", canvas.transform);
    }

    static void Back(bool credits)
    {
        MenuMusic();
        GameObject canvas = Go(credits ? "Credits" : "HowTo");
        Text("Title", canvas.transform, credits ? "Credits" : "How to play");
        BackToMenu back = Add<BackToMenu>(canvas);
        Button("Back", canvas.transform, back, "Back");
        // Only the credits scene gets the extra Band button; both variants share the BackToMenu
        // target.
        if (credits)
        {
            Button("Band", canvas.transform, back, "LinkBand");
        }
    }

    static void WorldMap()
    {
        MenuMusic();
        GameObject map = Go("WorldMap");
        WorldMapUI ui = Add<WorldMapUI>(map);
        Add<WorldMapActions>(map);
        ui.coins = Text("Coins", map.transform);
        ui.levelSpots = new List<GameObject>();

        List<Level> levels = LevelData.All();
        // There is one place per level, so LevelData.All must give at most four levels or
        // places[i] throws.
        Vector2[] places = { new Vector2(-6, -2), new Vector2(-2, 0), new Vector2(2, -1), new Vector2(6, 1) };
        for (int i = 0; i < levels.Count; i++)
        {
            GameObject spot = Go("Spot" + levels[i].levelId, map.transform, places[i].x, places[i].y);
            spot.tag = "LevelSpot";
            Sprite(spot);
            Box(spot, 1, 1, true);
            LevelSpot levelSpot = Add<LevelSpot>(spot, s => s.levelToLoad = levels[i]);
            GameObject play = Go("Play", spot.transform, 0, -0.8f);
            StartLevel start = Add<StartLevel>(play);
            levelSpot.startButton = play;
            Add<UnityEngine.UI.Button>(play).onClick.AddPersistentListener(start, "LoadLevel");
            // Every Play button is built hidden.
            levelSpot.startButton.SetActive(false);
            // Each spot after the first is linked both ways to the one before it, so the spots
            // form a chain in level order. The first spot has no prevLevel and the last has no
            // nextLevel.
            if (i > 0)
            {
                LevelSpot previous = ui.levelSpots[i - 1].GetComponent<LevelSpot>();
                previous.nextLevel = spot;
                levelSpot.prevLevel = previous.gameObject;
            }
            ui.levelSpots.Add(spot);
        }

        // The token stands on the first spot, as a scene has it; the map moves it to the current level's spot.
        GameObject token = Go("PlayerToken", null, places[0].x, places[0].y);
        Sprite(token);
        Body(token, 0, true);
        Box(token, 0.5f, 0.5f, true);
        Add<PlayerToken>(token, t => { t.movementSpeed = 4; t.currentLevelSpot = ui.levelSpots[0]; });
        ui.playerToken = token;

        GameObject congratulations = Go("Congratulations", map.transform);
        Congratulations c = Add<Congratulations>(congratulations);
        c.overlay = Go("Overlay", congratulations.transform);
        Text("Message", c.overlay.transform, "Congratulations!");
        Button("GameJolt", c.overlay.transform, c, "VisitGameJolt");
        Button("ItchIO", c.overlay.transform, c, "VisitItchIO");
        c.closeBtn = Button("Close", congratulations.transform, c, "Close").gameObject;
        // The overlay and its close button both start hidden; Congratulations holds them in
        // overlay and closeBtn.
        c.overlay.SetActive(false);
        c.closeBtn.SetActive(false);
    }

    /// <summary>
    /// The test scene has no menu music and builds its own camera. The projectile is made under
    /// Prefabs() and handed to TestController together with an origin three units below the
    /// controller.
    /// </summary>
    static void TestScene()
    {
        GameObject cam = Go("Main Camera", null, 0, 1.01f);
        cam.transform.position = new Vector3(0, 1.01f, -10);
        cam.tag = "MainCamera";
        Add<Camera>(cam, c => c.orthographicSize = 6);

        Transform prefabs = Prefabs();
        GameObject projectile = Go("TestProjectile", prefabs);
        Sprite(projectile, 0.5f, 0.5f);
        Body(projectile, 0);
        Box(projectile, 0.5f, 0.5f, true);
        Add<TestProjectile>(projectile);

        GameObject controller = Go("TestController");
        Add<TestController>(controller, t =>
        {
            t.projectile = projectile;
            t.projectileOrigin = Go("ProjectileOrigin", controller.transform, 0, -3).transform;
        });
        GameObject floor = Go("Floor", null, 0, -5);
        floor.tag = "Floor";
        Box(floor, 40, 1.4f, false);
    }
}
