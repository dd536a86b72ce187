// Unity's part: the running scene, built in code: the level's controller and what it holds, the hero's prefab,
// the card boosters, the camera, the world's parts (ground, gap fill, a pickup, an enemy), the in-level UI, the
// in-level tutorial and the sound.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class RunningScene
{
    public static void Build()
    {
        GameObject templates = Blank.Root("Prefabs", false);
        Blank.Templates = templates.transform;

        GameObject canvas = Blank.Root("Canvas", true);
        canvas.AddComponent<CanvasScaler>();
        Blank.Add<UI_InGame>("UI_InGame", canvas.transform);
        ResurrectDialog resurrect = Blank.Add<ResurrectDialog>("ResurrectDialog", canvas.transform);
        resurrect.gameObject.SetActive(false);
        MissionCompletedListener mission = Blank.Add<MissionCompletedListener>("MissionCompletedListener", canvas.transform);
        mission.missionCompletedMenu.gameObject.SetActive(false);

        GameObject level = Blank.Root("Level", false);
        IngameController ingame = level.AddComponent<IngameController>();
        ingame.playerPrototype = Hero();
        ingame.boosterPrototypes = Boosters();
        ingame.consumableBoosterPrototypes = Consumables();
        ingame.resurrectDialog = resurrect;
        ComboUIManage combo = Blank.Object("Combo", canvas.transform).AddComponent<ComboUIManage>();
        combo.numberSprites = Blank.Digits();
        combo.numberObj = Blank.Digit();
        combo.numberObj.AddComponent<RectTransform>();
        Blank.Fill(combo);
        ingame.comboUI = combo;
        Blank.Add<ScoreBar>("ScoreBar", canvas.transform);
        GameObject rig = Blank.Object("CameraRig", level.transform);
        ingame.mainCameraController = rig.AddComponent<CameraController>();
        GameObject camera = Blank.Object("Main Camera", rig.transform, typeof(Camera));
        camera.tag = "MainCamera";
        ingame.mainCameraController.shakeController = camera.AddComponent<CameraShakeController>();
        Blank.Fill(ingame.mainCameraController);
        Blank.Fill(ingame);

        GameInitializer initializer = Blank.Add<GameInitializer>("GameInitializer", level.transform);
        World(initializer.WorldGenerator);
        level.AddComponent<BattleEntitySpawner>();
        ComboController comboController = Blank.Object("ComboController", level.transform).AddComponent<ComboController>();
        comboController.skillItems = new List<ComboController.ComboSkillItem>
        {
            new ComboController.ComboSkillItem { activeCount = 5, skill = Blank.Prefab<BaseComboSkill>("ComboSkill") }
        };
        Blank.Add<FeverController>("FeverController", level.transform);
        Tutorial(level.transform, canvas.transform);

        GameObject back = Blank.Root("BackButtonManager", false);
        back.AddComponent<BackButtonManager>();
        GameObject sound = Blank.Root("GameSoundManager", false);
        Blank.Fill(sound.AddComponent<GameSoundManager>());

        Blank.Templates = null;
        back.SetActive(true);
        sound.SetActive(true);
        canvas.SetActive(true);
        level.SetActive(true);
    }

    /// <summary>The hero: the boostable character with its mover and controller, a trigger box and a kinematic body.</summary>
    static BoostablePlayerCharacter Hero()
    {
        GameObject hero = Blank.Object("Hero", Blank.Templates);
        hero.layer = LayerMask.NameToLayer("PlayerLayer");
        BoostablePlayerCharacter player = hero.AddComponent<BoostablePlayerCharacter>();
        Rigidbody body = hero.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        BoxCollider box = hero.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0f, 1f, 0f);
        box.size = new Vector3(1f, 2f, 1f);
        Blank.Fill(player);
        return player;
    }

    /// <summary>The in-level tutorial: its manager with the speech bubble on the canvas, the sequence, and the
    /// triggers at the start of the level that move it to the double jump and to its end.</summary>
    static void Tutorial(Transform level, Transform canvas)
    {
        IngameTutorialManager manager = Blank.Object("IngameTutorialManager", level).AddComponent<IngameTutorialManager>();
        manager.Notification = Blank.Add<TutorialNotification>("TutorialNotification", canvas);
        manager.Notification.gameObject.SetActive(false);
        Blank.Fill(manager);
        Blank.Object("IngameTutorialSequence", level, typeof(IngameTutorialSequence));
        Step(level, IngameTutorialSequence.step.DoubleJump, -15f);
        Step(level, IngameTutorialSequence.step.Finish, -30f);
    }

    static void Step(Transform level, IngameTutorialSequence.step step, float x)
    {
        GameObject trigger = Blank.Object("TutorialStep" + step, level, typeof(BoxCollider));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.GetComponent<BoxCollider>().size = new Vector3(1f, 20f, 1f);
        trigger.transform.position = new Vector3(x, 0f, 0f);
        trigger.AddComponent<TutorialStep>().Step = step;
    }

    /// <summary>The hero's glider, and card boosters by card id: Fat Chicken 101, Hornet Nest 102 (throws hornets on a
    /// timer), Buffalo 103 (a mount the hero rides on touch), Ladybird 104 (a flyer whose action shields the hero),
    /// Tornado 105 (storms on a timer).</summary>
    static Booster[] Boosters()
    {
        GliderBoost glider = Blank.Prefab<GliderBoost>("Glider");
        glider.attributes = new[] { 1.5f, 4f, 0f, 0f };

        FollowingCharacterSpawner chicken = Card<FollowingCharacterSpawner>("101", Blank.Prefab<FatChickenCompanion>("FatChickenPrototype"), 8f, 0f, 0f, 1f);

        GameObject bird = Blank.Object("LadybirdPrototype", Blank.Templates);
        FlyingCompanion ladybird = bird.AddComponent<FlyingCompanion>();
        ladybird.companionAction = bird.AddComponent<ladybird>();
        Blank.Fill(ladybird.companionAction);
        Blank.Fill(ladybird);

        Tornado tornado = Blank.Object("TornadoPrototype", Blank.Templates, typeof(FollowingBattleEntityMover)).AddComponent<Tornado>();
        Blank.Fill(tornado);
        TornadoSpawner storms = Card<TornadoSpawner>("105", tornado, 3f, 0f, 0f, 1f);
        Blank.Object("Trigger", storms.transform, typeof(TimeSkillTrigger)).GetComponent<TimeSkillTrigger>().interval = 8f;

        RunningMount buffalo = Blank.Object("BuffaloPrototype", Blank.Templates).AddComponent<RunningMount>();
        BoxCollider saddle = Blank.Object("Saddle", buffalo.transform).AddComponent<BoxCollider>();
        saddle.isTrigger = true;
        saddle.center = new Vector3(0f, 1f, 0f);
        saddle.size = new Vector3(2f, 3f, 1f);
        buffalo.mountFunctionality = saddle.gameObject.AddComponent<BasicMountFunctionality>();
        Blank.Fill(buffalo.mountFunctionality);
        Blank.Fill(buffalo);

        GameObject sting = Box("HornetPrototype", "Default", true);
        sting.AddComponent<Rigidbody>().isKinematic = true;
        DirectHitWeapon hornet = sting.AddComponent<DirectHitWeapon>();
        hornet.sidedWith = BattleEntity.Side.Player;
        Blank.Fill(hornet);
        CanBeTriggeredThrowWeaponBooster nest = Blank.Object("Card102", Blank.Templates).AddComponent<CanBeTriggeredThrowWeaponBooster>();
        nest.BoosterId = "102";
        nest.weaponPrototype = hornet;
        nest.attributes = new[] { 3f, 0f, 0f, 0f };
        Blank.Object("Trigger", nest.transform, typeof(TimeSkillTrigger)).GetComponent<TimeSkillTrigger>().interval = 5f;
        Blank.Fill(nest);

        return new Booster[]
        {
            glider, chicken, nest, Card<FollowingCharacterSpawner>("103", buffalo, 10f, 0f, 0f, 1f),
            Card<FollowingCharacterSpawner>("104", ladybird, 6f, 0f, 0f, 1f), storms
        };
    }

    /// <summary>The boosters consumables attach by id: the dashes ride a carrier (the death dash when the hero loses
    /// health, dying too), the junior shield takes three hits, the boss breaker adds half the damage to the boss for 10 s
    /// after a damage pickup.</summary>
    static Booster[] Consumables()
    {
        Carrier carrier = Blank.Prefab<Carrier>("DashCarrier");
        CanBeTriggeredCarrierBooster dash = Consumable<CanBeTriggeredCarrierBooster>("start_dash", 100f, 0f, 0f, 0f);
        dash.carrier = carrier;
        CanBeTriggeredCarrierBooster deathDash = Consumable<CanBeTriggeredCarrierBooster>("death_dash", 50f, 0f, 0f, 0f);
        deathDash.carrier = carrier;
        Blank.Object("Trigger", deathDash.transform, typeof(GetHitTrigger));
        CanBeTriggeredDestroyedableShield shield = Consumable<CanBeTriggeredDestroyedableShield>("junior_shield", 0f, 3f, 0f, 0f);
        CanBeTriggeredAddDamageBooster breaker = Consumable<CanBeTriggeredAddDamageBooster>("attack_boss", 0f, 0.5f, 10f, 0f);
        Blank.Object("Trigger", breaker.transform, typeof(ResourceCollectedSkillTrigger)).GetComponent<ResourceCollectedSkillTrigger>().resources =
            new[] { IngameCollectables.AddDamageCollectable };
        Booster[] boosters = { dash, deathDash, shield, breaker };
        foreach (Booster booster in boosters)
        {
            Blank.Fill(booster);
        }
        return boosters;
    }

    static T Consumable<T>(string id, params float[] attributes) where T : Booster
    {
        T booster = Blank.Object(id, Blank.Templates).AddComponent<T>();
        booster.BoosterId = id;
        booster.attributes = attributes;
        return booster;
    }

    /// <summary>A card's booster template that spawns the companion, with the card's four attributes.</summary>
    static T Card<T>(string id, OwnSideBattleEntity companion, params float[] attributes) where T : FollowingCharacterSpawner
    {
        T booster = Blank.Object("Card" + id, Blank.Templates).AddComponent<T>();
        booster.BoosterId = id;
        booster.companion = companion;
        companion.sidedWith = BattleEntity.Side.Player;
        booster.attributes = attributes;
        Blank.Fill(booster);
        return booster;
    }

    /// <summary>The world's parts, and its sections: a stretch of ground with pickups, a gap, then one with an enemy.</summary>
    static void World(WorldGenerator world)
    {
        world.groundPrototype = Box("Ground", "GroundLayer", false).transform;
        world.gapFillPrototype = Box("GapFill", "GroundLayer", false).AddComponent<GapFill>();
        GameObject pickup = Box("Pickup", "Default", true);
        world.pickupPrototype = pickup.AddComponent<CollectableResource>();
        Blank.Fill(world.pickupPrototype);
        GameObject enemy = Box("Enemy", "EnemyLayer", true);
        BoxCollider body = enemy.GetComponent<BoxCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(1f, 2f, 1f);
        ActiveBattleEntity entity = enemy.AddComponent<ActiveBattleEntity>();
        entity.entityType = JumpBattleEntity.EntityType.StompableMelee;
        entity.scoreFromDestroying = 10;
        entity.eventsToDispatchOnDeath = new[] { GameEvent.StompableKilled };
        Blank.Fill(entity);
        world.enemyPrototype = entity;
        world.feverEndPrototype = Box("FeverEnd", "Default", true).AddComponent<FeverEndPart>();
        world.sections = new[]
        {
            new WorldGenerator.Section { groundLength = 30f, gapLength = 5f, pickups = 3, enemy = false },
            new WorldGenerator.Section { groundLength = 30f, gapLength = 5f, pickups = 2, enemy = true },
        };
    }

    /// <summary>A unit box with its collider on the given layer.</summary>
    static GameObject Box(string name, string layer, bool trigger)
    {
        GameObject go = Blank.Object(name, Blank.Templates, typeof(BoxCollider));
        go.layer = LayerMask.NameToLayer(layer);
        go.GetComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }
}
