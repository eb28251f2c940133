using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Utility
{
	/// <summary>
	/// Used to support directory-based image IO.
	/// </summary>
	public class ImageIO
	{
		#region Constructors
		#endregion

		#region Internal Methods
		/// <summary>
		/// Saves unique images.
		/// </summary>
		/// <param name="collection">The <see cref="IHasImage"/> collection.</param>
		/// <param name="path">The path to save to.</param>
		/// <param name="fileFinder">A file finder.</param>
		public static void SaveImages(IEnumerable<IHasImage> collection, string path, FileFinder fileFinder)
		{
			// Build a unique collection of images.  The string is the unique key, which is the Guid + extension
			// The IHasImage is an object that contains the image 
			HybridDictionary imageCollection = BuildImageDictionary(collection);

			// Note: Images should ONLY be deleted from the image directory when a part is deleted, 
			// otherwise there is the potential to delete an image that is in use.

			// Remove all non-essential files, including files that are in the directory, but don't need serialization
			RemoveFilesNotRequiringSave(imageCollection, path, fileFinder);

			// Save all
			SaveImagesInternal(imageCollection, path, fileFinder);
		}

		/// <summary>
		/// Loads an image from disk.
		/// </summary>
		/// <param name="imageName">The name of the image.</param>
		/// <param name="imageGuid">The guid of the image.</param>
		/// <param name="path">The path to the images.</param>
		/// <param name="fileFinder">The file finder.</param>
		/// <returns>The loaded image, or null.</returns>
		public static Image LoadImage(string imageName, Guid imageGuid, string path, FileFinder fileFinder)
		{
			// An empty guid marks an item with no stored image, so there is nothing to look up.
			if (imageGuid == Guid.Empty)
				return null;

			// If the string is '.\', strip it off (this is tied to the Character, not the IHasImage!)
			if (path.StartsWith(ImageIO.DotSlash))
				path = path.Remove(0, 2);

			// Build the specific path of the image
			string fullImagePath = GetFullImagePath(path, imageGuid, imageName);

			// Stays null when the file is missing or the stream cannot be fetched, which the
			// caller must handle.
			Image image = null;

			if (fileFinder.Folder.IsFile(fullImagePath))
			{
				int contentLength = 0;

				try
				{
					// Load from the stream
					using (Stream stream = fileFinder.GetStream(fullImagePath, ref contentLength))
					{
						// The clone detaches the image from the stream; GDI+ keeps reading a
						// stream-backed image lazily, so using it after the stream is disposed
						// would fail.
						image = Image.FromStream(stream).Clone() as Image;
					}
				}
				catch (System.Net.WebException)
				{
					// Only web fetch failures are swallowed; a corrupt image file still throws
					// from Image.FromStream.
					image = null;
				}
			}
			return image;
		}
		#endregion

		#region Const
		/// <summary>
		/// Dot Forward Slash
		/// </summary>
		private const string DotSlash = @".\";

		/// <summary>
		/// The file extensions that are saved in the JPEG format.
		/// </summary>
		private static readonly string[] JpgFileExtensions = new string[] { ".jpeg", ".jpg" };
		#endregion

		#region Internal Methods
		/// <summary>
		/// Gets the full path of the image.
		/// </summary>
		/// <param name="imageDirectory">The image directory to save to.</param>
		/// <param name="imageGuid">The image guid.</param>
		/// <param name="imageName">The original image name (used for it's extension).</param>
		/// <returns>The file path of the full image.</returns>
		internal static string GetFullImagePath(string imageDirectory, Guid imageGuid, string imageName)
		{
			Precondition.ArgumentNotNull(imageDirectory, "imageDirectory");
			Precondition.ArgumentNotNull(imageGuid, "imageGuid");
			Precondition.ArgumentNotNull(imageName, "imageName");

			// The directory is concatenated, not combined, so it must already end with a
			// separator. Example: "imgs\" plus a guid plus ".png" from "a.png" gives
			// "imgs\<guid>.png", with the guid lower-cased to match the lower-cased file names
			// compared on save.
			return imageDirectory + imageGuid.ToString().ToLower() + Path.GetExtension(imageName);
		}
		#endregion

		#region Private Methods
		// Removes all unnecessary serialization files (.png files that don't have images associated with them)
		private static void RemoveFilesNotRequiringSave(IDictionary images, string imagesPath, IFileFinder fileFinder)
		{
			// Image Directory must exist to proceed
			if (fileFinder.Folder.IsDirectory(imagesPath))
			{
				// Matching is done on lower-cased names, so keys in the dictionary must be
				// lower-case to be recognised as already on disk.
				string lowerKeyFileName;
				foreach (string fileName in fileFinder.Folder.Files(imagesPath))
				{
					lowerKeyFileName = fileName.ToLower();

					// Images Contains a File - remove it (don't want to resave it)
					if (images.Contains(lowerKeyFileName))
					{
						// An image already on disk is dropped from the save set so it is not
						// written again; this mutates the caller's dictionary before
						// SaveImagesInternal runs.
						images.Remove(lowerKeyFileName);
					}
						// Images DOES NOT contain a file.  It has been deleted (not in use using image dictionary) - delete it
						// Images CAN NOT contain a file, becuase an image could have been deleted from the editor.
					else
					{
						// Any file in the folder not referenced by the current collection is
						// deleted, including files unrelated to images.
						fileFinder.Folder.Delete(imagesPath + lowerKeyFileName);
					}
				} // END FOREACH fileName	
			} // END IF DataDirectory Exists
		}

		// Saves valid images
		private static void SaveImagesInternal(IDictionary images, string imagesPath, IFileFinder fileFinder)
		{
			// One buffer is reused for every image; it is truncated at the start of each pass so a
			// shorter image does not carry bytes from a longer one.
			using (MemoryStream stream = new MemoryStream())
			{
				// Save each image in the collection
				foreach (string key in images.Keys)
				{
					// Always clear the stream
					stream.SetLength(0);

					IHasImage item = images[key] as IHasImage;

					// This is here as an assertion to help QA find broken code paths.  If this
					// failed on the client, it would be caught by TryCatch and hidden.
					Invariant.ObjectNotNull(item, "item");
					// Only items with a non-null image are placed in the dictionary by
					// BuildImageDictionary, so this holds for any dictionary it produced.
					Invariant.ObjectNotNull(item.Image, "item.Image");

					// Default to PNG
					ImageFormat saveFormat = ImageFormat.Png;

					// Process all 'jpg' extensions to be jpg
					foreach (string extension in JpgFileExtensions)
					{
						// The comparison is case-sensitive, so ".JPG" falls through to PNG while
						// keeping its jpg file name.
						if (Path.GetExtension(item.ImageName) == extension)
						{
							saveFormat = ImageFormat.Jpeg;
							// Without this rewind SaveStream would read from the end of the buffer
							// and write an empty file.
							break;
						}
					}

					// Use the save format that was determined
					item.Image.Save(stream, saveFormat);

					// Set the position, seek the stream
					stream.Position = 0;

					// Save the stream
					fileFinder.SaveStream(imagesPath + key, stream);
				} // END FOR EACH     
			}
		}

		// Builds a unique list of image names, using the guid (some parts may refer to the same image, just
		// copies of it)
		private static HybridDictionary BuildImageDictionary(IEnumerable<IHasImage> collection)
		{
			Precondition.ArgumentNotNull(collection, "collection");

			HybridDictionary imageCollection = new HybridDictionary(); // Uses List<T>, or a HashTable if over 15

			// Iterate through all items to add to a unique dictionary
			foreach (IHasImage item in collection)
			{
				if (item.Image != null)
				{
					// Items sharing a guid and extension collapse to the first one seen.
					// Guid.ToString() is already lower-case, which matters for the lower-case
					// lookup during removal.
					string guidName = item.ImageGuid + Path.GetExtension(item.ImageName);
					if (imageCollection.Contains(guidName) == false)
					{
						imageCollection.Add(guidName, item);
					}
				}
			} // END FOREACH

			return imageCollection;
		}
		#endregion
	} // END CLASS DEFINITION ImageIO
}
