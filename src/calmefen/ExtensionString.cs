namespace calmefen
{
    /// <summary>
    /// The calmefen name for the global ExtensionString conversions.
    /// </summary>
    public static class ExtensionString
    {
        public static int ToInt(string value, int defaultValue = 0, bool isLogError = false)
        {
            return global::ExtensionString.ToInt(value, defaultValue, isLogError);
        }
    }
}
