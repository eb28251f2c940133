using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.XML;
using RallaLia.PKM.Extension.ModelEdit.UndoRedo;
using RallaLia.PKM.Extension.ModelEdit.Resources.Strings;
using RallaLia.PKM.Extension.ModelEdit.Resources.xslt;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;


namespace RallaLia.PKM.Extension.ModelEdit
{
    /// <summary>
    /// Handles commit time part related operations including commit inserted parts,
    /// delete, etc.
    /// </summary>
    public class PartsManager : SimpleEventAwareBase
    {
        //Parts current state management
        private List<IHierarchyPartNode> m_DeletedPartsCollection = new List<IHierarchyPartNode>();
        /// <summary>
        /// Maps each part inserted since the last save to the node it was placed relative to. The
        /// value is null when there was no reference node. An entry is removed if the same part is
        /// deleted before saving.
        /// </summary>
        private Dictionary<IHierarchyPartNode, IHierarchyPartNode> m_InsertedPartsReference = new Dictionary<IHierarchyPartNode, IHierarchyPartNode>();
        // producer session
        private RallaLia.Extensibility.Producer.ISession m_ProducerSession;
        // current context
        private RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext m_CurrentContext;


        // Static strings to keep everything in one place
        private static readonly string NodeReferenceTagName = "NodeReference";
        private static readonly string NodeIdAttributeName = "nodeID";
        private static readonly string CalloutPartIdAttributeName = "partId";
        private static readonly string LinkTagName = "Link";
        private static readonly string HierarchyNodeTagName = "Node";
        private static readonly string AnchoredCalloutTagName = "AnchoredCallout";
        private static readonly string IdAttributeName = "id";
        private static readonly string XmlAttributeCalloutId = "calloutID";
        private static readonly string CalloutIDSearchString = "//*[@calloutID]";
        private static readonly string CalloutWithIdSearchString = "//*[@id='{0}']";
        private static readonly string VersionAttributeName = "version";
        private static readonly string MetadataNodeName = "metadata";
        private static readonly string AncestorLocalNameMatchString = "ancestor::*[local-name()='{0}']";
        private static readonly string LocalNameAndAttributeMatchString = "//*[local-name()='{0}' and @{1}='{2}']";
        private static readonly string AnyLocalNameMatchString = "//*[local-name()='{0}']";
        private static readonly string AnyAttributeMatchString = "//*[@{0}='{1}']";
        private static readonly string OldestVersion = "1.0";
        private static readonly string SpecialDescendantPartExistenceCheck = "descendant::*[local-name()='PartNode']";
        private static readonly string SpecialDescendantBranchExistenceCheck = "descendant::*[local-name()='Node' and not(@layerID)]";
        private static readonly string MapExtensionNamespace = "urn:rallalia:pkm:partMap";
        private static readonly string XsltPathForAnimation = "RallaLia.PKM.Extension.ModelEdit.Resources.xslt.animation_EO.xslt";
        private static readonly string XsltPathForHierarchy = "RallaLia.PKM.Extension.ModelEdit.Resources.xslt.hierarchy_EO.xslt";
        private static readonly string XsltPathForLabel = "RallaLia.PKM.Extension.ModelEdit.Resources.xslt.label_EO.xslt";
        private static readonly string XsltPathForLink = "RallaLia.PKM.Extension.ModelEdit.Resources.xslt.link_EO.xslt";
        private static readonly string XsltPathForSceneState = "RallaLia.PKM.Extension.ModelEdit.Resources.xslt.sceneState_EO.xslt";
        private static readonly string HierarchyNodeIdAttribute = "hierarchyNodeId";
        private static readonly string HierarchyPartNodeTagName = "PartNode";
        private static readonly string HierarchyAssemblyNodeTagName = "AssemblyNode";
        private static readonly string HierarchyPartIDAttributeName = "partID";
        private static readonly string IsLockedAttributeName = "isLocked";
        private static readonly string VersionToShareParts = "4.0";
        private static readonly string BoolFalse = "false";
        private static readonly Version Version41 = new Version(4,1);



        #region Public Methods

        /// <summary>
        /// Parts manager constructor
        /// </summary>
        public PartsManager(RallaLia.Extensibility.Producer.ISession producerSession)
        {
            // The session supplies the context and the event hub key; a null session fails here,
            // before anything is registered.
            Precondition.ArgumentNotNull(producerSession, "producerSession");

            // Keep a reference to the producer session service object for publishing and undo/redo purposes.
            m_ProducerSession = producerSession;
            //Keep the reference to the current context of research.
            m_CurrentContext = producerSession.Context;
            //register to the eventhub for listening events
            RegisterForEventNotification(((RallaLia.PKM.Events.IEventAware)producerSession.Context).EventHubKey);
        }

        /// <summary>
        /// Disposes
        /// </summary>
        public override void Dispose()
        {
            // Pending changes are dropped, not committed, when the manager is disposed.
            m_DeletedPartsCollection.Clear();
            m_InsertedPartsReference.Clear();

            // With the context released, any later DeleteParts or InsertParts call fails its
            // precondition.
            m_CurrentContext = null;
            m_ProducerSession = null;
            base.Dispose();
        }

