/*
 * Converts node IDs between two forms: a legacy form where the loader's model file and " - "
 * precede the node ID, and the current bare form. When the file loader has no model file, both
 * methods return the ID unchanged.
 */
using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement.FileLoading;

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
	internal static class NodeIDTranslation
	{
		private static readonly string LegacyNodeIDSeparator = " - ";

		#region internal static string GetBackwardCompatibleNodeID(string newID, FileLoaderBase fileLoader)

		/// <summary>
		/// Example: model file "a.mdl" and ID "12" give "a.mdl - 12". The ID must be non-null and
		/// non-empty.
		/// </summary>
		internal static string GetBackwardCompatibleNodeID(string newID, FileLoaderBase fileLoader)
		{
			Precondition.ArgumentNotNull(newID, "newID");
			Precondition.ArgumentNotEmpty(newID, "newID");
			Precondition.ArgumentNotNull(fileLoader, "fileLoader");

			string modelFile = fileLoader.ModelFile;

			if (modelFile == null)
				return newID;

			return modelFile + LegacyNodeIDSeparator + newID;
		}
		#endregion

		#region internal static string GetCurrentNodeID(string oldID, FileLoaderBase fileLoader)

		/// <summary>
		/// Strips everything up to and including the last " - ", so "a.mdl - 12" becomes "12". IDs
		/// without the separator, or any ID when the model file is null, pass through as they are.
		/// </summary>
		internal static string GetCurrentNodeID(string oldID, FileLoaderBase fileLoader)
		{
			Precondition.ArgumentNotNull(oldID, "oldID");
			Precondition.ArgumentNotEmpty(oldID, "oldID");
			Precondition.ArgumentNotNull(fileLoader, "fileLoader");

			String newID = oldID;

			if (fileLoader.ModelFile != null)
			{
				int index = oldID.LastIndexOf(LegacyNodeIDSeparator);

				if (index != -1)
				{
					newID = oldID.Substring(index + LegacyNodeIDSeparator.Length);
				}
			}

			// An ID ending in the separator, such as "a.mdl - ", strips to an empty string and
			// fails this check.
			Postcondition.Check(!newID.Equals(string.Empty), "Invalid node ID.");

			return newID;
		}
		#endregion

	}
}
