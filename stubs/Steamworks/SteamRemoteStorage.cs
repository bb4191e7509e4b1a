// Stands in for Steamworks.NET's SteamRemoteStorage: the app's cloud files, kept by the stand-in
// client in a folder under the persistent data path, within the app's quota.
using System;
using System.IO;

namespace Steamworks
{
	public static class SteamRemoteStorage
	{
		private const int Quota = 100 * 1024 * 1024;

		private static string Folder
		{
			get { return Path.Combine(SteamClient.Folder, "remote"); }
		}

		private static string FilePath(string pchFile)
		{
			return Path.Combine(Folder, pchFile);
		}

		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			if (cubData < 0 || cubData > pvData.Length)
				return false;
			if (cubData - GetFileSize(pchFile) > Quota - UsedBytes())
				return false;

			Directory.CreateDirectory(Folder);
			using (var stream = new FileStream(FilePath(pchFile), FileMode.Create, FileAccess.Write))
			{
				stream.Write(pvData, 0, cubData);
			}
			return true;
		}

		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			if (!FileExists(pchFile))
				return 0;
			byte[] bytes = File.ReadAllBytes(FilePath(pchFile));
			int count = Math.Min(bytes.Length, Math.Min(cubDataToRead, pvData.Length));
			Array.Copy(bytes, pvData, count);
			return count;
		}

		public static bool FileExists(string pchFile)
		{
			return File.Exists(FilePath(pchFile));
		}

		public static int GetFileSize(string pchFile)
		{
			return FileExists(pchFile) ? (int)new FileInfo(FilePath(pchFile)).Length : 0;
		}

		public static bool GetQuota(ref int pnTotalBytes, ref int puAvailableBytes)
		{
			pnTotalBytes = Quota;
			puAvailableBytes = Quota - UsedBytes();
			return true;
		}

		public static bool IsCloudEnabledForApp()
		{
			return true;
		}

		private static int UsedBytes()
		{
			if (!Directory.Exists(Folder))
				return 0;
			long used = 0;
			foreach (string file in Directory.GetFiles(Folder))
				used += new FileInfo(file).Length;
			return (int)used;
		}
	}
}
