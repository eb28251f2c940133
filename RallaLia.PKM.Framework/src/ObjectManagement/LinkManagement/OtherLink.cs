using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.ErrorManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
	/// <summary>
	/// Other link class.
	/// </summary>
	public class OtherLink : Link
	{
		/// <summary>
		/// This defaults to false when the parameterless constructor is used.
		/// </summary>
		private bool m_UseAbsolutePath;

		/// <summary>
		/// Gets or sets a value indicating whether to use absolute path for the file path.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if use absolute path; otherwise, <c>false</c>.
		/// </value>
		public bool UseAbsolutePath
		{
			get
			{ 
				return m_UseAbsolutePath;
			}
				
			set
			{
				m_UseAbsolutePath = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the OtherLink class.
		/// </summary>
		public OtherLink() 
			:
			base()
		{
			// Setting the type here is what lets the saver's switch cast this instance to
			// OtherLink.
			Type = LinkType.OtherLink;
		}

		/// <summary>
		/// Initializes a new instance of the OtherLink class.
		/// </summary>
		/// <param name="linkName">The name of the link.</param>
		/// <param name="fileName">The value of the link.</param>
		///	<param name="useAbsolutePath">Option indicating whether to use absolute path.</param>
		/// <param name="partID">The id of the part in hierarchy.</param>
		/// <param name="interaction">The interaction.</param>
		/// <param name="hotspotID">The id of the hotspot.</param>
		public OtherLink
			(string linkName,
			string fileName,	
			bool useAbsolutePath,
			IHierarchyNodeReference partID,
			int interaction,
			IHotspot hotspotID
			) :
			base(
			linkName, 
			fileName,
			LinkType.OtherLink,
			partID,
			interaction,
			hotspotID
			)
		{
			m_UseAbsolutePath = useAbsolutePath;
		}

		#region ILink Members

		/// <summary>
		/// Gets a copy of the link.
		/// </summary>
		/// <returns>The copied link object.</returns>
		/// <remarks>
		/// <para>Note that the copied link does not have any references.</para>
		/// </remarks>
		public override ILink Clone()
		{
			// Both references are passed as null. The copy cannot be saved until exactly one
			// reference is attached, because the saver rejects a link with none.
			return new OtherLink(this.Name, this.FileName, this.UseAbsolutePath, null, this.Interaction, null);
		}

		#endregion

		#region Overridden Members

		/// <summary>
		/// Determines whether another OtherLink instance is considered equal to this
		/// instance in terms of data. 
		/// </summary>
		/// <param name="otherLink">
		/// Another OtherLink instance.
		/// </param>
		/// <returns>
		/// true if another OtherLink instance is considered equal to this instance in
		/// terms of data; false otherwise.
		/// </returns>
		protected override bool IsSameData(ILink otherLink)
		{
			// The cast assumes the caller passes an OtherLink; any other type throws
			// InvalidCastException. Only the flag this class adds is compared here.
			OtherLink otherModelLink = (OtherLink) otherLink;
			return (UseAbsolutePath == otherModelLink.UseAbsolutePath);
		}

		#endregion
	 }
}
