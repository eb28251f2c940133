/*
 * Announces a configuration start to registered listeners, passing the configuration, its context
 * and the collapsed hierarchy nodes. Values checks all three with Precondition.ArgumentNotNull and
 * exposes them through getters only. Arguments wraps Values for Invoke, which casts the argument
 * and calls the listeners held in the multicast delegate field. AddListener and RemoveListener
 * combine and remove listeners of type SetConfigurationStartDelegate.
 */
using System;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Events 
{
	/// <summary>
	/// Summary description for SetConfigurationStart.
	/// </summary>
	public class SetConfigurationStart : IEvent 
	{
		public class Arguments : IEventArgument 
		{
			public class Values 
			{
				private IKnowledgeObjectConfiguration m_Configuration;
				private IKnowledgeObjectContext m_Context;
				private IHierarchyNodeCollection m_CollapsedNodes;

				public Values(IKnowledgeObjectConfiguration configuration, IKnowledgeObjectContext context, IHierarchyNodeCollection collapsedNodes) 
				{
					Precondition.ArgumentNotNull(configuration, "configuration");
					Precondition.ArgumentNotNull(context, "context");
					Precondition.ArgumentNotNull(collapsedNodes, "collapsedNodes");

					m_Configuration = configuration;
					m_Context = context;
					m_CollapsedNodes = collapsedNodes;
				}

				public IKnowledgeObjectConfiguration Configuration 
				{ 
					get { return m_Configuration; }
				}

				public IKnowledgeObjectContext Context 
				{ 
					get { return m_Context; }
				}

				public IHierarchyNodeCollection CollapsedNodes 
				{ 
					get { return m_CollapsedNodes; }
				}

			}

			private Values m_Values;

			public Arguments(Values values) 
			{
				m_Values = values;
			}

			object IEventArgument.ValueObject 
			{
				get { return ValueObject; }
			}
			
			public Values ValueObject
			{
				get { return m_Values;}
			}
		}

		public delegate void SetConfigurationStartDelegate(object Sender, Arguments args);
    
		private SetConfigurationStartDelegate m_MethodPointers;

        #region public methods
		public void Invoke(object sender, IEventArgument eventArgs)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Only ApplicationException is caught below. An InvalidCastException from this
					// cast is not an ApplicationException, so it reaches the caller. An
					// ApplicationException from a listener is swallowed, and the listeners after
					// it are skipped.
					m_MethodPointers(sender, (Arguments) eventArgs);
				}
			}
			catch (System.ApplicationException)
			{
			}
		}
		public void AddListener(System.Delegate delegateObject) 
		{
			try 
			{
				m_MethodPointers += (SetConfigurationStart.SetConfigurationStartDelegate)delegateObject;
			}
			catch (System.InvalidCastException)
			{
			}
		}
        
        public void RemoveListener(System.Delegate delegateObject)
		{
			try 
			{
				// With no listeners, removal just leaves the field null. A delegate of another
				// type fails the cast and is ignored.
				m_MethodPointers -= (SetConfigurationStart.SetConfigurationStartDelegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
			}
		}
		#endregion
	}
}
