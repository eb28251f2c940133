using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

using System.Collections.Generic;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for ShowAnimatedConstraints.
	/// </summary>
	internal class ShowAnimatedConstraints : IEvent
	{

		public class Arguments : IEventArgument
		{
			public class Values
			{
                #region members
                /// <summary>
                /// Readonly, and set only after the null check in the constructor.
                /// </summary>
                private readonly IDictionary<string, TimeSpan> m_Constraints;
                #endregion
                #region constructors

                /// <summary>
                /// Initializes a new instance of this class.
                /// </summary>
                public Values(IDictionary<string, TimeSpan> animatedConstraints)
                {
                    // A null dictionary is rejected. An empty one is accepted.
                    Precondition.ArgumentNotNull(animatedConstraints, "animatedConstraints");

                    // The dictionary is held by reference, not copied, so changes the caller makes
                    // later are visible to subscribers.
                    m_Constraints = animatedConstraints;
                }
                #endregion
                #region properties

                public IDictionary<string, TimeSpan> ConstraintsAndTime
                {
                    get
                    {
                        // Checks again on every read that the stored dictionary is present before
                        // it is returned.
                        Invariant.ObjectNotNull(m_Constraints, "m_Constraints");
                        return m_Constraints;
                    }
                }
                #endregion

            }
            #region members
            private readonly Values m_Values;
            #endregion
            #region constructors
            /// <summary>
            /// Initializes a new instance of <see cref="Arguments"/> class.
            /// </summary>
            /// <param name="values">Values container of this Arguments object.</param>
            /// <exception cref="System.ArgumentException">
            /// Invalid values object.
            /// </exception>
            /// <exception cref="System.ArgumentNullException">
            /// <value>values</value> cannot be null.
            /// </exception>
            public Arguments(Values values)
			{
				// A null values object is rejected, so ValueObject is never null.
				Precondition.Check(! (values == null), "Values cannot be null.");
				m_Values = values;
			}
            #endregion
            #region properties

            object IEventArgument.ValueObject
			{
				get{ return ValueObject; }
			}

			///<summary>
			///Values object containing data.
			///</summary>
			public Values ValueObject { get { return  m_Values; }}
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

		/// <summary>
		/// Null until the first listener is added, and null again after the last one is removed.
		/// </summary>
		private Delegate m_MethodPointers;
        #region public methods
        /// <summary>
		/// Method to raise this event.
		/// </summary>
		///
		/// <param name="sender">The object raising this event.</param>
		/// <param name="arguments">Arguments for this event, should be a <see cref="Arguments"/> instance.</param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			// Raising the event with no listeners does nothing.
			if (m_MethodPointers != null)
			{
				// Subscribers run in the order they were added, and an exception in one stops the
				// rest. An argument that is not Arguments fails this cast.
				m_MethodPointers(sender, (Arguments) arguments);
			}
		}

		/// <summary>
		/// Add a delegate to be called when this event is raised.
		/// </summary>
		///
		/// <param name="delegateObject">Delegate should be of type <see cref="Delegate">ShowAnimatedConstraints.Delegate</see>.</param>
		///
		/// <exception cref="InvalidCastException">
		/// <paramref name="delegateObject"/> is not <see cref="Delegate">ShowAnimatedConstraints.Delegate</see> type.
		/// </exception>
		public void AddListener(System.Delegate delegateObject)
		{
			// The cast throws for any other delegate type. A null delegate leaves the chain
			// unchanged.
			m_MethodPointers += (ShowAnimatedConstraints.Delegate) delegateObject;
		}
        
        /// <summary>
		/// To remove a delegate that should be removed from being called when this event is raised.
		/// </summary>
		///
		/// <param name="delegateObject">Delegate should be of type <see cref="Delegate">ShowAnimatedConstraints.Delegate</see>.</param>
		///
		/// <exception cref="InvalidCastException">
		/// <paramref name="delegateObject"/> is not <see cref="Delegate">ShowAnimatedConstraints.Delegate</see> type.
		/// </exception>
		public void RemoveListener(System.Delegate delegateObject)
		{
			// Removing from an empty chain or a delegate that was never added does nothing.
			if (m_MethodPointers != null)
			{
				m_MethodPointers -= (ShowAnimatedConstraints.Delegate) delegateObject;
			}
		}
        #endregion
    }
}
