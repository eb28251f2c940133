/*
 * Converts flows into handles that hold only the flow's Id, and converts handles back by looking
 * that Id up in the flow manager given to the constructor. Only handles made by this mapper's own
 * nested handle type can be mapped back; any other handle fails the object precondition.
 */
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.Handles
{
	public class FlowHandleMapper : IHandleMapper<IFlow>
	{
		#region Fields

		private readonly IFlowManager m_FlowManager;

		#endregion Fields

		#region Constructors

		public FlowHandleMapper(IFlowManager flowManager)
		{
			Precondition.ArgumentNotNull(flowManager, "flowManager");

			m_FlowManager = flowManager;
		}

		#endregion Constructors

		#region Methods

		public IHandle<IFlow> Map(IFlow value)
		{
			Precondition.ArgumentNotNull(value, "value");

			return new FlowHandle(value.Id);
		}

		public IFlow Map(IHandle<IFlow> handle)
		{
			Precondition.ArgumentNotNull(handle, "handle");

			var flowHandle = handle as FlowHandle;
			Precondition.ObjectNotNull(flowHandle, "flowHandle");

			// The flow is looked up anew on each call, so the result depends on what the manager
			// holds at that moment.
			return m_FlowManager.Find(flowHandle.Id);
		}

		#endregion Methods

		#region Nested Types

		private class FlowHandle : IHandle<IFlow>
		{
			#region Fields

			public readonly System.Guid Id;

			#endregion Fields

			#region Constructors

			public FlowHandle(System.Guid id)
			{
				Id = id;
			}

			#endregion Constructors
		}

		#endregion Nested Types
	}
}
