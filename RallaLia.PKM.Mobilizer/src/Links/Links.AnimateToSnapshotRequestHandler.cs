/*
 * Signature for link-sourced requests to animate to a snapshot ID.
 */
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Mobilizer.Links
{
    internal delegate void AnimateToSnapshotRequestHandler(string snapshotID, double animationLength, ILink sourceLink);
}
