/*
 * Wraps a single ICallout and exposes its ID, node ID, name, text, centre position and visibility.
 * Acknowledgement of the callout box is relayed as a CalloutAcknowledged event whose arguments
 * carry this wrapper. Setting visibility fires ChangeCalloutVisibility on the event hub found for
 * the stored key, and sets the callout directly only when no hub exists. The X and Y setters each
 * replace the centre position and keep the other coordinate.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Mobilizer.API.Hierarchy;

namespace RallaLia.PKM.Mobilizer.API.Callout
{
    [System.Runtime.InteropServices.Guid("33AFC95B-E443-44d7-960E-E726E1F60433")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CalloutProperties : ICalloutProperties
    {
        public event CalloutAcknowledgedDelegate CalloutAcknowledged;
       
        public delegate void CalloutAcknowledgedDelegate(object sender, CalloutAcknowledgedEventArguments calloutAcknowledgedEventArguments);

        private ICallout m_Callout;
        private object m_EventHubKey;

        internal CalloutProperties(ICallout callout, object eventHubKey)
        {
            m_Callout = callout;
            // Only acknowledgeable callouts subscribe to their box's Acknowledged event, so other
            // wrappers never raise CalloutAcknowledged.
            if (m_Callout.IsAcknowledgeable)
            {
                m_Callout.CalloutBox.Acknowledged += new System.EventHandler(OnCalloutBoxAcknowledged);
            }
            m_EventHubKey = eventHubKey;
        }

        private void OnCalloutBoxAcknowledged(object sender, System.EventArgs unused)
        {
            // With no subscribers the acknowledgement is dropped.
            if (CalloutAcknowledged != null)
            {
                CalloutAcknowledged(this, new CalloutAcknowledgedEventArguments(this));
            }
        }

        public string NodeID
        {
            get { return m_Callout.Node.ID; }
        }

        public string ID
        {
            get { return m_Callout.ID; }
        }

        public bool Visibility
        {
            get
            {
                return m_Callout.IsVisible;
            }
            set
            {
                EventHub hub = EventHubController.Instance[m_EventHubKey];

                if (hub != null)
                {
                    // A one-entry map from this callout to the requested visibility, which is the
                    // form the event arguments take.
                    Dictionary< ICallout, bool > callouts = new Dictionary< ICallout, bool >();
                    callouts.Add( m_Callout, value );

                    hub.Events[typeof(ChangeCalloutVisibility)].Invoke(this, new ChangeCalloutVisibility.Arguments(new ChangeCalloutVisibility.Arguments.Values( callouts )) );
                }
                else
                {
                    // Without a hub for the key, the change is applied to the callout itself.
                    m_Callout.IsVisible = value;
                }
            }
        }

		public string Text
		{
			get
			{
				return m_Callout.Text;
			}
			set
			{
				m_Callout.Text = value;
			}
		}

        public bool IsAcknowledgeable
        {
            get { return m_Callout.IsAcknowledgeable; }
        }

        public int X
        {
            get { return m_Callout.CenterPosition.X; }
            set
            {
                // The whole position is replaced with a new point, e.g. centre (10,20) with X set
                // to 5 becomes (5,20).
                Point newPos = new Point(value, m_Callout.CenterPosition.Y);
                m_Callout.CenterPosition = newPos;
            }
        }

        public int Y
        {
            get { return m_Callout.CenterPosition.Y; }
            set
            {
                Point newPos = new Point(m_Callout.CenterPosition.X, value);
                m_Callout.CenterPosition = newPos;
            }
        }

        public string Name
        {
            get { return m_Callout.Name; }
        }
    }
}
