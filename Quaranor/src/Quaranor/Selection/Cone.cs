using System;
using System.Runtime.ExceptionServices;

namespace Quaranor.Selection
{
	/// <summary>A hollow cone, which is represented by its outline.</summary>
	public partial class Cone : NoVSpaceSelectionBase, IDisposable
	{
		private unsafe boost.GeometricBaseHolder* currentPrim;

		private unsafe ConeIterator* m_pIterator;

		private PointInt3D m_CurrentPosition;

		private int m_Radius;

		private PointInt3D m_Bottom;

		private PointInt3D m_Top;

		/// <summary>Create an idle cone object.</summary>
		public unsafe Cone()
		{
			this.m_pIterator = null;
			this.currentPrim = null;
		}

		/// <summary>Create a conical selection around given center.</summary>
		/// <param name="radius">The cone’s base’s radius to find the selection around.</param>
		/// <param name="basePoint">The position of the cone’s base’s center point.</param>
		/// <param name="tip">The position of the cone’s tip.</param>
		public unsafe Cone(int radius, PointInt3D basePoint, PointInt3D tip)
		{
			this.m_pIterator = null;
			this.currentPrim = null;
			this.Set(radius, basePoint, tip);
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
		/// Scales the axis about its midpoint and keeps the base radius. Top (0,0,10) and bottom
		/// (0,0,0) with x 2 give midpoint (0,0,5), half axis (0,0,10), top (0,0,15) and bottom
		/// (0,0,-5).
		/// </summary>
		public override bool Resize(double x)
		{
			SelectionBase.s_DontCollectMeTarget = base.m_DontCollectMeSource;
			PointInt3D pointInt3D = this.m_Top + this.m_Bottom;
			// Integer division truncates each midpoint coordinate toward zero.
			pointInt3D.Set(pointInt3D.X_get() / 2, pointInt3D.Y_get() / 2, pointInt3D.Z_get() / 2);
			PointInt3D pointInt3D2 = this.m_Top - pointInt3D;
			pointInt3D2.Set((int)((double)pointInt3D2.X_get() * x), (int)((double)pointInt3D2.Y_get() * x), (int)((double)pointInt3D2.Z_get() * x));
			this.m_Top.Set(pointInt3D2.X_get() + pointInt3D.X_get(), pointInt3D2.Y_get() + pointInt3D.Y_get(), pointInt3D2.Z_get() + pointInt3D.Z_get());
			// The bottom mirrors the top through the midpoint, so both ends move by the same
			// scaled half axis.
			this.m_Bottom.Set(pointInt3D.X_get() - pointInt3D2.X_get(), pointInt3D.Y_get() - pointInt3D2.Y_get(), pointInt3D.Z_get() - pointInt3D2.Z_get());
			this.Set(this.m_Radius, this.m_Bottom, this.m_Top);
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
			GC.SuppressFinalize(this);
		}
	}
}
