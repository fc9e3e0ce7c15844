/*
 * Board index set by BoardView.AddTouchCollider and read back by its GetIndex.
 */
using UnityEngine;

public class TouchIndex : MonoBehaviour
{

    public int index
    {
        get;
        set;
    }

}
