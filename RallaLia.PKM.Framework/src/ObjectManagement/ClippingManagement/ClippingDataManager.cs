using System;
using System.Collections;
using System.Collections.Generic;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.ClippingManagement
{
    /// <summary>
    /// Implements the <see cref="T:RallaLia.Extensibility.KnowledgeObject.Configuration.IClippingDataManager"/>.
    /// </summary>
    public class ClippingDataManager : SimpleEventAwareBase, IClippingDataManager
    {
        #region Static Fields

        /// <summary>
        /// Padding added on every side of a part's box before its corners are taken, so the corners
        /// lie slightly outside the scaled extent. With a local scale of 2 and a width of 10, the X
        /// corners sit at ±(2·10/2 + 0.5) = ±10.5 instead of ±10.
        /// </summary>
        private static readonly double ScaleTolerence = 0.5;

        #endregion

        #region Fields

        /// <summary>
        /// Cleared by Dispose; any later call that reaches the context then fails.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// Holds IClipPlaneSet objects. Every part is clipped again from this list, so a set added
        /// here has no effect until ApplyAllClippingPlanes or SetClippingPlanesForPart runs.
        /// </summary>
        private ArrayList m_WorldClipsSets = new ArrayList();
        /// <summary>
        /// Rebuilt on each full apply. A part is listed only if at least one plane was actually
        /// added to it.
        /// </summary>
        private HierarchyNodeCollection m_ClippedParts = new HierarchyNodeCollection();

        /// <summary>
        /// Controls kept in step after each apply. Duplicates are rejected when a control is added.
        /// </summary>
        private List<CrossSectionControl> m_CrossSectionControlsToSync = new List<CrossSectionControl>();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of the <see cref="T:RallaLia.PKM.Framework.ObjectManagement.ClippingManagement.ClippingDataManager"/> class.
        /// </summary>
        /// <param name="eventHubKey">The key used to reference the current event hub.</param>
        /// <param name="context">The <see cref="T:RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext"/> where this instance operates.</param>
        /// <remarks>
        /// <para>
        /// <paramref name="context"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="context"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        public ClippingDataManager(object eventHubKey, IKnowledgeObjectContext context)
        {
            // Registration needs the key, so it is checked before the hub is touched.
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            Precondition.ArgumentNotNull(context, "context");

            m_Context = context;

            // Registration comes last, so a handler can only fire once m_Context is set.
            this.RegisterForEventNotification(eventHubKey);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the collection of world <see cref="T:RallaLia.Extensibility.KnowledgeObject.Clipping.IClipPlaneSet"/>.
        /// </summary>
        /// <value>
        /// The list of <see cref="T:RallaLia.Extensibility.KnowledgeObject.Clipping.IClipPlaneSet"/>, which may or may not be empty.
        /// </value>
        public ArrayList WorldClipsSets
        {
            get
            {
                // The live list is returned, not a copy. Callers that change it must then call
                // UpdateWorldClipping to re-clip the parts.
                return this.m_WorldClipsSets;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="T:RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeCollection"/> that contains all the 
        /// clipped parts.
        /// </summary>
        /// <value>
        /// The <see cref="T:RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection"/>, which may or may not be empty.
        /// </value>
        public IHierarchyNodeCollection ClippedParts
        {
            get
            {
                return this.m_ClippedParts;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Interpolates the specified two clipping sets.
        /// </summary>
        /// <param name="startClippingSets">The clipping set represents the start point in interpolation.</param>
        /// <param name="endClippingSets">The clipping set represents the end point in interpolation.</param>
        /// <param name="interpolationPoint">The interpolation point. The value is between 0 and 1. 
        /// The smaller the value is, the result set is closer to <paramref name="startClippingSets"/>.
        /// Conversely, the result is closer to <paramref name="endClippingSets"/>.</param>
        /// <returns>
        /// Returns the result of interpolated <see cref="T:System.Collections.ArrayList"/>, which may or may not be empty.
        /// </returns>
        public ArrayList InterpolateClipping(ArrayList startClippingSets, ArrayList endClippingSets, Double interpolationPoint)
        {
            // Either list may be empty. Two empty lists give an empty result.
            Precondition.ArgumentNotNull(startClippingSets, "startClippingSets");
            Precondition.ArgumentNotNull(endClippingSets, "endClippingSets");
            Precondition.ArgumentRange(interpolationPoint >= 0 && interpolationPoint <= 1, "interpolationPoint");

            // Used as the environment for interpolated sets whose source set has no
            // EnvironmentData.
            IClipEnvironment currentEnvironment = new ClipEnvironment(this.m_Context, ClippingMode.Volume, null);

            ArrayList interpolatedSets = new ArrayList();
            ArrayList processedPlanes = new ArrayList();

            // The start sets are walked first and the end sets second. Normals found only in the
            // end sets are still interpolated, and processedPlanes makes sure each normal is
            // handled only once across both passes.
            this.InterpolatePlanesInClipSets(startClippingSets,
                                             startClippingSets,
                                             endClippingSets,
                                             interpolationPoint,
                                             interpolatedSets,
                                             processedPlanes,
                                             currentEnvironment);

            this.InterpolatePlanesInClipSets(endClippingSets,
                                             startClippingSets,
                                             endClippingSets,
                                             interpolationPoint,
                                             interpolatedSets,
                                             processedPlanes,
                                             currentEnvironment);

            // Each result set holds one plane with one interpolated DValue, plus the parts that
            // share that value.
            return interpolatedSets;
        }

        /// <summary>
        /// Sets the world clipping for the specified <see cref="T:RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode"/>.
        /// </summary>
        /// <param name="partNode">The specified <see cref="T:RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode"/>.</param>
        /// <remarks>
        /// <para>
        /// <paramref name="partNode"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="partNode"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        public void SetWorldClippingForNode(IHierarchyPartNode partNode)
        {
            Precondition.ArgumentNotNull(partNode, "partNode");

            // Only this part is rebuilt. ClippedParts may gain this part, but it is never cleared
            // here.
            this.SetClippingPlanesForPart(partNode);
        }

        /// <summary>
        /// Updates the world clipping.
        /// </summary>
        public void UpdateWorldClipping()
        {
            // The cross-section controls are not synced here, but the view is still invalidated.
            this.ApplyAllClippingPlanes(null, false);
        }

        #endregion

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public override void Dispose()
        {
            // The null checks make a second Dispose call harmless. After Dispose, any method that
            // reads these fields fails.
            if (m_WorldClipsSets != null)
            {
                m_WorldClipsSets.Clear();
                m_WorldClipsSets = null;
            }

            if (m_CrossSectionControlsToSync != null)
            {
                m_CrossSectionControlsToSync.Clear();
                m_CrossSectionControlsToSync = null;
            }

            m_Context = null;

            // Runs last, after the fields are released.
            base.Dispose();
        }

        #region Internal And Hack Methods

        /// <summary>
        /// Returns the 8 corners of the part's box in the coordinates given by
        /// TransformationMatrixLocal. Each half-extent is LocalScale·Size/2, plus ScaleTolerence on
        /// the outward side, with w = 1 so the point is translated.
        /// </summary>
        internal static List<IVector4> GetBoundingCornerPoints(IVPixelCube vpc)
        {
            Precondition.ArgumentNotNull(vpc, "vpc");
            List<IVector4> points = new List<IVector4>();
            IMatrix4x4 vpcTransformation = vpc.TransformationMatrixLocal;
            Diagnostics.Invariant.ObjectNotNull(vpcTransformation, "vpcTransformation");

            // Corners are ordered with X changing fastest, then Y, then Z, starting from (-,-,-).
            // A caller that takes min/max over all eight does not depend on this order.
            points.Add(vpcTransformation.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(-vpc.LocalScale.X * vpc.Size.Width / 2d - ClippingDataManager.ScaleTolerence, -vpc.LocalScale.Y * vpc.Size.Height / 2d - ClippingDataManager.ScaleTolerence, -vpc.LocalScale.Z * vpc.Size.Depth / 2d - ClippingDataManager.ScaleTolerence, 1)));
            points.Add(vpcTransformation.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(vpc.LocalScale.X * vpc.Size.Width / 2d + ClippingDataManager.ScaleTolerence, -vpc.LocalScale.Y * vpc.Size.Height / 2d - ClippingDataManager.ScaleTolerence, -vpc.LocalScale.Z * vpc.Size.Depth / 2d - ClippingDataManager.ScaleTolerence, 1)));
            points.Add(vpcTransformation.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(-vpc.LocalScale.X * vpc.Size.Width / 2d - ClippingDataManager.ScaleTolerence, vpc.LocalScale.Y * vpc.Size.Height / 2d + ClippingDataManager.ScaleTolerence, -vpc.LocalScale.Z * vpc.Size.Depth / 2d - ClippingDataManager.ScaleTolerence, 1)));
            points.Add(vpcTransformation.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(vpc.LocalScale.X * vpc.Size.Width / 2d + ClippingDataManager.ScaleTolerence, vpc.LocalScale.Y * vpc.Size.Height / 2d + ClippingDataManager.ScaleTolerence, -vpc.LocalScale.Z * vpc.Size.Depth / 2d - ClippingDataManager.ScaleTolerence, 1)));
            points.Add(vpcTransformation.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(-vpc.LocalScale.X * vpc.Size.Width / 2d - ClippingDataManager.ScaleTolerence, -vpc.LocalScale.Y * vpc.Size.Height / 2d - ClippingDataManager.ScaleTolerence, vpc.LocalScale.Z * vpc.Size.Depth / 2d + ClippingDataManager.ScaleTolerence, 1)));
            points.Add(vpcTransformation.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(vpc.LocalScale.X * vpc.Size.Width / 2d + ClippingDataManager.ScaleTolerence, -vpc.LocalScale.Y * vpc.Size.Height / 2d - ClippingDataManager.ScaleTolerence, vpc.LocalScale.Z * vpc.Size.Depth / 2d + ClippingDataManager.ScaleTolerence, 1)));
            points.Add(vpcTransformation.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(-vpc.LocalScale.X * vpc.Size.Width / 2d - ClippingDataManager.ScaleTolerence, vpc.LocalScale.Y * vpc.Size.Height / 2d + ClippingDataManager.ScaleTolerence, vpc.LocalScale.Z * vpc.Size.Depth / 2d + ClippingDataManager.ScaleTolerence, 1)));
            points.Add(vpcTransformation.Multiply(N3DFactory.PrimitivesFactory.CreateVector4(vpc.LocalScale.X * vpc.Size.Width / 2d + ClippingDataManager.ScaleTolerence, vpc.LocalScale.Y * vpc.Size.Height / 2d + ClippingDataManager.ScaleTolerence, vpc.LocalScale.Z * vpc.Size.Depth / 2d + ClippingDataManager.ScaleTolerence, 1)));

            return points;
        }

        /// <summary>
        /// Sets the clip plane set directly. In this case, the updated clip plane sets are only added to the 
        /// m_WorldClipSets field and other properties are not used.
        /// </summary>
        /// <param name="source">The <see cref="T:RallaLia.PKM.Framework.UserInterface.CrossSectionControl"/> that contains the current settings of
        /// crosssection.</param>
        /// <param name="clipPlaneSetToUpdate">The <see cref="T:RallaLia.Extensibility.KnowledgeObject.Clipping.IClipPlaneSet"/> to update.</param>
        internal void SetClipPlaneSetDirectly(CrossSectionControl source, IClipPlaneSet clipPlaneSetToUpdate)
        {
            // Adding the same set twice is skipped. This lets a control push an edited set that is
            // already listed and simply re-apply.
            if (!m_WorldClipsSets.Contains(clipPlaneSetToUpdate))
            {
                this.m_WorldClipsSets.Add(clipPlaneSetToUpdate);
            }

            // Passing source makes every other control copy from this one, while the source
            // control itself is left alone.
            this.ApplyAllClippingPlanes(source, true);
        }

        /// <summary>
        /// Removes the clip plane set directly.
        /// </summary>
        /// <param name="source">The <see cref="T:RallaLia.PKM.Framework.UserInterface.CrossSectionControl"/> that contains the current settings of
        /// crosssection.</param>
        /// <param name="clipPlaneSetToRemove">The <see cref="T:RallaLia.Extensibility.KnowledgeObject.Clipping.IClipPlaneSet"/> to remove.</param>
        /// <remarks>
        /// <para>
        /// <paramref name="clipPlaneSetToRemove"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="clipPlaneSetToRemove"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        internal void RemoveClipPlaneSetDirectly(CrossSectionControl source, IClipPlaneSet clipPlaneSetToRemove)
        {
            // Removing a set that is not in the list only triggers a re-apply.
            Precondition.ArgumentNotNull(clipPlaneSetToRemove, "clipPlaneSetToRemove");

            this.m_WorldClipsSets.Remove(clipPlaneSetToRemove);
            this.ApplyAllClippingPlanes(source, true);
        }

        /// <summary>
        /// Adds a <see cref="CrossSectionControl"/> to synchronize with world coordinate system.
        /// </summary>
        /// <param name="crossSectionControl">The <see cref="CrossSectionControl"/> to be synchronized.</param>
        /// <remarks>
        /// <para>
        /// <paramref name="crossSectionControl"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="crossSectionControl"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        internal void AddCrossSectionControlToSync(CrossSectionControl crossSectionControl)
        {
            Precondition.ArgumentNotNull(crossSectionControl, "crossSectionControl");

            // Fails after Dispose, because the list has been set to null.
            Invariant.ObjectNotNull(m_CrossSectionControlsToSync, "m_CrossSectionControlsToSync");
            if (!this.m_CrossSectionControlsToSync.Contains(crossSectionControl))
            {
                this.m_CrossSectionControlsToSync.Add(crossSectionControl);
            }
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        /// <param name="eventHub">The event hub.</param>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);
            // These must match the three unregistrations below, type for type and delegate for
            // delegate.
            eventHub.RegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnNodeMoved));
            eventHub.RegisterAsListenerForEvent(typeof(SetWorldSpaceClipping), new SetWorldSpaceClipping.SetWorldSpaceClippingDelegate(this.OnSetWorldSpaceClipping));
            eventHub.RegisterAsListenerForEvent(typeof(ClearClippingValues), new ClearClippingValues.Delegate(this.OnClearClippingValues));
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        /// <param name="eventHub">The event hub.</param>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);
            // A fresh delegate to the same method compares equal, so it can remove the one
            // registered earlier.
            eventHub.UnRegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnNodeMoved));
            eventHub.UnRegisterAsListenerForEvent(typeof(SetWorldSpaceClipping), new SetWorldSpaceClipping.SetWorldSpaceClippingDelegate(this.OnSetWorldSpaceClipping));
            eventHub.UnRegisterAsListenerForEvent(typeof(ClearClippingValues), new ClearClippingValues.Delegate(this.OnClearClippingValues));
        }

        #endregion

        #region Private Event Handler Methods

        private void OnClearClippingValues(object sender, ClearClippingValues.Arguments args)
        {
            this.ClearsAllClippingPlanes();
        }

        private void OnSetWorldSpaceClipping(object sender, SetWorldSpaceClipping.Arguments args)
        {
            Precondition.ArgumentNotNull(args, "args");

            // With no normals, the existing sets are simply applied again. Incoming sets are
            // appended, never replacing the ones already held.
            if (args.ValueObject.Normals != null)
            {
                foreach (ClipPlaneSet clipPlaneSet in args.ValueObject.Normals)
                {
                    // The sets are cloned before being added, so that the stored data does not share
                    // instances with the event data.
                    this.m_WorldClipsSets.Add(clipPlaneSet.Clone());
                }
            }

            // Source is null, so every synced control is forced back to the world state.
            this.ApplyAllClippingPlanes(null, true);
        }

        private void OnNodeMoved(object sender, HierarchyNodeMoved.Arguments args)
        {
            Precondition.ArgumentNotNull(args, "args");

            // Branch moves are ignored. Only a moved part is clipped again.
            HierarchyPartNode partNode = args.ValueObject.Node as HierarchyPartNode;
            if (partNode != null)
            {
                this.SetClippingPlanesForPart(partNode);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Applies all the world space clip planes.
        /// </summary>
        /// <param name="source">The <see cref="T:RallaLia.PKM.Framework.UserInterface.CrossSectionControl"/> that contains the current settings of
        /// crosssection.</param>
        /// <param name="updateCrossSectionControl">A flag to indicate whether the corresponding <see cref="T:RallaLia.PKM.Framework.UserInterface.CrossSectionControl"/> is updated.</param>
        private void ApplyAllClippingPlanes(CrossSectionControl source, bool updateCrossSectionControl)
        {
            // Reset all parts.
            this.m_ClippedParts.Clear();

            // Apply the world clip planes to all parts.
            this.RecursivelySetClippingPlanesForBranch(this.m_Context.HierarchyRoot);

            // Even when no controls are synced, this fails after Dispose.
            Invariant.ObjectNotNull(m_CrossSectionControlsToSync, "m_CrossSectionControlsToSync");
            if (updateCrossSectionControl && m_CrossSectionControlsToSync.Count > 0)
            {
                foreach (CrossSectionControl crossSectionControl in m_CrossSectionControlsToSync)
                {
                    // Set the operating crosssection control back to control.
                    if (source == null)
                    {
                        // A null source means the change came from outside any control, so each
                        // control reads from the world.
                        crossSectionControl.ForceSyncToWorld();
                    }
                    else if (crossSectionControl != source)
                    {
                        // The control that started the change is skipped so it does not overwrite
                        // itself.
                        crossSectionControl.ForceSyncToControl(source);
                    }
                }
            }

            {
                // The whole view is redrawn after any apply, since the planes of every part may
                // have changed.
                EventHub hub = EventHubController.Instance[this.EventHubKey];
                Invariant.ObjectNotNull(hub, "hub");
                
                hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
            }
        }

        private void ClearsAllClippingPlanes()
        {
            // The parts still carry their old planes until the apply below deletes them.
            this.m_WorldClipsSets.Clear();

            ApplyAllClippingPlanes(null, false);
        }

        private void RecursivelySetClippingPlanesForBranch(IHierarchyBranchNode branchNode)
        {
            Precondition.ArgumentNotNull(branchNode, "branchNode");

            // Every child that is not a part is treated as a branch. A non-part node of some other
            // type would reach the recursion as null and fail the precondition.
            foreach (IHierarchyNode childNode in branchNode.Children.Values)
            {
                if (childNode is HierarchyPartNode)
                {
                    this.SetClippingPlanesForPart(childNode as HierarchyPartNode);
                }
                else
                {
                    this.RecursivelySetClippingPlanesForBranch(childNode as HierarchyBranchNode);
                }
            }
        }

        private void SetClippingPlanesForPart(IHierarchyPartNode partNode)
        {
            Precondition.ArgumentNotNull(partNode, "partNode");

            // Existing planes are removed first, so the part ends up with exactly the world planes
            // that apply to it.
            partNode.Part.DeleteAllClipPlanes();

            // For each worldClipsSets, add to the specific part.
            foreach (IClipPlaneSet clipPlaneSet in this.m_WorldClipsSets)
            {
                foreach (IClipPlane clipPlane in clipPlaneSet.ClipPlanes)
                {
                    // A set with no environment, or no explicit part list, clips every part.
                    // Otherwise only the parts named in the list are clipped.
                    if (clipPlaneSet.EnvironmentData == null ||
                        clipPlaneSet.EnvironmentData.ExplicitPartsToClip == null ||
                        clipPlaneSet.EnvironmentData.ExplicitPartsToClip.Contains(partNode.ID))
                    {
                        // Add to the part.
                        if (partNode.Part.AddClippingPlane(clipPlane))
                        {
                            // Add the part to the list only when the plane is successfully added.
                            if (!this.m_ClippedParts.Contains(partNode.ID))
                            {
                                this.m_ClippedParts.Add(partNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the minimum dValue of all the parts in a <see cref="T:RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection"/>
        /// to produce the specified normal.
        /// </summary>
        /// <param name="nodeCollection">The specified <see cref="T:RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection"/>.</param>
        /// <param name="normal">The specified normal</param>
        /// <returns>
        /// Returns the minimum dValue.
        /// </returns>
        /// <remarks>
        /// <para>
        /// <paramref name="nodeCollection"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="nodeCollection"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="normal"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="normal"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        private Single FindMinimumDValueOfNormalInNodeCollection(IHierarchyNodeCollection nodeCollection, IPoint3D normal)
        {
            // Returns the smallest dot product of the normal with any box corner of any part,
            // meaning the plane position that still leaves all parts unclipped on that side. For
            // an empty collection the result stays Single.MaxValue.
            Precondition.Check(!(nodeCollection == null), "Given nodeCollection cannot be null.");
            Precondition.Check(!(normal == null), "Given normal cannot be null.");
            // A zero normal would make every dot product 0, so it is rejected.
            Precondition.Check(!normal.Equals(N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 0)), "Invalid normal given.");

            Single result = Single.MaxValue;
            Single dValue = Single.MaxValue;
            foreach (IHierarchyPartNode partNode in nodeCollection.Values)
            {
                IVPixelCube vpc = Hack.GetVpc(partNode.Part);
                List<IVector4> boundaryPoints = ClippingDataManager.GetBoundingCornerPoints(vpc);
                foreach (IVector4 boundaryPoint in boundaryPoints)
                {
                    // The corner's w is ignored. Because the transform uses w = 1, this is the
                    // plain dot product.
                    dValue = (Single)(normal.X * boundaryPoint.X + normal.Y * boundaryPoint.Y + normal.Z * boundaryPoint.Z);
                    if (dValue < result)
                    {
                        result = dValue;
                    }
                }
            }

            // x != NaN is always true, so this check never fails.
            Postcondition.Check(result != Single.NaN, "dValue cannot be found.");
            return result;
        }

        /// <summary>
        /// Finds the ClipPlaneSet planes with specified normal.
        /// </summary>
        /// <param name="clipSets">The collection of ClipSets to search for planes.</param>
        /// <param name="normal">The normal used to search for clip planes.</param>
        /// <returns>Returns all found clipsets that contain a plane.</returns>
        private ArrayList FindRelatedClipSets(ArrayList clipSets, IPoint3D normal)
        {
            // Splits each set down to only its planes with this normal and keeps that set's
            // environment. Sets that end up with no such planes are dropped.
            Precondition.ArgumentNotNull(clipSets, "clipSets");
            Precondition.ArgumentNotNull(normal, "normal");

            ArrayList result = new ArrayList();

            foreach (IClipPlaneSet set in clipSets)
            {
                ClipPlaneSet clipSet = new ClipPlaneSet(set.EnvironmentData);

                foreach (IClipPlane plane in set.ClipPlanes)
                {
                    // Normals are matched by Equals, not by direction, so (0,0,1) and (0,0,2) are
                    // treated as different normals.
                    if (plane.NormalVector.Equals(normal))
                    {
                        clipSet.Add(plane);
                    }
                }

                if (clipSet.Count > 0)
                {
                    result.Add(clipSet);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the IDs of all available parts. Every set that has no explicit list is expanded
        /// to these.
        /// </summary>
        private ArrayList GetAllPartNodeIDs()
        {
            ArrayList allPartNodeIDs = new ArrayList();
            Invariant.ObjectNotNull(m_Context, "m_Context");
            foreach (IHierarchyPartNode partNode in m_Context.KnowledgeObject.AvailableParts.Values)
            {
                allPartNodeIDs.Add(partNode.ID);
            }

            return allPartNodeIDs;
        }

        /// <summary>
        /// Builds the list of affected parts on given <paramref name="clipSets"/>.
        /// </summary>
        /// <param name="clipSets">The specified clip sets.</param>
        /// <returns>
        /// Returns the part ID of the affected parts. The result, which may or may not be empty, is a list of part IDs (String objects) in <see cref="T:System.Collections.ArrayList"/> object.
        /// </returns>
        /// <remarks>
        /// <para>
        /// <paramref name="clipSets"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="clipSets"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        private ArrayList GetAffectedParts(ArrayList clipSets)
        {
            Precondition.ArgumentNotNull(clipSets, "clipSets");

            ArrayList result = new ArrayList();
            foreach (IClipPlaneSet clipSet in clipSets)
            {
                // One set that clips everything makes the answer "all parts", and the explicit
                // lists gathered before it are discarded.
                if (clipSet.EnvironmentData == null || clipSet.EnvironmentData.ExplicitPartsToClip == null)
                {
                    result = this.GetAllPartNodeIDs();
                    break;
                }

                // Duplicates across sets are removed with a linear Contains, so the cost grows
                // with the square of the list length.
                foreach (String partID in clipSet.EnvironmentData.ExplicitPartsToClip)
                {
                    if (!result.Contains(partID))
                    {
                        result.Add(partID);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the dValue map for all the parts in given clipSets.
        /// </summary>
        /// <param name="clipSets">The specified clip sets.</param>
        /// <returns>
        /// Returns the mapping between part IDs and the dValue of each of them.
        /// The key is the "Node ID" of the part;
        /// The value is the dValue (Single object wrapped in an Object reference).
        /// This method is definitely needed for the sake of performance.
        /// </returns>
        /// <remarks>
        /// <para>
        /// <paramref name="clipSets"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="clipSets"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        private Dictionary<String, Single> BuildPartDValueMap(ArrayList clipSets)
        {
            // Keys are part IDs. A part hit by several planes keeps the largest DValue. For
            // example, planes at 3 and 7 on one part give 7.
            Precondition.ArgumentNotNull(clipSets, "clipSets");

            Dictionary<string, Single> result = new Dictionary<String, Single>();
            foreach (IClipPlaneSet clipSet in clipSets)
            {
                ArrayList clipSetList = new ArrayList();
                clipSetList.Add(clipSet);
                ArrayList partNodeIDs = GetAffectedParts(clipSetList);

                foreach (IClipPlane clipPlane in clipSet.ClipPlanes)
                {
                    foreach (String partID in partNodeIDs)
                    {
                        // The outer loop runs over sets, so the maximum is taken across all sets
                        // with this normal, not just within one set.
                        result[partID] = result.ContainsKey(partID) ? Math.Max(result[partID], clipPlane.DValue) : clipPlane.DValue;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the interpolated DValue for given part ID.
        /// </summary>
        /// <param name="partID">The specified part id.</param>
        /// <param name="interpolationPoint">The interpolation point.</param>
        /// <param name="minimumDValue">Defines the minimum dValue of the corresponding clipping normal.</param>
        /// <param name="startPartDValueMap">The start part DValue map.</param>
        /// <param name="endPartDValueMap">The end part DValue map.</param>
        /// <returns>Returns the interpolated DValue for given <paramref name="partID"/>.</returns>
        /// <remarks>
        /// <para>
        /// <paramref name="partID"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="partID"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="startPartDValueMap"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="startPartDValueMap"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="endPartDValueMap"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="endPartDValueMap"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        private Single GetInterpolatedDValue(String partID, Single interpolationPoint, Single minimumDValue, Dictionary<String, Single> startPartDValueMap, Dictionary<String, Single> endPartDValueMap)
        {
            // An empty ID is rejected as well as null.
            Precondition.Check(!String.IsNullOrEmpty(partID), "partID cannot be null or empty.");
            Precondition.ArgumentRange(interpolationPoint >= 0 && interpolationPoint <= 1, "interpolationPoint");
            Precondition.ArgumentNotNull(startPartDValueMap, "startPartDValueMap");
            Precondition.ArgumentNotNull(endPartDValueMap, "endPartDValueMap");

            // A part missing from one side uses minimumDValue, the position where nothing of it is
            // cut. For start = 5, missing end, minimum = -2 and t = 0.5, the result is 5 +
            // (-7)·0.5 = 1.5.
            Single startDValue = startPartDValueMap.ContainsKey(partID) ? startPartDValueMap[partID] : minimumDValue;
            Single endDValue = endPartDValueMap.ContainsKey(partID) ? endPartDValueMap[partID] : minimumDValue;

            // rounds it to 2 decimals to avoid issues with floating point arithmetic
            return (Single)Math.Round(startDValue + (endDValue - startDValue) * interpolationPoint, 2);
        }

        /// <summary>
        /// Adds the interpolated planes data to specified interpolatedPlanesData.
        /// </summary>
        /// <param name="partsToAdd">The specified parts to add.</param>
        /// <param name="interpolationPoint">The interpolation point.</param>
        /// <param name="minimumDValue">Defines the minimum dValue of the corresponding clipping normal.</param>
        /// <param name="startPartDValues">A port of part DValues from "start" case.</param>
        /// <param name="endPartDValues">A port of part DValues from "end" case.</param>
        /// <param name="interpolatedPlanesData">The destination planes data in which the data need to be added.</param>
        /// <param name="processedParts">The parts that have been already processed.</param>
        /// <remarks>
        /// <para>
        /// <paramref name="partsToAdd"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="partsToAdd"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="startPartDValues"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="startPartDValues"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="endPartDValues"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="endPartDValues"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="interpolatedPlanesData"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="interpolatedPlanesData"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="processedParts"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="processedParts"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        private void AddInterpolatedPlanesData(Dictionary<String, Single> partsToAdd, Double interpolationPoint, Single minimumDValue, Dictionary<String, Single> startPartDValues, Dictionary<String, Single> endPartDValues, Dictionary<Single, IDictionary<String, Boolean>> interpolatedPlanesData, Dictionary<String, Boolean> processedParts)
        {
            Precondition.ArgumentNotNull(partsToAdd, "partsToAdd");
            Precondition.ArgumentRange(interpolationPoint >= 0 && interpolationPoint <= 1, "interpolationPoint");
            Precondition.ArgumentNotNull(startPartDValues, "startPartDValues");
            Precondition.ArgumentNotNull(endPartDValues, "endPartDValues");
            Precondition.ArgumentNotNull(interpolatedPlanesData, "interpolatedPlanesData");
            Precondition.ArgumentNotNull(processedParts, "processedParts");

            // The parts are grouped by their interpolated DValue. processedParts stops a part
            // found in both the start and end maps from being added twice.
            foreach (String partID in partsToAdd.Keys)
            {
                if (!processedParts.ContainsKey(partID))
                {
                    Single interpolatedDValue = this.GetInterpolatedDValue(
                                                    partID,
                                                    (Single)interpolationPoint,
                                                    minimumDValue,
                                                    startPartDValues,
                                                    endPartDValues);

                    // Add the planes to interpolatedPlanesData.
                    IDictionary<String, Boolean> explicitPartsList;
                    if (!interpolatedPlanesData.ContainsKey(interpolatedDValue))
                    {
                        explicitPartsList = new Dictionary<String, Boolean>();
                        explicitPartsList.Add(partID, true);
                    }
                    else
                    {
                        explicitPartsList = interpolatedPlanesData[interpolatedDValue];
                        if (!explicitPartsList.ContainsKey(partID))
                        {
                            explicitPartsList.Add(partID, true);
                        }
                    }

                    // Needed for a new list. For an existing list, this stores the same reference
                    // again.
                    interpolatedPlanesData[interpolatedDValue] = explicitPartsList;

                    // Insert current part ID into processedParts.
                    processedParts.Add(partID, true);
                }
            }
        }

        /// <summary>
        /// Interpolates planes in specified <paramref name="clipSetsToInterpolate"/>,
        /// and put the result into specified <paramref name="interpolatedSets"/> object.
        /// </summary>
        /// <param name="clipSetsToInterpolate">The clip plane sets to interpolate.</param>
        /// <param name="startClippingSets">The clipping set represents the start point in interpolation.</param>
        /// <param name="endClippingSets">The clipping set represents the end point in interpolation.</param>
        /// <param name="interpolationPoint">The interpolation point. The value is between 0 and 1. 
        /// The smaller the value is, the result set is closer to <paramref name="startClippingSets"/>.
        /// Conversely, the result is closer to <paramref name="endClippingSets"/>.</param>
        /// <param name="interpolatedSets">The destination object to which the interpolated results are added.</param>
        /// <param name="processedPlanes">The planes that have been processed in this run.</param>
        /// <param name="currentEnvironment">The current clipping environment.</param>
        /// <remarks>
        /// <para>
        /// <paramref name="clipSetsToInterpolate"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="clipSetsToInterpolate"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="startClippingSets"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="startClippingSets"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="endClippingSets"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="endClippingSets"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="interpolatedSets"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="interpolatedSets"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// <para>
        /// <paramref name="processedPlanes"/> cannot be a null reference (c# typeof = null).
        /// If <paramref name="processedPlanes"/> is a null reference then a <see cref="T:RallaLia.PKM.Diagnostics.ContractViolation"/> is thrown.
        /// </para>
        /// </remarks>
        private void InterpolatePlanesInClipSets(ArrayList clipSetsToInterpolate, ArrayList startClippingSets, ArrayList endClippingSets, double interpolationPoint, ArrayList interpolatedSets, ArrayList processedPlanes, IClipEnvironment currentEnvironment)
        {
            Precondition.ArgumentNotNull(clipSetsToInterpolate, "clipSetsToInterpolate");
            Precondition.ArgumentNotNull(startClippingSets, "startClippingSets");
            Precondition.ArgumentNotNull(endClippingSets, "endClippingSets");
            Precondition.ArgumentRange(interpolationPoint >= 0 && interpolationPoint <= 1, "interpolationPoint");
            Precondition.ArgumentNotNull(interpolatedSets, "interpolatedSets");
            Precondition.ArgumentNotNull(processedPlanes, "processedPlanes");

            foreach (IClipPlaneSet clipSet in clipSetsToInterpolate)
            {
                foreach (IClipPlane plane in clipSet.ClipPlanes)
                {
                    // Each distinct normal is interpolated only once across both passes. Later
                    // planes with the same normal are skipped because their values are already in
                    // the per-part maps.
                    if (!processedPlanes.Contains(plane.NormalVector))
                    {
                        // Build part dValue map for each normal, so the performance is enhanced.
                        // The key of the map is the "Node ID" of the part object;
                        // The value is the dValue (Single object wrapped in an Object reference)..
                        Dictionary<String, Single> startPartDValueMap = this.BuildPartDValueMap(FindRelatedClipSets(startClippingSets, plane.NormalVector));
                        Dictionary<String, Single> endPartDValueMap = this.BuildPartDValueMap(FindRelatedClipSets(endClippingSets, plane.NormalVector));
                        // The parts' boxes are measured each time a new normal is found.
                        Single minimumDValue = this.FindMinimumDValueOfNormalInNodeCollection(this.m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes), plane.NormalVector);

                        // This collection contains key-value pair of "interpolated dValue" - "set of explicit parts affected in this interpolated dValue".
                        // And the object associated with part id is of no use in this method.
                        Dictionary<Single, IDictionary<String, Boolean>> interpolatedPlanesData = new Dictionary<Single, IDictionary<String, Boolean>>();

                        // This collection contains key-value pair of "part id" - "an object that is of no use".
                        Dictionary<String, Boolean> processedParts = new Dictionary<String, Boolean>();

                        this.AddInterpolatedPlanesData(startPartDValueMap, interpolationPoint, minimumDValue, startPartDValueMap, endPartDValueMap, interpolatedPlanesData, processedParts);
                        this.AddInterpolatedPlanesData(endPartDValueMap, interpolationPoint, minimumDValue, startPartDValueMap, endPartDValueMap, interpolatedPlanesData, processedParts);

                        // Build new ClipPlaneSet objects and add them to interpolatedSets.
                        foreach (Single key in interpolatedPlanesData.Keys)
                        {
                            Single dValue = (Single)key;
                            IClipPlane clipPlane = plane.Clone();
                            clipPlane.DValue = dValue;

                            // The environment is cloned so that setting ExplicitPartsToClip does
                            // not change the source set or the shared currentEnvironment.
                            ClipPlaneSet newClipSet = new ClipPlaneSet(clipSet.EnvironmentData == null ? currentEnvironment.Clone() : clipSet.EnvironmentData.Clone());
                            ICollection<String> explicitPartsList = interpolatedPlanesData[dValue].Keys;
                            Diagnostics.Invariant.ObjectNotNull(explicitPartsList, "explicitPartsList");
                            // When the group covers as many parts as are available, the list is
                            // set to null, which means "all parts". This check compares counts
                            // only.
                            newClipSet.EnvironmentData.ExplicitPartsToClip = (explicitPartsList.Count == this.m_Context.KnowledgeObject.AvailableParts.Count) ? null : new List<String>(explicitPartsList);
                            newClipSet.Add(clipPlane);

                            interpolatedSets.Add(newClipSet);
                        }

                        // Finally, add the processed plane into processedPlanes.
                        processedPlanes.Add(plane.NormalVector);
                    }
                }
            }
        }

        #endregion
    }
}
