using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's bridge to the platform: exit, store review and the player's country. The platform's
/// own exit flow is not present, so the game asks the player itself before quitting.
/// </summary>
public class VKSDK
{
	public static VKSDK Instance
	{
		get { return Singleton<VKSDK>.Instance; }
	}

	public bool UseSdkExit
	{
		get { return false; }
	}

	private VKSDK()
	{
	}

	public void ExitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Opens the game's page in the store, where the review is written.
	/// </summary>
	public void RequestReview()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
	}

	/// <summary>
	/// Two-letter country code of the device's region, "UN" when the device names none.
	/// </summary>
	public static string GetCountry()
	{
		string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
		return region.Length == 2 && region != "IV" ? region : "UN";
	}
}
