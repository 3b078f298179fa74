/*
 * Builds the level scene's templates. Every one goes through Prefab, which parents it to the
 * holder and sets its tag. Effects must run before PowerUps, because power-ups read FlameEffect,
 * LightningEffect, MudSplash and IceHit from the dictionary that Effect and Effects fill. Monsters
 * builds projectiles and crates before the monsters whose setups reference them, then pairs each
 * spawnable prefab with its kind. One instance shares its holder and audio object with every
 * prefab it makes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;
using Kind = SpawnObject.Objects;

/// <summary>
/// The level scene's prefabs: weapons, pigs, items, effects, monsters, power-ups and boosters.
/// Monsters walk at y -3.6 with a trigger box on the auto-aim layer 10; their art child carries the
/// animator, and ParentAnimationEvent hands clip events to the monster.
/// </summary>
public class Cast
{
    /// <summary>
    /// Every prefab is parented here by Prefab.
    /// </summary>
    readonly Transform prefabs;
    /// <summary>
    /// Handed to every script that has an audioPlayer field.
    /// </summary>
    readonly GameObject audio;
    /// <summary>
    /// Filled by Effect and Effects, read by PowerUps. Entries are keyed by prefab name, so
    /// building the same name twice keeps only the later object.
    /// </summary>
    readonly Dictionary<string, GameObject> effects = new Dictionary<string, GameObject>();

    public Cast(Transform prefabs, GameObject audio)
    {
        this.prefabs = prefabs;
        this.audio = audio;
    }

    GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Go(name, prefabs);
        // Tags let other scripts tell prefabs apart. Anything built without one stays "Untagged".
        go.tag = tag;
        return go;
    }

    public GameObject Weapon(string name, Action<Weapon> setup)
    {
        GameObject weapon = Prefab(name, "Weapon");
        // Gravity scale 0, so a weapon keeps its launch direction instead of falling. The trigger
        // box reports hits without pushing.
        Body(weapon, 0);
        Box(weapon, 0.5f, 0.5f, true);
        GameObject art = Art(weapon);
        // force 12 and rageFactor 10 are set before setup runs, so a setup that sets force, such
        // as ThrowingAxe's 16, replaces the default.
        Add<Weapon>(weapon, w =>
        {
            w.spriteRenderer = art.GetComponent<SpriteRenderer>();
            w.force = 12;
            w.rageFactor = 10;
            setup(w);
        });
        return weapon;
    }

    public GameObject Pig()
    {
        GameObject pig = Prefab("Pig", "Pig");
        // Gravity scale 1 but kinematic.
        Body(pig, 1, true);
        Box(pig, 0.8f, 0.6f, true);
        GameObject art = Art(pig);
        // The shadow sits 0.3 below the pig's centre and has its own renderer apart from the art
        // child.
        GameObject shadow = Go("Shadow", pig.transform, 0, -0.3f);
        Sprite(shadow);
        Add<Pig>(pig, p =>
        {
            p.anim = art.GetComponent<Animator>();
            p.spriteRenderer = art.GetComponent<SpriteRenderer>();
            p.shadow = shadow;
            p.audioPlayer = audio;
            p.movementSpeed = 0.05f;
        });
        return pig;
    }

    public GameObject Coin()
    {
        GameObject coin = Prefab("Coin");
        // A 0.4 by 0.4 sprite with a falling body and no collider.
        Sprite(coin, 0.4f, 0.4f);
        Body(coin, 1);
        Add<Coin>(coin, c => c.audioPlayer = audio);
        return coin;
    }

    /// <summary>A sprite whose default clip sets how long EffectAutoDestroy keeps it.</summary>
    GameObject Effect(string name, float length)
    {
        GameObject effect = Prefab(name);
        Sprite(effect);
        // The clip has no events; only its length differs between effects.
        Add<Animator>(effect).SetDefaultClip(Clip(length));
        Add<EffectAutoDestroy>(effect);
        // Keys match the prefab names that the lists below report.
        effects[name] = effect;
        return effect;
    }

    public List<Effect> Effects()
    {
        // Seven plain effects share a 0.3 second clip.
        foreach (string name in new[] { "Hit", "DirtSplash", "SmokeAir", "GroundSmoke", "BlinkEffect", "IceHit", "MudSplash" })
        {
            Effect(name, 0.3f);
        }
        // Effect returns the new GameObject, so each extra script lands on the same object as its
        // animator.
        Add<AudioAutoPlayer>(Effect("AxeplosionEffect", 0.6f));
        Add<FlameEffect>(Effect("FlameEffect", 1.2f));
        Add<LightningEffect>(Effect("LightningEffect", 0.3f));

        GameObject explosion = Prefab("Explosion");
        // A kinematic body with a radius 1 trigger circle, the same as radiusSmall below.
        Body(explosion, 0, true);
        Circle(explosion, 1, true);
        Animator animator = Add<Animator>(explosion);
        // The trigger name picks the clip. Both play the sound at 0.05 seconds and call Destroy
        // 0.05 before the clip ends: at 0.45 of 0.5 and at 0.65 of 0.7.
        animator.SetTriggerClip("small", Clip(0.5f, "0.05:PlaySound", "0.45:Destroy"));
        animator.SetTriggerClip("large", Clip(0.7f, "0.05:PlaySound", "0.65:Destroy"));
        Add<Explosion>(explosion, e =>
        {
            e.audioPlayer = audio;
            e.knockBackFactor = 3;
            e.radiusSmall = 1;
            e.radiusMedium = 1.75f;
            e.radiusLarge = 2.5f;
            e.screenShakeSmall = 0.05f;
            e.screenShakeMedium = 0.1f;
            e.screenShakeLarge = 0.2f;
        });
        // Built without Effect, so it is added to the dictionary by hand.
        effects["Explosion"] = explosion;

        GameObject piece = Prefab("FlyingArmorPiece");
        Body(piece, 1);
        GameObject pieceArt = Go("Sprite", piece.transform);
        // Sprite returns the renderer on the child, so ArmorPiece points at the art rather than at
        // the root.
        Add<ArmorPiece>(piece, a => a.spriteRenderer = Sprite(pieceArt));
        effects["FlyingArmorPiece"] = piece;

        GameObject crush = Prefab("IceCrushEffect");
        // Only a Crushable script, with no renderer or body.
        Add<Crushable>(crush, c => { c.fragmentAmount = 6; c.fragmentRadius = 0.5f; c.force = 5; });
        effects["IceCrushEffect"] = crush;

        List<Effect> list = new List<Effect>();
        // Produces one Effect entry per dictionary key, so a name built twice appears once.
        foreach (KeyValuePair<string, GameObject> pair in effects)
        {
            list.Add(new Effect { name = pair.Key, effect = pair.Value });
        }
        return list;
    }

    public GameObject Booster<T>(string description, int price, Action<T> setup) where T : Booster
    {
        // The description doubles as the prefab's name.
        GameObject booster = Prefab(description);
        Add<T>(booster, b =>
        {
            b.description = description;
            b.price = price;
            setup(b);
        });
        return booster;
    }

    public GameObject Barrel()
    {
        GameObject barrel = Prefab("ExplosivBarrel", "Barrel");
        Sprite(barrel);
        Body(barrel, 1);
        // Unlike most items here, the box is solid rather than a trigger, so the barrel collides
        // with other bodies.
        Box(barrel, 0.8f, 1, false);
        Add<ExplosivBarrel>(barrel);
        return barrel;
    }

    public GameObject SumoPig()
    {
        GameObject sumo = Prefab("SumoPig", "SumoPig");
        SpriteRenderer renderer = Sprite(sumo);
        Body(sumo, 1);
        Box(sumo, 1.2f, 1.2f, false);
        // The animator is on the root rather than on an art child, so clip events reach the
        // SumoPig script on the same object.
        Animator animator = Add<Animator>(sumo);
        // "transform" fires SetActive at 0.4 of 0.5 seconds; "attack" fires Attack halfway through
        // 0.3 seconds.
        animator.SetTriggerClip("transform", Clip(0.5f, "0.4:SetActive"));
        animator.SetTriggerClip("attack", Clip(0.3f, "0.15:Attack"));
        Add<SumoPig>(sumo, s => { s.anim = animator; s.spriteRenderer = renderer; });
        return sumo;
    }

    GameObject Crate(string name, Action<Crate> setup = null)
    {
        GameObject crate = Prefab(name);
        Sprite(crate);
        Body(crate, 1);
        Circle(crate, 0.4f, false);
        Animator animator = Add<Animator>(crate);
        // setup runs after anim is set; the airship's crate uses it to change the crate type.
        Add<Crate>(crate, c => { c.anim = animator; setup?.Invoke(c); });
        return crate;
    }

    public List<GameObject> PowerUps()
    {
        List<GameObject> list = new List<GameObject>();
        // Eight types, one prefab each, named "PowerUp" plus the enum name, e.g. "PowerUpFIRE".
        foreach (PowerUp.powerUpType type in new[] { PowerUp.powerUpType.PIG, PowerUp.powerUpType.FIRE, PowerUp.powerUpType.ICE,
                     PowerUp.powerUpType.MUD, PowerUp.powerUpType.LIGHTNING, PowerUp.powerUpType.ATTACKSPEED,
                     PowerUp.powerUpType.DOUBLEDAMAGE, PowerUp.powerUpType.AXEPLODE })
        {
            GameObject powerUp = Prefab("PowerUp" + type);
            SpriteRenderer renderer = Sprite(powerUp);
            // The type is spelled out because UnityEngine.UI is not imported here and Text alone
            // names the Build helper.
            UnityEngine.UI.Text text = Text("Notification", powerUp.transform);
            // Only the four element types count as attack modifiers.
            bool modifier = type == PowerUp.powerUpType.FIRE || type == PowerUp.powerUpType.ICE ||
                            type == PowerUp.powerUpType.MUD || type == PowerUp.powerUpType.LIGHTNING;
            Add<PowerUp>(powerUp, p =>
            {
                p.type = type;
                p.spriteRenderer = renderer;
                p.text = text;
                p.notificationText = type + "!";
                p.attackModifier = modifier;
                p.time = 10;
                // ICE gets a bluish tint and every other type the same orange.
                p.color = type == PowerUp.powerUpType.ICE ? new Color(0.6f, 0.8f, 1) : new Color(1, 0.6f, 0.3f);
                // FIRE, LIGHTNING and MUD get their own effects, and every other type, PIG
                // included, falls through to IceHit. The lambda runs inside Add, so a missing key
                // throws at once if Effects has not run yet.
                p.hitEffect = type == PowerUp.powerUpType.FIRE ? effects["FlameEffect"] :
                    type == PowerUp.powerUpType.LIGHTNING ? effects["LightningEffect"] :
                    type == PowerUp.powerUpType.MUD ? effects["MudSplash"] : effects["IceHit"];
            });
            list.Add(powerUp);
        }
        return list;
    }

    /// <summary>A monster with its art, shadow, carry point, mud overlay and armor pieces, the shields in front.</summary>
    GameObject Monster<T>(string name, float hp, float speed, float y, Action<T, GameObject> setup = null) where T : Monster
    {
        GameObject monster = Prefab(name, "Monster");
        // Layer 10 is the auto-aim layer named in the class summary.
        monster.layer = 10;
        // Gravity scale 0, so the height comes from startingYPosition, not from falling onto the
        // floor.
        Body(monster, 0);
        Box(monster, 0.8f, 1.2f, true);
        GameObject art = Art(monster);
        Add<SpriteFlash>(art, f => f.flashColor = new Color(1, 0.3f, 0.3f));
        // Both event scripts sit on the art because the animator that fires clip events is there.
        Add<ParentAnimationEvent>(art);
        Add<MonsterAnimationEvents>(art);
        GameObject shadow = Go("Shadow", monster.transform, 0, -0.6f);
        Sprite(shadow);
        // A durability above 0 makes a shield. It is moved 0.65 forward in x and gets a 0.4 by 1.8
        // trigger box, so Shield gets 2 and HeavyShield 4. Every piece starts inactive.
        GameObject Piece(string pieceName, int durability = 0)
        {
            GameObject piece = Go(pieceName, art.transform, durability > 0 ? 0.65f : 0, 0);
            Sprite(piece);
            if (durability > 0)
            {
                Box(piece, 0.4f, 1.8f, true);
                Add<Shield>(piece, s => s.durability = durability);
            }
            piece.SetActive(false);
            return piece;
        }
        // The shared defaults are set first and setup runs last, so a monster's setup can override
        // any of them. It also gets the root object for adding children.
        Add<T>(monster, m =>
        {
            m.spriteRenderer = art.GetComponent<SpriteRenderer>();
            m.shadow = shadow;
            // 0.9 above the centre; FlyingGoblet's setup moves it below.
            m.carryPoint = Go("CarryPoint", monster.transform, 0, 0.9f).transform;
            m.effectPosition = Go("EffectPosition", monster.transform).transform;
            m.mudOverlay = Piece("MudOverlay");
            m.armorHelmet = Piece("Helmet");
            m.armorArmor = Piece("Armor");
            m.armorShield = Piece("Shield", 2);
            m.armorHeavyShield = Piece("HeavyShield", 4);
            m.audioPlayer = audio;
            m.maxHP = hp;
            m.movementSpeed = speed;
            m.startingYPosition = y;
            m.turnAroundOnLevelEnd = true;
            // Every monster type is worth the same 10 points.
            m.points = 10;
            setup?.Invoke(m, monster);
        });
        return monster;
    }

    GameObject Projectile<T>(string name, Action<T, GameObject> setup) where T : Component
    {
        // Gravity scale 0 with a 0.5 by 0.2 trigger box, tagged so hits can tell enemy shots
        // apart.
        GameObject projectile = Prefab(name, "EnemyProjectile");
        Body(projectile, 0);
        Box(projectile, 0.5f, 0.2f, true);
        GameObject art = Art(projectile);
        // setup gets the art child, which projectile scripts store as their sprite.
        Add<T>(projectile, p => setup(p, art));
        return projectile;
    }

    static Transform Point(GameObject parent, string name, float x, float y) => Go(name, parent.transform, x, y).transform;

    public List<SpawnObject> Monsters()
    {
        // Arguments after the name are hp, speed and starting y. The small goblin is faster at
        // 0.045 and walks lower at -3.8.
        GameObject goblin = Monster<StandardGobo>("Goblin", 1, 0.03f, -3.6f);
        GameObject small = Monster<SmallGobo>("SmallGoblin", 1, 0.045f, -3.8f);
        // Built before the rogue so its setup can hand the knife prefab over.
        GameObject knife = Projectile<ThrowingKnife>("ThrowingKnife", (k, art) => { k.sprite = art; k.movementSpeed = 8; k.stunTime = 1; });
        GameObject rogue = Monster<RogueGobo>("Rogue", 2, 0.03f, -3.6f, (r, go) =>
        {
            // A separate aim child on layer 10 with its own 1 by 1.4 box, stored as aimCollider.
            GameObject aim = Go("Aim", go.transform);
            aim.layer = 10;
            r.aimCollider = Box(aim, 1, 1.4f, true);
            r.shootingPoint = Point(go, "ShootingPoint", 0.9f, 0.3f);
            r.warningIndicator = Point(go, "Warning", 0, 1);
            r.knife = knife;
            r.hideDelay = 1;
            r.lookAroundInterval = 3;
            r.knifeThrowingChance = 0.8f;
            r.stealPigCountdown = 8;
            // spriteRenderer was assigned before setup ran, so this finds the animator Art put on
            // the same child.
            Animator animator = r.spriteRenderer.GetComponent<Animator>();
            // Each event calls CallParentAnimationEvent with a name as argument. The hidden and
            // lookAround bools each pick a clip for true and a clip for false.
            animator.SetBoolClip("hidden", true, Clip(0.3f, "0.25:CallParentAnimationEvent:Hidding"));
            animator.SetBoolClip("hidden", false, Clip(0.3f, "0.25:CallParentAnimationEvent:PopOut"));
            animator.SetBoolClip("lookAround", true, Clip(1f, "0.2:CallParentAnimationEvent:Warning"));
            animator.SetTriggerClip("throwKnife", Clip(0.4f, "0.2:CallParentAnimationEvent:SpawnKnife"));
            animator.SetBoolClip("lookAround", false, Clip(0.4f, "0.1:CallParentAnimationEvent:FlipBack", "0.3:CallParentAnimationEvent:StopLookingAround"));
        });
        // The bolt is shared by the crossbow goblin and the airship.
        GameObject bolt = Projectile<Bolt>("Bolt", (b, art) => { b.sprite = art; b.movementSpeed = 7; b.stunTime = 1; });
        // Starts at y 2 instead of walking height; its setup gives a start range of 1 to 3 and an
        // attack range of 5 to 7.
        GameObject crossbow = Monster<FlyingCrossbowGoblin>("CrossbowGoblin", 1, 0.03f, 2, (c, go) =>
        {
            c.minStartYPosition = 1;
            c.maxStartYPosition = 3;
            c.minAttackRange = 5;
            c.maxAttackRange = 7;
            c.floatingRange = 0.3f;
            c.floatSmoothing = 2;
            c.hitChance = 5;
            c.shootingDelay = 2;
            c.shootingPoint = Point(go, "ShootingPoint", 0.9f, 0);
            c.bolt = bolt;
        });
        GameObject gargoyle = Monster<Gargoyle>("Gargoyle", 2, 0.03f, 3, (g, go) =>
        {
            g.minStartYPosition = 2;
            g.maxStartYPosition = 3.5f;
            g.floatingRange = 0.3f;
            g.floatSmoothing = 2;
        });
        // Both goblets get a separate 1.2 by 1.6 aim child instead of relying on their own box.
        GameObject goblet = Monster<Goblet>("Goblet", 2, 0.02f, -3.6f, (g, go) => g.autoAimCollider = AimChild(go));
        GameObject gobletAlternative = Monster<GobletAlternative>("GobletAlternative", 2, 0.02f, -3.6f, (g, go) => g.autoAimCollider = AimChild(go));
        GameObject monsterCrate = Prefab("MonsterCrate");
        Sprite(monsterCrate);
        Body(monsterCrate, 1);
        Circle(monsterCrate, 0.4f, true);
        Animator crateAnimator = Add<Animator>(monsterCrate);
        // The crate lists gobletAlternative and the small goblin, so both must be built first.
        Add<MonsterCrate>(monsterCrate, m => { m.anim = crateAnimator; m.monsterToSpawn = new List<GameObject> { gobletAlternative, small }; });
        GameObject flyingGoblet = Monster<GobletFlying>("FlyingGoblet", 1, 0.03f, 3, (g, go) =>
        {
            g.minStartYPosition = 2.5f;
            g.maxStartYPosition = 3.5f;
            g.floatingRange = 0.3f;
            g.floatSmoothing = 2;
            g.crate = monsterCrate;
            // The crate hangs 0.8 below a flying goblet instead of 0.9 above it.
            g.carryPoint.localPosition = new Vector3(0, -0.8f, 0);
        });
        // Not built through Monster: no art child, shadow or armor. It is still on layer 10 and
        // carries the power-up crate.
        GameObject flyingPig = Prefab("FlyingPig");
        flyingPig.layer = 10;
        Sprite(flyingPig);
        Body(flyingPig, 0, true);
        Box(flyingPig, 1, 0.8f, true);
        GameObject powerUpCrate = Crate("Crate");
        Add<FlyingPig>(flyingPig, p =>
        {
            p.crate = powerUpCrate;
            p.carryPoint = Point(flyingPig, "CarryPoint", 0, -0.8f);
            p.minStartYPosition = 2;
            p.maxStartYPosition = 3.5f;
            p.floatingRange = 0.3f;
            p.floatSmoothing = 2;
            p.movementSpeed = 0.025f;
        });
        // The cannonball is a prefab named "Canonball" with gravity scale 1 and a 0.3 trigger
        // circle.
        GameObject cannonball = Prefab("Canonball", "EnemyProjectile");
        Sprite(cannonball);
        Body(cannonball, 1);
        Circle(cannonball, 0.3f, true);
        Add<Canonball>(cannonball);
        GameObject airship = Monster<AirShip>("AirShip", 20, 0.02f, 4, (a, go) =>
        {
            // Widens the 0.8 by 1.2 box that Monster added to 4 by 2 to match the airship's size.
            go.GetComponent<BoxCollider2D>().size = new Vector2(4, 2);
            a.floatingRange = 0.3f;
            a.floatSmoothing = 1;
            a.shootingPointCrossbow = Point(go, "CrossbowPoint", 2.3f, 0);
            // Each gunner is an extra art child with its own renderer and animator.
            a.crossbowGobo = Art(go, "CrossbowGoblin", 1.5f, 0.8f);
            a.bolt = bolt;
            a.shootingDelay = 2.5f;
            a.hitChance = 5;
            a.shootingPointCanon = Point(go, "CanonPoint", 0, -1.5f);
            a.canonGobo = Art(go, "CanonGoblin", 0, -0.8f);
            a.bomb = cannonball;
            a.bombShootingDelay = 0.6f;
            // global:: is needed because the Crate method inside this class hides the Crate type.
            a.monsterCrate = Crate("AirshipCrate", c => c.type = global::Crate.CrateType.MONSTER);
            a.monsterCrateDelay = 4;
        });
        // POWERUP maps to the flying pig. Projectiles and crates are not listed; they are reached
        // only through the monsters' fields.
        return new List<SpawnObject>
        {
            new SpawnObject { type = Kind.GOBLIN, obj = goblin },
            new SpawnObject { type = Kind.SMALL_GOBLIN, obj = small },
            new SpawnObject { type = Kind.ROGUE, obj = rogue },
            new SpawnObject { type = Kind.CROSSBOW_GOBLIN, obj = crossbow },
            new SpawnObject { type = Kind.GARGOYLE, obj = gargoyle },
            new SpawnObject { type = Kind.FLYING_GOBLET, obj = flyingGoblet },
            new SpawnObject { type = Kind.POWERUP, obj = flyingPig },
            new SpawnObject { type = Kind.GOBLET, obj = goblet },
            new SpawnObject { type = Kind.AIRSHIP, obj = airship }
        };
    }

    /// <summary>
    /// Returns a child on layer 10 with a 1.2 by 1.6 trigger box, placed at the monster's centre.
    /// </summary>
    static GameObject AimChild(GameObject monster)
    {
        GameObject aim = Go("AutoAim", monster.transform);
        aim.layer = 10;
        Box(aim, 1.2f, 1.6f, true);
        return aim;
    }
}
