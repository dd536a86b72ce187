/*
 * Swaps the material of every Image and Text under this object, inactive ones included: element 0
 * when fading is on and element 1 when it is off, so fadOutMaterial needs at least two entries.
 * Awake applies element 0 unless dontFadOutOnAwake is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFadOutEntity : MonoBehaviour
{
    public Material[] fadOutMaterial;
    public bool dontFadOutOnAwake;

    void Awake()
    {
        if (dontFadOutOnAwake)
            return;
        SetFadOut();
    }

    public void SetFadOut(bool use = true)
    {
        Image[] images = GetComponentsInChildren<Image>(true);
        foreach (var image in images)
        {
            image.material = use ? fadOutMaterial[0] : fadOutMaterial[1];
        }
        Text[] texts = GetComponentsInChildren<Text>(true);
        foreach (var text in texts)
        {
            text.material = use ? fadOutMaterial[0] : fadOutMaterial[1];
        }
    }
}
