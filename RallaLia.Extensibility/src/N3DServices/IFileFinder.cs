using System;
using System.Collections.Generic;
using System.IO;

namespace RallaLia.Extensibility.N3DServices
{
	/// <summary>
	/// Locates and accesses the files of a knowledge object.
	/// </summary>
	public interface IFileFinder
	{
		/// <summary>
		/// Get the folder holding the files.
		/// </summary>
		IKnowledgeFolder Folder { get; }

		/// <summary>
		/// Get the path of the knowledge object.
		/// </summary>
		string KOPath { get; }

		/// <summary>
		/// Get whether the path is a web path.
		/// </summary>
		bool IsWebPath { get; }

		/// <summary>
		/// Get the configuration path.
		/// </summary>
		string ConfigurationPath { get; }

		/// <summary>
		/// Get the configuration version.
		/// </summary>
		Version ConfigurationVersion { get; }

		/// <summary>
		/// Get or set the name of the current knowledge object.
		/// </summary>
		string CurrentKOName { get; set; }

		/// <summary>
		/// Return whether the file at the specified path exists.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		bool FileExists(string path);

		/// <summary>
		/// Return a stream for the file at the specified path, and its length.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		Stream GetStream(string path, ref int length);

		/// <summary>
		/// Save the stream to the specified path.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="stream"></param>
		void SaveStream(string path, Stream stream);

		/// <summary>
		/// Return whether the specified file exists.
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		bool FileExists(KOFiles file);

		/// <summary>
		/// Return a stream for the specified file.
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		Stream GetStream(KOFiles file);

		/// <summary>
		/// Save the stream to the specified file.
		/// </summary>
		/// <param name="file"></param>
		/// <param name="stream"></param>
		void SaveStream(KOFiles file, Stream stream);

		/// <summary>
		/// Clear the key frames of the animations of a configuration.
		/// </summary>
		/// <param name="configurationId"></param>
		/// <param name="existingAnimationIds"></param>
		void ClearAnimationsKeyFrames(string configurationId, List<string> existingAnimationIds);

		/// <summary>
		/// Clear the key frames of an animation of a configuration.
		/// </summary>
		/// <param name="configurationId"></param>
		/// <param name="animationId"></param>
		void ClearAnimationsKeyFrames(string configurationId, string animationId);

		/// <summary>
		/// Return the key frames stream of an animation.
		/// </summary>
		/// <param name="animationId"></param>
		/// <param name="configurationId"></param>
		/// <returns></returns>
		Stream GetAnimationKeyFramesStream(string animationId, string configurationId);

		/// <summary>
		/// Save the key frames stream of an animation.
		/// </summary>
		/// <param name="animationId"></param>
		/// <param name="stream"></param>
		/// <param name="configurationId"></param>
		void SaveAnimationKeyFramesStream(string animationId, Stream stream, string configurationId);

		/// <summary>
		/// Return the metadata path of the specified file.
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		string GetMetadataPath(KOFiles file);

		/// <summary>
		/// Populate the mobilizer template.
		/// </summary>
		void PopulateMobilizerTemplate();

		/// <summary>
		/// Save the stream to the specified path as the given file type.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="stream"></param>
		/// <param name="fileType"></param>
		void SaveStream(string path, Stream stream, KOFiles fileType);
	}
}
