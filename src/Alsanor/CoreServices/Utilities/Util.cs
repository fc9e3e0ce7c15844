/*
 * Builds the file-backed storage the services use, rooted in Unity's persistent data directory.
 */
using Alsanor.Services.Core.Storage;

namespace Alsanor.CoreServices.Utilities
{
    public static class Util
    {
        public static ISbsStorage Storage()
        {
            Alsanor.ThreadSafe.Unity3D.Init();
            ISbsStorage result;
            // When the application data and persistent data paths differ, a migrating storage is
            // built over both roots sharing one SbsFileStorage; when they match, a single root
            // under the persistent path is enough.
            if (Alsanor.ThreadSafe.Unity3D.Paths.ApplicationDataPath != Alsanor.ThreadSafe.Unity3D.Paths.PersistentDataPath)
            {
                var fileStorage = new SbsFileStorage();
                result = new SbsMigratingStorage(new SbsBasePathStorage(Alsanor.ThreadSafe.Unity3D.Paths.ApplicationDataPath, fileStorage), new SbsBasePathStorage(Alsanor.ThreadSafe.Unity3D.Paths.PersistentDataPath, fileStorage));
            }
            else
            {
                result = new SbsBasePathStorage(Alsanor.ThreadSafe.Unity3D.Paths.PersistentDataPath, new SbsFileStorage());
            }

            return result;
        }
    }
}
