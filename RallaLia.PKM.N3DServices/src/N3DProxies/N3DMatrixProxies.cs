/*
 * Wraps the Quaranor Light and Matrix4x4 types behind ILight and IMatrix4x4, forwarding most calls
 * and unwrapping Point3DProxy, Vector4Proxy and Matrix4x4Proxy arguments. Matrix4x4Proxy also does
 * some work in C# here: a determinant-based invertibility test, a clone, and two flat views of the
 * upper-left 3×3 block. ToArray gives all nine cells of that block. GetDifferenceArray gives only
 * the cells that differ from the identity, keyed by the same row*3+col index that
 * SetDifferenceArrayElement decodes, so a difference dictionary can be written back cell by cell.
 */
using System;
using System.Collections.Generic;

using Quaranor;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	#region LightProxy

	internal class LightProxy : ProxyBase<Light>, ILight
	{
		#region interface ILight

		public IPoint3D Direction
		{
			get { return new Point3DProxy(m_WrappedObject.Direction); }
			set
			{
				Precondition.Check(value is Point3DProxy, UnsupportedTypeMessage);
				m_WrappedObject.Direction = (value as Point3DProxy).WrappedObject;
			}
		}

		public string Id
		{
			get { return m_WrappedObject.Id; }
			set { m_WrappedObject.Id = value; }
		}

		public double Intensity
		{
			get { return m_WrappedObject.Intensity; }
			set { m_WrappedObject.Intensity = value; }
		}

		/// <summary>
		/// The per-channel intensities are forwarded independently of Intensity, and no relation
		/// between them is enforced here.
		/// </summary>
		public double Intensity_Blu
		{
			get { return m_WrappedObject.Intensity_Blu; }
			set { m_WrappedObject.Intensity_Blu = value; }
		}

		public double Intensity_Grn
		{
			get { return m_WrappedObject.Intensity_Grn; }
			set { m_WrappedObject.Intensity_Grn = value; }
		}

		public double Intensity_Red
		{
			get { return m_WrappedObject.Intensity_Red; }
			set { m_WrappedObject.Intensity_Red = value; }
		}

		/// <summary>
		/// angleDeg is passed on unchanged, with no unit conversion.
		/// </summary>
		public void AddRotation(IPoint3D axis, double angleDeg)
		{
			Precondition.Check(axis is Point3DProxy, UnsupportedTypeMessage);
			m_WrappedObject.AddRotation((axis as Point3DProxy).WrappedObject, angleDeg);
		}

		#endregion

		#region operator LightProxy

		public static explicit operator LightProxy(Light light)
		{
			return new LightProxy(light);
		}

		#endregion

		#region ctor

		public LightProxy(Light light) : base(light) { }

		#endregion
	}

	#endregion

	#region Matrix4x4Proxy

	internal class Matrix4x4Proxy : ProxyBase<Matrix4x4>, IMatrix4x4
	{
		#region interface IMatrix4x4

		public IPoint3D Translation
		{
			get { return new Point3DProxy(m_WrappedObject.Translation); }
		}

		public void AddRotation(IPoint3D axis, double angleDeg)
		{
			Precondition.Check(axis is Point3DProxy, UnsupportedTypeMessage);			
			m_WrappedObject.AddRotation((axis as Point3DProxy).WrappedObject, angleDeg);
		}

		public void AddScaling(IPoint3D factor)
		{
			Precondition.Check(factor is Point3DProxy, UnsupportedTypeMessage);	
			m_WrappedObject.AddScaling((factor as Point3DProxy).WrappedObject);
		}

		public void AddTransform(IMatrix4x4 other)
		{
			Precondition.Check(other is Matrix4x4Proxy, UnsupportedTypeMessage);	
			m_WrappedObject.AddTransform((other as Matrix4x4Proxy).WrappedObject);
		}

		public void AddTranslation(IPoint3D delta)
		{
			Precondition.Check(delta is Point3DProxy, UnsupportedTypeMessage);	
			m_WrappedObject.AddTranslation((delta as Point3DProxy).WrappedObject);
		}

		/// <summary>
		/// Equality is decided by Matrix4x4.Equals on the two wrapped matrices, not by proxy
		/// identity.
		/// </summary>
		public bool Equals(IMatrix4x4 other)
		{
			Precondition.Check(other is Matrix4x4Proxy, UnsupportedTypeMessage);	
			return m_WrappedObject.Equals((other as Matrix4x4Proxy).WrappedObject);
		}

		public double Get(int row, int col)
		{
			return m_WrappedObject.Get(row, col);
		}

		/// <summary>
		/// Inverse is forwarded without consulting IsInvertible first.
		/// </summary>
		public IMatrix4x4 Inverse()
		{
			return new Matrix4x4Proxy(m_WrappedObject.Inverse());
		}

		public IVector4 Multiply(IVector4 v)
		{
			Precondition.Check(v is Vector4Proxy, UnsupportedTypeMessage);	
			return new Vector4Proxy(m_WrappedObject.Multiply((v as Vector4Proxy).WrappedObject));
		}

		public IPoint3D MultiplyPoint(IPoint3D p)
		{
			Precondition.Check(p is Point3DProxy, UnsupportedTypeMessage);	
			return new Point3DProxy(m_WrappedObject.MultiplyPoint((p as Point3DProxy).WrappedObject));
		}

		public void Set(int row, int col, double val)
		{
			m_WrappedObject.Set(row, col, val);
		}

		public IPoint3D Transform(IPoint3D p)
		{
			Precondition.Check(p is Point3DProxy, UnsupportedTypeMessage);	
			return new Point3DProxy(m_WrappedObject.Transform((p as Point3DProxy).WrappedObject));
		}

		/// <summary>
		/// Computes the 4×4 determinant by cofactor expansion along row 0. Here a to o hold rows 1
		/// to 3, and each bracket is the 3×3 minor for one column of row 0, built from 2×2
		/// determinants of rows 2 and 3. For the identity only b, g and o are 1, so v = 1·(1·(1·1 −
		/// 0)) = 1 and the result is true.
		/// </summary>
		public bool IsInvertible()
		{
			Matrix4x4 m = m_WrappedObject;
			double a = m.Get(1, 0);
			double b = m.Get(1, 1);
			double c = m.Get(1, 2);
			double d = m.Get(1, 3);
			double e = m.Get(2, 0);    
			double f = m.Get(2, 1);    
			double g = m.Get(2, 2);    
			double j = m.Get(2, 3);    
			double k = m.Get(3, 0);    
			double l = m.Get(3, 1);    
			double n = m.Get(3, 2);  
			double o = m.Get(3, 3);  
			double v = m.Get(0, 0) * (b * (g * o - n * j) - c * (f * o - j * l) + d * (f * n - l * g))
					 - m.Get(0, 1) * (a * (g * o - j * n) - c * (e * o - j * k) + d * (e * n - g * k))
					 + m.Get(0, 2) * (a * (f * o - j * l) - b * (e * o - k * j) + d * (e * l - f * k))
					 - m.Get(0, 3) * (a * (f * n - g * l) - b * (e * n - g * k) + c * (e * l - f * k));
			// double.Epsilon is the smallest positive double, so this returns false only for a
			// determinant of exactly zero or that tiny. A near-singular matrix with, say, v =
			// 1e-20 still counts as invertible.
			return Math.Abs(v) > double.Epsilon;
		}

		public IMatrix4x4 Clone()
		{
			Precondition.ObjectNotNull(m_WrappedObject, "m_WrappedObject");
			// The clone is a separate Matrix4x4 instance built from the wrapped matrix's VX, VY,
			// VZ and VW, and it is wrapped in a new proxy.
			Matrix4x4 cloned = new Matrix4x4(m_WrappedObject.VX, m_WrappedObject.VY, m_WrappedObject.VZ, m_WrappedObject.VW);
			return new Matrix4x4Proxy(cloned);
		}

		public double[] ToArray()
		{
			// Only rows and columns 0 to 2 are read, and cell (row, col) lands at row*3+col. So
			// (1,2) goes to index 5, and row 3 and column 3 are left out.
			double[] arr = new double[9];
			for (int row = 0; row < 3; ++row)
			{
				for (int col = 0; col < 3; ++col)
				{
					arr.SetValue(m_WrappedObject.Get(row, col), row * 3 + col);
				}
			}
			return arr;
		}

		public Dictionary<ushort, double> GetDifferenceArray()
		{
			Dictionary<ushort, double> dict = new Dictionary<ushort, double>();
			for (int row = 0; row < 3; ++row)
			{
				for (int col = 0; col < 3; ++col)
				{
					// Diagonal cells are compared with 1.0 and the others with 0.0 using exact
					// equality, so a value such as 0.9999999 is reported as a difference.
					bool same;
					if (row == col)
					{
						same = m_WrappedObject.Get(row, col) == 1.0;
					}
					else
					{
						same = m_WrappedObject.Get(row, col) == 0.0;
					}
					if (!same)
					{
						// For example, a block equal to the identity except Get(0,0)=2 and
						// Get(1,0)=0.5 yields {0: 2.0, 3: 0.5}, while an identity block yields an
						// empty dictionary.
						dict[(ushort)(row * 3 + col)] = m_WrappedObject.Get(row, col);
					}
				}
			}
			return dict;
		}

		public void SetDifferenceArrayElement(UInt16 index, double value)
		{
			// Integer division and remainder invert the row*3+col key, so index 5 gives row 1,
			// column 2. Indices 0 to 8 stay in the 3×3 block, and index 9 or more gives row 3 or
			// beyond, which the wrapped Set receives unchecked.
			Set(index / 3, index % 3, value);
		}

		#endregion

		#region operator Matrix4x4Proxy

		/// <summary>
		/// Returns a new proxy around the matrix passed in.
		/// </summary>
		public static explicit operator Matrix4x4Proxy(Matrix4x4 matrix)
		{
			return new Matrix4x4Proxy(matrix);
		}

		#endregion

		#region ctor

		public Matrix4x4Proxy(Matrix4x4 matrix) : base(matrix) { }

		#endregion
	}

	#endregion
}
