/*
 * Gives access to callouts through the parent Mobilizer's knowledge-object context: lookup by ID,
 * callout IDs per hierarchy node, and acknowledgement. GetCalloutCount and GetCalloutID each
 * rebuild the full ID list through GetCalloutIDs on every call. Dispose drops the parent
 * reference, so later calls fail their non-null precondition. When registered on an event hub, the
 * controller also handles ChangeCalloutText events by writing the new text onto the callout.
 * Unregistering looks up the hub with the key passed in.
 */
using System.Collections;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.Mobilizer.API.Callout
{
	/// <summary>
	///		A controller that exposes access for callout control.
	///	</summary>
	[System.Runtime.InteropServices.Guid("D4193519-4912-49be-80C9-EBFC42ED0AD9")]
	[System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.None )]
	public class CalloutController : ICalloutController, System.IDisposable
	{
		private Mobilizer m_ParentMobilizer;

		internal CalloutController(Mobilizer parentMobilizer)
		{
			Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");

			m_ParentMobilizer = parentMobilizer;
		}

		#region IDisposable Members
		public void Dispose()
		{
			m_ParentMobilizer = null;
		}

		#endregion

		#region ICalloutController Members


		public ICalloutProperties GetCalloutProperties(string calloutID)
		{
			Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");
			CalloutProperties calloutProperties = null;
			
			// An unknown ID yields a null callout, and the method then returns null rather than
			// throwing.
			ICallout callout = m_ParentMobilizer.KnowledgeObjectContext.CalloutManager.GetCallout(calloutID);
			if (null != callout)
			{
				calloutProperties = new CalloutProperties( callout, m_ParentMobilizer.EventHubKey );
			}

			return calloutProperties;
		}
		
		public ArrayList GetCalloutIDs(string nodeID)
		{
			Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");
			ArrayList ids = new ArrayList();
			// With no context or no active configuration loaded, an empty list is returned.
			if (m_ParentMobilizer.KnowledgeObjectContext != null && m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration != null)
			{
				IHierarchyNode node = null;
				// A null or empty node ID selects the hierarchy root.
				if (nodeID == null || nodeID == string.Empty)
				{
					node = m_ParentMobilizer.KnowledgeObjectContext.HierarchyRoot;
				}
				else
				{
					// The caller's node ID goes through NodeIDTranslation with the file loader
					// before the search.
					node = m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader));
				}

				if (node != null)
				{
					// IDs keep the order of the node's callout list, and a node that isn't found
					// yields an empty list.
					for (int i = 0; i < node.Details.Callouts.Count; i++)
					{
						ids.Add(node.Details.Callouts[i].ID);
					}
				}
			}

			return ids;
		}

		public string GetCalloutID(string nodeID, int index)
		{
			// An index outside the range gives an empty string, e.g. index 3 for a node with three
			// callouts.
			if (index >= 0 && index < GetCalloutCount(nodeID))
			{
				return (string)GetCalloutIDs(nodeID)[index];
			}
			else
			{
				return string.Empty;
			}
		}

		public int GetCalloutCount(string nodeID)
		{
			ArrayList calloutIDs = GetCalloutIDs(nodeID);
			return calloutIDs.Count;
		}

		public void AcknowledgeCallout(string calloutId)
		{
			Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer" );

			ICalloutManager calloutManager = m_ParentMobilizer.KnowledgeObjectContext.CalloutManager;
			ICallout callout = calloutManager.GetCallout(calloutId);
			// Unknown IDs and callouts that can't be acknowledged are ignored without error.
			if (null != callout && callout.IsAcknowledgeable) 
			{
				calloutManager.AcknowledgeCallout( callout );
			}
		}

		#endregion

		internal void RegisterForEventNotification( object eventHubKey )
		{
			// notification for changes to callout text

			EventHub hub;	

			hub = EventHubController.Instance[ eventHubKey ];
			Invariant.ObjectNotNull( hub, "hub" );
			hub.RegisterAsListenerForEvent( typeof( ChangeCalloutText ), new ChangeCalloutText.Delegate( OnChangeCalloutText ) );
		}
		
		internal void UnregisterForEventNotification( object eventHubKey )
		{
			// notification for changes to callout text

			EventHub hub;	

			hub = EventHubController.Instance[ eventHubKey ];
			Invariant.ObjectNotNull( hub, "hub" );

			hub.UnRegisterAsListenerForEvent( typeof( ChangeCalloutText ), new ChangeCalloutText.Delegate( OnChangeCalloutText ) );
		}

		private void OnChangeCalloutText( object sender, ChangeCalloutText.Arguments arguments )
		{
			Precondition.ArgumentNotNull( arguments,"arguments" );

			// Copies the event's text onto the callout named in the event.
			arguments.ValueObject.Callout.Text = arguments.ValueObject.Text;			
		}
	}
}
