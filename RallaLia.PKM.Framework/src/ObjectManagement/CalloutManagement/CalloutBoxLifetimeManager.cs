using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.UserInterface.Controls.RichTextEditing;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
    /// <summary>
    /// The box of a callout on the render canvas and its own view: a drawing holding the
    /// callout's rich text editor (text and optional image), editable in the editing modes, with
    /// an acknowledge button while the callout waits for the trainee to acknowledge it. It lives
    /// as long as its callout.
    /// </summary>
    public class CalloutBoxLifetimeManager : GraphicDrawing, ICalloutBox, ICalloutBoxUserInterface
    {
        private readonly ICallout m_ParentCallout;
        private readonly Control m_Host;
        private readonly IKnowledgeObjectContext m_Context;
        private readonly RichTextEditor m_Editor = new RichTextEditor();
        private readonly Button m_AcknowledgeButton = new Button();
        private CalloutMode m_CurrentMode;
        private readonly HotspotManager m_HotspotManager;
        private bool m_ContextMenuVisibility = true;
        private bool m_IsAcknowledgeable;
        private bool m_AwaitingAcknowledgement;
        private bool m_IsZOrdered = true;
        private bool m_HotspotPaintPending;

        public event EventHandler ChangedByUser;
        public event EventHandler Acknowledged;
        public event EventHandler TextboxClick;
        public event EventHandler<EventArgs<IHotspot>> HotspotCreated;
        public event EventHandler<EventArgs<IHotspot>> HotspotDeleted;
        public event EventHandler<EventArgs<IHotspot>> HotspotSelected;

        public CalloutBoxLifetimeManager(Control control, Point location, ICallout parentCallout, Size size,
            CalloutMode mode, bool visible, EventHub eventHub, IKnowledgeObjectContext context)
            : base(new Rectangle(location, size), eventHub)
        {
            Precondition.ArgumentNotNull(control, "control");
            Precondition.ArgumentNotNull(parentCallout, "parentCallout");

            m_Host = control;
            m_ParentCallout = parentCallout;
            m_Context = context;
            // Hotspots are drawn with the mouse on the box's text and kept by the hotspot manager.
            m_HotspotManager = new HotspotManager(m_Editor.RichTextBox, eventHub, context);
            m_HotspotManager.HotspotCreated += delegate(object sender, EventArgs<IHotspot> e) { if (HotspotCreated != null) HotspotCreated(this, e); };
            m_HotspotManager.HotspotDeleted += delegate(object sender, EventArgs<IHotspot> e) { if (HotspotDeleted != null) HotspotDeleted(this, e); };
            m_HotspotManager.HotspotSelected += delegate(object sender, EventArgs<IHotspot> e) { if (HotspotSelected != null) HotspotSelected(this, e); };
            // The box paints the hotspots' outlines when they change, when they or the text move and when the text is repainted.
            m_HotspotManager.HotspotBorderHighlightChanged += delegate { PaintHotspotViews(); };
            m_Editor.RichTextBox.ControlAdded += delegate(object sender, ControlEventArgs e) { e.Control.Invalidated += delegate { PaintHotspotViews(); }; e.Control.Move += delegate { PaintHotspotViews(); }; };
            m_Editor.RichTextBox.Invalidated += delegate { PaintHotspotViews(); };

            m_Editor.Dock = DockStyle.Fill;
            // Mono raises the text box's MouseClick for every button; the text is clicked with the left one
            // (in the hotspot mode the mouse draws hotspots instead).
            m_Editor.TextBoxMouseClick += delegate(object sender, MouseEventArgs e) { if (e.Button == MouseButtons.Left && m_CurrentMode != CalloutMode.Hotspot && TextboxClick != null) TextboxClick(this, EventArgs.Empty); };
            // Outside the editing and hotspot modes the mouse over the text selects, drags and opens the menu of the box.
            m_Editor.TextBoxMouseDown += delegate(object sender, MouseEventArgs e) { if (m_CurrentMode != CalloutMode.Editing && m_CurrentMode != CalloutMode.Hotspot) OnMouseDown(ToBox(sender, e)); };
            m_Editor.TextBoxMouseMove += delegate(object sender, MouseEventArgs e) { if (m_CurrentMode != CalloutMode.Editing && m_CurrentMode != CalloutMode.Hotspot) OnMouseMove(ToBox(sender, e)); };
            m_Editor.TextBoxMouseUp += delegate(object sender, MouseEventArgs e) { if (m_CurrentMode != CalloutMode.Editing && m_CurrentMode != CalloutMode.Hotspot) OnMouseUp(ToBox(sender, e)); };
            m_Editor.TextBoxTextChanged += delegate { if (IsEditable && ChangedByUser != null) ChangedByUser(this, EventArgs.Empty); };
            m_AcknowledgeButton.Dock = DockStyle.Bottom;
            m_AcknowledgeButton.Visible = false;
            m_AcknowledgeButton.Click += delegate { EndAcknowledgment(); };
            Controls.Add(m_Editor);
            Controls.Add(m_AcknowledgeButton);
            UpdateAcknowledgeText();

            CurrentMode = mode;
            Visible = visible;
            control.Controls.Add(this);
        }

        public ICallout ParentCallout
        {
            get { return m_ParentCallout; }
        }

        /// <summary>
        /// The box's own control on the canvas.
        /// </summary>
        Control ICalloutBox.Control
        {
            get { return this; }
        }

        /// <summary>
        /// The box is the control on the canvas, so it is its own view.
        /// </summary>
        public ICalloutBoxUserInterface View
        {
            get { return this; }
        }

        public ICalloutBox Model
        {
            get { return this; }
        }

        public IRichTextEditor RichTextEditor
        {
            get { return m_Editor; }
        }

        /// <summary>
        /// Entering the editing mode opens the editor and raises CalloutEnterEditMode; leaving it
        /// commits the text and raises CalloutExitEditMode.
        /// </summary>
        public CalloutMode CurrentMode
        {
            get { return m_CurrentMode; }
            set
            {
                CalloutMode oldMode = m_CurrentMode;
                m_CurrentMode = value;
                if (value == CalloutMode.Editing && oldMode != CalloutMode.Editing)
                {
                    m_Editor.BeginEdit();
                    // Mono focuses the form's active control when the click that started the edit
                    // activates the form, so the editor is made the form's active control.
                    if (FindForm() != null)
                        FindForm().ActiveControl = m_Editor.RichTextBox;
                    CurrentEventHub.Events[typeof(CalloutEnterEditMode)].Invoke(this, new CalloutEnterEditMode.Arguments(new CalloutEnterEditMode.Arguments.Values(this)));
                }
                else if (oldMode == CalloutMode.Editing && value != CalloutMode.Editing)
                {
                    m_Editor.EndEdit();
                    ApplyChanges();
                    CurrentEventHub.Events[typeof(CalloutExitEditMode)].Invoke(this, new CalloutExitEditMode.Arguments(new CalloutExitEditMode.Arguments.Values()));
                }
                m_Editor.RichTextBox.ReadOnly = !(value == CalloutMode.Editable || value == CalloutMode.Editing || value == CalloutMode.FontEdit);
                m_HotspotManager.IsEditingEnabled = value == CalloutMode.Hotspot;
            }
        }

        /// <summary>
        /// The plain text of the box.
        /// </summary>
        public override string Text
        {
            get { return m_Editor.Text; }
            set { m_Editor.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// The rich text (RTF) of the box.
        /// </summary>
        public string RawText
        {
            get { return m_Editor.RawText; }
            set { m_Editor.RawText = value; }
        }

        public Padding TextMargin
        {
            get { return m_Editor.TextMargin; }
            set { m_Editor.TextMargin = value; }
        }

        public Image Image
        {
            get { return m_Editor.Image; }
        }

        public string ImageName
        {
            get { return m_Editor.ImageName; }
            set { if (Image != null) m_Editor.SetImage(Image, value, ImageGuid); }
        }

        public Guid ImageGuid
        {
            get { return m_Editor.ImageGuid; }
            set { m_Editor.ImageGuid = value; }
        }

        public ContentAlignment ImageAlignment
        {
            get { return m_Editor.ImageAlignment; }
            set { m_Editor.ImageAlignment = value; }
        }

        /// <summary>
        /// A copy of the box's hotspots; setting them deletes the old ones and shows the new ones.
        /// </summary>
        public IList<IHotspot> Hotspots
        {
            get { return m_HotspotManager.Hotspots; }
            set { m_HotspotManager.Hotspots = value ?? new List<IHotspot>(); }
        }

        public bool ContextMenuVisibility
        {
            get { return m_ContextMenuVisibility; }
            set { m_ContextMenuVisibility = value; OnContextMenuStripChanged(EventArgs.Empty); }
        }

        public bool IsEditable
        {
            get { return !m_Editor.RichTextBox.ReadOnly; }
            set { m_Editor.RichTextBox.ReadOnly = !value; }
        }

        public bool IsZOrdered
        {
            get { return m_IsZOrdered; }
            set { m_IsZOrdered = value; }
        }

        public bool AwaitingAcknowledgement
        {
            get { return m_AwaitingAcknowledgement; }
        }

        public HorizontalAlignment SelectionAlignment
        {
            get { return m_Editor.SelectionAlignment; }
            set { m_Editor.SelectionAlignment = value; }
        }

        public Color SelectionColor
        {
            get { return m_Editor.SelectionColor; }
            set { m_Editor.SelectionColor = value; }
        }

        public Font SelectionFont
        {
            get { return m_Editor.SelectionFont; }
            set { m_Editor.SelectionFont = value; }
        }

        public void SetImage(Image image, string imageName)
        {
            m_Editor.SetImage(image, imageName);
        }

        public void SetImage(Image image, string imageName, Guid imageGuid)
        {
            m_Editor.SetImage(image, imageName, imageGuid);
        }

        public void SetAcknowledgeable(bool isAcknowledgeable)
        {
            m_IsAcknowledgeable = isAcknowledgeable;
            if (!isAcknowledgeable)
                CancelAcknowledgment();
        }

        public void UpdateAcknowledgeText()
        {
            m_AcknowledgeButton.Text = m_ParentCallout.AcknowledgeText;
        }

        public void BeginAcknowledgment()
        {
            if (!m_IsAcknowledgeable)
                return;
            m_AwaitingAcknowledgement = true;
            m_AcknowledgeButton.Visible = true;
        }

        /// <summary>
        /// The trainee acknowledged the callout.
        /// </summary>
        public void EndAcknowledgment()
        {
            if (!m_AwaitingAcknowledgement)
                return;
            CancelAcknowledgment();
            if (Acknowledged != null)
                Acknowledged(this, EventArgs.Empty);
        }

        public void CancelAcknowledgment()
        {
            m_AwaitingAcknowledgement = false;
            m_AcknowledgeButton.Visible = false;
        }

        public void FocusForAcknowledgement()
        {
            if (m_AwaitingAcknowledgement)
                m_AcknowledgeButton.Focus();
        }

        public void ApplyChanges()
        {
            ApplyChanges(true);
        }

        /// <summary>
        /// Commits the edited text: with events, the callout's text is reported changed.
        /// </summary>
        public void ApplyChanges(bool fireEvents)
        {
            Invalidate(true);
            if (!fireEvents)
                return;
            CurrentEventHub.Events[typeof(CalloutTextChanged)].Invoke(m_ParentCallout, new CalloutTextChanged.Arguments(new CalloutTextChanged.Arguments.Values(m_ParentCallout)));
            if (ChangedByUser != null)
                ChangedByUser(this, EventArgs.Empty);
        }

        public void CommitViewState()
        {
            Invalidate();
        }

        /// <summary>
        /// Moves the box back inside its canvas when it lies partly outside.
        /// </summary>
        public void EnsureVisible()
        {
            Rectangle area = m_Host.ClientRectangle;
            int x = Math.Max(area.Left, Math.Min(Left, area.Right - Width));
            int y = Math.Max(area.Top, Math.Min(Top, area.Bottom - Height));
            if (x != Left || y != Top)
                AbsoluteCustomLocation = new Point(x, y);
        }

        public void AdjustCalloutBoxPosition(Point location)
        {
            AbsoluteCustomLocation = location;
        }

        public int GetNumberOfLines()
        {
            return m_Editor.RichTextBox.Lines.Length;
        }

        public void InsertText(string text)
        {
            m_Editor.SelectedText = text ?? string.Empty;
        }

        /// <summary>
        /// Removes text from the start of the box's text when it starts with it.
        /// </summary>
        public void TrimTextStart(string text)
        {
            if (!string.IsNullOrEmpty(text) && m_Editor.Text.StartsWith(text, StringComparison.Ordinal))
            {
                m_Editor.Select(0, text.Length);
                m_Editor.SelectedText = string.Empty;
            }
        }

        public void SelectAll()
        {
            m_Editor.SelectAll();
        }

        public void DeselectAll()
        {
            m_Editor.DeselectAll();
        }

        /// <summary>
        /// The box takes the room of its handles only while selected, and the canvas repaints
        /// where they were.
        /// </summary>
        public override bool IsSelected
        {
            get { return base.IsSelected; }
            set
            {
                Rectangle oldBounds = Bounds;
                base.IsSelected = value;
                FitUserControl();
                ResetRegion();
                Invalidate();
                if (Parent != null)
                    Parent.Invalidate(oldBounds, true);
            }
        }

        /// <summary>
        /// Draws the box as it shows (border, fill, picture, text and the hotspots' outlines) onto
        /// a bitmap of the box's size, for the pictures the canvas takes.
        /// </summary>
        public override void DrawOnBitmap(Bitmap drawingBitmap)
        {
            Rectangle inside = new Rectangle(OutlineWidth, OutlineWidth, drawingBitmap.Width - 2 * OutlineWidth, drawingBitmap.Height - 2 * OutlineWidth);
            using (Graphics graphics = Graphics.FromImage(drawingBitmap))
            {
                using (Brush border = new SolidBrush(OutlineColor))
                    graphics.FillRectangle(border, 0, 0, drawingBitmap.Width, drawingBitmap.Height);
                using (Brush fill = new SolidBrush(Color.FromArgb(255, FillColor)))
                    graphics.FillRectangle(fill, inside);
            }
            m_Editor.DrawOnBitmap(drawingBitmap, inside);
            RichTextBox text = m_Editor.RichTextBox;
            if (text.ClientSize.Width <= 0 || text.ClientSize.Height <= 0)
                return;
            using (Bitmap hotspots = new Bitmap(text.ClientSize.Width, text.ClientSize.Height))
            using (Graphics graphics = Graphics.FromImage(drawingBitmap))
            {
                m_HotspotManager.PaintHotspots(hotspots);
                graphics.DrawImage(hotspots, inside.Left + TextMargin.Left, inside.Top + TextMargin.Top);
            }
        }

        /// <summary>
        /// The hotspots are windows of their own over the text that paint nothing, for the text
        /// under them to show through. Where windows are not transparent (Mono), each is given the
        /// picture of the text under it with the hotspots' outlines drawn over.
        /// </summary>
        private void PaintHotspotViews()
        {
            RichTextBox text = m_Editor.RichTextBox;
            if (m_HotspotPaintPending || !text.IsHandleCreated || text.Controls.Count == 0)
                return;
            m_HotspotPaintPending = true;
            text.BeginInvoke((MethodInvoker)delegate
            {
                m_HotspotPaintPending = false;
                if (text.IsDisposed || text.ClientSize.Width <= 0 || text.ClientSize.Height <= 0)
                    return;
                using (Bitmap picture = new Bitmap(text.ClientSize.Width, text.ClientSize.Height))
                {
                    text.DrawToBitmap(picture, new Rectangle(Point.Empty, picture.Size));
                    m_HotspotManager.PaintHotspots(picture);
                    foreach (Control view in text.Controls)
                        using (Graphics graphics = view.CreateGraphics())
                            graphics.DrawImage(picture, -view.Left, -view.Top);
                }
            });
        }

        private MouseEventArgs ToBox(object sender, MouseEventArgs e)
        {
            Point point = PointToClient(((Control)sender).PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
        }

        protected override bool IsResizingHandleVisible
        {
            get { return IsSelected; }
        }

        protected override bool IsRotationHandleVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The editor sits inside the box's border, the handles around it.
        /// </summary>
        protected override void FitUserControl()
        {
            base.FitUserControl();
            Rectangle box = GetRelativeCustomerRectangle();
            Padding = new Padding(box.Left + OutlineWidth, box.Top + OutlineWidth, Width - box.Right + OutlineWidth, Height - box.Bottom + OutlineWidth);
        }

        protected override void OnOutlineWidthChanged()
        {
            FitUserControl();
            Invalidate();
        }

        protected override void OnOutlineColorChanged()
        {
            Invalidate();
        }

        protected override void OnFillColorChanged(Color oldColor)
        {
            // The editor's picture takes the fill too (its background shows where no image is).
            m_Editor.BackColor = m_Editor.RichTextBox.BackColor = Color.FromArgb(255, FillColor);
        }

        /// <summary>
        /// Paints the border (the editor covers the inside) and, selected, the handles.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush border = new SolidBrush(OutlineColor))
                e.Graphics.FillRectangle(border, GetRelativeCustomerRectangle());
            if (IsSelected)
                DrawResizingBorder(e.Graphics);
        }

        /// <summary>
        /// A right click in the text shows the box's menu while its menu is visible.
        /// </summary>
        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            m_Editor.RichTextBox.ContextMenuStrip = m_ContextMenuVisibility ? ContextMenuStrip : null;
        }

        /// <summary>
        /// Callout boxes are written to drawing XML by their class and their callout's ID only; the
        /// callout's own data file holds the rest.
        /// </summary>
        internal static void WriteToDrawingXml(ICalloutBox calloutBox, XmlElement xmlElement)
        {
            Precondition.ArgumentNotNull(calloutBox, "calloutBox");
            Precondition.ArgumentNotNull(xmlElement, "xmlElement");
            xmlElement.SetAttribute(Serializer.XmlName.ClassName, Serializer.ClassName.CalloutBoxClass);
            xmlElement.SetAttribute(Serializer.XmlName.CalloutId, calloutBox.ParentCallout.ID);
        }

        /// <summary>
        /// The box of the callout the drawing XML names, or null when the context has no such
        /// callout.
        /// </summary>
        internal static ICalloutBox FindCalloutBoxFromDrawingXml(XPathNavigator xPathNode, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(xPathNode, "xPathNode");
            Precondition.ArgumentNotNull(context, "context");
            string id = xPathNode.GetAttribute(Serializer.XmlName.CalloutId, string.Empty);
            ICallout callout = string.IsNullOrEmpty(id) || context.CalloutManager == null ? null : context.CalloutManager.GetCallout(id);
            return callout == null ? null : callout.CalloutBox;
        }
    }
}
