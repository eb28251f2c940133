/*
 * Gives listeners a typed, multicast hook that is raised through the untyped IEvent interface,
 * shaped the same as the verification event. AddListener and RemoveListener accept a
 * System.Delegate that must be the nested Delegate type. Invoke passes its argument on only after
 * casting it to Arguments.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Licensing.Events
{
	public class RequestActivationsManager : IEvent
	{
		#region public void Invoke(object sender, IEventArgument arguments)
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{m_MethodPointers(sender, (Arguments) arguments);}
			}
			catch(InvalidCastException exception)
			{
				Trace.WriteLine("Casting Exception: " + exception.Message);
				throw;
			}
		}
		#endregion
		#region public void AddListener(System.Delegate delegateObject)
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{m_MethodPointers += (Delegate) delegateObject;}
			catch(InvalidCastException exception)
			{
				Trace.WriteLine("Casting Exception: " + exception.Message);
				throw;
			}
		}
		#endregion
		#region public void RemoveListener(System.Delegate delegateObject)
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// Removal takes out the last matching registration; removing one never added
				// leaves the list unchanged, and removing the only one sets the field back to
				// null.
				if (m_MethodPointers != null)
				{m_MethodPointers -= (Delegate) delegateObject;}
			}
			catch(InvalidCastException exception)
			{
				Trace.WriteLine("Casting Exception: " + exception.Message);
				throw;
			}
		}
		#endregion
		public delegate void Delegate(object sender, Arguments arguments);
		public class Arguments : IEventArgument
		{
			private readonly Values m_Values;
			public Arguments(Values values)
			{
				m_Values = values;
			}
			object IEventArgument.ValueObject
			{
				get
				{return ValueObject;}
			}
			public Values ValueObject
			{
				get
				{return m_Values;}
			}
			public class Values
			{
			}
		}
		private Delegate m_MethodPointers;
	}
}
