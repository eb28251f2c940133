/*
 * Gathers what animation processing needs from one knowledge object context, all of it computed
 * once in the constructor: every hierarchy node except the root, the part nodes sorted by
 * attachment, a read-only flag, the loaded version and an empty map of audio warnings. Callers
 * update only the previously processed key frame and the current animation name while they work.
 */
using System;
using System.Collections.Generic;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport
{
    /// <summary>
    /// Wrapper class that simplifies the communication of context specific data for animations.
    /// </summary>
    internal class AnimationDataContext
    {
        /// <summary>
        /// Starts as an empty string instead of null, so the name can be read before any animation
        /// has been named.
        /// </summary>
        private string m_CurrentAnimationName = string.Empty;

        private IHierarchyNodeCollection m_AllNodes;
        private IKnowledgeObjectContext m_Context;
        private ICollection<IPart> m_SortedParts;
        
        private bool m_IsAnimationDataReadOnly;
        /// <summary>
        /// Callers store this between key frames. The class itself only holds the value and never
        /// changes it.
        /// </summary>
        private IKeyFrame m_PreviouslyProcessedKeyFrame;


        private Dictionary<string, string> m_AudioLoadWarnings;

        private Version m_LoadedVersion;

        public IKnowledgeObjectContext Context
        {
            get
            {
                return m_Context;
            }
        }

        public IHierarchyNodeCollection AllNodes
        {
            get
            {
                return m_AllNodes;
            }
        }

        public ICollection<IPart> SortedParts
        {
            get
            {
                return m_SortedParts;
            }
        }

        public bool IsAnimationDataReadOnly
        {
            get
            {
                return m_IsAnimationDataReadOnly;
            }
        }

        public IKeyFrame PreviouslyProcessedKeyFrame
        {
            get
            {
                return m_PreviouslyProcessedKeyFrame;
            }
            set
            {
                m_PreviouslyProcessedKeyFrame = value;
            }
        }

        public Dictionary<string, string> AudioMissingWarnings
        {
            get { return m_AudioLoadWarnings; }
        }

        public string CurrentAnimationName
        {
            get { return m_CurrentAnimationName; }
            set { m_CurrentAnimationName = value; }
        }

        public Version LoadedVersion
        {
            get { return m_LoadedVersion; }
        }

        public AnimationDataContext(IKnowledgeObjectContext context, bool isAnimationDataReadOnly, 
                                    Version loadedVersion)
        {
            // The context must not be null, because the next statement reads its HierarchyRoot.
            m_Context = context;
            // Leaves out the root by combining the AllNodes selector with the negated Root
            // selector. The result is stored here, and AllNodes returns this stored collection.
            m_AllNodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.AllNodes &
                                                       !NodeCollector.Selector.Root);
            // Takes the part nodes from the stored node collection, so the root is never among
            // them, and lets HierarchyDataManager order them by attachment.
            m_SortedParts = HierarchyDataManager.SortPartsUsingAttachments(m_AllNodes.Collect(NodeCollector.Selector.PartNodes));            
            m_IsAnimationDataReadOnly = isAnimationDataReadOnly;

            // Starts empty for each context. Callers fill it through the AudioMissingWarnings
            // getter.
            m_AudioLoadWarnings = new Dictionary<string, string>();
            m_LoadedVersion = loadedVersion;
        }

        /// <summary>
        /// Sets the read-only flag to false.
        /// </summary>
        public AnimationDataContext(IKnowledgeObjectContext context, Version loadedVersion)
            : this(context, false, loadedVersion)
        {
        }
    }
}
