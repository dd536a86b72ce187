/*
 * Sets a 3D TextMesh to the description font and to the translation of key, once in Awake.
 */
using UnityEngine;
using SmartLocalization;

public class Translatable_TextMesh : MonoBehaviour
{
    public string key;

    private void Awake()
    {
        TextMesh c_textMesh = GetComponent<TextMesh>();
        if (c_textMesh == null)
            return;

        MeshRenderer renderer = GetComponent<MeshRenderer>();
        if (renderer == null)
            return;

        // The renderer needs the font's own material so that its glyph atlas is drawn. Both are
        // assigned before the text is set.
        renderer.material = FontManage.DescFont.material;
        c_textMesh.font = FontManage.DescFont;

        SetText(key);
    }

    public void SetText(string _key)
    {
        // There is no null check here. An empty key leaves the existing text as it is.
        TextMesh c_textMesh = GetComponent<TextMesh>();
        if (!string.IsNullOrEmpty(_key))
        {
            c_textMesh.text = Translatable.GetTranslation(_key);
        }
    }
}
