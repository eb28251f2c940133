/*
 * Carries the CalloutProperties object whose callout box was acknowledged to CalloutAcknowledged
 * handlers.
 */
namespace RallaLia.PKM.Mobilizer.API.Callout
{
	public class CalloutAcknowledgedEventArguments
	{
		private ICalloutProperties m_Callout;

        internal CalloutAcknowledgedEventArguments(ICalloutProperties callout)
		{
			m_Callout=callout;
		}

		public ICalloutProperties Callout{get{return m_Callout;}}

	}
}
