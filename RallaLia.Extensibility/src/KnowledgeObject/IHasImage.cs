using System;
using System.Drawing;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Represents an object that has an image associated with it.</summary>
	public interface IHasImage
	{
		/// <summary>Gets the image.</summary>
		Image Image {get;}

		/// <summary>Gets the name of the image.</summary>
		string ImageName {get;}

		/// <summary>Gets the Guid</summary>
		Guid ImageGuid {get;}

	}//IHasImage
}//namespace RallaLia.Extensibility.KnowledgeObject
