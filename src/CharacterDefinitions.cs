using UnityEngine;

/// <summary>
/// The hero table ("characters").
/// </summary>
public class CharacterDefinitions : ScriptableObject
{
	public CharacterDefinition[] characters;

	private static CharacterDefinitions table;

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public static CharacterDefinition GetCharacterDefinition(int id)
	{
		if (table == null)
		{
			table = ConfigurationLoader.Load<CharacterDefinitions>("characters");
		}
		foreach (CharacterDefinition def in table.characters)
		{
			if (def.id == id)
			{
				return def;
			}
		}
		return null;
	}
}
