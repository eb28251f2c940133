// ====================================================================
//  Project  :    Produktionsmittelkonstruktion (PKM)
//  Purpose  :    Implements a guide.
// ====================================================================

using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

using RallaLia.PKM.Framework.Utility; // For CoordinateConverter.
using RallaLia.PKM.N3DServices;


namespace RallaLia.PKM.Framework.ObjectManagement.GuideManagement
{
	/// <summary>
	/// A Guide defines a straight line (like a ruler) used to constrain the
	/// movement of manipulated parts.
	/// </summary>
	/// <remarks>
	/// A guide is a ruler type instrument that serves to constrain the movement of manipulated parts to
	/// only happen in one direction. Think of a ruler on a piece of paper as you are drawing. There are three default
	/// guides that are always avilable: X, Y, and Z.
	/// </remarks>
	public class Guide : IIdentifiable, IGuide, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Guide"/> class using the specified
		/// identifier.
		/// </summary>
		/// <param name="id">The ID to be set.</param>
		public Guide(string id)
		{
			// The ID is stored exactly as given; only the switch below ignores case, so "X-AXIS"
			// still gets the unit X vector.
			m_ID = id;

			// A null id throws here. Any ID other than the three axis names keeps the field
			// default (0, 1, 0).
			switch (id.ToLower())
			{
				case "x-axis":
					m_Vector = N3DFactory.PrimitivesFactory.CreatePoint3D(1, 0, 0);
					break;

				case "y-axis":
					m_Vector = N3DFactory.PrimitivesFactory.CreatePoint3D(0, 1, 0);
					break;

				case "z-axis":
					m_Vector = N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 1);
					break;
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Guide"/> class.
		/// </summary>
		/// <param name="id">The ID to be set.</param>
		/// <param name="x">The x coordinate, interpreted as the target point.</param>
		/// <param name="y">The y coordinate, interpreted as the target point.</param>
		/// <param name="z">The z coordinate, interpreted as the target point.</param>
		/// <param name="vector">The guide vector.</param>
		public Guide(string id, double x, double y, double z, IPoint3D vector) : this(id)
		{
			// The target point is the point the guide line passes through; the vector only gives
			// its direction.
			m_TargetX = x;
			m_TargetY = y;
			m_TargetZ = z;

			// This runs after the chained constructor, so an explicit vector always replaces the
			// axis vector picked from the ID.
			m_Vector  = vector;
		}


		/// <summary>
		/// Builds a guide through the node's pivot point whose direction is one of the part's local
		/// axes, expressed in world space.
		/// </summary>
		public static IGuide CreateNodeAlignedGuide(IHierarchyPartNode node, AxisAlignment alignment)
		{
			Guide g = new Guide("NewAxis");
			switch (alignment)
			{
				// Only the X and Z cases set a vector here. The Y case keeps the (0, 1, 0) field
				// default, which is the same unit Y direction.
				case AxisAlignment.X:
					g.ID = "NewXAxis_" + node.Name;
					g.GuideVector = N3DFactory.PrimitivesFactory.CreatePoint3D(1, 0, 0);
					break;

				case AxisAlignment.Y:
					g.ID = "NewYAxis_" + node.Name;
					break;

				case AxisAlignment.Z:
					g.ID = "NewZAxis_" + node.Name;
					g.GuideVector = N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 1);
					break;
			}

			// The pivot point is copied as three numbers, so later moves of the part do not move
			// this guide.
			g.m_TargetX = node.Part.PivotPoint.X;
			g.m_TargetY = node.Part.PivotPoint.Y;
			g.m_TargetZ = node.Part.PivotPoint.Z;

			// The matrix applies the part's world transform and then takes back its translation.
			// The net effect rotates (and scales, if the transform scales) a direction without
			// moving it. For example, with a pure translation by (5, 0, 0), the vector (1, 0, 0)
			// stays (1, 0, 0) instead of becoming (6, 0, 0).
			IMatrix4x4 m = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

			m.AddTransform(node.Part.WorldTransform);
			m.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(
				-node.Part.WorldTransform.Translation.X,
				-node.Part.WorldTransform.Translation.Y,
				-node.Part.WorldTransform.Translation.Z
				));

			// The result is not renormalised, so any scale in the world transform changes the
			// vector's length.
			g.GuideVector = m.MultiplyPoint(g.GuideVector);

