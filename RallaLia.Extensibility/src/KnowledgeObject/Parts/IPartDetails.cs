/*
 * Holds a part's name with its callouts, links and labels; of these, only links can be replaced.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Parts
{
	public interface IPartDetails : IDisposable
	{
		string Name { get; set; }

		ICalloutCollection Callouts { get; }
		ILinkCollection Links { get; set; }
		ILabelCollection Labels { get; }
	}
}
