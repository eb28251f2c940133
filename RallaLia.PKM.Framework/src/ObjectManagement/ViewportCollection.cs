using System.Collections;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.ObjectManagement
{
    /// <summary>
    /// The viewports of a display context, in the order they were added.
    /// </summary>
    public class ViewportCollection : CollectionBase, IViewportCollection
    {
        public int Add(IViewport value)
        {
            return List.Add(value);
        }

        public bool Contains(IViewport value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// The viewport with the given ID, or null.
        /// </summary>
        public IViewport GetByID(string id)
        {
            foreach (IViewport viewport in List)
            {
                if (viewport.ID == id)
                    return viewport;
            }
            return null;
        }

        public int IndexOf(IViewport value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, IViewport value)
        {
            List.Insert(index, value);
        }

        public void Remove(IViewport value)
        {
            List.Remove(value);
        }
    }
}
