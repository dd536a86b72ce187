using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets the running scene up for the level chosen in the menu: the run starts with the camera on
/// the hero, the world is laid out from the level table, and a boss level or a PvP battle brings
/// its boss with its skills and cards.
/// </summary>
public class GameInitializer : SceneSingleton<GameInitializer>
{
    public static WorldType currentWorldType;
    public static int currentRegionIndex;
    public static int currentDiffIndex;
    public static int currentSubLvIndex;

    public WorldGenerator WorldGenerator;
    /// <summary>
    /// The bosses, found by their BossId.
    /// </summary>
    public BossEntity[] bossPrototypes;

    protected virtual void Start()
    {
        Logger.Log("Level " + currentWorldType + " region " + currentRegionIndex + " difficulty " + currentDiffIndex + " sub-level " + currentSubLvIndex);
        Singleton<EventController>.Instance.EventOccurred(GameEvent.GoingIngame);
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        WorldLayoutDefinitions.WorldLayout layout = ConfigurationLoader.Load<WorldLayoutDefinitions>("worldLayouts").GetLayout(currentWorldType, currentRegionIndex, currentDiffIndex, currentSubLvIndex);
        if (layout == null)
        {
            Logger.Error("No sections for this level in the level table");
        }
        WorldGenerator.sections = layout != null ? layout.sections : new WorldGenerator.Section[0];
        ingame.StartRun();
        WorldGenerator.Generate(ingame.playerTarget.GetTargetPosition().x);
        SpawnBoss(ingame);
    }

    /// <summary>
    /// A PvP battle fights the opponent's boss with his defence cards; a story level its own boss
    /// from the boss table, if it has one.
    /// </summary>
    protected void SpawnBoss(IngameController ingame)
    {
        LevelBossData data;
        List<IDandLV> cards = new List<IDandLV>();
        if (currentWorldType == WorldType.Endless)
        {
            RankingPlayerInfo opponent = Singleton<GameState>.Instance.ArenaOffice.CurrentOpponent;
            data = opponent != null ? GameDatas.levels.GetBoss(opponent.bossId) : null;
            if (data != null)
            {
                cards.AddRange(opponent.cards.ConvertAll(id => new IDandLV { id = id, level = 1 }));
            }
        }
        else
        {
            data = currentWorldType == WorldType.Normal ? GameDatas.levels.GetLevelBoss(currentDiffIndex, currentRegionIndex, currentSubLvIndex) : null;
            if (data != null)
            {
                cards.AddRange(data.卡牌);
            }
        }
        if (data == null)
        {
            return;
        }
        BossEntity prototype = Array.Find(bossPrototypes, b => b.name == data.BossId);
        if (prototype == null)
        {
            Logger.Error("No boss " + data.BossId);
            return;
        }
        BossEntity boss = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(prototype, ingame.playerTarget.GetTargetPosition() + Vector3.left * prototype.distanceAhead, false);
        boss.MaxHealth = data.血量;
        boss.Respawn();
        // His cards ride on him, as the hero's ride on the hero: what they spawn comes out where he runs.
        ingame.bossBoosters.SetParent(boss.transform, false);
        cards.InsertRange(0, data.技能);
        foreach (IDandLV card in cards)
        {
            Booster booster = Array.Find(ingame.boosterPrototypes, b => b.BoosterId == card.id);
            if (booster == null)
            {
                Logger.Warning("No booster for the boss's card " + card.id);
                continue;
            }
            booster = Instantiate(booster);
            booster.attributes = GameDatas.cards.GetCardDefinition(card.id).GetAttributes(card.level);
            booster.transform.SetParent(ingame.bossBoosters, false);
            booster.gameObject.SetActive(true);
            booster.WakeUp(boss.gameObject);
            booster.Activate();
        }
    }
}
