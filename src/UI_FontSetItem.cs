using UnityEngine;

/// <summary>
/// One language entry of the settings list; the mark shows the selected language.
/// </summary>
public class UI_FontSetItem : MonoBehaviour
{
    public GameObject selectMark;

    public bool isSelect { get; private set; }

    public void SetSelect(bool select)
    {
        isSelect = select;
        selectMark.SetActive(select);
    }
}
