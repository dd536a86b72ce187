/*
 * Declares the serializable row types for level configuration and wraps each in an
 * ObtaRa.DataTable subclass so it can be edited as a table. GameLevelDefinition is a
 * ScriptableObject, created from the editor menu, that gathers eight of these tables into one
 * asset. Each table field carries an ObtaRa.Table attribute naming its row type.
 */
using UnityEngine;
using Weldarix.JSON;

[System.Serializable]
public class LevelData
{
	public LevelType 类型;
	public GameEvent 事件;
	/// <summary>
	/// Array of ints, so one level row can hold several 目标 values rather than a single one.
	/// </summary>
	public int[] 目标;
	public int 体力消耗;
	public int 每日次数;
}


[System.Serializable]
public class GameLevelTable : ObtaRa.DataTable<LevelData> { }

[System.Serializable]
public class LevelRegionTable : ObtaRa.DataTable<LevelRegionData> { }

[System.Serializable]
public class LevelBossData
{
	public string LevelId;
	public string BossId;
	public int 血量;
	public IDandLV[] 技能;
	public IDandLV[] 卡牌;
}

[System.Serializable]
public class LevelBossTable : ObtaRa.DataTable<LevelBossData> { }

[System.Serializable]
public class StarReward
{
	public string key;
	public ResourceType 类型;
	public int 数量;
	public string id;
}

[System.Serializable]
public class StarRewardTable : ObtaRa.DataTable<StarReward> { }


[System.Serializable]
public class LevelFirstGeneralReward
{
	public string 关卡ID;
	public ResourceType 类型;
	public string 奖励ID;
	public int 数量;
}


[System.Serializable]
public class LevelFirstGeneralRewardTable : ObtaRa.DataTable<LevelFirstGeneralReward> { }

[System.Serializable]
public class LevelLoot
{
	public string key;
	public ResourceType 类型;
	public string id;
	/// <summary>
	/// Three parallel AmountAndWeight arrays per row, where ClassicLoot below keeps only one.
	/// </summary>
	public AmountAndWeight[] 一星配置;
	public AmountAndWeight[] 二星配置;
	public AmountAndWeight[] 三星配置;
}

[System.Serializable]
public class LevelLootTable : ObtaRa.DataTable<LevelLoot> { }


[System.Serializable]
public class ClassicLoot
{
	public string key;
	public ResourceType 类型;
	public string id;
	public AmountAndWeight[] 掉落配置;
}

[System.Serializable]
public class ClassicLootTable : ObtaRa.DataTable<ClassicLoot> { }

/// <summary>
/// Adds an Assets menu entry that creates this asset with the default file name "levels".
/// </summary>
[CreateAssetMenu(fileName = "levels", menuName = "Weldarix2/LevelData", order = 2)]
public class GameLevelDefinition : ScriptableObject
{
	[ObtaRa.Table(typeof(LevelRegionData))]
	public LevelRegionTable regions;
	[ObtaRa.Table(typeof(LevelData))]
	public GameLevelTable normal;
	[ObtaRa.Table(typeof(LevelData))]
	public GameLevelTable hard;
	[ObtaRa.Table(typeof(LevelBossData))]
	public LevelBossTable bosses;
	[ObtaRa.Table(typeof(LevelLoot))]
	public LevelLootTable loots;
	[ObtaRa.Table(typeof(ClassicLoot))]
	public ClassicLootTable classicLoots;
	[ObtaRa.Table(typeof(StarReward))]
	public StarRewardTable stars;

	[ObtaRa.Table(typeof(LevelFirstGeneralReward))]
	public LevelFirstGeneralRewardTable levelFirstGeneralReward;
}
