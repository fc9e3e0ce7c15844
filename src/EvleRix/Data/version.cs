/*
 * Holds a version string given at construction and an SDK version fixed at 1; neither changes
 * afterwards.
 */
namespace EvleRix.Data
{
    public class Version
    {
        private string version;
        private int sdkVersion = 1;
        public Version(string versionNumber)
        {
            this.version = versionNumber;
        }

        public int GetCurrentSdkVersion()
        {
            return sdkVersion;
        }
        
        public string GetVersion()
        {
            return version;
        }
    }
}
