// Specifies the namespace in which the current file resides and using directives
#region Using Directives

using System;
using System.IO;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

#endregion Using Directives


namespace RallaLia.PKM.Framework.FileManagement
{
	public class KOFile 
	{
		/// <summary>
		/// Maps a file name to its type by extension alone. The comparison ignores case, and a name
		/// without an extension yields Invalid.
		/// </summary>
		public static KOFileTypes DetermineFileType(String pathName)
		{
  			// Defines the return value
			KOFileTypes retKOFileTypes = KOFileTypes.Invalid ;
            // Access the file extension
            String extension = Path.GetExtension(pathName).ToLower() ;
			
			// Both ".3ko" and ".3d" are treated as the same archive type.
			if (extension == KOArchiveExtension || extension == KOArchiveSecretExtension)
			{
				retKOFileTypes = KOFileTypes.ZipArchive;
			}
			else if (extension == KOExpandedExtension)
			{
				retKOFileTypes = KOFileTypes.ExpandedForDL;
			}
			else if (extension == ArchiveTempExtension1 || extension == ArchiveTempExtension2)
			{
				retKOFileTypes = KOFileTypes.ArchiveTempFile;
			}
			else
			{
				retKOFileTypes = KOFileTypes.Invalid;
			}
			return retKOFileTypes;
		}


		/// <summary>
		///  This function Returns the path from the Path Name.
		/// </summary>
		/// <param name="pathName"> Specifies the pathName.</param>
		/// <preconditions>
		///  path Name should not be assigned to null.
		/// </preconditions>
		/// <returns>String </returns>
		public static string GetPathWithoutFile(string pathName)
		{
			Precondition.ArgumentNotNull(pathName, "pathName");
            Precondition.ArgumentNotEmpty(pathName, "pathName");

			string pathPart = pathName;
			int localSeperatorIndex = pathName.LastIndexOf(KOFile.LocalDirSeperator);
			int webSeperatorIndex = pathName.LastIndexOf(KOFile.WebDirSeperator);

			// Whichever separator occurs last wins, so mixed paths work: "a\b/c.3ko" gives "a\b/".
			// With no separator the input is returned unchanged.
			if (Math.Max(localSeperatorIndex, webSeperatorIndex) != -1)
			{
				// The +1 keeps the trailing separator in the result.
				pathPart = pathName.Substring(0, Math.Max(localSeperatorIndex, webSeperatorIndex) + 1);
			}
        
			return pathPart;
		}

		#region private member variables
	
		private static readonly string KOArchiveSecretExtension = ".3d";
		private static readonly string KOArchiveExtension = ".3ko";
		private static readonly string KOExpandedExtension = ".dko";
		private static readonly string ArchiveTempExtension1 = ".3k~";
		private static readonly string ArchiveTempExtension2 = ".tmp";
		private static readonly string LocalDirSeperator = @"\";
		private static readonly string WebDirSeperator = "/";

		#endregion
	}
}