        /// <summary>
        /// Delete parts.
        /// </summary>
        public void DeleteParts()
        {
            // Deleting needs an active configuration, since part selection comes from the current
            // hierarchy.
            Precondition.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
            Precondition.ObjectNotNull(m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration");

            // Compares the number of available parts with the number of selected part nodes. When
            // they are equal, every part is selected, and deleting would leave the model with
            // none.
            if (m_CurrentContext.KnowledgeObject.AvailableParts.Count == m_CurrentContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Count)
            {
                DisplayErrorMessage(ErrorMessages.HierarchyCannotDeleteLastPart);
                return;
            }

            if (ShowConfirmMessageBox(WarningMessages.DeletePartMessage) == DialogResult.Yes)
            {
                // The selection is collected again after the dialog, with the same selector as the
                // count check above.
                IHierarchyNodeCollection partNodes = m_CurrentContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes);
                DeletePartsAction action = new DeletePartsAction(m_CurrentContext, partNodes);

                // The action is committed before it is pushed, so the undo stack only holds
                // actions that have already been applied.
                action.Commit();
                m_ProducerSession.UndoRedoStack.Push(action);
            }
        }


        /// <summary>
        /// Insert parts.
        /// Called from HierarchyTreeView to after importing the part(s)
        /// </summary>
        /// <param name="insertingPartWithReference">
        /// dictionary: key is inserting part, value is its reference node (could be null)
        /// </param>
        /// <param name="attachmentsToInsert">
        /// list of attachment relationship for newly imported parts
        /// </param>
        public void InsertParts(IDictionary<IHierarchyPartNode, IHierarchyPartNode> insertingPartWithReference, IList<IAttachRelationship> attachmentsToInsert)
        {
            Precondition.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
            Precondition.ObjectNotNull(m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration");
            Precondition.ObjectNotNull(insertingPartWithReference, "insertingPartWithReference");
            Precondition.ObjectNotNull(attachmentsToInsert, "attachmentsToInsert");

            // Each key is a new part and each value is its reference node, which may be null. The
            // attachment list must not be null but may be empty.
            InsertPartsAction action = new InsertPartsAction(m_CurrentContext, insertingPartWithReference, attachmentsToInsert);

            action.Commit();
            m_ProducerSession.UndoRedoStack.Push(action);
        }

        #region save

        /// <summary>
        /// Commit the Deletions to configuration's files
        /// </summary>
        public void CommitPartDeletions(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // Nothing is read or written unless a part that existed in the saved data was deleted;
            // parts inserted and deleted again before saving never reach this list.
            if (m_DeletedPartsCollection.Count > 0)
            {
                //get all configurations from Eo
                Hashtable configs = ConfigurationsListDataLoader.GetConfigurationsProperties(fileFinder);

                // The first failing configuration ends the loop. Files already saved for earlier
                // configurations stay changed, and the user sees one message.
                try
                {
                    //for all configurations in the Eo
                    foreach (ConfigurationProperties configuration in configs.Values)
                    {
                        UpdateLabelData(configuration.ID, fileFinder);
                        UpdateLinkData(configuration.ID, fileFinder);
                        // The hierarchy file must be rewritten before the animation update,
                        // because RemoveEmptyBranches rereads the saved hierarchy to find layers
                        // left without parts.
                        UpdateHierarchyData(configuration.ID, fileFinder);
                        UpdateSceneStateData(configuration.ID, fileFinder);
                        // Callouts are updated before snapshots and animations.
                        // RemoveDeletedCallouts rereads the saved callout file, so anchored
                        // callouts of deleted parts must already be gone from it for their
                        // references to be dropped.
                        UpdateCalloutData(configuration.ID, fileFinder);
                        UpdateTaskData(configuration.ID, fileFinder);
                        UpdateSnapshotData(configuration.ID, fileFinder);

                        // Animation data is only rewritten for configurations older than 4.1. For
                        // example, a 4.0 configuration is updated and a 4.1 or later one is
                        // skipped.
                        if (configuration.Version < Version41)
                        {
                            UpdateAnimationData(configuration.ID, fileFinder);
                        }
                    }

                    // The list is cleared only after every configuration succeeded.
                    m_DeletedPartsCollection.Clear();
                }
                catch (ArgumentException argExc)
                {
                    System.Diagnostics.Trace.WriteLine(argExc.Message);
                    DisplayErrorMessage(ErrorMessages.FileOpenPotentialCorruptions);
                }
                catch (IOException ioEx)
                {
                    System.Diagnostics.Trace.WriteLine(ioEx.Message);
                    DisplayErrorMessage(ErrorMessages.PartsDeletionCommitError);
                }
                catch (UnauthorizedAccessException uaEx)
                {
                    System.Diagnostics.Trace.WriteLine(uaEx.Message);
                    DisplayErrorMessage(ErrorMessages.PartsDeletionCommitError);
                }
                catch (Quaranor.Exceptions.BadPath bpEx)
                {
                    System.Diagnostics.Trace.WriteLine(bpEx.Message);
                    DisplayErrorMessage(ErrorMessages.PartsDeletionCommitError);
                }
                catch (Quaranor.Exceptions.CannotWriteFile cwfEx)
                {
                    System.Diagnostics.Trace.WriteLine(cwfEx.Message);
                    DisplayErrorMessage(ErrorMessages.PartsDeletionCommitError);
                }
            }
        }

        #endregion

        #endregion

        #region OverridesFromSimpleEventAwareBase

        /// <summary>
        /// Registers for events for <see cref="PartsManager"/>.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            // The four listeners are registered with new delegates; unregistering builds equal
            // delegates over the same methods and target so they can be matched and removed.
            base.OnRegisterEvents(eventHub);
            //register for events

            // PartsDeleted event
            eventHub.RegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.Events.PartsDeleted),
                    new RallaLia.PKM.Framework.Events.PartsDeleted.Delegate(OnPartsDeleted));
            // PartsInserted event
            eventHub.RegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.Events.PartsInserted),
                    new RallaLia.PKM.Framework.Events.PartsInserted.Delegate(OnPartsInserted));
            // ConfigurationActivated event
            eventHub.RegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.Events.ConfigurationActivated),
                    new RallaLia.PKM.Framework.Events.ConfigurationActivated.Delegate(OnConfigurationActivated));
            // Config saved event, to flush modification for the active configuration
            eventHub.RegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.Events.ConfigurationSaved),
                    new RallaLia.PKM.Framework.Events.ConfigurationSaved.Delegate(OnConfigurationSaved));
        }

        /// <summary>
        /// Unregisters from events for <see cref="PartsManager"/>.
        /// </summary>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            // The same four events must be listed here as in OnRegisterEvents, or this instance
            // keeps receiving events after unregistering.
            base.OnUnregisterEvents(eventHub);
            // Unregister from eventhub service for events.
            // PartsDeleted event
            eventHub.UnRegisterAsListenerForEvent(
                     typeof(RallaLia.PKM.Framework.Events.PartsDeleted),
                     new RallaLia.PKM.Framework.Events.PartsDeleted.Delegate(OnPartsDeleted));
            // PartsInserted event
            eventHub.UnRegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.Events.PartsInserted),
                    new RallaLia.PKM.Framework.Events.PartsInserted.Delegate(OnPartsInserted));
            // ConfigurationActivated event
            eventHub.UnRegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.Events.ConfigurationActivated),
                    new RallaLia.PKM.Framework.Events.ConfigurationActivated.Delegate(OnConfigurationActivated));
            // Config saved event, to flush modification for the active configuration
            eventHub.UnRegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.Events.ConfigurationSaved),
                    new RallaLia.PKM.Framework.Events.ConfigurationSaved.Delegate(OnConfigurationSaved));
        }
        #endregion

        #region Helper methods

        private DialogResult ShowConfirmMessageBox(string message)
        {
            return MessageBox.Show(message,
                        Application.ProductName,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Handles Parts deleted event
        /// </summary>
        private void OnPartsDeleted(object sender, RallaLia.PKM.Framework.Events.PartsDeleted.Arguments arguments)
        {
            //Check to see if part being deleted was added in this session. If so, no need to scan the eO.

            //for each deleted node
            foreach (HierarchyPartNode partNode in arguments.ValueObject.DeletedNodes.Values)
            {
                //if this node is inserted and deleted before committing changes, don't need to commit the node
                if (m_InsertedPartsReference.ContainsKey(partNode))
                {
                    // A part inserted and deleted within the same session was never written, so
                    // both pending records cancel out and nothing is committed for it.
                    m_InsertedPartsReference.Remove(partNode);
                }
                else
                {
                    // add to deleted part collection
                    m_DeletedPartsCollection.Add(partNode);
                }
            }
        }

        /// <summary>
        /// Handles Parts inserted event
        /// </summary>
        private void OnPartsInserted(object sender, RallaLia.PKM.Framework.Events.PartsInserted.Arguments arguments)
        {
            //for each inserted node
            foreach (KeyValuePair<IHierarchyPartNode, IHierarchyPartNode> nodeReferencePair in arguments.ValueObject.InsertedNodes)
            {

                //if the parts has been deleted (but doesn't exist in Eo), remove the parts from that collection
                if (m_DeletedPartsCollection.Contains(nodeReferencePair.Key))
                {
                    // Re-inserting a part whose deletion is still pending, as in an undo of a
                    // delete, cancels that deletion, and nothing is recorded as an insertion.
                    m_DeletedPartsCollection.Remove(nodeReferencePair.Key);
                }
                else
                {
                    // add to insert references dictionary
                    m_InsertedPartsReference.Add(nodeReferencePair.Key, nodeReferencePair.Value);
                }

            }
        }


        private void OnConfigurationSaved(object sender, RallaLia.PKM.Framework.Events.ConfigurationSaved.Arguments args)
        {

            // Saving depends on the file finder carried by the event; missing arguments fail here
            // before any file is touched.
            Precondition.ArgumentNotNull(args, "args");
            Precondition.ArgumentNotNull(args.ValueObject, "ValueObject");
            Precondition.ArgumentNotNull(args.ValueObject.FileFinder, "FileFinder");

            // Insertions are committed before deletions. A part inserted and then deleted before
            // saving has already been dropped from both pending collections, so the two passes
            // never handle the same part.
            CommitPartInsertions(args.ValueObject.FileFinder);

            // The deleted-parts list is emptied once every configuration has been updated. When
            // the commit fails, the deleted parts stay pending and are applied again on the next
            // save.
            CommitPartDeletions(args.ValueObject.FileFinder);

        }


        /// <summary>
        /// Retrieve XmlData
        /// </summary>
        private Stream RetrieveXmlDataStream(FileFinder fileFinder, String dataReferecePath)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // The path must be neither null nor empty; callers check for an empty path before
            // calling.
            Precondition.Check(((null != dataReferecePath) && (string.Empty != dataReferecePath)), "PartsManager.RetrieveXmlDataStream: invalid data reference path.");

            int iErrorCode = 0;
            // The error code set by GetStream is not checked here.
            return fileFinder.GetStream(dataReferecePath, ref iErrorCode);
        }

        private void SaveDataToXmlFile(FileFinder fileFinder, String outputDataPath, XmlElement outputData)
        {
            Precondition.ArgumentNotNull(!(null == outputData), "PartsManager.SaveDataToXmlFile: outputData");

            // The element is serialized as XML into memory first, then saved through the file
            // finder under the translated name.
            XmlSerializer s = new XmlSerializer(typeof(XmlElement));

            using (MemoryStream oStream = new MemoryStream())
            {
                s.Serialize(oStream, outputData);
                SaveDataToXmlFile(fileFinder, outputDataPath, oStream);
            }
        }

        // save the memory stream containing the new data into the data file with the given path
        private void SaveDataToXmlFile(FileFinder fileFinder, String outputDataPath, MemoryStream outputStream)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(outputDataPath, "PartsManager.SaveDataToXmlFile: outputDataPath");
            Precondition.ArgumentNotNull(outputStream, "PartsManager.SaveDataToXmlFile: outputStream");

            // The given path is turned into the .zmd file name that is actually written.
            String xmlDataPath = MetadataTranslator.UpdateFileExtensionToZmd(outputDataPath);

            //Xml document name is fixed as decided.
            //there is no need to have a method to find the name. So these contents can be put into a static region.
            fileFinder.SaveStream(xmlDataPath, outputStream);
        }

        /// <summary>
        /// This method us used to update LabelData for the committed nodes. 
        /// </summary>
        /// <param name="configurationID"></param>
        private void UpdateLabelData(Guid configurationID, FileFinder fileFinder)
        {
            Precondition.Check(!configurationID.Equals(Guid.Empty), "PartsManager.UpdateLabelData: configuration ID not valid.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // get the path
            String outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("label", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if this configuration was saved with the proper version continue
            if (outputDataPath != string.Empty)
            {
                //retrieve the stream to the data path
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    // A null resolver keeps the document from fetching external DTDs or entities
                    // while loading. The same holds for every document loaded in this class.
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);

                    // for each deleted node
                    foreach (HierarchyPartNode partNode in m_DeletedPartsCollection)
                    {
                        //find deleted parts (tagname could be cached)
                        string refNodesPattern = String.Format(LocalNameAndAttributeMatchString, NodeReferenceTagName, NodeIdAttributeName, partNode.ID);

                        // get the new list of nodes
                        XmlNodeList refNodes = inputDataDoc.DocumentElement.SelectNodes(refNodesPattern);

                        // remove each of them
                        foreach (XmlNode refNode in refNodes)
                        {
                            // SelectNodes returns a result captured before the loop, so removing
                            // nodes while iterating does not skip any match.
                            refNode.ParentNode.RemoveChild(refNode);
                        }
                    }

                    // save the file
                    SaveDataToXmlFile(fileFinder, outputDataPath, inputDataDoc.DocumentElement);
                }
            }
        }

        /// <summary>
        /// Get xml data stream for a given path
        /// store xml root node into Xmldocument
        /// update link data for the indicated configuration by certain path
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="fileFinder">file finder</param>
        private void UpdateLinkData(Guid configurationID, FileFinder fileFinder)
        {
            Precondition.Check(!configurationID.Equals(Guid.Empty), "PartsManager.UpdateLinkData: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // get the path of the LinkData.xml file
            String outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("link", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if this configuration was saved with the proper version continue
            if (outputDataPath != string.Empty)
            {

                //retrieve the stream for the xml path
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);

                    // for each deleted node
                    foreach (HierarchyPartNode partNode in m_DeletedPartsCollection)
                    {
                        //find deleted parts (tagname could be cached)
                        String refNodesPattern = String.Format(LocalNameAndAttributeMatchString, NodeReferenceTagName, NodeIdAttributeName, partNode.ID);

                        // retrieve nodes
                        XmlNodeList refNodes = inputDataDoc.DocumentElement.SelectNodes(refNodesPattern);

                        // The Link enclosing each matching node reference is removed as a whole,
                        // not just the reference.
                        foreach (XmlNode refNode in refNodes)
                        {
                            NameTable nTable = new NameTable();
                            XmlNamespaceManager nsMan = new XmlNamespaceManager(nTable);

                            // retrieve  Link nodes from the <nodeReference>
                            XmlNode linkNode = refNode.SelectSingleNode(
                                String.Format(AncestorLocalNameMatchString, LinkTagName),
                                nsMan);

                            //remove Link;
                            linkNode.ParentNode.RemoveChild(linkNode);
                        }
                    }


                    // save the file
                    SaveDataToXmlFile(fileFinder, outputDataPath, inputDataDoc.DocumentElement);
                }
            }   
        }

        /// <summary>
        /// Get xml data stream for a given path
        /// store xml root node into Xmldocument
        /// update hierarchy data for the indicated configuration by certain path
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="fileFinder">file finder</param>
        private void UpdateHierarchyData(Guid configurationID, FileFinder fileFinder)
        {
            Precondition.Check(!configurationID.Equals(Guid.Empty), "PartsManager.UpdateHierarchyData: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // get the path
            string outputDataPath = ConfigurationsManager.GetDataReferencePath(
                fileFinder, 
                configurationID, 
                new DataReferenceProperties("hierarchy", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if this configuration was saved with the proper version continue
            if (outputDataPath != string.Empty)
            {

                //retrieve the stream for the xml path
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);

                    //verify this eo is compatible for the share parts feature
                    XmlNode metadata = inputDataDoc.DocumentElement.SelectSingleNode(String.Format(AnyLocalNameMatchString, MetadataNodeName ));
                    Version eoVersion = new Version(OldestVersion);
                    if(null != metadata)
                    {
                        // When metadata is present, it must carry a version attribute in a form
                        // System.Version can parse.
                        eoVersion = new Version(metadata.Attributes[VersionAttributeName].Value);
                    }
                    // Hierarchy data without a metadata element counts as version 1.0 and so fails
                    // this check. Part removal below expects the layout used from version 4.0 on.
                    Invariant.Check( (eoVersion>= new Version(VersionToShareParts)), "The Hierarchy.xml was not converted properly");
                    
                    // for each deleted nodes
                    foreach (HierarchyPartNode hier_partNode in m_DeletedPartsCollection)
                    {
                        //find deleted parts nodes by id
                        string nodePathToBeRemoved = String.Format(LocalNameAndAttributeMatchString, HierarchyPartNodeTagName, HierarchyPartIDAttributeName, hier_partNode.ID);

                        // retrieve the specific nodes
                        XmlNode partNode = inputDataDoc.DocumentElement.SelectSingleNode(nodePathToBeRemoved);

                        // A part may be missing from a configuration's hierarchy; it is then
                        // skipped.
                        if (null != partNode)
                        {
                            XmlNode parentNode = partNode.ParentNode;
                            parentNode.RemoveChild(partNode);

                            //in case of the layer is empty
                            if (0 == parentNode.ChildNodes.Count)
                            {

                                //check the this part is the last referenced part in ancestors
                                //the chain of ancestors
                                XmlNode grandParentNode = parentNode.ParentNode;
                                // The ancestor axis returns the assemblies in document order, from
                                // the outermost down to the closest.
                                XmlNodeList ancestorNodes = grandParentNode.SelectNodes(
                                    String.Format(AncestorLocalNameMatchString, HierarchyAssemblyNodeTagName) );

                                // The grandparent is unlocked only when no part is left anywhere
                                // under it. The empty layer is still attached at this point, but
                                // it holds no part node, so it does not affect the count.
                                if (0 == grandParentNode.SelectNodes(SpecialDescendantPartExistenceCheck).Count)
                                {
                                    XmlAttribute isLocked = grandParentNode.Attributes[IsLockedAttributeName];

                                    if( null != isLocked )
                                    {
                                        isLocked.Value = BoolFalse;
                                    }

                                    //Iterative check
                                    for(int i = ancestorNodes.Count - 1 ; i >= 0 ; --i)
                                    {
                                        XmlNode isLockedReset = ancestorNodes[i];

                                        //if the ancestor is a part node or if there is still a part node
                                        //in a parent node then stop looking for a match
                                        if( 0 < isLockedReset.SelectNodes(SpecialDescendantPartExistenceCheck).Count )
                                        {
                                            break;
                                        }

                                        XmlAttribute isLockedAttribute = isLockedReset.Attributes[IsLockedAttributeName];

                                        if( null != isLockedAttribute )
                                        {
                                            isLockedAttribute.Value = BoolFalse;
                                        }
                                    }
                                }

                                // The empty layer is detached last, after the ancestor checks
                                // above have used its position in the tree.
                                parentNode.ParentNode.RemoveChild(parentNode);
                            }
                        }
                    }


                    // save the file
                    SaveDataToXmlFile(fileFinder, outputDataPath, inputDataDoc.DocumentElement);
                }
            }
        }


        /// <summary>
        /// Get xml data stream for a given path
        /// store xml root node into Xmldocument
        /// update scene state by certain path
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="fileFinder">file finder</param>
        private void UpdateSceneStateData(Guid configurationID, FileFinder fileFinder)
        {
            Precondition.Check(configurationID!=Guid.Empty, "PartsManager.UpdateSceneStateData: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            //get the path
            string outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("SceneState", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if this configuration was saved with the proper version continue
            if (outputDataPath != string.Empty)
            {

                //retrieve the stream for the xml path
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);

                    // for each deleted node
                    foreach (HierarchyPartNode partNode in m_DeletedPartsCollection)
                    {
                        //find deleted parts nodes by hierarchynodeid
                        string nodePathToBeRemoved = String.Format(LocalNameAndAttributeMatchString, HierarchyNodeTagName, HierarchyNodeIdAttribute, partNode.ID);

                        // retrieve the specific nodes
                        XmlNodeList nodeElements = inputDataDoc.DocumentElement.SelectNodes(nodePathToBeRemoved);

                        //remove each of them
                        foreach (XmlNode nodeElement in nodeElements)
                        {
                            nodeElement.ParentNode.RemoveChild(nodeElement);
                        }
                    }

                    // save the file
                    SaveDataToXmlFile(fileFinder, outputDataPath, inputDataDoc.DocumentElement);
                }
            }
        }
        
        /// <summary>
        /// Get xml data stream for a given path
        /// store xml root node into Xmldocument
        /// update callout data for the indicated configuration by certain path
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="fileFinder">file finder</param>
        private void UpdateCalloutData(Guid configurationID, FileFinder fileFinder)
        {
            Precondition.Check(configurationID != Guid.Empty, "PartsManager.UpdateCalloutData: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // get the path
            string outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("callout", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if this configuration was saved with the proper version continue
            if (outputDataPath != string.Empty)
            {
                //retrieve the stream for the xml path
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);

                    // for each deleted nodes
                    foreach (HierarchyPartNode partNode in m_DeletedPartsCollection)
                    {
                        //find deleted parts nodes by id
                        string nodePathToBeRemoved = String.Format(LocalNameAndAttributeMatchString, AnchoredCalloutTagName, CalloutPartIdAttributeName, partNode.ID);

                        // retrieve the specific nodes
                        XmlNodeList nodeElements = inputDataDoc.DocumentElement.SelectNodes(nodePathToBeRemoved);

                        //remove each of them
                        foreach (XmlNode nodeElement in nodeElements)
                        {
                            nodeElement.ParentNode.RemoveChild(nodeElement);
                        }
                    }

                    // save the file
                    SaveDataToXmlFile(fileFinder, outputDataPath, inputDataDoc.DocumentElement);
                }
            }
        }
        
        /// <summary>
        /// Get xml data stream for a given path
        /// store xml root node into Xmldocument
        /// update tasks data for the indicated configuration by certain path
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="fileFinder">file finder</param>
        private void UpdateTaskData(Guid configurationID, FileFinder fileFinder)
        {
            Precondition.Check(configurationID != Guid.Empty, "PartsManager.UpdateTaskData: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // get the path
            String outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("task", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if this configuration was saved with the proper version continue
            if (outputDataPath != string.Empty)
            {
                // retrieve the stream for the xml path
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);
                    
                    //for each deleted node
                    foreach (HierarchyPartNode partNode in m_DeletedPartsCollection)
                    {
                        // find the nodes carrying the deleted part's id

                        string nodePathToBeRemoved = String.Format(AnyAttributeMatchString, IdAttributeName, partNode.ID);

                        // retrieve the specific nodes
                        XmlNodeList nodeElements = inputDataDoc.DocumentElement.SelectNodes(nodePathToBeRemoved);

                        // remove each of them
                        foreach (XmlNode nodeElement in nodeElements)
                        {
                            nodeElement.ParentNode.RemoveChild(nodeElement);
                        }

                        // Task entries can name a part either by id or by hierarchyNodeId, so both
                        // attributes are searched and any match is removed.
                        nodePathToBeRemoved = String.Format(AnyAttributeMatchString, HierarchyNodeIdAttribute, partNode.ID);

                        // retrieve the specific nodes
                        nodeElements = inputDataDoc.DocumentElement.SelectNodes(nodePathToBeRemoved);

                        //remove each of them
                        foreach (XmlNode nodeElement in nodeElements)
                        {
                            nodeElement.ParentNode.RemoveChild(nodeElement);
                        }
                    }

                    // save the file
                    SaveDataToXmlFile(fileFinder, outputDataPath, inputDataDoc.DocumentElement);
                }
            }
        }

        /// <summary>
        /// Get xml data stream for a given path
        /// store xml root node into Xmldocument
        /// update animation data for the indicated configuration by certain path
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="fileFinder">file finder</param>
        private void UpdateAnimationData(Guid configurationID, FileFinder fileFinder)
        {
            Precondition.Check(configurationID != Guid.Empty, "PartsManager.UpdateAnimationData: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // get the path
            String outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("animations", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if this configuration was saved with the proper version continue
            if (outputDataPath != string.Empty)
            {

                //retrieve the stream for the xml path
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);
                    //if isnt't empty, work, else goto save

                    if (!inputDataDoc.InnerXml.Equals(String.Empty))
                    {
                        // for each deleted node
                        foreach (HierarchyPartNode partNode in m_DeletedPartsCollection)
                        {
                            //find deleted parts nodes by id
                            string nodePathToBeRemoved = String.Format(AnyAttributeMatchString, HierarchyNodeIdAttribute, partNode.ID);

                            // retrieve the specific nodes
                            XmlNodeList nodeElements = inputDataDoc.DocumentElement.SelectNodes(nodePathToBeRemoved);

                            //remove each of them
                            foreach (XmlNode nodeElement in nodeElements)
                            {
                                nodeElement.ParentNode.RemoveChild(nodeElement);
                            }
                        }

                        // Callouts are removed before empty branches are checked. Both steps edit
                        // this same document, which is saved once at the end.
                        RemoveDeletedCallouts(configurationID, inputDataDoc, fileFinder);
                        RemoveEmptyBranches(configurationID, inputDataDoc, fileFinder);
                    }

                    // save the file
                    SaveDataToXmlFile(fileFinder, outputDataPath, inputDataDoc.DocumentElement);
                }
            }
        }

        private void UpdateSnapshotData(Guid configurationID, FileFinder fileFinder)
        {
            Precondition.Check(configurationID != Guid.Empty, "PartsManager.UpdateSnapshotData: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // get the path
            String outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("snapshots", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if this configuration was saved with the proper version continue
            if (outputDataPath != string.Empty)
            {

                //retrieve the stream for the xml path
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);

                    //if isnt't empty, work, else goto save
                    if (!inputDataDoc.InnerXml.Equals(String.Empty))
                    {
                        // for each deleted node
                        foreach (HierarchyPartNode partNode in m_DeletedPartsCollection)
                        {
                            //find deleted parts nodes by id
                            string nodePathToBeRemoved = String.Format(AnyAttributeMatchString, HierarchyNodeIdAttribute, partNode.ID);

                            // retrieve the specific nodes
                            XmlNodeList nodeElements = inputDataDoc.DocumentElement.SelectNodes(nodePathToBeRemoved);

                            //remove each of them
                            foreach (XmlNode nodeElement in nodeElements)
                            {
                                nodeElement.ParentNode.RemoveChild(nodeElement);
                            }
                        }

                        RemoveDeletedCallouts(configurationID, inputDataDoc, fileFinder);
                        RemoveEmptyBranches(configurationID, inputDataDoc, fileFinder);
                    }

                    // save the file
                    SaveDataToXmlFile(fileFinder, outputDataPath, inputDataDoc.DocumentElement);
                }
            }
        }

        /// <summary>
        /// Fire event update property explorer prior to change property tab 
        /// </summary>
        /// <param name="eventHub">event hub</param>
        private void FireUpdatePropertyExplorerEvent(EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "event hub");

            //turn on the ModelView property tab
            eventHub.Events[typeof(Framework.Events.UpdatePropertyExplorer)].Invoke(this, new Framework.Events.UpdatePropertyExplorer.Arguments(new Framework.Events.UpdatePropertyExplorer.Arguments.Values(null, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab))));
        }

    
        /// <summary>
        /// Handles configuration activated event.
        /// </summary>
        private void OnConfigurationActivated(object sender, RallaLia.PKM.Framework.Events.ConfigurationActivated.Arguments arguments)
        {
            // Reset the pending part deletions and insertions.
            m_DeletedPartsCollection.Clear();
            // Pending changes belong to the configuration that was active. Activating another
            // configuration, or the same one again, discards them without writing.
            m_InsertedPartsReference.Clear();
        }

        // RemoveDeletedCallouts
        /// <summary>
        /// remove the node where certain callout is not in hierarchy date
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="animationDocument">animation document</param>
        /// <param name="fileFinder">file finder</param>
        private void RemoveDeletedCallouts(Guid configurationID, XmlDocument animationDocument, FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(animationDocument, "animationDocument");
            Precondition.Check( configurationID != Guid.Empty, "PartsManager.RemoveDeletedCallouts: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            //get the path
            string outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("callout", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

            //if there are no callouts or no animations continue
            if (outputDataPath != string.Empty)
            {
                //retrieve the stream
                using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
                {
                    // Initialize the document
                    XmlDocument inputDataDoc = new XmlDocument();
                    inputDataDoc.XmlResolver = null;
                    inputDataDoc.Load(inputDataStream);

                    // Every element in the animation or snapshot document that carries a calloutID
                    // is checked against the callout file. When no element with that id exists
                    // there, the reference is removed.
                    XmlNodeList calloutsIDs = animationDocument.SelectNodes(CalloutIDSearchString);
                    foreach (XmlNode callout in calloutsIDs)
                    {
                        //find the callout block by the id we found
                        XmlNode calloutInfo = inputDataDoc.SelectSingleNode(String.Format(CalloutWithIdSearchString, callout.Attributes[XmlAttributeCalloutId].Value)); 

                        //if the callout is not there remove the node
                        if (null == calloutInfo)
                        {
                            //remove the node because the callout isn't there anymore
                            callout.ParentNode.RemoveChild(callout);
                        }
                        
                    }
                }
            }
        }  

        // RemoveEmptyBranches
        /// <summary>
        /// remove the node where certain branch is empty in hierarchy date
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="animationDocument">animation document</param>
        /// <param name="fileFinder">file finder</param>
        private void RemoveEmptyBranches(Guid configurationID, XmlDocument animationDocument, FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(animationDocument, "animationDocument");
            Precondition.Check(configurationID != Guid.Empty, "PartsManager.RemoveDeletedCallouts: invalid configuration ID.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            //get the path
            string outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties("hierarchy", new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));
            // Unlike the other readers, this one does not check for an empty path first. The
            // hierarchy data reference is expected to exist whenever animations or snapshots are
            // updated.
            using (Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath))
            {
                // Initialize the document
                XmlDocument inputDataDoc = new XmlDocument();
                inputDataDoc.XmlResolver = null;
                inputDataDoc.Load(inputDataStream);

                // get all layer ids from input doc
                XmlNodeList inputDocLayerNodes = inputDataDoc.DocumentElement.SelectNodes(SpecialDescendantBranchExistenceCheck);

                foreach (XmlNode inputDocLayerNode in inputDocLayerNodes)
                {
                    // A branch with no part node left under it has nothing to show, so every
                    // animation entry whose nodeID names that branch is removed.
                    if (inputDocLayerNode.SelectNodes(SpecialDescendantPartExistenceCheck).Count == 0)
                    {
                        XmlNodeList animationNodes = animationDocument.DocumentElement.SelectNodes(
                            String.Format(AnyAttributeMatchString,
                                NodeIdAttributeName,
                                inputDocLayerNode.Attributes[NodeIdAttributeName].Value));

                        if (animationNodes.Count > 0)
                        {
                            foreach (XmlNode animationNode in animationNodes)
                            {
                                animationNode.ParentNode.RemoveChild(animationNode);
                            }
                        }
                    }
                }
            }
        }  

         // Display error message
        private void DisplayErrorMessage(String error)
        {
            MessageBox.Show(error,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Update data xml to save all inserted node reference
        /// </summary>
        /// <param name="fileFinder">file finder</param>
        private void CommitPartInsertions(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            if(m_InsertedPartsReference.Count>0)
            {
                //get all configurations from Eo
                Hashtable configs = ConfigurationsListDataLoader.GetConfigurationsProperties(fileFinder);

                // Any of these exceptions stops the pass at the failing configuration and leaves
                // the files written before it as they are.
                try
                {
                    //for all the configurations in the Eo
                    foreach (ConfigurationProperties configuration in configs.Values)
                    {
                        //update all parts by node reference to the updated part(without any relationship)
                        //not to update active configuration
                        if (!configuration.ID.ToString().Equals(m_CurrentContext.ActiveConfiguration.ID))
                        {
                            // update link data
                            UpdateXmlFile(configuration.ID, XsltPathForLink, "link", fileFinder);
                            // update label data
                            UpdateXmlFile(configuration.ID, XsltPathForLabel, "label", fileFinder);
                            // update hierarchy data
                            UpdateXmlFile(configuration.ID, XsltPathForHierarchy, "hierarchy", fileFinder);
                            // update scene state data
                            UpdateXmlFile(configuration.ID, XsltPathForSceneState, "SceneState", fileFinder);

                            // As with deletions, animations are only transformed for
                            // configurations older than 4.1.
                            if (configuration.Version < Version41)
                            {
                                // update animations data
                                UpdateXmlFile(configuration.ID, XsltPathForAnimation, "animations", fileFinder);
                            }
                        }
                    }

                    // The map is cleared only after every configuration succeeded. When a catch
                    // runs, the inserted parts stay pending and are applied again on the next
                    // save.
                    m_InsertedPartsReference.Clear();
                }
                catch (ArgumentException argExc)
                {
                    System.Diagnostics.Trace.WriteLine(argExc.Message);
                    DisplayErrorMessage(ErrorMessages.FileOpenPotentialCorruptions);
                }
                catch (IOException ioEx)
                {
                    System.Diagnostics.Trace.WriteLine(ioEx.Message);
                    DisplayErrorMessage(ErrorMessages.PartsInsertionCommitError);
                }
                catch (UnauthorizedAccessException uaEx)
                {
                    System.Diagnostics.Trace.WriteLine(uaEx.Message);
                    DisplayErrorMessage(ErrorMessages.PartsInsertionCommitError);
                }
                catch (Quaranor.Exceptions.BadPath bpEx)
                {
                    System.Diagnostics.Trace.WriteLine(bpEx.Message);
                    DisplayErrorMessage(ErrorMessages.PartsInsertionCommitError);
                }
                catch (Quaranor.Exceptions.CannotWriteFile cwfEx)
                {
                    System.Diagnostics.Trace.WriteLine(cwfEx.Message);
                    DisplayErrorMessage(ErrorMessages.PartsInsertionCommitError);
                }
            }
        }

        /// <summary>
        /// update EO xml file for every inserted node
        /// </summary>
        /// <param name="configurationID">configuration ID</param>
        /// <param name="xsltTransform">XSLT file location</param>
        /// <param name="DataReferenceType">Data reference type</param>
        /// <param name="fileFinder">file finder</param>
        private void UpdateXmlFile(Guid configurationID, string xsltTransform, string DataReferenceType, FileFinder fileFinder)
        {
            Precondition.Check(!configurationID.Equals(Guid.Empty), "Configuration ID is invalid");
            Precondition.Check(xsltTransform != null && !xsltTransform.Equals(String.Empty), "Xslt file is invalid");
            Precondition.Check(DataReferenceType != null && !DataReferenceType.Equals(String.Empty), "Date reference is invalid");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // get the path
            string outputDataPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, new DataReferenceProperties(DataReferenceType, new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));
            // retrieve the stream for the xml path
            Stream inputDataStream = RetrieveXmlDataStream(fileFinder, outputDataPath);

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // DTDs inside the file are parsed, but with a null resolver nothing outside the file
            // is loaded.
            readerSettings.DtdProcessing = DtdProcessing.Parse;
            readerSettings.XmlResolver = null;
            XPathDocument xPathDocument = new XPathDocument(XmlReader.Create(inputDataStream, readerSettings));

            using (MemoryStream outputStream = new MemoryStream())
            {
                SpecialXmlTextWriter xTextWriter = new SpecialXmlTextWriter(outputStream, Encoding.UTF8);

                XslCompiledTransform transformer = new XslCompiledTransform();

                Assembly asm = Assembly.GetExecutingAssembly();
                // The resource name must match an embedded stylesheet exactly.
                // GetManifestResourceStream returns null for an unknown name.
                XPathDocument xsltDocument = new XPathDocument(asm.GetManifestResourceStream(xsltTransform));

                // These settings enable the XSLT document() function and embedded script in the
                // stylesheet, which is loaded from this assembly's resources.
                transformer.Load(xsltDocument, new XsltSettings(true, true), null);

                // The stylesheet reaches this object through the urn:rallalia:pkm:partMap
                // namespace, and reads from it the inserted parts and their reference nodes.
                PartMapExtensionObject extensionObject = new PartMapExtensionObject();

                // go through all records
                foreach (KeyValuePair<IHierarchyPartNode, IHierarchyPartNode> nodeReferencePair in m_InsertedPartsReference)
                {
                    IHierarchyPartNode newNode = nodeReferencePair.Key;
                    string refNodeId = String.Empty;

                    // A part inserted without a reference node is passed with an empty reference
                    // ID.
                    if (null != nodeReferencePair.Value)
                    {
                        refNodeId = nodeReferencePair.Value.ID;
                    }
                    //<map>
                    //  <item 
                    //       newNodeId="..."
                    //       refNodeId="..."
                    extensionObject.AddItem(new PartMapItem(
                        newNode.ID,
                        refNodeId,
                        newNode.Part.WorldTransform,
                        newNode.Part.RelativeTransform));
                }

                // set parameters
                XsltArgumentList args = new XsltArgumentList();
                // set the callback extension object
                args.AddExtensionObject(MapExtensionNamespace, extensionObject);

                // do transform
                transformer.Transform(xPathDocument, args, xTextWriter);
                // The writer buffers its output. Without the flush, the memory stream could be
                // incomplete when it is saved.
                xTextWriter.Flush();

                // refresh output stream
                SaveDataToXmlFile(fileFinder, outputDataPath, outputStream);
                // close writer
                xTextWriter.Close();
            }
        }
        #endregion
    }
}
