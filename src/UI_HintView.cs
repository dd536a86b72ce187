using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short hint that shows a message for two seconds and then hides itself.
/// </summary>
public class UI_HintView : MonoBehaviour
{
    public Text descText;

    public void Show(string desc)
    {
        descText.text = desc;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        StopAllCoroutines();
        StartCoroutine(HideLater());
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);
    }
}
