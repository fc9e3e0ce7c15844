/*
 * Merges the data service's pending user data into the user model, reconciles stars against the
 * level list and writes the result to disk.
 */
namespace Alsanor.Hex4
{
    /**
* Reads the latest user data from the data service
* If any data available, updates and returns ReturnValue<bool> with boolean "true"
* else false
*/
    public class RefreshUser : strange.extensions.command.impl.Command
    {
        [Inject]
        public ReturnValue<bool> updatedData { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IUserDataService userDataService { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        /// <summary>
        /// Static, so every RefreshUser instance shares it and two runs of Execute never overlap.
        /// </summary>
        public static object lockObj = new object();

        public override void Execute()
        {
            lock (lockObj)
            {
                // Reset first so a run that finds no data reports false even if the shared return
                // value held true before.
                updatedData.value = false;
                if (userDataService.data != null)
                {
                    Log.Info("APP : READ NEW USER DATA FROM SERVICES");

                    user.UpdateNetwork(userDataService.data);

                    user.EnsureStars(levelList);

                    userDataService.WriteToDisk(user.ExportLocal());

                    updatedData.value = true;
                }
                else
                {
                    Log.Info("APP : NO NEW USER DATA AVAILABLE");
                }       
            }
        }
    }
}
