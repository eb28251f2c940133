/*
 * Passes two read-only snapshots to event handlers: the hierarchy nodes doing the affecting and
 * the keyframe dictionaries affected. Each constructor runs both inputs through
 * Precondition.ArgumentNotNull, copies their elements into a new list and keeps only a read-only
 * wrapper. The data can then be changed neither through the properties nor by later changes to the
 * caller's sequences.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Animation.Events
{
    public class ImpactStatusEventArgs : EventArgs
    {
        private IList<IKeyFrameDictionary> m_AffectedAnimations;
        private IList<IHierarchyNode> m_AffectingNodes;
        public IList<IHierarchyNode> AffectingNodes
        {
            get { return m_AffectingNodes; }
        }

        public IList<IKeyFrameDictionary> AffectedAnimations
        {
            get { return m_AffectedAnimations; }
        }

        public ImpactStatusEventArgs(IEnumerable<IHierarchyNode> affectingNodes, IEnumerable<IKeyFrameDictionary> affectedAnimations)
        {
            Precondition.ArgumentNotNull(affectedAnimations, "affectedAnimations");
            Precondition.ArgumentNotNull(affectingNodes, "affectingNodes");
            // The copy is taken here, so items added to the source afterwards are not seen.
            // AsReadOnly makes Add or index assignment through the property throw
            // NotSupportedException.
            m_AffectedAnimations = new List<IKeyFrameDictionary>(affectedAnimations).AsReadOnly();
            m_AffectingNodes = new List<IHierarchyNode>(affectingNodes).AsReadOnly();
        }

        public ImpactStatusEventArgs(IHierarchyNodeCollection affectingNodes, IEnumerable affectedAnimations)
        {
            Precondition.ArgumentNotNull(affectingNodes, "affectingNodes");
            Precondition.ArgumentNotNull(affectedAnimations, "affectedAnimations");
            List<IKeyFrameDictionary> affectedList = new List<IKeyFrameDictionary>();
            // The untyped sequence is cast element by element; an element that isn't an
            // IKeyFrameDictionary throws InvalidCastException and no instance is built.
            foreach (IKeyFrameDictionary frames in affectedAnimations)
            {
                affectedList.Add(frames);
            }
            m_AffectedAnimations = affectedList.AsReadOnly();
            List<IHierarchyNode> affectingList = new List<IHierarchyNode>();
            // Only the collection's Values are copied, in the order they enumerate.
            foreach (IHierarchyNode node in affectingNodes.Values)
            {
                affectingList.Add(node);
            }
            m_AffectingNodes = affectingList.AsReadOnly();
        }
    }
}
