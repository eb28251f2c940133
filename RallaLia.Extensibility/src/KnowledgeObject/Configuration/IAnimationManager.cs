/*
 * Declares the animation manager. It holds key-frame dictionaries keyed by animation ID, one
 * current dictionary and its sound manager, a string-keyed map of sound managers, an engine, a
 * player, and clipboard and selection lists of times. Animations are added, created without UI, or
 * deleted by ID. ReadKeyFrame builds one key frame from XPath data, given a namespace prefix, a
 * URI and a metadata version.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.Events;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
	/// <summary>
	/// AnimationCreated uses this delegate, which hands over the IKeyFrameDictionary itself instead
	/// of an EventArgs object.
	/// </summary>
	public delegate void AnimationEventHandler(object sender, IKeyFrameDictionary animation);

	public interface IAnimationManager
	{
		event AnimationEventHandler AnimationCreated;
		event EventHandler<EventArgs<string>> AnimationModified;

		void InitializeSoundManager();

		XmlDocument AnimationXML { get; }

		IKeyFrameDictionary ClipboardDictionary { get; }

		IKeyFrame ReadKeyFrame(System.Xml.XPath.XPathNavigator keyFrameData,
			string namespacePrefix, string namespaceUri, Version metaDataVersion);

		List<TimeSpan> ClonedTimeSpans { get; }

		/// <summary>
		/// The same two settable properties are also declared on IEngine, which this manager
		/// exposes through Engine.
		/// </summary>
		IKeyFrameDictionary CurrentKeyFrameDictionary { get; set; }

		ISoundManager CurrentSoundManager { get; set; }

        void Dispose();

        IEngine Engine { get; }

        /// <summary>
        /// Returns readonly dictionary of animations. Animation ID is the key.
        /// </summary>
        IReadonlyDictionary<string, IKeyFrameDictionary> KeyFrameDictionaries { get; }

        List<string> ListOfAnimationIDs { get; }

        IPlayer Player { get; }

        List<TimeSpan> SelectedTimeSpans { get; set; }

        Dictionary<string, ISoundManager> SoundManagers { get; }

		/// <summary>
		/// Reports its outcome as a bool, while AddAnimation returns nothing.
		/// </summary>
		bool CreateAnimationWithoutUI(IKeyFrameDictionary animation);

		void DeleteAnimation(string animationID);

        void AddAnimation(IKeyFrameDictionary animation);

		IDictionary<string, string> GetAnimationIdsToAnimationNames();

        /// <summary>
        /// True if animation manager has not been disposed.
        /// </summary>
        bool IsDisposed { get; }

        bool AlwaysDelayLoad { get; set; }
	}
}
