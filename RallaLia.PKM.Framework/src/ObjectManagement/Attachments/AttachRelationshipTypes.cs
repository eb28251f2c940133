/*
 * Short string codes that mark an attach relationship as primary, secondary or temporary.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
	public static class AttachRelationshipTypes
	{
		public static readonly string Primary = "Pri";
		public static readonly string Secondary = "Sec";
		public static readonly string Temporary = "Tmp";
	}
}
