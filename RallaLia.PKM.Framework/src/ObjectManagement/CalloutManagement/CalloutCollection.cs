/*
 * Stores callouts by ID in a dictionary and mirrors their IDs in a list so they can also be read
 * by position in insertion order. Add and Remove update both structures together, and lookups
 * check the ID through Contains, which rejects null or empty IDs. Bad input or a duplicate ID
 * fails in the Precondition helpers rather than in the dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
	public class CalloutCollection: ICalloutCollection
	{
		/// <summary>
		/// Count and enumeration come from this dictionary, so enumeration order is the
		/// dictionary's and is not guaranteed to match m_OrderedKeys.
		/// </summary>
		private Dictionary<string, ICallout> m_Callouts = new Dictionary<string, ICallout>();
        // Keeps the ordered keys synchronous with dictionary.
        private List<string> m_OrderedKeys = new List<string>();

        public CalloutCollection()
		{
		}

		// Synchronize the mirror with the dictionary.
		public void Add(ICallout newCallout)
		{
			Precondition.Check(newCallout != null, "CalloutCollection.Add: invalid callout object.");
			// Contains also rejects a null or empty ID, so the ID is validated here before it is
			// used as a key.
			Precondition.Check(!this.Contains(newCallout.ID), "CalloutCollection.Add: callout already exists.");
            Precondition.Check(!m_OrderedKeys.Contains(newCallout.ID), "Ordered keys already contains key");
			m_Callouts.Add(newCallout.ID, newCallout);
            m_OrderedKeys.Add(newCallout.ID);
            Postcondition.Check(m_Callouts.ContainsKey(newCallout.ID), "CalloutCollection.Add: Add was not successful.");
		}

		// Synchronize the mirror with the dictionary.
		public void Remove(string calloutID)
		{
			Precondition.Check(calloutID != null && calloutID != String.Empty, "CalloutCollection.Remove: invalid callout ID.");
			Precondition.Check(this.Contains(calloutID), "CalloutCollection.Remove: callout does not exist.");
            Precondition.Check(m_OrderedKeys.Contains(calloutID), "m_OrderedKeys not in sync");
			m_Callouts.Remove(calloutID);
            // List.Remove drops only the first match, which is enough because Add refuses
            // duplicate IDs.
            m_OrderedKeys.Remove(calloutID);
            Precondition.Check(!this.Contains(calloutID), "CalloutCollection.Remove: callout was not removed properly.");
		}

		/// <summary>
		/// Maps a position to an ID through m_OrderedKeys and then to the callout; after adding A,
		/// B and C and removing B, index 1 returns C.
		/// </summary>
		public ICallout this[int index]
		{
			get
			{
                Precondition.ObjectNotNull(m_Callouts, "m_Callouts");
                Precondition.ObjectNotNull(m_OrderedKeys, "m_OrderedKeys");
                Precondition.Check(m_Callouts.Count == m_OrderedKeys.Count, "Ordered keys array not synchronized");
                Precondition.ArgumentRange(index >= 0 && index < this.Count, "index");
                Precondition.Check(m_Callouts.ContainsKey(m_OrderedKeys[index]), "Key doesn't match current callouts");
				return m_Callouts[m_OrderedKeys[index]]; 
			}
		}

        /// <summary>
        /// Filters lazily on each enumeration, yielding only callouts whose Image is non-null.
        /// </summary>
        public IEnumerable<IHasImage> CalloutsWithImage
        {
            get
            {
                foreach (KeyValuePair<string, ICallout> pair in m_Callouts)
                {
                    if (pair.Value.Image != null)
                    {
                        yield return pair.Value;
                    }
                }
            }
        }

		public ICallout Get(string calloutID)
		{
			Precondition.Check(calloutID != null && calloutID != String.Empty, "CalloutCollection.Remove: invalid callout ID.");
			Precondition.Check(this.Contains(calloutID), "CalloutCollection.Remove: callout does not exist.");

			return m_Callouts[calloutID];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

        public IEnumerator<ICallout> GetEnumerator()
        {
            return m_Callouts.Values.GetEnumerator();
        }

		public int Count
		{
			get
			{
				return m_Callouts.Count;
			}
		}

		public bool Contains(string calloutID)
		{
			Precondition.Check(calloutID != null && calloutID != String.Empty, "CalloutCollection.Remove: invalid callout ID.");
			return m_Callouts.ContainsKey(calloutID);
		}

		/// <summary>
		/// Both stores are cleared together so the index accessor's count check still holds.
		/// </summary>
		public void Clear()
		{
			m_Callouts.Clear();
            m_OrderedKeys.Clear();
		}
	}
}
