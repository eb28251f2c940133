/*
 * Hosts a task's parts bins and keeps, for each bin, a record of every part's last seen world
 * transform. It also re-raises drag notifications to subscribers through cancellable event args.
 * When a bin is added, an empty transform map is registered for it and mouse-up on its canvas
 * refreshes that map. A drag into a bin refreshes the map first, then removes the parts again if a
 * subscriber cancels. A drag out of a bin re-adds the parts with their transforms if cancelled,
 * and otherwise drops them from the map. SetState rebuilds bins by name, and the IPartsBin members
 * forward to the inherited implementations.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI;
using RallaLia.Viewer.Extensibility.Tasks;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
    internal class MobilizerPartsBin : TaskPartsBinsContainer, IPartsBin
    {
        /// <summary>
        /// Maps each hierarchy node in one bin to the world transform last recorded for it.
        /// </summary>
        private class PartTransformMap : Dictionary<IHierarchyNode, IMatrix4x4>
        { }

        /// <summary>
        /// These are backing delegates for the explicit events, so the Invoke methods can raise
        /// them directly.
        /// </summary>
        private PartDraggedHandler m_PartDraggedToBin;
        private PartDraggedHandler m_PartDraggingToBin;
        private PartDraggedHandler m_PartDraggingFromBin;
        private PartDraggedHandler m_PartDraggedFromBin;

        public event PartDraggedHandler PartDraggedToBin
        {
            add    { m_PartDraggedToBin += value; }
            remove { m_PartDraggedToBin -= value; }
        }

        public event PartDraggedHandler PartDraggingToBin
        {
            add    { m_PartDraggingToBin += value; }
            remove { m_PartDraggingToBin -= value; }
        }

        public event PartDraggedHandler PartDraggingFromBin
        {
            add    { m_PartDraggingFromBin += value; }
            remove { m_PartDraggingFromBin -= value; }
        }

        public event PartDraggedHandler PartDraggedFromBin
        {
            add    { m_PartDraggedFromBin += value; }
            remove { m_PartDraggedFromBin -= value; }
        }

        /// <summary>
        /// Each entry is created in OnPartBinAdded. UpdatePartTransformMap and RemovePartInternal
        /// index this table directly, so a bin that never went through OnPartBinAdded makes them
        /// throw KeyNotFoundException.
        /// </summary>
        private Dictionary<ITaskPartsBin, PartTransformMap> m_PartLayoutTable =
            new Dictionary<ITaskPartsBin, PartTransformMap>();

        public MobilizerPartsBin()
        {
            InitializeComponent();
            IgnoreHiddenLabels = true;
        }

        public void RemovePart(ITaskPart taskPart)
        {
            Precondition.ArgumentNotNull(taskPart, "taskPart");
            
            // Only part nodes are removed. The bin is resolved through the selected task's initial
            // bin state, so a part listed in no initial state reaches RemovePartInternal with a
            // null bin, which its precondition checks.
            IHierarchyNode part = Context.ActiveConfiguration.HierarchyDataManager.FindNode(taskPart.ID);
            if (part is IHierarchyPartNode)
            {
                ITaskPartsBin bin = FindPartsBinFromPart(part);
                RemovePartInternal(bin, part as IHierarchyPartNode);
            }
        }

        public void Clear()
        {
            // The bins are cleared before the maps, and the table is emptied afterwards, so no
            // stale map outlives its bin.
            ClearBins();

            if (m_PartLayoutTable != null)
            {
                foreach (PartTransformMap map in m_PartLayoutTable.Values)
                {
                    map.Clear();
                }
                m_PartLayoutTable.Clear();
            }
        }

        public Dictionary<string, ITaskPartsBin> PartBins
        {
            get 
            {
                // A new dictionary is built on each call. When two bins share a name, the first
                // one in Bins order is kept.
                Dictionary<string, ITaskPartsBin> parts = new Dictionary<string, ITaskPartsBin>();

                foreach (ITaskPartsBin bin in Bins)
                {
                    if (!parts.ContainsKey(bin.BinName))
                    {
                        parts.Add(bin.BinName, bin);
                    }
                }

                return parts;
            }
        }

        public void SetState(Dictionary<string, ITaskPartsBinData> state)
        {
            Precondition.ArgumentNotNull(state, "state");

            // For each name a bin is reused or created. For example, with state {"Left": d1} and
            // no bin named Left, FindBin returns null and AddNewBin creates the bin. The second
            // FindBin then finds it, and its CurrentState is set to d1.
            Clear();

            foreach (KeyValuePair<string, ITaskPartsBinData> binState in state)
            {
                ITaskPartsBin bin = FindBin(binState.Key);
                if (bin == null)
                {
                    AddNewBin(binState.Key, false);
                }

                // The lookup is repeated because AddNewBin does not return the new bin.
                bin = FindBin(binState.Key);
                Invariant.ObjectNotNull(bin, "bin");
                bin.CurrentState = binState.Value;
            }
        }

        /// <summary>
        /// This is a linear search by exact name that returns the first match, or null when no bin
        /// matches.
        /// </summary>
        private ITaskPartsBin FindBin(string name)
        {
            foreach (ITaskPartsBin bin in Bins)
            {
                if (bin.BinName == name)
                {
                    return bin;
                }
            }

            return null;
        }

        protected override void OnPartBinAdded(TaskPartsBinsContainer.TabPageAddRemoveEventArgs args)
        {
            args.PartBinCanvas.AllowMultiplePartSelection = false;

            //need to explicitly capture canvas hierarchy changes via mouse up (the ValueChanged TransformationTool event is realy the BinCanvas.LastChanged property)
            //cannot simply respond to the Changed BinCanvas event as this is also raised when workspace objects'
            //visibility is changed - which results in the selected baseline part being added to the bin.

            ITaskPartsBin bin = FindPartsBinFromCanvas(args.PartBinCanvas);
            Invariant.ObjectNotNull(bin, "canvas' bin");
            // Dictionary.Add throws if the same bin is added twice. The map is registered before
            // base.OnPartBinAdded runs.
            m_PartLayoutTable.Add(bin, new PartTransformMap());

            RenderCanvas rc = args.PartBinCanvas as RenderCanvas;
            Invariant.ObjectNotNull(rc, "bin canvas not render canvas");

            rc.MouseUp += OnPartBinCanvasMouseUp;

            base.OnPartBinAdded(args);
        }

        protected override void OnPartDraggedFromBin(PartDraggedEventArgs args)
        {
            Dictionary<IHierarchyPartNode, IMatrix4x4> parts = args.Parts;
            CancellablePartDraggedEventArgs events =
                new CancellablePartDraggedEventArgs(args.Bin, parts);

            // Subscribers see the dragged parts with their transforms and may set CancelDrag.
            InvokeOnPartDraggedFromBin(events);

            // When the bin has no registered map, nothing else happens after the notification.
            if (m_PartLayoutTable.ContainsKey(args.Bin))
            {
                PartTransformMap map = m_PartLayoutTable[args.Bin];

                if (events.CancelDrag)
                {
                    foreach (IHierarchyPartNode part in parts.Keys)
                    {
                        // On cancel, each part goes back into the bin with the transform carried
                        // in the drag args, and its map entry is kept.
                        args.Bin.AddPart(part, parts[part], true);
                    }
                    return;
                }
                else
                {
                    foreach (IHierarchyPartNode part in parts.Keys)
                    {
                        map.Remove(part);
                    }
                }
            }
        }

        protected override void OnPartDraggedToBin(PartDraggedEventArgs args)
        {
            Dictionary<IHierarchyPartNode, IMatrix4x4> parts = args.Parts;
            // Transforms are recorded before subscribers run, so the map already includes the
            // incoming parts.
            UpdatePartTransformMap(args.Bin);

            CancellablePartDraggedEventArgs events =
                new CancellablePartDraggedEventArgs(args.Bin, parts);

            InvokeOnPartDraggedToBin(events);

            // On cancel, each dragged part is taken out of the bin and out of its map.
            if (events.CancelDrag)
            {
                foreach (IHierarchyPartNode node in parts.Keys)
                {
                    RemovePartInternal(args.Bin, node);
                }
            }
        }

        /// <summary>
        /// This is a notification only; the CancelDrag flag is never read afterwards.
        /// </summary>
        protected override void OnPartDraggingFromBin(PartDraggedEventArgs args)
        {
            Invariant.ObjectNotNull(args, "args");

            Dictionary<IHierarchyPartNode, IMatrix4x4> parts = args.Parts;
            CancellablePartDraggedEventArgs events =
                new CancellablePartDraggedEventArgs(args.Bin, parts);

            InvokeOnPartDraggingFromBin(events);
        }

        /// <summary>
        /// As with dragging out of a bin, cancellation here has no effect.
        /// </summary>
        protected override void OnPartDraggingToBin(PartDraggedEventArgs args)
        {
            Invariant.ObjectNotNull(args, "args");

            Dictionary<IHierarchyPartNode, IMatrix4x4> parts = args.Parts;
            CancellablePartDraggedEventArgs events =
                new CancellablePartDraggedEventArgs(args.Bin, parts);

            InvokeOnPartDraggingToBin(events);
        }

        private void InvokeOnPartDraggedFromBin(CancellablePartDraggedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (m_PartDraggedFromBin != null)
            {
                m_PartDraggedFromBin(args);
            }
        }

        private void InvokeOnPartDraggingFromBin(CancellablePartDraggedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (m_PartDraggingFromBin != null)
            {
                m_PartDraggingFromBin(args);
            }
        }

        private void InvokeOnPartDraggedToBin(CancellablePartDraggedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (m_PartDraggedToBin != null)
            {
                m_PartDraggedToBin(args);
            }
        }

        private void InvokeOnPartDraggingToBin(CancellablePartDraggedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (m_PartDraggingToBin != null)
            {
                m_PartDraggingToBin(args);
            }
        }

        /// <summary>
        /// A mouse-up on a canvas that belongs to no bin is ignored.
        /// </summary>
        private void OnPartBinCanvasMouseUp(object sender, MouseEventArgs unused)
        {
            Invariant.Check(sender is IRenderCanvas, "invalid sender");

            ITaskPartsBin bin = FindPartsBinFromCanvas(sender as IRenderCanvas);
            if (bin != null)
            {
                UpdatePartTransformMap(bin);
            }
        }

        private void UpdatePartTransformMap(ITaskPartsBin bin)
        {
            Precondition.ArgumentNotNull(bin, "bin");
            Invariant.ObjectNotNull(m_PartLayoutTable, "m_PartLayoutTable");
            Invariant.ObjectNotNull(SelectedTask, "selected task");

            // The map must already exist for this bin, or the indexer throws.
            PartTransformMap map = m_PartLayoutTable[bin];
            // The bin is looked up again by name. With duplicate names, parts are read from the
            // first bin with that name.
            ITaskPartsBin targetBin = FindBin(bin.BinName);

            Invariant.ObjectNotNull(targetBin, "targetBin");

            // Entries are only added or overwritten, never removed, so a part that left the bin
            // keeps its last transform unless it is removed elsewhere.
            foreach (IHierarchyPartNode part in targetBin.Parts)
            {
                // The map entry is updated when it is missing or when the stored transform differs
                // under the != comparison.
                if (!map.ContainsKey(part) || map[part] != part.Part.WorldTransform)
                {
                    map[part] = part.Part.WorldTransform;
                }
            }
        }

        private ITaskPartsBin FindPartsBinFromCanvas(IRenderCanvas canvas)
        {
            Precondition.ArgumentNotNull(canvas, "canvas");

            // Bins are compared by reference, and the first bin whose canvas matches is returned,
            // or null if none matches.
            List<ITaskPartsBin> bins = new List<ITaskPartsBin>(Bins);

            foreach (ITaskPartsBin bin in bins)
            {
                if (bin.PartsBinCanvas == canvas)
                {
                    return bin;
                }
            }

            return null;
        }

        private ITaskPartsBin FindPartsBinFromPart(IHierarchyNode part)
        {
            Precondition.ArgumentNotNull(part, "part");
            Precondition.Check(
                part is IHierarchyPartNode ||
                (part as IHierarchyBranchNode).IsLocked,
                "invalid part");

            // The search looks for the first initial bin state whose part IDs include this node,
            // then for a live bin carrying that state's name. It returns null when either lookup
            // fails.
            foreach (ITaskPartsBinData state in SelectedTask.InitialPartsBinState)
            {
                if (state.Parts.Keys.Contains(part.ID))
                {
                    foreach (ITaskPartsBin bin in Bins)
                    {
                        if (bin.BinName == state.Name)
                        {
                            return bin;
                        }
                    }
                }
            }

            return null;
        }

        private void RemovePartInternal(ITaskPartsBin bin, IHierarchyPartNode part)
        {
            Precondition.ArgumentNotNull(bin, "bin");
            Precondition.ArgumentNotNull(part, "part");
            Invariant.ObjectNotNull(m_PartLayoutTable, "m_PartLayoutTable");

            // Parts are removed from both the bin and its transform map so the two stay in step;
            // the map for this bin must exist.
            bin.RemovePart(part, true);
            m_PartLayoutTable[bin].Remove(part);
        }

        #region Boilerplate code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion

        #region IPartsBin Members

        /// <summary>
        /// The IPartsBin members forward to the inherited implementations of the same names.
        /// </summary>
        void IPartsBin.RemoveAllParts()
        {
            RemoveAllParts();
        }

        string IPartsBin.SelectedBin
        {
            get { return SelectedBin; }
        }

        void IPartsBin.LockCanvasDisplays()
        {
            LockCanvasDisplays();
        }

        void IPartsBin.UnlockCanvasDisplays()
        {
            UnlockCanvasDisplays();
        }

        void IPartsBin.SetAllPartsVisibility(bool isVisible)
        {
            SetAllPartsVisibility(isVisible);
        }
        #endregion
    }
}
