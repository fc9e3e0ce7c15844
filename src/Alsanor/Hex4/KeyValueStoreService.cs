/*
 * Persists one JSON document through signed file storage rooted at the application data path.
 * Start calls Initialize to build that storage, so LoadFromDisk, WriteToDisk and DeleteUserData
 * need Start to have run first. Subclasses supply the file name, the current format version and
 * the migrations, and LoadFromDisk migrates older saves before parsing them.
 */
using Alsanor.Foundation.Json;
using Alsanor.Services.Core.Storage;
using static Alsanor.ThreadSafe.Unity3D;
using Alsanor.Services.Core.Data;
using Alsanor.Services.Core.Migration;
using UnityEngine;

namespace Alsanor.Hex4 
{
    public class KeyValueStoreService : MonoBehaviour, IKeyValueStore
    {
        private SbsSignedStorage _signedStorage;
        private object _dataLock = new object();

        public ServiceState state { get; set; }

        public JSONNode data { get; private set; }

        public object dataLock {
            get{
                return _dataLock;
            }
        }

        void Start ()
        {
            Initialize ();
        }

        /// <summary>
        /// Virtual so a subclass can build the storage differently; the signing key string is
        /// passed to SbsSignedStorage as is.
        /// </summary>
        protected virtual void Initialize ()
        {
            SbsBasePathStorage fileStorage = new SbsBasePathStorage(Paths.ApplicationDataPath, new SbsFileStorage());
            _signedStorage = new SbsSignedStorage(fileStorage, "SIGNING_KEY_PLACEHOLDER");
        }

        public JSONNode LoadFromDisk()
        {
            JSONNode data = null;
            SbsRichData signedData = _signedStorage.Load(fileName);
            // A null load, such as when no save exists, returns null without migrating.
            if (signedData != null)
            {
                SbsDataMigrator.Migrate(signedData, formatVersion, migrations);
                data = JSON.Deserialize(signedData.Data);
            }
            return data;
        }

        public void WriteToDisk(JSONNode data)
        {
            // The save is tagged with the current formatVersion, the same value LoadFromDisk
            // passes to the migrator.
            _signedStorage.Save(fileName, JSON.Serialize(data), formatVersion);
            Log.Info("KVSTORE : DATA SAVED TO DISK " + fileName);
        }

        /// <summary>
        /// The base values are -1, no migrations and a null file name; subclasses override them to
        /// point at a real save.
        /// </summary>
        protected virtual int formatVersion
        {
            get { return -1; }
        }

        /// <summary>
        /// The steps that bring a save of an older format version up to formatVersion.
        /// </summary>
        protected virtual IMigration[] migrations
        {
            get { return new IMigration[0]; }
        }

        protected virtual string fileName
        {
            get { return null; }
        }

        protected virtual string bucketName
        {
            get { return null; }
        }

        public void DeleteUserData(){
            _signedStorage.Delete(fileName);
        }
    }
}
