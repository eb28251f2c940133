using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.PartGizmo
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Diagnostics;
    using Extensions;
    using Framework.Events;
    using Framework.ObjectManagement;
    using Framework.ObjectManagement.ConstraintManagement;
    using Framework.ObjectManagement.GuideManagement;
    using Framework.ObjectManagement.HierarchyManagement;
    using Framework.Utility;
    using N3DServices;
    using Events;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Animations;
    using RallaLia.Extensibility.KnowledgeObject.Configuration;
    using RallaLia.Extensibility.KnowledgeObject.Constraint;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.Extensibility.N3D;
    using Resources.Strings;

    /// <summary>
    /// This class creates a part manipulation gizmo at the middle point of the selected part collection,
    /// then deals with transformation when a gizmo piece is selected and translated.
    /// </summary>
    public class PartGizmo : IDisposable
    {
        #region Fields

        /// <summary>
        /// Tooltip timings are in milliseconds. The warning stays up for 8 seconds after a 50 ms
        /// delay.
        /// </summary>
        private static readonly int ConstraintWarningDuration = 8000;
        private static readonly int ConstraintWarningInitialDelay = 50;

        /// <summary>
        /// The color of the highlight shade for the part with which the gizmo is aligned.
        /// Hard coded to a deep shade of blue.
        /// </summary>
        private static readonly Color LastSelectedPartHighlight = Color.FromArgb(255, 0, 20, 255);

        private GizmoGeometry m_GizmoPieces;
        private string m_SelectedPiece;

        private KnowledgeObjectContextState m_PreviousContextState;
        private readonly KnowledgeObjectContext m_Context;
        private IKnowledgeObjectConfiguration m_CurrentConfiguration;
        private Control m_RenderCanvasControl;
        private RallaLia.PKM.Events.EventHub m_EventHub;
        private Guide m_GizmoGuide;
        private bool m_GuideActivated;
        private ToolTip m_ConstraintWarning;

        private IHierarchyNodeCollection m_SelectedNodes;
        private HierarchyPartNode m_LastSelectedNode;
        private IMatrix4x4 m_GizmoPlacement;
        private Point m_GizmoMouseDragPoint;
        private Dictionary<string, bool> m_PartMovedMap = new Dictionary<string, bool>();
        private bool m_IsMouseDown;
        private bool m_Enabled;

        #endregion

        #region Properties

        /// <summary>
        /// Whether the Gizmo is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                Invariant.ObjectNotNull(m_GizmoPieces, "m_GizmoPieces");
                return m_GizmoPieces.Visible;
            }
        }

        /// <summary>
        /// Whether the Gizmo is enabled.  If false, the tool is inactive.
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                Invariant.ObjectNotNull(m_Context, "m_Context");
                Invariant.ObjectNotNull(m_EventHub, "m_EventHub");

                if (m_Enabled != value)
                {
                    m_Enabled = value;

                    // Force what would happen if the enabled tool were changed to change
                    // the visibility of the gizmo and the render scene.
                    m_Context.SelectionController.BeginSelectionUpdate();
                    m_Context.SelectionController.EndSelectionUpdate();

                    if (!m_Enabled)
                    {
                        // Disabling the gizmo invalidates the whole view, so its pieces are
                        // redrawn away.
                        m_EventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
                    }
                    else // Remove the highlight guide when activating the gizmo.
                    {
                        m_EventHub.Events[typeof(GuideChanged)].Invoke(this, new GuideChanged.Arguments(
                                                                                 new GuideChanged.Arguments.Values(null))
                            );
                        m_Context.ActiveConfiguration.GuideIndicator.Visible = false;
                        m_EventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);

                    }
                    m_GizmoPieces.Visible = ShouldShowGizmo();
                }
            }
        }

        /// <summary>
        /// Whether an animation is playing.
        /// </summary>
        private bool IsAnimationPlaying
        {
            get
            {
                IKnowledgeObjectConfiguration config = m_Context.ActiveConfiguration;
                if (config == null)
                {
                    return false;
                }

                IAnimationManager manager = config.AnimationManager;
                if (manager == null)
                {
                    return false;
                }

                IPlayer player = manager.Player;
                if (player == null)
                {
                    return false;
                }
                return player.CurrentState == PlayerState.Playing;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Create a gizmo using the concrete KnowledgeObjectContext framework.
        /// </summary>
        /// <param name="context">The relevant context.</param>
        public PartGizmo(KnowledgeObjectContext context)
        {
            Precondition.ObjectNotNull(context, "context");

            m_Context = context;
            m_CurrentConfiguration = context.ActiveConfiguration;
            m_ConstraintWarning = new ToolTip
                {
                    InitialDelay = ConstraintWarningInitialDelay,
                    ShowAlways = true
                };

            m_EventHub = RallaLia.PKM.Events.EventHubController.Instance[m_Context.EventHubKey];

            m_RenderCanvasControl = m_Context.RenderCanvas as Control;
            m_PreviousContextState = m_Context.CurrentState;

            m_Context.ConfigurationInitialized += OnConfigurationInitialized;
            m_RenderCanvasControl.MouseMove += HandleRenderCanvasMouseMove;
            m_RenderCanvasControl.MouseDown += HandleRenderCanvasMouseDown;
            m_RenderCanvasControl.MouseUp += HandleRenderCanvasMouseUp;

            // With no configuration yet, registration waits for OnConfigurationInitialized, since
            // RegisterForConfigurationEvents asserts a live configuration.
            if (m_CurrentConfiguration != null)
            {
                RegisterForConfigurationEvents();
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Dispose of the Gizmo and unhooking event delegates.
        /// </summary>
        public void Dispose()
        {
            // Dispose undoes every subscription made in the constructor and in
            // RegisterForConfigurationEvents.
            UnregisterForConfigurationEvents();

            m_Context.ConfigurationInitialized -= OnConfigurationInitialized;
            m_RenderCanvasControl.MouseMove -= HandleRenderCanvasMouseMove;
            m_RenderCanvasControl.MouseDown -= HandleRenderCanvasMouseDown;
            m_RenderCanvasControl.MouseUp -= HandleRenderCanvasMouseUp;
        }

        /// <summary>
        /// Remove the gizmo from the rendering scene.  Redundant if not visible or enabled.
        /// </summary>
        public void RemoveFromScene()
        {
            Invariant.ObjectNotNull(m_GizmoPieces, "m_GizmoPieces");
            m_GizmoPieces.RemoveGizmoFromScene(m_Context.ActiveConfiguration.Workspace.Pixel3Scene);
        }

        /// <summary>
        /// Adds the gizmo to the rendering scene.  Redundant if visible or disabled.
        /// </summary>
        public void InsertIntoScene()
        {
            Invariant.ObjectNotNull(m_GizmoPieces, "m_GizmoPieces");
            m_GizmoPieces.ReinsertGizmoIntoScene(m_Context.ActiveConfiguration.Workspace.Pixel3Scene);
        }

        /// <summary>
        /// Subscribe to the events of interest this class handles.
        /// </summary>
        private void RegisterForConfigurationEvents()
        {
            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_CurrentConfiguration, "m_CurrentConfiguration");
            Invariant.Check(!m_Context.IsDisposed, "m_Context has been disposed.  Cannot register for events.");
            Invariant.Check(!m_CurrentConfiguration.IsDisposed, "m_CurrentConfiguration has been disposed.  Cannot register for events.");

            m_EventHub.RegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
            m_EventHub.RegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnHierarchyNodeMoved));
            m_EventHub.RegisterAsListenerForEvent(typeof(CameraTransformChanged), new CameraTransformChanged.Delegate(OnCameraTransformChanged));
            m_EventHub.RegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(OnContextStateChanged));
            m_EventHub.RegisterAsListenerForEvent(typeof(NodeVisibilityChanged), new NodeVisibilityChanged.Delegate(OnNodeVisibilityChanged));
            m_EventHub.RegisterAsListenerForEvent(typeof(GuideChanged), new GuideChanged.Delegate(OnGuideChanged));
        }

        /// <summary>
        /// Unsubscribe to all events.
        /// </summary>
        private void UnregisterForConfigurationEvents()
        {
            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");
            Invariant.ObjectNotNull(m_RenderCanvasControl, "m_RenderCanvasControl");

            // Nothing was registered if no configuration was ever set, so there is nothing to
            // remove.
            if (m_CurrentConfiguration != null)
            {
                m_EventHub.UnRegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
                m_EventHub.UnRegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnHierarchyNodeMoved));
                m_EventHub.UnRegisterAsListenerForEvent(typeof(CameraTransformChanged), new CameraTransformChanged.Delegate(OnCameraTransformChanged));
                m_EventHub.UnRegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(OnContextStateChanged));
                m_EventHub.UnRegisterAsListenerForEvent(typeof(NodeVisibilityChanged), new NodeVisibilityChanged.Delegate(OnNodeVisibilityChanged));
                m_EventHub.UnRegisterAsListenerForEvent(typeof(GuideChanged), new GuideChanged.Delegate(OnGuideChanged));
            }
        }

        /// <summary>
        /// Recalculate dynamic gizmo pieces on new configurations.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The arguments passed to the method.</param>
        private void OnConfigurationInitialized(object sender, EventArgs e)
        {
            // The geometry is rebuilt for each new configuration. Until this first runs,
            // m_GizmoPieces is null, and the handlers below assert on it.
            m_GizmoPieces = new GizmoGeometry(m_Context);

            // If the configuration exists, unregister and reregister:
            // the configuration has changed.
            if (m_CurrentConfiguration != null)
            {
                UnregisterForConfigurationEvents();
            }
            m_CurrentConfiguration = m_Context.ActiveConfiguration;
            RegisterForConfigurationEvents();
        }

        /// <summary>
        /// Set the gizmo's visibility when the context state changes.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The arguments from the context state.</param>
        private void OnContextStateChanged(object sender, ContextStateChanged.Arguments args)
        {
            Invariant.ObjectNotNull(m_GizmoPieces, "m_GizmoPieces");
            if (m_Enabled)
            {
                m_GizmoPieces.Visible = ShouldShowGizmo();
                // This will make sure guide constraint highlight disappear after mouse down on 
                // selected constraint geometry and start to rotate.
                // Because Rotation mode started by pixie, so MouseDown will not trigger highlight guide;
                // Because Manipulation start by tools, so MouseDown will not trigger calling directly;
                if (m_IsMouseDown && m_Context.ActiveConfiguration.GuideIndicator.Visible)
                {
                    if((args.ValueObject.OldState & KnowledgeObjectContextState.NoConstraintSelected) != 0 ||
                        m_Context.IsRotateCameraMode)
                    {
                        m_Context.ActiveConfiguration.GuideIndicator.Visible = false;
                        m_EventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
                    }
                }
            }
        }

        /// <summary>
        /// Set the gizmo's visibility when selection visibility changes.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The visibility change's arguments.</param>
        private void OnNodeVisibilityChanged(object sender, NodeVisibilityChanged.Arguments args)
        {
            if (m_Enabled)
            {
                m_GizmoPieces.Visible = ShouldShowGizmo();
            }
        }

        /// <summary>
        /// Handle the guide being changed: if it's set to a new guide other than 
        /// the one currently positioning the gizmo, disable the gizmo.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The arguments passed in the guide change.</param>
        private void OnGuideChanged(object sender, GuideChanged.Arguments args)
        {
            // Any other guide becoming active turns the gizmo off. Clearing the guide (null) or
            // re-raising this gizmo's own guide leaves it enabled.
            if (m_Context.ActiveGuide != null && m_Context.ActiveGuide != m_GizmoGuide)
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// Change selected nodes for later manipulation.  Shows or hides the gizmo.
        /// Resets the internal movement map for nodes if necessary.
        /// </summary>
        /// <param name="sender">the sender of the message.</param>
        /// <param name="args">The MessageEventArgs describing the changed selection.</param>
        private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments args)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_Context.HierarchyRoot, "HierarchyRoot");


            // Only selected part nodes count. The selection flag and the part-node flag are
            // combined, so a selected node that is not a part is skipped.
            m_SelectedNodes = m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.SelectedNodes
                & NodeCollector.Selector.PartNodes);

            // only reset map if the collection exists
            if (m_SelectedNodes != null)
            {
                ResetPartMovedMap();
            }

            // With an empty selection, the previous placement is kept, but ShouldShowGizmo hides
            // the gizmo.
            if (m_SelectedNodes.Count > 0)
            {
                // store this so we don't have to cast it every time the selection changes.
                m_LastSelectedNode = ((SelectionController)m_Context.SelectionController).LastSelectedPartNode;

                if (m_Enabled && m_LastSelectedNode != null)
                {
                    SetGizmoTransform();

                    // SetGizmoTransform can leave the placement null when it has never been
                    // computed, so it is only applied once it exists.
                    if (m_GizmoPlacement != null)
                    {
                        m_GizmoPieces.UpdateGizmoTransform(m_GizmoPlacement);
                    }
                }
            }

            m_GizmoPieces.Visible = ShouldShowGizmo();
        }

        /// <summary>
        /// Treat camera changes through arcball, pan and zoom, and keyboard shortcut as though
        /// the gizmo were rotating.
        /// </summary>
        /// <param name="sender">The object sending the message.</param>
        /// <param name="args">The arguments describing the camera change.</param>
        private void OnCameraTransformChanged(object sender, CameraTransformChanged.Arguments args)
        {
            Invariant.ObjectNotNull(m_GizmoPieces, "m_GizmoPieces");

            if (m_Enabled && m_GizmoPlacement != null)
            {
                m_GizmoPieces.UpdateGizmoTransform(m_GizmoPlacement);
            }
        }

        /// <summary>
        /// Handle when parts are moved to update the proper matrix or fetch the incoming matrix as
        /// necessary. 
        /// </summary>
        /// <param name="sender">The sender of the message.</param>
        /// <param name="args">The arguments describing the transform change.</param>
        private void OnHierarchyNodeMoved(object sender, HierarchyNodeMoved.Arguments args)
        {
            Precondition.ArgumentNotNull(args, "args");
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_GizmoPieces, "m_GizmoPieces");


            PartMovementType type = GetMovementType();

            switch (type)
            {
                case PartMovementType.GizmoDrag:
                    NodeMovedByGizmo(args);
                    break;
                case PartMovementType.DirectDrag:
                case PartMovementType.Programatic:
                    NodeMovedByOther(args);
                    break;
            }
        }

        /// <summary>
        /// Handles node movement when caused by the gizmo 
        /// </summary>
        /// <param name="args">event arg</param>
        private void NodeMovedByGizmo(HierarchyNodeMoved.Arguments args)
        {

            Precondition.ArgumentNotNull(args, "args");
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_GizmoPieces, "m_GizmoPieces");

            bool rot = GizmoMath.DidRotationOccur(args.ValueObject.OldTransformation.Clone(), args.ValueObject.NewTransformation.Clone());
            double height;
            var rmp = m_Context.RenderCanvas.CurrentInteractionController.Tool.CurrentMousePoint;
            var point = GizmoMath.ComputeWorldOffset(m_Context, m_GizmoMouseDragPoint, rmp);
            var newPosition = PartLocationCalculator.TranslateAlongAxis(N3DFactory.PrimitivesFactory.CreatePoint3D(m_GizmoGuide.TargetX, m_GizmoGuide.TargetY, m_GizmoGuide.TargetZ), m_GizmoGuide.GuideVector, point, out height);
            // With one selected part, every move event comes from that part, so the gizmo follows
            // each one.
            if (m_SelectedNodes.Count == 1)
            {
                if (rot)
                {
                    SetGizmoRotation();
                }
                else
                {
                    SetGizmoTranslation(newPosition);
                }
                m_GizmoPieces.UpdateGizmoTransform(m_GizmoPlacement);
                return;
            }

            // With several parts, each part raises its own move event. Only the last-selected
            // part's event updates the gizmo, so the placement is applied once per step rather
            // than once per part.
            if (args.ValueObject.Node.ID == ((SelectionController)m_Context.SelectionController).LastSelectedPartNode.ID)
            {
                if (rot)
                {
                    SetGizmoRotation();
                }
                else
                {
                    SetGizmoTranslation(newPosition);
                }
                m_GizmoPieces.UpdateGizmoTransform(m_GizmoPlacement);
            }
        }

        /// <summary>
        /// Handles movement when caused by something other than the gizmo.
        /// </summary>
        /// <param name="args">event argument</param>
        private void NodeMovedByOther(HierarchyNodeMoved.Arguments args)
        {
            Precondition.ArgumentNotNull(args, "args");
            Invariant.ObjectNotNull(m_GizmoPieces, "m_GizmoPieces");

            // Hide the gizmo while parts are dragged directly or by another tool. Mouse up
            // recomputes visibility.
            if (m_IsMouseDown)
            {
                m_GizmoPieces.Visible = false;
            }

            if (m_LastSelectedNode != null)
            {
                // With several parts, the gizmo is recomputed only after every selected part has
                // reported a move. Recomputing halfway would centre it on a mix of old and new
                // positions. The map is then cleared for the next group of moves.
                if (m_SelectedNodes.Count > 1)
                {
                    SetPartMoved(args.ValueObject.Node.ID);
                    if (CheckAllPartsMoved())
                    {
                        SetGizmoTransform();
                        m_GizmoPieces.UpdateGizmoTransform(m_GizmoPlacement);
                        ResetPartMovedMap();
                    }
                }
                else if (m_SelectedNodes.Count == 1)
                {
                    SetGizmoTransform();
                    m_GizmoPieces.UpdateGizmoTransform(m_GizmoPlacement);
                }
                else
                {
                    m_GizmoPieces.Visible = ShouldShowGizmo();
                }
            }
            else
            {
                m_GizmoPieces.Visible = ShouldShowGizmo();
            }
        }

        /// <summary>
        /// Determine the type of movement currently in action for the correct transformation
        /// handling to occur.
        /// </summary>
        /// <returns>The movement type.</returns>
        private PartMovementType GetMovementType()
        {
            // The order of these checks matters. With the guide active and the button down, this
            // is a gizmo drag. With the button down but no guide, the user is dragging parts
            // directly. With the button up, the move must come from code.
            if (!m_Enabled)
            {
                return PartMovementType.Unhandled;
            }

            if (m_IsMouseDown)
            {
                // m_GuideActivated is set only by ActivateGuide during hover, so a drag started
                // off the gizmo never counts as a gizmo drag.
                if (m_GuideActivated && m_LastSelectedNode != null)
                {
                    return PartMovementType.GizmoDrag;
                }

                if (m_SelectedNodes != null && m_SelectedNodes.Count > 0 && !m_GuideActivated)
                {
                    return PartMovementType.DirectDrag;
                }
            }
            else if (m_SelectedNodes != null)
            {
                return PartMovementType.Programatic;
            }
            return PartMovementType.Unhandled;
        }


        /// <summary>
        /// If something's been moved, perform recalcuation of transformation.  After all nodes
        /// are moved and registered, reset internal tracking of nodes moved.
        /// </summary>
        private void ResetPartMovedMap()
        {
            Invariant.ObjectNotNull(m_SelectedNodes, "m_SelectedNodes");
            Invariant.ObjectNotNull(m_PartMovedMap, "m_PartMovedMap");

            // Each selected part starts as not moved. A duplicate ID in the selection would make
            // Add throw.
            m_PartMovedMap.Clear();
            foreach (HierarchyPartNode node in m_SelectedNodes.Values)
            {
                m_PartMovedMap.Add(node.ID, false);
            }
        }

        /// <summary>
        /// Set the tracking of a node's movement.
        /// </summary>
        /// <param name="id">The id of the part which was moved.</param>
        private void SetPartMoved(string id)
        {
            Precondition.ArgumentNotNull(id, "id");
            Precondition.ArgumentNotEmpty(id, "id");
            Invariant.ObjectNotNull(m_PartMovedMap, "m_PartMovedMap");

            // The indexer adds an ID that is not in the map instead of throwing, so a move from a
            // part outside the selection still adds an entry.
            m_PartMovedMap[id] = true;
        }

        /// <summary>
        /// Check the internal tracking to see if all parts affected by the current transformation
        /// have been moved.
        /// </summary>
        /// <returns>Whether all parts affected by the current transformation have been moved.</returns>
        private bool CheckAllPartsMoved()
        {
            Invariant.ObjectNotNull(m_PartMovedMap, "m_PartMovedMap");

            // An empty map returns true.
            foreach (bool moved in m_PartMovedMap.Values)
            {
                if (!moved)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether the gizmo should be shown based on the current state, visibility,
        /// enabled status, and node collection in the KnowledgeObjectContext.
        /// </summary>
        /// <returns>whether the gizmo should be shown.</returns>
        private bool ShouldShowGizmo()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // View and mode checks come first. They hide the gizmo whatever the selection is.
            if (m_Context.IsInLineDrawingView || m_Context.IsInXRayView || m_Context.IsAnimationMode)
            {
                return false;
            }

            if (IsAnimationPlaying)
            {
                return false;
            }

            // If in calloutModes, gizmo should hide.
            if (m_Context.IsCalloutManipulationMode || m_Context.Is2DLineDrawingMode)
            {
                return false;
            }

            if (m_SelectedNodes == null)
            {
                return false;
            }

            // At least one selected node must be visible, and the workspace must contain the
            // selection. An empty collection therefore gives false.
            bool isVisible = false;
            foreach (IHierarchyNode node in m_SelectedNodes.Values)
            {
                if (node.Visible)
                {
                    isVisible = true;
                    break;
                }
            }

            bool containsRange = m_Context.PrimaryCanvas.TargetWorkspace.ContainsRange(m_SelectedNodes);

            // m_Enabled is checked last, so a disabled gizmo is never shown even if all other
            // conditions hold.
            return m_Enabled && isVisible && containsRange;
        }

        /// <summary>
        /// This method sets the matrix of the translation and rotation of the gizmo with respect
        /// the current orientation of the last of the selected parts. In move mode: This is so
        /// that the gizmo is always passed the transformation from its current state in the
        /// type of transformation being checked for.  In rotate mode: The rotation is set to
        /// that of the last-selected part, the translation is left untouched.
        /// </summary>
        private void SetGizmoTransform()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_SelectedNodes, "m_SelectedNodes");

            if (m_Enabled)
            {
                // The screen is refreshed before part transforms are read, so the placement uses
                // current positions. The rotation comes from the last-selected part and the
                // translation from the centre of the whole selection.
                m_Context.RenderCanvas.UpdateScreen();
                if (m_SelectedNodes.Count > 0 && m_LastSelectedNode != null)
                {
                    string pID = ((SelectionController)m_Context.SelectionController).LastSelectedPartNode.ID;
                    m_GizmoPlacement = GizmoMath.GetRotationOfPartCollection(m_SelectedNodes, pID);
                    m_GizmoPlacement.AddTranslation(GizmoMath.GetCenterPoint(m_SelectedNodes));
                }
            }
        }

        /// <summary>
        /// Set the gizmo orientation only.  Throw a precondition exception if the matrix isn't
        /// currently created.  Use SetGizmoTransform to create one in the first place (which is
        /// usually called elsewhere.
        /// </summary>
        private void SetGizmoRotation()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_SelectedNodes, "m_SelectedNodes");

            if (m_Enabled)
            {
                m_Context.RenderCanvas.UpdateScreen();
                if (m_SelectedNodes.Count > 0)
                {
                    Invariant.ObjectNotNull(m_GizmoPlacement, "m_GizmoPlacement");
                    string pID = ((SelectionController)m_Context.SelectionController).LastSelectedPartNode.ID;
                    // The current position is kept and only the orientation is rebuilt. A rotation
                    // about the gizmo centre must not move the gizmo.
                    IPoint3D curPoint = m_GizmoPlacement.Translation;
                    m_GizmoPlacement = GizmoMath.GetRotationOfPartCollection(m_SelectedNodes, pID);
                    m_GizmoPlacement.AddTranslation(curPoint);
                }
            }
        }

        /// <summary>
        /// Set the gizmo placement by adding the transformation. YOU MUST SET THE GIZMO PLACEMENT
        /// BEFORE USING THIS METHOD OTHERWISE AN INVARIANT IS THROWN!
        /// </summary>
        /// <param name="relative">Matrix to add to the current placement.</param>
        private void SetGizmoTranslation(IMatrix4x4 relative)
        {
            Precondition.ArgumentNotNull(relative, "relative");
            Invariant.ObjectNotNull(m_Context, "m_Context");

            if (m_Enabled)
            {
                m_Context.RenderCanvas.UpdateScreen();
                if (m_SelectedNodes.Count > 0)
                {
                    Invariant.ObjectNotNull(m_GizmoPlacement, "m_GizmoPlacement");
                    // The relative matrix is added to the placement, so the gizmo position builds
                    // up over the drag steps.
                    m_GizmoPlacement.AddTransform(relative);
                }
            }
        }

        /// <summary>
        /// Handle mouse down events on the render canvas and gizmo interactions.
        /// </summary>
        /// <param name="sender">The object sending the message.</param>
        /// <param name="e">The arguments of the mouse message.</param>
        private void HandleRenderCanvasMouseDown(object sender, MouseEventArgs e)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            m_IsMouseDown = true;
            if (!m_Enabled)
            {
                return;
            }

            // Dragging a gizmo piece is blocked while any enabled external constraint touches the
            // selected parts.
            if (m_SelectedPiece != "0")
            {
                m_GizmoMouseDragPoint = e.Location;

                ConstraintManager constraintManager = m_Context.ConstraintManager as ConstraintManager;
                Invariant.ObjectNotNull(constraintManager, "constraintManager");
                foreach (IConstraint constraint in constraintManager.ExternalConstraintsInSelectedParts)
                {
                    if (constraint.Enabled)
                    {
                        m_ConstraintWarning.Hide(Application.OpenForms[0]);
                        m_ConstraintWarning.Show(JulietApplicationStrings.ConstraintPartSelectionWarning, Application.OpenForms[0], e.Location, ConstraintWarningDuration);

                        // To prevent the first gizmo action which emminates from this particular event. 
                        MouseState state = e.ToMouseState();
                        m_Context.RenderCanvas.CurrentInteractionController.MouseUp(state);

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Respond to mouse moves.  Call the gizmo's "TryGizmoSelection" method 
        /// when necessary.
        /// </summary>
        /// <param name="sender">The object sending the message.</param>
        /// <param name="e">The arguments describing the movement.</param>
        private void HandleRenderCanvasMouseMove(object sender, MouseEventArgs e)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            if (m_Enabled)
            {
                // During a manipulation drag on a piece, the drag point follows the cursor, so
                // each offset is measured from the previous event.
                if (m_IsMouseDown && m_Context.IsManipulationMode && m_SelectedPiece != "0")
                {
                    if (e.Location != m_GizmoMouseDragPoint)
                    {
                        m_GizmoMouseDragPoint = e.Location;
                    }
                }

                string prevPieceSelected = m_SelectedPiece;
                m_SelectedPiece = m_GizmoPieces.TryGizmoSelection(e.Location, m_IsMouseDown);

                // This runs only on the step where the cursor leaves a gizmo piece. Otherwise the
                // guide would be cleared and the state restored on every move over empty space.
                if (m_SelectedPiece == "0" && m_SelectedPiece != prevPieceSelected)
                {
                    DeactivateGuide();
                    // The state saved before the gizmo took over is restored here. It is then read
                    // back, so the saved value matches whatever the context accepted.
                    m_Context.CurrentState = m_PreviousContextState;

                    m_PreviousContextState = m_Context.CurrentState;
                }

                // The mode switch and guide creation happen only on hover with the button up. This
                // keeps the axis fixed for the whole drag once the button is pressed.
                if (m_SelectedNodes.Count == 0 || m_IsMouseDown || m_SelectedPiece == "0")
                {
                    return;
                }

                SetGizmoAction();
                SetGizmoGuide();
            }
        }

        /// <summary>
        /// Handle mouse up events for gizmo interaction.
        /// </summary>
        /// <param name="sender">The sender of the message.</param>
        /// <param name="e">The arguments of the mouse message.</param>
        private void HandleRenderCanvasMouseUp(object sender, MouseEventArgs e)
        {
            m_IsMouseDown = false;
            if (m_GizmoPieces != null)
            {
                m_GizmoPieces.Visible = ShouldShowGizmo();
            }
        }

        /// <summary>
        /// Set the state of the context based on the gizmo's interactions with the mouse.
        /// </summary>
        private void SetGizmoAction()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");

            // The context state is recorded only while no gizmo guide is active. This keeps the
            // pre-gizmo state to restore when the cursor leaves the gizmo.
            if (!m_GuideActivated && m_PreviousContextState != m_Context.CurrentState)
            {
                m_PreviousContextState = m_Context.CurrentState;
            }

            if (m_SelectedPiece == m_GizmoPieces.XRingID ||
                m_SelectedPiece == m_GizmoPieces.YRingID ||
                m_SelectedPiece == m_GizmoPieces.ZRingID)
            {
                // Rotation mode is set only when not already active, inside a display lock, so the
                // mode change, hidden indicator and blocked part selection appear as one repaint.
                if (!m_Context.IsRotationMode)
                {
                    m_EventHub.Events[typeof(LockDisplay)].Invoke(this, null);
                    m_Context.SetRotationMode();
                    m_Context.ActiveConfiguration.GuideIndicator.Visible = false;
                    m_Context.PrimaryCanvas.AllowPartSelection = false;
                    m_EventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }
            }

            if (m_SelectedPiece == m_GizmoPieces.XArrowID ||
                m_SelectedPiece == m_GizmoPieces.YArrowID ||
                m_SelectedPiece == m_GizmoPieces.ZArrowID)
            {
                // Arrows switch to manipulation mode the same way the rings switch to rotation.
                if (!m_Context.IsManipulationMode)
                {
                    m_EventHub.Events[typeof(LockDisplay)].Invoke(this, null);
                    m_Context.SetManipulationMode();
                    m_Context.ActiveConfiguration.GuideIndicator.Visible = false;
                    m_Context.PrimaryCanvas.AllowPartSelection = false;
                    m_EventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Create a Guide if the one for this gizmo doesn't exist yet.
        /// </summary>
        private void SetGizmoGuide()
        {
            Invariant.ObjectNotNull(m_GizmoPlacement, "m_GizmoPlacement");

            // The guide is built once per hover. Rings and arrows of the same axis share that axis
            // guide, placed at the gizmo centre.
            if (!m_GuideActivated)
            {
                IPoint3D curPoint = m_GizmoPlacement.Translation;
                if (m_SelectedPiece == m_GizmoPieces.XRingID ||
                    m_SelectedPiece == m_GizmoPieces.XArrowID)
                {
                    MakeGuideX(curPoint);
                }
                else if (m_SelectedPiece == m_GizmoPieces.YRingID ||
                         m_SelectedPiece == m_GizmoPieces.YArrowID)
                {
                    MakeGuideY(curPoint);
                }
                else if (m_SelectedPiece == m_GizmoPieces.ZRingID ||
                         m_SelectedPiece == m_GizmoPieces.ZArrowID)
                {
                    MakeGuideZ(curPoint);
                }

                ActivateGuide(m_GizmoGuide);
            }
        }

        /// <summary>
        /// Create a guide named "No Selection" in the X axis.
        /// </summary>
        /// <param name="partLocation">the point to set the gizmo in the xyz axes.</param>
        private void MakeGuideX(IPoint3D partLocation)
        {
            Precondition.ObjectNotNull(partLocation, "partLocation");
            Invariant.ObjectNotNull(m_GizmoPlacement, "m_GizmoPlacement");

            // W = 0 makes this a direction. Only the placement's rotation applies, so the guide
            // points along the gizmo's local X axis rather than world X.
            IVector4 xvect = m_GizmoPlacement.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(1, 0, 0, 0));
            m_GizmoGuide = new Guide(JulietApplicationStrings.NoSelection, partLocation.X, partLocation.Y, partLocation.Z, N3DFactory.PrimitivesFactory.CreatePoint3D(xvect.X, xvect.Y, xvect.Z));
            return;
        }

        /// <summary>
        /// Create a guide named "No Selection" in the Y axis.
        /// </summary>
        /// <param name="partLocation">The partLocation to set the guide in.</param>
        private void MakeGuideY(IPoint3D partLocation)
        {
            Precondition.ObjectNotNull(partLocation, "partLocation");
            Invariant.ObjectNotNull(m_GizmoPlacement, "m_GizmoPlacement");

            IVector4 yvect = m_GizmoPlacement.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(0, 1, 0, 0));
            m_GizmoGuide = new Guide(JulietApplicationStrings.NoSelection, partLocation.X, partLocation.Y, partLocation.Z, N3DFactory.PrimitivesFactory.CreatePoint3D(yvect.X, yvect.Y, yvect.Z));
            return;
        }

        /// <summary>
        /// Create a Guide named "No Selection" in the Z axis.
        /// </summary>
        /// <param name="partLocation">The partLocation to set the guide in.</param>
        private void MakeGuideZ(IPoint3D partLocation)
        {
            Precondition.ObjectNotNull(partLocation, "partLocation");
            Invariant.ObjectNotNull(m_GizmoPlacement, "m_GizmoPlacement");

            IVector4 zvect = m_GizmoPlacement.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(0, 0, 1, 0));
            m_GizmoGuide = new Guide(JulietApplicationStrings.NoSelection, partLocation.X, partLocation.Y, partLocation.Z, N3DFactory.PrimitivesFactory.CreatePoint3D(zvect.X, zvect.Y, zvect.Z));
            return;
        }

        /// <summary>
        /// Deactivate the guide corresponding to this gizmo's internal guide.
        /// </summary>
        private void DeactivateGuide()
        {
            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");

            Guide guide = null;

            m_EventHub.Events[typeof(GuideChanged)].Invoke(this, new GuideChanged.Arguments(
                                                                     new GuideChanged.Arguments.Values(guide)));
            // Part selection is allowed again only when the gizmo guide is dropped. ActivateGuide
            // and SetGizmoAction block it.
            m_GuideActivated = false;
            m_Context.PrimaryCanvas.AllowPartSelection = true;
        }

        /// <summary>
        /// Activate the guide corresponding to this gizmo's internal guide.
        /// This is generally imposed on the Gizmo by moving/rotating it with the mouse button
        /// down over the last-selected piece.
        /// </summary>
        /// <param name="toActivate">The guide to activate.</param>
        private void ActivateGuide(Guide toActivate)
        {
            Precondition.ObjectNotNull(toActivate, "toActivate");
            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");

            // The guide change, indicator hiding and invalidation happen inside one display lock,
            // so they render together.
            m_EventHub.Events[typeof(LockDisplay)].Invoke(this, null);

            m_EventHub.Events[typeof(GuideChanged)].Invoke(this, new GuideChanged.Arguments(
                                                                     new GuideChanged.Arguments.Values(toActivate)));
            m_Context.ActiveConfiguration.GuideIndicator.Visible = false;
            m_EventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
            m_EventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            m_GuideActivated = true;
            m_Context.PrimaryCanvas.AllowPartSelection = false;
        }

        #endregion
    }
}
