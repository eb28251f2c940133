using System;
using System.IO;
using System.Text;

namespace RallaLia.PKM.Framework.Utility
{
	/// <summary>
	/// The PathConverter class contains methods that can convert local web relative paths 
	/// to absolute web paths and also convert relative paths to absolute paths and vice versa.
	/// </summary>
	public sealed class PathConverter
	{
		/// <summary>
		/// Prevent instantiating instances of this class since it is only usable through its static methods.
		/// </summary>
		private PathConverter()
		{
		}

		#region methods 

		/// <summary>
		/// Creates an absolute web path from a specified web base path and a relative path.
		/// </summary>
		/// <param name="webPath">The base web path.</param>
		/// <param name="relativePath">The relative path.</param>
		/// <returns>
		/// Returns a converted web path.
		/// </returns>
		/// <remarks>
		/// The absolute path is resolved using the following strategy:
		///		web absolute: http://www.microsoft.com/directory/subdirectory/file.jpg 
		///		relative: ../../../data/default.xml 
		///		result: http://www.microsoft.com/data/default.xml 
		/// </remarks>
		public static string GetAbsoluteHttpPath(string webPath, string relativePath)
		{
			string currentWebPath = webPath;
			// Path.GetFileName returns null only for a null input, so for any non-null web path
			// the Uri branch runs and the Path.Combine fallback is reached only with null.
			if (Path.GetFileName(webPath) != null)
			{
				// We have a file, strip it away we work with directories only.	
				Uri currentDirectory = new Uri(webPath);
				// Uri resolution drops the last segment of the base unless it ends with '/', so a
				// trailing file name is replaced, e.g. ".../dir/sub/file.jpg" with "../x.xml"
				// gives ".../dir/x.xml".
				Uri absUri = new Uri(currentDirectory, relativePath);

				return absUri.AbsoluteUri;
			}

			return Path.Combine(currentWebPath, relativePath);
		}

		/// <summary>
		/// Gets a relative path from a specified reference and an absolute path.
		/// </summary>
		/// <param name="referencePath">Reference path used to generate a relative path.</param>
		/// <param name="absolutePath">Absolute path.</param>
		/// <returns>
		/// Returns a relative path.
		/// </returns>
		/// <remarks>
		/// The relative path is resolved using the following strategy:
		///		reference: c:\directory1\directory2\directory3\
		///		absolute: c:\directory1\directory4\subdirectory\file.jpg 
		///		result: ..\..\directory4\directory\subdirectory\file.jpg 
		/// </remarks>
		public static string GetRelativePath(string referencePath, string absolutePath)
		{
			// Only backslashes separate parts, so paths using forward slashes are treated as a
			// single part.
			string[] relativeParts = referencePath.Split(PathSplitter);
			string[] absoluteParts = absolutePath.Split(PathSplitter);

			// Comparison is case-sensitive and runs over the shorter array so indexing stays in
			// range.
			int length = absoluteParts.Length < relativeParts.Length ? absoluteParts.Length : relativeParts.Length;

			// determine where both paths diverge
			int pos = -1;
			for (int i = 0; i < length; i++)
			{
				if (absoluteParts[i] != relativeParts[i])
				{
					break;
				}

				pos = i;
			}

			// if it all eqauls then no path at all
			if (pos == -1)
			{
				// When even the first part differs, such as another drive, the reference path is
				// returned as is.
				return referencePath;
			}

			// append a up path for each item remaining in the source path
			StringBuilder builder = new StringBuilder();
			// One "..\" is added per non-empty part of the absolute path after the common prefix;
			// the empty part left by a trailing backslash adds nothing.
			for (int i = pos + 1; i < absoluteParts.Length; i++)
			{
				if (absoluteParts[i].Length > 0)
				{
					builder.Append(RelativeUpperPath);
				}
			}

			// append all the remaining parts
			for (int i = pos + 1; i < relativeParts.Length - 1; i++)
			{
				builder.Append(relativeParts[i] + PathSplitter);
			}

			// append the last part without trailing slash
			builder.Append(relativeParts[relativeParts.Length - 1]);
			return builder.ToString();
		}

		#endregion methods

		#region data members

		/// <summary>
		/// Backslash character
		/// </summary> 
		private static readonly char PathSplitter = '\\';

		/// <summary>
		/// Relative upper path
		/// </summary>
		private static readonly string RelativeUpperPath = @"..\";

		#endregion data members
	}
}
