using UnityEngine;

/// <summary>
/// Measures how long the player stays on the main menu without doing anything: the clock starts
/// when the main menu shows, restarts on a touch inside it, and an idle stretch of at least
/// IdleSeconds is reported to analytics when the player moves on.
/// </summary>
public static class MainMenuCheckIdle
{
	private const float IdleSeconds = 10f;

	private static bool mainMenuShown;
	private static float lastActionTime;

	public static void showedMainMenu()
	{
		mainMenuShown = true;
		lastActionTime = Time.realtimeSinceStartup;
	}

	public static void resetTime()
	{
		lastActionTime = Time.realtimeSinceStartup;
	}

	public static void clickedInMainMenu()
	{
		if (!mainMenuShown)
		{
			return;
		}
		mainMenuShown = false;
		int idle = (int)(Time.realtimeSinceStartup - lastActionTime);
		if (idle >= IdleSeconds)
		{
			SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_idle_seconds:" + idle, false);
		}
	}
}
