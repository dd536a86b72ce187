/*
 * Shows a text popup: sets the text on both meshes, colors only the main one, activates the object
 * and plays its animation.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour 
{
    public TextMesh textMesh;
    public TextMesh textMeshShadow;
    public Animation animationTarget;

    public void SpawnText(string text, Color color)
    {
        textMesh.text = text;
        textMeshShadow.text = text;
        textMesh.color = color;
        gameObject.SetActive(true);
        animationTarget.Play();
    }
}
