// Stand-in for SmartLocalization's LanguageManager: looks keys up in src/Resources/Localization/<language>.json,
// a flat {"key":"text"} object; English until ChangeLanguage picks another language. The supported languages are
// those that have a file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();
        string language;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        public bool IsLanguageSupported(string languageCode)
        {
            return File.Exists(LanguageFile(languageCode));
        }

        static string LanguageFile(string languageCode)
        {
            return Path.Combine(Resources.RootPath, "Localization", languageCode + ".json");
        }

        public void ChangeLanguage(string languageCode)
        {
            string path = LanguageFile(languageCode);
            if (!File.Exists(path))
            {
                Debug.LogError("LanguageManager: no language file " + path);
                return;
            }
            texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            language = languageCode;
        }

        public string GetTextValue(string key)
        {
            string value;
            if (texts.TryGetValue(key, out value))
            {
                return value;
            }
            Debug.LogError("Could not get key: " + key + " for current language: " + language);
            return null;
        }

        public Texture GetTexture(string key)
        {
            return Resources.Load<Texture2D>("Localization/" + language + "/Textures/" + key);
        }
    }
}
