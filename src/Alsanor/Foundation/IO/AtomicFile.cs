using System.IO;
using System.Text;

namespace Alsanor.Foundation.IO
{
    /// <summary>
    /// Writes go to a temporary file beside the target, which is then renamed over it, so a
    /// reader sees either the old or the new content.
    /// </summary>
    public static class AtomicFile
    {
        private const string TEMP_SUFFIX = ".atomic";

        public static void WriteAllTextAtomic(string path, string contents)
        {
            string tempPath = path + TEMP_SUFFIX;
            using (var stream = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                byte[] bytes = new UTF8Encoding(false).GetBytes(contents);
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush(true);
            }
            File.Move(tempPath, path, true);
        }

        /// <summary>
        /// A leftover temporary file is moved into place when the target is missing, and deleted
        /// when the target exists (the target is then the last complete write).
        /// </summary>
        public static bool ExistsAndRecoverFromAtomicWrite(string path)
        {
            string tempPath = path + TEMP_SUFFIX;
            if (File.Exists(path))
            {
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                return true;
            }
            if (File.Exists(tempPath))
            {
                File.Move(tempPath, path);
                return true;
            }
            return false;
        }
    }
}
