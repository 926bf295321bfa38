/*
 * Wraps functions exported by the native SteamNative library in static C# classes grouped by area:
 * startup and shutdown, game language, login state, achievements and remote file storage. Each
 * public method forwards its arguments to a private P/Invoke declaration of the same purpose. The
 * language call copies a native string, and FileRead asks for a file's size before reading it. No
 * state is kept on the managed side.
 */
namespace Steam
{
	using System;
	using System.Runtime.InteropServices;

	public class API
	{
		#region External
		[DllImport ("SteamNative")]
		private static extern bool SteamRestartAppIfNecessary (uint appID);

		[DllImport ("SteamNative")]
		private static extern bool SteamInit ();

		[DllImport ("SteamNative")]
		private static extern bool SteamShutdown ();

		[DllImport ("SteamNative")]
		private static extern bool SteamRunCallbacks ();
		#endregion

		public static bool RestartAppIfNecessary (uint appID)
		{
			return SteamRestartAppIfNecessary (appID);
		}

		public static bool Init ()
		{
			return SteamInit ();
		}

		/// <summary>
		/// The native bool result is discarded, so callers cannot tell whether shutdown succeeded.
		/// </summary>
		public static void Shutdown ()
		{
			SteamShutdown ();
		}

		/// <summary>
		/// As with Shutdown, the native result is dropped and nothing is returned.
		/// </summary>
		public static void RunCallbacks ()
		{
			SteamRunCallbacks ();
		}
	} // API class

	public class Apps
	{
		#region External
		[DllImport ("SteamNative")]
		private static extern IntPtr SteamGetCurrentGameLanguage ();
		#endregion

		public static string GetCurrentGameLanguage ()
		{
			// PtrToStringAnsi copies the native ANSI text into a new managed string and returns
			// null when the pointer is IntPtr.Zero.
			return Marshal.PtrToStringAnsi(SteamGetCurrentGameLanguage());
		}
	} // Apps class

	public class User
	{
		#region External
		[DllImport ("SteamNative")]
		private static extern bool SteamBLoggedOn ();
		#endregion

		public static bool IsLoggedOn ()
		{
			return SteamBLoggedOn ();
		}
	} // User class

	public class UserStats
	{
		#region External
		[DllImport ("SteamNative")]
		private static extern bool SteamUserStatsInit ();

		[DllImport ("SteamNative")]
		private static extern bool SteamGetAchievement (string name);

		[DllImport ("SteamNative")]
		private static extern bool SteamUnlockAchievement (string name);

		[DllImport ("SteamNative")]
		private static extern bool SteamLockAchievement (string name);
		#endregion

		public static bool Init ()
		{
			return SteamUserStatsInit ();
		}

		public static bool GetAchievement (string name)
		{
			return SteamGetAchievement (name);
		}

		public static bool UnlockAchievement (string name)
		{
			return SteamUnlockAchievement (name);
		}

		public static bool LockAchievement (string name)
		{
			return SteamLockAchievement (name);
		}
	} // UserStats class

	public class RemoteStorage
	{
		#region External
		[DllImport ("SteamNative")]
		private static extern bool SteamFileWrite (string name, byte[] buffer, int bufferSize);

		[DllImport ("SteamNative")]
		private static extern int SteamFileRead (string name, byte[] buffer, int bufferSize);

		[DllImport ("SteamNative")]
		private static extern bool SteamFileDelete (string name);

		[DllImport ("SteamNative")]
		private static extern int SteamGetFileSize (string name);

		[DllImport ("SteamNative")]
		private static extern bool SteamFileExists (string name);
		#endregion

		/// <summary>
		/// dataSize is passed through unchanged and tells the native side how many bytes of data to
		/// write.
		/// </summary>
		public static bool FileWrite (string name, byte[] data, int dataSize)
		{
			return SteamFileWrite (name, data, dataSize);
		}

		public static byte[] FileRead (string name)
		{
			// The size is queried first so the buffer can be allocated exactly; a size of 0 or
			// less yields null, not an empty array.
			int fileSize = SteamGetFileSize (name);
			if (fileSize <= 0) {
				return null;
			}
			byte[] output = new byte[fileSize];
			// Any positive count counts as success, so callers get null for both a missing file
			// and a failed read.
			if (SteamFileRead (name, output, fileSize) <= 0) {
				return null;
			}
			return output;
		}

		public static bool FileDelete (string name)
		{
			return SteamFileDelete (name);
		}

		public static bool FileExists (string name)
		{
			return SteamFileExists (name);
		}
	} // RemoteStorage class
} // Steam namespace
