namespace Alsanor.Hex4
{
    /// <summary>
    /// Mark levels passed to ItemFactory.AddMarkLevel.
    /// </summary>
    public static class MarkLevelConstants
    {
        public const int Question = 0;
        public const int Stone = 1;
    }
}
