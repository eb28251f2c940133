/*
 * A floating tool window that edits the formatting of selected callout boxes through tabs for
 * content (text, image and shape tool strips), connector lines and hotspots. Callers pass the
 * selection to SetAssociatedCalloutBoxes, which keeps only the visible callout boxes, hands them
 * to each tool strip, rebuilds the tab set and then picks a tab. That filtered list lives in
 * m_CalloutBoxes and is read again when the user changes tabs, which switches the callouts' modes.
 * Change events from the tool strips are raised again as this window's own events. The window also
 * gives activation back to its owner when shown without a click, moves itself near the owner's
 * corner when no one screen holds both, and draws its own tabs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.UserInterface.Docking.Toolbar;
using System.Drawing;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// Built only through the public constructor, which runs the private one first so the designer
    /// components and shared renderer exist before any field below is set.
    /// </summary>
    public class FloatingCalloutToolStripWindow : FloatingToolStripWindow
    {
        /// <summary>
        /// Shared by every tool strip in the window; it draws nothing for the strip border, so the
        /// strips blend into the tab pages.
        /// </summary>
        private class NoBorderToolStripRenderer : ToolStripProfessionalRenderer
        {
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                return;
            }
        }

        /// <summary>
        /// Extra pixels of height given to the selected tab's background fill in
        /// HandleTabControlDrawItem.
        /// </summary>
        private const int TabRectangleLineHeightDelta = 2;
        /// <summary>
        /// Used when the window is shown off the owner's screen: an owner at (100, 200) puts this
        /// window at (164, 264).
        /// </summary>
        private const int CornerOffset = 64;
        /// <summary>
        /// These three offsets place the image and text on the hotspot tab; with a 16-pixel-wide
        /// image the text rectangle starts 16 + 8 = 24 pixels right of the tab's left edge.
        /// </summary>
        private const int NoHotspotModificationImageLeftOffsetX = 5;
        private const int NoHotspotModificationImageOffsetY = 3;
        private const int NoHotspotTextLeftOffsetX = 8;

        /// <summary>
        /// The visible callout boxes from the last SetAssociatedCalloutBoxes call; it is replaced
        /// by an empty list when the selection is cleared, so its Count can be read without a null
        /// check.
        /// </summary>
        private IList<ICalloutBox> m_CalloutBoxes = new List<ICalloutBox>();
        /// <summary>
        /// When false, the hotspot control is not given new callout boxes, the hotspot tab shows
        /// the image, and selecting that tab never puts a callout in Hotspot mode.
        /// </summary>
        private readonly bool m_AllowHotspotModification;
        private readonly Image m_NoHotspotModificationImage;
        /// <summary>
        /// Set only while activation is being handed back to the owner; a non-null value stops
        /// OnActivated from starting a second hand-back.
        /// </summary>
        private Control m_OwnerFocus;

        public FloatingCalloutToolStripWindow(bool allowHotspotModification, Image noHotspotModificationImage) : this()
        {
            // The image is required whether or not hotspot modification is allowed, since the
            // check runs before the flag is read.
            Precondition.ArgumentNotNull(noHotspotModificationImage, "noHotspotModificationImage");

            m_AllowHotspotModification = allowHotspotModification;
            m_NoHotspotModificationImage = noHotspotModificationImage;

            if (!m_AllowHotspotModification)
            {
                // Only done when hotspot editing is disabled, because the image is drawn only in
                // that case.
                ForceHotspotTabSizeToAccommodateImage();
            }
        }

        private FloatingCalloutToolStripWindow()
        {
            InitializeComponent();

            NoBorderToolStripRenderer renderer = new NoBorderToolStripRenderer();
            // The hotspot control takes the renderer through a method, while the four tool strips
            // share it through their Renderer property.
            m_HotspotEditingControl.SetToolstripRenderer(renderer);
            m_TextFormattingToolStrip.Renderer = m_ImageFormattingToolStrip.Renderer = m_ShapeFormattingToolStrip.Renderer = m_ConnectorLineFormattingToolStrip.Renderer = renderer;
        }

        public event EventHandler CalloutContentChanged;
        public event EventHandler CalloutPropertyChanged;
        public event EventHandler CalloutLineColorChanged;
        public event EventHandler CalloutConnectorOutLineWidthChanged;
        public event EventHandler CalloutConnectorLineStyleChanged;
        public event EventHandler<EventArgs<ICallout>> CalloutStyleCleared;

        /// <summary>
        /// A null drawing clears the selection; otherwise it becomes a one-item list, and the
        /// connector tab is not forced.
        /// </summary>
        public void SetAssociatedCalloutBox(IGraphicDrawing calloutBox)
        {
            SetAssociatedCalloutBoxes(calloutBox != null ? new List<IGraphicDrawing> { calloutBox } : null, false);
        }

        public void SetAssociatedCalloutBoxes(IList<IGraphicDrawing> calloutBoxes, bool selectConnectorTabIfAvailable)
        {
            // Hiding the tab control while tabs are removed and re-added keeps it from repainting
            // half-built; the finally block shows it again even on the early return.
            m_TabControl.Hide();
            try
            {
                #region No Callout Boxes
                // A null list empties every tool strip and the stored list; the tabs are left as
                // they were.
                if (calloutBoxes == null)
                {
                    m_TextFormattingToolStrip.Editors = null;
                    m_ImageFormattingToolStrip.Editors = null;
                    m_ShapeFormattingToolStrip.GraphicDrawings = null;
                    m_ConnectorLineFormattingToolStrip.CalloutBoxes = null;
                    m_HotspotEditingControl.CalloutBoxes = null;
                    m_CalloutBoxes = new List<ICalloutBox>();
                    return;
                }
                #endregion

                #region One or More Callout Boxes
                IList<IRichTextEditor> editors = new List<IRichTextEditor>();
                IList<ICalloutBox> visibleCalloutBoxes = new List<ICalloutBox>();
                // Drawings that are hidden or are not callout boxes are left out of the editor and
                // callout lists, but the shape strip below still gets the full list.
                foreach (IGraphicDrawing calloutBox in calloutBoxes)
                {
                    if ((calloutBox is ICalloutBox) && calloutBox.Visible)
                    {
                        editors.Add((calloutBox as ICalloutBox).View.RichTextEditor);
                        visibleCalloutBoxes.Add(calloutBox as ICalloutBox);
                    }
                }
                m_TextFormattingToolStrip.Editors = editors;
                m_ImageFormattingToolStrip.Editors = editors;
                m_ShapeFormattingToolStrip.GraphicDrawings = calloutBoxes;
                m_ConnectorLineFormattingToolStrip.CalloutBoxes = visibleCalloutBoxes;
                // When hotspot editing is disabled, the hotspot control keeps whatever callout
                // boxes it already had.
                if (m_AllowHotspotModification)
                {
                    m_HotspotEditingControl.CalloutBoxes = visibleCalloutBoxes;
                }
                m_CalloutBoxes = visibleCalloutBoxes;
                // The tabs must be rebuilt first, because SetTabBasedOnCalloutMode checks whether
                // the connector tab is present.
                ShowTabsBasedOnCallouts();
                SetTabBasedOnCalloutMode(selectConnectorTabIfAvailable);
                #endregion
            }
            finally
            {
                m_TabControl.Show();
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The window is shown beside the selected callout, and the keys (Delete among them)
            // belong to the main window's 3D view. Under Mono the window takes the activation when
            // shown; unless that came from a click in this window, the owner gets it back, and
            // the keyboard goes back to the control that had it (Mono would give it to the
            // owner's first container, so the 3D view would ignore the keys).
            if (Owner != null && m_OwnerFocus == null && !Bounds.Contains(MousePosition))
            {
                m_OwnerFocus = Owner;
                // Walks down nested containers' ActiveControl to the innermost control that holds
                // the keyboard, e.g. owner form to split container to the 3D view.
                while (m_OwnerFocus is ContainerControl && ((ContainerControl)m_OwnerFocus).ActiveControl != null)
                {
                    m_OwnerFocus = ((ContainerControl)m_OwnerFocus).ActiveControl;
                }
                // Subscribed before Activate so the handler sees the activation this call causes.
                Owner.Activated += OnOwnerActivated;
                Owner.Activate();
            }
        }

        /// <summary>
        /// Runs once per hand-back: it unsubscribes itself, focuses the saved control unless that
        /// control has been disposed, and clears m_OwnerFocus so the next activation can hand back
        /// again.
        /// </summary>
        private void OnOwnerActivated(object sender, EventArgs e)
        {
            ((Form)sender).Activated -= OnOwnerActivated;
            if (!m_OwnerFocus.IsDisposed)
            {
                m_OwnerFocus.Focus();
            }
            m_OwnerFocus = null;
        }

        /// <summary>
        /// Write-only; the context is forwarded to the hotspot control and not kept here.
        /// </summary>
        public IKnowledgeObjectContext Context
        {
            set
            {
                m_HotspotEditingControl.Context = value;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Nothing is repositioned when the window hides; the base handler still runs in
            // that case.
            if (!Visible)
            {
                base.OnVisibleChanged(e);
                return;
            }

            // Get the owner form and its position
            Control owner = Owner;
            if (owner != null)
            {
                Point ownerLocation = owner.Location;
                Size ownerSize = owner.Size;
                Rectangle ownerRectangle = new Rectangle(ownerLocation, ownerSize);

                // Get this window's position
                Rectangle thisRectangle = new Rectangle(Location, Size);

                // Check to see if any screen contains both
                foreach (Screen screen in Screen.AllScreens)
                {
                    // The window stays where it is only when a single screen holds both the whole
                    // owner and the whole window; an owner on one screen with this window on
                    // another or across two screens gets moved.
                    if (screen.Bounds.Contains(ownerRectangle))
                    {
                        if (screen.Bounds.Contains(thisRectangle))
                        {
                            base.OnVisibleChanged(e);
                            return;
                        }
                    }
                }

                // If not, reposition window to the corner of the owner window
                Location = new Point(ownerLocation.X + CornerOffset, ownerLocation.Y + CornerOffset);
            }

            base.OnVisibleChanged(e);

        }


        /// <summary>
        /// This and the handlers below pass the tool strip's sender and arguments on unchanged, so
        /// subscribers see the tool strip as the sender.
        /// </summary>
        private void OnCalloutContentChanged(object sender, EventArgs unused)
        {
            if (CalloutContentChanged != null)
            {
                CalloutContentChanged(sender, unused);
            }
        }

        private void OnCalloutPropertyChanged(object sender, EventArgs unused)
        {
            if (CalloutPropertyChanged != null)
            {
                CalloutPropertyChanged(sender, unused);
            }
        }

        private void OnCalloutConnectorOutLineWidthChanged(object sender, EventArgs e)
        {
            if (CalloutConnectorOutLineWidthChanged != null)
            {
                CalloutConnectorOutLineWidthChanged(sender, e);
            }
        }

        private void OnCalloutConnectorLineStyleChanged(object sender, EventArgs e)
        {
            if (CalloutConnectorLineStyleChanged != null)
            {
                CalloutConnectorLineStyleChanged(sender, e);
            }
        }


        private void OnCalloutLineColorChanged(object sender, EventArgs e)
        {
            if (CalloutLineColorChanged != null)
            {
                CalloutLineColorChanged(sender, e);
            }
        }

        /// <summary>
        /// The event data carrying the callout comes from the connector line tool strip and is
        /// passed on as it is.
        /// </summary>
        private void OnCalloutStyleCleared(object sender, EventArgs<ICallout> e)
        {
            if (CalloutStyleCleared != null)
            {
                CalloutStyleCleared(sender, e);
            }
        }

        /// <summary>
        /// Runs when the user or SelectTab changes the tab; with no callout boxes stored there is
        /// no mode to change.
        /// </summary>
        private void OnTabControlSelected(object sender, TabControlEventArgs e)
        {
            if (m_CalloutBoxes.Count == 0)
            {
                return;
            }

            if (m_CalloutBoxes.Count == 1)
            {
                // A single selected callout does not need to synchronize a default up because
                // that will automatically be done when the stroke/fill is changed by the user:
                //
                // Default Stroke/Fill synchronization will occur when:
                //  * a color is selected
                //  * a custom color is selected
                //  * a shape style is selected from the predefined stroke/fill dropdown
                //
                // If a user leaves a callout tab and reenters by saving the selected fills
                // as defaults, the shape won't appear to change at all...

                // Switch the modes based on the new selected tab
                m_CalloutBoxes[0].CurrentMode = m_TabControl.SelectedTab == m_HotspotEditingTabPage && m_AllowHotspotModification ? CalloutMode.Hotspot : CalloutMode.NonHotspot;
            }
            else
            {
                // Because multiple callouts can be selected, we need to syncronize callout tab behaviors with shape tab behaviors. Whenever tabs
                // are changed, the callout mode must be syncronized back to NonHotspot (i.e. "Default") to prevent different callouts with
                // different modes from having different default attributes.

                foreach (IGraphicDrawing drawing in m_ShapeFormattingToolStrip.GraphicDrawings)
                {
                    // The shape strip holds the full selection, so hidden callout boxes are reset
                    // to NonHotspot as well as visible ones, and other drawings are skipped.
                    ICalloutBox box = drawing as ICalloutBox;
                    if (box != null)
                    {
                        box.CurrentMode = CalloutMode.NonHotspot;
                    }
                }
            }
        }

        /// <summary>
        /// Tab order is Content, then Connector only if some callout's parent is not a floating
        /// callout, then Hotspots; a selection of floating callouts alone shows two tabs.
        /// </summary>
        private void ShowTabsBasedOnCallouts()
        {
            m_TabControl.TabPages.Clear();
            m_TabControl.TabPages.Add(m_ContentEditingTabPage);

            bool haveConnectorCallout = false;
            foreach (ICalloutBox callout in m_CalloutBoxes)
            {
                if (!callout.ParentCallout.IsFloatingCallout)
                {
                    haveConnectorCallout = true;
                    break;
                }
            }

            if (haveConnectorCallout)
            {
                m_TabControl.TabPages.Add(m_ConnectorEditingTabPage);
            }

            m_TabControl.TabPages.Add(m_HotspotEditingTabPage);
        }

        /// <summary>
        /// Selecting a tab here can raise Selected, which runs OnTabControlSelected and sets the
        /// callout mode from the chosen tab.
        /// </summary>
        private void SetTabBasedOnCalloutMode(bool selectConnectorTabIfAvailable)
        {
            if (m_CalloutBoxes.Count == 0 || m_CalloutBoxes.Count > 1)
            {
                m_TabControl.SelectTab(m_ContentEditingTabPage);
                return;
            }

            // A single callout with a non-floating parent and the flag set opens on the connector
            // tab; with floating parents alone the flag has no effect.
            if (selectConnectorTabIfAvailable && m_TabControl.TabPages.Contains(m_ConnectorEditingTabPage))
            {
                m_TabControl.SelectTab(m_ConnectorEditingTabPage);
                return;
            }

            // A single callout already in Hotspot mode reopens on the hotspot tab, so its mode is
            // kept when it is selected again.
            if (m_CalloutBoxes[0].CurrentMode == CalloutMode.Hotspot)
            {
                m_TabControl.SelectTab(m_HotspotEditingTabPage);
            }
            else
            {
                m_TabControl.SelectTab(m_ContentEditingTabPage);
            }
        }

        #region TabControl Drawing
        /// <summary>
        /// Called for each tab because the tab control is owner-drawn; it fills the background,
        /// then draws the optional image and the text.
        /// </summary>
        private void HandleTabControlDrawItem(object sender, DrawItemEventArgs e)
        {
            int tabIndex = e.Index;
            Rectangle tabRectangle = m_TabControl.GetTabRect(tabIndex);

            Color tabRectangleColor = SystemColors.ControlLightLight;
            if (m_TabControl.SelectedTab == m_TabControl.TabPages[tabIndex])
            {
                // When we select a tab, just expand the borders some and change the color to blend together for a clean look.
                tabRectangle.Height += TabRectangleLineHeightDelta;
                tabRectangleColor = SystemColors.Control;
            }

            using (SolidBrush backgroundTabBrush = new SolidBrush(tabRectangleColor))
            {
                e.Graphics.FillRectangle(backgroundTabBrush, tabRectangle);
            }

            // The image marks the hotspot tab only when hotspot editing is disabled.
            bool displayHotspotModificationImage = !m_AllowHotspotModification && m_TabControl.TabPages[tabIndex] == m_HotspotEditingTabPage;

            // Setup the string formatting
            StringFormat stringFormat = new StringFormat
            {
                // If displaying an image, the text is left aligned, otherwise, center it
                Alignment = displayHotspotModificationImage ? StringAlignment.Near : StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.LineLimit,
                Trimming = StringTrimming.EllipsisCharacter
            };


            // Determine the text brush color based on whether the tab is selected or not
            Color textTabColor = SystemColors.ControlText;
            // Unselected tabs get the darker text color, so the selected tab stands out.
            if (m_TabControl.SelectedTab != m_TabControl.TabPages[tabIndex])
            {
                textTabColor = SystemColors.ControlDark;
            }

            if (displayHotspotModificationImage)
            {
                e.Graphics.DrawImageUnscaled(m_NoHotspotModificationImage, tabRectangle.X + NoHotspotModificationImageLeftOffsetX, tabRectangle.Y + NoHotspotModificationImageOffsetY);
            }

            // A fresh rectangle is used so the text is not given the extra height added to the
            // selected tab's fill.
            Rectangle stringRect = m_TabControl.GetTabRect(tabIndex);
            if (displayHotspotModificationImage)
            {
                // Moves the text right past the image plus a gap; the left-aligned format set
                // above keeps it from being centered back over the image.
                stringRect.X = stringRect.X + m_NoHotspotModificationImage.Size.Width + NoHotspotTextLeftOffsetX;
            }
            using (SolidBrush textBrush = new SolidBrush(textTabColor))
            {
                e.Graphics.DrawString(m_TabControl.TabPages[tabIndex].Text, e.Font, textBrush, stringRect, stringFormat);
            }
        }

        /// <summary>
        /// Giving the tab control an image list and the hotspot tab an image index makes the tab
        /// sized with room for the image; the image itself is drawn in HandleTabControlDrawItem
        /// from m_NoHotspotModificationImage.
        /// </summary>
        private void ForceHotspotTabSizeToAccommodateImage()
        {
            ImageList noHotspotModificationImageList = new ImageList();
            noHotspotModificationImageList.Images.AddRange(new Image[] { m_NoHotspotModificationImage });
            m_TabControl.ImageList = noHotspotModificationImageList;

            m_HotspotEditingTabPage.ImageIndex = 0;
        }
        #endregion

        #region Component Setup
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TabControl = new System.Windows.Forms.TabControl();
            this.m_ContentEditingTabPage = new System.Windows.Forms.TabPage();
            this.m_ConnectorEditingTabPage = new System.Windows.Forms.TabPage();
            this.m_HotspotEditingTabPage = new System.Windows.Forms.TabPage();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_TextFormattingToolStrip = new RallaLia.PKM.UserInterface.Controls.ToolStrips.TextFormattingToolStrip();
            this.m_ImageFormattingToolStrip = new RallaLia.PKM.UserInterface.Controls.ToolStrips.ImageFormattingToolStrip();
            this.m_ShapeFormattingToolStrip = new RallaLia.PKM.JulietApplication.UserInterface.Components.ShapeFormattingToolStrip();
            this.m_ConnectorLineFormattingToolStrip = new RallaLia.PKM.UserInterface.Controls.ToolStrips.ConnectorLineFormattingToolStrip();
            this.m_HotspotEditingControl = new RallaLia.PKM.JulietApplication.UserInterface.Components.HotspotEditingControl();
            this.flowLayoutPanel1.SuspendLayout();
            this.m_TabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TabControl
            // 
            this.m_TabControl.Controls.Add(this.m_ContentEditingTabPage);
            this.m_TabControl.Controls.Add(this.m_ConnectorEditingTabPage);
            this.m_TabControl.Controls.Add(this.m_HotspotEditingTabPage);
            this.m_TabControl.Location = new System.Drawing.Point(6, 6);
            this.m_TabControl.Name = "m_TabControl";
            this.m_TabControl.SelectedIndex = 0;
            this.m_TabControl.Size = new System.Drawing.Size(618, 62);
            this.m_TabControl.TabIndex = 0;
            this.m_TabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.m_TabControl.DrawItem +=new DrawItemEventHandler(this.HandleTabControlDrawItem);
            this.m_TabControl.Selected += new TabControlEventHandler(this.OnTabControlSelected);
            // 
            // m_ContentEditingTabPage
            // 
            this.m_ContentEditingTabPage.Controls.Add(this.flowLayoutPanel1);
            this.m_ContentEditingTabPage.Location = new System.Drawing.Point(4, 22);
            this.m_ContentEditingTabPage.Name = "m_ContentEditingTabPage";
            this.m_ContentEditingTabPage.Text = @"Content";
            this.m_ContentEditingTabPage.BackColor = System.Drawing.SystemColors.Control;
            // 
            // m_ConnectorEditingTabPage
            // 
            this.m_ConnectorEditingTabPage.Controls.Add(this.m_ConnectorLineFormattingToolStrip);
            this.m_ConnectorEditingTabPage.Location = new System.Drawing.Point(4, 22);
            this.m_ConnectorEditingTabPage.Name = "m_ConnectorEditingTabPage";
            this.m_ConnectorEditingTabPage.Size = new System.Drawing.Size(601, 25);
            this.m_ConnectorEditingTabPage.Text = @"Connector";
            this.m_ConnectorEditingTabPage.BackColor = System.Drawing.SystemColors.Control;
            // 
            // m_HotspotEditingTabPage
            // 
            this.m_HotspotEditingTabPage.Controls.Add(this.m_HotspotEditingControl);
            this.m_HotspotEditingTabPage.Location = new System.Drawing.Point(4, 22);
            this.m_HotspotEditingTabPage.Name = "m_HotspotEditingTabPage";
            this.m_HotspotEditingTabPage.Size = new System.Drawing.Size(601, 25);
            this.m_HotspotEditingTabPage.Text = @"Hotspots";
            this.m_HotspotEditingTabPage.BackColor = System.Drawing.SystemColors.Control;
            // 
            // m_HotspotEditingControl
            // 
            this.m_HotspotEditingControl.Location = new System.Drawing.Point(2, 6);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.m_TextFormattingToolStrip);
            this.flowLayoutPanel1.Controls.Add(this.m_ImageFormattingToolStrip);
            this.flowLayoutPanel1.Controls.Add(this.m_ShapeFormattingToolStrip);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(2, 6);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(640, 640);
            this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // m_TextFormattingToolStrip
            // 
            this.m_TextFormattingToolStrip.Editors = null;
            this.m_TextFormattingToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.m_TextFormattingToolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_TextFormattingToolStrip.Name = "m_TextFormattingToolStrip";
            this.m_TextFormattingToolStrip.Size = new System.Drawing.Size(463, 25);
            this.m_TextFormattingToolStrip.TabIndex = 1;
            this.m_TextFormattingToolStrip.Text = "Text Fromatting";
            this.m_TextFormattingToolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.m_TextFormattingToolStrip.EditorContentChanged += new System.EventHandler(this.OnCalloutContentChanged);
            this.m_TextFormattingToolStrip.EditorPropertyChanged += new System.EventHandler(this.OnCalloutPropertyChanged);
            // 
            // m_ImageFormattingToolStrip
            // 
            this.m_ImageFormattingToolStrip.Editors = null;
            this.m_ImageFormattingToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.m_ImageFormattingToolStrip.Location = new System.Drawing.Point(434, 0);
            this.m_ImageFormattingToolStrip.Name = "m_ImageFormattingToolStrip";
            this.m_ImageFormattingToolStrip.Size = new System.Drawing.Size(64, 25);
            this.m_ImageFormattingToolStrip.TabIndex = 2;
            this.m_ImageFormattingToolStrip.Text = "Image Formatting";
            this.m_ImageFormattingToolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.m_ImageFormattingToolStrip.EditorPropertyChanged += new System.EventHandler(this.OnCalloutPropertyChanged);
            // 
            // m_ShapeFormattingToolStrip
            // 
            this.m_ShapeFormattingToolStrip.GraphicDrawings = null;
            this.m_ShapeFormattingToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.m_ShapeFormattingToolStrip.Location = new System.Drawing.Point(499, 0);
            this.m_ShapeFormattingToolStrip.Name = "m_ShapeFormattingToolStrip";
            this.m_ShapeFormattingToolStrip.Size = new System.Drawing.Size(87, 25);
            this.m_ShapeFormattingToolStrip.Text = "Shape Formatting";
            this.m_ShapeFormattingToolStrip.VisibilityMode = ShapeFormattingToolStrip.ButtonVisibilityMode.Callouts;
            this.m_ShapeFormattingToolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.m_ShapeFormattingToolStrip.DrawingPropertyChanged += new System.EventHandler(this.OnCalloutPropertyChanged);
            // 
            // m_ConnectorLineFormattingToolStrip
            // 
            this.m_ConnectorLineFormattingToolStrip.CalloutBoxes = null;
            this.m_ConnectorLineFormattingToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.m_ConnectorLineFormattingToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_ConnectorLineFormattingToolStrip.Location = new System.Drawing.Point(2, 6);
            this.m_ConnectorLineFormattingToolStrip.Name = "m_ConnectorLineFormattingToolStrip";
            this.m_ConnectorLineFormattingToolStrip.Size = new System.Drawing.Size(640, 640);
            this.m_ConnectorLineFormattingToolStrip.Text = "Connector Line Formatting";
            this.m_ConnectorLineFormattingToolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.m_ConnectorLineFormattingToolStrip.CalloutConnectorLineStyleChanged += new System.EventHandler(this.OnCalloutConnectorLineStyleChanged);
            this.m_ConnectorLineFormattingToolStrip.CalloutConnectorOutLineWidthChanged += new System.EventHandler(this.OnCalloutConnectorOutLineWidthChanged);
            this.m_ConnectorLineFormattingToolStrip.CalloutLineColorChanged += new System.EventHandler(this.OnCalloutLineColorChanged);
            this.m_ConnectorLineFormattingToolStrip.CalloutStyleCleared += new System.EventHandler<EventArgs<ICallout>>(this.OnCalloutStyleCleared);
            // 
            // FloatingCalloutToolStripWindow
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(628, 72);
            this.Controls.Add(this.m_TabControl);
            this.Name = "FloatingCalloutToolStripWindow";
            this.Text = @"Callout Formatting";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl m_TabControl;
        private System.Windows.Forms.TabPage m_ContentEditingTabPage;
        private System.Windows.Forms.TabPage m_ConnectorEditingTabPage;
        private System.Windows.Forms.TabPage m_HotspotEditingTabPage;
        /// <summary>
        /// Holds the content tab's text, image and shape tool strips, which flow one after another
        /// across the tab page.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private RallaLia.PKM.UserInterface.Controls.ToolStrips.ImageFormattingToolStrip m_ImageFormattingToolStrip;
        private RallaLia.PKM.UserInterface.Controls.ToolStrips.TextFormattingToolStrip m_TextFormattingToolStrip;
        /// <summary>
        /// Besides formatting shapes, its GraphicDrawings list is read back by OnTabControlSelected
        /// to reset callout modes when several are selected.
        /// </summary>
        private ShapeFormattingToolStrip m_ShapeFormattingToolStrip;
        private RallaLia.PKM.UserInterface.Controls.ToolStrips.ConnectorLineFormattingToolStrip m_ConnectorLineFormattingToolStrip;
        /// <summary>
        /// Receives callout boxes only when hotspot editing is allowed, and the Context property's
        /// value is forwarded to it.
        /// </summary>
        private HotspotEditingControl m_HotspotEditingControl;
    }
}
