/*
 * Keeps a flow palette view in step with the flow the manager holds as current, in both
 * directions. When the current flow changes, the controller unhooks the old flow. It then
 * subscribes to the new flow's rename, vertex add and delete, and per-vertex selection events, and
 * builds two aggregate styles over it: one for all vertices and one for selected vertices. The
 * indicator colors, scales and speeds of these styles are pushed into the view and refreshed from
 * their change events. Edits made in the view flow back into the flow's own style or into the
 * aggregate styles, and view visibility is tied to the manipulation state in both directions. A
 * running count of selected vertices is kept and mirrored in the view.
 */
namespace RallaLia.PKM.Flows.Producer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using RallaLia.Extensibility.Events;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Flows.Common;
    using RallaLia.PKM.Flows.Core;

    public sealed class FlowPaletteController : IDisposable
    {
        private readonly IFlowManager m_FlowManager;
        private readonly IFlowManipulationState m_FlowManipulationState;
        private readonly IFlowPaletteView m_FlowPaletteView;
        /// <summary>
        /// Aggregate style spanning every vertex of the current flow. It is created per flow in
        /// HandleManagerCurrentFlowChanged, and DetachFromFlow disposes it and sets it to null, so
        /// it is null while no flow is attached.
        /// </summary>
        private VertexSelectionVisualizationStyle m_AllVisualizationStyle;
        /// <summary>
        /// Aggregate style over the selected vertices of the current flow, with the same lifetime
        /// as m_AllVisualizationStyle.
        /// </summary>
        private VertexSelectionVisualizationStyle m_SelectedVisualizationStyle;
        /// <summary>
        /// The current flow's own style, kept so its IndicatorSpacingChanged handler can be removed
        /// when the flow is replaced and so view spacing edits can be written back to it.
        /// </summary>
        private IFlowVisualizationStyle m_FlowVisualizationStyle;
        /// <summary>
        /// Number of selected vertices in the current flow. It is fully recounted when the flow
        /// changes and then adjusted by one on each selection, add or delete event, so it never
        /// needs a recount in between.
        /// </summary>
        private int m_ApplicableVertexCount;

        /// <summary>
        /// Only wires events; the view receives flow data on the next CurrentFlowChanged, not from
        /// a flow that is already current at construction.
        /// </summary>
        public FlowPaletteController(
            IFlowManager flowManager,
            IFlowManipulationState flowManipulationState,
            IFlowPaletteView flowPaletteView)
        {
            this.m_FlowManager = flowManager;
            this.m_FlowManipulationState = flowManipulationState;
            this.m_FlowPaletteView = flowPaletteView;

            this.m_FlowManager.CurrentFlowChanged += this.HandleManagerCurrentFlowChanged;
            this.m_FlowManipulationState.CurrentChanged += this.HandleStateCurrentChanged;
            
            this.m_FlowPaletteView.FlowIndicatorSpacingChanged += this.HandleViewFlowIndicatorSpacingChanged;
            this.m_FlowPaletteView.AllVerticesIndicatorColorChanged += this.HandleViewAllVerticesIndicatorColorChanged;
            this.m_FlowPaletteView.AllVerticesIndicatorScaleChanged += this.HandleViewAllVerticesIndicatorScaleChanged;
            this.m_FlowPaletteView.AllVerticesIndicatorSpeedChanged += this.HandleViewAllVerticesIndicatorSpeedChanged;
            this.m_FlowPaletteView.TransitionAllVerticesIndicatorColorsRequested += this.HandleViewTransitionAllVerticesIndicatorColorsRequested;
            this.m_FlowPaletteView.SelectedVerticesIndicatorColorChanged += this.HandleViewSelectedVerticesIndicatorColorChanged;
            this.m_FlowPaletteView.SelectedVerticesIndicatorScaleChanged += this.HandleViewSelectedVerticesIndicatorScaleChanged;
            this.m_FlowPaletteView.SelectedVerticesIndicatorSpeedChanged += this.HandleViewSelectedVerticesIndicatorSpeedChanged;
            this.m_FlowPaletteView.TransitionSelectedVerticesIndicatorColorsRequested += this.HandleViewTransitionSelectedVerticesIndicatorColorsRequested;
            this.m_FlowPaletteView.VisibleChanged += this.HandleViewVisibleChanged;
        }

        /// <summary>
        /// Unhooks the manager and the state first, then detaches from the current flow and
        /// disposes its aggregate styles, then unhooks the view and hides it.
        /// </summary>
        public void Dispose()
        {
            this.m_FlowManager.CurrentFlowChanged -= this.HandleManagerCurrentFlowChanged;
            this.m_FlowManipulationState.CurrentChanged -= this.HandleStateCurrentChanged;
            
            // Removing a handler that was never added is a no-op for C# events, so this also works
            // when the current flow was never attached or is null.
            this.DetachFromFlow(this.m_FlowManager.CurrentFlow);
            
            this.m_FlowPaletteView.FlowIndicatorSpacingChanged -= this.HandleViewFlowIndicatorSpacingChanged;
            this.m_FlowPaletteView.AllVerticesIndicatorColorChanged -= this.HandleViewAllVerticesIndicatorColorChanged;
            this.m_FlowPaletteView.AllVerticesIndicatorScaleChanged -= this.HandleViewAllVerticesIndicatorScaleChanged;
            this.m_FlowPaletteView.AllVerticesIndicatorSpeedChanged -= this.HandleViewAllVerticesIndicatorSpeedChanged;
            this.m_FlowPaletteView.TransitionAllVerticesIndicatorColorsRequested -= this.HandleViewTransitionAllVerticesIndicatorColorsRequested;
            this.m_FlowPaletteView.SelectedVerticesIndicatorColorChanged -= this.HandleViewSelectedVerticesIndicatorColorChanged;
            this.m_FlowPaletteView.SelectedVerticesIndicatorScaleChanged -= this.HandleViewSelectedVerticesIndicatorScaleChanged;
            this.m_FlowPaletteView.SelectedVerticesIndicatorSpeedChanged -= this.HandleViewSelectedVerticesIndicatorSpeedChanged;
            this.m_FlowPaletteView.TransitionSelectedVerticesIndicatorColorsRequested -= this.HandleViewTransitionSelectedVerticesIndicatorColorsRequested;
            this.m_FlowPaletteView.VisibleChanged -= this.HandleViewVisibleChanged;
            
            // The view is hidden after its VisibleChanged handler is removed, so hiding it here
            // cannot reach HandleViewVisibleChanged and call Exit on the manipulation state.
            this.m_FlowPaletteView.Visible = false;
        }
        
        /// <summary>
        /// Removes the handlers tied to the given flow (the old one, or the current one at dispose) and disposes its aggregate styles.
        /// </summary>
        private void DetachFromFlow(IFlow oldFlow)
        {
            // Null when there was no previous flow; the style cleanup below still runs in that
            // case.
            if (oldFlow != null)
            {
                oldFlow.Renamed -= this.HandleFlowRenamed;
                oldFlow.VertexAdded -= this.HandleFlowVertexAdded;
                oldFlow.VertexDeleting -= this.HandleFlowVertexDeleting;
                // Selection handlers are subscribed per vertex, so each one has to be removed
                // individually.
                foreach (IFlowVertex vertex in oldFlow.Vertices)
                {
                    vertex.IsSelectedChanged -= this.HandleFlowVertexIsSelectedChanged;
                }
            }
            
            if (this.m_FlowVisualizationStyle != null)
            {
                this.m_FlowVisualizationStyle.IndicatorSpacingChanged -= this.HandleFlowIndicatorSpacingChanged;
            }
            if (this.m_AllVisualizationStyle != null)
            {
                // Set to null after Dispose so a later detach with no flow attached skips it
                // instead of disposing it a second time.
                this.m_AllVisualizationStyle.Dispose();
                this.m_AllVisualizationStyle = null;
            }
            if (this.m_SelectedVisualizationStyle != null)
            {
                this.m_SelectedVisualizationStyle.Dispose();
                this.m_SelectedVisualizationStyle = null;
            }
        }
        
        /// <summary>
        /// Value1 is the previous flow and Value2 the new one. Detaching runs first so the old
        /// flow's handlers and aggregates are gone before new ones are created.
        /// </summary>
        private void HandleManagerCurrentFlowChanged(object sender, EventArgs<IFlow, IFlow> e)
        {
            this.DetachFromFlow(e.Value1);
            
            IFlow newFlow = e.Value2;
            // With no flow, name and spacing are set to null, while the six indicator lists get
            // empty arrays rather than null.
            if (newFlow == null)
            {
                this.m_FlowPaletteView.FlowName = null;
                this.m_FlowPaletteView.FlowIndicatorSpacing = null;
                this.m_FlowPaletteView.AllVerticesIndicatorColors = new Color[0];
                this.m_FlowPaletteView.AllVerticesIndicatorScales = new double[0];
                this.m_FlowPaletteView.AllVerticesIndicatorSpeeds = new double[0];
                this.m_FlowPaletteView.SelectedVerticesIndicatorColors = new Color[0];
                this.m_FlowPaletteView.SelectedVerticesIndicatorScales = new double[0];
                this.m_FlowPaletteView.SelectedVerticesIndicatorSpeeds = new double[0];
            }
            else
            {
                newFlow.Renamed += this.HandleFlowRenamed;
                newFlow.VertexAdded += this.HandleFlowVertexAdded;
                newFlow.VertexDeleting += this.HandleFlowVertexDeleting;
                this.m_FlowPaletteView.FlowName = newFlow.Name;
                // Kept in a field so the next detach can remove the spacing handler subscribed on
                // the following line.
                this.m_FlowVisualizationStyle = newFlow.VisualizationStyle;
                this.m_FlowVisualizationStyle.IndicatorSpacingChanged += this.HandleFlowIndicatorSpacingChanged;
                this.SetViewFlowIndicatorSpacing(this.m_FlowVisualizationStyle.IndicatorSpacing);
                // Both aggregates are built from FlowVisualizationStyle.Base and the new flow. The
                // view is filled from their current values right after subscribing, and later
                // changes arrive through the style handlers.
                this.m_AllVisualizationStyle = new VertexSelectionVisualizationStyle(FlowVisualizationStyle.Base, newFlow, AggregateVisualizationStyleKind.All);
                this.m_AllVisualizationStyle.IndicatorColorsChanged += this.HandleAllStyleIndicatorColorsChanged;
                this.m_AllVisualizationStyle.IndicatorScalesChanged += this.HandleAllStyleIndicatorScalesChanged;
                this.m_AllVisualizationStyle.IndicatorSpeedsChanged += this.HandleAllStyleIndicatorSpeedsChanged;
                this.m_FlowPaletteView.AllVerticesIndicatorColors = this.m_AllVisualizationStyle.IndicatorColors;
                this.m_FlowPaletteView.AllVerticesIndicatorScales = this.m_AllVisualizationStyle.IndicatorScales;
                this.m_FlowPaletteView.AllVerticesIndicatorSpeeds = this.m_AllVisualizationStyle.IndicatorSpeeds;
                this.m_SelectedVisualizationStyle = new VertexSelectionVisualizationStyle(FlowVisualizationStyle.Base, newFlow, AggregateVisualizationStyleKind.Selected);
                this.m_SelectedVisualizationStyle.IndicatorColorsChanged += this.HandleSelectedStyleIndicatorColorsChanged;
                this.m_SelectedVisualizationStyle.IndicatorScalesChanged += this.HandleSelectedStyleIndicatorScalesChanged;
                this.m_SelectedVisualizationStyle.IndicatorSpeedsChanged += this.HandleSelectedStyleIndicatorSpeedsChanged;
                this.m_FlowPaletteView.SelectedVerticesIndicatorColors = this.m_SelectedVisualizationStyle.IndicatorColors;
                this.m_FlowPaletteView.SelectedVerticesIndicatorScales = this.m_SelectedVisualizationStyle.IndicatorScales;
                this.m_FlowPaletteView.SelectedVerticesIndicatorSpeeds = this.m_SelectedVisualizationStyle.IndicatorSpeeds;
                
                // Every existing vertex is hooked here; vertices added later are hooked in
                // HandleFlowVertexAdded.
                foreach (IFlowVertex vertex in newFlow.Vertices)
                {
                    vertex.IsSelectedChanged += this.HandleFlowVertexIsSelectedChanged;
                }
            }
            
            // Runs for a null flow as well, resetting the count to 0.
            this.InitializeViewApplicableVertexCount(newFlow);
        }
        
        private void HandleStateCurrentChanged(object sender, EventArgs<CurrentFlowManipulationState, CurrentFlowManipulationState> e)
        {
            // Only PaletteAndPath shows the palette. If the view raises VisibleChanged in
            // response, HandleViewVisibleChanged calls Enter or Exit on this same state.
            bool isControlVisible = (e.Value2 == CurrentFlowManipulationState.PaletteAndPath);
            this.m_FlowPaletteView.Visible = isControlVisible;
        }
        
        /// <summary>
        /// This handler and the view handlers below rely on a current flow being attached, because
        /// the style fields they use are set only while a flow is attached.
        /// </summary>
        private void HandleViewFlowIndicatorSpacingChanged(object sender, EventArgs<double> e)
        {
            this.m_FlowVisualizationStyle.IndicatorSpacing = e.Value;
        }
        
        private void HandleViewAllVerticesIndicatorColorChanged(object sender, EventArgs<Color> e)
        {
            this.m_AllVisualizationStyle.SetIndicatorColor(e.Value);
        }
        
        private void HandleViewAllVerticesIndicatorScaleChanged(object sender, EventArgs<double> e)
        {
            this.m_AllVisualizationStyle.SetIndicatorScale(e.Value);
        }
        
        private void HandleViewAllVerticesIndicatorSpeedChanged(object sender, EventArgs<double> e)
        {
            this.m_AllVisualizationStyle.SetIndicatorSpeed(e.Value);
        }
        
        /// <summary>
        /// Color transitions go directly to the current flow rather than through the aggregate
        /// style, passing Value1 and Value2 in order.
        /// </summary>
        private void HandleViewTransitionAllVerticesIndicatorColorsRequested(object sender, EventArgs<Color, Color> e)
        {
            this.m_FlowManager.CurrentFlow.TransitionAllVerticesIndicatorColors(e.Value1, e.Value2);
        }
        
        private void HandleViewSelectedVerticesIndicatorColorChanged(object sender, EventArgs<Color> e)
        {
            this.m_SelectedVisualizationStyle.SetIndicatorColor(e.Value);
        }
        
        private void HandleViewSelectedVerticesIndicatorScaleChanged(object sender, EventArgs<double> e)
        {
            this.m_SelectedVisualizationStyle.SetIndicatorScale(e.Value);
        }
        
        private void HandleViewSelectedVerticesIndicatorSpeedChanged(object sender, EventArgs<double> e)
        {
            this.m_SelectedVisualizationStyle.SetIndicatorSpeed(e.Value);
        }
        
        private void HandleViewTransitionSelectedVerticesIndicatorColorsRequested(object sender, EventArgs<Color, Color> e)
        {
            this.m_FlowManager.CurrentFlow.TransitionSelectedVerticesIndicatorColors(e.Value1, e.Value2);
        }
        
        /// <summary>
        /// Showing the view calls Enter on the state and hiding it calls Exit, so the state follows
        /// visibility changes that start in the view.
        /// </summary>
        private void HandleViewVisibleChanged(object sender, EventArgs<bool> e)
        {
            if (e.Value)
            {
                this.m_FlowManipulationState.Enter();
            }
            else
            {
                this.m_FlowManipulationState.Exit();
            }
        }
        
        private void HandleFlowRenamed(object sender, EventArgs<string, string> e)
        {
            // Value2 carries the new name.
            this.m_FlowPaletteView.FlowName = e.Value2;
        }
        
        private void HandleFlowVertexAdded(object sender, EventArgs<IFlowVertex> e)
        {
            IFlowVertex vertex = e.Value;
            // A vertex that is already selected when added is counted at once; its later selection
            // changes are then tracked by the handler.
            if (vertex.IsSelected)
            {
                this.AdjustViewApplicableVertexCount(+1);
            }
            vertex.IsSelectedChanged += this.HandleFlowVertexIsSelectedChanged;
        }
        
        private void HandleFlowVertexDeleting(object sender, EventArgs<IFlowVertex> e)
        {
            IFlowVertex vertex = e.Value;
            // Subtracts only if the vertex is still selected, matching how it was counted.
            // Unhooking it stops a deleted vertex from shifting the count afterwards.
            if (vertex.IsSelected)
            {
                this.AdjustViewApplicableVertexCount(-1);
            }
            vertex.IsSelectedChanged -= this.HandleFlowVertexIsSelectedChanged;
        }
        
        private void HandleFlowIndicatorSpacingChanged(object sender, EventArgs<double?, double?> e)
        {
            this.SetViewFlowIndicatorSpacing(e.Value2);
        }
        
        private void SetViewFlowIndicatorSpacing(double? indicatorSpacing)
        {
            // A null spacing falls back to the base style, so the view always gets a number; for
            // example, null shows Base.IndicatorSpacing.
            this.m_FlowPaletteView.FlowIndicatorSpacing = indicatorSpacing ?? FlowVisualizationStyle.Base.IndicatorSpacing;
        }
        
        /// <summary>
        /// The style handlers here and below push only the new value (Value2) into the matching
        /// view list.
        /// </summary>
        private void HandleAllStyleIndicatorColorsChanged(object sender, EventArgs<IEnumerable<Color>, IEnumerable<Color>> e)
        {
            this.m_FlowPaletteView.AllVerticesIndicatorColors = e.Value2;
        }
        
        private void HandleAllStyleIndicatorScalesChanged(object sender, EventArgs<IEnumerable<double>, IEnumerable<double>> e)
        {
            this.m_FlowPaletteView.AllVerticesIndicatorScales = e.Value2;
        }
        
        private void HandleAllStyleIndicatorSpeedsChanged(object sender, EventArgs<IEnumerable<double>, IEnumerable<double>> e)
        {
            this.m_FlowPaletteView.AllVerticesIndicatorSpeeds = e.Value2;
        }
        
        private void HandleSelectedStyleIndicatorColorsChanged(object sender, EventArgs<IEnumerable<Color>, IEnumerable<Color>> e)
        {
            this.m_FlowPaletteView.SelectedVerticesIndicatorColors = e.Value2;
        }
        
        private void HandleSelectedStyleIndicatorScalesChanged(object sender, EventArgs<IEnumerable<double>, IEnumerable<double>> e)
        {
            this.m_FlowPaletteView.SelectedVerticesIndicatorScales = e.Value2;
        }
        
        private void HandleSelectedStyleIndicatorSpeedsChanged(object sender, EventArgs<IEnumerable<double>, IEnumerable<double>> e)
        {
            this.m_FlowPaletteView.SelectedVerticesIndicatorSpeeds = e.Value2;
        }
        
        private void HandleFlowVertexIsSelectedChanged(object sender, EventArgs<bool> e)
        {
            // True means newly selected (+1) and false newly deselected (-1); for example, 3
            // selected vertices with one deselected gives 2.
            this.AdjustViewApplicableVertexCount(e.Value ? +1 : -1);
        }
        
        private void InitializeViewApplicableVertexCount(IFlow newCurrentFlow)
        {
            // A full recount replaces any running value, so the count starts fresh for each flow.
            this.m_ApplicableVertexCount = (newCurrentFlow != null) ? CountSelected(newCurrentFlow.Vertices) : 0;
            this.SetViewApplicableVertexCount();
        }
        
        private void AdjustViewApplicableVertexCount(int adjustment)
        {
            this.m_ApplicableVertexCount += adjustment;
            this.SetViewApplicableVertexCount();
        }
        
        private void SetViewApplicableVertexCount()
        {
            this.m_FlowPaletteView.ApplicableVertexCount = this.m_ApplicableVertexCount;
        }
        
        /// <summary>
        /// Walks the whole sequence once and counts the vertices whose IsSelected is true; an empty
        /// sequence gives 0.
        /// </summary>
        private static int CountSelected(IEnumerable<IFlowVertex> vertices)
        {
            int selectedCount = 0;
            foreach (IFlowVertex vertex in vertices)
            {
                if (vertex.IsSelected)
                {
                    ++selectedCount;
                }
            }
            return selectedCount;
        }
    }
}
