/*
 * Shows a list of links in an owner-drawn ListBox, each row drawn as a 16-pixel icon followed by
 * its text. Items go in through AddItem or InsertItem, which give every item that has a link an
 * image index first. Animation and snapshot links point into a small built-in image list. Other
 * links point into the IconIndexManager's list, chosen by file name. OnDrawItem picks the matching
 * list by link type when it paints a row, and items without a link are drawn as plain text
 * separators.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Properties;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{

    public class LinkListBox : ListBox
    {
        private IconIndexManager m_ImageManager;
        /// <summary>
        /// Row height is one pixel more than the icon, so a 16-pixel icon fits in a 17-pixel row
        /// with a pixel to spare.
        /// </summary>
        private const int IconHeights = 17;
        private const int IconWidth = 16;
        private ImageList m_StandardImageList;
        /// <summary>
        /// These indices hold only because the constructor adds the animation image first and the
        /// snapshot image second.
        /// </summary>
        private const int AnimationImageIndex = 0;
        private const int SnapshotImageIndex = 1;
        private IContainer components;

        public LinkListBox()
        {
            // OwnerDrawFixed makes the ListBox call OnDrawItem for every row, and every row uses
            // the same ItemHeight.
            DrawMode = DrawMode.OwnerDrawFixed;
            m_ImageManager = new IconIndexManager();
            ItemHeight = IconHeights;
            // InitializeComponent creates m_StandardImageList, so it must run before the AddRange
            // below or that call would find no list.
            InitializeComponent();

            // add the 2 remaining images to the list.
            m_StandardImageList.Images.AddRange(new Bitmap[] { Properties.Resources.animation, Properties.Resources.Snapshot });
           
        }
     
        internal void AddItem(LinkListItem item)
        {
            Precondition.ArgumentNotNull(item, "item");
            // An ImageIndex of -1 means none has been given yet; separator items have no link and
            // keep -1, which OnDrawItem never reads for them.
            if (item.ImageIndex == -1 && item.Link != null)
            {
                SetItemImageIndex(item);
            }

            Items.Add(item);
        }

        internal void InsertItem(int index, LinkListItem item)
        {
            Precondition.ArgumentNotNull(item, "item");
            if (item.ImageIndex == -1 && item.Link != null)
            {
                SetItemImageIndex(item);
            }

            Items.Insert(index, item);
        }


        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            // A negative index arrives when the control paints with nothing to draw, for example
            // focus on an empty list.
            if (e.Index < 0 || Items.Count == 0)
            {
                base.OnDrawItem(e);
                return;
            }

            // The cast expects every item to be a LinkListItem, as AddItem and InsertItem ensure.
            LinkListItem item = (LinkListItem)Items[e.Index];

            Point imagePoint = new Point(e.Bounds.Left, e.Bounds.Top);

            if (item.Link == null)
            {
                // no link available. so this is simply a separator item
                e.Graphics.DrawString(item.Text, e.Font, new SolidBrush(e.ForeColor), e.Bounds.Left, e.Bounds.Top);
                return;
            }

            // Holds only if the item came through AddItem or InsertItem, or had its index set by
            // hand.
            Invariant.Check(item.ImageIndex != -1, "Link must have an image");

            Image icon;

            // animations and snapshots use the standard image list instead of the IconIndexManager.
            switch (item.Link.Type)
            {
                case LinkType.Snapshot:
                    icon = m_StandardImageList.Images[item.ImageIndex];
                    e.Graphics.DrawImage(icon, imagePoint);
                    break;
                case LinkType.Animation:
                    icon = m_StandardImageList.Images[item.ImageIndex];
                    e.Graphics.DrawImage(icon, imagePoint);
                    break;
                default:
                    icon = m_ImageManager.ImageList.Images[item.ImageIndex];
                    e.Graphics.DrawImage(icon, imagePoint);
                    break;
            }

        
            // The text starts IconWidth pixels right of the row's left edge, so it sits just past
            // the icon.
            e.Graphics.DrawString(item.ToString(), e.Font, new SolidBrush(e.ForeColor), e.Bounds.Left + IconWidth, e.Bounds.Top);

            base.OnDrawItem(e);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_StandardImageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_StandardImageList
            // 
            this.m_StandardImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_StandardImageList.ImageSize = new System.Drawing.Size(IconWidth, IconWidth);
            this.m_StandardImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Chooses the image list that OnDrawItem will read, so the switch here must match the one
        /// there: animation gets 0, snapshot gets 1, and any other type gets an index the
        /// IconIndexManager returns for the link's file name.
        /// </summary>
        private void SetItemImageIndex(LinkListItem item)
        {
            switch (item.Link.Type)
            {
                case LinkType.Animation:
                    item.ImageIndex = AnimationImageIndex; // Using the Image List Manager here will not work.
                    break;
                case LinkType.Snapshot:
                    item.ImageIndex = SnapshotImageIndex;
                    break;
                default:
                    item.ImageIndex = m_ImageManager.GetFileTypeIconIndex(item.Link.FileName);
                    break;
            }
        }
    }

    /// <summary>
    /// One row of LinkListBox: either a link, or a bare text separator when built from a string.
    /// </summary>
    internal class LinkListItem
    {
        private ILink m_Link;
        private string m_Text = string.Empty;
        private int m_ImageIndex = -1;

        public ILink Link
        {
            get { return m_Link; }
            set { m_Link = value; }
        }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public int ImageIndex
        {
            get { return m_ImageIndex; }
            set { m_ImageIndex = value; }
        }

        public LinkListItem(ILink link)
        {
            m_Link = link;
        }

        public LinkListItem(string text)
        {
            m_Text = text;
        }

        public override string ToString()
        {
            // A linked item shows the link's own text, so Text is only shown for separators.
            return null == m_Link ? m_Text : m_Link.ToString();
        }
    }
}
