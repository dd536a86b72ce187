using UnityEngine;

/// <summary>
/// Debug output for the networking and manager code.
/// </summary>
public static class DebugUtil
{
	public static void Warn(string message)
	{
		Debug.LogWarning(message);
	}

	public static void Error(string message)
	{
		Debug.LogError(message);
	}
}
