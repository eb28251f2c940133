using System;
using System.Runtime.ExceptionServices;

namespace Quaranor.Selection
{
	/// <summary>A solid cone, which is represented by its surface.</summary>
	public partial class SolidCone : NoVSpaceSelectionBase, IDisposable
	{
		private unsafe boost.GeometricBaseHolder* currentPrim;

		private unsafe CurveSet* m_pIterator;

		private PointInt3D m_CurrentPosition;

		private int m_Radius;

		private PointInt3D m_Bottom;

		private PointInt3D m_Top;

		/// <summary>Create an idle cone object.</summary>
		public unsafe SolidCone()
		{
			this.m_pIterator = null;
			this.currentPrim = null;
		}

		/// <summary>Create a conical selection around given point.</summary>
		/// <param name="radius">The cone’s base’s radius  around given to find the selection around.</param>
		/// <param name="basePoint">The position of the cone’s base’s center point.</param>
		/// <param name="tip">The position of the cone’s tip.</param>
		public unsafe SolidCone(int radius, PointInt3D basePoint, PointInt3D tip)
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
		/// Scales the axis about its midpoint and keeps the base radius. Top (4,0,0) and bottom
		/// (0,0,0) with x 0.5 give midpoint (2,0,0), half axis (1,0,0), top (3,0,0) and bottom
		/// (1,0,0).
		/// </summary>
		public override bool Resize(double x)
		{
			SelectionBase.s_DontCollectMeTarget = base.m_DontCollectMeSource;
			PointInt3D pointInt3D = this.m_Top + this.m_Bottom;
			// Integer division truncates each midpoint coordinate toward zero.
			pointInt3D.Set(pointInt3D.X_get() / 2, pointInt3D.Y_get() / 2, pointInt3D.Z_get() / 2);
			PointInt3D pointInt3D2 = this.m_Top - pointInt3D;
			// Each scaled component is truncated toward zero.
			pointInt3D2.Set((int)((double)pointInt3D2.X_get() * x), (int)((double)pointInt3D2.Y_get() * x), (int)((double)pointInt3D2.Z_get() * x));
			this.m_Top.Set(pointInt3D2.X_get() + pointInt3D.X_get(), pointInt3D2.Y_get() + pointInt3D.Y_get(), pointInt3D2.Z_get() + pointInt3D.Z_get());
			// The bottom mirrors the top through the midpoint.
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
