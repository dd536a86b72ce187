/*
 * Sets the bubble's text from a translation key and shows or hides the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-level tutorial's speech bubble.
/// </summary>
public class TutorialNotification : MonoBehaviour
{
    public Text text;

    public void Show(string key)
    {
        text.text = Translatable.GetTranslation(key);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
