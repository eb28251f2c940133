/*
 * Walks voxels held in a native block of parts as a three-level cursor: a voxel index inside a
 * column, a column index inside a part, and a part index inside the block, each with its own end
 * bound. Next advances the innermost level first and falls back to FindVoxelInPart when a column
 * or a part runs out, so all seven fields form one shared cursor state. Clone copies that state,
 * and equality compares positions rather than bounds.
 */
namespace Quaranor
{
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using NativeInterop;

	public partial class AttributeIterator : IDisposable
	{

		/// <summary>
		/// Equality compares this pointer through parts_equal, and Clone copies the pointer value,
		/// so both iterators walk the same block.
		/// </summary>
		private unsafe NativeBlock13* parts;
		/// <summary>
		/// Each index runs below its paired end.
		/// </summary>
		private uint partsItr;
		private uint partsEnd;
		private uint columnIndex;
		private uint columnEnd;
		private uint voxelIndex;
		private uint voxelEnd;

		// Constructors.

		public AttributeIterator ()
		{
			unsafe
			{

				this.parts = null;
				this.partsItr = 0U;
				this.partsEnd = 0U;
				this.columnIndex = 0U;
				this.columnEnd = 0U;
				this.voxelIndex = 0U;
				this.voxelEnd = 0U;

			} //end unsafe

		}

		// Destructors.

		private void DisposeManaged ()
		{

			return;

		}

		private void DisposeUnmanaged ()
		{

			;

		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Equals (AttributeIterator o)
		{

			bool tmpBool;

			tmpBool = op_Equality (o);
			return tmpBool;

		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Next ()
		{

			bool tmpBool;
			bool tmpBool2;
			uint tmpUInt;

			// Example: voxelIndex 2 with voxelEnd 3 becomes 3, fails the test below, and moves the
			// cursor on to the next column.
			voxelIndex = (uint) (voxelIndex + 1U);

			if (voxelIndex < voxelEnd)
			{

				tmpBool2 = true;
				return tmpBool2;

			}

			tmpUInt = (uint) (columnIndex + 1U);
			columnIndex = tmpUInt;

			if (tmpUInt < columnEnd)
			{

				// A false result sends the search on to the next part rather than to a later
				// column.
				tmpBool = FindVoxelInPart ();

				if (tmpBool)
				{

					tmpBool2 = true;
					return tmpBool2;

				}

			}

			tmpUInt = (uint) (partsItr + 1U);
			partsItr = tmpUInt;


			if (tmpUInt < partsEnd)
			{

				while (true)
				{

					// Each new part restarts at column 0; parts where FindVoxelInPart fails are
					// skipped until one succeeds or partsItr reaches partsEnd.
					columnIndex = 0U;

					tmpBool = FindVoxelInPart ();

					if (tmpBool)
					{

						tmpBool2 = true;
						return tmpBool2;

					}

					tmpUInt = (uint) (partsItr + 1U);
					partsItr = tmpUInt;

					if (tmpUInt >= partsEnd)
					{

						break;

					}

				}

			}

			// partsItr stays at or past partsEnd, so only that index marks the exhausted state.
			voxelIndex = 0U;
			voxelEnd = 0U;
			columnIndex = 0U;
			columnEnd = 0U;

			tmpBool2 = false;
			return tmpBool2;

		}

		public PointInt3D Point
		{

			get
			{

				PointInt3D tmpPoint3;
				PointInt3D tmpPoint32;
				tmpPoint32 = Point_get ();
				tmpPoint3 = tmpPoint32;
				return tmpPoint3;

			}

		}

		// Operators.

		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Equality (AttributeIterator rhs)
		{
			unsafe
			{

				bool tmpBool;
				int tmpInt;


				// End bounds are not compared, so two cursors at the same position match; rhs must
				// be non-null.
				if (NativeMethods.parts_equal (parts, rhs.parts) && (partsItr == rhs.partsItr) && (columnIndex == rhs.columnIndex) && (voxelIndex == rhs.voxelIndex))
				{

					tmpInt = 1;

				}
				else
				{

					tmpInt = 0;

				}

				tmpBool = ((byte) tmpInt != 0);
				return tmpBool;

			} //edn unsafe

		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Inequality (AttributeIterator rhs)
		{

			bool tmpBool;
			bool tmpBool2;
			bool tmpBool3;

			tmpBool3 = op_Equality (rhs);
			tmpBool2 = (byte) (!tmpBool3 ? 1 : 0) != 0;

			tmpBool = tmpBool2;
			return tmpBool;

		}

		public AttributeIterator Clone ()
		{
			unsafe
			{

				AttributeIterator tmpAttributeIterator;
				AttributeIterator tmpCl;


				tmpCl = new AttributeIterator ();

				tmpCl.parts = parts;
				tmpCl.partsItr = partsItr;
				tmpCl.partsEnd = partsEnd;
				tmpCl.columnIndex = columnIndex;
				tmpCl.columnEnd = columnEnd;
				tmpCl.voxelIndex = voxelIndex;
				tmpCl.voxelEnd = voxelEnd;
				tmpAttributeIterator = tmpCl;

				return tmpAttributeIterator;

			} //end unsafe

		}

		internal uint GetVoxelIndex ()
		{

			uint tmpVoxelIndex;
			tmpVoxelIndex = voxelIndex;
			return tmpVoxelIndex;

		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose ([MarshalAs(UnmanagedType.U1)] bool A_0)
		{

			// Neither branch frees parts.
			if (A_0)
			{

				DisposeManaged ();

			}
			else
			{

				DisposeUnmanaged ();

			}

		}

		public void Dispose ()
		{

			Dispose (true);
			System.GC.SuppressFinalize (this);

		}

	}

}
