/*
 * Handler taking filename, configuration and tag, returning a knowledge-object context.
 */
namespace RallaLia.PKM.Mobilizer.Links
{
	internal delegate RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext NavigateToFileHandler(string filename, string configuration, object tag);
}
