/*
 * Holds an unmanaged AttributesListImpl pointer; CopyImplPointer writes it into a caller-supplied
 * slot, which must be a valid address, and disposal calls DisposeManaged only on the explicit
 * Dispose path.
 */
namespace Quaranor
{
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	public partial class AttributesList : IDisposable
	{

		// Private fields.

		private unsafe AttributesListImpl* m_impl;

		internal unsafe void CopyImplPointer (AttributesListImpl** ret)
		{

			*ret = m_impl;

		}

		protected virtual void Dispose ([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			unsafe
			{

				if (A_0)
				{

					DisposeManaged ();

				}

			} //end unsafe

		}

		public void Dispose ()
		{

			Dispose (true);
			System.GC.SuppressFinalize (this);

		}

	}

}
