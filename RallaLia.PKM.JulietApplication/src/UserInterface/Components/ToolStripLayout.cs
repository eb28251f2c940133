using System;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	/// <summary>
    /// Represents an extension component for <see cref="ToolStrip"/> controls.
    /// This class allows easy maintenance of <see cref="ToolStrip"/> instances by adding layout functionality
	/// such as merging to other <see cref="ToolStrip"/> objects and specifying row and cell indexes for
    /// <see cref="ToolStripContainer"/> controls.
	/// </summary>
	[ProvideProperty("MergeKey", typeof(ToolStrip))]
	[ProvideProperty("RowIndex", typeof(ToolStrip))]
	[ProvideProperty("CellIndex", typeof(ToolStrip))]
	[ProvideProperty("MergeParent", typeof(ToolStrip))]
	public class ToolStripLayout : Component, IExtenderProvider
	{
		#region Constructors

		/// <summary>
        /// Initializes a new instance of the <see cref="ToolStripLayout"/> class.
		/// </summary>
		public ToolStripLayout()
		{
			InitializeComponent();
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="ToolStripLayout"/> class.
		/// </summary>
		/// <param name="container">The container.</param>
		public ToolStripLayout(IContainer container)
		{
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);

			InitializeComponent();
		}

		#endregion Constructors



		#region IExtenderProvider Members

		/// <summary>
		/// Determines whether this instance can extend the specified object.
		/// </summary>
		/// <param name="extendee">The object to extend.</param>
		/// <returns>Returns true if the extender can accept the extendee object, otherwise false.</returns>
		public bool CanExtend(object extendee)
		{
			// Every ToolStrip, including menus and status strips, can receive the layout
			// properties.
			return extendee is ToolStrip;
		}

		#endregion IExtenderProvider Members

        /// <summary>
        /// Sets the row index.
        /// </summary>
        /// <param name="toolStrip">The tool strip.</param>
        /// <param name="index">The index.</param>
		public void SetRowIndex(ToolStrip toolStrip, int index)
		{
			// Storing DefaultIndex removes the entry rather than keeping it, so the map only holds
			// strips with an explicit row. For example, setting 2 adds an entry, and setting -1
			// afterwards deletes it.
			if (m_RowIndices.ContainsKey(toolStrip))
			{
				if (index != DefaultIndex)
				{
					m_RowIndices[toolStrip] = index;
				}
				else
				{
					m_RowIndices.Remove(toolStrip);
				}
			}
			else if (index != DefaultIndex)
			{
				m_RowIndices.Add(toolStrip, index);
			}
		}

		/// <summary>
		/// Gets the index of the row.
		/// </summary>
		/// <param name="toolStrip">The tool strip.</param>
		/// <returns>The index of the row, default is -1</returns>
		[Description("The index of row in which the ToolStrip is positioned.")]
		[Category("ToolStrip Layout Metadata")]
        [DefaultValue(DefaultIndex)]
		public int GetRowIndex(ToolStrip toolStrip)
		{
			if (m_RowIndices.ContainsKey(toolStrip))
				return m_RowIndices[toolStrip];
			else
				return DefaultIndex;
		}

        /// <summary>
        /// Sets the cell index.
        /// </summary>
        /// <param name="toolStrip">The tool strip.</param>
        /// <param name="index">The index.</param>
		public void SetCellIndex(ToolStrip toolStrip, int index)
		{
			// Same rule as rows: -1 means unset and is never stored, so GetCellIndex falls back to
			// -1 for unknown strips.
			if (m_CellIndices.ContainsKey(toolStrip))
			{
				if (index != DefaultIndex)
				{
					m_CellIndices[toolStrip] = index;
				}
				else
				{
					m_CellIndices.Remove(toolStrip);
				}
			}
			else if (index != DefaultIndex)
			{
				m_CellIndices.Add(toolStrip, index);
			}
		}

		/// <summary>
		/// Gets the index of the cell.
		/// </summary>
		/// <param name="toolStrip">The tool strip.</param>
		/// <returns>The index of the cell, default is -1</returns>
		[Category("ToolStrip Layout Metadata")]
		[Description("The index of cell in which the ToolStrip is positioned.")]
        [DefaultValue(DefaultIndex)]
		public int GetCellIndex(ToolStrip toolStrip)
		{
			if (m_CellIndices.ContainsKey(toolStrip))
				return m_CellIndices[toolStrip];
			else
				return DefaultIndex;
		}

        /// <summary>
        /// Gets the merge parent.
        /// </summary>
        /// <param name="toolStrip">The tool strip.</param>
        /// <returns>The merge parent <see cref="ToolStrip"/>, or null if no relationship is setup.</returns>
        [Description("The ToolStrip to merge to, if any.")]
		[DefaultValue((string)null)]
        [Category("ToolStrip Layout Metadata")]
		public ToolStrip GetMergeParent(ToolStrip toolStrip)
		{
			if (m_MergeParents.ContainsKey(toolStrip))
				return m_MergeParents[toolStrip];
			else
				return null;
		}

        /// <summary>
        /// Sets the merge parent.
        /// </summary>
        /// <param name="toolStrip">The tool strip.</param>
        /// <param name="parent">The parent.</param>
		public void SetMergeParent(ToolStrip toolStrip, ToolStrip parent)
		{
			// A strip cannot be its own merge parent. Longer cycles, such as A to B and B to A,
			// are not checked here.
			if (parent == toolStrip)
				throw new ArgumentException("Cannot set the parent of a toolstrip to itself.");

			// A null parent clears any existing relationship. If there is none, nothing happens
			// and no exception is thrown.
			if (parent != null)
			{
				if (m_MergeParents.ContainsKey(toolStrip))
					m_MergeParents[toolStrip] = parent;
				else
					m_MergeParents.Add(toolStrip, parent);
			}
			else if (m_MergeParents.ContainsKey(toolStrip))
			{
				m_MergeParents.Remove(toolStrip);
			}
		}

		/// <summary>
		/// Gets all the ToolStrip objects that have been assigned for merging with this control.
		/// </summary>
		public System.Collections.Generic.ICollection<ToolStrip> AllMergeChildren
		{
			// This returns the live key collection of the map, not a copy, so it reflects later
			// calls to SetMergeParent. Modifying the map while enumerating it throws.
			get { return m_MergeParents.Keys; }
		}

		#region Internal Data

		/// <summary>
		/// The value -1 marks "no index assigned". It matches the DefaultValue attributes, so the
		/// designer does not serialize strips left at the default.
		/// </summary>
		private const int DefaultIndex = -1;

		/// <summary>
		/// Each map is keyed by strip reference. Strips are held until their entry is reset to the
		/// default, so disposed strips stay referenced until then.
		/// </summary>
		private Dictionary<ToolStrip, int> m_RowIndices = new Dictionary<ToolStrip, int>();
		private Dictionary<ToolStrip, int> m_CellIndices = new Dictionary<ToolStrip, int>();
		private Dictionary<ToolStrip, ToolStrip> m_MergeParents = new Dictionary<ToolStrip, ToolStrip>();

		#endregion Internal Data


		#region Disposable/Finalizable Members

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion Disposable/Finalizable Members

		private const string RowIndexDescription = "The index of row in which the ToolStrip is positioned.";
		private const string CellIndexDescription = "The index of cell in which the ToolStrip is positioned.";
		private const string MergeParentDescription = "The ToolStrip to merge to, if any.";
		private const string PropertyCategory = "ToolStrip Layout Metadata";
	}
}
