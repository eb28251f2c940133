/*
 * Visitors whose Process methods act on VPixelCube objects, and for ids also on Scene objects.
 * Each visitor keeps state in fields across Process calls, so results can build up over several
 * calls and be read afterwards. One visitor fills in missing ids, one hands cube geometry to
 * SaveVSpace, and one forwards cubes to a picked object's hit test with a running minimum
 * distance. Another records visibility, and the last grows a box around every processed cube.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Quaranor.DataProvider;

namespace Quaranor
{
    public class GenerateIdVisitor : TransformableVisitor, IVisitorMarker, SceneVisitor, IDisposable
    {
        public GenerateIdVisitor()
        {
        }

        /// <summary>
        /// Assigns a fresh UniqueId only when the id is null or empty, so existing ids survive
        /// repeated visits; returns true in every case.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Process(Scene scene)
        {
            string id = scene.Id_get();
            if ((id == null) || (id.Length == 0))
            {
                Utilities.UniqueId uniqueId = Utilities.UniqueId.NewUniqueId();
                scene.Id_set(uniqueId.Id_get());
            }
            return true;
        }

        /// <summary>
        /// Same rule as the Scene overload, applied to a cube's id.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Process(VPixelCube vpc)
        {
            string id = vpc.Id_get();
            if ((id == null) || (id.Length == 0))
            {
                Utilities.UniqueId uniqueId = Utilities.UniqueId.NewUniqueId();
                vpc.Id_set(uniqueId.Id_get());
            }
            return true;
        }

        private void ReleaseManagedResources()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManagedResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class SaveVSpaceVisitor : TransformableVisitor, IVisitorMarker, IDisposable
    {
        private Quaranor.DataProvider.Directory m_RootDirectory;
        private IList m_VSpaces;
        public SaveVSpaceVisitor(Quaranor.DataProvider.Directory directory, IList vspaces)
        {
            this.m_RootDirectory = directory;
            this.m_VSpaces = vspaces;
        }

        /// <summary>
        /// When m_VSpaces is null, every cube's VSpace goes to SaveVSpace; otherwise only a VSpace
        /// that is the same instance as a list entry does. The list is never changed here, so a
        /// VSpace shared by several cubes is passed once per cube.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Process(VPixelCube vpc)
        {
            VSpace vspace = vpc.VSpaceGeometry_get();
            IList list = this.m_VSpaces;
            if (list == null)
            {
                this.SaveVSpace(vspace);
            }
            else
            {
                IteratorAdapter adapter = new IteratorAdapter(list);
                if (adapter.MoveNext())
                {
                    while (true)
                    {
                        // Both operands are typed object, so this is a reference comparison.
                        if (adapter.Current == (object)vspace)
                        {
                            this.SaveVSpace(vspace);
                            break;
                        }
                        if (!adapter.MoveNext())
                        {
                            break;
                        }
                    }
                }
            }
            return true;
        }

        private void ReleaseManagedResources()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManagedResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class FindHitVpcVisitor : TransformableVisitor, IVisitorMarker, IDisposable
    {
        private PickedObject m_PickedObject;
        /// <summary>
        /// Location and direction are also passed by ref, so any change FindHitVpc makes to them
        /// carries into the next call.
        /// </summary>
        private Quaranor.Point3D m_ScreenSpaceLocation;
        private Quaranor.Point3D m_Direction;
        private double m_MinDistance;
        public FindHitVpcVisitor(PickedObject pickedObject, Quaranor.Point3D screenSpaceLocation, Quaranor.Point3D direction)
        {
            this.m_PickedObject = pickedObject;
            this.m_ScreenSpaceLocation = screenSpaceLocation;
            this.m_Direction = direction;
            // Starts at double.MaxValue, so any finite distance is smaller. Because the field is
            // passed by ref, whatever FindHitVpc writes persists for the next cube.
            this.m_MinDistance = 1.7976931348623157E+308;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Process(VPixelCube vpc)
        {
            this.m_PickedObject.FindHitVpc(vpc, ref this.m_ScreenSpaceLocation, ref this.m_Direction, ref this.m_MinDistance);
            return true;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class ObjectsToRenderVisitor : TransformableVisitor, IVisitorMarker, IDisposable
    {
        /// <summary>
        /// Defaults to false, so HasObjectsToRender reports false when no cube has been processed.
        /// </summary>
        private bool m_HasObjectsToRender;
        public ObjectsToRenderVisitor()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Process(VPixelCube vpc)
        {
            // The flag is overwritten on each call and holds only the last cube's visibility. The
            // method returns false for a visible cube and true for a hidden one.
            byte visible = vpc.Visibility_get() ? ((byte) 1) : ((byte) 0);
            this.m_HasObjectsToRender = visible != 0;
            return (visible == 0);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasObjectsToRender()
        {
            return this.m_HasObjectsToRender;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class ViewVolumeVisitor : TransformableVisitor, IVisitorMarker, IDisposable
    {
        private Quaranor.Cube3D m_cube;
        /// <summary>
        /// Sets min (0,0,0) and max (-1,-1,-1), so min exceeds max on every axis and the starting
        /// box is inverted before the first Union.
        /// </summary>
        public ViewVolumeVisitor()
        {
            Quaranor.Cube3D cube;
            Quaranor.Cube3D initialCube;
            Quaranor.Point3D maxPoint = new Quaranor.Point3D(-1.0, -1.0, -1.0);
            Quaranor.Point3D minPoint = new Quaranor.Point3D(0.0, 0.0, 0.0);
            initialCube.m_minPoint = minPoint;
            initialCube.m_maxPoint = maxPoint;
            cube = initialCube;
            this.m_cube = cube;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Process(VPixelCube vpc)
        {
            float halfWidth;
            float halfHeight;
            float halfDepth;
            Quaranor.Matrix4x4 transformationMatrix = vpc.TransformationMatrix_get();
            Quaranor.Point3D translation = transformationMatrix.Translation_get();
            Quaranor.Point3D rowX = new Quaranor.Point3D(transformationMatrix.VX.X, transformationMatrix.VY.X, transformationMatrix.VZ.X);
            Quaranor.Point3D rowY = new Quaranor.Point3D(transformationMatrix.VX.Y, transformationMatrix.VY.Y, transformationMatrix.VZ.Y);
            Quaranor.Point3D rowZ = new Quaranor.Point3D(transformationMatrix.VX.Z, transformationMatrix.VY.Z, transformationMatrix.VZ.Z);
            Quaranor.CubeInt3D size = vpc.VSpaceGeometry_get().Size_get();
            // Half sizes are floats; a size of 4×2×6 gives 2, 1 and 3.
            halfWidth = size.Width_get() * 0.5f;
            halfHeight = size.Height_get() * 0.5f;
            halfDepth = size.Depth_get() * 0.5f;
            // Each world-axis half-extent sums the half sizes scaled by absolute matrix entries.
            // For X it is halfWidth*|VX.X| + halfHeight*|VX.Y| + halfDepth*|VX.Z|, and Y and Z are
            // built the same way from VY and VZ. The absolute values keep the box around the cube
            // under rotation or mirroring.
            double minCenterZ = translation.Z_get();
            double minExtentXZ = Math.Abs(rowX.Z_get());
            double minExtentYZ = Math.Abs(rowY.Z_get());
            double minExtentZZ = Math.Abs(rowZ.Z_get());
            double minCenterY = translation.Y_get();
            double minExtentXY = Math.Abs(rowX.Y_get());
            double minExtentYY = Math.Abs(rowY.Y_get());
            double minExtentZY = Math.Abs(rowZ.Y_get());
            double minCenterX = translation.X_get();
            double minExtentXX = Math.Abs(rowX.X_get());
            double minExtentYX = Math.Abs(rowY.X_get());
            double minExtentZX = rowZ.X_get();
            // Example with identity rotation, translation (10,5,0) and size 4×2×6: the min corner
            // is (8,4,-3) and the max corner is (12,6,3).
            Quaranor.Point3D minCorner = new Quaranor.Point3D(minCenterX - (halfWidth * minExtentXX) - (halfHeight * minExtentYX) - (Math.Abs(minExtentZX) * halfDepth), minCenterY - (halfWidth * minExtentXY) - (halfHeight * minExtentYY) - (halfDepth * minExtentZY), minCenterZ - (halfWidth * minExtentXZ) - (halfHeight * minExtentYZ) - (halfDepth * minExtentZZ));
            double maxCenterZ = translation.Z_get();
            double maxExtentXZ = Math.Abs(rowX.Z_get());
            double maxExtentYZ = Math.Abs(rowY.Z_get());
            double maxExtentZZ = Math.Abs(rowZ.Z_get());
            double maxCenterY = translation.Y_get();
            double maxExtentXY = Math.Abs(rowX.Y_get());
            double maxExtentYY = Math.Abs(rowY.Y_get());
            double maxExtentZY = Math.Abs(rowZ.Y_get());
            double maxCenterX = translation.X_get();
            double maxExtentXX = Math.Abs(rowX.X_get());
            double maxExtentYX = Math.Abs(rowY.X_get());
            double maxExtentZX = rowZ.X_get();
            Quaranor.Point3D maxCorner = new Quaranor.Point3D((Math.Abs(maxExtentZX) * halfDepth) + ((halfWidth * maxExtentXX) + maxCenterX + (halfHeight * maxExtentYX)), (halfWidth * maxExtentXY) + maxCenterY + (halfHeight * maxExtentYY) + (halfDepth * maxExtentZY), (halfWidth * maxExtentXZ) + maxCenterZ + (halfHeight * maxExtentYZ) + (halfDepth * maxExtentZZ));
            Quaranor.Point3D from = maxCorner;
            Quaranor.Point3D to = minCorner;
            Quaranor.Cube3D bounds;
            Quaranor.Cube3D union;
            // Despite the names, to holds the min corner and from holds the max corner.
            bounds.m_minPoint = to;
            bounds.m_maxPoint = from;
            // Each call folds this cube's bounds into the stored box through Union;
            // GetViewVolumeExtents returns the stored result.
            union = this.m_cube.Union(bounds);
            this.m_cube = union;
            return true;
        }

        public Quaranor.Cube3D GetViewVolumeExtents()
        {
            return this.m_cube;
        }

        private void ReleaseManagedResources()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManagedResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
