/*
 * Dockable list view of the callouts in a knowledge object context, kept in step through event-hub
 * notifications. RegisterForEventNotification subscribes five handlers on the hub for a key. The
 * update, create and text-change events rebuild the list from the context they carry, deletion
 * rebuilds it from the owner's workspace context, and CalloutSelected mirrors the workspace
 * selection into the list. A selection the user makes in the list is passed to
 * CalloutGrid.UpdateCalloutProperties. m_Updating marks list changes made by the code itself so
 * they are not passed on, and Dispose unregisters the handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// The docked list of the callouts of the active configuration. It follows the callout
    /// manager (UpdateCalloutExplorer), the callouts created, deleted and their texts, and the callouts picked in the workspace
    /// (CalloutSelected); choosing callouts here shows their format in the property explorer.
    /// </summary>
    internal class CalloutExplorer : UserControl
    {
        /// <summary>
        /// Source of the session manager, whose workspace and callout style manager are read on
        /// deletion and on selection.
        /// </summary>
        private readonly MainFormBase m_Owner;
        private readonly ListView m_ListView = new ListView();
        /// <summary>
        /// Key of the hub the handlers are registered on. It is null when not registered, which
        /// also stops selection changes from being passed on.
        /// </summary>
        private object m_EventHubKey;
        /// <summary>
        /// True while Fill or OnCalloutSelected changes the list, so OnSelectedIndexChanged ignores
        /// the selection events those changes cause.
        /// </summary>
        private bool m_Updating;

        public CalloutExplorer(MainFormBase owner)
        {
            Precondition.ArgumentNotNull(owner, "owner");
            m_Owner = owner;

            m_ListView.Dock = DockStyle.Fill;
            // Ascending sorting orders items by their text, and HideSelection false keeps the
            // selection visible when the list loses focus.
            m_ListView.View = View.List;
            m_ListView.HideSelection = false;
            m_ListView.FullRowSelect = true;
            m_ListView.Sorting = SortOrder.Ascending;
            m_ListView.SelectedIndexChanged += OnSelectedIndexChanged;
            Controls.Add(m_ListView);
        }

        /// <summary>The callouts chosen in the list.</summary>
        public CalloutCollection GetSelectedCallouts()
        {
            CalloutCollection callouts = new CalloutCollection();
            foreach (ListViewItem item in m_ListView.SelectedItems)
            {
                // Each item's Tag is the ICallout that Fill stored.
                callouts.Add((ICallout)item.Tag);
            }
            return callouts;
        }

        public void RegisterForEventNotification(object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            // Drops any earlier registration first, so calling this twice does not leave handlers
            // on two hubs.
            UnregisterForEventNotification();

            m_EventHubKey = eventHubKey;
            EventHub hub = EventHubController.Instance[eventHubKey];
            // With no hub for the key, the key is still stored, so selection changes are sent
            // under it and a later unregister looks the hub up again.
            if (hub != null)
            {
                hub.RegisterAsListenerForEvent(typeof(UpdateCalloutExplorer), new UpdateCalloutExplorer.Delegate(OnUpdateCalloutExplorer));
                hub.RegisterAsListenerForEvent(typeof(CalloutCreated), new CalloutCreated.Delegate(OnCalloutCreated));
                hub.RegisterAsListenerForEvent(typeof(CalloutTextChanged), new CalloutTextChanged.Delegate(OnCalloutTextChanged));
                hub.RegisterAsListenerForEvent(typeof(CalloutDeleted), new CalloutDeleted.Delegate(OnCalloutDeleted));
                hub.RegisterAsListenerForEvent(typeof(CalloutSelected), new CalloutSelected.Delegate(OnCalloutSelected));
            }
        }

        public void UnregisterForEventNotification()
        {
            if (m_EventHubKey == null)
            {
                return;
            }
            EventHub hub = EventHubController.Instance[m_EventHubKey];
            if (hub != null)
            {
                // New delegate instances are passed here. They equal the registered ones as
                // delegates because they have the same target and method.
                hub.UnRegisterAsListenerForEvent(typeof(UpdateCalloutExplorer), new UpdateCalloutExplorer.Delegate(OnUpdateCalloutExplorer));
                hub.UnRegisterAsListenerForEvent(typeof(CalloutCreated), new CalloutCreated.Delegate(OnCalloutCreated));
                hub.UnRegisterAsListenerForEvent(typeof(CalloutTextChanged), new CalloutTextChanged.Delegate(OnCalloutTextChanged));
                hub.UnRegisterAsListenerForEvent(typeof(CalloutDeleted), new CalloutDeleted.Delegate(OnCalloutDeleted));
                hub.UnRegisterAsListenerForEvent(typeof(CalloutSelected), new CalloutSelected.Delegate(OnCalloutSelected));
            }
            // Cleared even when the hub is gone, so a second call returns at once.
            m_EventHubKey = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unregistering here stops the hub from calling handlers on a disposed control.
                UnregisterForEventNotification();
            }
            base.Dispose(disposing);
        }

        private void OnUpdateCalloutExplorer(object sender, UpdateCalloutExplorer.Arguments arguments)
        {
            // Each handler rebuilds the whole list instead of editing one item.
            Fill(arguments.ValueObject.Context);
        }

        private void OnCalloutCreated(object sender, CalloutCreated.Arguments arguments)
        {
            Fill(arguments.ValueObject.Callout.CurrentContext);
        }

        private void OnCalloutTextChanged(object sender, CalloutTextChanged.Arguments arguments)
        {
            Fill(arguments.ValueObject.Callout.CurrentContext);
        }

        private void OnCalloutDeleted(object sender, CalloutDeleted.Arguments arguments)
        {
            // A callout deleted by the user raises no UpdateCalloutExplorer, so the list is
            // filled again from the workspace's context.
            if (m_Owner.SessionManager != null && m_Owner.SessionManager.Workspace != null)
            {
                Fill(m_Owner.SessionManager.Workspace.KnowledgeObjectContext);
            }
        }

        private void Fill(IKnowledgeObjectContext context)
        {
            // The flag is set before Clear, so the selection change caused by removing selected
            // items is ignored. After a rebuild no item is selected.
            m_Updating = true;
            m_ListView.BeginUpdate();
            try
            {
                m_ListView.Items.Clear();
                // A null context or callout manager leaves the list empty.
                if (context != null && context.CalloutManager != null)
                {
                    foreach (ICallout callout in context.CalloutManager.Callouts)
                    {
                        // An item shows the callout's name, or its display text when the name is
                        // null or empty, and the sorting follows that text.
                        string name = string.IsNullOrEmpty(callout.Name) ? callout.DisplayText : callout.Name;
                        m_ListView.Items.Add(new ListViewItem(name) { Tag = callout });
                    }
                }
            }
            finally
            {
                // EndUpdate and the reset of m_Updating run in finally, so an exception while
                // reading callouts does not leave the list frozen or the flag set.
                m_ListView.EndUpdate();
                m_Updating = false;
            }
        }

        private void OnCalloutSelected(object sender, CalloutSelected.Arguments arguments)
        {
            // The new selection is copied into a list so that Contains can be checked for each
            // item.
            List<ICallout> selection = new List<ICallout>(arguments.ValueObject.NewSelection);
            m_Updating = true;
            try
            {
                foreach (ListViewItem item in m_ListView.Items)
                {
                    // Every item is set: callouts in the new selection are selected and all others
                    // are deselected, so an empty selection clears the list's selection.
                    item.Selected = selection.Contains((ICallout)item.Tag);
                }
            }
            finally
            {
                m_Updating = false;
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while the code itself changes the list, when not registered, or when there
            // is no session manager or workspace.
            if (m_Updating || m_EventHubKey == null || m_Owner.SessionManager == null || m_Owner.SessionManager.Workspace == null)
            {
                return;
            }
            IKnowledgeObjectContext context = m_Owner.SessionManager.Workspace.KnowledgeObjectContext;
            if (context != null)
            {
                // The whole current selection, which may be empty, is sent together with the hub
                // key.
                CalloutGrid.UpdateCalloutProperties(GetSelectedCallouts(), context.CalloutManager, m_Owner.SessionManager.CalloutStyleManager, m_EventHubKey);
            }
        }
    }
}
