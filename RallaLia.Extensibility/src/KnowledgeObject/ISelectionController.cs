using System;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Represents an selection controller.</summary>
	///<remarks>
	///  <para>Selection controllers are "one per context".
	///  Each selection controller selects and keeps track of selected nodes
	///  in the context.</para>
	///</remarks>
	public interface ISelectionController: IDisposable
	{
		/// <summary>Indicates whether the selection controller can throw events.</summary>
		bool SilentMode {get;set;}

		/// <summary>
		/// Gets or sets the selection style of this selection controller.
		/// </summary>
		SelectionStyle SelectionStyle {get;set;}

		/// <summary>Selects all nodes.</summary>
		void SelectAll();

		/// <summary>Deselects all nodes in the current context.</summary>
		void DeselectAll();

		/// <summary>Selects a node into the context.</summary>
		/// <param name="node">Node to select.
		///   If it is null, the selection is the same.</param>
		/// <param name="multiselect">True if multiple selection is to be
		/// enabled.</param>
		void SelectNode(IHierarchyNode node, bool multiselect);

		/// <summary>Inverts the current selection of parts.</summary>
		void InvertSelection();

		/// <summary>Begins updating the selection.</summary>
		void BeginSelectionUpdate();

		/// <summary>Ends updating the selection.</summary>
		void EndSelectionUpdate();

		/// <summary>Completes the selection operation and fires appropriate events.</summary>
		void CompleteSelection();

		/// <summary>
		/// Occurs when the current selection as been changed.
		/// </summary>
		event EventHandler SelectionChanged;

		/// <summary>
		/// Occurs when the selection style of this instance changes.
		/// </summary>
		event EventHandler SelectionStyleChanged;

		/// <summary>
		/// Occurs when the selection has been completed.
		/// </summary>
		event EventHandler SelectionCompleted;

	}//ISelectionController
}//namespace RallaLia.Extensibility.KnowledgeObject
