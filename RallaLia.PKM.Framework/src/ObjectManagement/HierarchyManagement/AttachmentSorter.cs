using System;
using System.Collections;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;


namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	/// Provide functionality to sort a collection of hierarchy nodes into groups based
	/// on each attachment level.
	/// </summary>
	public class AttachmentSorter
	{
		#region Constructor
		// ==========================================================
		//  AttachmentSorter (ctor)
		// ==========================================================
		/// <summary>
		/// Initializes a new instance of the <see cref="AttachmentSorter"/> class.
		/// <param name="attachments">The master attachments object.</param>
		/// </summary>
		public AttachmentSorter(IPrimaryAttachRelationships attachments)
		{
			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(attachments, "attachments");

            m_Attachments = attachments;
		}
		// ==========================================================
		//  AttachmentSorter (ctor)  ( END )
		// ==========================================================
		#endregion Constructor

		
		#region Non Public Methods

		// ==========================================================
		//  SortByLevel
		// ==========================================================
		/// <summary>
		/// Sorts the specified collection of hierarchy nodes and returns them ordered by the
		/// attachment level, ascending from lowest (root) to highest.
		/// </summary>
		/// <param name="parts">A collection of hierarchy nodes.</param>
		/// <returns>A collection of hierarchy nodes sorted from lowest to highest.</returns>
		public IList<IHierarchyPartNode> SortByLevel(ICollection /* of IHierarchyPartNode */ parts)
		{
			// A null collection throws here. Every element must be an IHierarchyPartNode, or the
			// foreach cast throws.
			List<IHierarchyPartNode> sorted = new List<IHierarchyPartNode>(parts.Count);
			
			foreach (IHierarchyPartNode node in parts)
			{
				sorted.Add(node);
			}

			// List.Sort is not stable, so nodes on the same attachment level can come out in any
			// order.
			sorted.Sort(
				delegate(IHierarchyPartNode partA, IHierarchyPartNode partB)
					{
                        // The comparer asks for the attachment level once per comparison, so the
                        // level lookup runs about n log n times.
                        return m_Attachments.GetAttachmentLevel(partA.Part).CompareTo(m_Attachments.GetAttachmentLevel(partB.Part));
					});

			return sorted;
		}
		#endregion Non Public Methods


		/// <summary>
		/// Set once in the constructor and never null.
		/// </summary>
		private IPrimaryAttachRelationships m_Attachments;
	}
}
