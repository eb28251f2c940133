using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for RotationChanged.
	/// </summary>
	public class RotationChanged : IEvent
	{
		public class Arguments : IEventArgument
		{
			public class Values
			{
                #region members
                /// <summary>
                /// Passed through as given; the code applies no range check or unit conversion.
                /// </summary>
                private double m_Rotation;
                #endregion
                #region constructors
                public Values(double rotation)
                {
                    m_Rotation = rotation;
                }
                #endregion
                #region properties
                public double Rotation
                {
                    get
                    {
                        return m_Rotation;
                    }
                }
                #endregion
			}
            #region members
            private Values m_Values;
            #endregion
            #region constructors
            /// <summary>
            /// Values is not checked, so ValueObject may be null and subscribers have to allow for
            /// it.
            /// </summary>
            public Arguments(Values values)
			{
				m_Values = values;
			}
            #endregion
            #region properties
            object IEventArgument.ValueObject
			{
				get{ return ValueObject; }
			}
			public Values ValueObject
			{
				get{ return m_Values;}
			}
            #endregion
        }

		/// <summary>
		/// Method pointer delegate to current event.
		/// </summary>
		///
		/// <param name="sender">Object that raised the event</param>
		/// <param name="arguments">Arguments for event.</param>
		///
		/// <seealso cref="Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments);

		private Delegate m_MethodPointers;
        #region public methods
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// With no listeners this is a no-op.
				if (m_MethodPointers != null)
				{
					m_MethodPointers(sender, (Arguments) arguments);
				}
			}
			catch (System.InvalidCastException)
			{
				// The rethrow keeps the original stack trace, so a cast failure either in the
				// arguments or inside any subscriber reaches the caller unchanged.
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate of another type throws InvalidCastException here and the chain is
				// left as it was.
				m_MethodPointers += (RotationChanged.Delegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}                   
		}
        
        public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// Removing a delegate that was never added leaves the chain unchanged.
				if (m_MethodPointers != null)
				{
					m_MethodPointers -= (RotationChanged.Delegate) delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        #endregion
    }
}
