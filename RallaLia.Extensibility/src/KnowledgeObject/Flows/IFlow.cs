/*
 * Declares a flow: a named sequence of vertices in 3D, identified by a Guid, with a visualization
 * style. Vertices can be appended by location or as objects, inserted at an index or beside an
 * existing vertex, deleted and selected. Their indicator colors can be moved between two colors.
 * Events announce renaming, visibility changes and vertex changes; the deleting event carries the
 * vertex, while the deleted event carries no data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Flows
{
    public interface IFlow : IModifiable
    {
        #region Miscellaneous
        bool CanSelectAllVertices { get; }
        bool HasOneOrMoreEdges { get; }
        Guid Id { get; }
        bool IsPathVisible { get; set; }
        string Name { get; set; }
        bool Visible { get; set; }
        #endregion

        #region Collection
        IEnumerable<IFlowVertex> Vertices { get; }
        void AppendVertex(IPoint3D location);
        void AppendVertex(IFlowVertex flowVertex);
        void Delete(IFlowVertex flowVertex);
        void Insert(int index, IFlowVertex flowVertex);
        /// <summary>
        /// The caller passes a primitives factory, not a vertex, unlike Insert, which takes a
        /// vertex that is already built.
        /// </summary>
        void InsertVertexAfter(IFlowVertex flowVertex, I3DPrimitivesFactory primitivesFactory);
        void InsertVertexBefore(IFlowVertex flowVertex, I3DPrimitivesFactory primitivesFactory);
        void SelectAllVertices();
        void TransitionAllVerticesIndicatorColors(Color startColor, Color endColor);
        void TransitionSelectedVerticesIndicatorColors(Color startColor, Color endColor);
        #endregion

        #region Events
        event EventHandler<EventArgs<bool>> IsPathVisibleChanged;
        event EventHandler<EventArgs<string, string>> Renamed;
        event EventHandler<EventArgs<IFlowVertex>> VertexAdded;
        event EventHandler<EventArgs<IFlowVertex>> VertexDeleting;
        event EventHandler VertexDeleted;
        event EventHandler<EventArgs<bool>> VisibleChanged;
        #endregion

        #region Dependent Objects
        IFlowVisualizationStyle VisualizationStyle { get; }
        #endregion
    }
}
