/*
 * A link of type Animation, built either empty with only its type set or from a name, file, part
 * reference, interaction and hotspot.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework;
using RallaLia.PKM.AssemblyManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
	public class AnimationLink : Link
    {
        public AnimationLink()
            :base()
        {
            this.Type = LinkType.Animation;
        }

		public AnimationLink(string linkName, string fileName, IHierarchyNodeReference partID,
													int interaction, IHotspot hotspotID)
			: base(linkName, fileName, LinkType.Animation, partID, interaction, hotspotID)
		{
		}

		public override ILink Clone() {
			// The copy keeps name, file and interaction but gets no part reference or hotspot.
			return new AnimationLink(Name, FileName, null, Interaction, null);
		}
	}
}
