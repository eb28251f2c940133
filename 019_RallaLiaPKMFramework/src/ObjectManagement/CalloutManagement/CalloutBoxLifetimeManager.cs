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
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
    /// <summary>
    /// The box of a callout on the render canvas: a drawing holding the callout's text (and
    /// optional image), editable in the editing modes, with an acknowledge button while the
    /// callout waits for the trainee to acknowledge it. It lives as long as its callout.
    /// </summary>
    public class CalloutBoxLifetimeManager : GraphicDrawing, ICalloutBox
    {
        private readonly ICallout m_ParentCallout;
        private readonly Control m_Host;
        private readonly IKnowledgeObjectContext m_Context;
        private readonly RichTextBox m_TextBox = new RichTextBox();
        private readonly Button m_AcknowledgeButton = new Button();
        private CalloutMode m_CurrentMode;
        private Image m_Image;
        private string m_ImageName = string.Empty;
        private Guid m_ImageGuid = Guid.Empty;
        private ContentAlignment m_ImageAlignment = ContentAlignment.TopLeft;
        private IList<IHotspot> m_Hotspots = new List<IHotspot>();
        private bool m_ContextMenuVisibility = true;
        private bool m_IsAcknowledgeable;
        private bool m_AwaitingAcknowledgement;
        private bool m_IsZOrdered = true;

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

            m_TextBox.Dock = DockStyle.Fill;
            m_TextBox.BorderStyle = BorderStyle.None;
            m_TextBox.Click += delegate { if (TextboxClick != null) TextboxClick(this, EventArgs.Empty); };
            m_TextBox.TextChanged += delegate { if (IsEditable && ChangedByUser != null) ChangedByUser(this, EventArgs.Empty); };
            m_AcknowledgeButton.Dock = DockStyle.Bottom;
            m_AcknowledgeButton.Visible = false;
            m_AcknowledgeButton.Click += delegate { EndAcknowledgment(); };
            Controls.Add(m_TextBox);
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

        Control ICalloutBox.Control
        {
            get { return m_Host; }
        }

        /// <summary>
        /// The box has no separate view; it draws itself.
        /// </summary>
        public ICalloutBoxUserInterface View
        {
            get { return null; }
        }

        public CalloutMode CurrentMode
        {
            get { return m_CurrentMode; }
            set
            {
                m_CurrentMode = value;
                m_TextBox.ReadOnly = !(value == CalloutMode.Editable || value == CalloutMode.Editing || value == CalloutMode.FontEdit);
            }
        }

        public override string Text
        {
            get { return m_TextBox.Rtf; }
            set
            {
                if (string.IsNullOrEmpty(value) || !value.StartsWith(@"{\rtf", StringComparison.Ordinal))
                    m_TextBox.Text = value ?? string.Empty;
                else
                    m_TextBox.Rtf = value;
            }
        }

        public string RawText
        {
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value ?? string.Empty; }
        }

        public Padding TextMargin
        {
            get { return Padding; }
            set { Padding = value; }
        }

        public Image Image
        {
            get { return m_Image; }
        }

        public string ImageName
        {
            get { return m_ImageName; }
            set { m_ImageName = value ?? string.Empty; }
        }

        public Guid ImageGuid
        {
            get { return m_ImageGuid; }
            set { m_ImageGuid = value; }
        }

        public ContentAlignment ImageAlignment
        {
            get { return m_ImageAlignment; }
            set { m_ImageAlignment = value; Invalidate(); }
        }

        public IList<IHotspot> Hotspots
        {
            get { return m_Hotspots; }
            set
            {
                IList<IHotspot> old = m_Hotspots;
                m_Hotspots = value ?? new List<IHotspot>();
                foreach (IHotspot hotspot in old)
                {
                    if (!m_Hotspots.Contains(hotspot) && HotspotDeleted != null)
                        HotspotDeleted(this, new EventArgs<IHotspot>(hotspot));
                }
                foreach (IHotspot hotspot in m_Hotspots)
                {
                    if (!old.Contains(hotspot) && HotspotCreated != null)
                        HotspotCreated(this, new EventArgs<IHotspot>(hotspot));
                }
            }
        }

        public bool ContextMenuVisibility
        {
            get { return m_ContextMenuVisibility; }
            set { m_ContextMenuVisibility = value; m_TextBox.ContextMenuStrip = value ? ContextMenuStrip : null; }
        }

        public bool IsEditable
        {
            get { return !m_TextBox.ReadOnly; }
            set { m_TextBox.ReadOnly = !value; }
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
            get { return m_TextBox.SelectionAlignment; }
            set { m_TextBox.SelectionAlignment = value; }
        }

        public Color SelectionColor
        {
            get { return m_TextBox.SelectionColor; }
            set { m_TextBox.SelectionColor = value; }
        }

        public Font SelectionFont
        {
            get { return m_TextBox.SelectionFont; }
            set { m_TextBox.SelectionFont = value; }
        }

        public void SetImage(Image image, string imageName)
        {
            m_Image = image;
            ImageName = imageName;
            BackgroundImage = image;
            BackgroundImageLayout = ImageLayout.None;
        }

        public void SetImage(Image image, string imageName, Guid imageGuid)
        {
            SetImage(image, imageName);
            ImageGuid = imageGuid;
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

        public void ApplyChanges(bool fireEvents)
        {
            Invalidate();
            if (fireEvents && ChangedByUser != null)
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
            return m_TextBox.Lines.Length;
        }

        public void InsertText(string text)
        {
            m_TextBox.SelectedText = text ?? string.Empty;
        }

        /// <summary>
        /// Removes text from the start of the box's text when it starts with it.
        /// </summary>
        public void TrimTextStart(string text)
        {
            if (!string.IsNullOrEmpty(text) && m_TextBox.Text.StartsWith(text, StringComparison.Ordinal))
            {
                m_TextBox.Select(0, text.Length);
                m_TextBox.SelectedText = string.Empty;
            }
        }

        public void SelectAll()
        {
            m_TextBox.SelectAll();
        }

        public void DeselectAll()
        {
            m_TextBox.DeselectAll();
        }

        /// <summary>
        /// Callout boxes are written to drawing XML by their callout's ID only; the callout's own
        /// data file holds the rest.
        /// </summary>
        internal static void WriteToDrawingXml(ICalloutBox calloutBox, XmlElement xmlElement)
        {
            Precondition.ArgumentNotNull(calloutBox, "calloutBox");
            Precondition.ArgumentNotNull(xmlElement, "xmlElement");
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
