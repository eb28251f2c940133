using System;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using System.Collections.Generic;

namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI {
    /// <summary>
    /// Event arguments for the "part was dragged" message
    /// </summary>
    public class PartDraggedEventArgs : EventArgs {
        /// <summary>
        /// Reference to the task part parts bin the part has been dragged from
        /// </summary>
        private ITaskPartsBin m_Bin;
        /// <summary>
        /// Our task part
        /// </summary>
        private Dictionary<IHierarchyPartNode, IMatrix4x4> m_Part;

        /// <summary>
        /// Reference to the task part parts bin the part has been dragged from
        /// </summary>
        public ITaskPartsBin Bin {
            // The bin is fixed at construction; no setter exists, so handlers see the same bin for
            // the whole event.
            get { return m_Bin; }
        }

        /// <summary>
        /// The task part
        /// </summary>
        public Dictionary<IHierarchyPartNode, IMatrix4x4> Parts {
            // Returns the dictionary passed to the constructor, not a copy, so a handler that
            // edits it changes what the sender and later handlers see.
            get { return m_Part; }
        }

        /// <summary>
        /// Creates an event arguments instance
        /// </summary>
        /// <param name="bin">the task part parts bin</param>
        /// <param name="part">the task part itself</param>
        /// <exception cref="ArgumentNullException">if <i><b>bin</b></i> or <i><b>part</b></i> is <b>null</b></exception>
        public PartDraggedEventArgs(ITaskPartsBin bin, Dictionary<IHierarchyPartNode, IMatrix4x4> part) {
            Precondition.ArgumentNotNull(bin, "bin");
            // The name reported in the exception is "task part" rather than the parameter name
            // "part".
            Precondition.ArgumentNotNull(part, "task part");
            this.m_Bin = bin;
            this.m_Part = part;
        }
    }
}
