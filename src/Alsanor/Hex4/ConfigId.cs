namespace Alsanor.Hex4
{
    /// <summary>
    /// Config keys. Test level unit n holds levels from LevelType.TEST_BASE_LEVEL_START + (n - 1) * 5000.
    /// </summary>
    public static class ConfigId
    {
        public static readonly string[] TEST_LEVELS =
        {
            "test_level_1", "test_level_2", "test_level_3", "test_level_4", "test_level_5",
            "test_level_6", "test_level_7", "test_level_8", "test_level_9", "test_level_10",
            "test_level_11", "test_level_12", "test_level_13", "test_level_14", "test_level_15",
            "test_level_16", "test_level_17", "test_level_18", "test_level_19", "test_level_20",
        };
    }
}
