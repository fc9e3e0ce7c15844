namespace GalveTor
{
    /// <summary>
    /// Whether PolyBezierAnimator paces one run by its speed (runs per second) or by its
    /// duration (seconds per run).
    /// </summary>
    public enum Timing
    {
        SPEED,
        DURATION
    }
}
