/*
 * Editor asset "tasks" holding main and daily task tables, each with its own reward table linked
 * by 任务ID. It also has nine strings under a header, which GameDataTasks copies into
 * GameEventString, and a table of localized icons. Main and daily rows share the GameTaskData
 * columns; main adds 前置任务ID and daily adds 出现几率权重.
 */
using ObtaRa;
using UnityEngine;

[CreateAssetMenu(fileName = "tasks", menuName = "Weldarix2/taskData", order = 7)]
public class GameTaskDefinitions : ScriptableObject
{
	[Table(typeof(GameMainTaskData))]
	public GameMainTaskTable 主线任务;
	/// <summary>
	/// One row per reward, so a task with three rewards needs three rows sharing its 任务ID.
	/// </summary>
	[Table(typeof(GameTaskRewardData))]
	public GameTaskRewardTable 主线任务奖励;
	[Table(typeof(GameDailyTaskData))]
	public GameDailyTaskTable 每日任务;
	[Table(typeof(GameTaskRewardData))]
	public GameTaskRewardTable 每日任务奖励;
	[Header("卡牌发动Target")]
	public string 猩猩制造地震;
	public string 骑狮子吃掉敌人;
	public string 女巫变羊;
	public string 雪人冰冻敌人;
	public string 骑野牛撞飞敌人;
	public string 马蜂攻击敌人;
	public string 发动龙卷风;
	public string 喵仙人填平道路;
	public string 蜘蛛网BOSS;

	[Table(typeof(GameTaskLocalizableIcon))]
	public GameTaskLocalizableTable 本地化图标;

	[System.Serializable]
	public class GameTaskData
	{
		public string 任务ID;
		public Sprite 图标;
		public TaskType 任务类型;
		public int 任务目标;
		public string 名字翻译;
		public string 描述翻译;
		public string Target;
	}

	[System.Serializable]
	public class GameMainTaskData : GameTaskData
	{
		public string 前置任务ID;
	}

	[System.Serializable]
	public class GameDailyTaskData : GameTaskData
	{
		public int 出现几率权重;
	}

	[System.Serializable]
	public class GameTaskRewardData
	{
		public string 任务ID;
		public ResourceType 奖励类型;
		public string 奖励ID;
		public int 奖励数量;
	}

	[System.Serializable]
	public class GameTaskLocalizableIcon
	{
		public string 语言Key;
		public string 任务ID;
		public bool 主线任务;
		public Sprite 本地化Icon;
	}

	[System.Serializable]
	public class GameMainTaskTable : DataTable<GameMainTaskData> { }

	[System.Serializable]
	public class GameDailyTaskTable : DataTable<GameDailyTaskData> { }

	[System.Serializable]
	public class GameTaskRewardTable : DataTable<GameTaskRewardData> { }

	[System.Serializable]
	public class GameTaskLocalizableTable : DataTable<GameTaskLocalizableIcon> { }
}
