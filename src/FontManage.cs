using System;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// The player's language and the fonts that write it. The choice is kept between runs; English
/// until the player picks another.
/// </summary>
public static class FontManage
{
	private const string LanguagePref = "Language";

	private static string activeLanguage;
	private static Font descFont;
	private static Font otherFont;

	/// <summary>
	/// Raised after the language and its fonts have changed.
	/// </summary>
	public static event Action LanguageChangedEvent;

	/// <summary>
	/// Language code such as "en", "zh-CHS" or "ru".
	/// </summary>
	public static string ActiveLanguage
	{
		get
		{
			LoadSaved();
			return activeLanguage;
		}
	}

	/// <summary>
	/// The font of descriptions and body text.
	/// </summary>
	public static Font DescFont
	{
		get { LoadSaved(); return descFont; }
	}

	/// <summary>
	/// The font of titles, buttons and numbers.
	/// </summary>
	public static Font OtherFont
	{
		get { LoadSaved(); return otherFont; }
	}

	public static void SetLanguage(string language)
	{
		PlayerPrefs.SetString(LanguagePref, language);
		PlayerPrefs.Save();
		Apply(language);
		if (LanguageChangedEvent != null)
		{
			LanguageChangedEvent();
		}
	}

	private static void LoadSaved()
	{
		if (activeLanguage == null)
		{
			Apply(PlayerPrefs.GetString(LanguagePref, "en"));
		}
	}

	/// <summary>
	/// A language with no texts is played in English.
	/// </summary>
	private static void Apply(string language)
	{
		if (!LanguageManager.Instance.IsLanguageSupported(language))
		{
			language = "en";
		}
		activeLanguage = language;
		LanguageManager.Instance.ChangeLanguage(language);
		descFont = Resources.Load<Font>("Fonts/" + language + "/desc");
		otherFont = Resources.Load<Font>("Fonts/" + language + "/other");
	}
}
