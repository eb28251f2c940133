using System;
using RallaLia.Extensibility.KnowledgeObject.Animations;

namespace RallaLia.Extensibility.KnowledgeObject.Snapshot
{
	/// <summary>
	/// A stored scene state, with its background, that can be replayed.
	/// </summary>
	public interface ISnapshot : ISnapshotBase, IDisposable
	{
		IKeyFrame KeyFrameData { get; set; }

		System.Drawing.Color BackgroundColor { get; set; }
		IEmbeddedImage BackgroundImage { get; set; }

		/// <summary>
		/// This function invokes the recorded snapshot which in turn will create an animation by animating to that
		/// particular state of being recorded.
		/// </summary>
		void Invoke();

		/// <summary>
		/// This function updates the snapshot by re-recording all the data from the current state.
		/// </summary>
		void Update();

		/// <summary>
		/// This function copies the properties of the specified snapshot and applys to its own.
		/// </summary>
		/// <param name="sourceSnapshot">the snapshot to copy properties from</param>
		void CopyContentFrom(ISnapshot sourceSnapshot);

		/// <summary>
		/// This function clones a snapshot from its own.
		/// </summary>
		/// <returns>The copied snapshot</returns>
		ISnapshot Clone();
	}
}
