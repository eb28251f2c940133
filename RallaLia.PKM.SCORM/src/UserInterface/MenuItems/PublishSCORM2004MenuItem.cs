using System;
using System.CodeDom.Compiler;
using System.Text;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.SCORM.Events;
using RallaLia.PKM.SCORM.Resources;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.SCORM.UserInterface.MenuItems
{
    /// <summary>
    /// Menu item for the publishing the SCORM 2004 content package
    /// </summary>
    public class PublishSCORM2004MenuItem : ToolStripMenuItem, IEventAware
    {
        /// <summary>
        /// Constant string for the Text property of the menu item.
        /// </summary>
        private static readonly string MenuItemText = "Publish as SCORM &2004...";

        /// <summary>
        /// Key of the event hub this item listens on; null until registered and again after
        /// unregistering.
        /// </summary>
        public object EventHubKey { get { return m_EventHubKey; } }

        /// <summary>
        /// Initializes an instance of the class <see cref="PublishSCORM2004MenuItem"/>.
        /// </summary>
        public PublishSCORM2004MenuItem()
        {
            this.Text = MenuItemText;
            // Starts disabled; nothing in this class enables it, so enabling is left to whoever
            // hosts the item.
            this.Enabled = false;
        }

        #region IEventAware Members

        /// <summary>
        /// Implement the interface <see cref="IEventAware"/>.
        /// </summary>
        /// <param name="eventHubKey">An object that will having a one-to-one mapping to an <see cref="EventHub"/>.</param>
        public void RegisterForEventNotification(object eventHubKey)
        {
            Precondition.Check(eventHubKey != null, "SCORM12MenuItem: cannot register handlers with a null eventHubKey.");

            // Registering again first drops the listener on the previous hub, so the handler is
            // never attached to two hubs at once.
            if (m_EventHubKey != null)
            {
                UnregisterForEventNotification(m_EventHubKey);
            }

            m_EventHubKey = eventHubKey;
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            eventHub.RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivatedHandler));
        }

        /// <summary>
        /// Implement the interface <see cref="IEventAware"/>.
        /// </summary>
        /// <param name="eventHubKey">An object that will having a one-to-one mapping to an <see cref="EventHub"/>.</param>
        public void UnregisterForEventNotification(object eventHubKey)
        {
            Precondition.Check(eventHubKey != null, "SCORM12MenuItem: cannot unregister handlers with a null eventHubKey.");

            // Looks up the hub by the stored key, not by the argument, so the argument only has to
            // be non-null.
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            // A new delegate over the same method still removes the earlier one, because delegates
            // compare by target and method.
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivatedHandler));
            m_EventHubKey = null;
            Postcondition.Check(EventHubKey == null, "EventHubKey is not null");
        }

        bool IEventAware.IsDisposed
        {
            get
            {
                return this.IsDisposed;
            }
        }
        #endregion

        /// <summary>
        /// Process the Click message for the menu item.
        /// </summary>
        protected override void OnClick(EventArgs unused)
        {
              // prompt the user to save file.
            DialogResult result = DialogResult.No;

            // Assumes a context has been activated; before the first ContextActivated event the
            // field is null and this line throws.
            if (m_KOContext.ContextModified)
            {
                result = MessageBox.Show(SCORMResourceManager.GetString("SAVE_REQUEST_STRING"), Application.ProductName,
                                         MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
            }

            // Only Cancel stops publishing; No, and the case of no unsaved changes, go straight to
            // publish.
            if (result != DialogResult.Cancel)
            {
                EventHub eventHub = EventHubController.Instance[EventHubKey];
                Precondition.Check(eventHub != null, "Null event hub.");

                if (result == DialogResult.Yes)
                {
                    try
                    {
                        // A failed save is reported and then publishing still goes ahead, using
                        // the path of the file as last saved.
                        EventHubController.Instance[EventHubKey].Events[typeof(RequestSaveFile)].Invoke(this,
                                 new RequestSaveFile.Arguments(new RequestSaveFile.Arguments.Values()));
                    }
                    catch (System.ApplicationException ex)
                    {
                        MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
       
                // Publish now
                eventHub.Events[typeof(PublishSCORM)].Invoke(this,
                    new PublishSCORM.Arguments(new PublishSCORM.Arguments.Values(PackageVersion.SCORM2004,
                    m_KOContext.KnowledgeObject.KnowledgeObjectFilePath, m_KOContext.ActiveConfiguration.Name)));
            }
        }
        /// <summary>
        /// Keeps the latest active context so a click publishes whichever document is active at
        /// that moment.
        /// </summary>
        private void OnContextActivatedHandler(object sender, ContextActivated.Arguments arguments)
        {
            // arguments should not be null.
            Precondition.Check(arguments != null, "SCORM2004MenuItem: ContextActivated event argument is null.");

            // new context should not be null.
            Precondition.Check(arguments.ValueObject.NewContext != null, "SCORM2004MenuItem: new context in ContextActivated argument is null");

            m_KOContext = arguments.ValueObject.NewContext;

            // This only checks the assignment; it holds as long as ID.Equals is reflexive.
            Postcondition.Check(m_KOContext.ID.Equals(arguments.ValueObject.NewContext.ID), "SCORM2004MenuItem: new context is not stored properly.");
        }

        #region Private Variables
        private IKnowledgeObjectContext m_KOContext;
        private object  m_EventHubKey;
        #endregion
    }
}
