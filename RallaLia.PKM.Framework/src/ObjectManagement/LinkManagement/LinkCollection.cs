using System;
using System.Collections;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
    /// <summary>
    /// Represents a collection of links.
    /// </summary>
    public class LinkCollection : ILinkCollection
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public LinkCollection()
        {
        }
        #endregion Constructors

        #region ILinkCollection
        /// <summary>
        /// Accessor for getting a particular link, specified by the provided index value.
        /// </summary>
        public ILink this[int index]
        {
            get
            {
                Precondition.Check(index >= 0, "LinkCollection: index cannot be less than 0.");
                Precondition.Check(index < m_LinkCollection.Count, "LinkCollection: index is out of range.");
                return (ILink)m_LinkCollection[index];
            }
        }

        /// <summary>
        /// Determines the number of links that this collection possesses.
        /// </summary>
        public int Count
        {
            get
            {
                return m_LinkCollection.Count;
            }
        }

        /// <summary>
        /// COM-friendly version of returning values from this collection.
        /// </summary>
        public ArrayList Values
        {
            get
            {
                return m_LinkCollection;
            }
        }

        /// <summary>
        /// Position in this list and each link's Interaction are kept equal: the link at index i
        /// has Interaction i, as long as links enter through Insert, or through Add at the end with
        /// the right number.
        /// </summary>
        private ArrayList m_LinkCollection = new ArrayList();
        #endregion ILinkCollection

        #region iPlanetCollection
        /// <summary>
        /// Adds a new link item onto the end of the collection.
        /// </summary>
        /// <param name="newLink">Link object.</param>
        public virtual void Add(ILink newLink)
        {
            Precondition.Check(newLink != null, "LinkCollection: cannot add a null object.");
            // Add leaves Interaction untouched, so the caller must give the new link Interaction
            // equal to Count before the call.
            m_LinkCollection.Add(newLink);
        }

        /// <summary>
        /// Removes a link item from the list.
        /// </summary>
        /// <param name="someLink">Link object to be removed from the list.</param>
        public virtual void Remove(ILink someLink)
        {
            Precondition.Check(someLink != null, "LinkCollection: cannot remove a null object.");
            // Contains and IndexOf use Equals, so the first matching link is the one removed.
            Precondition.Check(m_LinkCollection.Contains(someLink), "LinkCollection: input link does not exist in the collection.");

            int indexToBeRemoved = m_LinkCollection.IndexOf(someLink);
            m_LinkCollection.Remove(someLink);

            // Links after the removed one shift down one place and have their Interaction lowered
            // to match. Example: removing index 1 of 4 turns Interactions 2,3 into 1,2.
            if (indexToBeRemoved < m_LinkCollection.Count)
            {
                //If the link item is not at the end of the list,
                //its interaction needs to be decremented.
                DecrementInteractions(indexToBeRemoved);
            }
        }

        /// <summary>
        /// Remove a link item from the list at a particular index.
        /// </summary>
        /// <param name="index">Location of the link to be removed from the list.</param>
        public virtual void RemoveAt(int index)
        {
            Precondition.Check(index >= 0, "LinkCollection: index cannot be less than 0.");
            Precondition.Check(index < m_LinkCollection.Count, "LinkCollection: index is out of range.");
            m_LinkCollection.RemoveAt(index);

            // Removing the last link shifts nothing, so no renumbering is done.
            if (index < m_LinkCollection.Count)
            {
                //If the link item is not at the end of the list,
                //its interaction needs to be decremented.
                DecrementInteractions(index);
            }
        }

        /// <summary>
        /// Inserts a new link at a certain index in the list.
        /// </summary>
        /// <param name="index">Position to insert the new link.</param>
        /// <param name="newLink">Link object to be inserted in the list.</param>
        public virtual void Insert(int index, ILink newLink)
        {
            // There is no upper check here; an index above Count is rejected by ArrayList itself
            // with ArgumentOutOfRangeException.
            Precondition.Check(index >= 0, "LinkCollection: index cannot be less than 0.");
            Precondition.Check(newLink != null, "LinkCollection: cannot insert a null object.");
            m_LinkCollection.Insert(index, newLink);

            // The links behind the new one move up a place. Example: inserting at 1 into 3 links
            // turns old Interactions 1,2 into 2,3; the new link must carry Interaction 1 itself.
            if (index < m_LinkCollection.Count - 1)
            {
                //If the link item is not at the end of the list,
                //the interactions of the following items need to be incremented.
                IncrementInteractions(index + 1);
            }
        }

        /// <summary>
        /// Provide a deep copy of the current LinkCollection
        /// </summary>
        /// <returns>New LinkCollection object with equal content.</returns>
        public virtual ILinkCollection DeepCopy()
        {
            ArrayList newLinkCollection = new ArrayList();

            // Elements are cast to the concrete Link class; an ILink that is not a Link throws
            // InvalidCastException here.
            foreach (Link oldLink in m_LinkCollection)
            {
                Link copyLink = null;
                // A fresh node reference is built so the copy shares no reference object with the
                // original; the hotspot object itself is passed through, not copied.
                HierarchyNodeReference newRef = new HierarchyNodeReference(oldLink.NodeReference.ReferenceID, oldLink.NodeReference.LabelValue);

                // Subclass tests must come before any base they inherit from; any type not listed
                // falls through to the throw.
                if (oldLink is ModelLink)
                {
                    ModelLink oldModelLink = oldLink as ModelLink;
                    copyLink = new ModelLink(oldModelLink.Name, oldModelLink.FileName, oldModelLink.ModelScale,
                        oldModelLink.UseAbsolutePath, oldModelLink.ConfigurationTitle, newRef, oldModelLink.Interaction, oldModelLink.Hotspot);
                }
                else if (oldLink is EmailLink)
                {
                    EmailLink oldEmailLink = oldLink as EmailLink;
                    copyLink = new EmailLink(oldEmailLink.Name, oldEmailLink.FileName, oldEmailLink.MailSubject,
                        oldEmailLink.MailMessage, newRef, oldEmailLink.Interaction, oldEmailLink.Hotspot);
                }
                else if (oldLink is HtmlLink)
                {
                    HtmlLink oldHtmlLink = oldLink as HtmlLink;
                    copyLink = new HtmlLink(oldHtmlLink.Name, oldHtmlLink.FileName, oldHtmlLink.UseAbsolutePath,
                        oldHtmlLink.Target, newRef, oldHtmlLink.Interaction, oldHtmlLink.Hotspot);
                }
                else if (oldLink is OtherLink)
                {
                    OtherLink oldOtherLink = oldLink as OtherLink;
                    copyLink = new OtherLink(oldOtherLink.Name, oldOtherLink.FileName, oldOtherLink.UseAbsolutePath,
                        newRef, oldOtherLink.Interaction, oldOtherLink.Hotspot);
                }
                else if (oldLink is AnimationLink)
                {
                    AnimationLink oldAnimationLink = oldLink as AnimationLink;
                    copyLink = new AnimationLink(oldAnimationLink.Name, oldAnimationLink.FileName,
                        newRef, oldAnimationLink.Interaction, oldAnimationLink.Hotspot);
                }
                else if (oldLink is SnapshotLink)
                {
                    SnapshotLink oldSnapshotLink = oldLink as SnapshotLink;
                    copyLink = new SnapshotLink(oldSnapshotLink.Name, oldSnapshotLink.FileName,
                                    oldSnapshotLink.AnimationLength, newRef, oldSnapshotLink.Interaction,
                                    oldSnapshotLink.Hotspot);
                }
                else
                {
                    throw new InvalidOperationException("Unexpected link type " + oldLink.GetType());
                }

                newLinkCollection.Add(copyLink);
            }

            LinkCollection newCollection = new LinkCollection();
            // The copies are placed directly, skipping Add, so their Interaction values stay as in
            // the source.
            newCollection.m_LinkCollection = newLinkCollection;
            return newCollection;
        }

        /// <summary>
        /// Get the index of a ILink.
        /// </summary>
        /// <param name="linkName">name of the link.</param>
        /// <returns>index of the link. -1 when the link is not found.</returns>
        public virtual int IndexOf(string linkName)
        {
            Precondition.Check((linkName != null) && (linkName.Length > 0), "LinkCollection: link name cannot be null or empty.");

            int index = 0;
            bool found = false;
            foreach (Link link in m_LinkCollection)
            {
                // Comparison is ordinal and case-sensitive; the first match wins when names
                // repeat.
                if (link.Name.Equals(linkName))
                {
                    found = true;
                    break;
                }

                index++;
            }

            if (!found)
            {
                index = -1;
            }

            return index;
        }

        /// <summary>
        /// Uses Equals like ArrayList.IndexOf, returning -1 when absent.
        /// </summary>
        public virtual int IndexOf(ILink link)
        {
            Precondition.ArgumentNotNull(link, "link");
            return m_LinkCollection.IndexOf(link);
        }

        /// <summary>
        /// Clear all the ILinks from the LinkCollection
        /// </summary>
        public virtual void Clear()
        {
            // Clearing does not touch Interaction values of the removed links.
            m_LinkCollection.Clear();
        }

        /// <summary>
        /// Sort links using the interaction of each link in the LinkCollection.
        /// </summary>
        public void SortUsingInteractions()
        {
            // Each Interaction is used as a slot index, so the values must be exactly 0..Count-1
            // without gaps or repeats. A repeat overwrites an earlier link and leaves a null slot,
            // which then enters the list.
            Link[] array = new Link[m_LinkCollection.Count];
            foreach (Link link in m_LinkCollection)
            {
                // A negative Interaction is not caught here and throws IndexOutOfRangeException on
                // the next line.
                Invariant.Check(link.Interaction < array.Length, "link's interaction is out of bounds.");
                array[link.Interaction] = link;
            }
            m_LinkCollection.Clear();
            m_LinkCollection.AddRange(array);
        }

        private void DecrementInteractions(int startIndex)
        {
            Precondition.Check(startIndex >= 0, "startIndex must be a non neg number");
            Precondition.Check(startIndex < m_LinkCollection.Count, "startIndex can not be larger than linkCollection size");
            ILink link = null;
            for (int i = startIndex; i < m_LinkCollection.Count; i++)
            {
                link = m_LinkCollection[i] as ILink;
                link.Interaction -= 1;
            }
        }

        private void IncrementInteractions(int startIndex)
        {
            Precondition.Check(startIndex >= 0, "startIndex must be a non neg number");
            Precondition.Check(startIndex < m_LinkCollection.Count, "startIndex can not be larger than linkCollection size");
            ILink link = null;
            for (int i = startIndex; i < m_LinkCollection.Count; i++)
            {
                link = m_LinkCollection[i] as ILink;
                link.Interaction += 1;
            }
        }
        #endregion iPlanetCollection
    }
}
