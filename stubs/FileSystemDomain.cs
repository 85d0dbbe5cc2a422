// Stand-in for the controller SDK's file system: the controller's disk is the virtual
// controller's folder, where a remote path (SYSTEM)$/A/B is SYSTEM/A/B.
using System.IO;

namespace DRAVEVIO.Robotics.Controllers.FileSystemDomain
{
	public class FileSystem
	{
		private readonly string folder;

		internal FileSystem(string folder)
		{
			this.folder = folder;
			RemoteDirectory = "(SYSTEM)$";
			LocalDirectory = Directory.GetCurrentDirectory();
		}

		public string RemoteDirectory { get; set; }
		public string LocalDirectory { get; set; }

		private string RemotePath(string remoteFile)
		{
			string path = RemoteDirectory.TrimEnd('/') + "/" + remoteFile;
			if (path.StartsWith("("))
			{
				int end = path.IndexOf(")$");
				path = path.Substring(1, end - 1) + path.Substring(end + 2);
			}
			return Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar));
		}

		/// <summary>
		/// Copies a file of the controller's disk to LocalDirectory.
		/// </summary>
		public void GetFile(string remoteFile, string localFile, bool overwrite)
		{
			Copy(RemotePath(remoteFile), Path.Combine(LocalDirectory, localFile), overwrite);
		}

		/// <summary>
		/// Copies a file of LocalDirectory to the controller's disk.
		/// </summary>
		public void PutFile(string localFile, string remoteFile, bool overwrite)
		{
			Copy(Path.Combine(LocalDirectory, localFile), RemotePath(remoteFile), overwrite);
		}

		private static void Copy(string source, string target, bool overwrite)
		{
			if (!File.Exists(source))
				throw new FileNotFoundException("No file " + source, source);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(source, target, overwrite);
		}
	}
}
