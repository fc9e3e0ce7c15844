// Stand-in for FingerGestures (global namespace): the gesture events a recognizer hands to its target; the host builds and raises them.
using UnityEngine;

public enum GestureRecognitionState
{
    Ready,
    Started,
    InProgress,
    Ended
}

public abstract class Gesture
{
    public GestureRecognitionState State { get; set; }

    /// <summary>
    /// The object under the finger now, and the one it was on when the gesture started.
    /// </summary>
    public GameObject Selection { get; set; }

    public GameObject StartSelection { get; set; }
}

public class DragGesture : Gesture
{
}

public class TapGesture : Gesture
{
}
