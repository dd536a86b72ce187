// Unity's part: the running scene's world prefabs, for the world generator that lays the level table's sections, and
// the bosses that the boss table names.
using UnityEngine;

static partial class RunningScene
{
    /// <summary>The world's parts: ground, gap fill, the fever end, the pickups (diamond; the weapon that hits the boss and
    /// the pickup that lets a boss breaker add to its damage), the enemies the sections name (walker, spikes, crate, house,
    /// trampoline, monkey, cannon, greedy lion, turtle) and the bosses (boss_1 brings the hail).</summary>
    static void World(GameInitializer initializer)
    {
        WorldGenerator world = initializer.WorldGenerator;
        world.groundPrototype = Box("Ground", "GroundLayer", false).transform;
        world.gapFillPrototype = Box("GapFill", "GroundLayer", false).AddComponent<GapFill>();
        CollectableResource diamond = Box("Diamond", "Default", true).AddComponent<CollectableResource>();
        Blank.Fill(diamond);
        CollectableWeapon weapon = Box("Weapon", "Default", true).AddComponent<CollectableWeapon>();
        weapon.ingameCollectables = IngameCollectables.BossHitWeapon;
        weapon.damagePer = 0.1f;
        Blank.Fill(weapon);
        CollectableResource addDamage = Box("AddDamage", "Default", true).AddComponent<CollectableResource>();
        addDamage.ingameCollectables = IngameCollectables.AddDamageCollectable;
        Blank.Fill(addDamage);
        world.pickupPrototypes = new Respawnable[] { diamond, weapon, addDamage };
        world.feverEndPrototype = Box("FeverEnd", "Default", true).AddComponent<FeverEndPart>();

        MovingActiveBattleEntity walker = Enemy<MovingActiveBattleEntity>("Walker", ActiveBattleEntity.EntityType.StompableMelee, 1, 10, GameEvent.StompableKilled);
        walker.gameObject.AddComponent<BattleEntityMover>();
        NonStompableStaticBattleEntity spikes = Enemy<NonStompableStaticBattleEntity>("Spikes", ActiveBattleEntity.EntityType.UnStompableMelee, 3, 0);
        DestroyableBattleEntity crate = Enemy<DestroyableBattleEntity>("Crate", ActiveBattleEntity.EntityType.Harmless, 1, 5);
        crate.damage = 0;
        crate.scoreType = IngameCollectables.Destruction;
        ExplodingBattleEntity house = Enemy<ExplodingBattleEntity>("House", ActiveBattleEntity.EntityType.Building, 1, 20, GameEvent.BuildingKilled);
        house.damage = 0;
        house.scoreType = IngameCollectables.Destruction;
        house.parts = new[] { Debris("Roof"), Debris("Wall") };
        house.force = 10f;
        BossGreedyLion lion = Enemy<BossGreedyLion>("GreedyLion", ActiveBattleEntity.EntityType.StompableMelee, 1, 30, GameEvent.StompableKilled);
        BossTurtleBattleEntity turtle = Enemy<BossTurtleBattleEntity>("Turtle", ActiveBattleEntity.EntityType.UnStompableMelee, 2, 10);

        JumpBattleEntity trampoline = Box("Trampoline", "Default", true).AddComponent<JumpBattleEntity>();
        trampoline.bouncePlayer = true;
        trampoline.pushForce = new Vector3(0f, 25f, 0f);
        Blank.Fill(trampoline);

        GameObject bombBox = Box("Bomb", "EnemyWeapon", true);
        bombBox.AddComponent<Rigidbody>();
        BossExplodeWeapon bomb = bombBox.AddComponent<BossExplodeWeapon>();
        bomb.entityType = ActiveBattleEntity.EntityType.Weapon;
        bomb.explodeRadius = 2f;
        Blank.Fill(bomb);
        MonkeyAttackAction monkey = Blank.Object("Monkey", Blank.Templates).AddComponent<MonkeyAttackAction>();
        // Placed high above its spot, it comes down as the hero nears and throws its bombs back at him.
        monkey.transform.localPosition = new Vector3(0f, 20f, 0f);
        monkey.dropSpeed = 0.3f;
        monkey.weapon = bomb;
        monkey.throwForceMin = new Vector3(2f, 6f, 0f);
        monkey.throwForceMax = new Vector3(5f, 9f, 0f);
        Blank.Fill(monkey);
        Animations(monkey.AnimationTarget, "attackAnimation", 1.5f, "throw", 0.5f, 1f);

        Cannon cannon = Box("Cannon", "Default", true).AddComponent<Cannon>();
        cannon.idleAnimationName = "idle";
        cannon.shootAnimationName = "shoot";
        cannon.characterShowOffset = new Vector3(-1f, 2f, 0f);
        cannon.speedMultiplier = 1f;
        cannon.damage = 20;
        Blank.Fill(cannon);
        Animations(cannon.shootAnimationTarget, "shoot", 0.6f, "hurt", 0.3f);
        world.cannonBuilder = Blank.Object("CannonBuilder", world.transform).AddComponent<AttackAction>();
        world.enemyPrototypes = new Component[] { walker, spikes, crate, house, trampoline, monkey, cannon, lion, turtle };

        GameObject hailBox = Box("Hail", "EnemyWeapon", true);
        Hail hail = hailBox.AddComponent<Hail>();
        hail.entityType = ActiveBattleEntity.EntityType.Weapon;
        hail.freezeDuration = 1f;
        hail.lifeTime = 3f;
        Blank.Fill(hail);
        HailBoss hailBoss = Boss<HailBoss>("boss_1");
        hailBoss.hailPrototype = hail;
        initializer.bossPrototypes = new[] { hailBoss, Boss<BossEntity>("boss_2") };
    }

    /// <summary>An enemy: a trigger box on the enemy layer carrying T, with its health, score and the events of its death.</summary>
    static T Enemy<T>(string name, ActiveBattleEntity.EntityType type, int health, int score, params GameEvent[] events) where T : ActiveBattleEntity
    {
        GameObject enemy = Box(name, "EnemyLayer", true);
        BoxCollider body = enemy.GetComponent<BoxCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(1f, 2f, 1f);
        T entity = enemy.AddComponent<T>();
        entity.entityType = type;
        entity.MaxHealth = health;
        entity.scoreFromDestroying = score;
        entity.eventsToDispatchOnDeath = events;
        Blank.Fill(entity);
        return entity;
    }

    /// <summary>A piece of a house's debris: it flies off and falls until it is out of sight.</summary>
    static ExplosionPart Debris(string name)
    {
        ExplosionPart part = Blank.Object(name, Blank.Templates).AddComponent<ExplosionPart>();
        part.pullDownForce = 20f;
        Blank.Fill(part);
        return part;
    }

    static T Boss<T>(string name) where T : BossEntity
    {
        GameObject boss = Box(name, "Boss", true);
        boss.GetComponent<BoxCollider>().size = new Vector3(3f, 4f, 1f);
        T entity = boss.AddComponent<T>();
        Blank.Fill(entity);
        return entity;
    }

    /// <summary>The placeholder skeleton's animation of that length, firing the named event at the given times.</summary>
    static void Animations(SkeletonAnimation skeleton, string animation, float duration, string eventName, params float[] times)
    {
        skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        skeleton.skeletonDataAsset.animations = new[]
        {
            new SkeletonDataAsset.AnimationPlaceholder
            {
                name = animation, duration = duration,
                events = System.Array.ConvertAll(times, t => new SkeletonDataAsset.EventPlaceholder { name = eventName, stringValue = eventName, time = t })
            }
        };
    }
}
