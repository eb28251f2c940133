using RallaLia.PKM.Diagnostics;


namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	/// An instance of this class is used within the <see cref="HierarchyEx"/> class,
	/// and each instance maintains the number of times this part has been detached as
	/// well as the visibility state for this part throughout its part of the hierarchy.
	/// </summary>
	public class ConsumerUseCount
	{
		/// <summary>
		/// The number of detached counts.
		/// </summary>
		/// <value>A value of zero or greater.</value>
		public int DetachedCount
		{
			set
			{
				// Negative counts are rejected, so each decrement must be matched by an earlier
				// increment.
				Precondition.Check(value > -1,
					"ConsumerUseCount : number of detached counts cannot be less than 0.");

				m_DetachedCount = value;
			}
			get { return m_DetachedCount; }
		}


		/// <summary>
		/// The visibility count.
		/// </summary>
		/// <value>A value of zero or greater.</value>
		public int VisibleCount
		{
			set
			{
				// This is the same rule as DetachedCount: callers must not decrement below zero.
				Precondition.Check(value > -1,
					"ConsumerUseCount : number of visible counts cannot be less than 0.");

				m_VisibleCount = value;
			}
			get { return m_VisibleCount; }
		}


		// ===============
		// Private Fields.
		// ===============
		// -------------------------------------------------------
		// m_DetachedCount. How many times this part is detached.
		// -------------------------------------------------------
		private int m_DetachedCount = 0;
		// ------------------------------------------------------------------
		// m_VisibleCount. How many times this part is to be made visible for
		// each part within this part's hierarchy.
		//
		// This value is mainly used when a ModelMotion occurs.
		// ------------------------------------------------------------------
		private int m_VisibleCount  = 0;

	} // End of class ConsumerUseCount.
} // End of namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
