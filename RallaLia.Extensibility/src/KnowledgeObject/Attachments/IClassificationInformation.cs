/*
 * Offers a single lookup that returns the attach relationships filed under a classification
 * string.
 */
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Attachments
{
    public interface IClassificationInformation
    {
        ICollection<IAttachRelationship> GetAttachRelationships(string classification);
    }
}
