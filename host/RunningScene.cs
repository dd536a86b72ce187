// Unity's part: the running scene, built in code: the level's controller and what it holds, the hero's prefab,
// the camera, the world's parts (ground, gap fill, a pickup, an enemy), the in-level UI and the sound.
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

        GameObject level = Blank.Root("Level", false);
        IngameController ingame = level.AddComponent<IngameController>();
        ingame.playerPrototype = Hero();
        ingame.resurrectDialog = resurrect;
        ComboUIManage combo = Blank.Object("Combo", canvas.transform).AddComponent<ComboUIManage>();
        combo.numberSprites = Blank.Digits();
        combo.numberObj = Blank.Digit();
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
        Blank.Add<ComboController>("ComboController", level.transform);
        Blank.Add<FeverController>("FeverController", level.transform);
        Blank.Add<IngameTutorialManager>("IngameTutorialManager", level.transform);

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

    /// <summary>The world's parts, and its sections: a stretch of ground with pickups, a gap, then one with an enemy.</summary>
    static void World(WorldGenerator world)
    {
        world.groundPrototype = Box("Ground", "GroundLayer", false).transform;
        world.gapFillPrototype = Box("GapFill", "GroundLayer", false).AddComponent<GapFill>();
        GameObject pickup = Box("Pickup", "Default", true);
        world.pickupPrototype = pickup.AddComponent<CollectableResource>();
        Blank.Fill(world.pickupPrototype);
        GameObject enemy = Box("Enemy", "EnemyLayer", true);
        ActiveBattleEntity entity = enemy.AddComponent<ActiveBattleEntity>();
        entity.entityType = ActiveBattleEntity.EntityType.StompableMelee;
        Blank.Fill(entity);
        world.enemyPrototype = entity;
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
