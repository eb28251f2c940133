using System;
using System.Collections;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.UserInterface.Dialogs
{
	
	/// <summary>
	/// This structure hold a control collection used by all classes
	/// that internally manage Wizard pages.
	/// </summary>
	internal class ControlCollection
	{

		#region Public Properties

		/// <summary>
		/// Returns an array representing all the values in the given control
		/// collection.
		/// </summary>
		public Array Values
		{
			// Returns a fresh copy on each call, so adding to or clearing the collection during
			// enumeration does not disturb the loop.
			get
			{				
				return m_Controls.ToArray();
			}
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Adds a given control to the control collection.
		/// </summary>
		public void Add(Control control)
		{
			Precondition.Check(control != null, "ControlCollection.Add: The control cannot be null");
			// Duplicates are rejected through reference equality, since Control does not override
			// Equals.
			Precondition.Check(!m_Controls.Contains(control), "ControlCollection.Add: The control already exist in the collection");			

			m_Controls.Add(control);

			Postcondition.Check(m_Controls.Contains(control), "ControlCollection.Add: The control was not added successfully.");			
		}

		/// <summary>
		/// Clears the control collection.
		/// </summary>
		public void Clear()
		{
			m_Controls.Clear();
			Postcondition.Check(m_Controls.Count == 0, "ControlCollection.Add: The control was not cleared successfully.");			
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for ControlCollection
		/// </summary>
		public ControlCollection()
		{
			
		}

		#endregion


		#region Data Members

		ArrayList m_Controls = new ArrayList ();

		#endregion
	}
}
