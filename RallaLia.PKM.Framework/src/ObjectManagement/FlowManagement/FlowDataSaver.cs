using System.Diagnostics.CodeAnalysis;
using System.IO;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.DataTransport;

namespace RallaLia.PKM.Framework.ObjectManagement.FlowManagement
{
    /// <summary>
    /// Writes the flows of the active configuration to a stream.
    /// </summary>
    internal sealed class FlowDataSaver
    {
        private readonly IKnowledgeObjectContext m_Context;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowDataSaver"/> class.
        /// </summary>
        /// <param name="context">The knowledge object context.</param>
        public FlowDataSaver(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");
            m_Context = context;
        }

        /// <summary>
        /// Saves the flows of the active configuration to the specified stream.
        /// </summary>
        /// <param name="fileStream">The stream to write the flows to.</param>
        public void SaveData(Stream fileStream)
        {
            Precondition.ArgumentNotNull(fileStream, "fileStream");

            // Only the flows of the active configuration are written.
            var configuration = m_Context.ActiveConfiguration;
            Precondition.ObjectNotNull(configuration, "configuration");

            var flowManager = configuration.FlowManager;
            Precondition.ObjectNotNull(flowManager, "flowManager");

            var flows = flowManager.Flows;
            // The mapper uses the context's primitives factory. FlowDataLoader maps with the same
            // mapper type.
            var mapper = new FlowDataMapper(m_Context.N3DFactory.PrimitivesFactory);
            var mappedFlows = mapper.Map(flows);
            var writer = new FlowDataWriter();
            // Writes into the caller's stream without disposing it. The caller keeps ownership.
            writer.Write(mappedFlows, fileStream);
        }
    }
}
