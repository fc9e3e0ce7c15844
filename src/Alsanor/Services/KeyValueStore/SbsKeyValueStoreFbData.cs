/*
 * Serializable record pairing an fb_id and a user_id with a key-value store data payload.
 */
using System;

namespace Alsanor.Services.KeyValueStore
{
    [Serializable]
    public class SbsKeyValueStoreFbData
    {
        public string fb_id;
        public string user_id;
        public SbsKeyValueStoreData data;
    }
}
