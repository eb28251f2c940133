#region USING DIRECTIVES

using System;

using RallaLia.PKM.Events;

#endregion


namespace RallaLia.PKM.Framework.Events
{
	#region CLASS : ZoomChanged

	/// <summary>
	/// This event is raised when the zoom value is changed by the user.
	/// </summary>
	public class ZoomChanged : IEvent
	{
		/// <summary>
		/// Manage the arguments of the event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			object IEventArgument.ValueObject
			{
				get
				{
					return ValueObject;
				}
			}

			/// <summary>
			/// Initializes the zoom changed event
			/// </summary>
			/// <param name="values">The values are the arguments.</param>
			public Arguments(Values values)
			{
				m_Values = values;
			}

			/// <summary>
			/// Returns the value object for this argument.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}

			/// <summary>
			/// Argument values for the zoom changed event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Initializes the zoom changed event arguments.
				/// </summary>
				/// <param name="camera"><see cref="RallaLia.PKM.Framework.ObjectManagement.CameraManagement.Camera" />The camera that has its zoom changed.</param>
				/// <param name="newZoom">The new zoom level.</param>
				/// <param name="isRelative">Indicates if this the new zoom is a relative zoom.</param>
				public Values(RallaLia.PKM.Framework.ObjectManagement.CameraManagement.Camera camera, double newZoom, bool isRelative)
				{
					// Whether NewZoom is an absolute level or a change relative to the current one
					// depends on isRelative. Listeners must read both values together.
					m_Camera = camera;
                    m_NewZoom = newZoom;
                    // Nothing here checks the zoom range or sign.
                    m_IsRelative = isRelative;
				}

                /// <summary>
                /// Gets the camera that had its zoom changed.
                /// </summary>
				public RallaLia.PKM.Framework.ObjectManagement.CameraManagement.Camera Camera
				{
					get
					{
						return m_Camera;
					}
				}

				/// <summary>
                /// Gets the new zoom level.
				/// </summary>
                public double NewZoom
				{
					get
					{
						return m_NewZoom;
					}
				}

                /// <summary>
                /// Gets if this the new zoom is a relative zoom.
                /// </summary>
                public bool IsRelative
                {
                    get
                    {
                        return m_IsRelative;
                    }
                }

				private RallaLia.PKM.Framework.ObjectManagement.CameraManagement.Camera m_Camera;
				private double m_NewZoom;
                private bool m_IsRelative;
			}

			private Values m_Values;
		}

		#region IEvent Members

		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="arguments">An event argument of type <see cref="ZoomChanged.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// An exception from a listener propagates to the raiser and skips the
					// listeners registered after it.
					m_MethodPointers(sender, (Arguments) arguments);
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		/// <summary>
		/// Adds an event listener for the event.
		/// </summary>
		/// <param name="delegateObject">The delegate to add as an event handler.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// Adding the same handler twice makes it run twice for each zoom change.
				m_MethodPointers += (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		/// <summary>
		/// Removes an event listener from the event.
		/// If the event handler is not hooked into the event, there should be no impact.
		/// </summary>
		/// <param name="delegateObject">The delegate to remove as an event handler</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if(m_MethodPointers != null)
				{
					// Removal is skipped when no listeners are attached.
					m_MethodPointers -= (Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		#endregion

		private Delegate m_MethodPointers;

		/// <summary>
		/// The delegate method footprint for a <see cref="ZoomChanged" /> listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);
	}

	#endregion	// CLASS : ZoomChanged
}
