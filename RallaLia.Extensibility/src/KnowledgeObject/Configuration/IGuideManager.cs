/*
 * Manages guides held in a Hashtable: adding, checking by ID, and removing by ID or by instance,
 * each reported as a bool, plus a default ID and a modified notice.
 */
using System;
using System.Collections;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
    public interface IGuideManager : IDisposable
    {
		bool AddGuide(IGuide guide);

		bool Contains(string id);
        
		string GetDefaultID();

		void GuideModified();

		Hashtable Guides { get; }

		bool RemoveGuide(string guideID);

		bool RemoveGuide(IGuide guide);
    }
}
