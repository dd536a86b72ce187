using UnityEngine;

/// <summary>
/// Preferences that must outlive a crash: each write is saved at once.
/// </summary>
public static class BoomPrefs
{
	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
}
