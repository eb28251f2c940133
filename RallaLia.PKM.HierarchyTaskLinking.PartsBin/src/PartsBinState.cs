using System;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using System.Collections.Generic;

namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI {
    /// <summary>
    /// A class that represents all parts bins state at certain moment
    /// </summary>
    public class PartsBinState {
        /// <summary>
        /// Parts bins state
        /// </summary>
        private Dictionary<string, ITaskPartsBinData> m_BinState;

        /// <summary>
        /// Obtains the state of all parts bins
        /// </summary>
        public IDictionary<string, ITaskPartsBinData> BinState {
            get { return m_BinState; }
        }

        /// <summary>
        /// Creates an intance
        /// </summary>
        /// <param name="binsToCopy">the parts bins to copy</param>
        /// <exception cref="ArgumentNullException">if <i><b>binsToCopy</b></i> is <b>null</b></exception>
        public PartsBinState(ICollection<ITaskPartsBin> binsToCopy) {
            Precondition.ArgumentNotNull(binsToCopy, "bins");
            // Sized to the bin count up front. Dictionary.Add throws ArgumentException if two bins
            // share a BinName, so names must be unique; an empty collection gives an empty state.
            this.m_BinState = new Dictionary<string, ITaskPartsBinData>(binsToCopy.Count);
            foreach (ITaskPartsBin bin in binsToCopy) {
                // Each bin's current state is cloned, so later changes to the bins do not alter
                // this snapshot.
                this.m_BinState.Add(bin.BinName, bin.CurrentState.Clone(false));
            }
        }
    }
}
