/*
 * Carries a knowledge object context to listeners through a multicast delegate. A sender builds
 * Values around a context, wraps it in Arguments and passes it to Invoke, while AddListener and
 * RemoveListener edit the delegate field that Invoke calls. Cast failures in any of the three
 * methods are caught and dropped without a trace, so callers never see them.
 */
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for SaveSceneModels.
	/// </summary>
	public class SaveSceneModels : IEvent
	{
		public class Arguments : IEventArgument
		{
			public class Values
			{
				private KnowledgeObjectContext m_KOContext;

				public KnowledgeObjectContext Context
				{
					get{ return m_KOContext; }
				}

				public Values(KnowledgeObjectContext context)
				{
					Precondition.Check(context != null, "SaveSceneModels: context object not valid.");

					m_KOContext = context;
				}
			}

			private Values m_Values;
            #region constructors
            /// <summary>
            /// Unlike Values, which checks its context, the wrapper stores the Values reference
            /// without any null check.
            /// </summary>
            public Arguments(Values values)
			{
				m_Values = values;
			}
            #endregion
            #region properties
            object IEventArgument.ValueObject {
				get{ return ValueObject; }
			}
			public Values ValueObject
			{
				get{ return m_Values;}
			}
            #endregion
        }

		///<summary>
		///Method pointer delegate to current event.
		///</summary>
		///
		///<param name="sender">Object that raised the event</param>
		///<param name="arguments">Arguments for event.</param>
		///
		///<seealso cref="Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments);

		private Delegate m_methodpointers;
        #region public methods
		public void Invoke(object sender, IEventArgument saveSceneModelsEventArgs)
		{
			try
			{
				if (m_methodpointers != null)
				{
					// An InvalidCastException, whether from this cast or raised inside a listener,
					// stops the call list at that point and is swallowed below.
					m_methodpointers(sender, (Arguments) saveSceneModelsEventArgs);
				}
			}
			catch (System.InvalidCastException)
			{
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate of another type fails this cast and is silently not added.
				m_methodpointers += (SaveSceneModels.Delegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
			}
		}
        
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if(m_methodpointers != null)
				{
					m_methodpointers -= (SaveSceneModels.Delegate) delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
			}                   
		}
        #endregion
    }
}
