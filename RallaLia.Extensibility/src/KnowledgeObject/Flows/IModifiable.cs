/*
 * Gives flows, vertices, styles and managers a common Modified event.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Flows
{
    public interface IModifiable
    {
        event EventHandler Modified;
    }
}
