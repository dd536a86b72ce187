/// <summary>
/// "Key".Translate() gives the text of a localisation key in the current language.
/// </summary>
public static class StringExtensions
{
    public static string Translate(this string key)
    {
        return Translatable.GetTranslation(key);
    }
}
