/*
 * Declares one vertex of a flow: its owning flow, its selection state and its 3D location, with a
 * selection event carrying a bool and a location event carrying two points, plus its own
 * visualization style.
 */
using System;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Flows
{
    public interface IFlowVertex : IModifiable    {
        #region Miscellaneous
        IFlow Flow { get; }
        bool IsSelected { get; set; }
        IPoint3D Location { get; set; }
        #endregion

        #region Events
        event EventHandler<EventArgs<bool>> IsSelectedChanged;
        event EventHandler<EventArgs<IPoint3D, IPoint3D>> LocationChanged;
        #endregion

        #region Dependent Objects
        IFlowVisualizationStyle VisualizationStyle { get; }
        #endregion
    }
}
