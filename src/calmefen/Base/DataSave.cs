using UnityEngine;

namespace calmefen.Base
{
    /// <summary>
    /// Small settings kept in PlayerPrefs; a bool is stored as 1 or 0.
    /// </summary>
    public static class DataSave
    {
        public static void Write(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static bool ReadBool(string key, bool defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }
    }
}
