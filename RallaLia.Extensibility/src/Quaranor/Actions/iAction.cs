using RallaLia.Extensibility.Quaranor.Selections;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.Quaranor.Actions
{
    /// <summary>
    /// Voxel delete action. A dirty destination lets every voxel be deleted, not only those in the
    /// selection.
    /// </summary>
    public interface IDelete
    {
        /// <summary>
        /// This function deletes the cubes contained within the selection from the
        /// destination VPC. If the destination VPC is dirty, all voxels are
        /// available for deletion.
        /// </summary>
        /// <param name="selection">any selection of voxels</param>
        /// <param name="destVpc">destination pixel field</param>
        void Do(ISelectionBase selection, IVPixelCube destVpc);
    }

    /// <summary>
    /// Voxel paint action using separate red, green and blue integer components. A dirty
    /// destination makes every voxel paintable.
    /// </summary>
    public interface IDraw
    {
        /// <summary>
        /// This function paints the cubes contained within the selection onto the
        /// destination VPC with color parameter. If the destination VPC is dirty, all voxels in
        /// the pixel field are available for color.
        /// </summary>
        /// <param name="selection">any selection of voxels</param>
        /// <param name="destVpc">destination pixel field</param>
        /// <param name="red">red component of the draw color</param>
        /// <param name="green">green component of the draw color</param>
       /// <param name="blue">blue component of the draw color</param>
        void Do(ISelectionBase selection, IVPixelCube destVpc, int red, int green, int blue);
    }

   
}
