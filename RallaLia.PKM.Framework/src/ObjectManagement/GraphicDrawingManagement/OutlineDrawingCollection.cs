/*
 * Keeps the outline drawings shown over the canvas in one list and keeps each part-bound drawing
 * pointing at its spot on a 3D part. Add and Remove place or take out each drawing's control, and
 * the connector of a drawing tied to a part, then update the list and raise Added or Removed.
 * Clear detaches and disposes the drawings. Hub events for viewport resizes, hierarchy node moves
 * and camera changes recompute connection points through ComputeNewConnectionPoint. That method
 * projects the target voxel through the part's world transform and an inverse camera transform
 * into canvas pixels. Loading a configuration or closing the context empties the collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using System.Drawing;


namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
    using System;
    using RallaLia.Extensibility.KnowledgeObject.Camera;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
    using RallaLia.PKM.N3DServices;

    /// <summary>
    /// Carries the drawing passed to Added and Removed handlers. The reference is fixed at
    /// construction.
    /// </summary>
    public class OutlineDrawingEventArgs : System.EventArgs,
                                           IOutlineDrawingEventArgs
    {
        private IOutlineDrawing m_OutlineDrawing;

        public OutlineDrawingEventArgs(IOutlineDrawing drawing)
        {
            m_OutlineDrawing = drawing;
        }

        public IOutlineDrawing OutlineDrawing
        {
            get
            {
                return m_OutlineDrawing;
            }
        }
    }

    public class OutlineDrawingCollection
        :  SimpleEventAwareBase,
           IOutlineDrawingCollection
    {
        /// <summary>
        /// Keeps drawings in insertion order and is set to null by Dispose.
        /// </summary>
        private List<IOutlineDrawing>   m_Drawings = new List<IOutlineDrawing>();
        /// <summary>
        /// Supplies the canvases, the primary viewport and the active configuration. It is set to
        /// null when the context closes or the collection is disposed.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        public event OutlineDrawingEventHandler Added;
        public event OutlineDrawingEventHandler Removed;
        public event EventHandler Cleared;

        /// <summary>
        /// Wraps the live list, so the returned view reflects later Add, Remove and Clear calls.
        /// </summary>
        public ReadOnlyCollection<IOutlineDrawing> AllDrawings
        {
            get
            {
                return m_Drawings.AsReadOnly();
            }
        }

        /// <summary>
        /// Both arguments must be non-null. Registration with the hub happens before the context is
        /// stored.
        /// </summary>
        public OutlineDrawingCollection(object eventHubKey,
                                        IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(eventHubKey,
                                            "GraphicDrawingManagement.OutlineDrawingCollection.OutlineDrawingCollection()->eventHubKey");
            Precondition.ArgumentNotNull(context,
                                     "GraphicDrawingManagement.OutlineDrawingCollection.OutlineDrawingCollection()->context");

            RegisterForEventNotification(eventHubKey);
            m_Context = context;
        }

        #region public interface

        /// <summary>
        /// Makes the drawing visible once it has been added.
        /// </summary>
        public void Add(IOutlineDrawing drawing)
        {
            Add(drawing, true);
        }

        /// <summary>
        /// The drawing and the primary canvas must both be WinForms controls, and the drawing must
        /// not already be in the list. The drawing stays hidden while it is parented and announced,
        /// so Added handlers run before it is ever shown. With forceVisible false it remains
        /// hidden.
        /// </summary>
        public void Add(IOutlineDrawing drawing, bool forceVisible)
        {
            Precondition.ArgumentNotNull(drawing, "drawing");
            Precondition.Check(!m_Drawings.Contains(drawing), "The drawing is already added");
            Precondition.Check(m_Context.PrimaryCanvas as Control != null, "Unsupported type");
            Precondition.Check(drawing as Control != null, "Unsupported type");

            (drawing as Control).Visible = false;
            (m_Context.PrimaryCanvas as Control).Controls.Add(drawing as Control);

            // A drawing tied to a part also has its connector control placed on the canvas. The
            // connector is read through an OutlineDrawing cast.
            if (drawing.AssociatedPart != null)
            {
                (m_Context.PrimaryCanvas as Control).Controls.Add((drawing as OutlineDrawing).Connector);
            }

            // The list is updated before Added fires, so handlers already see the drawing in
            // AllDrawings.
            m_Drawings.Add(drawing);
            OnAdded(new OutlineDrawingEventArgs(drawing));

            if (forceVisible)
            {
                (drawing as Control).Visible = true;
            }
        }

        /// <summary>
        /// The drawing's control is removed from the render canvas's controls and its connector
        /// from the primary canvas's controls. Unlike Clear, this does not dispose the drawing.
        /// </summary>
        public void Remove(IOutlineDrawing drawing)
        {
            Precondition.ArgumentNotNull(drawing,"drawing");
            Precondition.Check(m_Drawings.Contains(drawing),"The drawing is not in the collection");
            Precondition.Check(m_Context.RenderCanvas as Control != null, "Unsupported type");
            Precondition.Check(drawing as Control != null, "Unsupported type");

            (m_Context.RenderCanvas as Control).Controls.Remove(drawing as Control);

            if (drawing.AssociatedPart != null)
            {
                (m_Context.PrimaryCanvas as Control).Controls.Remove((drawing as OutlineDrawing).Connector);
            }

            m_Drawings.Remove(drawing);
            OnRemoved(new OutlineDrawingEventArgs(drawing));
        }

        /// <summary>
        /// With no render canvas, the drawings are only dropped from the list and are not disposed.
        /// Otherwise each one is detached if still parented and then disposed. Cleared fires in
        /// both cases, and each item is cast to OutlineDrawing.
        /// </summary>
        public void Clear()
        {
            if (m_Context.RenderCanvas != null)
            {
                Control cc = m_Context.RenderCanvas as Control;
                Invariant.ObjectNotNull(cc, "canvas");
                foreach (OutlineDrawing d in m_Drawings)
                {
                    if (cc.Controls.Contains(d))
                    {
                        if (d.AssociatedPart != null)
                        {
                            cc.Controls.Remove(d.Connector);
                        }
                        cc.Controls.Remove(d);
                    }
                    d.Dispose();
                }
            }
            m_Drawings.Clear();
            OnCleared(EventArgs.Empty);
        }

        /// <summary>
        /// Composites every shape drawing on the render canvas onto graphics around the centre of
        /// targetSize, skipping callout and shape connectors. Controls are walked from last index
        /// to first, so the control at index 0, which is frontmost in z-order, is drawn last and
        /// ends up on top.
        /// </summary>
        public void DrawOutlineDrawingSnapshot(Graphics graphics,Size targetSize)
        {
            Control renderControl = m_Context.RenderCanvas as Control;
            Precondition.ArgumentNotNull(renderControl,
                                         "OutlineDrawingCollection.GraphicDrawingManagement.DrawOutlineDrawingSnapshot->renderCanvas");

            // One scratch bitmap of targetSize is reused and cleared to transparent before each
            // drawing renders onto it.
            using (Bitmap snapshot = new Bitmap(targetSize.Width, targetSize.Height))
            {
                for (int index = renderControl.Controls.Count - 1; index >= 0; --index)
                {
                    OutlineDrawing outlineDrawing = renderControl.Controls[index] as OutlineDrawing;
                    if (((outlineDrawing == null) || (outlineDrawing is CalloutConnector)) || (outlineDrawing is ShapeConnector))
                    {
                        continue;
                    }
                    using (Graphics snapshotGraphics = Graphics.FromImage(snapshot))
                    {
                        snapshotGraphics.Clear(Color.Transparent);
                    }
                    // Example: with a width of 200, CenterOffset.X 5, AbsoluteCustomLocation.X 40
                    // and Left 30, the left edge is 100 + 5 - 40 + 30 = 95.
                    int snapshotLeft = targetSize.Width/2 + outlineDrawing.CenterOffset.X
                                       - outlineDrawing.AbsoluteCustomLocation.X + outlineDrawing.Left;
                    int snapshotTop = targetSize.Height/2 + outlineDrawing.CenterOffset.Y
                                      - outlineDrawing.AbsoluteCustomLocation.Y + outlineDrawing.Top;
                    outlineDrawing.DrawOnBitmap(snapshot);
                    graphics.DrawImageUnscaled(snapshot, new Point(snapshotLeft, snapshotTop));
                }
            }
        }

        /// <summary>
        /// Empties the list and drops all event subscribers and the context, but does not dispose
        /// the drawings or remove them from any canvas. base.Dispose runs last.
        /// </summary>
        public override void Dispose()
        {
            if (m_Drawings != null)
            {
                m_Drawings.Clear();
                m_Drawings = null;
            }
            Added = null;
            Removed = null;
            Cleared = null;
            m_Context = null;
            base.Dispose();
        }

        /// <summary>
        /// Repositions against any given camera, not only the primary one. The drawing must be in
        /// the list and must be an OutlineDrawing with an associated part, because
        /// RepositionDrawing requires that part.
        /// </summary>
        public void EnsureDrawingRelativePosition(IOutlineDrawing drawing, ICamera baseCamera)
        {
            Precondition.ArgumentNotNull(drawing,"drawing");
            Precondition.ArgumentNotNull(baseCamera,"baseCamera");
            Precondition.Argument(m_Drawings.Contains(drawing), "Invalid drawing");

            IMatrix4x4 mTargetToScreen = baseCamera.Transformation.Inverse();
            RepositionDrawing(drawing as OutlineDrawing,mTargetToScreen);
        }

        #endregion

        #region SimpleEventAwareBase implementations

        /// <summary>
        /// Subscribes to five hub event types, and OnUnregisterEvents unsubscribes from the same
        /// five.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);
            eventHub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded),new ConfigurationLoaded.Delegate(OnConfigurationLoaded));
            eventHub.RegisterAsListenerForEvent( typeof(ContextClosed), new ContextClosed.Delegate( OnContextClosed ) );
            eventHub.RegisterAsListenerForEvent( typeof(ViewportResized), new ViewportResized.Delegate( OnViewportResized ) );
            eventHub.RegisterAsListenerForEvent( typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate( OnHierarchyNodeMoved ) );
            eventHub.RegisterAsListenerForEvent(typeof(CameraTransformChanged), new CameraTransformChanged.Delegate(this.OnCameraTransformChanged));
        }

        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);
            eventHub.UnRegisterAsListenerForEvent( typeof( ConfigurationLoaded ), new ConfigurationLoaded.Delegate( OnConfigurationLoaded ) );
            eventHub.UnRegisterAsListenerForEvent( typeof( ContextClosed ), new ContextClosed.Delegate( OnContextClosed ) );
            eventHub.UnRegisterAsListenerForEvent( typeof( ViewportResized ), new ViewportResized.Delegate( OnViewportResized ) );
            eventHub.UnRegisterAsListenerForEvent( typeof( HierarchyNodeMoved ), new HierarchyNodeMoved.Delegate( OnHierarchyNodeMoved ) );
            eventHub.UnRegisterAsListenerForEvent( typeof( CameraTransformChanged ), new CameraTransformChanged.Delegate( OnCameraTransformChanged ) );
        }

        #endregion

        #region Events

        private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments args)
        {
            Clear();
        }

        private void OnContextClosed(object sender, ContextClosed.Arguments args)
        {
            // Clear runs first because it reads m_Context for the render canvas. The context is
            // dropped only after that.
            Clear();
            m_Context = null;
        }

        private void OnAdded(OutlineDrawingEventArgs args)
        {
            if (Added != null)
            {
                Added(this, args);
            }
        }

        private void OnRemoved(OutlineDrawingEventArgs args)
        {
            if (Removed != null)
            {
                Removed(this, args);
            }
        }

        private void OnCleared(EventArgs args)
        {
            if (Cleared != null)
            {
                Cleared(this, args);
            }
        }

        /// <summary>
        /// Acts only when the resized viewport is the primary one. Each part-bound drawing gets a
        /// connection point computed for the new size, and then every drawing receives that size.
        /// If the hub still exists, a single invalidation of everything follows.
        /// </summary>
        private void OnViewportResized(object sender, ViewportResized.Arguments viewportResizedArguments)
        {
            ViewportResized.Arguments.Values argsValue = viewportResizedArguments.ValueObject;

            if (m_Context.PrimaryViewport == argsValue.Viewport)
            {
                // ok, the viewport that has to be resized,
                // is the one of the primary canvas

                IMatrix4x4 mScreenToTarget = m_Context.PrimaryCanvas.ActiveViewport.ActiveCamera.Transformation.Inverse();
                Size newParentSize = new Size(argsValue.NewSize.Width,
                                              argsValue.NewSize.Height);

                foreach (OutlineDrawing outlineDrawing in m_Drawings)
                {
                    if (outlineDrawing.AssociatedPart != null)
                    {
                        // ParentSize still holds the old size at this point, so the new size is
                        // passed directly instead of going through RepositionDrawing.
                        outlineDrawing.ConnectionPoint = ComputeNewConnectionPoint(outlineDrawing, mScreenToTarget, newParentSize);
                    }

                    outlineDrawing.SetParentSize(newParentSize);
                }

                EventHub eventHub = EventHubController.Instance[ base.EventHubKey ];

                if (eventHub != null)
                {
                    eventHub.Events[ typeof( InvalidateRegion ) ].Invoke(this, InvalidateRegion.InvalidateAll);
                }
            }
        }

        /// <summary>
        /// Only drawings bound to the moved node are repositioned, and a node that is not a part
        /// node matches none. The camera inverse is computed once, and only if a drawing matches.
        /// </summary>
        private void OnHierarchyNodeMoved(object sender, HierarchyNodeMoved.Arguments args)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            IHierarchyPartNode movedNode = args.ValueObject.Node as IHierarchyPartNode;
            IMatrix4x4 mScreenToTarget = null;

            foreach (OutlineDrawing outlineDrawing in m_Drawings)
            {
                if (movedNode != null && movedNode == outlineDrawing.AssociatedPart)
                {
                    if (mScreenToTarget == null)
                    {
                        mScreenToTarget = m_Context.PrimaryCanvas.ActiveViewport.ActiveCamera.Transformation.Inverse();
                    }
                    RepositionDrawing(outlineDrawing, mScreenToTarget);
                }
            }
        }

        private void OnCameraTransformChanged(object sender, CameraTransformChanged.Arguments args)
        {
            // Ignored until a context with an active configuration exists, and for any camera
            // other than the primary viewport's active camera.
            if ((m_Context != null)
                && (m_Context.ActiveConfiguration != null))
            {
                ICamera camera = args.ValueObject.Camera;

                if (camera == m_Context.PrimaryViewport.ActiveCamera)
                {
                    IMatrix4x4 worldToScreenTransform = camera.Transformation.Inverse();

                    foreach (OutlineDrawing outlineDrawing in m_Drawings)
                    {
                        if (outlineDrawing.AssociatedPart != null)
                        {
                            RepositionDrawing(outlineDrawing, worldToScreenTransform);
                        }
                    }
                }
            }
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Uses the drawing's current ParentSize. Callers with a size change still pending must
        /// call ComputeNewConnectionPoint with the new size instead.
        /// </summary>
        private void RepositionDrawing(OutlineDrawing outlineDrawing, IMatrix4x4 worldToScreenTransform)
        {
            IHierarchyPartNode part = outlineDrawing.AssociatedPart;
            Invariant.ObjectNotNull( part, "part" );

            // compute new connection point position
            Point newConnectionPoint = ComputeNewConnectionPoint(outlineDrawing, worldToScreenTransform, outlineDrawing.ParentSize);

            // update the connectionPoint property on the drawing and the relative 
            // connector visual feedback on the render canvas
            outlineDrawing.UpdatePartConnection(newConnectionPoint);
        }

        /// <summary>
        /// Shifts the target voxel so the part's bounding-box centre becomes the origin and scales
        /// it by the part's local scale. It then applies the part's world transform and
        /// worldToScreenTransform, added in that order, and maps the result to pixels of a parent
        /// of parentSize.
        /// </summary>
        private Point ComputeNewConnectionPoint(OutlineDrawing outlineDrawing, IMatrix4x4 worldToScreenTransform, Size parentSize)
        {
            Precondition.ArgumentNotNull(outlineDrawing, "outlineDrawing");
            Precondition.ArgumentNotNull(worldToScreenTransform, "worldToScreenTransform");

            IHierarchyPartNode part = outlineDrawing.AssociatedPart;
            Invariant.ObjectNotNull(part, "part");

            // compute the position relative to the origin
            IPoint3D localPosition = N3DFactory.PrimitivesFactory.CreatePoint3D((outlineDrawing.TargetVoxel.X - part.BoundingBox.Width / 2) * part.Part.LocalScale.X,
                                                                                (outlineDrawing.TargetVoxel.Y - part.BoundingBox.Height / 2) * part.Part.LocalScale.Y,
                                                                                (outlineDrawing.TargetVoxel.Z - part.BoundingBox.Depth / 2) * part.Part.LocalScale.Z);

            // compute the screen transformation matrix
            IMatrix4x4 mScreenTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            mScreenTransformation.AddTransform(part.Part.WorldTransform);
            mScreenTransformation.AddTransform(worldToScreenTransform);

            // compute the new voxel location relative to the screen
            IPoint3D screenPosition = mScreenTransformation.Transform(localPosition);

            // The origin is the parent's centre, and Y is negated so upward in 3D becomes upward
            // on screen. Example: a 101x60 parent has centre (51,30), and a projected point
            // (10.7,-4.2) floors to (10,-5) and lands at (61,35).
            int centerX = Convert.ToInt32(Math.Ceiling(parentSize.Width*0.5));
            int centerY = Convert.ToInt32(Math.Ceiling(parentSize.Height*0.5));

            return new Point(Convert.ToInt32(centerX + Math.Floor(screenPosition.X)),
                              Convert.ToInt32(centerY - Math.Floor(screenPosition.Y)));
        }

        #endregion
    }
}
