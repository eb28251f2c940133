/*
 * Wraps a list of strings that is created on first use, so a default StringList works without
 * setup. Because this is a struct, copies share the list only if it existed before the copy was
 * made.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;


namespace Quaranor
{
    internal struct StringList
    {
        private List<string> m_Collection;

        public void Add(string o)
        {
            if (m_Collection == null)
            {
                m_Collection = new List<string>();
            }
            m_Collection.Add(o);
        }
        
        public List<string> get_IList()
        {
            if (m_Collection == null)
            {
                m_Collection = new List<string>();
            }

            // Callers get a copy, so changes to the returned list do not affect this one.
            var retVal = new List<string>();

            retVal.AddRange(m_Collection);

            return retVal;
        }

        private void CreateCollection()
        {
            if (m_Collection == null)
            {
                m_Collection = new List<string>();
            }
        }

        private List<string> Clone()
        {
            List<string> retVal = new List<string>();

            // AddRange throws on a null list, so Add or CreateCollection must have run first.
            retVal.AddRange(m_Collection);

            return retVal;
        }

        public bool Contains(string o)
        {
            bool retVal = false;
            List<string> collection = m_Collection;
            // A StringList that was never added to reports false without creating the list.
            if (collection != null)
            {
                retVal = collection.Contains(o);
            }
            return retVal;
        }
    }
}
