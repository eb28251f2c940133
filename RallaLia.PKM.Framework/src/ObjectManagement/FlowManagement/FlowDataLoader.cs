using System.Diagnostics.CodeAnalysis;
using System.IO;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.DataTransport;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Framework.ObjectManagement.FlowManagement
{
    /// <summary>
    /// Reads flows from a stream and adds them to a flow manager.
    /// </summary>
    internal sealed class FlowDataLoader
    {
        /// <summary>
        /// Loads the flows from the specified stream into the flow manager.
        /// </summary>
        /// <param name="stream">The stream to read the flows from.</param>
        /// <param name="flowManager">The flow manager that receives the flows.</param>
        /// <param name="primitivesFactory">The factory used to create the 3D primitives.</param>
        public void Load(Stream stream, IFlowManager flowManager, I3DPrimitivesFactory primitivesFactory)
        {
            Precondition.ArgumentNotNull(stream, "stream");

            // A flow manager that does not implement IAddableFlowManager fails this precondition,
            // and so does a null one.
            var addableFlowManager = flowManager as IAddableFlowManager;
            Precondition.ObjectNotNull(addableFlowManager, "addableFlowManager");

            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
            
            var parser = new FlowDataParser();
            // Parsing and mapping both finish before the manager is touched, so an exception here
            // adds nothing.
            var flowDataList = parser.Parse(stream);
            
            // Uses the same mapper type as FlowDataSaver, so loaded flows are built with the given
            // primitives factory.
            var mapper = new FlowDataMapper(primitivesFactory);
            var flows = mapper.Map(flowDataList);
            
            // All mapped flows are passed to the manager in a single call.
            addableFlowManager.Add(flows);
        }
    }
}
