// Unity's part: the running scene's booster prefabs, for the hero's glider, the equipped cards and the consumables.
using UnityEngine;

static partial class RunningScene
{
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
}
