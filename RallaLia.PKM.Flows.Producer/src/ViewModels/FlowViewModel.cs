/*
 * Mutable name and visibility of one flow, as handed to the flow explorer view.
 */
namespace RallaLia.PKM.Flows.Producer.ViewModels
{
	public class FlowViewModel
	{
		public FlowViewModel(string name, bool visible)
		{
			Name = name;
			Visible = visible;
		}

		public string Name { get; set; }

		public bool Visible { get; set; }
	}
}
