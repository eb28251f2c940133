using System.Globalization;
using System.Text;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Mobilizer.API
{
	/// <summary>
	/// A 4x4 transformation matrix as automation clients see it: a copy of the engine's matrix,
	/// read and written by row and column.
	/// </summary>
	public class TransformationMatrix
	{
		#region Private Static Member Variables
		private static I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;
		#endregion

		private const int MATRIX_RANK = 4;
		private double[,] m_Matrix;				//The matrix being wrapped

		#region Public Constructors

		/// <summary>
		/// The identity matrix.
		/// </summary>
		public TransformationMatrix()
		{
			m_Matrix = new double[MATRIX_RANK, MATRIX_RANK];
			for (int i = 0; i < MATRIX_RANK; i++)
			{
				m_Matrix[i, i] = 1.0;
			}
		}

		public TransformationMatrix(IMatrix4x4 matrix)
		{
			Precondition.ArgumentNotNull(matrix, "matrix");

			m_Matrix = new double[MATRIX_RANK, MATRIX_RANK];
			for (int row = 0; row < MATRIX_RANK; row++)
			{
				for (int col = 0; col < MATRIX_RANK; col++)
				{
					m_Matrix[row, col] = matrix.Get(row, col);
				}
			}
		}

		#endregion

		#region Public Properties

		public double this[int row, int col]
		{
			get
			{
				Precondition.Check(row >= 0 && row < MATRIX_RANK && col >= 0 && col < MATRIX_RANK, "Invalid index");
				return m_Matrix[row, col];
			}
			set
			{
				Precondition.Check(row >= 0 && row < MATRIX_RANK && col >= 0 && col < MATRIX_RANK, "Invalid index");
				m_Matrix[row, col] = value;
			}
		}

		#endregion

		#region Public Methods

		public double GetValue(int row, int col)
		{
			return this[row, col];
		}

		public void SetValue(int row, int col, double value)
		{
			this[row, col] = value;
		}

		/// <summary>
		/// A copy of this matrix with a rotation of angle degrees about the axis added.
		/// </summary>
		public TransformationMatrix AddRotation(double axisX, double axisY, double axisZ, double angle)
		{
			IMatrix4x4 matrix = ConvertToPixel3Matrix();
			matrix.AddRotation(m_N3DFactory.PrimitivesFactory.CreatePoint3D(axisX, axisY, axisZ), angle);
			return new TransformationMatrix(matrix);
		}

		/// <summary>
		/// A copy of this matrix moved by (x, y, z).
		/// </summary>
		public TransformationMatrix AddTranslation(double x, double y, double z)
		{
			IMatrix4x4 matrix = ConvertToPixel3Matrix();
			matrix.AddTranslation(m_N3DFactory.PrimitivesFactory.CreatePoint3D(x, y, z));
			return new TransformationMatrix(matrix);
		}

		/// <summary>
		/// A copy of this matrix with its translation set to (x, y, z), the rotation kept.
		/// </summary>
		public TransformationMatrix SetLocation(double x, double y, double z)
		{
			IMatrix4x4 matrix = ConvertToPixel3Matrix();
			IPoint3D location = matrix.Translation;
			matrix.AddTranslation(m_N3DFactory.PrimitivesFactory.CreatePoint3D(x - location.X, y - location.Y, z - location.Z));
			return new TransformationMatrix(matrix);
		}

		/// <summary>
		/// The sixteen values row by row, separated by commas, in invariant culture; for example
		/// the identity gives "1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1".
		/// </summary>
		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			for (int row = 0; row < MATRIX_RANK; row++)
			{
				for (int col = 0; col < MATRIX_RANK; col++)
				{
					if (text.Length > 0)
					{
						text.Append(',');
					}
					text.Append(m_Matrix[row, col].ToString("R", CultureInfo.InvariantCulture));
				}
			}
			return text.ToString();
		}

		#endregion

		#region Internal Methods

		internal IMatrix4x4 ConvertToPixel3Matrix()
		{
			IMatrix4x4 matrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			for (int row = 0; row < MATRIX_RANK; row++)
			{
				for (int col = 0; col < MATRIX_RANK; col++)
				{
					matrix.Set(row, col, m_Matrix[row, col]);
				}
			}
			return matrix;
		}

		#endregion
	}
}
