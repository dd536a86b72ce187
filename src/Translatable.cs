/*
 * Localises a UI Text. It picks one of two fonts, fills the text from a key through
 * SmartLocalization's LanguageManager, and turns on best-fit sizing capped at the authored font
 * size. The static helpers look up a key, can upper-case it, and can format one or more parameters
 * into it. GetTranslationWithInt also switches a ".singular" key to its ".plural" form when the
 * count is above 1. Init can be called again to reapply the font and Key.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Translatable : MonoBehaviour
{
    private const string singularKey = ".singular";
    private const string pluralKey = ".plural";

    public enum FontType
    {
        desc,
        other
    }

    public FontType fontType;

    public string Key = string.Empty;

    private Text translatedText;
    /// <summary>
    /// Fetches the Text component lazily and caches it, so Init works even when called before Awake
    /// has finished.
    /// </summary>
    private Text TranslatedText
    {
        get
        {
            if (translatedText == null)
            {
                translatedText = gameObject.GetComponent<Text>();
            }
            return translatedText;
        }
    }

    protected virtual void Awake()
    {
        Init();

        TranslatedText.resizeTextForBestFit = true;
        // Capping the best-fit maximum at the authored size means best-fit can only shrink the
        // text, never enlarge it.
        TranslatedText.resizeTextMaxSize = TranslatedText.fontSize;
    }

    /// <summary>
    /// Sets the font from fontType and fills the text from Key. An empty Key leaves the current
    /// text untouched.
    /// </summary>
    protected void Init()
    {
        switch (fontType)
        {
            case FontType.desc:
                TranslatedText.font = FontManage.DescFont;
                break;
            case FontType.other:
                TranslatedText.font = FontManage.OtherFont;
                break;
        }
        if (!string.IsNullOrEmpty(Key))
        {
            SetTranslate(Key);
        }
    }

    public static string GetTranslation(string key, bool upperCase = false)
    {
        if (upperCase)
        {
            return LanguageManager.Instance.GetTextValue(key).ToUpper();
        }
        else
        {
            return LanguageManager.Instance.GetTextValue(key);
        }
    }

    /// <summary>
    /// Upper-casing happens before string.Format, so the inserted parameter keeps its own case.
    /// </summary>
    public static string GetTranslationWithParameter(string key, object parameter, bool upperCase = false)
    {
        string text = string.Empty;
        if (upperCase)
        {
            text = LanguageManager.Instance.GetTextValue(key).ToUpper();
        }
        else
        {
            text = LanguageManager.Instance.GetTextValue(key);
        }

        return string.Format(text, parameter);
    }

    public static string GetTranslationWithInt(string key, int parameter, bool upperCase = false)
    {
        // For example, "coin.singular" with 3 becomes "coin.plural". A count of 1, 0 or a negative
        // count keeps the singular key. Replace changes every occurrence of ".singular" in the
        // key.
        if (key.EndsWith(singularKey) && parameter > 1)
        {
            key = key.Replace(singularKey, pluralKey);
        }

        string text = string.Empty;
        if (upperCase)
        {
            text = LanguageManager.Instance.GetTextValue(key).ToUpper();
        }
        else
        {
            text = LanguageManager.Instance.GetTextValue(key);
        }

        return string.Format(text, parameter);
    }

    public static string GetTranslationWithParameters(string key, object[] parameters, bool upperCase = false)
    {
        string text;
        if (upperCase)
        {
            text = LanguageManager.Instance.GetTextValue(key).ToUpper();
        }
        else
        {
            text = LanguageManager.Instance.GetTextValue(key);
        }

        return string.Format(text, parameters);
    }

    /// <summary>
    /// Null or empty input clears the label, and the upper-case flag is then ignored.
    /// </summary>
    public void SetText(string text, bool upperCase = false)
    {
        if (string.IsNullOrEmpty(text))
        {
            TranslatedText.text = string.Empty;
            return;
        }

        if (upperCase)
        {
            TranslatedText.text = text.ToUpper();
        }
        else
        {
            TranslatedText.text = text;
        }
    }

    public void SetTranslate(string textKey, bool upperCase = false)
    {
        if (string.IsNullOrEmpty(textKey))
        {
            TranslatedText.text = string.Empty;
            return;
        }

        if (upperCase)
        {
            TranslatedText.text = LanguageManager.Instance.GetTextValue(textKey).ToUpper();
        }
        else
        {
            TranslatedText.text = LanguageManager.Instance.GetTextValue(textKey);
        }
    }
}
