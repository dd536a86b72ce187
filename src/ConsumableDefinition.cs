using UnityEngine;

/// <summary>
/// One consumable booster; ID is its ConsumableType name.
/// </summary>
[System.Serializable]
public class ConsumableDefinition
{
	public string ID;
	public Sprite 默认图标;
}
