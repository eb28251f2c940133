using System;
using System.Runtime.ExceptionServices;

namespace Quaranor.Selection
{
	/// <summary>A selection based on a <see cref="T:Quaranor.Selection.VSpace">VSpace</see> object.</summary>
	public partial class VSpaceSelection : SelectionBase, IDisposable
	{
		private bool m_PointsToData;

		private unsafe VPointer* m_pIterator;

		/// <summary>Create a new VSpace Selection object.</summary>
		/// <param name="vspace">A reference to the <see cref="T:Quaranor.Selection.VSpace">VSpace</see> object that should become the selection.</param>
		public unsafe VSpaceSelection(VSpace vspace)
		{
			this.m_PointsToData = true;
			// This is a raw 176-byte block that vgs constructs the iterator in. If new returns
			// null, the iterator stays null.
			VPointer* memory = (VPointer*)Module1.@new(176UL);
			bool constructed = false;
			VPointer* iterator;
			// If construction throws, the finally frees the block so it does not leak. On success
			// the selection owns it.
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
			this.m_pIterator = iterator;
			this.Set(vspace);
		}

		private void ReleaseManaged()
		{
			this.Finalizer(true);
		}

		private void ReleaseUnmanaged()
		{
			this.Finalizer(true);
		}

		/// <summary>Set a VSpace selection to a new <see cref="T:Quaranor.Selection.VSpace">VSpace</see> selection object.</summary>
		/// <param name="vspace">A reference to the new <see cref="T:Quaranor.Selection.VSpace">VSpace</see> object the selection should be based on.</param>
		public unsafe void Set(VSpace vspace)
		{
			// Every member first copies m_DontCollectMeSource into the static
			// s_DontCollectMeTarget. Keep that as the first step in any new member.
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			// Rebinds the iterator created in the constructor to the given VSpace.
			Module1.vgt(this.m_pIterator, vspace);
		}

		/// <summary>This selection returns a pointer to the voxel data.</summary>
		/// <returns>Always true for this class.  The selection returns the actual voxel data it points to, it does not return a new set.</returns>
		public override bool PointsToData()
		{
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			return this.m_PointsToData;
		}

		/// <summary>An overridable function of the Selection base class to resize the current selection.</summary>
		/// <param name="x">The factor to resize the selection for.</param>
		/// <returns>False, because it is not possible to resize a VSpace selection.</returns>
		public override bool Resize(double x)
		{
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			return false;
		}

		/// <summary>Override the <see cref="M:Quaranor.Selection.VSpaceSelection.Draw(Quaranor.Selection.VSpace,System.Int32,System.Int32,System.Int32,System.Boolean)">Draw</see> function of the Selection base class.</summary>
		/// <param name="vspace">The reference to the VSpace object to apply the selection to.</param>
		/// <param name="red">The red component of the color to draw the selection in.</param>
		/// <param name="green">The green component of the color to draw the selection in.</param>
		/// <param name="blue">The blue component of the color to draw the selection in.</param>
		/// <param name="deletevoxels">True if set voxels shall be deleted, false if they shall be set.</param>
		internal override void Draw(VSpace vspace, int red, int green, int blue, bool deletevoxels)
		{
			SelectionBase.s_DontCollectMeTarget = this.m_DontCollectMeSource;
			this.doDraw(vspace, red, green, blue, deletevoxels);
		}

		/// <summary>Override the <see cref="M:Quaranor.Selection.VSpaceSelection.DrawNoOverwrite(Quaranor.Selection.VSpace,System.Int32,System.Int32,System.Int32,System.Boolean)">DrawNoOverwrite</see> function of the Selection base class.</summary>
		/// <param name="vspace">The reference to the VSpace object to apply the selection to.</param>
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
		/// Lets this method's finally blocks run when native cleanup raises corrupted-state
		/// exceptions such as access violations.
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
			// Suppress finalization so native state is not released a second time by the
			// finalizer.
			GC.SuppressFinalize(this);
		}
	}
}
