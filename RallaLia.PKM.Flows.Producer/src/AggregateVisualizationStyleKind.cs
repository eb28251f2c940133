/*
 * Three style scopes; Unknown comes first, so it is the enum's default value.
 */
namespace RallaLia.PKM.Flows.Producer
{
	public enum AggregateVisualizationStyleKind
	{
		Unknown,
		Selected,
		All,
	}
}
