/*
 * Keeps a named list of resource items in insertion order. Items hands out a read-only view and
 * replaces the whole list when set, while Add and Remove edit the list in place.
 */
namespace RallaLia.PKM.Extension.ARExporter.ExternalResources
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class ResourceListData
    {
        // Fields
        private List<IResourceItem> m_Items = new List<IResourceItem>();

        // Properties
        public string Name { get; set; }

        public IEnumerable<IResourceItem> Items
        {
            get
            {
                // The wrapper is a live view of the current list, so later Add or Remove calls
                // show through it.
                return new ReadOnlyCollection<IResourceItem>(m_Items);
            }

            set
            {
                // Copies the sequence, so later changes to the caller's collection do not reach
                // this list.
                m_Items = new List<IResourceItem>(value);
            }
        }

        // Methods
        public void Add(IResourceItem resource)
        {
            m_Items.Add(resource);
        }

        public void Remove(IResourceItem resource)
        {
            m_Items.Remove(resource);
        }
    } // Class.
} // Namespace.
