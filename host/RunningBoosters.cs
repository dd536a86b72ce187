// Unity's part: the running scene's booster prefabs, for the hero's glider, the cards (each as its row in the card table
// names it) and the consumables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

static partial class RunningScene
{
    /// <summary>The card table's rows as the prefabs read them. Prefab names the booster's class, then its parts
    /// ("field: Class Class", made as a template with "field: prefab Class") and values ("field = value"); a field is
    /// reached through the parts by a path ("companion.companionAction", "enemies.0.weight",
    /// "companion.FlyerSpawnerSequental.spawnTimeMin"). Animations are the placeholder animations of the prefab's
    /// skeletons.</summary>
    class CardPrefabs : ScriptableObject
    {
        public CardPrefab[] cards;
    }

    class CardPrefab
    {
        public string ID;
        public CardDefinition.CardSide Side;
        public string[] Prefab;
        public SkeletonDataAsset.AnimationPlaceholder[] Animations;
    }

    /// <summary>The hero's glider, and each card's booster under its card id.</summary>
    static Booster[] Boosters()
    {
        GliderBoost glider = Blank.Prefab<GliderBoost>("Glider");
        glider.attributes = new[] { 1.5f, 4f, 0f, 0f };
        List<Booster> boosters = new List<Booster> { glider };
        foreach (CardPrefab row in Resources.Load<CardPrefabs>("cards").cards)
        {
            if (row.Prefab != null)
            {
                boosters.Add(CardBooster(row));
            }
        }
        return boosters.ToArray();
    }

    static Booster CardBooster(CardPrefab row)
    {
        Booster booster = (Booster)Blank.Object("Card" + row.ID, Blank.Templates).AddComponent(GameType(row.Prefab[0]));
        booster.BoosterId = row.ID;
        List<GameObject> parts = new List<GameObject> { booster.gameObject };
        for (int i = 1; i < row.Prefab.Length; i++)
        {
            int at = row.Prefab[i].IndexOfAny(new[] { ':', '=' });
            string[] path = row.Prefab[i].Substring(0, at).Trim().Split('.');
            string text = row.Prefab[i].Substring(at + 1).Trim();
            object owner = booster;
            for (int p = 0; p < path.Length - 1; p++)
            {
                owner = Step(owner, path[p]);
            }
            if (row.Prefab[i][at] == '=')
            {
                Set(owner, path[path.Length - 1], text);
            }
            else
            {
                parts.Add(Part(booster, owner, path[path.Length - 1], text.Split(' ')).gameObject);
            }
        }
        // The parts last made lie deepest; each is filled before the one that holds it.
        for (int i = parts.Count - 1; i >= 0; i--)
        {
            foreach (MonoBehaviour part in parts[i].GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (part.gameObject == parts[i] && part.GetType().Assembly == typeof(GameController).Assembly)
                {
                    Blank.Fill(part);
                }
            }
            Shape(parts[i], row);
        }
        return booster;
    }

    /// <summary>The object in a field, at an index of a list (grown as needed) or an array, or the component of a class
    /// beside the part.</summary>
    static object Step(object owner, string name)
    {
        int index;
        if (!int.TryParse(name, out index))
        {
            Type type = GameType(name);
            return type != null ? ((Component)owner).GetComponent(type) : Blank.Field(owner, name).GetValue(owner);
        }
        IList list = (IList)owner;
        while (list.Count <= index)
        {
            list.Add(Activator.CreateInstance(list.GetType().GetGenericArguments()[0], true));
        }
        return list[index];
    }

    static void Set(object owner, string name, string text)
    {
        FieldInfo field = Blank.Field(owner, name);
        Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
        string[] words = text.Split(' ');
        Array values = Array.CreateInstance(type, words.Length);
        for (int i = 0; i < words.Length; i++)
        {
            values.SetValue(type.IsEnum ? Enum.Parse(type, words[i]) : type == typeof(string) ? text : Convert.ChangeType(words[i], type, CultureInfo.InvariantCulture), i);
        }
        field.SetValue(owner, field.FieldType.IsArray ? values : values.GetValue(0));
    }

