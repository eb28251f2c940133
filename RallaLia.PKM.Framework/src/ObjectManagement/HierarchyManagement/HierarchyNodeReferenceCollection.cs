/*
 * Stores HierarchyNodeReference objects in a SortedList keyed by their ReferenceID, and wraps add,
 * remove and clear with precondition and postcondition checks. Because the list sorts by key, the
 * integer indexer returns entries in key order rather than insertion order: after adding IDs "b"
 * and then "a", this[0] is the "a" reference.
 */
using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
    public class HierarchyNodeReferenceCollection : SortedList
    {
        #region Methods

        public HierarchyNodeReference this[int index] 
        {
            get { return (HierarchyNodeReference) base.GetByIndex( index ); }
        }

        public HierarchyNodeReference this[string key] 
        {
            // SortedList returns null for a key that is absent, so this indexer yields null rather
            // than throwing.
            get { return (HierarchyNodeReference)base[key]; }
        }
        #endregion Methods
        #region Constructors and Destructors

        public HierarchyNodeReferenceCollection() : base ( )
        { }

        #endregion Constructors and Destructors
        #region New Methods

        public virtual void Add(HierarchyNodeReference nodeReference )
        {
            Precondition.Check(
                nodeReference != null, 
                "HierarchyNodeReferenceCollection.Add: nodeReference not valid." );

            // SortedList.Add throws ArgumentException if a reference with the same ReferenceID is
            // already stored, so IDs must be unique within the collection.
            Add( nodeReference.ReferenceID, nodeReference );

            Postcondition.Check(
                Contains( nodeReference.ReferenceID ), 
                "HierarchyNodeReferenceCollection.Add: nodeReference insert error." );
        }

        public virtual void Remove( HierarchyNodeReference nodeReference )
        {
            Precondition.Check(
                nodeReference != null, 
                "HierarchyNodeReferenceCollection.Remove: nodeReference not valid." );

            // Removal is by ReferenceID, so a stored reference with that ID is removed even if it
            // is a different object. An absent ID leaves the list unchanged, and the postcondition
            // still holds.
            base.Remove( nodeReference.ReferenceID );

            Postcondition.Check(
                 !Contains( nodeReference.ReferenceID ), 
                "HierarchyNodeReferenceCollection.Remove: nodeReference remove error." );
        }

        public virtual void Remove( string referenceID )
        {
            Precondition.Check(
                (referenceID != null) && (referenceID != String.Empty), 
                "HierarchyNodeCollection.Remove: node reference ID not valid." );

            base.Remove( referenceID );

            Postcondition.Check(
                !Contains( referenceID ), 
                "HierarchyNodeReferenceCollection.Remove: nodeReference remove error." );
        }

        public override void Clear()
        {
            base.Clear();

            Postcondition.Check(
                Count == 0, 
                "HierarchyNodeReferenceCollection.Clear: list clearing error." );
        }

        #endregion New Methods
    }
}
