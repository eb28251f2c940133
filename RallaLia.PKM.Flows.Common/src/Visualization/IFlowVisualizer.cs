/*
 * Disposable flow visualizer combining handle lookup, non-interactive objects and a write-only
 * enable switch.
 */
namespace RallaLia.PKM.Flows.Common.Visualization
{
    public interface IFlowVisualizer : IFlowVertexHandleVisualizer, IHaveNonInteractiveWorkspaceObjects, System.IDisposable
    {
        bool Enabled { set; }
    }
}
