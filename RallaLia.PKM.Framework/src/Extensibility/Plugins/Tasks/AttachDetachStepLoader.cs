using System;
using System.Xml.XPath;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;


namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	#region AttachDetachStepLoader Class

	///<summary>
	/// Loads the the AttachDetach task step from a node in the task file
	///</summary>
	internal class AttachDetachStepLoader :
        PluginBase, ITaskStepLoader
	{
		#region Static Memebers
		private static readonly Guid PluginID = new Guid("DEFF9635-56D5-40e2-9D63-0FC9E85E9B22");
		private static readonly string PluginName = AttachDetachStep.AttachDetachStepType + "Loader";
		private static readonly Version PluginVersion = new Version(1, 0);
		#endregion

        #region Data Members
        private IHost m_Host;
        #endregion

		#region ITaskStepLoader Members

        public string StepType
		{
			get
			{
				return AttachDetachStep.AttachDetachStepType;
			}
		}

		public ITaskStep Load(XPathNavigator stepNode)
		{ 
            // Initialize must run before Load; the host context supplies the parts, hierarchy and
            // attach relationships used below.
            Precondition.ObjectNotNull(m_Host, "m_Host");

            AttachDetachStep step = new AttachDetachStep(m_Host.Context);
            // action type attribute
            string actionTypeString = stepNode.GetAttribute(TaskXmlConstants.ActionTypeAttribute, string.Empty);
            // Enum.IsDefined is checked first so that an unknown or missing actionType fails with
            // a clear message instead of an exception from Enum.Parse. Both calls are
            // case-sensitive and compare against the enum member names.
            Precondition.Check(Enum.IsDefined(typeof(RallaLia.Extensibility.KnowledgeObject.Tasks.StepType), actionTypeString), "invalid action type for Attach/Detach step");
            step.ActionType = (RallaLia.Extensibility.KnowledgeObject.Tasks.StepType)Enum.Parse(typeof(RallaLia.Extensibility.KnowledgeObject.Tasks.StepType), actionTypeString);

            // Only Attach steps carry a parts map; a Detach step is returned with no attached
            // parts, matching what the saver writes.
            if (step.ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Attach)
            {
                this.LoadAttachedParts(step, stepNode);
            }

            return step;
		}
		#endregion

		#region IPlugin Members
        public override void Initialize(IHost host)
        {
            m_Host = host;
        }

        #endregion

		#region Constructor and Destructor Definitions
		public AttachDetachStepLoader()
		{
			m_ID = AttachDetachStepLoader.PluginID;
			m_Name = AttachDetachStepLoader.PluginName;
			m_Version = AttachDetachStepLoader.PluginVersion;
		}
		#endregion

        #region IDisposable members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, 
        /// or resetting unmanaged resources.
        /// </summary>
        /// <remarks>
        /// For more information about implementing <see cref="IDisposable"/>, see 
        /// <see href="http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconimplementingdispose.asp">
        /// Implementing a Dispose Method</see>.
        /// </remarks>
        public void Dispose()
        {
            m_Host = null;
        }

        #endregion

        #region Private Methods

        private void LoadAttachedParts(AttachDetachStep step, XPathNavigator stepNode)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ArgumentNotNull(stepNode, "stepNode");

            // A file written by AttachDetachStepSaver has an AttachPartsMap element with explicit
            // parents and locations. Without one, the map is rebuilt from the step's part
            // references using primary relationships.
            XPathNavigator attachPartsMapNode = stepNode.SelectSingleNode(string.Format(TaskXmlConstants.ChildNodeNameBasedSearchString, AttachDetachStepSaver.AttachPartsMap));
            if (attachPartsMapNode != null)
            {
                this.LoadAttachedPartsMap(step, attachPartsMapNode);
            }
            else
            {
                this.ConstructAttachedPartsMap(step, stepNode);
            }
        }

        /// <summary>
        /// Rebuilds the part-to-relationship map from saved part elements. An empty
        /// attachedToParentId adds the part with a null relationship, which is the value the saver
        /// writes for a null relationship.
        /// </summary>
        private void LoadAttachedPartsMap(AttachDetachStep step, XPathNavigator attachPartsMapNode)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ArgumentNotNull(attachPartsMapNode, "attachPartsMapNode");

            XPathNodeIterator partNodeIterator = attachPartsMapNode.SelectChildren(TaskXmlConstants.PartNodeTagName, TaskXmlConstants.TaskNamespaceUri);
            IKnowledgeObjectContext context = m_Host.Context;
            while (partNodeIterator.MoveNext())
            {
                XPathNavigator partNode = partNodeIterator.Current;
                // The lookup result is used without a null check, so a part id that is not in
                // AvailableParts (or is not a part node) fails further down.
                IHierarchyPartNode partWithAttachmentNode = context.KnowledgeObject.AvailableParts[partNode.GetAttribute(TaskXmlConstants.PartIdAttribute, string.Empty)] as IHierarchyPartNode;
                IAttachRelationship attachRelationship = null;
                string attachedToParentId = partNode.GetAttribute(AttachDetachStepSaver.AttachedToParentIdAttribute, string.Empty);
                if (attachedToParentId != string.Empty)
                {
                    IHierarchyPartNode attachedToParentNode = context.KnowledgeObject.AvailableParts[attachedToParentId] as IHierarchyPartNode;
                    string location = partNode.GetAttribute(AttachDetachStepSaver.AttachRelationshipLocationAttribute, string.Empty);
                    // A classified part is matched on its classification's relationships by parent
                    // reference and location. An unclassified part uses the direct part-to-parent
                    // lookup, and only when the parent is not excluded in the active
                    // configuration.
                    if (partWithAttachmentNode.Part.IsClassified)
                    {
                        foreach (IAttachRelationship attach in context.AttachRelationships.GetAttachRelationships(partWithAttachmentNode.Part.Classification))
                        {
                            // The comparison is by reference, so the parent must be the same IPart
                            // instance that is held in AvailableParts.
                            if (attachedToParentNode != null && object.ReferenceEquals(attach.Parent, attachedToParentNode.Part) && attach.Location.Equals(location))
                            {
                                attachRelationship = attach;
                                break;
                            }
                        }
                    }
                    else if (attachedToParentNode != null && !context.ActiveConfiguration.ExcludedNodesManager.IsNodeExcluded(attachedToParentId)
                        && context.AttachRelationships.AttachRelationshipExists(partWithAttachmentNode.Part, attachedToParentNode.Part, location))
                    {
                        attachRelationship = context.AttachRelationships.GetAttachRelationship(partWithAttachmentNode.Part, attachedToParentNode.Part, location);
                    }
                    // When no relationship matches the saved parent and location, for example
                    // because the parent is excluded or the location is no longer defined, the
                    // part's primary relationship is used.
                    if (attachRelationship == null)
                    {
                        attachRelationship = context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(partWithAttachmentNode.Part);
                    }
                }

                step.AddAttachedPart(partWithAttachmentNode, attachRelationship);
            }
        }

        /// <summary>
        /// Rebuilds the map from part references in the step node. Each id is either a part, which
        /// is added directly, or a branch, whose descendant parts are all added. Every entry gets
        /// its primary relationship.
        /// </summary>
        private void ConstructAttachedPartsMap(AttachDetachStep step, XPathNavigator stepNode)
        {
            // Part alone
            XPathNodeIterator partNodeIterator = stepNode.Select(TaskXmlConstants.PartsInStepSearchString);

            // basePart and baseNode are not read later in this method.
            IPart basePart = m_Host.Context.GetBasePart() as IPart;
            IHierarchyBranchNode baseNode = basePart.AssociatedHierarchyNode as IHierarchyBranchNode;

            /// search the IHierarchyNodeCollection for each part node id
            IHierarchyNodeCollection allNodes = m_Host.Context.HierarchyRoot.Collect(NodeCollector.Selector.BranchNodes);    // we need all branches including the excluded parts

            while (partNodeIterator.MoveNext())
            {
                string nodeId = partNodeIterator.Current.GetAttribute(TaskXmlConstants.PartIdAttribute, string.Empty);
                // Exists in Task file as standlone or as a part of branch
                // if this part node exists in the map of node Id => part node,
                // then it directly exists in the task file
                IHierarchyPartNode partNode = m_Host.Context.KnowledgeObject.AvailableParts[nodeId] as IHierarchyPartNode;
                // A null here means the id is not an available part, so it has to name a branch.
                // The branch is looked up in the full set of branch nodes, because excluded
                // branches are missing from AvailableParts.
                if (partNode != null)
                {
                    /// valid part node pointer
                    this.AddPartToMapWithDefaultAttachment(partNode, step);
                }
                else
                {
                    /// a branch
                    Invariant.Check(allNodes.Contains(nodeId), "invalid node");
                    IHierarchyBranchNode branch = allNodes[nodeId] as IHierarchyBranchNode;
                    // A branch reference is only accepted when its descendants are locked, so it
                    // acts as a single unit whose parts all move together.
                    Invariant.Check(branch.DescendantNodesLocked, "invalid branch node");
                    /// search this branch
                    IHierarchyNodeCollection childCollection = branch.Collect(NodeCollector.Selector.PartNodes);
                    foreach(IHierarchyPartNode part in childCollection.Values)
                    {
                        this.AddPartToMapWithDefaultAttachment(part, step);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a part using its primary attach relationship, which may be null when the part has
        /// none.
        /// </summary>
        private void AddPartToMapWithDefaultAttachment(IHierarchyPartNode part, AttachDetachStep step)
        {
            Precondition.ArgumentNotNull(part, "part");
            Precondition.ArgumentNotNull(step, "step");
            Invariant.ObjectNotNull(m_Host, "m_Host");

            /// resetting here since we try to initially attach using the primary attach relationship
            IAttachRelationship attach = null;

            // Find the primary attach relationship by default, but during the animation in CADAnimator implement, we'll
            // firstly use the relationship in the TK file, if the relationship doesn't exist, try to use the the layout 
            // and its attach sheme to resolve the relationship
            attach = m_Host.Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(part.Part);

            step.AddAttachedPart(part, attach);
        }
        #endregion
    }

	#endregion

    #region AttachDetachStepSaver Class

    /// <summary>
    /// Save the the AttachDetach task step back to the task file
    /// </summary>
    internal class AttachDetachStepSaver :
        PluginBase, ITaskStepSaver
    {
        #region Static Members

        private static readonly Guid PluginID = new Guid("4D6CABF8-F0A7-425b-A538-EBB651C5FAE2");
        private static readonly string PluginName = AttachDetachStep.AttachDetachStepType + "Saver";
        private static readonly Version PluginVersion = new Version(1, 0);
        #endregion

        #region Public Static Fields

        /// <summary>
        /// The namespace names of the step.
        /// </summary>
        internal static readonly string NamespacePrefix = string.Empty;
        /// <summary>
        /// The namespace ids of the step.
        /// </summary>
        internal static readonly string NamespaceUri = string.Empty;
        /// <summary>
        /// Name of the attribut that stores the step type.
        /// </summary>
        internal static readonly string StepActionAttributeName = "actionType";

        /// <summary>
        /// The part structure list element name
        /// </summary>
        internal static readonly string AttachPartsMap = "AttachPartsMap";
        /// <summary>
        /// Name of the attribut that indicates the 
        /// Id of the part which the dependant part is attached to
        /// </summary>
        internal static readonly string AttachedToParentIdAttribute = "attachedToParentId";
        /// <summary>
        /// Name of the attribut that indicates the 
        /// attach location of the parents of the parts
        /// </summary>
        internal static readonly string AttachRelationshipLocationAttribute = "location";
        #endregion

        #region ITaskStepSaver Members
        /// <summary>
        /// Gets the type of the animation action.
        /// </summary>
        /// <value>The type of the animation action.</value>
        public string StepType
        {
            get
            {
                return AttachDetachStep.AttachDetachStepType;
            }
        }

        /// <summary>
        /// Save task step to XML file.
        /// </summary>
        /// <param name="taskStep">The animation action.</param>
        /// <param name="document">The document</param>
        public void Save(ITaskStep taskStep, System.Xml.XmlElement node, System.Xml.XmlDocument document)
        {
            Precondition.ObjectNotNull(taskStep, "action");
            Precondition.ObjectNotNull(node, "node");
            Precondition.ObjectNotNull(document, "document");
            // The StepType check rejects other step kinds, yet the cast is still tested below. A
            // step that reports this type without being an AttachDetachStep writes nothing.
            Precondition.Check(taskStep.StepType == this.StepType, "Task step is incorrect type");
            if (taskStep is AttachDetachStep)
            {
                node.SetAttribute(AttachDetachStepSaver.StepActionAttributeName, (taskStep as AttachDetachStep).ActionType.ToString());

                // only save the attach parts map of attach action mode
                if ((taskStep as AttachDetachStep).ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Attach)
                {
                    // Part structure id list element name
                    System.Xml.XmlElement attachPartIdListElem = document.CreateElement(TaskXmlConstants.TaskNamespacePrefix, AttachDetachStepSaver.AttachPartsMap, TaskXmlConstants.TaskNamespaceUri);
                    foreach (System.Collections.Generic.KeyValuePair<IHierarchyPartNode, IAttachRelationship> kvp in (taskStep as AttachDetachStep).AttachPartsMap)
                    {
                        System.Xml.XmlElement partNode = document.CreateElement(
                            TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.PartNodeTagName, TaskXmlConstants.TaskNamespaceUri);
                        partNode.SetAttribute(TaskXmlConstants.PartIdAttribute, kvp.Key.ID);
                        // A null relationship is written as empty parent and location attributes,
                        // which the loader reads back as a null relationship. The Parent cast
                        // assumes the parent is an IPart; otherwise the ID access throws.
                        partNode.SetAttribute(AttachDetachStepSaver.AttachedToParentIdAttribute, kvp.Value == null ? string.Empty : (kvp.Value.Parent as IPart).ID);
                        partNode.SetAttribute(AttachDetachStepSaver.AttachRelationshipLocationAttribute, kvp.Value == null ? string.Empty : kvp.Value.Location);
                        // add to part structure id list
                        attachPartIdListElem.AppendChild(partNode);
                    }
                    // add to step node
                    node.AppendChild(attachPartIdListElem);
                }

            }
        }
        #endregion

        #region IPlugin Members

        /// <summary>
        /// The saver needs no host state, because everything it writes comes from the step and the
        /// document.
        /// </summary>
        public override void Initialize(IHost host)
        {
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, 
        /// or resetting unmanaged resources.
        /// </summary>
        /// <remarks>
        /// For more information about implementing <see cref="IDisposable"/>, see 
        /// <see href="http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconimplementingdispose.asp">
        /// Implementing a Dispose Method</see>.
        /// </remarks>
        public void Dispose()
        {
        }

        #endregion
        #region Constructor and Destructor Definitions

        /// <summary>
        /// Initializes a new instance of the <see cref="AttachDetachStepSaver"/> class.
        /// </summary>
        public AttachDetachStepSaver()
        {
            m_ID = AttachDetachStepSaver.PluginID;
            m_Name = AttachDetachStepSaver.PluginName;
            m_Version = AttachDetachStepSaver.PluginVersion;
        }
        #endregion
    }

    #endregion AttachDetachStepSaver Class
}
