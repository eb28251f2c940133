using System;
using System.Runtime.ExceptionServices;

namespace Quaranor.Selection
{
	/// <summary>Abstract base class for an attribute selection. Inheriting classes need to implement the abstract filter function to do the real work.</summary>
	public abstract partial class AttributeSelectionBase : SelectionBase, IDisposable
	{
		/// <summary>
		/// Derived filters reach the iterator through private protected. It is created once in the
		/// base constructor.
		/// </summary>
		private protected unsafe VPointer* m_pIterator;

		private protected bool m_PointsToData;

		/// <summary>Basic constructor.</summary>
		public unsafe AttributeSelectionBase()
		{
			this.m_PointsToData = false;
			// This is a raw 176-byte block that vgs constructs the iterator in. A null result from
			// new leaves the iterator null.
			VPointer* memory = (VPointer*)Module1.@new(176UL);
			bool constructed = false;
			VPointer* iterator;
			// If construction throws, the finally frees the block. Otherwise the selection owns
			// it.
			try
			{
				iterator = (memory != null) ? Module1.vgs(memory) : null;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					Module1.delete((void*)memory);
				}
			}
			// The constructor binds no VSpace, so Set has to be called before the iterator refers
			// to one.
			this.m_pIterator = iterator;
		}

		private void ReleaseManaged()
		{
			this.Finalizer(true);
		}

		private void ReleaseUnmanaged()
		{
			this.Finalizer(true);
		}

		/// <summary>This function sets the <see cref="T:Quaranor.Selection.VSpace">VSpace</see> object the attribute operation shall be performed on.</summary>
		/// <param name="vspace">A reference to a VSpace object.</param>
		public unsafe void Set(VSpace vspace)
		{
			// Like every member here, this first copies m_DontCollectMeSource into the static
			// s_DontCollectMeTarget.
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			Module1.vgt(this.m_pIterator, vspace);
		}

		/// <summary>Returns whether or not this selection points to data.</summary>
		/// <returns>True if the voxel selection returned points to voxel values that exist in the pixel map.</returns>
		public override bool PointsToData()
		{
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			return this.m_PointsToData;
		}

		/// <summary>An overridable function of the Selection base class to resize the current selection.</summary>
		/// <param name="x">The factor to resize the selection for.</param>
		/// <returns>False, because it is not possible to resize attribute based selections.</returns>
		public override bool Resize(double x)
		{
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			return false;
		}

		/// <summary>Override the <see cref="M:Quaranor.Selection.AttributeSelectionBase.Draw(Quaranor.Selection.VSpace,System.Int32,System.Int32,System.Int32,System.Boolean)">Draw</see> function of the Selection base class.</summary>
		/// <param name="vspace">The VSpace object the selection shall be applied to.</param>
		/// <param name="red">The red component of the color to draw the selection in.</param>
		/// <param name="green">The green component of the color to draw the selection in.</param>
		/// <param name="blue">The blue component of the color to draw the selection in.</param>
		/// <param name="deletevoxels">True if set voxels shall be deleted, false if they shall be set.</param>
		internal override void Draw(VSpace vspace, int red, int green, int blue, bool deletevoxels)
		{
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			this.doDraw(vspace, red, green, blue, deletevoxels);
		}

		/// <summary>Override the <see cref="M:Quaranor.Selection.AttributeSelectionBase.DrawNoOverwrite(Quaranor.Selection.VSpace,System.Int32,System.Int32,System.Int32,System.Boolean)">DrawNoOverwrite</see> function of the Selection base class.</summary>
		/// <param name="vspace">The VSpace object the selection shall be applied to.</param>
		/// <param name="red">The red component of the color to draw the selection in.</param>
		/// <param name="green">The green component of the color to draw the selection in.</param>
		/// <param name="blue">The blue component of the color to draw the selection in.</param>
		/// <param name="deletevoxels">True if set voxels shall be deleted, false if they shall be set.</param>
		internal override void DrawNoOverwrite(VSpace vspace, int red, int green, int blue, bool deletevoxels)
		{
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			this.doDrawNoOverwrite(vspace, red, green, blue, deletevoxels);
		}

		/// <summary>
		/// Lets the finally blocks run when native cleanup raises corrupted-state exceptions such
		/// as access violations.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool A_0)
		{
			if (A_0)
			{
				this.Finalizer(true);
			}
			else
			{
				// The runtime runs the base finalizer after this class's own; C# doesn't let it be called here.
				this.Finalizer(true);
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			// Prevents a second release of native state by the finalizer.
			GC.SuppressFinalize(this);
		}
	}
}
