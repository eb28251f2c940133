/*
 * Groups attach relationships into lists keyed by a classification string. AddAttachRelationship
 * fills the lists from inside the assembly, and GetAttachRelationships reads them back.
 */
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using System.Collections.Generic;

namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
	public class ClassificationInformation : IClassificationInformation
	{
		private Dictionary<string, List<IAttachRelationship>> m_ClassificationTable
			= new Dictionary<string, List<IAttachRelationship>>();

		public ICollection<IAttachRelationship> GetAttachRelationships(string classification)
		{
			// A known classification returns the stored list itself, so any change made to it
			// shows in later lookups.
			if (m_ClassificationTable.ContainsKey(classification))
				return m_ClassificationTable[classification];

			// An unknown classification yields a fresh empty list rather than null, and the table
			// is not changed.
			return new List<IAttachRelationship>();
		}

		internal void AddAttachRelationship(IAttachRelationship relationship, string classification)
		{
			List<IAttachRelationship> relationships;
			if (!m_ClassificationTable.ContainsKey(classification))
			{
				relationships = new List<IAttachRelationship>();
				m_ClassificationTable[classification] = relationships;
			}
			else
				relationships = m_ClassificationTable[classification];
			// Duplicates are not checked, so adding the same relationship twice stores it twice.
			relationships.Add(relationship);
		}
	}
}
