/*
 * A link of type Snapshot that also carries an animation length, held in an auto-property.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
	public class SnapshotLink : Link
    {
        /// <summary>
        /// Sets only the type, so AnimationLength stays 0.
        /// </summary>
        public SnapshotLink()
            :base()
        {
            this.Type = LinkType.Snapshot;
        }

		public SnapshotLink(string linkName, string fileName, double animationLength,
			IHierarchyNodeReference partID, int interaction, IHotspot hotspotID)
			: base(linkName, fileName, LinkType.Snapshot, partID, interaction, hotspotID)
		{
			AnimationLength = animationLength;
		}

		public override ILink Clone()
		{
			// The copy keeps name, file, animation length and interaction but drops the part
			// reference and hotspot.
			return new SnapshotLink(Name, FileName, AnimationLength, null, Interaction, null);
		}	

		public double AnimationLength
		{
			get;
			set;
		}
	}
}
