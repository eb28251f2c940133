using System;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.PartClassification;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// The 3D workspace: the scene holding the workspace objects (parts...) shown in a render canvas,
	/// with their attachments and classifications.
	/// </summary>
	public interface IFrameworkWorkspace : IWorkspace, IDisposable
	{
		/// <summary>Occurs when a workspace object is inserted or removed.</summary>
		event EventHandler WorkspaceObjectMembershipChanged;

		IPartClassifications PartClassifications {get;}

		IAttachRelationships AttachRelationships {get;}

		IPrimaryAttachRelationships PrimaryAttachRelationships {get;}

		IActiveAttachments ActiveAttachments {get;}

		void Insert(IWorkspaceObject workspaceObject, bool addAttachmentInfo);

		void Remove(IWorkspaceObject workspaceObject, bool removeAttachmentInfo);

		bool ContainsRange(IHierarchyNodeCollection nodes);

		/// <summary>Builds the scene again for another client and viewport.</summary>
		void ReinitializeWorksapce(IClient client, RallaLia.Extensibility.N3D.IViewport viewport);
	}
}
