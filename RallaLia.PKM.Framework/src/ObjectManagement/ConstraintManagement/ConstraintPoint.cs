using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Utility;
namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
	/// <summary>
	/// This class defines a unit created for 3K based constraint system. It is
	/// composed of the keyframes transforms of the constrained part and the static part
	/// as well as the stored relative transformation when the system was created.
	/// </summary>
	public class ConstraintPoint: IConstraintPoint, IDisposable
	{
		/// <summary>
		/// Stored and cloned as given; no range check is applied, so zero or negative values are
		/// accepted.
		/// </summary>
		private double m_DistanceBetweenParts;
		
		private IMatrix4x4 m_ConstrainedPartMatrix;
		private IMatrix4x4 m_StaticPartMatrix;
		private IMatrix4x4 m_ConstrainedPartToStaticPartMatrix;
		
		private ConstraintPointBehavior m_Behavior = ConstraintPointBehavior.AcceptsUserInput;

		/// <summary>
		/// Gets or sets the absolute distance between the parts.
		/// </summary>
		public double DistanceBetweenParts
		{
			get
			{
				return this.m_DistanceBetweenParts;
			}
			set
			{
				this.m_DistanceBetweenParts = value;
			}
		}

		/// <summary>
		/// Gets or sets the matrix of the constrained part.
		/// </summary>
		public IMatrix4x4 ConstrainedPartMatrix
		{
			get
			{
				// Fails rather than returning null once Dispose has cleared the matrix.
				Invariant.ObjectNotNull(this.m_ConstrainedPartMatrix, "m_ConstrainedPartMatrix");

				// Returns a fresh matrix built from the stored one, so callers can change the
				// result without moving this point.
				IMatrix4x4 clonedMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				clonedMatrix.AddTransform(this.m_ConstrainedPartMatrix);

				return clonedMatrix;
			}
			set
			{
				Precondition.ArgumentNotNull(value, "m_ConstrainedPartMatrix");

				// Copies the value instead of keeping the caller's reference, so later changes to
				// the argument cannot make the relative matrix stale.
				this.m_ConstrainedPartMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				this.m_ConstrainedPartMatrix.AddTransform(value);
				
				// The relative matrix depends on both part matrices and must be recomputed
				// whenever either changes.
				this.UpdateRelativeMatrix();
			}
		}


		/// <summary>
		/// Gets or sets the matrix of the static part.
		/// </summary>
		public IMatrix4x4 StaticPartMatrix
		{
			get
			{
				Invariant.ObjectNotNull(this.m_StaticPartMatrix, "m_StaticPartMatrix");

				IMatrix4x4 clonedMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				clonedMatrix.AddTransform(this.m_StaticPartMatrix);

				return clonedMatrix;
			}
			set
			{
				Precondition.ArgumentNotNull(value, "m_StaticPartMatrix");
	
				this.m_StaticPartMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				this.m_StaticPartMatrix.AddTransform(value);
				
				// Same rule as the constrained part: any change to one side re-derives the
				// relative transform.
				this.UpdateRelativeMatrix();
			}
		}

		/// <summary>
		///  Gets the matrix that represents the transform from the centred matrix
		///  of the constrained part to the centred matrix of the static part.
		/// </summary>
		/// <remarks>
		/// Returns a copy of the matrix.
		/// </remarks>
		public IMatrix4x4 ConstrainedPartToStaticPartMatrix
		{
			get
			{
				// This matrix has no setter; it only changes through UpdateRelativeMatrix.
				Invariant.ObjectNotNull(this.m_ConstrainedPartToStaticPartMatrix, "m_ConstrainedPartToStaticPartMatrix");

				IMatrix4x4 clonedRelativeMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				clonedRelativeMatrix.AddTransform(this.m_ConstrainedPartToStaticPartMatrix);

				return clonedRelativeMatrix;
			}
		}

		private string m_Name;

		/// <summary>
		/// Gets or sets the name of this constraint point
		/// </summary>
		public string Name
		{
			get
			{
				return this.m_Name;
			}
			set
			{
				// Null and empty names are both rejected, matching the constructor.
				Precondition.ArgumentNotNull(value, "name");
				Precondition.ArgumentNotEmpty(value, "name");
				
				this.m_Name = value;
			}
		}

		/// <summary>
		/// Gets or sets the constraint point behavior
		/// </summary>
		public ConstraintPointBehavior Behavior
		{
			get
			{
				return this.m_Behavior;
			}
			set
			{
				this.m_Behavior = value;
			}
		}


		/// <summary>
		/// Constructs a new constraint point.
		/// </summary>
		public ConstraintPoint(string name, double distanceBetweenParts, IMatrix4x4 constrainedPartMatrix, IMatrix4x4 staticPartMatrix)
		{
			Precondition.ArgumentNotNull(name, "name");
			Precondition.ArgumentNotEmpty(name, "name");
			Precondition.ArgumentNotNull(constrainedPartMatrix, "constrainedPartMatrix");
			Precondition.ArgumentNotNull(staticPartMatrix, "staticPartMatrix");
			
			// Both part matrices must be assigned before UpdateRelativeMatrix, which fails on a
			// null matrix.
			this.m_ConstrainedPartMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			this.m_ConstrainedPartMatrix.AddTransform(constrainedPartMatrix);
			
			this.m_StaticPartMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			this.m_StaticPartMatrix.AddTransform(staticPartMatrix);
			
			this.m_DistanceBetweenParts = distanceBetweenParts;
			
			// The name is assigned after the relative matrix, so a failure in the transform
			// calculation leaves no named half-built point.
			this.UpdateRelativeMatrix();
			
			this.m_Name = name;
		}

		/// <summary>
		/// Clone the object.
		/// </summary>
		public IConstraintPoint Clone()
		{
			// The constructor copies the matrices again and re-derives the relative transform, so
			// the clone shares no matrix with this point.
			ConstraintPoint constraint = new ConstraintPoint(this.m_Name, this.m_DistanceBetweenParts, this.m_ConstrainedPartMatrix.Clone(), this.m_StaticPartMatrix.Clone());
			// Behavior is not a constructor argument and would otherwise fall back to
			// AcceptsUserInput.
			constraint.Behavior = this.m_Behavior;
			
			return constraint;
		}

		/// <summary>
		/// Disposes all data members by setting them to a null reference.
		/// </summary>
		public void Dispose()
		{
			// After this, the matrix getters and setters fail their null checks until both part
			// matrices are set again.
			this.m_ConstrainedPartMatrix = null;
			this.m_ConstrainedPartToStaticPartMatrix = null;
			this.m_StaticPartMatrix = null;
		}

		/// <summary>
		/// Derives the constrained-to-static transform from the two stored part matrices; both must
		/// be non-null.
		/// </summary>
		private void UpdateRelativeMatrix()
		{
			Invariant.ObjectNotNull(this.m_ConstrainedPartMatrix, "constrained part matrix");
			Invariant.ObjectNotNull(this.m_StaticPartMatrix, "static part matrix");
			this.m_ConstrainedPartToStaticPartMatrix = ConstraintCalculator.FindAToBRelativeTransform(this.m_ConstrainedPartMatrix, this.m_StaticPartMatrix);
		}
	}
}
