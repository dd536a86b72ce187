/*
 * Holds a list of sprites, assigned in the Unity inspector and exposed as a public field.
 */
using UnityEngine;
using System.Collections.Generic;
public class TextSpriteGallery : MonoBehaviour
{
    public  List<Sprite> spriteGallery;
}
