using UnityEngine;

/// <summary>
/// The consumable table ("consumables").
/// </summary>
public class ConsumableDefinitions : ScriptableObject
{
	public ConsumableDefinition[] 道具;

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public ConsumableDefinition GetConsumableDefinition(string id)
	{
		foreach (ConsumableDefinition def in 道具)
		{
			if (def.ID == id)
			{
				return def;
			}
		}
		return null;
	}
}
