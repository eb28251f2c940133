/*
 * Scene is a Transformable that groups child transformables and lists the scenes and VPixelCubes
 * beneath it. The non-local properties pass this scene to FlattenGraph, while the Local ones walk
 * direct children by index, keep those of the wanted type and return a copied list. A visitor
 * reaches a Scene only when it is a SceneVisitor, and GetSceneExtents passes a ViewVolumeVisitor
 * with this scene to qpw before reading the visitor's extents.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using Utilities;

namespace Quaranor
{
	public partial class Scene : Transformable
	{
		public Scene()
		{
		}

		public IList VPixelCubes
		{
			[SecuritySafeCritical]
			get
			{
				return this.VPixelCubes_get();
			}
		}

		public IList VPixelCubesLocal
		{
			[SecuritySafeCritical]
			get
			{
				return this.VPixelCubesLocal_get();
			}
		}

		public IList Scenes
		{
			[SecuritySafeCritical]
			get
			{
				return this.Scenes_get();
			}
		}

		public IList ScenesLocal
		{
			[SecuritySafeCritical]
			get
			{
				return this.ScenesLocal_get();
			}
		}

		[SecuritySafeCritical]
		public Cube3D GetSceneExtents()
		{
			ViewVolumeVisitor viewVolumeVisitor = new ViewVolumeVisitor();
			Module1.qpw(this, viewVolumeVisitor);
			return viewVolumeVisitor.GetViewVolumeExtents();
		}

		[SecurityCritical]
		internal override DoubleVector3 GetScalingMaximum()
		{
			// A scene reports zero on every axis, whereas VPixelCube derives its limit from its
			// voxel size.
			DoubleVector3 result;
			result.X = 0.0;
			result.Y = 0.0;
			result.Z = 0.0;
			return result;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal override bool Accept(TransformableVisitor v)
		{
			// Any other visitor gets true without the scene being processed.
			SceneVisitor sceneVisitor = v as SceneVisitor;
			if (sceneVisitor != null)
			{
				return sceneVisitor.Process(this);
			}
			return true;
		}

		[SecuritySafeCritical]
		internal IList Scenes_get()
		{
			return FlattenGraph.GetScenesWithoutParent(this);
		}

		[SecurityCritical]
		internal IList ScenesLocal_get()
		{
			int transformablesCount = this.GetTransformablesCount();
			SceneCollection result = default(SceneCollection);
			for (int i = 0; i < transformablesCount; i++)
			{
				Scene scene = this.GetTransformable(i) as Scene;
				if (scene != null)
				{
					result.Add(scene);
				}
			}
			return result.get_IList();
		}

		[SecuritySafeCritical]
		internal IList VPixelCubes_get()
		{
			return FlattenGraph.GetVPixelCubes(this);
		}

		[SecurityCritical]
		internal IList VPixelCubesLocal_get()
		{
			int transformablesCount = this.GetTransformablesCount();
			PixelCubeCollection result = default(PixelCubeCollection);
			for (int i = 0; i < transformablesCount; i++)
			{
				// Each direct VPixelCube child is expanded through FlattenGraph.GetVPixelCubes,
				// and what gets added is whatever that call returns for the child.
				VPixelCube vpixelCube = this.GetTransformable(i) as VPixelCube;
				if (vpixelCube != null)
				{
					IList vpixelCubes = FlattenGraph.GetVPixelCubes(vpixelCube);
					IteratorAdapter enumerator = new IteratorAdapter(vpixelCubes);
					// The MoveNext guard plus do-while visits each item once, so an empty result
					// adds nothing, and a scene with no cube children yields an empty list rather
					// than null.
					if (enumerator.MoveNext())
					{
						do
						{
							VPixelCube o = (VPixelCube)enumerator.Current;
							result.Add(o);
						}
						while (enumerator.MoveNext());
					}
				}
			}
			return result.get_IList();
		}

		[HandleProcessCorruptedStateExceptions]
		[SecuritySafeCritical]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally makes base.Dispose(true) run even if DisposeManaged throws.
				try
				{
					this.DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		[SecuritySafeCritical]
		private void DisposeManaged()
		{
		}
	}
}
