/*
 * Copies the color field onto the text every frame, in play mode and in the editor, so an animated
 * color shows on the text.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
[ExecuteInEditMode]
public class TMP_ColorAnimated : MonoBehaviour
{
    public TextMeshPro text;
    public Color color;

    void Update()
    {
        text.color = color;
    }
}
