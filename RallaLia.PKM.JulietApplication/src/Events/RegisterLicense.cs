/*
 * Sends license registration details, namely a serial number, a user name and a company, to
 * subscribed handlers. AddListener and RemoveListener join handlers of the nested Delegate type
 * into one multicast field, and Invoke casts the generic argument to Arguments and calls each
 * handler in turn. No value is validated, so handlers must be ready for null or empty strings and
 * for a null Values.
 */
using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Events
{
	public class RegisterLicense : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			if (m_MethodPointers != null)
			{
				// A mismatched argument type throws InvalidCastException before any handler runs;
				// unlike ActivateProduct, nothing is traced.
				m_MethodPointers(sender, (Arguments)(object)arguments);
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			// Only this class's Delegate type passes the cast; a duplicate registration makes the
			// handler run twice.
			m_MethodPointers += (Delegate)delegateObject;
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			if (m_MethodPointers != null)
			{
				// Removing an unknown handler leaves the list unchanged; removing the last one
				// leaves the field null.
				m_MethodPointers -= (Delegate)delegateObject;
			}
		}
		#endregion

        #region Arguments Class
        /// <summary>
        /// Arguments class for RegisterLicense event objects. 
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Values Class
            public class Values
            {
                private string m_SerialNumber;
                public string SerialNumber
                {
                    get
                    {
                        return m_SerialNumber;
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

                private string m_UserCompany;
                public string UserCompany
                {
                    get
                    {
                        return m_UserCompany;
                    }
                }

                /// <summary>
                /// Parameter order matches property order: serial number, user name, company.
                /// </summary>
                public Values(string serialNumber, string userName, string userCompany)
                {
                    m_SerialNumber = serialNumber;
                    m_UserName = userName;
                    m_UserCompany = userCompany;
                }
            }
            #endregion

            private Values m_Values;

            /// <summary>
            /// values is stored as given, including null.
            /// </summary>
            public Arguments(Values values)
            {
                m_Values = values;
            }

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
	}
}
