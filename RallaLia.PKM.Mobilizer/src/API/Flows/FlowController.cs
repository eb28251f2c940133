using System;
using System.Collections;
using System.Runtime.InteropServices;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
using RallaLia.PKM.Framework.Utility;


namespace RallaLia.PKM.Mobilizer.API.Flows
{
    /// <summary>
    /// ActiveX Interface to the Mobilizer Object Model.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D3510569-2D7F-4E5B-BACF-27CB67C3D077")]
    public class FlowController : IFlowController
    {
        #region constructor / destructor / finalizer

        /// <summary>
		/// Initializes a new instance of the <see cref="FlowController" /> class.
		/// </summary>
		/// <param name="flowManager">The flow manager.</param>
		public FlowController(IFlowManager flowManager)
		{
			// Every member reads the manager's flows, so a null manager is refused up front.
			Precondition.ArgumentNotNull(flowManager, "flowManager");

			m_FlowManager = flowManager;
		}
		#endregion

		#region delegates, events
		#endregion

		#region enums
		#endregion

		#region properties

		/// <summary>
		/// Gets the flow identifiers.
		/// </summary>
		/// <value>The flow identifiers.</value>
		public ArrayList FlowIDs
		{
			get
			{
				// A new list is built on each read, in the manager's flow order. Changing it has
				// no effect on the manager.
				ArrayList rval = new ArrayList();
				foreach (IFlow flow in m_FlowManager.Flows)
				{
					// IDs are handed out as strings, and GetFlowProperties compares against the
					// same ToString form. The two must keep using the same conversion.
					rval.Add(flow.Id.ToString());
				}

				return rval;
			}
		}

		/// <summary>
		/// Gets the flows.
		/// </summary>
		/// <value>The flows.</value>
		public ArrayList Flows
		{
			get
			{
				ArrayList rval = new ArrayList();
				foreach (IFlow flow in m_FlowManager.Flows)
				{
					// Each read creates new wrappers around the live flows. Setting Visibility on
					// one reaches the flow itself.
					rval.Add(new FlowProperties(flow));
				}

				return rval;
			}
		}
		#endregion

		#region methods

		/// <summary>
		/// Gets the flow properties.
		/// </summary>
		/// <param name="flowId">The flow ID.</param>
		/// <returns>The properties of the flow, or null if no flow has that ID.</returns>
		public IFlowProperties GetFlowProperties(string flowId)
		{
			// Null or empty returns null without scanning the flows.
			if (String.IsNullOrEmpty(flowId))
			{
				return null;
			}

			foreach (IFlow flow in m_FlowManager.Flows)
			{
				// Linear scan. If two flows give the same string, the first in manager order wins.
				if (flow.Id.ToString() == flowId)
				{
					return new FlowProperties(flow);
				}
			}

			return null;
		}
		#endregion

		#region private methods

		#endregion

		#region internal methods

		#endregion

		#region private data members

        /// <summary>
        /// The flow manager
        /// </summary>
        private readonly IFlowManager m_FlowManager;

		#endregion
	}

    /// <summary>
    /// ActiveX Flow Properties wrapper.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9B4B077A-79D4-4303-8CFF-8996FF50CB92")]
    public class FlowProperties : IFlowProperties
    {
        #region constructor / destructor / finalizer

        /// <summary>
		/// Initializes a new instance of the <see cref="FlowProperties" /> class.
		/// </summary>
		/// <param name="flow">The flow.</param>
		public FlowProperties(IFlow flow)
		{
			Precondition.ArgumentNotNull(flow, "flow");

			m_Flow = flow;
		}
		#endregion

		#region delegates, events
		#endregion

		#region enums
		#endregion

		#region properties

		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>The ID.</value>
		public string ID
		{
			get
			{
				return m_Flow.Id.ToString();
			}
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				return m_Flow.Name;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="FlowProperties" /> is visibility.
		/// </summary>
		/// <value><c>true</c> if visibility; otherwise, <c>false</c>.</value>
		public bool Visibility
		{
			get
			{
				return m_Flow.Visible;
			}
			set
			{
				// Writes straight through to the wrapped flow. Nothing is cached in this wrapper.
				m_Flow.Visible = value;
			}
		}
		#endregion

		#region methods

		#endregion

		#region private methods

		#endregion

		#region internal methods

		#endregion

		#region private data members

        /// <summary>
        /// The flow properties
        /// </summary>
        private readonly IFlow m_Flow;

		#endregion
	}
}
