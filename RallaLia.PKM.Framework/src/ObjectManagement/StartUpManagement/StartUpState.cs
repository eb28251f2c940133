/*
 * Captures the viewer state of a knowledge object into plain fields and later replays it onto a
 * context. SetData reads the live context into these fields: part transforms, selection and
 * visibility, background, view mode, clip planes, camera views, visible callouts, collapsed nodes,
 * enabled constraints and flows. LoadData pushes the same fields back, partly through direct
 * setters and partly by raising events on the event hub found through the context's EventHubKey.
 * The fields hold the state between the two calls, so a load is only meaningful once they have
 * been filled. Clip plane sets are deep-copied both when stored and when read, so the state never
 * shares them with the clipping manager. Dispose releases the image and collections when the state
 * is no longer needed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Reflection;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Flows.Core.StateReferences;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.Framework.ObjectManagement.StartUpManagement
{
    /// <summary>
    /// This class is used to hold and retrive start-up data of a knowledge object (.kpx file)
    /// </summary>
    public class StartUpState : IStartUpState
    {
        #region Constants

        /// <summary>
        /// Tolerance for the entries IsMatrixSimilar treats as translation, those in column 3 of
        /// rows 0 to 2; a saved part whose offsets there differ by up to 0.5 from its home location
        /// is not moved on load.
        /// </summary>
        private const double translationEpsilon = 500e-3;

        /// <summary>
        /// Tolerance for every other matrix entry in IsMatrixSimilar, including all of row 3 and
        /// the upper-left 3×3 block.
        /// </summary>
        private const double rotationEpsilon = 1e-5;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the nodes reference here.
        /// </summary>
        /// <value>Hierarchy reference collection.</value>
        public IDictionary<string, IHierarchyReference> HierarchyReferences
        {
            // Keyed by node ID. SetNodeReferenceData fills it and LoadNodeReferenceData looks each
            // hierarchy node up in it; a node with no entry is left untouched on load. The live
            // dictionary is returned, not a copy.
            get { return m_HierarchyReferenceCollection; }
        }

        internal float[] DValues
        {
            get { return m_DValuesOfClips; }
        }

        /// <summary>
        /// Gets the camera clip position.
        /// </summary>
        /// <value>Camera clips positions between 0 and 100.</value>
        internal double[] CameraPercentClips
        {
            get { return m_CameraClipValues; }
        }

        internal IPoint3D[] Normals
        {
            get { return m_NormalValuesOfClips; }
        }

        public IEmbeddedImage BackgroundImage
        {
            get { return m_BackgroundImage; }
            set { m_BackgroundImage = value; }
        }

        public string BackgroundImagePath
        {
            get { return m_BackgroundImagePath; }
            set { m_BackgroundImagePath = value; }
        }

        /// <summary>
        /// Both accessors go through CloneClipPlaneSets, so a caller gets its own copies, and later
        /// changes to the list it passed in or received never reach the stored sets. Reading
        /// requires a stored list, because cloning rejects null; the field is null until first
        /// assigned and again after Dispose.
        /// </summary>
        internal ArrayList ClipPlaneSets
        {
            get
            {
                return CloneClipPlaneSets(m_ClipPlaneSets);
            }
            set
            {
                m_ClipPlaneSets = CloneClipPlaneSets(value);
            }
        }

        internal StartUpDataManager.ViewStates ViewState
        {
            get { return m_ViewState; }
            set { m_ViewState = value; }
        }

        internal float? LineDrawingDetailLevel
        {
            get { return m_LineDrawingDetailLevel; }
            set { m_LineDrawingDetailLevel = value; }
        }

        internal ArrayList CurrentViews
        {
            get { return m_Views; }
        }

        public IViewReference ActiveView
        {
            get { return m_ActiveView; }
            set { m_ActiveView = value; }
        }

        public Color BackgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        internal bool BackgroundImageModified
        {
            get { return m_BackgroundImageModified; }
            set { m_BackgroundImageModified = value; }
        }

        public List<string> VisibleCalloutIds
        {
            get { return m_VisibleCalloutIds; }
            set { m_VisibleCalloutIds = value; }
        }

        /// <summary>
        /// Returns a read-only wrapper over the current list. SetCollapsedNodes and
        /// SetCollapsedNodeIds replace that list instead of clearing it, so a wrapper obtained
        /// earlier keeps showing the old IDs.
        /// </summary>
        internal ReadOnlyCollection<string> CollapsedNodeIds
        {
            get
            {
                return m_CollapsedNodeIds.AsReadOnly();
            }
        }

        /// <summary>
        /// Holds constraint IDs taken from constraint.ID, which LoadEnabledConstraints resolves
        /// through GetConstraintByID. The live list is returned.
        /// </summary>
        public List<string> EnabledConstraints
        {
            get { return m_EnabledConstraintsName; }
        }

        /// <summary>
        /// Scrub position per animated constraint ID, recorded only for constraints that were
        /// enabled. LoadEnabledConstraints applies an entry only when that constraint is found,
        /// re-enabled and still animated.
        /// </summary>
        public IDictionary<string, TimeSpan> AnimatedConstraints
        {
            get { return m_AnimatedConstraints; }
        }

        public bool ShowCalloutsInAcknowledgeMode
        {
             get { return m_ShowCalloutsInAcknowledgeMode; }
            set { m_ShowCalloutsInAcknowledgeMode = value; }
        }
       
        /// <summary>
        /// The field starts with a new FlowStateReferences and the setter rejects null, so the
        /// getter's check guards against the field being cleared by other means.
        /// </summary>
        public IFlowStateReferences FlowStateReferences
        {
            get
            {
                Invariant.ObjectNotNull(m_FlowStateReferences, "m_FlowStateReferences");
                return m_FlowStateReferences;
            }

            internal set
            {
                Precondition.ArgumentNotNull(value, "value");
                m_FlowStateReferences = value;
            }
        }

        #endregion

        #region Member Variables

        private IEmbeddedImage m_BackgroundImage;

        private string m_BackgroundImagePath;

        private ArrayList m_ClipPlaneSets;

        private StartUpDataManager.ViewStates m_ViewState;

        private bool m_BackgroundImageModified;

        private bool m_ShowCalloutsInAcknowledgeMode;

        private List<string> m_CollapsedNodeIds = new List<string>();

        private ArrayList m_Views = new ArrayList();

        /// <summary>
        /// Starts as a new view, so LoadCameraData has a view to apply even before SetCameraViews
        /// runs. Dispose sets it to null, which LoadCameraData tolerates.
        /// </summary>
        private IViewReference m_ActiveView = new ViewReference();

        private Dictionary<string, IHierarchyReference> m_HierarchyReferenceCollection =
            new Dictionary<string, IHierarchyReference>();

        /// <summary>
        /// Default background colour, used until SetBackgroundData copies the viewport's colour.
        /// </summary>
        private Color m_BackgroundColor = Color.FromArgb(45, 50, 55);

        private float[] m_DValuesOfClips = new float[6];

        /// <summary>
        /// Six entries alternating 0 and 100, inside the 0 to 100 range the property documents.
        /// </summary>
        private double[] m_CameraClipValues = new double[] { 0, 100.0, 0, 100.0, 0, 100.0 };

        private IPoint3D[] m_NormalValuesOfClips = new IPoint3D[6];

        private List<string> m_VisibleCalloutIds = new List<string>();

        /// <summary>
        /// Readonly, so Dispose only empties this list and the animated-constraint dictionary; it
        /// never nulls them.
        /// </summary>
        private readonly List<string> m_EnabledConstraintsName = new List<string>();

        private readonly IDictionary<string, TimeSpan> m_AnimatedConstraints = new Dictionary<string, TimeSpan>();

        /// <summary>
        /// Null means no detail level was captured, and LoadViewState then leaves the camera's
        /// outline detail as it is.
        /// </summary>
        private float? m_LineDrawingDetailLevel = null;

        private IFlowStateReferences m_FlowStateReferences = new FlowStateReferences();

        #endregion        

        #region Constructors

        public StartUpState()
        {
        }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Loads saved data to the 'empty' models that were created when the data was saved initially.
        /// </summary>
        /// <param name="context"></param>
        public void LoadData(IKnowledgeObjectContext context)
        {
            // The context is cast to KnowledgeObjectContext for the event hub key and for
            // background loading, so any other IKnowledgeObjectContext implementation fails with
            // an InvalidCastException.
            Precondition.ArgumentNotNull(context, "context");

            // Raise the events based on the saved data
            LoadCollapsedStates( ((KnowledgeObjectContext)context).EventHubKey);
            // Parts are moved, hidden and reselected before clipping, camera and constraints are
            // restored. Attachments are reinterpreted only after part transforms and constraint
            // states are back, so they read the restored locations. Flows come last.
            LoadNodeReferenceData(context);
            LoadBackgroundData((KnowledgeObjectContext)context);
            LoadViewState(context);
            LoadClipping(((KnowledgeObjectContext)context).EventHubKey);
            LoadCameraData(context);
            LoadCallouts(context);
            LoadEnabledConstraints(context);
            context.ActiveAttachments.InterpretUsingCurrentLocations();
            LoadFlows(context);
        }

        /// <summary>
        /// Sets data to the StartupState from the existing data of knowledge object.
        /// </summary>
        /// <param name="context"></param>
        public void SetData(IKnowledgeObjectContext context, IHierarchyNodeCollection collapsedNodes)
        {
            // Each Set call overwrites its own fields. The node reference, camera view, callout
            // and constraint collections are cleared or replaced first, so calling SetData again
            // does not pile up entries.
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(collapsedNodes, "collapsedNodes");

            // Set all the properties of the start-up state thereby representing the entire knowledge object data comprising of only the primitive types (thereby, serializable)
            SetNodeReferenceData(context);
            // Requires ActiveViewport to be a Viewport with a colour background, as checked in
            // SetBackgroundData.
            SetBackgroundData(context.ActiveViewport);            
            SetViewState(context);
            // Assigned through the ClipPlaneSets setter, which clones every set.
            SetClippingValues(context.ActiveConfiguration.ClippingDataManager);
            SetCameraViews(context.ActiveViewport.ActiveCamera);
            SetVisibleCallouts(context);
            SetCollapsedNodes(collapsedNodes);
            SetEnabledConstraints(context);
            SetFlows(context);
        }

        /// <summary>
        /// Sets node reference data after performing a recursive descent over the tree.
        /// </summary>
        /// <param name="context"></param>
        internal void SetNodeReferenceData(IKnowledgeObjectContext context)
        {
            // The clear is required because the recursion uses Dictionary.Add, which throws on an
            // ID still present from an earlier capture.
            m_HierarchyReferenceCollection.Clear();

            // Recursive descent.
            RecursiveSetNodeReferenceData(context.HierarchyRoot, context);
        }

        internal void SetCollapsedNodeIds(IEnumerable<string> nodeIds)
        {
            // Copies the IDs into a new list, so later changes to the passed sequence do not
            // affect the state. LoadData sends them out through the SetCollapsedNodes event.
            m_CollapsedNodeIds = new List<string>(nodeIds);
        }

        /// <summary>
        /// Cleans up.
        /// </summary>
        public void Dispose()
        {
            m_ActiveView = null;

            // First fully dispose of the embedded image and then null the reference to let the Garbage collector do its job.
            if (m_BackgroundImage != null)
            {
                // The image is disposed before the reference is dropped, because this state holds
                // its own clone from SetBackgroundData or its own evaluation image.
                m_BackgroundImage.Dispose();
                m_BackgroundImage = null;
            }

            if (m_ClipPlaneSets != null)
            {
                m_ClipPlaneSets.Clear();
                m_ClipPlaneSets = null;
            }

            if (m_HierarchyReferenceCollection != null)
            {
                m_HierarchyReferenceCollection.Clear();
                m_HierarchyReferenceCollection = null;
            }

            // The array keeps its six slots; only the point references are dropped.
            for (var i = 0; i < m_NormalValuesOfClips.Length; i++)
            {
                m_NormalValuesOfClips[i] = null;
            }

            if (m_Views != null)
            {
                m_Views.Clear();
                m_Views = null;
            }

            m_EnabledConstraintsName.Clear();
            m_AnimatedConstraints.Clear();
            
        }

        /// <summary>
        /// Go through all the hierarchy nodes which are affected and collect the locked assembly roots whose transformation has changed.
        /// </summary>
        /// <param name="affectedNodesToOldSnapToNodes">a mapping of the affected node to its old snap-to node</param>
        internal void UpdateRelativeTransformBasedOnNewSnapToNode(Hashtable affectedNodesToOldSnapToNodes)
        {
            // Gathers, without duplicates by ID, the locked-assembly roots affected by snap-to
            // changes. For each moved node it takes the root governing its old snap-to node and
            // the root governing the node itself. A locked node contributes its
            // LockedAssemblyRoot, and a node that is itself a locked-assembly root contributes
            // itself.
            var nodesWithChangedWorldTransform = new HierarchyNodeCollection();

            // Keys must be HierarchyNodeBase instances, because the foreach casts each one to that
            // type.
            foreach (HierarchyNodeBase nodeThatMoved in affectedNodesToOldSnapToNodes.Keys)
            {
                // If the node that's moved is not a node of type HierarchyBranchNode OR it contains at least one part node
                if (!(nodeThatMoved is HierarchyBranchNode) ||
                    ((HierarchyBranchNode)nodeThatMoved).Collect(NodeCollector.Selector.PartNodes).Count != 0)
                {
                    // If the table has no HierarchyNodeBase value for the node, the moved node
                    // stands in as its own old snap-to node. The checks below then look at the
                    // same node twice, and the Contains test stops a second add.
                    var oldSnapToNode = affectedNodesToOldSnapToNodes[nodeThatMoved] as HierarchyNodeBase ?? nodeThatMoved;

                    // Add the new snap-to node or the lock file root to the list of nodes needing an update.
                    if (oldSnapToNode.IsLocked)
                    {
                        IHierarchyBranchNode oldSnapToNodeLok = oldSnapToNode.LockedAssemblyRoot;
                        if (! nodesWithChangedWorldTransform.Contains(oldSnapToNodeLok.ID))
                        {
                            nodesWithChangedWorldTransform.Add(oldSnapToNodeLok);
                        }
                    }
                    else if (oldSnapToNode.IsRootOfLockedAssembly && !nodesWithChangedWorldTransform.Contains(oldSnapToNode.ID))
                    {
                        nodesWithChangedWorldTransform.Add(oldSnapToNode);
                    }

                    // Add the moved node to the list of nodes needing an update.
                    if (nodeThatMoved.IsLocked &&
                        !nodesWithChangedWorldTransform.Contains(nodeThatMoved.LockedAssemblyRoot.ID))
                    {
                        nodesWithChangedWorldTransform.Add(nodeThatMoved.LockedAssemblyRoot);
                    }
                    else if (nodeThatMoved.IsRootOfLockedAssembly && !nodesWithChangedWorldTransform.Contains(nodeThatMoved.ID))
                    {
                        nodesWithChangedWorldTransform.Add(nodeThatMoved);
                    }

                }
            }
        }

        /// <summary>
        /// Stores the background color of the graphic viewport and a clone of the background image if it exists.
        /// The image is marked as modified so that it is re-written to the KPX file.
        /// </summary>
        /// <param name="viewPort">Context.ActiveViewport</param>
        internal void SetBackgroundData(IViewport viewPort)
        {
            // Only the concrete Viewport type is accepted. Its background must be an
            // IColorBackground or the invariant fails; any image background is read separately
            // through GetImageBackground.
            Precondition.ArgumentNotNull(viewPort, "viewport");
            Precondition.Check((viewPort is Viewport), "Unsupported type");

            var viewportBackground = viewPort.Background as IColorBackground;
            Invariant.ObjectNotNull(viewportBackground, "viewportBackground");

            var backColor = viewportBackground.BackColor;
            Invariant.ObjectNotNull(backColor, "backColor");

            // Copies the four channels into a System.Drawing Color, the form LoadBackgroundData
            // hands back to SetNewColorBackGround.
            m_BackgroundColor = Color.FromArgb(backColor.Alpha, backColor.Red, backColor.Green, backColor.Blue);

            // dispose the image in m_BackgroundImage because it has been changed
            if (m_BackgroundImage != null)
            {
                // The old image is disposed here, and both branches below reassign the field, so
                // the disposed object is never kept.
                m_BackgroundImage.Dispose();
            }
            // Set the flag as true so that it can write over the embedded resource
            m_BackgroundImageModified = true;
            
            var image = viewPort.GetImageBackground();
            if (image != null)
            {                
                // A clone is kept rather than the viewport's own object, so the Dispose calls here
                // and in Dispose act only on this state's copy.
                BackgroundImage = image.Clone();                
            }
            else
            {
                // With no image background the stored image becomes null. The modified flag is
                // still set, so the absence of an image is recorded as a change too.
                BackgroundImage = null;
            }
        }

        /// <summary>
        /// Resolves each stored callout ID through the callout manager and skips IDs that no longer
        /// resolve. It then restores z order, visibility and acknowledgement through the event hub.
        /// Without a hub, nothing is applied.
        /// </summary>
        internal void LoadCallouts(IKnowledgeObjectContext context)
        {
             var callOutsToShow = new Dictionary<ICallout, bool>();
            var calloutBoxesToShow = new List<IGraphicDrawing>();
            var callOutsToAcknowledge = new List<ICallout>();

            foreach (var visibleCalloutId in m_VisibleCalloutIds)
            {
                var callout = context.CalloutManager.GetCallout(visibleCalloutId);
                if (callout != null)
                {
                    Invariant.ObjectNotNull(callout.CalloutBox, "callout.Model");
                    calloutBoxesToShow.Add(callout.CalloutBox); 
                    // Dictionary.Add throws if two stored IDs resolve to the same callout;
                    // SetVisibleCallouts keeps the list free of duplicate IDs.
                    callOutsToShow.Add(callout, true);
                    if (callout.IsAcknowledgeable)
                    {
                        callOutsToAcknowledge.Add(callout); 
                    } 
                }
            }

            var eventHub = EventHubController.Instance[((KnowledgeObjectContext)context).EventHubKey];
            if (eventHub != null)
            {
                // Restore the callout box z orders
                if (calloutBoxesToShow.Count > 0)
                {
                    // The boxes are passed in the order their IDs appear in the stored list, which
                    // is the order SetVisibleCallouts met them among the canvas's child controls.
                    eventHub.Events[typeof (SetZorder)].Invoke(this,
                                                               new SetZorder.Arguments(new SetZorder.Arguments.Values(
                                                                calloutBoxesToShow))); 
                }

                // Restore the callout visibility 
                if (callOutsToShow.Count > 0)
                {
                    eventHub.Events[typeof(ChangeCalloutVisibility)].Invoke(
                       this, new ChangeCalloutVisibility.Arguments(new ChangeCalloutVisibility.Arguments.Values(callOutsToShow, false, true))); 
                }
                
                // Acknowledgement is replayed only when the saved flag asks for it and at least
                // one restored callout is acknowledgeable.
                if (m_ShowCalloutsInAcknowledgeMode && callOutsToAcknowledge.Count > 0)
                {
                    context.CalloutManager.NotifyCalloutAcknowledgement(callOutsToAcknowledge,
                                                                        null,
                                                                        null);     
                }                                
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the hierarchy node collection on the models.
        /// </summary>
        /// <param name="context"></param>
        private void LoadNodeReferenceData(IKnowledgeObjectContext context)
        {
            // Event handling on the hub is suspended around the whole restore and resumed at the
            // end. When the key maps to no hub, neither happens and the restore runs unsuspended.
            var eventHub = EventHubController.Instance[((KnowledgeObjectContext)context).EventHubKey];
            if (eventHub != null)
                eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);

            IHierarchyNodeCollection selectedNodes = new HierarchyNodeCollection();

            // Selection changes are batched between BeginSelectionUpdate and EndSelectionUpdate.
            // Every node is deselected first, so only nodes saved as selected end up selected.
            context.SelectionController.BeginSelectionUpdate();
            context.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);

            var nodesToMove = new Hashtable();
            var nodesToHide = new ArrayList();
            // The recursion only collects. Moving, hiding and selecting happen afterwards in that
            // order, so the tree is not changed while it is being walked.
            RecursiveLoadNodeReferenceData(context.HierarchyRoot, context, ref selectedNodes,ref nodesToMove, ref nodesToHide);
            foreach (DictionaryEntry affNode in nodesToMove)
            {
                // Keys are part nodes and values are HierarchyReference instances, as queued by
                // RecursiveLoadNodeReferenceData; other reference types would fail this cast.
                SetWorldTransform((IHierarchyPartNode)affNode.Key, (HierarchyReference)affNode.Value);
            }

            // Hide the nodes that were saved as hidden.
            context.ActiveConfiguration.HierarchyDataManager.SetNodesVisibility(nodesToHide, false, false);
            ((IHierarchyNodeApply)selectedNodes).Apply(NodeModifier.Modifier.SelectNodes);
            context.SelectionController.EndSelectionUpdate();

            if (eventHub != null)
                eventHub.Events[typeof(ResumeHandling)].Invoke(this, null);
        }

        /// <summary>
        /// Part nodes are the leaves here: their saved entry decides moving, hiding and selection.
        /// Every other node is treated as a HierarchyBranchNode, and its children are visited in
        /// turn.
        /// </summary>
        private void RecursiveLoadNodeReferenceData(IHierarchyNode nodeToUpdate, IKnowledgeObjectContext context, ref IHierarchyNodeCollection selectedNodes, ref Hashtable nodesToMove, ref ArrayList nodesToHide)
        {
            IHierarchyReference reference = null;
            // A node without a saved entry leaves reference null, so its part is neither moved,
            // hidden nor selected.
            m_HierarchyReferenceCollection.TryGetValue(nodeToUpdate.ID, out reference);

            var cur = nodeToUpdate as IHierarchyPartNode;
            if (reference != null && cur != null)
            {
                // The saved transformation is added to a freshly created matrix and compared
                // against the part's WorldHomeLocation. Only parts outside IsMatrixSimilar's
                // tolerances are queued to move. For example, a 0.3 difference in a translation
                // entry leaves the part alone, while 0.6 queues it.
                IMatrix4x4 currentTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                currentTransform.AddTransform(reference.Transformation);

                if (!IsMatrixSimilar(cur.Part.WorldHomeLocation, currentTransform))
                {
                    nodesToMove.Add(cur, reference);
                }

            }

            if (cur != null)
            {
                if (reference != null)
                {
                    // Hidden and selected flags are only queued here; LoadNodeReferenceData
                    // applies them after the walk.
                    if (!reference.Visible)
                    {
                        nodesToHide.Add(nodeToUpdate);
                    }
                    if (reference.Selected)
                        selectedNodes.Add(nodeToUpdate);
                }
            }
            else
            {
                var curAsBranch = nodeToUpdate as HierarchyBranchNode;
                foreach (HierarchyNodeBase childNode in curAsBranch.Children.Values)
                {
                    RecursiveLoadNodeReferenceData(childNode, context, ref selectedNodes, ref nodesToMove,ref nodesToHide);
                }
            }
        }    

        /// <summary>
        /// Create a list of the IDs of the nodes that are collapsed.
        /// </summary>
        /// <param name="collapsedNodes"></param>
        private void SetCollapsedNodes(IHierarchyNodeCollection collapsedNodes)
        {
            Precondition.ArgumentNotNull(collapsedNodes, "collapsedNodes");

            // A new list replaces the old one, so read-only views handed out earlier keep the
            // previous IDs.
            m_CollapsedNodeIds = new List<string>();
            foreach (IHierarchyNode node in collapsedNodes.Values)
            {
                m_CollapsedNodeIds.Add(node.ID);

            }
        }

        /// <summary>
        /// Set the transformation matrix on a node
        /// </summary>
        /// <param name="nodeToUpdate">Hierarchy node to set</param>
        /// <param name="reference">Reference that contains the transformation matrix to set</param>
        private void SetWorldTransform(IHierarchyPartNode nodeToUpdate, HierarchyReference reference)
        {
            // Builds the change that takes the part from its current world transform to the saved
            // one: the inverse of the current WorldTransform, combined with the saved
            // transformation. If that product equals a freshly created matrix, the code treats the
            // part as already in place and applies nothing.
            IMatrix4x4 add = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            add.AddTransform(nodeToUpdate.Part.WorldTransform.Inverse());
            add.AddTransform(reference.Transformation);
            IMatrix4x4 identityMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            if (!add.Equals(identityMatrix))
            {
                // The change is added on top of the existing world transform rather than replacing
                // it, which is why the inverse of the current transform is folded in above.
                nodeToUpdate.Part.AddWorldTransform(add, true);
            }
        }

        private void RecursiveSetNodeReferenceData(IHierarchyNode nodeToSet, IKnowledgeObjectContext context)
        {
            // BeginNodeSetup and EndNodeSetup bracket every node, branches included, around the
            // visit of its subtree.
            nodeToSet.BeginNodeSetup();
            if (nodeToSet is HierarchyPartNode)
            {
                var cur = nodeToSet as HierarchyPartNode;
                var newReference = new HierarchyReference(cur.ID);
                // Capture stores WorldTransform; on load it is compared against WorldHomeLocation,
                // and the move is computed relative to WorldTransform.
                newReference.Transformation = cur.Part.WorldTransform;
                newReference.Selected = cur.Selected;
                // Only the isVisible property is serialized. This is to restore the cut parts correctly if part reference was removed.
                newReference.Visible = cur.Visible; 
                // Add throws on a repeated ID, which is why SetNodeReferenceData clears the
                // dictionary first.
                m_HierarchyReferenceCollection.Add(newReference.ID, newReference);
            }
            else if (nodeToSet is HierarchyBranchNode)
            {
                var curAsBranch = nodeToSet as HierarchyBranchNode;
                foreach (HierarchyNodeBase child in curAsBranch.Children.Values)
                {
                    RecursiveSetNodeReferenceData(child, context);
                }
            }
            nodeToSet.EndNodeSetup();
        }

        /// <summary>
        /// Custom views are read by increasing index until the camera returns its InvalidView
        /// marker. With two custom views, indices 0 and 1 yield views and index 2 yields
        /// InvalidView. m_Views then holds two entries and the loop ends.
        /// </summary>
        private void SetCameraViews(ICamera camera)
        {
            // Clear the list off all custom views
            m_Views.Clear();

            var index = 0; // Index of camera views.
            CameraViewProperties cameraViewProperties = camera.GetCustomView(index++);
            while (!camera.InvalidView.Equals(cameraViewProperties))
            {
                // Target is rebuilt from its coordinates, so the stored view holds its own point
                // rather than the camera's.
                var viewReferenceProperties = new ViewReference
                {
                    Latitude = cameraViewProperties.latitude,
                    Longitude = cameraViewProperties.longitude,
                    Rotation = cameraViewProperties.rotation,
                    Target =
                        N3DFactory.PrimitivesFactory.CreatePoint3D(cameraViewProperties.target.X,
                                                                   cameraViewProperties.target.Y,
                                                                   cameraViewProperties.target.Z),
                    Zoom = cameraViewProperties.zoom
                };

                m_Views.Add(viewReferenceProperties);
                cameraViewProperties = camera.GetCustomView(index++);
            }
            
            // The active view is a new ViewReference built from the camera's current orientation,
            // target and zoom. It replaces whatever view was loaded or captured before.
            m_ActiveView = new ViewReference()
            {
                Longitude = camera.Longitude,
                Latitude = camera.Latitude,
                Rotation = camera.Rotation,
                Target = N3DFactory.PrimitivesFactory.CreatePoint3D(camera.Target.X, camera.Target.Y, camera.Target.Z),
                Zoom = camera.Zoom
            };
        }

        private void SetClippingValues(IClippingDataManager dataManager)
        {
            // Goes through the ClipPlaneSets setter, so the manager's sets are deep-copied before
            // being stored.
            ClipPlaneSets = new ArrayList(dataManager.WorldClipsSets);
        }

        /// <summary>
        /// Checks run in priority order: X-ray wins over everything, and context with line drawing
        /// is tested before either one alone. A context that is in X-ray and context view at once
        /// is stored as XRay. One in context and line drawing, but not X-ray, becomes
        /// LineDrawingContext.
        /// </summary>
        private void SetViewState(IKnowledgeObjectContext context)
        {
            // Check whether we're in Xray mode
            if (context.IsInXRayView)
            {
                m_ViewState = StartUpDataManager.ViewStates.XRay;
            }
            else if (context.IsInContextView && context.IsInLineDrawingView)
            {
                m_ViewState = StartUpDataManager.ViewStates.LineDrawingContext;
            }
            else if (context.IsInContextView)
            {
                m_ViewState = StartUpDataManager.ViewStates.Context;
            }
            else if (context.IsInLineDrawingView)
            {
                m_ViewState = StartUpDataManager.ViewStates.LineDrawing;
            }
            else
            {
                m_ViewState = StartUpDataManager.ViewStates.Normal;
            }

            // The detail level is captured on every call, whichever view state was chosen above.
            m_LineDrawingDetailLevel = context.ActiveViewport.RenderViewport.ActiveCamera.OutlineSurfaceDetail;
        }

        private void SetVisibleCallouts(IKnowledgeObjectContext context)
        {
            // RenderCanvas must be a Windows Forms Control, and callout boxes are searched only
            // among its direct child controls.
            Precondition.Check((context.RenderCanvas is Control), "Unsupported type");

            m_VisibleCalloutIds.Clear();
            foreach (Control childControl in (context.RenderCanvas as Control).Controls)
            {
                var calloutBoxUi = childControl as ICalloutBoxUserInterface;
                // A box counts only when it belongs to a visible callout. The Contains check keeps
                // one entry per callout even when several boxes belong to it.
                if (calloutBoxUi != null 
                    && (calloutBoxUi.ParentCallout != null && (calloutBoxUi.ParentCallout.IsVisible)) 
                       && !m_VisibleCalloutIds.Contains(calloutBoxUi.ParentCallout.ID))
                {
                    m_VisibleCalloutIds.Add(calloutBoxUi.ParentCallout.ID);
                }
            }
        }

        private void LoadViewState(IKnowledgeObjectContext context)
        {
            // Each case changes only the Context, LineDrawing and XRayView bits of CurrentState
            // and leaves the other bits as they are. XRay, Context and LineDrawing clear the other
            // two modes and set their own. LineDrawingContext clears X-ray and sets both Context
            // and LineDrawing. Any other value leaves the state unchanged.
            switch (m_ViewState)
            {
                case StartUpDataManager.ViewStates.Normal:
                  // Normal clears Context, XRayView and LineDrawing.
                  context.CurrentState &= ~KnowledgeObjectContextState.Context;
                  context.CurrentState &= ~KnowledgeObjectContextState.LineDrawing;
                  context.CurrentState &= ~KnowledgeObjectContextState.XRayView;
                  break;
                case StartUpDataManager.ViewStates.XRay:
                    if (context.IsInContextView)
                        context.CurrentState &= ~KnowledgeObjectContextState.Context;
                    if (context.IsInLineDrawingView)
                        context.CurrentState &= ~KnowledgeObjectContextState.LineDrawing;
                    context.CurrentState |= KnowledgeObjectContextState.XRayView;
                    break;
                case StartUpDataManager.ViewStates.Context:
                    if (context.IsInXRayView)
                        context.CurrentState &= ~KnowledgeObjectContextState.XRayView;
                    context.CurrentState &= ~KnowledgeObjectContextState.LineDrawing;
                    context.CurrentState |= KnowledgeObjectContextState.Context;
                    break;
                case StartUpDataManager.ViewStates.LineDrawing:
                    if (context.IsInXRayView)
                        context.CurrentState &= ~KnowledgeObjectContextState.XRayView;
                    context.CurrentState &= ~KnowledgeObjectContextState.Context;
                    context.CurrentState |= KnowledgeObjectContextState.LineDrawing;
                    break;
                case StartUpDataManager.ViewStates.LineDrawingContext:
                    if (context.IsInXRayView)
                        context.CurrentState &= ~KnowledgeObjectContextState.XRayView;
                    // For LineDrawingContext XRay is cleared and both the Context and LineDrawing
                    // flags are set.
                    context.CurrentState |= KnowledgeObjectContextState.Context | KnowledgeObjectContextState.LineDrawing;
                    break;
                default:
                  break;
            }
            
            // Applied only when a level was captured; a null level keeps the camera's current
            // outline detail.
            if (m_LineDrawingDetailLevel.HasValue)
            {
                context.ActiveViewport.RenderViewport.ActiveCamera.OutlineSurfaceDetail = m_LineDrawingDetailLevel.Value;
            }
        }

        private void LoadCameraData(IKnowledgeObjectContext context)
        {
            // Only the active view is applied to the camera here; the stored custom views in
            // m_Views are not pushed back by this method.
            var camera = context.ActiveViewport.ActiveCamera;

            // Set properties
            if (m_ActiveView != null)
            {
                camera.Longitude = m_ActiveView.Longitude;
                camera.Latitude = m_ActiveView.Latitude;
                camera.Rotation = m_ActiveView.Rotation;
                camera.Zoom = m_ActiveView.Zoom;
                // The target is optional; without one the camera keeps its current target while
                // the other properties are still applied.
                if (m_ActiveView.Target != null)
                {
                    camera.Target = N3DFactory.PrimitivesFactory.CreatePoint3D(m_ActiveView.Target.X,
                        m_ActiveView.Target.Y, m_ActiveView.Target.Z);
                }
            }
        }
        
        /// <summary>
        /// Clears the current clipping and applies the saved world space clip plane sets.
        /// </summary>
        /// <param name="eventHubKey"></param>
        private void LoadClipping(object eventHubKey)
        {
            // Existing clipping is cleared first, so the saved plane sets replace it rather than
            // add to it. Without a hub, clipping is left unchanged.
            var eventHub = EventHubController.Instance[eventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(ClearClippingValues)].Invoke(this,
                  new ClearClippingValues.Arguments(new ClearClippingValues.Arguments.Values()));

                // ClipPlaneSets hands out clones, so handlers of this event cannot alter the
                // stored sets.
                eventHub.Events[typeof(SetWorldSpaceClipping)].Invoke(this,
                  new SetWorldSpaceClipping.Arguments(new SetWorldSpaceClipping.Arguments.Values(ClipPlaneSets))); 
            }
        }

        private void LoadCollapsedStates(object eventHubKey)
        {
            // Sends the read-only list of collapsed IDs; with no hub, the collapse state is not
            // restored.
            var eventHub = EventHubController.Instance[eventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(SetCollapsedNodes)].Invoke(this, 
                    new SetCollapsedNodes.Arguments(new SetCollapsedNodes.Arguments.Values(CollapsedNodeIds)));
            }
        }

        /// <summary>
        /// Sets the UI's with the background color and background image.
        /// </summary>
        /// <param name="context">The knowledge object of which background has to be set.</param>
        private void LoadBackgroundData(KnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            // The saved colour is always applied, even when an image background is set afterwards.
            context.ActiveViewport.SetNewColorBackGround(m_BackgroundColor);

            // In an evaluation build, the stored image is replaced by the evaluation picture from
            // this assembly's resources, whatever image was saved.
            if (context.AboutInformation.IsEvalVersion)
            {
                // Set evaluation/demo background image 
                var assembly = Assembly.GetExecutingAssembly();
                // GetManifestResourceStream returns null when no resource has that name, so
                // EvaluationPicture must match the embedded resource's full name exactly.
                var imageStream = assembly.GetManifestResourceStream(EvaluationPicture);

                m_BackgroundImage = new EmbeddedImage((Image)new Bitmap(imageStream), EvaluationPictureName);
                imageStream.Close();
                context.ActiveViewport.SetBackground(m_BackgroundImage);
            }
            else if (m_BackgroundImage != null)
            {
                context.ActiveViewport.SetBackground(m_BackgroundImage);
            }
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Test if two matrices are 'similar'.
        /// </summary>
        /// <param name="m1">matrix 1</param>
        /// <param name="m2">matrix 2</param>
        /// <returns>True if the matrices are both 'similar', false if not.</returns>
        private bool IsMatrixSimilar(IMatrix4x4 m1, IMatrix4x4 m2)
        {
            // Compares all sixteen entries by absolute difference. The break leaves only the inner
            // loop, but once areSimilar is false it never becomes true again, so the result
            // stands. For example, entry (0,3) differing by 0.3 passes against 0.5, while entry
            // (0,0) differing by 0.0001 fails against 1e-5.
            var areSimilar = true;
            for (var i = 0; i < 4; i++)
            {
                for (var j = 0; j < 4; j++)
                {
                    // Rows 0 to 2 of column 3 use the translation tolerance; row 3, including
                    // (3,3), and all other columns use the rotation tolerance.
                    var epsilon = (j == 3 && i != 3) ? translationEpsilon : rotationEpsilon;
                    if (System.Math.Abs(m1.Get(i, j) - m2.Get(i, j)) > epsilon)
                    {
                        areSimilar = false;
                        break;
                    }
                }
            }
            return areSimilar;
        }

        /// <summary>
        /// Sets the list of enabled contraints done by the user.
        /// </summary>
        /// <param name="context"></param>
        private void SetEnabledConstraints(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            // Both collections are cleared and rebuilt from the constraints enabled right now, so
            // disabled constraints leave no entry, animated ones included.
            m_EnabledConstraintsName.Clear();
            m_AnimatedConstraints.Clear();

            foreach (IConstraint constraint in context.ConstraintManager.AvailableConstraints)
            {
                if (constraint.Enabled)
                {
                    m_EnabledConstraintsName.Add(constraint.ID);
                    if (constraint is IAnimatedConstraint)
                    {
                        var animatedConstraint = constraint as IAnimatedConstraint;
                        // Dictionary.Add throws if two enabled animated constraints share an ID.
                        m_AnimatedConstraints.Add(animatedConstraint.ID, animatedConstraint.CurrentTime);
                    }
                }
            }
        }

        /// <summary>
        /// Enables the user constraints saved in the list.
        /// </summary>
        /// <param name="context"></param>
        private void LoadEnabledConstraints(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            // Every available constraint is disabled first, so any constraint missing from the
            // saved list ends up disabled.
            foreach (var constraint in context.ConstraintManager.AvailableConstraints)
            {
                constraint.Enabled = false;
            }

            foreach (var constraintName in m_EnabledConstraintsName)
            {
                // Saved IDs that no longer resolve to a constraint are skipped.
                var cons = context.ConstraintManager.GetConstraintByID(constraintName);
                if (cons != null)
                {
                    cons.Enabled = true;
                    if (cons is IAnimatedConstraint && m_AnimatedConstraints.ContainsKey(constraintName))
                    {
                        var animatedCons = cons as IAnimatedConstraint;
                        var scrubPosition = m_AnimatedConstraints[constraintName];
                        animatedCons.CurrentTime = scrubPosition;
                        // The saved time is applied even when it is out of range, but the
                        // constraint is active only between zero and the animation length, both
                        // inclusive. With a 10 s animation, a saved 4 s is active; 12 s or -1 s
                        // still sets the time but leaves it inactive.
                        var isActive = (scrubPosition <= animatedCons.Animation.Length && scrubPosition >= TimeSpan.Zero);
                        animatedCons.Active = isActive;                        
                    }
                }
            }
        }

        private void SetFlows(IKnowledgeObjectContext context)
        {
            // The mapper turns the active configuration's flow manager into a set of flow state
            // references; the property setter rejects a null result.
            var mapper = new FlowStateReferencesMapper();
            IFlowManager flowManager = context.ActiveConfiguration.FlowManager;
            FlowStateReferences = mapper.Map(flowManager);
        }

        private void LoadFlows(IKnowledgeObjectContext context)
        {
            var eventHub = EventHubController.Instance[context.EventHubKey];
            // Unlike the other loaders, a missing event hub fails the precondition here instead of
            // being skipped. The key is read from the interface without casting.
            Precondition.ObjectNotNull(eventHub, "eventHub");

            eventHub.Events[typeof(ApplyFlowStateReferences)].Invoke(this,
                new ApplyFlowStateReferences.Arguments(new ApplyFlowStateReferences.Arguments.Values(FlowStateReferences)));
        }

        /// <summary>
        /// Creates a deep copy of the given collection of clip plane sets.
        /// </summary>
        /// <param name="clipPlaneSets"></param>
        private static ArrayList CloneClipPlaneSets(ArrayList clipPlaneSets)
        {
            // A null list fails the precondition. Each element is cast to ClipPlaneSet, so any
            // other element type throws InvalidCastException, and each set is cloned into a new
            // list. An empty list gives a new empty list.
            Precondition.ArgumentNotNull(clipPlaneSets, "clipPlaneSets");

            var result = new ArrayList();

            foreach (ClipPlaneSet i in clipPlaneSets)
            {
                result.Add(i.Clone());
            }

            return result;
        }

        #endregion

        #region Constants
        /// <summary>
        /// Full manifest resource name that LoadBackgroundData opens for the evaluation picture.
        /// </summary>
        private static readonly string EvaluationPicture = "RallaLia.PKM.Framework.Resources.Images.EvaluationNote.EvaluationNote.jpg";
        /// <summary>
        /// Name given to the EmbeddedImage built from the evaluation resource.
        /// </summary>
        private static readonly string EvaluationPictureName = "EvaluationNote.jpg";
        #endregion        
    }
}
