/*
 * Wraps an engine render viewport together with a child viewport for graphic indicators, a Camera
 * bound to the event hub, and a background kept as a colour plus an optional image. The
 * constructor creates the engine objects in dependency order and then applies the background.
 * ApplyBackground rebuilds the engine background from scratch and is called whenever the colour,
 * the image or the size changes. Overscaled VPCs can be erased from the viewport and are
 * remembered so they can be inserted again. Dispose does that first, then deletes the child
 * viewport and then the main one through the client.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using RenderViewport = RallaLia.Extensibility.N3D.IViewport;

namespace RallaLia.PKM.Framework.ObjectManagement
{
    /// <summary>
    /// A view of the model in a render canvas: the engine viewport the scene is drawn into, a
    /// child viewport over it for the graphic indicators, the camera looking at the scene and the
    /// background (a colour, optionally with an image).
    /// </summary>
    public class Viewport : SimpleEventAwareBase, RallaLia.Extensibility.KnowledgeObject.IViewport
    {
        private readonly string m_ID = Guid.NewGuid().ToString();
        /// <summary>
        /// Creates the viewports, images and backgrounds; Dispose deletes the render viewport
        /// through it and then clears this field.
        /// </summary>
        private IClient m_Client;
        private RenderViewport m_RenderViewport;
        private RenderViewport m_GraphicIndicatorViewport;
        private Camera m_Camera;
        private IEmbeddedImage m_BackgroundImage;
        /// <summary>
        /// Kept even while an image is set, because the image background is also created with this
        /// colour.
        /// </summary>
        private Color m_BackgroundColor = Color.White;
        /// <summary>
        /// The VPCs erased by HideOverscaledVPCs, so that ShowOverscaledVPCs knows what to put
        /// back.
        /// </summary>
        private readonly List<IVPixelCube> m_HiddenVpcs = new List<IVPixelCube>();

        public Viewport(IClient client, IRect2D size, object eventHubKey)
        {
            Precondition.ArgumentNotNull(client, "client");
            Precondition.ArgumentNotNull(size, "size");

            m_Client = client;
            // The main viewport must exist first, because the camera, the child viewport and the
            // background all hang off it.
            m_RenderViewport = client.CreateViewport(size);
            m_RenderViewport.ActiveCamera = N3DFactory.WorkspaceFactory.CreateCamera();
            // The indicator viewport is a child of the render viewport, created at the same size;
            // the Size setter resizes the two together.
            m_GraphicIndicatorViewport = m_RenderViewport.CreateViewport(size);
            // Wraps the engine camera assigned just above, so both refer to the same camera.
            m_Camera = new Camera(m_RenderViewport.ActiveCamera, eventHubKey);
            // Runs only after m_Client and m_RenderViewport are set, because ApplyBackground uses
            // both.
            ApplyBackground();

            // m_Camera already holds this same key, so the override below skips registering it
            // again.
            RegisterForEventNotification(eventHubKey);
        }

        public ICamera ActiveCamera
        {
            get { return m_Camera; }
        }

        /// <summary>
        /// Setting a new size resizes the engine viewports and raises ViewportResized.
        /// </summary>
        public IRect2D Size
        {
            get { return m_RenderViewport.Size; }
            set
            {
                Precondition.ArgumentNotNull(value, "value");

                // Both viewports are resized together, so the indicators stay aligned with the
                // scene.
                m_RenderViewport.Resize(value);
                m_GraphicIndicatorViewport.Resize(value);
                // The image item's rectangle is taken from the size at the moment ApplyBackground
                // runs, so the background is rebuilt to stretch over the new size.
                ApplyBackground();

                // Uses the key stored by RegisterForEventNotification; when no hub exists for it,
                // the resize still happens but no event is raised.
                EventHub eventHub = EventHubController.Instance[EventHubKey];
                if (eventHub != null)
                {
                    eventHub.Events[typeof(ViewportResized)].Invoke(this,
                        new ViewportResized.Arguments(new ViewportResized.Arguments.Values(this, value)));
                }
            }
        }

        public IViewportBackground Background
        {
            get { return m_RenderViewport.Background; }
        }

        public RenderViewport RenderViewport
        {
            get { return m_RenderViewport; }
        }

        public RenderViewport GraphicIndicatorViewport
        {
            get { return m_GraphicIndicatorViewport; }
        }

        public IClient Client
        {
            get { return m_Client; }
        }

        public string ID
        {
            get { return m_ID; }
        }

        public void SetBackground(string filepath)
        {
            Precondition.ArgumentNotEmpty(filepath, "filepath");
            // The image loaded from the file is copied into a new Bitmap and then disposed, which
            // releases the file; the embedded image keeps only the copy.
            using (Image image = Image.FromFile(filepath))
            {
                // Only the file name, not the full path, becomes the embedded image's name.
                SetBackground(new EmbeddedImage(new Bitmap(image), System.IO.Path.GetFileName(filepath)));
            }
        }

        public void SetNewColorBackGround(Color color)
        {
            // Changing the colour also rebuilds an image background, since the image is drawn over
            // this colour.
            m_BackgroundColor = color;
            ApplyBackground();
        }

        public Color GetColorBackground()
        {
            return m_BackgroundColor;
        }

        /// <summary>
        /// The background image, or null when the background is a plain colour.
        /// </summary>
        public IEmbeddedImage GetImageBackground()
        {
            return m_BackgroundImage;
        }

        /// <summary>
        /// Shows the image stretched over the viewport; null goes back to the plain colour.
        /// </summary>
        public void SetBackground(IEmbeddedImage image)
        {
            m_BackgroundImage = image;
            ApplyBackground();
        }

        /// <summary>
        /// The caller owns the returned bitmap; the engine image used to fill it is disposed here.
        /// </summary>
        public Bitmap CurrentImage(int width, int height, PixelFormat format)
        {
            // width and height set the size of both the bitmap and the engine image, so the copy
            // matches pixel for pixel.
            Bitmap bitmap = new Bitmap(width, height, format);
            using (IImage image = m_Client.CreateImage(width, height))
            {
                SaveInto(image);
                image.Save(bitmap);
            }
            return bitmap;
        }

        /// <summary>
        /// Copies what the viewport shows into the image.
        /// </summary>
        public void SaveInto(IImage image)
        {
            Precondition.ArgumentNotNull(image, "image");
            m_RenderViewport.Save(image);
        }

        /// <summary>
        /// The VPCs shown larger than the engine draws well at this camera scale.
        /// </summary>
        public IList<IVPixelCube> CheckOverscaledVpcs(double cameraScale)
        {
            return m_RenderViewport.CheckOverscaledVpcs(cameraScale);
        }

        /// <summary>
        /// Takes the overscaled VPCs out of this viewport (not out of the scene) until
        /// ShowOverscaledVPCs.
        /// </summary>
        public void HideOverscaledVPCs()
        {
            // The scale comes from this viewport's camera, so which VPCs count as overscaled
            // depends on the current camera scale.
            foreach (IVPixelCube vpc in CheckOverscaledVpcs(m_Camera.SceneScale))
            {
                // Each erased VPC is recorded so that ShowOverscaledVPCs can insert it again.
                m_RenderViewport.Erase(vpc);
                m_HiddenVpcs.Add(vpc);
            }
        }

        public void ShowOverscaledVPCs()
        {
            foreach (IVPixelCube vpc in m_HiddenVpcs)
                m_RenderViewport.Insert(vpc);
            // The list is cleared after reinsertion, so a later hide and show pair starts empty.
            m_HiddenVpcs.Clear();
        }

        public RenderViewport CreateViewport(IRect2D size)
        {
            // Child viewports are created and deleted through the render viewport, in the same way
            // as the indicator viewport.
            return m_RenderViewport.CreateViewport(size);
        }

        public void DeleteViewport(RenderViewport viewport)
        {
            m_RenderViewport.DeleteViewport(viewport);
        }

        public override void RegisterForEventNotification(object eventHubKey)
        {
            base.RegisterForEventNotification(eventHubKey);
            // Skips the camera when it already uses this key, as in the constructor, so it is not
            // registered twice.
            if (m_Camera != null && !ReferenceEquals(m_Camera.EventHubKey, eventHubKey))
                m_Camera.RegisterForEventNotification(eventHubKey);
        }

        public override void Dispose()
        {
            // Repeated calls return at once.
            if (IsDisposed)
                return;

            // Hidden VPCs are inserted again before the viewport is deleted, so none are left
            // erased.
            ShowOverscaledVPCs();
            if (m_Camera != null && !m_Camera.IsDisposed)
                m_Camera.Dispose();
            m_Camera = null;

            if (m_RenderViewport != null)
            {
                // The child viewport is deleted through its parent before the parent is deleted
                // through the client.
                m_RenderViewport.DeleteViewport(m_GraphicIndicatorViewport);
                m_Client.DeleteViewport(m_RenderViewport);
            }
            m_GraphicIndicatorViewport = m_RenderViewport = null;
            m_Client = null;

            base.Dispose();
        }

        private void ApplyBackground()
        {
            // The System.Drawing colour channels are passed to the engine colour in A, R, G, B
            // order.
            IColor color = N3DFactory.PrimitivesFactory.CreateColor(
                m_BackgroundColor.A, m_BackgroundColor.R, m_BackgroundColor.G, m_BackgroundColor.B);

            // With no image, or with an embedded image whose Image is null, the background falls
            // back to the plain colour.
            if (m_BackgroundImage == null || m_BackgroundImage.Image == null)
            {
                m_RenderViewport.Background = m_Client.CreateColorBackground(color);
                return;
            }

            IImageBackground background = m_Client.CreateImageBackground(color);
            // The engine receives a copy of the stored image rather than the stored Image itself.
            Bitmap bitmap = new Bitmap(m_BackgroundImage.Image);
            IImage image = m_Client.CreateImageFromSystemImage(bitmap,
                N3DFactory.PrimitivesFactory.CreateRect2D(0, 0, bitmap.Width, bitmap.Height));
            IRect2D size = m_RenderViewport.Size;
            // A single item from 0,0 to the viewport size stretches the whole image over the
            // viewport; for example, a 1024x768 image in an 800x600 viewport is drawn into the
            // rectangle 0,0,800,600.
            background.Items.Add(N3DFactory.WorkspaceFactory.CreateImageBackgroundItem(
                N3DFactory.WorkspaceFactory.CreateDynamicImage(image),
                N3DFactory.PrimitivesFactory.CreateRect2D(0, 0, size.Width, size.Height)));
            m_RenderViewport.Background = background;
        }
    }
}
