using System;

using RallaLia.PKM.Mobilizer.Parts;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Mobilizer.Links;
using RallaLia.PKM.Mobilizer.API.Animation;
using RallaLia.PKM.Flows.Core;

namespace RallaLia.PKM.Mobilizer.Animations
{
	/// <summary>
    /// Defines the delegate for the ProgressChanged event
	/// </summary>
    internal delegate void ProgressChangedHandler(TimeSpan currentPosition, TimeSpan totalLength);
}
