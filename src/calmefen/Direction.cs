namespace calmefen
{
    /// <summary>
    /// Swipe direction reported by GestureInputController.
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
    }
}