    /// <summary>A part of the prefab: an object with the given components, a child of its owner or a template, put in
    /// the owner's field (as the only element of an array field).</summary>
    static Component Part(Booster booster, object owner, string name, string[] classes)
    {
        FieldInfo field = Blank.Field(owner, name);
        bool template = classes[0] == "prefab";
        Component holder = owner as Component;
        GameObject go = Blank.Object(name, template ? Blank.Templates : (holder != null ? holder : booster).transform);
        for (int i = template ? 1 : 0; i < classes.Length; i++)
        {
            go.AddComponent(GameType(classes[i]));
        }
        Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
        Component part = go.GetComponent(type);
        if (field.FieldType.IsArray)
        {
            Array array = Array.CreateInstance(type, 1);
            array.SetValue(part, 0);
            field.SetValue(owner, array);
        }
        else
        {
            field.SetValue(owner, part);
        }
        return part;
    }

    static Type GameType(string name)
    {
        return typeof(GameController).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name);
    }

    /// <summary>What the prefab gives its parts: the row's placeholder animations, the card's side (the boss's for a boss
    /// card), boxes for the weapons, pickups, enemies and the mount's saddle, and trigger boxes for the shield's collider
    /// and the boosters that touch pickups.</summary>
    static void Shape(GameObject go, CardPrefab row)
    {
        foreach (SkeletonAnimation skeleton in go.GetComponentsInChildren<SkeletonAnimation>(true))
        {
            skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            skeleton.skeletonDataAsset.animations = row.Animations;
        }
        BattleEntity entity = go.GetComponent<BattleEntity>();
        if (entity != null)
        {
            entity.sidedWith = row.Side == CardDefinition.CardSide.Boss ? BattleEntity.Side.Enemy : BattleEntity.Side.Player;
        }
        if (go.GetComponent<FlyingWeapon>() != null || go.GetComponent<Collectable>() != null)
        {
            Body(go, Vector3.zero, Vector3.one);
        }
        else if (go.GetComponent<ActiveBattleEntity>() != null)
        {
            go.layer = LayerMask.NameToLayer("EnemyLayer");
            Body(go, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f));
        }
        else if (go.GetComponent<BasicMountFunctionality>() != null)
        {
            Body(go, new Vector3(0f, 1f, 0f), new Vector3(2f, 3f, 1f));
        }
        if (go.GetComponent<DelegateTriggerEvents>() != null || go.GetComponent<CanBeTriggeredBossTornadeoBooster>() != null || go.GetComponent<CanBeTriggeredChangeCollectabelWeapon>() != null)
        {
            Body(go, Vector3.zero, new Vector3(4f, 4f, 1f));
        }
    }

    /// <summary>A trigger box with a kinematic body (the stand-in's bodies fall through the ground).</summary>
    static void Body(GameObject go, Vector3 center, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = center;
        box.size = size;
        if (go.GetComponent<Rigidbody>() == null)
        {
            go.AddComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>The boosters consumables attach by id: the dashes ride a carrier (the start dash when the run starts, the
    /// death dash when the hero starts dying), the junior shield takes three hits from the run's start, the boss breaker
    /// adds half the damage to the boss for 10 s after a damage pickup.</summary>
    static Booster[] Consumables()
    {
        Carrier carrier = Blank.Prefab<Carrier>("DashCarrier");
        CanBeTriggeredCarrierBooster dash = Consumable<CanBeTriggeredCarrierBooster>("start_dash", 100f, 0f, 0f, 0f);
        dash.carrier = carrier;
        Blank.Object("Trigger", dash.transform, typeof(StartSkillTrigger));
        CanBeTriggeredCarrierBooster deathDash = Consumable<CanBeTriggeredCarrierBooster>("death_dash", 50f, 0f, 0f, 0f);
        deathDash.carrier = carrier;
        Blank.Object("Trigger", deathDash.transform, typeof(GetHitTrigger)).GetComponent<GetHitTrigger>().onDeath = true;
        CanBeTriggeredDestroyedableShield shield = Consumable<CanBeTriggeredDestroyedableShield>("junior_shield", 0f, 3f, 0f, 0f);
        Blank.Object("Trigger", shield.transform, typeof(StartSkillTrigger));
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
}
