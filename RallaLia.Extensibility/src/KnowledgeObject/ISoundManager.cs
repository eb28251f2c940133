using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Animations;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Represents a sound manager.</summary>
	public interface ISoundManager
	{
		/// <summary>Gets the duration, in time, of the audio file path.</summary>
		/// <returns>The duration of audio file in TimeSpan.</returns>
		TimeSpan? GetAudioDuration(TimeSpan startTime);

		/// <summary>Adds an entry to the collection.</summary>
		/// <param name="startTime">Start time of the audio.</param>
		/// <param name="audioPath">Audio file path of the audio.</param>
		void Add(TimeSpan startTime, string audioPath);

		///<summary>Clears the collection.</summary>
		void Clear();

		///<summary>Determines if the collection contains an entry with the specified time.</summary>
		///<param name="startTime">Time in which a sound will be played.</param>
		///<returns>True when the collection contains an entry with the specified, otherwise, false.</returns>
		bool Contains(TimeSpan startTime);

		/// <summary>Identifier of the sound manager.</summary>
		string ID { get; }

		///<summary>Determines which action and sound to invoke as well as which to stop at the passed currenttime.</summary>
		///<param name="currentTime">A current time referenced to determine the actions to invoke.</param>
		///<param name="currentAnimation">Animation to be referenced</param>
		void DetermineActionAtCurrentTime(TimeSpan currentTime, IKeyFrameDictionary currentAnimation);

		///<summary>Pauses all playing audio files referenced in the collection.</summary>
		void PauseAllSound();

		///<summary>Removes the sound entry with the specified time.</summary>
		///<param name="startTime">Start time of the audio in the collection to be removed.</param>
		void Remove(TimeSpan startTime);

		/// <summary>Collection to hold the start time of the audio as well as the associated audio.</summary>
		Dictionary<TimeSpan, ISound> SoundCollection { get; set; }

		///<summary>Stops all playing audio files referenced in the collection.</summary>
		void StopAllSound();

		///<summary>Stops the playing audio referenced by the collection at the specified time.</summary>
		///<param name="startTime">Start time of the audio in the collection to be stopped.</param>
		void StopSound(TimeSpan startTime);
	}//ISoundManager
}//namespace RallaLia.Extensibility.KnowledgeObject
