using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Represents an outline drawing on the screen.
	/// </summary>
	///<remarks>
	///  <para>Outline drawings are annotation associated to a part using a marker
	///  called "target voxel". Outline drawings are drawn respectively where the
	///  target voxel is drawn on the screen.</para>
	///</remarks>
	public interface IOutlineDrawing : IGraphicDrawing
	{
    /// <summary>
    /// Gets the center offset of this outline instance.
    /// </summary>
    Point CenterOffset {get;}

		/// <summary>
		/// Gets or sets the offset from the target of the drawing.
		/// </summary>
		Point OffsetFromTarget{get; set;}

		/// <summary>
		/// Clones this outline drawing instance.
		/// </summary>
		/// <returns>A clone of this instance.</returns>
		IOutlineDrawing Clone();

		/// <summary>
		/// Gets or sets the pen dash style
		/// </summary>
		OutlineDashStyle OutlinePenDashStyle {get; set;}

		/// <summary>
		/// Sets the parent size.
		/// </summary>
		/// <param name="parentSize">Size of the parent.</param>
		void  SetParentSize(Size parentSize);

    /// <summary>
    /// Returns the associated part.
    /// </summary>
    IHierarchyPartNode AssociatedPart {get;}

    /// <summary>
    /// Returns the target voxel.
    /// </summary>
    IPoint3D TargetVoxel {get;}

    /// <summary>
    /// Returns true if the drawing is in the process of being created, false otherwise.
    /// </summary>
    bool IsInCreation {get;}

		/// <summary>
		/// Sets the part and target voxel of this drawing.
		/// </summary>
		/// <param name="part">Part.</param>
		/// <param name="targetVoxel">Target voxel.</param>
		void SetTargetPart(IHierarchyPartNode part, IPoint3D targetVoxel);

    /// <summary>
    /// Tells the drawing that it should start to resize itself to the new
    /// parent size.
    /// </summary>
    void BeginCreation();

    /// <summary>
    /// Tells the drawing that it shouldn't resize itself with new size
    /// changes in the parent.
    /// </summary>
    void EndCreation();

    /// <summary>
    /// Suspends update of this drawing temporarily.
    /// </summary>
    void SuspendUpdate();

    /// <summary>
    /// Resumes update of this object.
    /// </summary>
    void ResumeUpdate();
	}//IOutlineDrawing
}//namespace RallaLia.Extensibility.KnowledgeObject
