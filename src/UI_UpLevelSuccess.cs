using UnityEngine;

/// <summary>
/// Success banner; each title style has its own title object.
/// </summary>
public class UI_UpLevelSuccess : MonoBehaviour
{
    public enum tittleStyle
    {
        uplevel
    }

    public GameObject[] tittles;

    public void SetInfo(tittleStyle type)
    {
        for (int i = 0; i < tittles.Length; i++)
        {
            tittles[i].SetActive(i == (int)type);
        }
    }
}
