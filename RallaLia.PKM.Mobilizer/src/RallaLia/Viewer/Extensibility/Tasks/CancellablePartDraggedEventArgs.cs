/*
 * Event arguments for a parts-bin drag that a handler can cancel through CancelDrag. Parts
 * replaces the base dictionary with task parts built from its part-node keys, dropping the
 * matrices. Each read builds a new list, so changes to that list do not reach the event.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI;

namespace RallaLia.Viewer.Extensibility.Tasks
{
	public class CancellablePartDraggedEventArgs : PartDraggedEventArgs
	{
		private bool m_Cancel;

		public List<ITaskPart> Parts
		{
			get
			{
				List<ITaskPart> parts = new List<ITaskPart>();
				foreach (IHierarchyPartNode node in base.Parts.Keys)
					parts.Add(PKM.Mobilizer.Parts.Part.Create(node));
				return parts;
			}
		}

		public bool CancelDrag
		{
			get { return m_Cancel; }
			set { m_Cancel = value; }
		}

		public CancellablePartDraggedEventArgs(ITaskPartsBin bin,
			Dictionary<IHierarchyPartNode, IMatrix4x4> parts)
			: base(bin, parts)
		{ }
	}
}
