using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Represents a PartsBin for a task step. The sole purpose of this class is to
    /// encapsulate the widget and the list of parts and their driving constraint
    /// so that the same logic can be used across all action plugins rather than
    /// each plugin having its own set of lists and widget
    /// </summary>
    public interface ITaskPartsBin
    {
        /// <summary>
        /// Get or set the whole bin state, which allows it to be saved and restored.
        /// </summary>
        ITaskPartsBinData CurrentState { get; set; }
        string BinName { get; set; }
        IRenderCanvas PartsBinCanvas { get; }

        List<IHierarchyPartNode> Parts { get; }
        bool ScreenTipsVisible
        {
            get;
            set;
        }

        /// <summary>
        /// When isUpdateRequired is false, the display refresh is deferred to the caller.
        /// </summary>
        void AddPart(IHierarchyPartNode part, IMatrix4x4 initialTransform, bool isUpdateRequired);
        void RemovePart(IHierarchyPartNode part, bool isUpdateRequired);
        void Clear();

        /// <summary>
        /// Suspend and Resume are meant to surround bulk changes to the bin.
        /// </summary>
        void SuspendDrawingEventsHandling();
        void ResumeDrawingEventsHandling();
    }
}
