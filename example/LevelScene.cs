/*
 * Builds a full level scene in code, in dependency order. The audio object comes first because
 * Cast and many scripts take it. Next come the camera, background, floor, spawn points, hero and
 * stack, then the libraries, whose Cast calls must keep Effects before PowerUps. The HUD and
 * LevelController come last, taking references to what was built earlier. Templates go under the
 * inactive Prefabs holder, live objects are scene roots, and sceneIndex only feeds the Retry
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scenes 3 and 4, one builder for every level: LevelController reads the level to play from
/// PlayerData. The floor's top is at y -4.3, the stack stands at x 0 and monsters come from x -12
/// and 12.
/// </summary>
public static class LevelScene
{
    public static void Build(int sceneIndex)
    {
        Transform prefabs = Prefabs();
        // The audio object sits under the prefab holder and is handed around as a reference.
        GameObject audio = Go("AudioController", prefabs);
        Add<AudioSource>(audio);
        Add<AudioController>(audio);

        GameObject cam = Go("Main Camera");
        cam.tag = "MainCamera";
        // Ortho size 6 around y 1.01 shows y -4.99 to 7.01, just enough to include the floor's top
        // at -4.3.
        cam.transform.position = new Vector3(0, 1.01f, -10);
        Add<Camera>(cam, c => c.orthographicSize = 6);
        Add<CamShaker>(cam);

        GameObject sky = Go("Sky", null, 0, 1);
        Sprite(sky, 24, 14);
        Add<Sky>(sky);
        GameObject clouds = Go("Clouds", null, 0.01f, 4);
        Sprite(clouds, 22, 3);
        Add<Scrolling>(clouds, s => s.scrollSpeed = 0.5f);
        GameObject skyline = Go("Skyline", null, 0, -2);
        Sprite(skyline, 24, 5);
        Add<BackgroundController>(Go("BackgroundController"), b =>
        {
            b.darkSky = new Color(0.35f, 0.3f, 0.45f);
            b.brightSky = Color.white;
        });
        GameObject lightning = Go("SkyLightning", null, 0, 1);
        SpriteRenderer overlay = Sprite(lightning, 24, 14);
        // Alpha 0, so the overlay starts fully transparent.
        overlay.color = new Color(1, 1, 1, 0);
        Add<SkyLightningEffect>(lightning, s => s.overlay = overlay);

        GameObject floor = Go("Floor", null, 0, -5);
        floor.tag = "Floor";
        // The floor's centre is at -5 and the box is 1.4 tall, so the top is -5 + 0.7 = -4.3. A
        // width of 60 reaches past both spawn points at x -12 and 12.
        Box(floor, 60, 1.4f, false);
        Transform spawnLeft = Go("SpawnLeft", null, -12, -4.15f).transform;
        Transform spawnRight = Go("SpawnRight", null, 12, -4.15f).transform;

        Cast cast = new Cast(prefabs, audio);
        // The plain axe keeps Weapon's defaults, since its setup is empty.
        GameObject axe = cast.Weapon("Axe", w => { });

        GameObject hero = Go("Herrmann", null, 0, -3.63f);
        hero.tag = "Player";
        // The box is 1.2 tall around y -3.63, so its bottom sits at -4.23, just above the floor's
        // top.
        Box(hero, 0.8f, 1.2f, false);
        GameObject heroArt = Art(hero);
        Animator heroAnimator = heroArt.GetComponent<Animator>();
        // Clip events go to scripts on heroArt, where the animator is; that is why
        // SchwermannTranform is added there.
        heroAnimator.SetTriggerClip("transform", Clip(1f, "0.05:AxeplodeSound", "0.3:Shake", "0.5:Explode", "0.9:ToggleTransforming"));
        heroAnimator.SetTriggerClip("transformBack", Clip(0.6f, "0.5:ToggleTransforming"));
        GameObject cursor = Go("AimCursor", hero.transform, 0, 0.5f);
        Sprite(cursor);
        Add<AimCursor>(cursor);
        GameObject heroShadow = Go("Shadow", hero.transform, 0, -0.6f);
        GameObject schwermann = Go("SchwermannExplosion", hero.transform);
        // A radius 4 trigger that starts disabled. The Explode clip turns it on at 0 and off at
        // 0.6 seconds.
        Circle(schwermann, 4, true).enabled = false;
        AnimationClip blast = Clip(0.6f);
        blast.SwitchCollider(0, true);
        blast.SwitchCollider(0.6f, false);
        Add<Animator>(schwermann).SetTriggerClip("Explode", blast);
        SchwermannExplosion explosion = Add<SchwermannExplosion>(schwermann, s => { s.damage = 2; s.knockbackFactor = 2; });
        Add<SchwermannTranform>(heroArt, t => t.explosion = explosion);
        Add<Herrmann>(hero, h =>
        {
            h.audioPlayer = audio;
            h.shadowSprite = Sprite(heroShadow);
            h.aimCursor = cursor.transform;
            h.sprite = heroArt;
            h.projectileOrigin = Go("ProjectileOrigin", hero.transform, 0, 0.5f).transform;
            // All three weapon slots start with the same axe prefab.
            h.currentWeapon = h.normalWeapon = h.epicWeapon = axe;
            h.stunCooldown = 1.5f;
            h.transformationTime = 8;
        });

        GameObject stack = Go("Stack", null, 0, -3.8f);
        stack.tag = "Stack";
        Sprite(stack);
        Add<Animator>(stack);
        Box(stack, 1, 1.6f, true);
        // The stack's shadow sits on the floor's top at -4.3.
        GameObject stackShadow = Go("StackShadow", null, 0, -4.3f);
        Add<Stack>(stack, s => s.spriteShadow = Sprite(stackShadow));

        Add<PlayerControls>(Go("PlayerControls"));

        // Add runs each setup at once, so the Cast calls happen in the order of these lines.
        // Effects must stay ahead of PowerUps, or the power-up effect lookups throw.
        Add<EffectLibrary>(Go("EffectLibrary"), l => l.effects = cast.Effects());
        Add<ItemLibrary>(Go("ItemLibrary"), l => l.items = new List<Item> { new Item { item = cast.Coin(), name = "Coin" } });
        Add<SpawnableObjectsLibrary>(Go("SpawnableObjectsLibrary"), l => l.objectList = cast.Monsters());
        Add<PowerUpLibrary>(Go("PowerUpLibrary"), l => l.powerUps = cast.PowerUps());
        Add<BoosterLibrary>(Go("BoosterLibrary"), l =>
        {
            // Each tier lists boosters with a price. Every weapon booster builds its own Weapon
            // prefab, with setup values overriding the defaults.
            l.boostersLevel1 = new List<GameObject>
            {
                cast.Booster<NewWeapon>("Heavy axes", 10, b => b.weapon = cast.Weapon("HeavyAxe", w => { w.damage = 2; w.shootingDelay = 0.4f; })),
                cast.Booster<NewWeapon>("Throwing axes", 15, b => b.weapon = cast.Weapon("ThrowingAxe", w => { w.force = 16; w.shootingDelay = 0.15f; }))
            };
            l.boostersLevel2 = new List<GameObject>
            {
                cast.Booster<ChanceThrowingWeapon>("Bomb axes now and then", 20, b =>
                {
                    b.chance = 20;
                    b.weapon = cast.Weapon("BombAxe", w => { w.explosiv = true; w.explosionRadius = Explosion.Size.MEDIUM; });
                }),
                cast.Booster<ChanceThrowingWeapon>("Piercing axes now and then", 25, b =>
                {
                    b.chance = 25;
                    b.weapon = cast.Weapon("PiercingAxe", w => { w.piercing = true; w.armorPiercing = true; w.crushing = true; });
                })
            };
            // Barrels drop 2 to 3 at a time and sumo pigs 1 to 2, both into the ranges Drop sets.
            l.boostersLevel3 = new List<GameObject>
            {
                cast.Booster<AirDropItems>("Explosive barrels from the sky", 30, b => Drop(b, cast.Barrel(), 2, 3)),
                cast.Booster<AirDropItems>("Sumo pigs that push goblins back", 40, b => Drop(b, cast.SumoPig(), 1, 2))
            };
        });

        GameObject hud = Go("HUD");
        InGameUI ui = Add<InGameUI>(hud);
        ui.pigAmount = Text("Pigs", hud.transform);
        ui.points = Text("Points", hud.transform, "0");
        ui.coins = Text("Coins", hud.transform);
        GameObject rageBar = Go("RageBar", hud.transform);
        // The rage bar starts empty, with fillAmount 0.
        ui.rageBar = Add<Image>(rageBar, i => i.fillAmount = 0);
        Add<Animator>(rageBar);
        ui.comboPosition = Go("Combo", hud.transform).transform;
        GameObject comboPopup = Go("ComboPopup", prefabs);
        Text comboText = Add<Text>(comboPopup);
        Add<ComboUI>(comboPopup, c => c.text = comboText);
        ui.comboPopup = comboPopup;
        ui.waveCountdown = Go("WaveCountdown", hud.transform);
        ui.waveBanner = Text("WaveBanner", ui.waveCountdown.transform);
        ui.waveCountdownText = Text("Countdown", ui.waveCountdown.transform);
        // The countdown group starts hidden, and its two texts with it.
        ui.waveCountdown.SetActive(false);
        ui.activePowerUps = Go("PowerUps", hud.transform);
        // The power-up area needs a RectTransform, which Go does not add.
        ui.activePowerUps.AddComponent<RectTransform>();
        Pause pause = Add<Pause>(Go("Pause"));
        // Both buttons call methods of the same Pause script by name.
        Button("Pause", hud.transform, pause, "PauseGame");
        Button("Resume", hud.transform, pause, "UnpauseGame");
        ui.boosterSelection = BoosterSelection(hud.transform);
        ui.gameOverUI = Go("GameOver", hud.transform);
        // Retry reloads this scene's own index, and WorldMap always loads scene 2.
        Load("Retry", ui.gameOverUI.transform, sceneIndex);
        Load("WorldMap", ui.gameOverUI.transform, 2);
        ui.gameOverUI.SetActive(false);
        ui.levelCompletedUI = LevelCompleted(hud.transform, prefabs);

        GameObject spotlight = Go("GameOverSpotlight");
        Sprite(spotlight);
        spotlight.SetActive(false);
        // Built last. Its setup calls AdviceBox and cast.Pig, so those prefabs are built at this
        // point.
        Add<LevelController>(Go("LevelController"), l =>
        {
            l.backgroundSky = sky;
            l.backgroundClouds = clouds;
            l.backgroundSkyline = skyline;
            l.adviceBox = AdviceBox(prefabs);
            l.pig = cast.Pig();
            l.gameOverSpotlight = spotlight;
            l.spawnLeft = spawnLeft;
            l.spawnRight = spawnRight;
        });

        // A template UI box with an Icon image, kept under the inactive holder.
        GameObject powerUpBox = Go("PowerUpBox", prefabs);
        powerUpBox.AddComponent<RectTransform>();
        Add<Image>(Go("Icon", powerUpBox.transform));
        Add<CurrentPowerUps>(Go("CurrentPowerUps"), c => c.powerUpUIBox = powerUpBox);
        Add<AudioPlayer>(Go("AudioPlayer"), a => a.audioController = audio);
        GameObject music = Go("MusicController");
        Add<AudioSource>(music, a => a.loop = true);
        Add<MusicController>(music);
    }

    static void Drop(AirDropItems booster, GameObject item, int min, int max)
    {
        booster.itemToDrop = item;
        booster.minAmount = min;
        booster.maxAmount = max;
        // Two ranges, x -7 to -3 and 3 to 7, which leave x -3 to 3 around the stack uncovered.
        booster.dropAreas = new List<DropRange> { new DropRange { min = -7, max = -3 }, new DropRange { min = 3, max = 7 } };
    }

    /// <summary>A button that loads a scene through StartLevel.</summary>
    static Button Load(string name, Transform parent, int scene)
    {
        GameObject go = Go(name, parent);
        // StartLevel is added first so the button's listener can target it. LoadLevel takes no
        // argument.
        StartLevel start = Add<StartLevel>(go, s => s.levelToLoad = scene);
        Button button = Add<Button>(go);
        button.onClick.AddPersistentListener(start, "LoadLevel");
        return button;
    }

    /// <summary>Slots "a" to "c" offer boosters; "d" gives coins. A click shows the description and buys.</summary>
    static GameObject BoosterSelection(Transform hud)
    {
        GameObject panel = Go("BoosterSelection", hud);
        SelectBooster select = Add<SelectBooster>(panel);
        Button Slot(string slot)
        {
            // Every slot has two listeners in order, ShowDescription then SelectSlot, each given
            // the slot letter. Slot "d" is not stored in a field.
            Button button = Button(slot, panel.transform, select, "ShowDescription", slot);
            button.onClick.AddPersistentListener(select, "SelectSlot", slot);
            return button;
        }
        select.slotABtn = Slot("a");
        select.slotBBtn = Slot("b");
        select.slotCBtn = Slot("c");
        Slot("d");
        // The images are the ones Button added to the same objects.
        select.slotAImg = select.slotABtn.GetComponent<Image>();
        select.slotBImg = select.slotBBtn.GetComponent<Image>();
        select.slotCImg = select.slotCBtn.GetComponent<Image>();
        select.slotATxt = Text("PriceA", panel.transform);
        select.slotBTxt = Text("PriceB", panel.transform);
        select.slotCTxt = Text("PriceC", panel.transform);
        select.description = Text("Description", panel.transform);
        // The panel starts hidden.
        panel.SetActive(false);
        return panel;
    }

    static GameObject LevelCompleted(Transform hud, Transform prefabs)
    {
        GameObject panel = Go("LevelCompleted", hud);
        Text("Title", panel.transform, "Level completed!");
        // The bonus popup is a template under the prefab holder, not part of the panel.
        GameObject bonus = Go("Bonus", prefabs);
        Add<Text>(bonus);
        Add<Animation>(bonus);
        Add<Bonus>(bonus);
        GameObject buttons = Go("Buttons", panel.transform);
        Add<LevelRating>(panel, r =>
        {
            r.buttons = buttons;
            r.quit = Load("WorldMap", buttons.transform, 2);
            r.bonus = bonus;
            r.bonusPosition = Go("BonusPosition", panel.transform).transform;
        });
        // Both the buttons and the panel start hidden.
        buttons.SetActive(false);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>The tutorial box: its default clip pauses the game; its button closes it.</summary>
    static GameObject AdviceBox(Transform prefabs)
    {
        GameObject box = Go("Advice", prefabs);
        box.AddComponent<RectTransform>();
        Animator animator = Add<Animator>(box);
        // The default clip fires Pause at 0.4 of 0.5 seconds. The close trigger plays a clip with
        // no events.
        animator.SetDefaultClip(Clip(0.5f, "0.4:Pause"));
        animator.SetTriggerClip("close", Clip(0.5f));
        Advice advice = Add<Advice>(box);
        advice.textElement = Text("AdviceText", box.transform);
        // The OK button calls Close on the same Advice script.
        advice.adviceButton = Button("OK", box.transform, advice, "Close");
        // All eight arrows start inactive.
        GameObject Arrow(string name)
        {
            GameObject arrow = Go(name, box.transform);
            Sprite(arrow);
            arrow.SetActive(false);
            return arrow;
        }
        advice.arrowTop = Arrow("ArrowTop");
        advice.arrowTopRight = Arrow("ArrowTopRight");
        advice.arrowRight = Arrow("ArrowRight");
        advice.arrowBottomRight = Arrow("ArrowBottomRight");
        advice.arrowBottom = Arrow("ArrowBottom");
        advice.arrowBottomLeft = Arrow("ArrowBottomLeft");
        advice.arrowLeft = Arrow("ArrowLeft");
        advice.arrowTopLeft = Arrow("ArrowTopLeft");
        return box;
    }
}
