using System;

namespace Alsanor.Services.KeyValueStore
{
    /// <summary>
    /// One stored value of the key-value store as it travels: the data string and the format
    /// version it was written in. Fields are serialized by name.
    /// </summary>
    [Serializable]
    public class SbsKeyValueStoreData
    {
        public string data;
        public int format_version;
    }
}
