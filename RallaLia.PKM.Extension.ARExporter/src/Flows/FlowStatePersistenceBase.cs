/*
 * Names the flow-state list file, AR/FlowStates.xml, which FlowStateLoader and FlowStateSaver
 * share.
 */
namespace RallaLia.PKM.Extension.ARExporter.Flows
{
    public class FlowStatePersistenceBase
    {
        protected const string ARDirectory = "AR/";
        protected const string FlowStatesListFileName = "FlowStates.xml";
        protected const string FlowStatesListPath = ARDirectory + FlowStatesListFileName;
    }
}
