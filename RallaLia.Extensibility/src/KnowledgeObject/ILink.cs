using System;

using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Link for internal or external resources.
	/// </summary>
	public interface ILink: IDisposable
	{
		/// <summary>
		/// Gets or sets the name/path of the file being linked.
		/// </summary>
		string FileName {get;set;}

		/// <summary>
		/// Gets or sets the interaction of the link.
		/// </summary>
		int Interaction { get;set;}

		/// <summary>Evaluates if another link is similar to this instance.</summary>
		/// <param name="otherLink">Other link to evaluate.</param>
		/// <returns>True if the links are similar, false otherwise.</returns>
		bool IsSimilar(ILink otherLink);
		
		/// <summary>
		/// Gets or sets the name of the link.
		/// </summary>
		string Name {get;set;}

		/// <summary>
		/// Gets or sets the IHierarchyReference associated with this link.
		/// </summary>
		IHierarchyNodeReference NodeReference { get;set;}

		/// <summary>
		/// Gets or sets the type of the file being linked.
		/// </summary>
		LinkType Type {get;set;}

		/// <summary>Gets or sets the type of hot spot associated to this link.</summary>
		IHotspot Hotspot {get;set;}

		/// <summary>Clones this link instance.</summary>
		/// <returns>A clone of this instance.</returns>
		ILink Clone();
    
	}//ILink
}//namespace RallaLia.Extensibility.KnowledgeObject
