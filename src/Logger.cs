using UnityEngine;

/// <summary>
/// The game's log front end over Unity's console.
/// </summary>
public static class Logger
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void Warning(string message)
	{
		Debug.LogWarning(message);
	}

	/// <summary>
	/// Errors carry the caller's stack unless the caller says the message alone is enough.
	/// </summary>
	public static void Error(string message, bool withStackTrace = true)
	{
		Debug.LogError(withStackTrace ? message + "\n" + new System.Diagnostics.StackTrace(1, true) : message);
	}
}
