using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Mobilizer.API
{
	/// <summary>
	/// Encapsulates a homogenous vector.  Contains exactly one method.
	/// </summary>
	public class HomogenousVector
	{
		#region Private Static Member Variables
		/// <summary>
		/// Read once, when the class is first initialized, and shared by all instances. A factory
		/// assigned to the context afterwards is not picked up.
		/// </summary>
		private static I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;
		#endregion

		/// <summary>
		/// Four slots: X, Y, Z and the homogeneous W. The indexer bounds depend on this length.
		/// </summary>
		private const int MATRIX_RANK = 4;
		private double[] m_Vector;				//The vector being wrapped

		#region Public Constructors

		/// <summary>
		/// Constructs a 4 dimensional vector and initializes it to the origin
		/// </summary>
		public HomogenousVector()
		{
			m_Vector = new double[MATRIX_RANK];

			m_Vector[0] = 0.0;
			m_Vector[1] = 0.0;
			m_Vector[2] = 0.0;
			// A W of 1 marks a point rather than a direction, so translations apply to it.
			m_Vector[3] = 1.0;
		}

		/// <summary>
		/// Constructs a 4 dimensional vector and initializes it to the given X, Y and Z values
		/// </summary>
		public HomogenousVector( double x, double y, double z )
		{
			m_Vector = new double[MATRIX_RANK];

			m_Vector[0] = x;
			m_Vector[1] = y;
			m_Vector[2] = z;
			m_Vector[3] = 1.0;
		}

		/// <summary>
		/// Constructs a 4 dimensional vector and initializes it to the given X, Y, Z and W values
		/// </summary>
		public HomogenousVector( double x, double y, double z, double w )
		{
			m_Vector = new double[MATRIX_RANK];

			m_Vector[0] = x;
			m_Vector[1] = y;
			m_Vector[2] = z;
			m_Vector[3] = w;
		}

		/// <summary>
		/// Constructs a 4 dimensional vector and initializes it to the given IPoint3D point
		/// </summary>
		public HomogenousVector( IPoint3D point )
		{
			// The point must not be null; it is dereferenced immediately.
			m_Vector = new double[MATRIX_RANK];

			m_Vector[0] = point.X;
			m_Vector[1] = point.Y;
			m_Vector[2] = point.Z;
			m_Vector[3] = 1.0;
		}

		#endregion

		#region Public Properties
		/// <summary>
		///  Property to get and set the X value of the vector
		/// </summary>
		public double X
		{
			get
			{
				return m_Vector[0];
			}

			set
			{
				m_Vector[0] = value;
			}
		}

		/// <summary>
		///  Property to get and set a value in the vector by the index indirection
		/// </summary>
		public double this[int index]
		{
			get
			{
				// Accepts only indices 0 to 3. The second test is index >= 0 written as a
				// negation.
				Precondition.Check( index < m_Vector.Length && !(index < 0), "Invalid index" );

				return m_Vector[index];
			}

			set
			{
				Precondition.Check( index < m_Vector.Length && !(index < 0), "Invalid index" );

				m_Vector[index] = value;
			}
		}

		/// <summary>
		///  Property to get and set the Y value of the vector
		/// </summary>
		public double Y
		{
			get
			{
				return m_Vector[1];
			}

			set
			{
				m_Vector[1] = value;
			}
		}

		/// <summary>
		///  Property to get and set the Z value of the vector
		/// </summary>
		public double Z
		{
			get
			{
				return m_Vector[2];
			}

			set
			{
				m_Vector[2] = value;
			}
		}

		/// <summary>
		///  Property to get and set the W value of the vector
		/// </summary>
		public double W
		{
			get
			{
				return m_Vector[3];
			}

			set
			{
				m_Vector[3] = value;
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// This method converts this vector to a IPoint3D object
		/// </summary>
		/// <returns>IPoint3D converted from the current Vector</returns>
		internal IPoint3D ConvertToPixel3Point3D()
		{
			// W is dropped, not divided through. For example, (2, 4, 6, 2) converts to (2, 4, 6),
			// not (1, 2, 3).
			return m_N3DFactory.PrimitivesFactory.CreatePoint3D( m_Vector[ 0 ], m_Vector[ 1 ], m_Vector[ 2 ] );
		}

		#endregion
	}
}
