using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when we ask for download tank object.<br/>
	/// <see cref="IEvent">Firing Methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class RequestDownload : IEvent
	{
		/// <summary>
		/// Null until the first listener is added. Invoke then does nothing, so a request with no
		/// listeners is silently dropped.
		/// </summary>
		private RequestDownload.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Anything other than RequestDownload.Arguments or null throws
					// InvalidCastException to the caller.
					m_MethodPointers(sender, (RequestDownload.Arguments) arguments);
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A handler of another delegate type throws InvalidCastException. Duplicate
				// handlers each receive the request.
				m_MethodPointers += (RequestDownload.Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Only the last matching registration is removed.
					m_MethodPointers -= (RequestDownload.Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		/// <summary>
		/// Arguments, that we pass into <see cref="Invoke"/>.
		/// See also <see cref="RallaLia.PKM.Events.IEventArgument"/>.
		/// </summary>
		public class Arguments : IEventArgument 
		{
			private Values m_Values;

			public Arguments(Values values) 
			{
				m_Values = values;
			}
			#region attributes & operations
			object IEventArgument.ValueObject 
			{				
				get { return ValueObject; }
			}
			public Values ValueObject {				
				get { return this.m_Values; }
			}
			#endregion IEventArgument Members
			/// <summary>
			/// Values of a download request.
			/// </summary>
			public class Values 
			{
				private string m_LocalPath; //local path
				private string m_RemoteLocation; //remote path

				public string LocalPath 
				{
					get { return m_LocalPath; }
				}
				public string RemoteLocation 
				{
					get { return m_RemoteLocation; }
				}

				/// <summary>
				/// The remote location comes first and the local path second. Both are strings, so
				/// swapped arguments compile without error.
				/// </summary>
				public Values(string remoteLocation, string localPath) 
				{
					m_RemoteLocation = remoteLocation;
					m_LocalPath = localPath;
				}
			}
		}
		public delegate void Delegate(Object sender, RequestDownload.Arguments arguments);
	}
}
