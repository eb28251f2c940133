using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event gets fired any time the value of any of the boundries changes (directly by dragging or indicirectly by manipulating the scene)
	/// </summary>
	public class UpdateLatestCameraSpaceClipping:IEvent
	{
		#region Nested Classes		
		/// <summary>
		/// Argument for the UpdateLatestCameraSpaceClipping.UpdateLatestCameraSpaceClippingDelegate
		/// </summary>
		public class Arguments:IEventArgument
		{
			#region Public Members

			#region Construction/Finalization

			/// <summary>
			/// Constructs and initializes the object.
			/// </summary>
			/// <param name="values">UpdateLatestCameraSpaceClipping event values.</param>
			public Arguments(Values values)
			{
				// Postconditions:
				m_Values = values;
			}

			#endregion

			#region Nested Classes

			/// <summary>
			/// Values for the UpdateLatestCameraSpaceClipping.Arguments type.
			/// </summary>
			public class Values
			{
				#region Construction/Finalization

				/// <summary>
				/// Constructs and initializes the object.
				/// </summary>
                /// <param name="clippings"> Recent clipping values</param>
				public Values(double[] clippings)
				{
					// The array is kept by reference and not copied, so later changes by the
					// sender show up in listeners; its length is not checked.
					m_Clippings = clippings;
				}

				#endregion
  
				#region Private Members

				#region Fields
                /// <summary>
                /// The clippings
                /// </summary>
				private double [] m_Clippings;
				#endregion

				#endregion

                #region Properties
                /// <summary>
                /// obtains clippings
                ///</summary>
                public double [] Clippings
                {
                    get
                    {
                        // Callers get the same array, and any change they make to it is seen by
                        // other listeners.
                        return m_Clippings;
                    }
                }   
                #endregion
			}

			#endregion

			#region Methods

			#endregion

			#region Properties
			
			/// <summary>
			/// Obtains the event value as object.
			/// </summary>
			object IEventArgument.ValueObject
			{
				get
				{
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Obtains the event values.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}
			#endregion
	
			#endregion

			#region Private Members

			#region Fields

			/// <summary>
			/// Holds event values.
			/// </summary>
			private Values m_Values;
			#endregion

			#endregion
		}
        #region Delegates
        /// <summary>
        /// UpdateLatestCameraSpaceClipping delegate
        /// </summary>
        public delegate void UpdateLatestCameraSpaceClippingDelegate(object Sender, Arguments args);
        #endregion

        #endregion

		#region Methods
        /// <inheritdoc />
		public void Invoke(object Sender,IEventArgument  eventArgs)
		{
			// A listener's ApplicationException is swallowed and stops the remaining handlers from
			// running.
			try
			{
				// invoke any registered method pointers
				if(m_MethodPointers != null)
				{
					// A non-Arguments object throws InvalidCastException, which is not caught
					// here.
					m_MethodPointers(Sender,((Arguments)eventArgs));
				}
			}
			catch (System.ApplicationException)
			{
			}
		}
        /// <inheritdoc />
		public void  AddListener(System.Delegate delegateObject)
		{
			// A delegate of the wrong type is ignored silently.
			try
			{
				// assign a method pointer to the given delegate object
				m_MethodPointers += ((UpdateLatestCameraSpaceClippingDelegate)delegateObject);
			}
			catch (System.InvalidCastException)
			{
			}
		}
        /// <inheritdoc />
		public void RemoveListener(System.Delegate delegateObject)
		{
			// A mistyped delegate on removal is ignored.
			try
			{
				// remove existing method pointer
				m_MethodPointers -= ((UpdateLatestCameraSpaceClippingDelegate)delegateObject);
			}
			catch (System.InvalidCastException) 
			{
			}
		}
		#endregion

		#region Private Members

		#region Fields

		/// <summary>
		/// Holds all registered method pointers.
		/// </summary>
		private UpdateLatestCameraSpaceClippingDelegate m_MethodPointers = null;
		#endregion
		#endregion
	}
}
