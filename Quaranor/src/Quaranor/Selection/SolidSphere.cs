using System;
using System.Runtime.ExceptionServices;

namespace Quaranor.Selection
{
	/// <summary>A selection of a hollow or solid sphere in the data.</summary>
	public partial class SolidSphere : NoVSpaceSelectionBase, IDisposable
	{
		private unsafe boost.GeometricBaseHolder* currentPrim;

		private unsafe PointSet* m_pIterator;

		private PointInt3D m_CurrentPosition;

		private int m_Radius;

		private PointInt3D m_Center;

		/// <summary>Create an idle sphere object.</summary>
		public unsafe SolidSphere()
		{
			// Both native pointers stay null until Set is called.
			this.m_pIterator = null;
			this.currentPrim = null;
		}

		/// <summary>Create a spherical selection around given center.</summary>
		/// <param name="radius">The sphere’s radius  around given to find the selection around.</param>
		/// <param name="center">The position of the sphere’s center point.</param>
		public unsafe SolidSphere(int radius, PointInt3D center)
		{
			this.m_pIterator = null;
			this.currentPrim = null;
			this.Set(radius, center);
		}

		private void ReleaseManaged()
		{
			this.Finalizer(true);
		}

		private void ReleaseUnmanaged()
		{
			this.Finalizer(true);
		}

		/// <summary>
		/// Scales the radius by x, truncating toward zero, and keeps the centre. Radius 7 with x
		/// 1.5 gives 10. Always reports success.
		/// </summary>
		public override bool Resize(double x)
		{
			SelectionBase.s_DontCollectMeTarget = base.m_DontCollectMeSource;
			this.Set((int)((double)this.m_Radius * x), this.m_Center);
			return true;
		}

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
			// Suppress finalization after an explicit Dispose.
			GC.SuppressFinalize(this);
		}
	}
}
