/*
 * Wraps a single PartsTree in a user control titled "Attachments" and passes the tree's context
 * menu, event registration and menu bars straight through to it. The owning main form is stored at
 * construction and handed back through OwnerForm. The tree is created in InitializeComponent, so
 * every member that forwards to it depends on the constructor having run first.
 */
#region Module Using Directives

using System.Collections.Generic;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.Producer.UserInterfaces;

using RallaLia.PKM.JulietApplication.UserInterface.Windows;

 
#endregion


namespace RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree
{
    public class PartsTreeExplorer : UserControl, IMenuBarController
    {
        #region Class Internal Interface..
          
        internal ExtensibleContextMenuStrip TreeContextMenu
        {
            get
            {
                Invariant.ObjectNotNull(m_PartsTreeView, "m_PartsTreeView");

                return m_PartsTreeView.TreeContextMenu;
            }
        }
        
        internal PartsTreeExplorer(MainFormBase form)
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so this title replaces any Text applied from
            // resources there.
            this.Text = "Attachments";

            m_form = form;
        }

        internal MainFormBase OwnerForm
        {
            get
            {
                return m_form;
            }
        }

        #endregion

        public void RegisterForEventNotification(object eventHubKey)
        {
            // Forwarded unchanged. This control keeps no registration state of its own, so
            // unregistering must go through the same tree.
            m_PartsTreeView.RegisterForEventNotification(eventHubKey);
        }

        public void UnregisterForEventNotification(object eventHubKey)
        {
            m_PartsTreeView.UnregisterForEventNotification(eventHubKey);
        }

        public IDictionary<string, IMenuBar> GetMenuBars()
        {
            // The cast reaches the tree's IMenuBarController implementation even if that
            // implementation is explicit.
            return ((IMenuBarController)m_PartsTreeView).GetMenuBars();
        }

        #region Dispose..

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Implementation..

        #region Designer Fields..

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The only child control. Everything except OwnerForm is delegated to it.
        /// </summary>
        private PartsTree m_PartsTreeView;

        #endregion
        
        #region Private Fields..

        private MainFormBase m_form;

        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartsTreeExplorer));
            this.m_PartsTreeView = new PartsTree();
            this.SuspendLayout();
            // 
            // m_PartsTreeView
            //            
            this.m_PartsTreeView.AllowDrop = true;
            this.m_PartsTreeView.CursorNode = null;
            resources.ApplyResources(this.m_PartsTreeView, "m_PartsTreeView");
            this.m_PartsTreeView.LabelEdit = true;
            this.m_PartsTreeView.MultiSelect = true;
            this.m_PartsTreeView.Name = "m_PartsTreeView";
            this.m_PartsTreeView.Sorted = true;
            // 
            // PartsTreeExplorer
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;            
            this.Controls.Add(this.m_PartsTreeView);            
            this.Name = "PartsTreeExplorer";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
