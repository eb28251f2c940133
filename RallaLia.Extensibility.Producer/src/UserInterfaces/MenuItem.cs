using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Represents a selectable option displayed on a menu.
    /// </summary>
    public class MenuItem : ToolStripMenuItem, IMenuItem, INotifyRefreshStatus
    {

        #region Event Definitions

        /// <summary>
        /// This event is raised when the RefreshStatus method is called.
        /// Use this event to check the work flow conditions and update the 
        /// Visibility and Enabled states of the menu item.
        /// </summary>
        public event EventHandler NotifyRefreshStatus;

        #endregion Event Container


        #region Private Member Variables

        private string m_ParentMenuName;

        #endregion


        /// <summary>
        /// Get or set the name of the parent menu this item will merge into
        /// </summary>
        [Description("Get or set the name of the parent menu this item will merge into")]
        public string ParentMenuName
        {
            get { return m_ParentMenuName; }
            // An empty or whitespace value is stored as null, so the item merges at the top level.
            set
            {
                if (value == null || value.Trim() == String.Empty)
                {
                    m_ParentMenuName = null;
                }
                else
                    m_ParentMenuName = value;
            }
        }

        #region IMenuItem Members

        ToolStripItem IMenuItem.Button
        {
            // The item itself is the ToolStripItem that gets merged into the host's menu.
            get { return this; }
        }

        #endregion

        #region INotifyRefreshStatus Members

        /// <summary>
        /// Refresh the status of this menu item.
        /// </summary>
        public void RefreshStatus()
        {
            OnNotifyRefreshStatus(EventArgs.Empty);
        }
        #endregion

        protected virtual void OnNotifyRefreshStatus(EventArgs eventArgs)
        {
            // The event is copied into no local first, so a handler removed on another thread
            // between the check and the call could lead to a null call.
            if (this.NotifyRefreshStatus != null)
                this.NotifyRefreshStatus(this, eventArgs);
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing the handlers drops references from subscribers so they cannot be raised
            // after dispose.
            if (disposing)
                this.NotifyRefreshStatus = null;

            base.Dispose(disposing);
        }
    }
}
