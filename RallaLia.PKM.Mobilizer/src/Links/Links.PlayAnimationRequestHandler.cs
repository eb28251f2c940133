/*
 * Signature for link-sourced requests to play an animation by ID.
 */
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Mobilizer.Links
{
    internal delegate void PlayAnimationRequestHandler(string animationID, ILink sourceLink);
}
