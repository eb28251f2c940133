using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Camera;

namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// Represents a dictionary of camera properties.
	/// </summary>
	/// <remarks>
	/// The idea of this collection is simply 
	/// for the ability to find a 'class' of camera properties, and then know
	/// which camera that they belong to. Thus, for a particular class of camera,
	/// we cannot have two properties elements associated with different cameras
	/// in said class. Such a bad situation could occur if, for example we deleted a camera,
	/// and then added a new one with the same classID.  By using this method,
	/// that situation could be avoided since each of the old camera properties would
	/// have to be deleted from the dictionary, so that space in the dictionary
	/// will be freed for the potentially new camera properties to fill.
	/// </remarks>
	public interface ICameraPropertiesDictionary: IEnumerable
	{
		/// <summary>
		/// Adds a camera property to this collection.
		/// </summary>
		/// <param name="cameraId">Camera Id of the camera properties.</param>
		/// <param name="value">The camera properties to add.</param>
		void Add(string cameraId, CameraViewProperties value);

		/// <summary>
		/// Determines if a camera with the specified Id is contained in the collection.
		/// </summary>
		/// <param name="cameraId">Id of the camera property to look up.</param>
		/// <returns>True if a camera with the specified Id, false otherwise.</returns>
		bool Contains(string cameraId);

		/// <summary>
		/// Removes the camera property from this collection.
		/// </summary>
		/// <param name="cameraId">Camera Id of the camera properties to remove.</param>
		void Remove(string cameraId);

		/// <summary>
		/// Indexer.
		/// </summary>
		CameraViewProperties this[string cameraId] { get; set; }

	}//ICameraPropertiesDictionary
}//namespace RallaLia.Extensibility.KnowledgeObject.Animations
