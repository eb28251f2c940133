/*
 * Shows short status messages in a status bar label when the event hub reports composer state
 * text, a configuration switch or a node visibility change. The constructor registers with the hub
 * given by the key. OnRegisterEvents then attaches the three handlers, and OnUnregisterEvents
 * detaches them. Each handler builds its text and hands it to UpdateTextInStatusBar, which writes
 * and repaints the label.
 */
using System;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

using RallaLia.PKM.JulietApplication.UserInterface.Components;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    public class StatusBarManager : RallaLia.PKM.Events.SimpleEventAwareBase
    {
        private const int DEFAULT_TIME_FOR_STATUS_TEXT_TO_HIDE = 15000;

        private StatusLabel m_StatusBar;

        private const string STATUS_BAR_LEFT_PANEL_KEY = "LeftPanel";
        private const string STATUS_BAR_MIDDLE_PANEL_KEY = "MiddlePanel";
        private const string STATUS_BAR_RIGHT_PANEL_KEY = "RightPanel";

        public StatusBarManager(StatusLabel statusBar, object eventHubKey)
        {
            Precondition.ArgumentNotNull(statusBar, "statusBar");

            RegisterForEventNotification(eventHubKey);

            m_StatusBar = statusBar;
        }

        protected override void OnRegisterEvents(RallaLia.PKM.Events.EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            // Registration and unregistration list the same three event types. The delegates made
            // on unregister are new instances, but .NET delegates compare equal when target and
            // method match.
            eventHub.RegisterAsListenerForEvent(typeof(UpdateStatusBar), new UpdateStatusBar.Delegate(UpdateStatusBar));
            eventHub.RegisterAsListenerForEvent(typeof(ConfigurationChanged), new ConfigurationChanged.Delegate(ConfigurationChanged));
            eventHub.RegisterAsListenerForEvent(typeof(NodeVisibilityChanged), new NodeVisibilityChanged.Delegate(NodeVisibilityChanged));
        }

        protected override void OnUnregisterEvents(RallaLia.PKM.Events.EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(UpdateStatusBar), new UpdateStatusBar.Delegate(UpdateStatusBar));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationChanged), new ConfigurationChanged.Delegate(ConfigurationChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(NodeVisibilityChanged), new NodeVisibilityChanged.Delegate(NodeVisibilityChanged));
        }

        private void UpdateStatusBar(object sender, UpdateStatusBar.Arguments arguments)
        {
            UpdateTextInStatusBar(arguments.ValueObject.ComposerStateText);
        }

        private void ConfigurationChanged(object sender, ConfigurationChanged.Arguments arguments)
        {
            UpdateTextInStatusBar("Switched configuration to " + arguments.ValueObject.Configuration.Name + ".");
        }

        private void NodeVisibilityChanged(object sender, NodeVisibilityChanged.Arguments arguments)
        {
            // Only a visible HierarchyPartNode gives the shown message; a node of any other type
            // is reported as hidden, whether or not it is visible.
            if (arguments.ValueObject.Node is HierarchyPartNode && ((HierarchyPartNode)arguments.ValueObject.Node).Visible)
            {
                UpdateTextInStatusBar("Part(s) shown.");
            }
            else
            {
                UpdateTextInStatusBar("Part(s) hidden.");
            }
        }

        /// <summary>
        /// Replaces the whole panel text on each call, then calls Update on the panel and
        /// afterwards on its parent strip.
        /// </summary>
        private void UpdateTextInStatusBar(string text)
        {
            m_StatusBar.LabelPanel.Text = text;
            m_StatusBar.LabelPanel.Update();
            m_StatusBar.ParentStatusStrip.Update();
        }
    }
}
