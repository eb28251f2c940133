using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
	/// <summary>
	/// Creates an inherited PropertyGrid that will display the LabelsPropertyTab for a module's 
	/// labels.
	/// DefaultTabType: All inherited PropertyGrids should return their customized PropertyTab here.
	/// </summary>
	public class LabelsPropertyGrid : PropertyGrid
	{
		/// <summary>
		/// Gets the default type of tab.
		/// </summary>
		/// <value>The default type of tab.</value>
		protected override Type DefaultTabType
		{
			// PropertyGrid creates an instance of this tab type as its default tab, so the
			// module's labels show on the LabelsPropertyTab instead of the standard property tab.
			get { return typeof(LabelsPropertyTab); }
		}
	}
}
