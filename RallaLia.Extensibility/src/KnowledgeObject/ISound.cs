using System;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Represent an Sound.</summary>
	public interface ISound
	{
		/// <summary>Gets or sets the end time of the sound.</summary>
		TimeSpan EndTime{get; set;}

		/// <summary>Gets or sets the file path of the sound.</summary>
		string FilePath{get;set;}

		/// <summary>Gets the Id</summary>
		string ID{get;}

		/// <summary>Gets or sets the start time of the sound.</summary>
		TimeSpan StartTime {get; set;}

	}//ISound
}//namespace RallaLia.Extensibility.KnowledgeObject
