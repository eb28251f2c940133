using System;

using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.ObjectManagement.LabelManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;

using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	/// Holds a part's name and its callout, link and label collections. Each collection starts
	/// empty.
	/// </summary>
	public class PartDetails : IPartDetails, IDisposable
	{
		private string				 m_Name;
		private ICalloutCollection   m_Callouts		  = new CalloutCollection();
		private ILinkCollection      m_LinksCollection = new LinkCollection();
		private ILabelCollection     m_Labels = new LabelCollection();
		 
		/// <summary>
		/// C'tor
		/// </summary>
		/// <param name="name">the name of the part</param>
		public PartDetails(string name)
		{
			// The name must be non-null and non-empty, both at construction and on rename.
			Precondition.Check(name != null && name.Length > 0, 
					"PartDetails.Name: The Name value cannot be set to null or empty.");
			
			m_Name = name;
		}
		
		/// <summary>
		/// Property: acess the part name value
		/// </summary>
		public string Name
		{
			get 
			{ 
				return m_Name;
			}
			set 
			{ 
				Precondition.Check(value != null && value.Length > 0,
							"PartDetails.Name: The Name value cannot be set to null or empty.");
				
				m_Name = value;
			}
		}

		/// <summary>
		/// Property: access the part details collection of callouts
		/// </summary>
		public ICalloutCollection Callouts
		{
			 get
			{
				return m_Callouts;
			}
		}

		#region implemented members

		/// <summary>
		/// Access the part details collection of links
		/// </summary>
		public ILinkCollection Links
		{
			get 
			{
				return m_LinksCollection;
			}
			set
			{
				// The link collection can be replaced, but never with null.
				Precondition.Check(value != null, 
					"PartDetails: input links collection cannot be null.");

				m_LinksCollection = value;
			}
		}

		/// <summary>
		/// Access the part details collection of labels
		/// </summary>
		public ILabelCollection Labels
		{
			get
			{
				return m_Labels;
			}
		}
		#endregion implemented members

		#region IDisposable Members

		/// <summary>
		/// Release all the members
		/// </summary>
		public void Dispose()
		{
			// Callouts and links are cleared before being released. Labels are only dropped.
			if (m_Callouts != null)
			{
				m_Callouts.Clear();
				m_Callouts = null;
			}

			m_Labels = null;

			if (m_LinksCollection != null)
			{
				m_LinksCollection.Clear();
				m_LinksCollection = null;
			}
		}
		#endregion IDisposable Members
	}
}
