using System.ComponentModel;

namespace RallaLia.PKM.UserInterface.PropertyGrid.TypeConverters
{
	/// <summary>
	/// Shows an object property as an expandable row whose children are the object's own
	/// (globalized) properties; the row's text is the object's ToString.
	/// </summary>
	public class ObjectConverter : ExpandableObjectConverter
	{
	}
}
