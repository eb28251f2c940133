// Stand-in for the engine's voxel editing actions (the native Draw and Delete): they write to or
// clear the colour attribute of the cube's voxel space at each point of a selection.
using Quaranor.Selection;

namespace Quaranor.Action
{
	/// <summary>
	/// Colours the points of a selection.
	/// </summary>
	public class Draw : ActionBase
	{
		public void Do(SelectionBase selection, VPixelCube destVpc, Color color)
		{
			VSpace vspace = destVpc.VSpaceGeometry;
			AttributeHandle colorAttribute = vspace.GetAttribute("Color");
			if (colorAttribute == null)
			{
				throw new Exceptions.ActionRequiresColorAttribute();
			}
			AttributeIterator it = vspace.Begin();
			for (selection.Reset(); selection.PointsToData(); selection.Advance())
			{
				if (it.MoveTo(selection.Position()))
				{
					vspace.PutColor(it, colorAttribute, color);
				}
			}
		}
	}

	/// <summary>
	/// Clears the points of a selection.
	/// </summary>
	public class Delete : ActionBase
	{
		public void Do(SelectionBase selection, VPixelCube destVpc)
		{
			VSpace vspace = destVpc.VSpaceGeometry;
			for (selection.Reset(); selection.PointsToData(); selection.Advance())
			{
				vspace.Clear(selection.Position());
			}
		}
	}
}
