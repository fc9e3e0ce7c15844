using UnityEngine;

/// <summary>
/// Pointing hand of the tutorials; the tutorial views show one of its two hand graphics.
/// </summary>
public class TutorialHandView_UGUI : MonoBehaviour
{
    public GameObject hand_1;
    public GameObject hand_2;
}
