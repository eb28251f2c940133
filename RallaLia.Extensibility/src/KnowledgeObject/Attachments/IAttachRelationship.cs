/*
 * Describes one attach relationship, read-only: a type string, the child and parent objects, a
 * location with a flag for whether the user gave it, and a relative child transform.
 */
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Attachments
{
	public interface IAttachRelationship
	{
		string Type { get; }

		IWorkspaceObject Child { get; }

		IWorkspaceObject Parent { get; }

		bool HasUserSpecifiedLocation { get; }

		string Location { get; }

		IMatrix4x4 RelativeChildTransform { get; }
	}
}
