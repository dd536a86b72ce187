/*
 * Swaps an Image's sprite for a localised texture looked up by key. When
 * autoRefreshIfLanguageChanged is set, Awake itself is subscribed to
 * FontManage.LanguageChangedEvent, so a language change reruns the lookup. The static GetSprite
 * and GetTexture helpers are also used by other components.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class Translatable_Image : MonoBehaviour
{
    public string key;

    [SerializeField]
    private bool autoRefreshIfLanguageChanged = false;

    private void Awake()
    {
        // registen and remove event safety(avoid register twice)
        if (autoRefreshIfLanguageChanged)
        {
            // Awake is removed before it is added, so running it again on a language change never
            // stacks a second subscription.
            FontManage.LanguageChangedEvent -= Awake;
            FontManage.LanguageChangedEvent += Awake;
        }

        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        SetImage(key);
    }

    private void OnDestroy()
    {
        // remove event
        if (autoRefreshIfLanguageChanged)
        {
            FontManage.LanguageChangedEvent -= Awake;
        }
    }

    private void SetImage(string _key)
    {
        Image image = GetComponent<Image>();
        if (image == null)
        {
            return;
        }

        // Builds a new Sprite on every call, including each language-change refresh.
        image.sprite = GetSprite(_key);
    }

    public static Sprite GetSprite(string key)
    {
        Texture texture = GetTexture(key);

        if (texture == null)
        {
            return null;
        }

        Texture2D tex = texture as Texture2D;
        // The rect covers the whole texture, and a pivot of Vector2.zero puts the pivot at the
        // bottom-left corner.
        Rect rect = new Rect(0, 0, texture.width, texture.height);
        return Sprite.Create(tex, rect, Vector2.zero);
    }

    public static Texture GetTexture(string key)
    {
        return LanguageManager.Instance.GetTexture(key);
    }
}
