/*
 * Viewport keeps one view's drawing state: a depth, a visibility flag, a scene, a camera, a
 * background, an optional alpha mask, an offscreen model buffer and the rectangle it covers. Each
 * public property forwards to a matching _get/_set method, and several setters put a newly created
 * object from Module1 in place of null so later code can dereference without checks. Rendering
 * runs PreRender to install the alpha mask, then Render, which picks a blend mode, fill colour and
 * on-screen or offscreen path from the camera filter and background type. Viewports order by
 * depth, and Finalizer releases owned images and recurses into child viewports.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
    public partial class Viewport : IComparable, IDisposable
    {
        // Methods

        public int Depth
        {
            get
            {
                return this.Z_get();
            }
            set
            {
                this.Z_set(value);
            }
        }
        public int Z_get()
        {
            return this.m_Z;
        }

        /// <summary>
        /// Negative depths clamp to zero, so this setter and the Depth property never store a value
        /// below 0; e.g. Z_set(-3) stores 0 and Z_set(5) stores 5.
        /// </summary>
        public void Z_set(int z)
        {
            int depth;
            if (z >= 0) { depth = z; } else { depth = 0; }
            this.m_Z = depth;
        }
        public bool Visible
        {
            // The U1 marshalling on Visible and its accessor pair passes the bool as a single
            // byte; the value itself is stored in m_Visible without checks.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.Visible_get();
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.Visible_set(value);
            }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Visible_get()
        {
            return this.m_Visible;
        }

        public void Visible_set([MarshalAs(UnmanagedType.U1)] bool visible)
        {
            this.m_Visible = visible;
        }
        public Scene RenderScene
        {
            get
            {
                return this.RenderScene_get();
            }
            set
            {
                this.RenderScene_set(value);
            }
        }
        public Scene RenderScene_get()
        {
            return this.m_Scene;
        }

        /// <summary>
        /// Null is replaced with a scene from Module1.CreateScene(), which keeps m_Scene non-null
        /// after this call for GetSceneExtents, SetSceneTransparentState and the scaling visitor,
        /// none of which check it.
        /// </summary>
        public void RenderScene_set(Scene scene)
        {
            Scene newScene;
            if (scene != null) { newScene = scene; } else { newScene = Module1.CreateScene(); }
            this.m_Scene = newScene;
        }
        public Camera ActiveCamera
        {
            get
            {
                return this.ActiveCamera_get();
            }
            set
            {
                this.ActiveCamera_set(value);
            }
        }
        public Camera ActiveCamera_get()
        {
            return this.m_Camera;
        }

        /// <summary>
        /// Translates by the difference between location and the current top-left, so the rectangle
        /// keeps its size; e.g. top-left (10,20) and location (30,25) give an offset of (20,5).
        /// </summary>
        public void Move(ScreenPoint location)
        {
            Rect2D dims = this.m_SurfaceDims;
            ScreenPoint topLeft = new ScreenPoint(dims.Left_get(), dims.Top_get());
            ScreenPoint offset = location.Subtract(topLeft);
            this.m_SurfaceDims.Translate(offset);
        }

        /// <summary>
        /// Shifts the rectangle relative to its current position rather than placing it, and leaves
        /// the model buffer untouched.
        /// </summary>
        public void AddTranslation(ScreenPoint translation)
        {
            this.m_SurfaceDims.Translate(translation);
        }
        public Rect2D Size
        {
            get
            {
                return this.Size_get();
            }
        }
        /// <summary>
        /// Returns the whole surface rectangle, position included, not only a width and height.
        /// </summary>
        public Rect2D Size_get()
        {
            return this.m_SurfaceDims;
        }
        public ViewportBackgroundBase Background
        {
            get
            {
                return this.Background_get();
            }
            set
            {
                this.Background_set(value);
            }
        }

        /// <summary>
        /// Null becomes a background from Module1.CreateBackground(), so Render can call IsSolid,
        /// Draw and GetBackColor on m_Background without null checks.
        /// </summary>
        public void Background_set(ViewportBackgroundBase background)
        {
            ViewportBackgroundBase newBackground;
            if (background != null) { newBackground = background; } else { newBackground = Module1.CreateBackground(); }
            this.m_Background = newBackground;
        }
        public ViewportBackgroundBase Background_get()
        {
            return this.m_Background;
        }
        public AlphaMask AlphaMask
        {
            get
            {
                return this.AlphaMask_get();
            }
            set
            {
                this.AlphaMask_set(value);
            }
        }

        /// <summary>
        /// The previously held mask is finalized before the new one is stored; passing null leaves
        /// no mask, which makes PreRender skip masking.
        /// </summary>
        public void AlphaMask_set(AlphaMask alphamask)
        {
            AlphaMask mask = this.m_AlphaMask;
            if (mask != null) { mask.Finalizer(false); }
            this.m_AlphaMask = alphamask;
        }
        public AlphaMask AlphaMask_get()
        {
            return this.m_AlphaMask;
        }

        /// <summary>
        /// Returns an axis-aligned box around the scene's extents after the camera's inverse
        /// transform. The box centre goes through the full matrix, and each half-extent is spread
        /// over the output axes by the absolute matrix components, so rotation can only grow the
        /// box. With an identity matrix the result equals the input box; with VX = (0,1,0) and VY =
        /// (1,0,0) the output X extent comes from halfHeight and Y from halfWidth.
        /// </summary>
        public Cube3D GetSceneExtents()
        {
            Cube3D sceneExtents = this.m_Scene.GetSceneExtents();
            Matrix4x4 inverse = this.m_Camera.InverseTransformationMatrix_get();
            Point3D xComponents = new Point3D(inverse.VX.X, inverse.VY.X, inverse.VZ.X);
            Point3D yComponents = new Point3D(inverse.VX.Y, inverse.VY.Y, inverse.VZ.Y);
            Point3D zComponents = new Point3D(inverse.VX.Z, inverse.VY.Z, inverse.VZ.Z);
            double halfWidth = sceneExtents.Width_get() * 0.5;
            double halfHeight = sceneExtents.Height_get() * 0.5;
            double halfDepth = sceneExtents.Depth_get() * 0.5;
            // The centre is the midpoint of the two corners; only it picks up the matrix
            // translation, since the half-extents are scaled by the linear part alone.
            Point3D center = (sceneExtents.m_minPoint + sceneExtents.m_maxPoint) * 0.5;
            Point3D viewCenter = inverse.Multiply(center);
            // Absolute values make each term non-negative, so minPoint is never greater than
            // maxPoint on any axis, whatever the signs in the matrix.
            Point3D minPoint = new Point3D(
                viewCenter.X_get() - Math.Abs(xComponents.X_get()) * halfWidth - Math.Abs(yComponents.X_get()) * halfHeight - Math.Abs(zComponents.X_get()) * halfDepth,
                viewCenter.Y_get() - Math.Abs(xComponents.Y_get()) * halfWidth - Math.Abs(yComponents.Y_get()) * halfHeight - Math.Abs(zComponents.Y_get()) * halfDepth,
                viewCenter.Z_get() - Math.Abs(xComponents.Z_get()) * halfWidth - Math.Abs(yComponents.Z_get()) * halfHeight - Math.Abs(zComponents.Z_get()) * halfDepth);
            Point3D maxPoint = new Point3D(
                Math.Abs(zComponents.X_get()) * halfDepth + (Math.Abs(xComponents.X_get()) * halfWidth + viewCenter.X_get() + Math.Abs(yComponents.X_get()) * halfHeight),
                Math.Abs(xComponents.Y_get()) * halfWidth + viewCenter.Y_get() + Math.Abs(yComponents.Y_get()) * halfHeight + Math.Abs(zComponents.Y_get()) * halfDepth,
                Math.Abs(xComponents.Z_get()) * halfWidth + viewCenter.Z_get() + Math.Abs(yComponents.Z_get()) * halfHeight + Math.Abs(zComponents.Z_get()) * halfDepth);
            Cube3D result;
            result.m_minPoint = minPoint;
            result.m_maxPoint = maxPoint;
            return result;
        }

        /// <summary>
        /// Every entry of the scene's VPixelCube list gets the same flag; the typed foreach cast
        /// throws InvalidCastException for any entry that is not a VPixelCube.
        /// </summary>
        public void SetSceneTransparentState([MarshalAs(UnmanagedType.U1)] bool transparent)
        {
            System.Collections.IList list = this.m_Scene.VPixelCubes_get();
            foreach (VPixelCube cube in list)
            {
                cube.Transparent_set(transparent);
            }
        }

        // Internal Methods
        internal void SetSurfaceDims(Rect2D surfaceDims)
        {
            // The old model buffer is released first. A new image matching the size is made only
            // when both width and height are non-zero; otherwise m_ModelBuffer becomes null.
            Image image = this.m_ModelBuffer;
            if (image != null) { image.Finalizer(false); }
            if ((surfaceDims.Height_get() != 0) && (surfaceDims.Width_get() != 0))
            {
                this.m_ModelBuffer = this.m_ownerClient.CreateImage(surfaceDims.Width_get(), surfaceDims.Height_get());
            }
            else { this.m_ModelBuffer = null; }
            this.m_SurfaceDims = surfaceDims;
        }
        // Operators
        [System.Runtime.CompilerServices.SpecialName]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool op_LessThan(ref Viewport l, ref Viewport r)
        {
            // Orders by depth only; two viewports with equal Z are not less than each other.
            return (l.Z_get() < r.Z_get());
        }


        // IComparable Members
        public virtual int CompareTo(object o)
        {
            // Sorts ascending by depth: Z 2 against 5 gives -1, 5 against 2 gives 1, equal depths
            // give 0. The argument is cast unchecked, so a non-Viewport throws
            // InvalidCastException and null throws NullReferenceException.
            if (this.Z_get() < ((Viewport)o).Z_get())
            {
                return -1;
            }
            int result;
            if (((Viewport)o).Z_get() < this.Z_get()) { result = 1; } else { result = 0; }
            return result;
        }


        private void FinalizeViewport()
        {
            this.Finalizer(true);
        }

        /// <summary>
        /// Drops the references to scene, camera, owner and parent, finalizes the owned model
        /// buffer and alpha mask, and finalizes each child.
        /// </summary>
        public void Finalizer([MarshalAs(UnmanagedType.U1)] bool value)
        {
            this.m_Scene = null;
            this.m_Camera = null;
            this.m_ownerClient = null;
            this.m_parentViewport = null;
            Image image = this.m_ModelBuffer;
            if (image != null)
            {
                image.Finalizer(false);
                this.m_ModelBuffer = null;
            }
            // The background is only unreferenced, not finalized, unlike the buffer and mask.
            if (this.m_Background != null) { this.m_Background = null; }
            AlphaMask mask = this.m_AlphaMask;
            if (mask != null)
            {
                mask.Finalizer(false);
                this.m_AlphaMask = null;
            }
            // Each child runs this same method, so the whole subtree below this viewport is
            // released.
            System.Collections.IList list = this.m_Children.get_IList();
            foreach (Viewport viewport in list)
            {
                viewport.Finalizer(false);
            }
        }


        // Properties
        public bool VPCInterpenetration
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_VPCInterpenetration;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_VPCInterpenetration = value;
            }
        }
        /// <summary>
        /// This accessor pair and the VPCInterpenetration property share m_VPCInterpenetration with
        /// no validation; the constructor starts it at false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool VPCInterpenetration_get()
        {
            return this.m_VPCInterpenetration;
        }

        public void VPCInterpenetration_set([MarshalAs(UnmanagedType.U1)] bool newValue)
        {
            this.m_VPCInterpenetration = newValue;
        }


        // Viewport
        public Viewport(Client owner, Rect2D viewportDims, Viewport parent)
        {
            // New viewports start at depth 0, visible, with a freshly created scene, camera and
            // background and no alpha mask.
            this.m_Z = 0;
            this.m_Visible = true;
            this.m_VPCInterpenetration = false;
            this.m_Scene = Module1.CreateScene();
            this.m_Camera = Module1.CreateCamera();
            // owner is dereferenced here before it is stored, so it must not be null; the model
            // buffer takes its size from viewportDims.
            this.m_ModelBuffer = owner.CreateImage(viewportDims.Width_get(), viewportDims.Height_get());
            this.m_SurfaceDims = viewportDims;
            this.m_Background = Module1.CreateBackground();
            this.m_AlphaMask = null;
            this.m_ownerClient = owner;
            this.m_parentViewport = parent;
        }

        private void DestroyViewport()
        {
            this.Finalizer(true);
        }


        // Properties
        public System.Collections.IList Viewports
        {
            get
            {
                return this.Viewports_get();
            }
        }
        /// <summary>
        /// Hands back the list held by m_Children.
        /// </summary>
        public System.Collections.IList Viewports_get()
        {
            return this.m_Children.get_IList();
        }


        // Internal Methods
        internal System.Collections.IList Sort()
        {
            // Both orderings come from the child collection.
            return this.m_Children.Sort();
        }

        internal System.Collections.IList ReverseSort()
        {
            return this.m_Children.ReverseSort();
        }

        /// <summary>
        /// When a mask is set, it is drawn over the rectangle from (0,0) to (width-1,height-1),
        /// inclusive corners, so a 640x480 viewport gives (0,0)-(639,479). Its buffer is attached
        /// to the surface only if the mask reports itself valid.
        /// </summary>
        private void PreRender(Surface surface)
        {
            this.m_ownerClient.get_Renderer();
            if (this.m_AlphaMask != null)
            {
                Rect2D surfaceDims = this.m_SurfaceDims;
                ScreenPoint maxPt = new ScreenPoint(surfaceDims.Width_get() - 1, surfaceDims.Height_get() - 1);
                ScreenPoint minPt = new ScreenPoint(0, 0);
                Rect2D dims = new Rect2D(minPt, maxPt);
                ((ImageBackground)this.m_AlphaMask).Draw((Surface)null, ref dims);
                if (this.m_AlphaMask.IsValid_get())
                {
                    surface.AlphaMask_set(this.m_AlphaMask.Buffer_get());
                }
            }
        }

        private void PostRender(Surface surface)
        {
        }

        /// <summary>
        /// Draws the background and the given objects in viewport-local coordinates, since dims
        /// starts at (0,0) whatever m_SurfaceDims' position. It either draws straight onto surface
        /// or renders into the model buffer and composites it back with Over blending.
        /// </summary>
        private unsafe void Render(Surface surface, System.Collections.IList vpcs, [MarshalAs(UnmanagedType.U1)] bool hasSprites)
        {
            Rect2D surfaceDims = this.m_SurfaceDims;
            Rect2D dims = new Rect2D(0, 0, surfaceDims.Width_get(), surfaceDims.Height_get());
            Quaranor.Render.Renderer* renderer = this.m_ownerClient.get_Renderer();
            bool useFillColor = false;
            Color fillColor = new Color(0, 0, 0, 0);
            bool backgroundOpaque = true;
            bool renderOffscreen = false;
            bool checkBackground = false;
            SurfaceBlendMode blendMode = SurfaceBlendMode.BlendModeOver;
            IteratorAdapter adapter = new IteratorAdapter(vpcs);
            // hasObjects comes from the first MoveNext over vpcs and is cleared later whenever
            // RendererPrepare returns false.
            bool hasObjects = adapter.MoveNext();
            // HIGHQUALITY and ENHANCEDQUALITY inspect the background only when there are objects;
            // the x-ray, pixel-override and outline filters instead force a fixed fill colour; any
            // other filter keeps the defaults.
            switch (this.m_Camera.Filter_get())
            {
                case CameraFilterType.HIGHQUALITY:
                case CameraFilterType.ENHANCEDQUALITY:
                    checkBackground = hasObjects;
                    break;

                case CameraFilterType.XRAYPROJECTION:
                case CameraFilterType.PIXEL_OVERRIDE:
                    fillColor = new Color(0xff, 0, 0, 0);
                    useFillColor = true;
                    break;

                case CameraFilterType.ARTISTIC_OUTLINE:
                case CameraFilterType.OUTLINE:
                    fillColor = new Color(0xff, 0xff, 0xff, 0xff);
                    useFillColor = true;
                    break;
            }

            // A fill colour means a direct copy. When the background is checked, a solid one
            // copies, an image background goes offscreen with a non-opaque background, and
            // anything else goes offscreen if the driver supports alpha blending (a
            // TransparentBackground then becomes a zero-colour fill); otherwise it draws directly
            // as non-opaque. Unchecked solid backgrounds also copy.
            if (useFillColor)
            {
                blendMode = SurfaceBlendMode.BlendModeCopy;
            }
            else if (checkBackground)
            {
                if (this.m_Background.IsSolid())
                {
                    blendMode = SurfaceBlendMode.BlendModeCopy;
                }
                else if (this.m_Background is ImageBackground)
                {
                    backgroundOpaque = false;
                    renderOffscreen = true;
                }
                else
                {
                    DriverInfo info = this.m_ownerClient.Driver_get().Info_get();
                    if (info.AlphaBlend)
                    {
                        if (this.m_Background is TransparentBackground)
                        {
                            fillColor = new Color(0, 0, 0, 0);
                            useFillColor = true;
                        }
                        renderOffscreen = true;
                    }
                    else
                    {
                        backgroundOpaque = false;
                    }
                }
            }
            else if (this.m_Background.IsSolid())
            {
                blendMode = SurfaceBlendMode.BlendModeCopy;
            }

            // Offscreen path: the renderer prepares against a surface on the model buffer, and the
            // union of the clip and the renderer's update bounds becomes the clip of both the
            // screen surface and the buffer.
            if (renderOffscreen)
            {
                Surface buffer = this.m_ModelBuffer.CreateSurface();
                Rect2D clipBounds = surface.ClipBounds_get();
                Rect2D renderBounds = clipBounds;
                Rect2D bufferClip = clipBounds;
                Camera camera = this.m_Camera;
                if (Module1.RendererPrepare(renderer, ref vpcs, ref camera, buffer, ref dims, ref renderBounds))
                {
                    Rect2D updateBounds = Module1.RendererGetUpdateBounds(renderer);
                    bufferClip = renderBounds.Union(updateBounds);
                    surface.ClipBounds_set(bufferClip);
                }
                else { hasObjects = false; }
                buffer.ClipBounds_set(bufferClip);
                // Copy blending lets the fill or background fully replace what the buffer held
                // from earlier frames.
                buffer.BlendMode_set(SurfaceBlendMode.BlendModeCopy);
                if (useFillColor)
                {
                    buffer.FillRectangle(fillColor, dims);
                    Module1.RendererSetBackgroundColor(renderer, fillColor);
                }
                else
                {
                    this.m_Background.Draw(buffer, ref dims);
                    Color backColor = this.m_Background.GetBackColor();
                    Module1.RendererSetBackgroundColor(renderer, backColor);
                }
                // The background is still drawn when preparation failed; only the object pass is
                // skipped.
                if (hasObjects)
                {
                    Module1.RendererSetOpaqueBackground(renderer, backgroundOpaque);
                    Rect2D bufferBounds = buffer.ClipBounds_get();
                    Module1.RendererDraw(renderer, buffer, ref dims, ref bufferBounds);
                }
                // The buffer surface is released before the model buffer image is drawn onto the
                // screen surface at the origin with Over blending.
                buffer.Finalizer(false);
                surface.BlendMode_set(SurfaceBlendMode.BlendModeOver);
                ScreenPoint origin = new ScreenPoint(0, 0);
                surface.DrawImage(this.m_ModelBuffer, dims, origin);
            }
            else
            {
                // Direct path: preparation runs only when there are objects, and a successful
                // prepare widens the clip by the update bounds before anything is drawn.
                Rect2D clipBounds = surface.ClipBounds_get();
                if (hasObjects)
                {
                    Camera camera = this.m_Camera;
                    if (Module1.RendererPrepare(renderer, ref vpcs, ref camera, surface, ref dims, ref clipBounds))
                    {
                        Rect2D updateBounds = Module1.RendererGetUpdateBounds(renderer);
                        Rect2D newClip = clipBounds.Union(updateBounds);
                        surface.ClipBounds_set(newClip);
                        clipBounds = newClip;
                    }
                    else
                    {
                        hasObjects = false;
                    }
                }
                // The chosen blend mode is set before the background is drawn, so a Copy mode
                // overwrites pixels for solid backgrounds and fill colours.
                surface.BlendMode_set(blendMode);
                if (useFillColor)
                {
                    surface.FillRectangle(fillColor, dims);
                    Module1.RendererSetBackgroundColor(renderer, fillColor);
                }
                else
                {
                    this.m_Background.Draw(surface, ref dims);
                    Color backColor = this.m_Background.GetBackColor();
                    Module1.RendererSetBackgroundColor(renderer, backColor);
                }
                if (hasObjects)
                {
                    Module1.RendererSetOpaqueBackground(renderer, backgroundOpaque);
                    Module1.RendererDraw(renderer, surface, ref dims, ref clipBounds);
                }
            }
        }
        /// <summary>
        /// Does nothing unless all three camera scale components exceed Module1.MinimumScale.
        /// ENHANCEDQUALITY doubles the factors: scale (0.5, 0.5, 1) passes 1.0, 1.0 and 2.0 to the
        /// visitor, which walks the scene together with vpcs. *hasSprites is set to false only on
        /// that path and only when the pointer is non-null.
        /// </summary>
        private unsafe void CheckScalingAndCollectObjectList(System.Collections.IList vpcs, bool* hasSprites)
        {
            Point3D scale = this.m_Camera.Scale_get();
            if (!(scale.X_get() <= Module1.MinimumScale))
            {
                if (!(scale.Y_get() <= Module1.MinimumScale))
                {
                    if (!(scale.Z_get() <= Module1.MinimumScale))
                    {
                        int multiplier;
                        if (this.m_Camera.Filter_get() != CameraFilterType.ENHANCEDQUALITY)
                        {
                            multiplier = 1;
                        }
                        else
                        {
                            multiplier = 2;
                        }
                        double scaleZ = scale.Z_get();
                        double scaleY = scale.Y_get();
                        double scaleX = scale.X_get();
                        double factor = multiplier;
                        CheckScalingVisitor visitor = new CheckScalingVisitor(vpcs, factor * scaleX, factor * scaleY, factor * scaleZ);
                        Module1.TransformableAccept(this.m_Scene, visitor);
                        if (hasSprites != null) { *hasSprites = false; }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the parent given to the constructor, or null after Finalizer has run.
        /// </summary>
        internal Viewport GetParent()
        {
            return this.m_parentViewport;
        }

        // Dispose
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in Finalizer(true), through DestroyViewport or FinalizeViewport,
            // so explicit disposal and the finalizer path release the same state.
            if (disposing) { this.DestroyViewport(); }
            else
            {
                this.FinalizeViewport();
            }
        }

        public void Dispose()
        {
            // After disposing, the GC is told not to run a finalizer for this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        // Fields
        private ViewportCollection m_Children;
        /// <summary>
        /// Depth used as the sort key by CompareTo and op_LessThan; Z_set keeps it at or above
        /// zero.
        /// </summary>
        private int m_Z;
        private bool m_Visible;
        private bool m_VPCInterpenetration;
        private Scene m_Scene;
        private Camera m_Camera;
        /// <summary>
        /// Offscreen render target sized to the surface; SetSurfaceDims leaves it null when a
        /// dimension is zero.
        /// </summary>
        private Image m_ModelBuffer;
        /// <summary>
        /// Position and size of the viewport; Move and AddTranslation shift it, while Render and
        /// PreRender use only its width and height.
        /// </summary>
        private Rect2D m_SurfaceDims;
        private ViewportBackgroundBase m_Background;
        private AlphaMask m_AlphaMask;
        /// <summary>
        /// Supplies the renderer, driver information and images; Finalizer clears it.
        /// </summary>
        private Client m_ownerClient;
        private Viewport m_parentViewport;
    }
}
