/*
 * Carries a product-activation request from a sender to any number of subscribed handlers.
 * AddListener and RemoveListener combine handlers of the nested Delegate type into one multicast
 * field, and Invoke calls them in registration order with the sender and the argument object. The
 * argument wraps a Values record that holds the license ID, activation code, serial number, user
 * name and company name, all read-only after construction. Each public method writes a failed cast
 * to Trace and then rethrows it, so a wrong delegate or argument type still reaches the caller.
 */
using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Events
{
	public class ActivateProduct : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		/// <summary>
		/// Null until the first listener is added, and null again once the last one is removed;
		/// Invoke and RemoveListener test for that.
		/// </summary>
		private Delegate m_MethodPointers;

        #region Arguments Class
        public class Arguments : IEventArgument
        {
            #region Values Class
            public class Values
            {
                private string m_LicenseID;
                public string LicenseID
                {
                    get
                    {
                        return m_LicenseID;
                    }
                }

                private string m_UserName;
                public string UserName
                {
                    get
                    {
                        return m_UserName;
                    }
                }

                private string m_CompanyName;
                public string CompanyName
                {
                    get
                    {
                        return m_CompanyName;
                    }
                }

                private string m_ActivationCode;
                public string ActivationCode
                {
                    get
                    {
                        return m_ActivationCode;
                    }
                }

                private string m_SerialNumber;
                public string SerialNumber
                {
                    get
                    {
                        return m_SerialNumber;
                    }
                }

                /// <summary>
                /// The parameter order is not the property order: activation code and serial number
                /// come second and third, user name and company last. No argument is checked, so
                /// null values pass through.
                /// </summary>
                public Values(string licenseID, string activationCode, string serialNumber, string userName, string userCompany)
                {
                    m_LicenseID = licenseID;
                    m_UserName = userName;
                    m_CompanyName = userCompany;
                    m_ActivationCode = activationCode;
                    m_SerialNumber = serialNumber;
                }
            }
            #endregion

            private Values m_Values;

            public Arguments(Values values)
            {
                m_Values = values;
            }

            /// <summary>
            /// Explicit interface member, so generic event code gets the same Values object as the
            /// typed ValueObject property, typed as object.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get
                {
                    return ValueObject;
                }
            }

            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
        }
        #endregion

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// The cast through object lets any IEventArgument be cast to this event's
					// Arguments; an argument of another event's type throws InvalidCastException
					// here. Because the catch surrounds the call, an InvalidCastException raised
					// inside a listener is also traced and rethrown, and later listeners are not
					// called.
					m_MethodPointers(sender, (Arguments)(object)arguments);
				}
			}
			catch (System.InvalidCastException error)
			{
				System.Diagnostics.Trace.WriteLine("Casting Exception: " + error.Message);
				throw;
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// The cast accepts only this class's nested Delegate type; another delegate type
				// with the same signature still throws. Adding the same handler twice makes it run
				// twice per Invoke.
				m_MethodPointers += (Delegate)delegateObject;
			}
			catch (System.InvalidCastException error)
			{
				System.Diagnostics.Trace.WriteLine("Casting Exception: " + error.Message);
				throw;
			}
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Removes the last-added matching entry; removing a handler that was never
					// added leaves the list unchanged.
					m_MethodPointers -= (Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException error)
			{
				System.Diagnostics.Trace.WriteLine("Casting Exception: " + error.Message);
				throw;
			}
		}
		#endregion
	}
}
