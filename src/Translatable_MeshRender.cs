/*
 * Puts the localised texture for key into the _MainTex slot of this MeshRenderer's material.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class Translatable_MeshRender : MonoBehaviour
{
    public string key;

    private void Awake()
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        SetMaterial(key);
    }

    public void SetMaterial(string _key)
    {
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        if (renderer == null)
        {
            return;
        }

        // Reading renderer.material gives this renderer its own material instance, so other
        // objects that share the material are not changed.
        renderer.material.SetTexture("_MainTex", Translatable_Image.GetTexture(_key));
    }
}
