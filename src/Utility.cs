using System;
using System.Collections.Generic;
using UnityEngine;
using Weldarix.JSON;

/// <summary>
/// Static helpers shared by the data readers and the UI.
/// </summary>
public static class Utility
{
	/// <summary>
	/// The UI is laid out for a 1136 x 640 screen.
	/// </summary>
	private const float DesignAspect = 1136f / 640f;

	private const string CoinsSkillEffect = "CoinsAdd";
	private const string ScoreSkillEffect = "ScoreAdd";

	/// <summary>
	/// Reads server reward entries of the form {"type", "id", "amount"}; an unknown type reads as
	/// CONSUMABLES, and a missing array gives an empty list.
	/// </summary>
	public static List<ResourceContent> LoadResourceContents(JSONArray jsonArray)
	{
		var contents = new List<ResourceContent>();
		if (jsonArray == null)
		{
			return contents;
		}
		foreach (JSONValue entry in jsonArray)
		{
			JSONObject reward = entry.Obj;
			ResourceType type;
			if (!Enum.TryParse(reward.GetString("type"), true, out type))
			{
				type = ResourceType.CONSUMABLES;
			}
			contents.Add(new ResourceContent(type, reward.GetString("id"), (float)reward.GetNumber("amount")));
		}
		return contents;
	}

	/// <summary>
	/// The coin bonus of the current hero's unlocked "CoinsAdd" skills, as a fraction (0.25 is +25%).
	/// </summary>
	public static float TotalCoinsAddUp()
	{
		return (float)SkillAddUp(CoinsSkillEffect);
	}

	/// <summary>
	/// The score bonus of the current hero's unlocked "ScoreAdd" skills, as a fraction.
	/// </summary>
	public static double TotalPointsAddUp()
	{
		return SkillAddUp(ScoreSkillEffect);
	}

	private static double SkillAddUp(string effectId)
	{
		GameState state = Singleton<GameState>.Instance;
		int id = state.CurrentCharacter;
		CharacterDefinition def = CharacterDefinitions.GetCharacterDefinition(id);
		if (def == null)
		{
			return 0;
		}
		int level = state.OwnedCharacters.GetCharacterLevel(id);
		int grade = state.OwnedCharacters.GetCharacterGrade(id);
		double total = 0;
		foreach (CharacterDefinition.Skill skill in def.skills)
		{
			if (skill.effectId == effectId && !skill.IsLocked(grade))
			{
				// Skill values are percentages.
				total += state.GetCharacterSkillValue(skill, level, grade) / 100.0;
			}
		}
		return total;
	}

	public static string generateUniqueOrderId()
	{
		return Guid.NewGuid().ToString("N");
	}

	/// <summary>
	/// Event levels are told apart by their event, the other level types by type alone.
	/// </summary>
	public static string GetLevelLocalizationId(LevelType type, GameEvent gameEvent)
	{
		return type == LevelType.Event ? "Level." + type + "." + gameEvent : "Level." + type;
	}

	/// <summary>
	/// True on a screen narrower than the design aspect.
	/// </summary>
	public static bool NeedResetUI()
	{
		return GetXScaleOnResetUI() < 1f;
	}

	/// <summary>
	/// How much of the design width the screen shows, e.g. 0.75 on a 4:3 screen.
	/// </summary>
	public static float GetXScaleOnResetUI()
	{
		return (float)Screen.width / Screen.height / DesignAspect;
	}

	/// <summary>
	/// Widens the main camera's view on a narrow screen so the full design width stays visible.
	/// </summary>
	public static void ResetUI()
	{
		if (NeedResetUI())
		{
			Camera.main.orthographicSize /= GetXScaleOnResetUI();
		}
	}

	public static void ResetLocalTransform(Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// After an instantiated panel is parented, puts it back at its anchors with unit scale.
	/// </summary>
	public static void ResetRectTransform(this GameObject obj)
	{
		RectTransform rect = obj.GetComponent<RectTransform>();
		if (rect == null)
		{
			ResetLocalTransform(obj.transform);
			return;
		}
		rect.localRotation = Quaternion.identity;
		rect.localScale = Vector3.one;
		rect.anchoredPosition = Vector2.zero;
	}
}
