using UnityEngine;

/// <summary>
/// Loads a configuration table asset that ships in Resources under its table name.
/// </summary>
public static class ConfigurationLoader
{
	public static T Load<T>(string name) where T : ScriptableObject
	{
		T table = Resources.Load<T>(name);
		if (table == null)
		{
			Logger.Error("Configuration table not found: " + name);
		}
		return table;
	}
}
