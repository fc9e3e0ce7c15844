namespace GalveTor
{
    /// <summary>
    /// How PolyBezierAnimator runs along its curve: once to the end, over and over from the
    /// start, or back and forth.
    /// </summary>
    public enum ClampType
    {
        Once,
        Loop,
        PingPong
    }
}
