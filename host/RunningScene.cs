// Unity's part: the running scene, built in code: the level's controller and what it holds, the hero's prefab,
// the card boosters, the camera, the world's parts (ground, gap fill, pickups, enemies, bosses), the in-level UI, the
// in-level tutorial and the sound.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static partial class RunningScene
{
    public static void Build()
    {
        GameObject templates = Blank.Root("Prefabs", false);
        Blank.Templates = templates.transform;

        GameObject canvas = Blank.Root("Canvas", true);
        canvas.AddComponent<CanvasScaler>();
        Blank.Add<UI_InGame>("UI_InGame", canvas.transform);
        // The pause panel (shown by the pause button) with the in-level gem shop's button.
        GemShopPanel shop = Blank.Object("GemShop", canvas.transform).AddComponent<GemShopPanel>();
        shop.ItemEntity = Blank.Prefab<GemShopEntity>("ItemEntity");
        Blank.Fill(shop);
        shop.ItemList.gameObject.AddComponent<GridLayoutGroup>();
        shop.gameObject.SetActive(false);
        GameObject pause = canvas.GetComponentInChildren<UI_InGame>(true).pausePanel;
        pause.SetActive(false);
        Blank.Object("gemShopButton", pause.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(shop.SetInfo_InGame);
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
        // The saver waits on screen above the hero's place, moving with the camera.
        ingame.playerSaver = Blank.Add<SavePlayerWhenPlayerTakeDamage>("PlayerSaver", rig.transform);
        ingame.playerSaver.transform.localPosition = -ingame.mainCameraController.offsetFromTarget + new Vector3(0f, 8f, 0f);
        Blank.Fill(ingame);

        GameInitializer initializer = Blank.Add<GameInitializer>("GameInitializer", level.transform);
        World(initializer);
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

    /// <summary>The in-level tutorial: its manager with the speech bubble on the canvas, the sequence, and in the
    /// practice run the triggers at the start of the level that move it to the double jump and to its end, and the
    /// one where the practice run ends.</summary>
    static void Tutorial(Transform level, Transform canvas)
    {
        IngameTutorialManager manager = Blank.Object("IngameTutorialManager", level).AddComponent<IngameTutorialManager>();
        manager.Notification = Blank.Add<TutorialNotification>("TutorialNotification", canvas);
        manager.Notification.gameObject.SetActive(false);
        Blank.Fill(manager);
        Blank.Object("IngameTutorialSequence", level, typeof(IngameTutorialSequence));
        if (GameController.CurrentGameMode != GameController.GameMode.Exercise)
        {
            return;
        }
        Trigger(level, "TutorialStepDoubleJump", -15f).AddComponent<TutorialStep>().Step = IngameTutorialSequence.step.DoubleJump;
        Trigger(level, "TutorialStepFinish", -30f).AddComponent<TutorialStep>().Step = IngameTutorialSequence.step.Finish;
        Trigger(level, "TutorialDone", -100f).AddComponent<TutorialDone>();
    }

    /// <summary>A tall trigger box across the track at x, which the hero runs through.</summary>
    static GameObject Trigger(Transform level, string name, float x)
    {
        GameObject trigger = Blank.Object(name, level, typeof(BoxCollider));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.GetComponent<BoxCollider>().size = new Vector3(1f, 20f, 1f);
        trigger.transform.position = new Vector3(x, 0f, 0f);
        return trigger;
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
