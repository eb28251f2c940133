namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier
{
    using System.Drawing;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

    /// <summary>
	/// Summary description for Modifier.
	/// </summary>
	public class Modifier
	{
		#region Predefined NodeModifier implementations

		/// <summary>
		/// Gets a node modifier to select nodes in the hierarchy.
		/// </summary>
		public static IHierarchyNodeModifier SelectNodes
		{
            // Every read returns a new modifier instance, so callers can hold or discard it
            // freely.
            get { return new SelectionModifier(true); }
		}

		/// <summary>
		/// Gets a node modifier to deselect nodes in the hierarchy.
		/// </summary>
		public static IHierarchyNodeModifier DeselectNodes
		{
            get { return new SelectionModifier(false); }
		}

		/// <summary>
		/// Gets a part node modifier to set the part visible.
		/// </summary>
		public static IHierarchyNodeModifier ShowParts
		{
			// Visibility modifiers act on parts only; VisibleModifier leaves branches unchanged.
			get	{ return new VisibleModifier(true); }
		}

		/// <summary>
		/// Gets a part node modifier to set the part invisible.
		/// </summary>
		public static IHierarchyNodeModifier HideParts
		{
			get	{ return new VisibleModifier(false); }
		}

		/// <summary>
		/// Gets a part node modifier to highlight parts.
		/// </summary>
		public static IHierarchyNodeModifier HighlightParts
		{
			get	{ return new HighlightModifier(true); }
		}

		/// <summary>
		/// Gets a part node modifier to drop the highlight on parts.
		/// </summary>
		public static IHierarchyNodeModifier DropHighlightForParts
		{
			get	{ return new HighlightModifier(false); }
		}

		/// <summary>
		/// Gets a part node modifier to set the highlight color of part nodes.
		/// </summary>
		public static IHierarchyNodeModifier SetHighlightColorForParts(Color color)
		{
			// A factory method rather than a property, because the colour is given by the caller.
			return new HighlightColorModifier(color);
		}

		#endregion Predefined NodeModifier implementations
	}
}
