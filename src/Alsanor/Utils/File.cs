namespace Alsanor.Utils
{
	/// <summary>
	/// Writes through a temporary file that replaces the target, so a failed write leaves the
	/// previous file intact.
	/// </summary>
	public static class File
	{
		public static void SafeWriteAllText(string path, string contents, string tempSuffix)
		{
			string tempPath = path + tempSuffix;
			System.IO.File.WriteAllText(tempPath, contents);
			if (System.IO.File.Exists(path))
			{
				System.IO.File.Replace(tempPath, path, null);
			}
			else
			{
				System.IO.File.Move(tempPath, path);
			}
		}
	}
}
