using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
using RallaLia.PKM.Framework.Utility;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
    #region class CalloutVisibilityChangedEventArguments

    /// <summary>
    /// This class is used for event parameters which include the previous callout visibility state.
    /// </summary>
    internal class CalloutVisibilityChangedEventArguments
    {
        #region Constructor / Dispose

        /// <summary>
        /// Initializes a new instance of the <see cref="CalloutVisibilityChangedEventArguments"/> class.
        /// </summary>
        /// <param name="previouslyVisible">if set to <c>true</c> [previously visible].</param>
        internal CalloutVisibilityChangedEventArguments(bool previouslyVisible)
        {
            // Only the state before the change is kept. The new state is left to whoever handles
            // the event.
            m_PreviouslyVisible = previouslyVisible;
        }

        #endregion

        #region Properties / Methods

        /// <summary>
        /// Gets a value indicating whether [previously visible].
        /// </summary>
        /// <value><c>true</c> if [previously visible]; otherwise, <c>false</c>.</value>
        public bool PreviouslyVisible
        {
            get
            {
                return m_PreviouslyVisible;
            }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Was this callout previously visible?
        /// </summary>
        private bool m_PreviouslyVisible = false;

        #endregion
    }

    #endregion

    /// <summary>
    /// ActiveX interface to the Mobilizer Object Model.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("888695AA-8A26-4611-B193-7C1E16FAACCE")]
    public class HierarchyController : IHierarchyController, IDisposable
    {
        #region constructor / destructor / finalizer

        // This should be called the first time a control is instantiated. 
        internal HierarchyController(Mobilizer parentMobilizer)
        {
            // Nearly every member goes through the parent, so null is refused at construction.
            Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");

            m_ParentMobilizer = parentMobilizer;
        }

        // Releases the reference to the parent mobilizer.
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            // Only drops the parent reference, so calling it twice is harmless. Afterwards,
            // members that check m_ParentMobilizer fail their precondition.
            m_ParentMobilizer = null;
        }

        #endregion

        #region delegates, events
        #endregion

        #region enums
        #endregion

        #region properties

        // Mobilizer inserts the prefix "N3D:" when saving out the CAD regardless of the 
        // namespace, so this is effectively unused unless that behaviour changes.
        internal string XmlNamespacePrefix
        {
            get { return PREFIX; }
        }

        // effectively unused
        internal string XmlNamespaceUri
        {
            get { return NAMESPACE_URI; }
        }

        /// <summary>
        /// Gets the XML namespaces.
        /// </summary>
        /// <value>The XML namespaces.</value>
        [Browsable(false)]
        internal XmlNamespaceManager XmlNamespaces
        {
            get
            {
				Precondition.Check(m_XmlNamespaceManager.HasNamespace(PREFIX),
					"XmlNamespaces for the HierarchyController failed to set.");
                return m_XmlNamespaceManager;
            }
        }

        /// <summary>
        /// Gets the hierarchy XML.
        /// </summary>
        /// <value>The hierarchy XML.</value>
        [Browsable(false)]
        public XmlDocument HierarchyXml
        {
            get
            {
				// Reads the hierarchy as stored in the knowledge-object file, not the in-memory
				// tree. Every call reopens the zip entry and parses it again.
				Precondition.Check(HierarchyManager != null, "HierarchyController not initialized with valid HierarchyManager.");

				string fileName = HierarchyManager.CurrentDataLocation;

                XmlDocument vpcHierarchy = new XmlDocument();
                try
                {
                    using (Stream fileStream = DataProviderFactory.ReadDataFromZipFile(FilePath, fileName))
                    {
                        vpcHierarchy.Load(fileStream);
                    }
                }
                catch (XmlException e)
                {
                    // Malformed XML yields an empty document instead of an exception. Only
                    // XmlException is caught, so a missing file or entry still propagates.
                    Trace.WriteLine("XmlException: " + e.Message);
                    vpcHierarchy = new XmlDocument();
                }

                return vpcHierarchy;
            }
        }

        /// <summary>
		/// Gets the hierarchy XML inner XML.
		/// </summary>
		/// <value>The hierarchy XML inner XML.</value>
        [Browsable(false)]
        public string HierarchyXmlInnerXml
        {
            get
            {
                // Re-reads the file on every call; an unparsable hierarchy gives an empty string.
                return HierarchyXml.InnerXml;
            }
        }

        /// <summary>
        /// Gets the node count.
        /// </summary>
        /// <value>The node count.</value>
        public int NodeCount
        {
            get
            {
                // Builds the full ID list just to count it, so each call walks the whole
                // hierarchy.
                return NodeIDs.Count;
            }
        }

        /// <summary>
        /// Gets the node IDs.
        /// </summary>
        /// <value>The node IDs.</value>
        public ArrayList NodeIDs
        {
            get
            {
                Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

                ArrayList nodeIDs = new ArrayList();
                // With no open model or no root, the list is empty rather than an error.
                if (HierarchyManager != null && HierarchyManager.HierarchyRoot != null)
                {
                    ArrayList nodes = GetCompleteFlatListNodes(HierarchyManager.HierarchyRoot);
                    foreach (HierarchyNodeBase hierarchyNode in nodes)
                    {
                        // IDs are handed out in backward-compatible form. GetNodeProperties
                        // translates them back, so IDs from this list can be passed straight in.
                        nodeIDs.Add(NodeIDTranslation.GetBackwardCompatibleNodeID(hierarchyNode.ID, m_ParentMobilizer.FileLoader));
                    }
                }
                return nodeIDs;
            }
        }

        /// <summary>
        /// Gets the nodes.
        /// </summary>
        /// <value>The nodes.</value>
        public ArrayList Nodes
        {
            get
            {
                ArrayList theNodes = new ArrayList();

                // Uses the same flattening as NodeIDs, so the order matches NodeIDs for the same
                // model.
                if (HierarchyManager != null && HierarchyManager.HierarchyRoot != null)
                {
                    ArrayList nodes = GetCompleteFlatListNodes(HierarchyManager.HierarchyRoot);
                    foreach (IHierarchyNode node in nodes)
                    {
                        theNodes.Add(new HierarchyNodeProperties(node, m_ParentMobilizer));
                    }
                }
                return theNodes;
            }
        }

		/// <summary>
		/// Gets the root node.
		/// </summary>
		/// <value>The root node.</value>
        public IHierarchyNodeProperties RootNode
        {
            get
            {
                HierarchyNodeProperties hierarchyNodeProperties = null;
                // A new wrapper is created on each read, so two reads return different objects for
                // the same root.
                if (HierarchyManager != null && HierarchyManager.HierarchyRoot != null)
                {
                    hierarchyNodeProperties = 
                        new HierarchyNodeProperties(HierarchyManager.HierarchyRoot, m_ParentMobilizer);
                }
                return hierarchyNodeProperties;
            }
        }

		/// <summary>
		/// Gets the excluded nodes.
		/// </summary>
		/// <value>The excluded nodes.</value>
        public ArrayList ExcludedNodes
        {
            get
            {
                Invariant.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

                ArrayList theExcludedNodes = new ArrayList();
                IKnowledgeObjectContext context = m_ParentMobilizer.KnowledgeObjectContext;
                // With no context or no active configuration, the list is empty.
                if (context != null && context.ActiveConfiguration != null)
                {
                    IExcludedNodesManager excludedNodesManager = context.ActiveConfiguration.ExcludedNodesManager;
                    foreach (string nodeID in excludedNodesManager.ExcludedNodesIds)
                    {
                        // Entries read as "name - id", for example name "Bracket" with ID "A7"
                        // gives "Bracket - A7".
                        theExcludedNodes.Add(String.Format(ExcludedNodesFormatting,
                            excludedNodesManager.GetExcludedNodeName(nodeID), nodeID));
                    }
                    // Because the name leads each entry, sorting orders the list by node name
                    // first and then by ID.
                    theExcludedNodes.Sort();
                }
                return theExcludedNodes;
            }
        }
		#endregion

		#region methods
		/// <summary>
		/// Gets the node properties.
		/// </summary>
		/// <param name="nodeID">The node ID.</param>
		/// <returns>The node properties, or null if the node was not found.</returns>
        public HierarchyNodeProperties GetNodeProperties(string nodeID)
        {
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

            // Null or empty IDs return null without a lookup.
            if (nodeID != null && nodeID != String.Empty)
            {
                // Accepts IDs in backward-compatible form and turns them into the current form
                // before searching.
                nodeID = NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader);
                
				IHierarchyNode node = HierarchyManager.FindNode(NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader));
                if (node != null)
                {
                    return new HierarchyNodeProperties(node, m_ParentMobilizer);
                }
            }
            return null;
        }

		/// <summary>
		/// Gets the node ID.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The node ID, or an empty string if the index is out of range.</returns>
        public string GetNodeID(int index)
        {
            ArrayList ids = NodeIDs;
            // Out-of-range indexes return an empty string rather than throwing. The index refers
            // to NodeIDs order, which is rebuilt on every call.
            if (index >= 0 && index < ids.Count)
            {
                return (string)ids[index];
            }
            return String.Empty;
        }

		/// <summary>
		/// Gets the node ID from viewport.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>The node ID, or an empty string if no part is at that point.</returns>
        public string GetNodeIDFromViewport(int x, int y)
        {
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

			string nodeID = string.Empty;
			if((m_ParentMobilizer.KnowledgeObjectContext != null) &&
				(m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration != null))
			{
				IKnowledgeObjectContext knowledge = m_ParentMobilizer.KnowledgeObjectContext;
				// Picks whatever workspace object lies under the pixel point; null means nothing
				// was hit.
				IWorkspaceObject workObj = knowledge.ActiveConfiguration.Workspace.SelectWorkspaceObject(
                    new System.Drawing.Point(x, y));

				if (workObj != null)
				{
					// First, find part node in partsList using the right knowledge object
					IHierarchyPartNode hierarchyNode  = 
						knowledge.KnowledgeObject.AvailableParts.GetPart(workObj);
					
                    // Returned in backward-compatible form, matching the IDs from NodeIDs.
                    nodeID = NodeIDTranslation.GetBackwardCompatibleNodeID(
						hierarchyNode.ID, m_ParentMobilizer.FileLoader);
				}
			}
            return nodeID;
        }

        /// <summary>
        /// Transforms the nodes.
        /// </summary>
        /// <param name="nodeIDs">The node I ds.</param>
        /// <param name="translation">The translation.</param>
        public void TransformNodes(ArrayList nodeIDs, TransformationMatrix translation)
        {
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

            if (nodeIDs != null)
            {
                // Rendering is suspended so the whole batch is drawn once. Each SuspendRender here
                // is paired with the ResumeRender below.
                m_ParentMobilizer.UserInterfaceController.SuspendRender();
                for (int i = 0; i < nodeIDs.Count; ++i)
                {
                    // Non-string entries and IDs that match no node are skipped silently.
                    string nodeID = nodeIDs[i] as string;
                    if (nodeID != null)
                    {
                        HierarchyNodeProperties hierarchyNodeProperties = GetNodeProperties(nodeID);
                        if (hierarchyNodeProperties != null)
                        {
                            // Sets the transform outright, replacing any earlier one;
                            // AddTransformToNodes composes instead.
                            hierarchyNodeProperties.Transform = translation;
                        }
                    }
                }
                m_ParentMobilizer.UserInterfaceController.ResumeRender();
            }
        }

        /// <summary>
        /// Adds the transform to nodes.
        /// </summary>
        /// <param name="nodeIDs">The node I ds.</param>
        /// <param name="transform">The transform.</param>
        public void AddTransformToNodes(ArrayList nodeIDs, TransformationMatrix transform)
        {
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

            if (nodeIDs != null)
            {
                m_ParentMobilizer.UserInterfaceController.SuspendRender();
                for (int i = 0; i < nodeIDs.Count; ++i)
                {
                    string nodeID = nodeIDs[i] as string;
                    if (nodeID != null)
                    {
                        HierarchyNodeProperties hierarchyNodeProperties = GetNodeProperties(nodeID);
                        if (hierarchyNodeProperties != null)
                        {
                            // The current transform is read first so the new one is added on top
                            // of it rather than replacing it.
                            IMatrix4x4 currentMatrix4x4 = hierarchyNodeProperties.Transform.ConvertToPixel3Matrix();
                            currentMatrix4x4.AddTransform(transform.ConvertToPixel3Matrix());
                            hierarchyNodeProperties.Transform = 
                                new TransformationMatrix(currentMatrix4x4);
                        }
                    }
                }
                m_ParentMobilizer.UserInterfaceController.ResumeRender();
            }
        }

        /// <summary>
        /// Attaches all the MS3D parts together in their current position.
        /// </summary>
        public void AttachAll()
        {
            // Delegates to the parent control, which owns the attach logic.
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

            // This feature is not available directly from the old API. 
            // Direct it to call the method for our ActiveX control.
            m_ParentMobilizer.AttachAll();
        }

		/// <summary>
		/// Gets the model dimensions.
		/// </summary>
		/// <returns>The bounding cube of the model, or null if there is no root node.</returns>
        public Cube GetModelDimensions()
        {
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

            if (RootNode != null)
            {
                IHierarchyNode node = ((HierarchyNodeProperties)RootNode).Node;
                // A RootNode wrapper always carries a node, so a null here means a broken wrapper.
                Invariant.ObjectNotNull(node, "node");

                // Get the presently rendered cube from the hierarchy.
                return new Cube(node.BoundingBox);
            }
            return null;

        }

		/// <summary>
		/// Sets the nodes visibility.
		/// </summary>
		/// <param name="nodeIDs">The node I ds.</param>
		/// <param name="visibility">if set to <c>true</c> [visibility].</param>
        public void SetNodesVisibility(ArrayList nodeIDs, bool visibility)
        {
            if (nodeIDs != null)
            {
                Invariant.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

                m_ParentMobilizer.UserInterfaceController.SuspendRender();

                // The finally makes sure rendering resumes even if one node throws partway through
                // the list.
                try
                {
                    for (int i = 0; i < nodeIDs.Count; ++i)
                    {
                        string nodeID = nodeIDs[i] as string;
                        if (nodeID != null)
                        {
                            HierarchyNodeProperties hierarchyNodeProperties = 
                                GetNodeProperties(nodeID);
                            if (hierarchyNodeProperties != null && hierarchyNodeProperties.Node != null)
                            {
                                hierarchyNodeProperties.Visible = visibility;
                            }
                        }
                    }
                }
                finally
                {
                    m_ParentMobilizer.UserInterfaceController.ResumeRender();
                }
            }
        }

        /// <summary>
        /// NOT IMPLEMENTED: Gets the locked nodes.
        /// </summary>
        /// <returns>An empty list.</returns>
        public ArrayList GetLockedNodes()
        {
            return new ArrayList();
        }

        /// <summary>
        /// Sets the model material.
        /// </summary>
        /// <param name="ambient">The ambient.</param>
        /// <param name="diffuse">The diffuse.</param>
        /// <param name="specular">The specular.</param>
        /// <param name="highlightSize">Size of the highlight.</param>
        public void SetModelMaterial(double ambient, double diffuse, double specular, double highlightSize)
        {
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

            // Out-of-range values make the call a silent no-op. Each coefficient must be in 0..1
            // and the highlight size in 0..100, so a highlight size of 120 changes nothing.
            if ((RootNode != null) &&
                (ambient >= 0.0 && ambient <= 1.0) &&
                (diffuse >= 0.0 && diffuse <= 1.0) &&
                (specular >= 0.0 && specular <= 1.0) &&
                (highlightSize >= 0.0 && highlightSize <= 100.0))
            {
                m_ParentMobilizer.UserInterfaceController.SuspendRender();

                IHierarchyBranchNode rootHierarchyNode = ((HierarchyNodeProperties)RootNode).Node 
                    as IHierarchyBranchNode;
                Invariant.ObjectNotNull(rootHierarchyNode, "root node");

                IVPCMaterial vpcMaterial = Context.N3DFactory.PrimitivesFactory.CreateVPCMaterial(
                    ambient, diffuse, specular, highlightSize);
                
				IHierarchyNodeCollection nodeCollection = 
                    rootHierarchyNode.Collect(NodeCollector.Selector.PartNodes);
                nodeCollection.Apply(new MaterialSettingsModifier(vpcMaterial));

                m_ParentMobilizer.UserInterfaceController.ResumeRender();
            }
        }

        /// <summary>
        /// Gets the model material.
        /// </summary>
        /// <returns>The material of the first part, or null if there is none.</returns>
        public ModelMaterial GetModelMaterial()
        {
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

            if (RootNode != null)
            {
                IHierarchyBranchNode rootHierarchyNode = ((HierarchyNodeProperties)RootNode).Node 
                    as IHierarchyBranchNode;
                Invariant.ObjectNotNull(rootHierarchyNode, "rootHierarchyNode");
            
                // Returns the first part's material only, on the basis that SetModelMaterial gives
                // every part the same one. A model with no parts gives null.
                foreach (IHierarchyPartNode partNode in 
                    rootHierarchyNode.Enumerate(NodeCollector.Selector.PartNodes))
                {
                    IWorkspaceObject vpcPart = partNode.Part;
                    return new ModelMaterial(vpcPart.Material);
                }
            }
            
            return null;
        }
		#endregion

		#region private methods

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        protected IKnowledgeObjectContext Context
        {
            get
            {
                Precondition.Check(m_ParentMobilizer != null, "Null Mobilizer Control reference");

                return m_ParentMobilizer.KnowledgeObjectContext;
            }
        }

        /// <summary>
        /// Gets the hierarchy manager.
        /// </summary>
        /// <value>The hierarchy manager.</value>
        protected IHierarchyDataManager HierarchyManager
        {
            get
            {
                IHierarchyDataManager hierarchyManager = null;

                if (Context != null && Context.ActiveConfiguration != null)
                {
                    // HierarchyManager is null whenever no model is open, and callers check for
                    // that.
                    hierarchyManager = Context.ActiveConfiguration.HierarchyDataManager;
                }

                return hierarchyManager;
            }
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>The file path.</value>
        protected string FilePath
        {
            get
            {
                string filePath = string.Empty;

                if (Context != null)
                {
                    // With no context the path is empty, and HierarchyXml then has no file to
                    // read.
                    filePath = Context.KnowledgeObject.KnowledgeObjectFilePath;
                }

                return filePath;
            }
        }

        /// <summary>
		/// Gets the complete flat list nodes.
		/// </summary>
		/// <param name="root">The root.</param>
		/// <returns>All descendant nodes of the root.</returns>
        private ArrayList GetCompleteFlatListNodes(IHierarchyBranchNode root)
        {
            // Only descendants are collected, so the root itself never appears in NodeIDs, Nodes
            // or NodeCount. The root must not be null.
            return new ArrayList(root.Collect(NodeCollector.Selector.DescendantNodesOnly).Values);
        }
		#endregion

		#region internal methods
		#endregion

		#region private data members

        /// <summary>
        /// The XML namespace prefix
        /// </summary>
        private const string PREFIX = "";

        /// <summary>
        /// The XML namespace URI
        /// </summary>
        private const string NAMESPACE_URI = "";

		/// <summary>
		/// The n3d factory
		/// </summary>
        static private I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;

        // Temporary part ID for locked parts
        /// <summary>
        /// The s_ locked part ID
        /// </summary>
        internal static readonly string s_LockedPartID = Guid.NewGuid().ToString();

		/// <summary>
		/// The excluded nodes formatting
		/// </summary>
        private static readonly string ExcludedNodesFormatting = @"{0} - {1}";
        // XmlNamespaceManager needs to be stored.
        /// <summary>
        /// The m_ XML namespace manager
        /// </summary>
        private XmlNamespaceManager m_XmlNamespaceManager =
            new XmlNamespaceManager(new NameTable());

        /// <summary>
        /// The Mobilizer control, using the ActiveX interface, that created this object
        /// </summary>
        private Mobilizer m_ParentMobilizer = null;
		#endregion
    }
}
