/*
 * Sends a list of normals to the listeners of a multicast delegate. Values keeps the ArrayList
 * reference it is given, unchecked, so listeners see any later changes to that same list. Invoke
 * casts the argument and calls the listeners.
 */
using System;
using System.Collections;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events 
{
	/// <summary>
	/// Summary description for SetWorldSpaceClipping.
	/// </summary>
	public class SetWorldSpaceClipping : IEvent 
	{
		public class Arguments : IEventArgument 
		{
			public class Values 
			{
				private ArrayList m_Normals;

				public Values(ArrayList normals) 
				{ 
					m_Normals = normals; 
				}

				public ArrayList Normals 
				{ 
					get { return m_Normals; } 
				} 
			}

			private Values m_Values;

			public Arguments(Values values) 
			{ 
				m_Values = values; 
			}
			object IEventArgument.ValueObject 
			{ 
				get{ return ValueObject; }
			}
			public Values ValueObject
			{
				get{ return m_Values;}
			}

		}

		/// <summary>
		/// This delegate defines the signature for the event arguments.
		/// </summary>
		/// <param name="Sender">This object the signals the event</param>
		/// <param name="args">Event arguments</param>
		public delegate void SetWorldSpaceClippingDelegate(object Sender, Arguments args);

		private SetWorldSpaceClippingDelegate m_MethodPointers;

		public void Invoke(object sender, IEventArgument eventArgs)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Only ApplicationException is caught. An InvalidCastException from this cast
					// reaches the caller, while an ApplicationException from a listener is
					// swallowed.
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
				m_MethodPointers += (SetWorldSpaceClipping.SetWorldSpaceClippingDelegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
			}
		}
        
        public void RemoveListener(System.Delegate delegateObject)
		{
			try 
			{
				// This runs without a null guard, and removing from an empty delegate leaves it
				// null. A wrong delegate type is silently ignored.
				m_MethodPointers -= (SetWorldSpaceClipping.SetWorldSpaceClippingDelegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
			}
		}

	}
}