			return g;
		}


		// ==========================================================================
		//  Dispose
		// ==========================================================================
		/// <summary>
		/// Supports the .NET Garbage Collector and resource releasing mechanism.
		/// </summary>
		public void Dispose()
		{
			// After disposal the rotation properties fail, because they read this vector.
			m_Vector = null;
		}
		// ==========================================================================
		//  Dispose  ( END )
		// ==========================================================================


		// ==========================================================================
		//  ID
		// ==========================================================================
		/// <summary>
		/// Gets or sets the guide identifier.
		/// </summary>
		/// <value>
		/// A string that is used to uniquely identify a guide within a context.
		/// </value>
		public string ID
		{
			get { return this.m_ID; }
			// Renaming a guide already stored in a GuideManager does not change its hashtable key.
			set { m_ID = value; }
		}
		// ==========================================================================
		//  ID  ( END )
		// ==========================================================================
		

		// ==========================================================================
		//  TargetX
		// ==========================================================================
		/// <summary>
		/// Gets or sets the x coordinate of the target point.
		/// </summary>
		/// <value>
		/// The x coordinate of the target point.
		/// </value>
		public double TargetX
		{
			get { return this.m_TargetX; }
			set { m_TargetX = value; }
		}
		// ==========================================================================
		//  TargetX  ( END )
		// ==========================================================================

		
		// ==========================================================================
		//  TargetY
		// ==========================================================================
		/// <summary>
		/// Gets or sets the y coordinate of the target point.
		/// </summary>
		/// <value>
		/// The y coordinate of the target point.
		/// </value>
		public double TargetY
		{
			get { return this.m_TargetY; }
			set { m_TargetY = value; }
		}
		// ==========================================================================
		//  TargetY  ( END )
		// ==========================================================================
		
		
		// ==========================================================================
		//  TargetZ
		// ==========================================================================
		/// <summary>
		/// Gets or sets the z coordinate of the target point.
		/// </summary>
		/// <value>
		/// The z coordinate of the target point.
		/// </value>
		public double TargetZ
		{
			get { return this.m_TargetZ; }
			set { m_TargetZ = value; }
		}
		// ==========================================================================
		//  TargetZ  ( END )
		// ==========================================================================

		
		// ==========================================================================
		//  GuideVector
		// ==========================================================================
		/// <summary>
		/// Gets or sets the guide vector.
		/// </summary>
		/// <value>
		/// The guide vector.
		/// </value>
		public IPoint3D GuideVector
		{
			get { return this.m_Vector; }
			// A null vector is accepted here, but XRotation and YRotation need a vector to
			// convert.
			set { m_Vector = value;     }
		}
		// ==========================================================================
		//  GuideVector  ( END )
		// ==========================================================================


		// ==========================================================================
		//  XRotation
		// ==========================================================================
		/// <summary>
		/// Gets the X-rotation, in radians, of the guide.
		/// </summary>
		/// <value>
		/// The double value that represents the X-rotation of the guide specified in radians.
		/// </value>
		public double XRotation
		{
			get
			{
				// The spherical Y component is returned as the X rotation, and spherical X as the
				// Y rotation (below). The swap is deliberate; keep the two properties paired.
				return CoordinateConverter.CartesianToSpherical(m_Vector).Y;
			}
		}
		// ==========================================================================
		//  XRotation  ( END )
		// ==========================================================================


		// ==========================================================================
		//  YRotation
		// ==========================================================================
		/// <summary>
		/// Gets the Y-rotation, in radians, of the guide.
		/// </summary>
		/// <value>
		/// The double value that represents the Y-rotation of the guide specified in radians.
		/// </value>
		public double YRotation
		{
			get
			{
				return CoordinateConverter.CartesianToSpherical(m_Vector).X;
			}
		}
		// ==========================================================================
		//  YRotation  ( END )
		// ==========================================================================


		// ===============
		// Private Fields.
		// ===============
		// --------------------------------------------------
		// m_ID. The ID used to uniquely identify this guide.
		// --------------------------------------------------
		private string				m_ID          = string.Empty;

		// ---------------------------------
		// Target point for this guide in 3D
		// ---------------------------------
		private double				m_TargetX = 0.0;
		private double				m_TargetY = 0.0;
		private double				m_TargetZ = 0.0;

		// -------------------------------------------------
		// m_Vector. In OpenGL spcace, (0, 1, 0) is UP,
		// (0, -1, 0) is DOWN, (1, 0, 0) is RIGHT, etc.
		// -------------------------------------------------
		private IPoint3D			m_Vector      = N3DFactory.PrimitivesFactory.CreatePoint3D(0, 1, 0);

	} // End of class Guide.
} // End of namespace RallaLia.PKM.Framework.ObjectManagement.GuideManagement
