using System;
using System.IO;
using System.Runtime.InteropServices;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Utility
{

	/// <summary>
	/// Helps to determine information about the operating system.
	/// </summary>
	public sealed class OperatingSystemInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OperatingSystemInfo" /> class.
		/// </summary>
		private OperatingSystemInfo()
		{
			// prevent instances of this class from being created.
		}

		/// <summary>
		/// Determines whether the operating system is Windows Vista or Windows Server 2008.
		/// </summary>
		/// <returns>
		///     <c>true</c> if this instance is windows vista or later; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsVistaOrLater()
		{
			// Microsoft Vista is Version 6.0
			const int vistaMajorVersion = 6;

			// Only the major version is read, so any release with major 6 or higher counts,
			// including server editions.
			return Environment.OSVersion.Version.Major >= vistaMajorVersion;
		}

		/// <summary>
		/// Determines whether the operating system is Windows 8 or later.
		/// </summary>
		/// <returns>
		///     <c>true</c> if this instance is windows 8 or later; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsWindows8OrLater()
		{
			// Microsoft Vista is Version 6.0
			const int vistaMajorVersion = 6;
			// Microsoft Windows 8 is Version 6.2 
			const int windows8MinorVersion = 2;

			Version version = Environment.OSVersion.Version;
			// Major 6 with minor 2 or more, or any later major, qualifies; server editions are
			// excluded by the shell IsOS check even when the version matches.
			return (version.Major > vistaMajorVersion ||
				(version.Major == vistaMajorVersion && version.Minor >= windows8MinorVersion)) &&
				!IsOS(OS_ANYSERVER);
		}

		/// <summary>
		/// Determines whether a specified file exists and if it can be written to. 
		/// </summary>
		/// <param name="filePath">Full path and file name.</param>
		public static bool CheckFileWriteAccess(string filePath)
		{
			Precondition.ArgumentNotNull(filePath, "filePath");
			Precondition.ArgumentNotEmpty(filePath, "filePath");

			Exception failedReason;
			// The reason for failure is discarded; callers that need it use the overload.
			return CheckFileWriteAccess(filePath, out failedReason);
		}

		/// <summary>
		/// Determines whether a specified file exists and if it can be written to. 
		/// </summary>
		/// <param name="filePath">Full path and file name.</param>
		/// <param name="failedReason">If the method fails then this parameter holds the 
		/// exception object of why the method fails. Otherwise, the parameter is null.</param>
		public static bool CheckFileWriteAccess(string filePath, out Exception failedReason)
		{
			Precondition.ArgumentNotNull(filePath, "filePath");
			Precondition.ArgumentNotEmpty(filePath, "filePath");

			bool success = true;
			failedReason = null;

			try
			{
				// For an existing file, exclusive read-write open is the test; a file held open by
				// another process also reports false.
				if (File.Exists(filePath))
				{
					// Try to open the file with write access, no sharing is allowed.                
					using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
					{
						// When the file did not exist, it is created with CreateNew and deleted
						// again, so a file appearing between the existence check and the open
						// yields an IOException and false.
						stream.Close();
					}
				}
				else
				{
					// Try to create a temporary file and open it with write access, no sharing is allowed.
					using (FileStream stream = File.Open(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
					{
						// Success! we have write access on the hard disk.
						success = true;
						stream.Close();

						// delete the temporary file.
						File.Delete(filePath);
					}
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				// Only these file-system exceptions are turned into false; others, such as a
				// SecurityException, still propagate.
				success = false;
				failedReason = ex;
			}
			catch (DirectoryNotFoundException ex)
			{
				success = false;
				failedReason = ex;
			}
			catch (NotSupportedException ex)
			{
				success = false;
				failedReason = ex;
			}
			catch (PathTooLongException ex)
			{
				success = false;
				failedReason = ex;
			}
			catch (IOException ex)
			{
				success = false;
				failedReason = ex;
			}

			return success;
		}

		/// <summary>
		/// Determines if User Account Control is enabled.
		/// </summary>
		/// <returns>
		/// Returns a value indicating whether User Account Control is enabled.
		/// This will be false if the OS is not Vista or later.
		/// </returns>
		public static bool IsUACEnabled()
		{
			// ensure OS supports uac
			if (IsVistaOrLater() == false)
			{
				// Before Vista there is no UAC, so no probe file is written.
				return false;
			}

			// attempt to write a file in a directory that requires elevation
			bool uacEnabled = false;
			StreamWriter writer = null;
			try
			{
				// Writing to Program Files is the probe; a user who already runs elevated can
				// write there and is reported as not having UAC enabled.
				writer = File.CreateText(UacTestPath);
			}
			catch (UnauthorizedAccessException)
			{
				// exception thrown here indicates elevation was required
				uacEnabled = true;
			}
			finally
			{
				// if the computer does not have UAc enabled we need to close
				// the handle we opened for the text file, and make sure to
				// delete it
				if (writer != null)
				{
					// The probe file is removed only when creation succeeded, so a successful
					// check leaves nothing behind.
					writer.Close();
					writer.Dispose();
					writer = null;

					if (File.Exists(UacTestPath))
					{
						File.Delete(UacTestPath);
					}
				}
			}
			return uacEnabled;
		}

		/// <summary>
		/// The path of the file that checks UAC
		/// </summary>
		private static readonly string UacTestPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "test.txt");

		/// <summary>
		/// Determines whether the specified operating system is an operating system.
		/// </summary>
		/// <param name="os">The operating system.</param>
		/// <returns>
		///   <c>true</c> if the specified operating system is anyServer type; otherwise, <c>false</c>.
		/// </returns>
		[DllImport("shlwapi.dll", SetLastError = true, EntryPoint = "#437")]
		private static extern bool IsOS(int os);

		/// <summary>
		/// Operating system is any server type
		/// </summary>
		private static readonly int OS_ANYSERVER = 29;
	}

}
