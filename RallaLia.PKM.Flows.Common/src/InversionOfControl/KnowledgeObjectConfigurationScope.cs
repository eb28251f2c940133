/*
 * Ties a container scope to the lifetime of a loaded knowledge object configuration. On
 * ConfigurationLoaded it asks the scope factory for a scope built around that configuration; on
 * ConfigurationClosing or Dispose it disposes the scope. At most one scope is held at a time, and
 * a second load without a close in between fails the invariant check.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Flows.Common.InversionOfControl
{
    internal sealed class KnowledgeObjectConfigurationScope : IDisposable
    {
        private readonly IContainerScopeFactory<IKnowledgeObjectConfiguration> m_ScopeFactory;
        /// <summary>
        /// Null while no configuration is loaded; set from a load until the next closing or
        /// Dispose.
        /// </summary>
        private IDisposable m_KnowledgeObjectConfigurationScope;
        private readonly EventHubSubscriptions m_EventHubSubscriptions = new EventHubSubscriptions();

        public KnowledgeObjectConfigurationScope(IContainerScopeFactory<IKnowledgeObjectConfiguration> scopeFactory,
            EventHub eventHub)
        {
            Precondition.ArgumentNotNull(scopeFactory, "scopeFactory");
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            m_ScopeFactory = scopeFactory;

            m_EventHubSubscriptions.Subscribe(eventHub, new Delegate[]
            {
                new ConfigurationLoaded.Delegate(HandleConfigurationLoaded),
                new ConfigurationClosing.Delegate(HandleConfigurationClosing)
            });
        }

        public void Dispose()
        {
            // Checked first because the release method asserts a non-null scope; this covers
            // disposal with nothing loaded or after a closing.
            if (m_KnowledgeObjectConfigurationScope != null)
            {
                ReleaseKnowledgeObjectConfigurationScope();
            }

            m_EventHubSubscriptions.UnsubscribeAll();
        }

        #region Event handling

        private void HandleConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
        {
            // Each level of the argument chain is checked so that a missing configuration fails
            // here and not inside CreateScope.
            Precondition.ArgumentNotNull(arguments, "arguments");

            var argumentValues = arguments.ValueObject;
            Precondition.ObjectNotNull(argumentValues, "valueObject");
            var knowledgeObjectConfiguration = argumentValues.Configuration;
            Precondition.ObjectNotNull(knowledgeObjectConfiguration, "configuration");

            // Loading again while a scope is open would overwrite that scope without disposing it,
            // so this fails instead.
            Invariant.Check(m_KnowledgeObjectConfigurationScope == null, "m_KnowledgeObjectConfigurationScope");
            m_KnowledgeObjectConfigurationScope =
                m_ScopeFactory.CreateScope(knowledgeObjectConfiguration);
        }

        private void HandleConfigurationClosing(object sender, ConfigurationClosing.Arguments arguments)
        {
            // A configuration whose load failed closes without ConfigurationLoaded having begun
            // a scope; there is nothing to release then.
            if (m_KnowledgeObjectConfigurationScope != null)
            {
                ReleaseKnowledgeObjectConfigurationScope();
            }
        }

        private void ReleaseKnowledgeObjectConfigurationScope()
        {
            // Callers test for null before calling, so reaching here with no scope breaks that
            // rule.
            Invariant.ObjectNotNull(m_KnowledgeObjectConfigurationScope, "m_KnowledgeObjectConfigurationScope");
            m_KnowledgeObjectConfigurationScope.Dispose();
            // Cleared so a later load passes the invariant check and a later closing or Dispose
            // does nothing.
            m_KnowledgeObjectConfigurationScope = null;
        }

        #endregion
    }
}
