/*
 * A tab control that holds one control per tab page and lets the user reorder tabs by dragging one
 * across another, or tear the selected tab out by dragging it off the tab strip. AddTabPage and
 * RemoveTabPage keep TabPages and m_DockedControls in step and raise ControlDocked or
 * ControlUndocked after both are updated. OnMouseDown records the pressed page, and OnMouseMove
 * then drives PerformTabDragging, which either swaps tabs or removes the selected one. Tab headers
 * are owner-drawn in one shared font. When there is only one page, its content is given the whole
 * client area.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.Producer.UserInterfaces;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    internal class TearableTabControl : TabControl
    {
        /// <summary>
        /// Raised by RemoveTabPage, including when a tab is torn out by dragging; Clear does not
        /// raise it.
        /// </summary>
        public event ControlEventHandler ControlUndocked;
        public event ControlEventHandler ControlDocked;

        /// <summary>
        /// Wraps the live list rather than copying it, so callers cannot change it but do see later
        /// additions and removals.
        /// </summary>
        public ReadOnlyCollection<Control> DockedControls
        {
            get { return new ReadOnlyCollection<Control>(m_DockedControls); }
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                // With two or more pages the base rectangle leaves room for the tab strip; with
                // one page or none, content covers the full client area.
                if (this.TabPages.Count > 1) return base.DisplayRectangle;
                else return this.ClientRectangle;
            }
        }

        public TearableTabControl()
        {
            // Owner-draw mode is what makes the control call OnDrawItem for every tab header.
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        public void AddTabPage(Control control)
        {
            Precondition.ArgumentNotNull(control, "control");

            TabPage tabPage = new TabPage();
            
            // RemoveTabPage finds a page by comparing this Tag to the control by reference, so the
            // link must stay in place while the page exists.
            tabPage.Tag = control;
            control.Dock = DockStyle.Fill;
            tabPage.Controls.Add(control);

            // A control implementing ISpecifyTabText supplies its own caption; any other control's
            // Text becomes the caption.
            if (control is ISpecifyTabText)
            {
                tabPage.Text = ((ISpecifyTabText)control).TabText;
            }
            else
            {
                tabPage.Text = control.Text;
            }

            this.TabPages.Add(tabPage);

            // The new page is selected, and ControlDocked fires only after both the page
            // collection and m_DockedControls include the control.
            this.SelectedTab = tabPage;
            m_DockedControls.Add(control);
            this.OnControlDocked(control);
        }

        public void RemoveTabPage(Control control)
        {
            Precondition.ArgumentNotNull(control, "control");
            // The control must have been added with AddTabPage, otherwise the precondition fails
            // before anything is removed.
            Precondition.Argument(m_DockedControls.Contains(control), "control is not docked to this tab control");

            TabPage pageToRemove = null;

            for (int i = 0; i < this.TabPages.Count; i++)
            {
                pageToRemove = this.TabPages[i];
                if (pageToRemove.Tag == control) break;
            }

            Invariant.ObjectNotNull(pageToRemove, "pageToRemove");

            this.TabPages.Remove(pageToRemove);

            // The first remaining page is selected, not the neighbour of the removed one; with no
            // pages left the selection is not touched.
            if (this.TabPages.Count > 0)
            {
                this.SelectedTab = this.TabPages[0];
            }

            m_DockedControls.Remove(control); 

            // If the last tab got dragged, then we'll need to reset this
            m_MouseDownPage = null;

            // Raised last so handlers see the page and list entry already gone.
            this.OnControlUndocked(control);
        }

        /// <summary>
        /// Empties both collections together without raising ControlUndocked for the controls
        /// removed.
        /// </summary>
        public void Clear()
        {
            this.TabPages.Clear();
            m_DockedControls.Clear();

            Postcondition.Check(this.TabPages.Count == 0, "The tab pages have not been cleared");
            Postcondition.Check(m_DockedControls.Count == 0, "The list of docked controls have not been cleared");
        }

        /// <summary>
        /// The selected tab is drawn 2 pixels taller and raised by 2, so it stands out. For
        /// example, a header at Y=100 with height 18 is filled at Y=98 with height 20, in the
        /// Control colour; other tabs are filled with ControlLightLight.
        /// </summary>
        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs drawArgs)
        {
            int index = drawArgs.Index;
            Rectangle tabTextArea = this.GetTabRect(index);
            Color foreground = SystemColors.ControlLightLight;

            if (this.SelectedTab == this.TabPages[index])
            {
                tabTextArea.Offset(0, -2);
                tabTextArea.Height += 2;
                foreground = SystemColors.Control;
            }

            drawArgs.Graphics.FillRectangle(new SolidBrush(foreground), tabTextArea);

            // Text is centred both ways, limited to whole lines and trimmed with an ellipsis when
            // it does not fit.
            StringFormat tabStringFormatter = new StringFormat();
            tabStringFormatter.Alignment = StringAlignment.Center;
            tabStringFormatter.LineAlignment = StringAlignment.Center;
            tabStringFormatter.FormatFlags = StringFormatFlags.LineLimit;
            tabStringFormatter.Trimming = StringTrimming.EllipsisCharacter;

            Color tabTextColor = SystemColors.ControlText;

            // Unselected tabs get the dimmer ControlDark text colour.
            if (this.SelectedTab != this.TabPages[index])
            {
                tabTextColor = SystemColors.ControlDark;
            }

            // The text uses the unadjusted header rectangle, so the 2-pixel lift of the selected
            // tab moves only its background.
            drawArgs.Graphics.DrawString(
                this.TabPages[index].Text,
                TabTextFont,
                new SolidBrush(tabTextColor),
                GetTabRect(index),
                tabStringFormatter);
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mouseArgs)
        {
            base.OnMouseDown(mouseArgs);
            // Uses the current cursor position, not the event's location; this is null when the
            // press was not on any tab header, which disables dragging.
            m_MouseDownPage = this.GetPageAtPoint(this.PointToClient(Control.MousePosition));
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs mouseArgs)
        {
            base.OnMouseMove(mouseArgs);

            // A lone tab can be neither reordered nor torn out.
            if (this.TabPages.Count > 1)
            {
                // A drag needs a press that started on a tab and the left button still held down.
                if (m_MouseDownPage != null && mouseArgs.Button == MouseButtons.Left)
                {
                    this.PerformTabDragging();
                }
            }
        }

        protected virtual void OnControlUndocked(Control controlUndocked)
        {
            Precondition.ArgumentNotNull(controlUndocked, "controlUndocked");

            if (ControlUndocked != null)
            {
                ControlUndocked(this, new ControlEventArgs(controlUndocked));
            }
        }

        protected virtual void OnControlDocked(Control controlDocked)
        {
            Precondition.ArgumentNotNull(controlDocked, "controlDocked");

            if (ControlDocked != null)
            {
                ControlDocked(this, new ControlEventArgs(controlDocked));
            }
        }

        private void PerformTabDragging()
        {
            TabPage page = this.GetPageAtPoint(this.PointToClient(Control.MousePosition));

            if (page != null)
            {
                // m_LastMouseOverPage makes a swap happen only when the cursor enters a different
                // tab. When tabs differ in width, the cursor can still be over the tab that was
                // just swapped, and without this check it would swap back on the next mouse move.
                if (page != m_LastMouseOverPage && page != this.SelectedTab)
                {
                    SwapTabs(this.SelectedTab, page);
                }

                m_LastMouseOverPage = page;
            }
            else
            {
                // When the cursor is on no header but still inside the bottom band, nothing
                // happens. Once it leaves that band, the selected tab is removed and
                // ControlUndocked is raised.
                if (!this.IsInTabArea())
                {
                    // AddTabPage puts exactly one control on each page, so Controls[0] is the
                    // docked control.
                    Invariant.Check(this.SelectedTab.Controls.Count == 1, "There must be at least and only 1 control in a tab page.");
                    this.RemoveTabPage(SelectedTab.Controls[0]);
                }
            }
        }

        /// <summary>
        /// Copies every page except the pair into a new array at its own index, then puts each of
        /// the pair into the other's slot. For example, A,B,C,D with B and D swapped becomes
        /// A,D,C,B.
        /// </summary>
        private void SwapTabs(TabPage sourceTab, TabPage targetTab)
        {
            Precondition.ArgumentNotNull(sourceTab, "sourceTab");
            Precondition.ArgumentNotNull(targetTab, "targetTab");

            TabPage[] newPages = new TabPage[this.TabPages.Count];

            for (int i = 0; i < this.TabPages.Count; i++)
            {
                if (i != this.TabPages.IndexOf(sourceTab) && i != this.TabPages.IndexOf(targetTab))
                {
                    newPages.SetValue(this.TabPages[i], i);
                }
            }

            newPages.SetValue(targetTab, this.TabPages.IndexOf(sourceTab));
            newPages.SetValue(sourceTab, this.TabPages.IndexOf(targetTab));

            // Rebuilding the collection disturbs the selection, so the dragged tab is selected
            // again and OnSelected is raised for it at its new index.
            this.TabPages.Clear();
            this.TabPages.AddRange(newPages);

            this.SelectedTab = sourceTab;
            this.OnSelected(new TabControlEventArgs(sourceTab, this.TabPages.IndexOf(sourceTab), TabControlAction.Selected));

            // Repaints only the band TabHeight pixels high along the bottom edge, where this code
            // expects the tab headers to be.
            this.Invalidate(new Rectangle(0, this.Height - TabHeight, this.Width, TabHeight));
        }


        /// <summary>
        /// Returns the first tab whose header rectangle contains the point in client coordinates,
        /// or null.
        /// </summary>
        private TabPage GetPageAtPoint(Point mousePoint)
        {
            TabPage foundPage = null;

            for (int i = 0; i < this.TabPages.Count; i++)
            {
                if (GetTabRect(i).Contains(mousePoint))
                {
                    foundPage = this.TabPages[i];
                    break;
                }
            }

            return foundPage;
        }

        private bool IsInTabArea()
        {
            Point mousePoint = this.PointToClient(Control.MousePosition);
            // The tab area is taken as the full width and the bottom TabHeight pixels of the
            // client area.
            Rectangle tabRect = new Rectangle(0, this.ClientRectangle.Height - TabHeight, this.ClientRectangle.Width, TabHeight);

            if (tabRect.Contains(mousePoint))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Height in pixels of the tab band, shared by IsInTabArea and the repaint in SwapTabs.
        /// </summary>
        private static readonly int TabHeight = 20;
        private static readonly String TabTextFontType = "Microsoft Sans Serif";
        private static readonly float TabTextFontSizeInPoints = 8.0f;
        /// <summary>
        /// Created once and shared by every instance for all tab text, at 8 points regular.
        /// </summary>
        private static readonly Font TabTextFont = new Font(TabTextFontType, TabTextFontSizeInPoints, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        /// <summary>
        /// Docked controls in the order they were added, parallel to the pages' Tag values.
        /// </summary>
        private List<Control> m_DockedControls = new List<Control>();

        /// <summary>
        /// The tab most recently under the cursor during a drag, used to decide whether to swap.
        /// </summary>
        private TabPage m_LastMouseOverPage;
        /// <summary>
        /// The page under the cursor when the button went down; null means no drag is in progress.
        /// </summary>
        private TabPage m_MouseDownPage;     
    }
}
