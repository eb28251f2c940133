/*
 * Base for data managers: it keeps a knowledge-object context and subscribes to
 * DataReferenceLoaded and CurrentDataLocationChanged through the event hub chosen by the
 * constructor's key. Both handlers are empty virtual methods, so derived classes supply the
 * reactions and the current data location value. After disposal the context is dropped, and
 * reading the location or disposing again throws ObjectDisposedException.
 */
using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement
{
    public class BaseDataManager : SimpleEventAwareBase,
        IBaseDataManager
    {
        #region Protected Members
        protected IKnowledgeObjectContext m_KnowledgeObjectContext;
        #endregion Protected Members

        #region Public Properties
        /// <summary>
        /// The value comes from m_CurrentDataLocation, which this class only reads; it stays empty
        /// unless a derived class assigns it.
        /// </summary>
        public string CurrentDataLocation
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(string.Empty);

                return m_CurrentDataLocation;
            }
        }
        #endregion Public Properties

        #region Protected Members
        protected string m_CurrentDataLocation = string.Empty;
        #endregion Protected Members

        #region Constructors
        public BaseDataManager(object eventHubKey, IKnowledgeObjectContext context)
        {
            // A null context is rejected before anything is stored or registered.
            Precondition.Check(context != null,
                "BaseDataManager: context cannot be null.");


            // Stored before registration, so the context is already set for any handler that later
            // runs.
            m_KnowledgeObjectContext = context;

            RegisterForEventNotification(eventHubKey);
        }
        #endregion Constructors

        #region Overrides
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(typeof(DataReferenceLoaded),
                new DataReferenceLoaded.Delegate(SaveLoadedData));

            eventHub.RegisterAsListenerForEvent(typeof(CurrentDataLocationChanged),
                new CurrentDataLocationChanged.Delegate(CurrentDataLocationChangedHandler));
        }

        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(DataReferenceLoaded),
                new DataReferenceLoaded.Delegate(SaveLoadedData));

            eventHub.UnRegisterAsListenerForEvent(typeof(CurrentDataLocationChanged),
                new CurrentDataLocationChanged.Delegate(
                    CurrentDataLocationChangedHandler));
        }

        public override void Dispose()
        {
            // A second Dispose throws rather than being ignored.
            if (m_IsDisposed)
                throw new ObjectDisposedException(string.Empty);

            // Released before base disposal; derived code must not use the context afterwards.
            m_KnowledgeObjectContext = null;

            base.Dispose();
        }
        #endregion Overrides

        #region Virtual Protected Methods
        /// <summary>
        /// No-op by default; derived classes override it to react when a data reference is loaded.
        /// </summary>
        protected virtual void SaveLoadedData(object sender,
                    DataReferenceLoaded.Arguments dataReferenceLoadedArgs)
        {
        }

        /// <summary>
        /// No-op by default; an override is where m_CurrentDataLocation would be updated from the
        /// event arguments.
        /// </summary>
        protected virtual void CurrentDataLocationChangedHandler(object sender,
            CurrentDataLocationChanged.Arguments currentDataLocationChangedArgs)
        {
        }
        #endregion Virtual Protected Methods
    }
}
