using System;

namespace RallaLia.Extensibility.Events
{
	/// <summary>
	/// Event data carrying one value.
	/// </summary>
	public class EventArgs<T> : EventArgs
	{
		private readonly T m_Value;

		public EventArgs(T value)
		{
			m_Value = value;
		}

		/// <summary>Gets the value carried by the event.</summary>
		public T Value
		{
			get { return m_Value; }
		}
	}

	/// <summary>
	/// Event data carrying two values (for example the old and the new value of a change).
	/// </summary>
	public class EventArgs<T1, T2> : EventArgs
	{
		private readonly T1 m_Value1;
		private readonly T2 m_Value2;

		public EventArgs(T1 value1, T2 value2)
		{
			m_Value1 = value1;
			m_Value2 = value2;
		}

		/// <summary>Gets the first value carried by the event.</summary>
		public T1 Value1
		{
			get { return m_Value1; }
		}

		/// <summary>Gets the second value carried by the event.</summary>
		public T2 Value2
		{
			get { return m_Value2; }
		}
	}

	/// <summary>
	/// Event data carrying one value that the handlers may veto by setting <see cref="System.ComponentModel.CancelEventArgs.Cancel"/>.
	/// </summary>
	public class CancelEventArgs<T> : System.ComponentModel.CancelEventArgs
	{
		private readonly T m_Value;

		public CancelEventArgs(T value)
		{
			m_Value = value;
		}

		/// <summary>Gets the value carried by the event.</summary>
		public T Value
		{
			get { return m_Value; }
		}
	}
}
