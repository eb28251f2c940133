using System;
using System.Collections.Generic;
using System.Collections;
using RallaLia.Extensibility.N3DServices;
using NG = RallaLia.Extensibility.N3D;
using Quaranor;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.Utilities;
using System.Runtime.InteropServices;
using RallaLia.PKM.N3DServices.KnowledgeFolder;
using RallaLia.PKM.N3DServices.N3DProxies;
using Quaranor.Exceptions;
using System.IO;

namespace RallaLia.PKM.N3DServices
{
    /// <summary>
    /// Contains all the <see cref="ModelData"/>.
    /// </summary>
    public class ModelDataManager : IModelDataManager, IDisposable
    {
        private const string NgnExtension = ".ngn";
        private const double DefaultAmbient = 0.1d;
        private const double DefaultDiffuse = 0.9d;
        private const double DefaultSpecular = 0.4d;
        private const double DefaultHighlightSize = 50d;
        private static readonly Version FileVersion4_0 = new Version(4, 0);
        private Dictionary<string, ModelData> m_ModelDataItems = new Dictionary<string, ModelData>();
        private const float FractionOfSourceVoxelsInDestination = 0.0f;
        private const string NgnFileExtension = "{0}.ngn";
        private Dictionary<string, string> m_PartsRemoved = new Dictionary<string, string>();

        /// <summary>
        /// The event args for a progressive loading rendering scene object.
        /// </summary>
        public class ProgressiveLoadingVoxelObjectCreatedEventArgs : EventArgs
        {
            private readonly RallaLia.Extensibility.N3DServices.IWorkspaceObject m_WorkspaceObject;
            private readonly string m_ModelDataID;
            /// <summary>
            /// The new workspace object.
            /// </summary>
            public RallaLia.Extensibility.N3DServices.IWorkspaceObject WorkspaceObject
            {
                get
                {
                    Precondition.ObjectNotNull(m_WorkspaceObject, "m_WorkspaceObject");
                    return m_WorkspaceObject;
                }
            }

            /// <summary>
            /// Indicates the type of id.
            /// </summary>
            public bool HasModelDataID
            {
                get { return !(m_ModelDataID == null); }
            }

            /// <summary>
            /// The modeldata id.
            /// </summary>
            public string ModelDataID
            {
                get
                {
                    Precondition.ObjectNotNull(m_ModelDataID, "m_ModelDataID");
                    return m_ModelDataID;
                }
            }
            /// <summary>
            /// Instantiates a new <see cref="ProgressiveLoadingVoxelObjectCreatedEventArgs"/>.
            /// </summary>
            /// <param name="workspaceObject">The new workspace object.</param>
            /// <param name="modelDataID">The modeldata id.</param>
            public ProgressiveLoadingVoxelObjectCreatedEventArgs(RallaLia.Extensibility.N3DServices.IWorkspaceObject workspaceObject, string modelDataID)
            {
                Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
                // A null id is allowed and marks the older format, but an empty id is rejected.
                Precondition.Argument(modelDataID == null || !modelDataID.Equals(string.Empty), "id cannot be an empty string");
                m_WorkspaceObject = workspaceObject;
                m_ModelDataID = modelDataID;
            }
        }

        private EventHandler m_ProgressiveLoadingVoxelObjectCreated;
        /// <summary>
        /// Event that is fired when a <see cref="ModelData"/> in modeldataitems is created while loading a model.
        /// </summary>
        public event EventHandler ProgressiveLoadingVoxelObjectCreated
        {
            add
            {
                // Adds the handler without a lock: the combine is retried until no other thread
                // has changed the field in between.
                var oldEvent = m_ProgressiveLoadingVoxelObjectCreated;
                EventHandler newEvent;
                do
                {
                    newEvent = oldEvent;
                    EventHandler eventToSet = (EventHandler)Delegate.Combine(newEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref m_ProgressiveLoadingVoxelObjectCreated, eventToSet, newEvent);
                } while (oldEvent != newEvent);
            }
            remove
            {
                var oldEvent = m_ProgressiveLoadingVoxelObjectCreated;
                EventHandler newEvent;
                do
                {
                    newEvent = oldEvent;
                    EventHandler eventToSet = (EventHandler)Delegate.Remove(newEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref m_ProgressiveLoadingVoxelObjectCreated, eventToSet, newEvent);
                } while (oldEvent != newEvent);
            }
        }

        /// <summary>
        /// Throws <see cref="ProgressiveLoadingVoxelObjectCreated"/>.
        /// </summary>
        /// <param name="args">The arguments for the progressiveLoadingVoxelObject created event.</param>
        protected void OnProgressiveLoadingVoxelObjectCreated(ProgressiveLoadingVoxelObjectCreatedEventArgs args)
        {
            // Another thread may remove the last handler between the null check and the call.
            if (m_ProgressiveLoadingVoxelObjectCreated != null)
            {
                m_ProgressiveLoadingVoxelObjectCreated(this, args);
            }
        }

        /// <summary>
        /// The number of <see cref="ModelData"/> items contained in this instance.
        /// </summary>
        public int ModelDataItemCount
        {
            get { return m_ModelDataItems.Count; }
        }

        /// <summary>
        /// Disposes resources used.
        /// </summary>
        public void Dispose()
        {
            // After Dispose the item map is null, so later calls that use it throw.
            if (m_ModelDataItems != null)
            {
                RemoveAllItems();
                m_ModelDataItems = null;
            }
        }

        /// <summary>
        /// Removes all items in this instance.
        /// </summary>
        public void RemoveAllItems()
        {
            if (m_ModelDataItems != null)
            {
                foreach (ModelData item in m_ModelDataItems.Values)
                {
                    item.Dispose();
                }

                m_ModelDataItems.Clear();
            }
        }

        /// <summary>
        /// Loads a model into a <see cref="IScene"/> data structure from <see cref="IKnowledgeFolder"/> while adjusting for contained instances.
        /// </summary>
        /// <param name="scene">Scene to insert modeldata into.</param>
        /// <param name="knowledgeFolder">The knowledge folder.</param>
        /// <param name="versionOf3KO">The 3KO version.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="knowledgeFolder"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="versionOf3KO"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="scene"/> is null.</exception>
        public void LoadIntoScene(NG.IScene scene, IKnowledgeFolder knowledgeFolder, Version versionOf3KO)
        {
            Precondition.ArgumentNotNull(scene, "scene");
            Precondition.ArgumentNotNull(knowledgeFolder, "knowledgeFolder");
            Precondition.ArgumentNotNull(versionOf3KO, "versionOf3KO");
            Load(knowledgeFolder, versionOf3KO, null, scene);

            // Every loaded item is inserted into the scene after the full load.
            foreach (var modelData in m_ModelDataItems.Values)
            {
                scene.Insert(new VPixelCubeProxy(modelData.Vpc));
            }
        }

        /// <summary>
        /// Loads the model contained in a <seealso cref="knowledgeFolder"/> and into the <see cref="ModelDataManager"/> while adjusting for contained instances.
        /// </summary>
        /// <param name="knowledgeFolder">The knowledgeFolder from which to read models.</param>
        /// <param name="versionOf3KO">The version of the knowledgeFolder. Decides how to interpret and extract the model.</param>
        /// <param name="progressMonitor">The progressmonitor that shows the progress.</param>
        /// <param name="currentScene">The scene to copy properties into. final property release revision check, zoom extends.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="knowledgeFolder"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="versionOf3KO"/> is null.</exception>
        public void Load(IKnowledgeFolder knowledgeFolder, Version versionOf3KO, NG.IModelLoadingProgressMonitor progressMonitor, NG.IScene currentScene)
        {
            Load(knowledgeFolder, versionOf3KO, progressMonitor, new List<string>(), currentScene);
        }

        /// <summary>
        /// Loads the model contained in a <seealso cref="knowledgeFolder"/> into the <see cref="ModelDataManager"/> while adjusting for contained instances.
        /// </summary>
        /// <param name="knowledgeFolder">The knowledgeFolder from which to read models.</param>
        /// <param name="versionOf3KO">The version of the knowledgeFolder. Decides how to interpret and extract the model.</param>
        /// <param name="progressMonitor">The progressmonitor that shows the progress.</param>
        /// <param name="excludedParts">The parts to exclude.</param>
        /// <param name="currentScene">The scene to copy properties into. final property release revision check, zoom extends.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="knowledgeFolder"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="versionOf3KO"/> is null.</exception>
        public void Load(IKnowledgeFolder knowledgeFolder, Version versionOf3KO, NG.IModelLoadingProgressMonitor progressMonitor, IEnumerable<string> excludedParts, NG.IScene currentScene)
        {
            Precondition.ArgumentNotNull(knowledgeFolder, "knowledgeFolder");
            Precondition.ArgumentNotNull(versionOf3KO, "versionOf3KO");

            // Versions below 4.0 use the older layout and ignore excludedParts and currentScene.
            if (versionOf3KO < FileVersion4_0)
            {
                LoadVersion3File(GetDirectory(knowledgeFolder), progressMonitor);
            }
            else
            {
                LoadCurrentVersionFile(currentScene, GetDirectory(knowledgeFolder), m_ModelDataItems.Values, excludedParts, progressMonitor);
            }
        }

        /// <summary>
        /// Loads the model contained in a <seealso cref="knowledgeFolder"/> into the <see cref="ModelDataManager"/> while adjusting for contained instances.
        /// </summary>
        /// <param name="knowledgeFolder">The folder from which to read models.</param>
        /// <param name="versionOf3KO">The version of the knowledgeFolder. Decides how to interpret and extract the model.</param>
        /// <param name="loadingOrder">The order in which the model parts should be loaded.</param>
        /// <param name="progressMonitor">The progressmonitor that shows the progress.</param>
        /// <param name="currentScene">The scene to copy properties into. final property release revision check, zoom extends.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="knowledgeFolder"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="versionOf3KO"/> is null.</exception>
        public void Load(IKnowledgeFolder knowledgeFolder, Version versionOf3KO, ICollection<string> loadingOrder, NG.IModelLoadingProgressMonitor progressMonitor, NG.IScene currentScene)
        {
            Load(knowledgeFolder, versionOf3KO, loadingOrder, new List<string>(), progressMonitor, currentScene);
        }
        /// <summary>
        /// Loads the model contained in a <seealso cref="knowledgeFolder"/> and into the <see cref="ModelDataManager"/> while adjusting for contained instances.
        /// </summary>
        /// <param name="knowledgeFolder">The folder from which to read models.</param>
        /// <param name="versionOf3KO">The version of the knowledgeFolder. Decides how to interpret and extract the model.</param>
        /// <param name="loadingOrder">The order in which the model parts should be loaded.</param>
        /// <param name="excludedParts">The parts that are not going to be lodaded.</param>
        /// <param name="progressMonitor">The progressmonitor that shows the progress.</param>
        /// <param name="currentScene">The scene to copy properties into. final property release revision check, zoom extends.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="knowledgeFolder"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="versionOf3KO"/> is null.</exception>
        public void Load(IKnowledgeFolder knowledgeFolder, Version versionOf3KO, ICollection<string> loadingOrder, IEnumerable<string> excludedParts, NG.IModelLoadingProgressMonitor progressMonitor, NG.IScene currentScene)
        {
            Precondition.ArgumentNotNull(knowledgeFolder, "knowledgeFolder");
            Precondition.ArgumentNotNull(versionOf3KO, "versionOf3KO");
            Precondition.ArgumentNotNull(loadingOrder, "loadingOrder");
            // Part ordering is only possible with format 4.0 or later; older folders have no per
            // part entries.
            Precondition.Argument(versionOf3KO >= FileVersion4_0, "Must be a version 4.0 3KO or later to support part ordering.");

            LoadCurrentVersionFile(currentScene, GetDirectory(knowledgeFolder), SortModelData(loadingOrder), excludedParts, progressMonitor);
        }

        /// <summary>
        /// Tells whether the item with a specified <paramref name="id"/> is contained in this instance.
        /// </summary>
        /// <param name="id">The id of the item.</param>
        /// <returns><see langword="true"/> if the item exists in this instance; otherwise <see langword="false"/>.</returns>
        public bool ContainsModelDataItem(string id)
        {
            return m_ModelDataItems.ContainsKey(id);
        }

        /// <summary>
        /// Creates an <see cref="IModelData"/> item from an <see cref="NG.IVPixelCube"/> for the purpose of adding it to a <see cref="ModelDataManager"/>.
        /// </summary>
        /// <param name="vpc">The vpc.</param>
        /// <returns>The <see cref="IModelData"/> item.</returns>
        public static IModelData CreateModelDataItem(NG.IVPixelCube vpc)
        {
            // Only proxy vpcs are accepted, because the model data wraps the inner vpc.
            Precondition.Check(vpc is VPixelCubeProxy, "Unsupported type");
            return new ModelData((vpc as VPixelCubeProxy).WrappedObject);
        }

        /// <summary>
        /// Retrieves a specific <see cref="IModelData"/> item from this instance.
        /// </summary>
        /// <param name="id">The id of the item.</param>
        /// <returns>The <see cref="IModelData"/> item.</returns>
        public RallaLia.Extensibility.N3DServices.IModelData GetModelDataItem(string id)
        {
            return m_ModelDataItems[id];
        }

        /// <summary>
        /// Provides an enumerator that can be used to retrieve the the <see cref="IModelData"/> items in this instance.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public System.Collections.IEnumerator GetModelDataEnumerator()
        {
            return m_ModelDataItems.Values.GetEnumerator();
        }

        /// <summary>
        /// Saves the contents of this instance to a specific folder
        /// </summary>
        /// <param name="knowledgeFolder">The folder in which to save.</param>
        /// <param name="workspace">The workspace.</param>
        /// <param name="resaveModel">Force re-saving of model.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="knowledgeFolder"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="workspace"/> is null.</exception>
        public void Save(IKnowledgeFolder knowledgeFolder, IWorkspace workspace, bool resaveModel)
        {
            Precondition.ArgumentNotNull(knowledgeFolder, "knowledgeFolder");
            Precondition.ArgumentNotNull(workspace, "renderScene");

            // Runs before the scene is changed, because it works out the geometries to write and
            // deletes stale .ngn files from the folder.
            var modelsToSave = ValidateArchive(knowledgeFolder, resaveModel);

            // Maps each model item's vpc id to whether it was found in the workspace scene; every
            // entry starts as false.
            var nonModelDataVpcsInWorkspaceScene = new Dictionary<string, bool>();
            foreach (ModelData modelDataItem in m_ModelDataItems.Values)
            {
                nonModelDataVpcsInWorkspaceScene.Add(modelDataItem.Vpc.Id, false);
            }

            var scene = workspace.Pixel3Scene;
            ArrayList excludedVpcs = new ArrayList();
            // Vpcs in the scene that belong to no model item are collected so they can be left out
            // of the save.
            foreach (NG.IVPixelCube vpc in scene.VPixelCubes)
            {
                if (nonModelDataVpcsInWorkspaceScene.ContainsKey(vpc.Id))
                    nonModelDataVpcsInWorkspaceScene[vpc.Id] = true;
                else
                    excludedVpcs.Add(vpc);
            }

            var oldParents = new Dictionary<VPixelCube, Transformable>();
            foreach (KeyValuePair<string, bool> pair in nonModelDataVpcsInWorkspaceScene)
            {
                // A model item whose vpc is not in the scene is parented to the root scene for the
                // save, and its previous parent is kept to restore it afterwards.
                if (!pair.Value)// not containing id
                {
                    VPixelCube vpc = m_ModelDataItems[pair.Key].Vpc;

                    // :KLUDGE: due to a bug in 3SL (decorations being saved as part of 
                    // the part) we need to remove decorations and insert them again after
                    // the save.

                    oldParents[vpc] = vpc.Parent;
                    SceneProxy sceneProxy = scene as SceneProxy;
                    // Fails when the workspace scene is not a SceneProxy, since the root object is
                    // needed as the temporary parent.
                    Invariant.ObjectNotNull(sceneProxy, "sceneProxy");
                    vpc.Parent = sceneProxy.WrappedObject;
                }
            }


            // Erasing must come before the save and the matching Insert after it, so the scene is
            // left as it was; the parents and the erased vpcs are restored even if Save throws.
            foreach (NG.IVPixelCube excludedVpc in excludedVpcs)
            {
                scene.Erase(excludedVpc);// Remove vpc so it doesn't get saved
            }

            try
            {
                scene.Save(knowledgeFolder, modelsToSave);
            }
            finally
            {
                // Restores the parents changed above, in the same set of vpcs.
                foreach (KeyValuePair<VPixelCube, Transformable> pair in oldParents)
                {
                    pair.Key.Parent = pair.Value;
                }

                foreach (NG.IVPixelCube excludedVpc in excludedVpcs)
                {
                    scene.Insert(excludedVpc); // Add back the vpc
                }
            }
        }

        /// <summary>
        /// Adds a <see cref="IModelData"/> item to this instance.
        /// </summary>
        /// <param name="modelDataItem">The item to add.</param>
        /// <param name="id">The id.</param>
        /// <returns>An id unique for this instance.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="modelDataItem"/> is null.</exception>
        public string AddModelDataItem(IModelData modelDataItem, string id)
        {
            Precondition.ArgumentNotNull(modelDataItem, "modelDataItem");
            Precondition.Argument(modelDataItem is ModelData, "Invalid ModelData argument.");

            ModelData modelData = modelDataItem as ModelData;
            if (id == null)
                modelData.SetID(CreateNewID());
            else
                modelData.SetID(id);

            // Throws if the id is already in use, because Dictionary.Add rejects repeated keys.
            m_ModelDataItems.Add(modelDataItem.ID, modelData);

            // A part that is added again is no longer counted as removed; the lookup checks the
            // vpc id as a value but removes by the item id key.
            if (m_PartsRemoved.ContainsValue(modelData.Vpc.Id))
                m_PartsRemoved.Remove(modelDataItem.ID);

            return modelDataItem.ID;
        }

        /// <summary>
        /// Removes a the item with the specified id from this instance.
        /// </summary>
        /// <param name="id">The id of the item.</param>
        public void RemoveModelDataItem(string id)
        {
            // Records the vpc id of a removed part once; throws if the id is not present.
            if (!m_PartsRemoved.ContainsKey(id))
                m_PartsRemoved.Add(id, m_ModelDataItems[id].Vpc.Id);

            m_ModelDataItems.Remove(id);
        }

        private void LoadCurrentVersionFile(NG.IScene currentScene, Quaranor.DataProvider.Directory directory, IEnumerable<ModelData> loadingOrder, IEnumerable<string> excludedParts, NG.IModelLoadingProgressMonitor progressMonitor)
        {
            Precondition.ArgumentNotNull(directory, "directory");
            Precondition.ArgumentNotNull(loadingOrder, "loadingOrder");

            // Clears the items without disposing them; the forced collection and event pump below
            // are there so resources of earlier models can be freed before the new load.
            m_ModelDataItems.Clear();

            // Grabage collect to make sure all resources loaded by previously loaded models
            // in this ModelDataManager are freed.
            System.GC.Collect();
            ApplicationHack.DoEvents();


            FileLoaderEx fileLoader = new FileLoaderEx(directory);
            // Loads only the transforms first, so the part list and placement are known before any
            // geometry is read.
            using (Scene rootScene = fileLoader.LoadTransformsOnly(null))
            {
                Invariant.ObjectNotNull(rootScene, "rootScene");
                Dictionary<string, object> excludedPartsIds = new Dictionary<string, object>();
                // Throws on a duplicate id, because Dictionary.Add rejects repeated keys.
                foreach (string id in excludedParts)
                    excludedPartsIds.Add(id, null);

                foreach (VPixelCube vpc in rootScene.VPixelCubes)
                {
                    if (!excludedPartsIds.ContainsKey(vpc.Id))
                    {
                        AttachmentRegistry.RemoveTemporaryTraits(vpc);
                        m_ModelDataItems.Add(vpc.Id, new ModelData(vpc));
                    }
                }

                // The scene properties are contained in the Quaranor root scene object, so need 
                // to grab these after the load.
                if (currentScene != null)
                    currentScene.Id = rootScene.Id;
                // The root scene is cleared before it is disposed, since the vpcs taken from it
                // live on in the model items.
                rootScene.Clear();
            }

            var vspacesLoadedFromFile = new Dictionary<string, VSpace>();
            // Parts that point to the same VSpace file share one loaded geometry, so each file is
            // read only once.
            foreach (ModelData modelData in loadingOrder)
            {
                string filename = modelData.Vpc.VSpaceLink;

                // If the vspace corresponding to the current modelData item has already been loaded
                // from file set the vspace to point to this one
                if (vspacesLoadedFromFile.ContainsKey(filename))
                {
                    modelData.Vpc.VSpaceGeometry = vspacesLoadedFromFile[filename];
                }
                else
                {
                    // filename is passed by reference and may be changed by the loader; the
                    // changed name is the key stored below.
                    VSpaceLoadingContext context = fileLoader.BeginLoadingVSpace(ref filename, 0);

                    // Change vpc to use the modeldata id. Note that we can not change
                    // the id of the vpc which gets loaded, since in some cases the id is
                    // used from the mrufile and set on the scene afterwards---taking over
                    // the vpc id would break the association between scene and renderscene.
                    VPixelCube vpcLoaded = new VPixelCube(context.VSpaceGeometry);
                    // The preview vpc takes the model data id so listeners can match it to the
                    // item.
                    vpcLoaded.Id = modelData.ID;
                    vpcLoaded.TransformationMatrixLocal = modelData.Vpc.TransformationMatrixLocal;
                    vpcLoaded.AddScaling(modelData.Vpc.LocalScale);
                    ModelData modelDataLoaded = new ModelData(vpcLoaded);

                    RallaLia.Extensibility.N3DServices.IWorkspaceObject value = new ProgressiveLoadingVoxelObject(modelDataLoaded);
                    ProgressiveLoadingVoxelObjectCreatedEventArgs eventArgs = new ProgressiveLoadingVoxelObjectCreatedEventArgs(value, modelData.ID);
                    // The event is raised before the geometry is fully read, so listeners can show
                    // the part while loading goes on.
                    OnProgressiveLoadingVoxelObjectCreated(eventArgs);

                    try
                    {
                        FileLoaderEx.ContinueLoadingVSpace(context, (progressMonitor != null) ? new ProgressMonitorProxy(progressMonitor) : null);
                    }
                    catch (LoadingCanceled)
                    {
                        // A cancel stops the whole load; this part and any later ones keep no
                        // geometry.
                        break;
                    }

                    modelData.Vpc.VSpaceGeometry = context.VSpaceGeometry;
                    vspacesLoadedFromFile.Add(filename, modelData.Vpc.VSpaceGeometry);
                }
            }
        }

        private void LoadVersion3File(Quaranor.DataProvider.Directory directory, NG.IModelLoadingProgressMonitor progressMonitor)
        {
            Precondition.ArgumentNotNull(directory, "directory");

            m_ModelDataItems.Clear();

            // Only the first .ngn file is loaded; the loop ends after it, loaded or canceled.
            foreach (string fileName in directory.Files(string.Empty))
            {
                if (Path.GetExtension(fileName).ToLower() == NgnExtension)
                {
                    FileLoaderEx fileLoader = new FileLoaderEx(directory);

                    string name = fileName;
                    VSpaceLoadingContext context = fileLoader.BeginLoadingVSpace(ref name, 0);

                    VPixelCube vpcLoaded = new VPixelCube(context.VSpaceGeometry);
                    ModelData modelDataLoaded = new ModelData(vpcLoaded);
                    RallaLia.Extensibility.N3DServices.IWorkspaceObject value = new ProgressiveLoadingVoxelObject(modelDataLoaded);
                    ProgressiveLoadingVoxelObjectCreatedEventArgs eventArgs = new ProgressiveLoadingVoxelObjectCreatedEventArgs(value, null);
                    OnProgressiveLoadingVoxelObjectCreated(eventArgs);

                    try
                    {
                        FileLoaderEx.ContinueLoadingVSpace(context, (progressMonitor != null) ? new ProgressMonitorProxy(progressMonitor) : null);
                    }
                    catch (LoadingCanceled)
                    {
                        break;
                    }

                    var mainVpc = new VPixelCube(context.VSpaceGeometry);
                    mainVpc.Material = new VPCMaterial(DefaultAmbient, DefaultDiffuse, DefaultSpecular, DefaultHighlightSize);
                    LoadFromVpc(mainVpc);
                    break;
                }
            }
        }

        /// <summary>
        /// Takes model data from unadjusted vpc
        /// </summary>
        /// <param name="mainVpc"></param>
        private void LoadFromVpc(VPixelCube mainVpc)
        {
            m_ModelDataItems.Clear();

            // An empty geometry yields no parts, and the items stay empty.
            if (mainVpc.VSpaceGeometry.LayerCount == 0)
                return;

            IEnumerable descriptors = mainVpc.ComputePartsDescriptors();

            Hashtable partInfo = new Hashtable();
            foreach (PartDescriptor descr in descriptors)
                partInfo.Add(((IPartId)descr).PartId, ((IPartId)descr).PartId.ToString());

            // Splits the single vpc into one new vpc per part descriptor, each with its own
            // geometry.
            IList descendantList = mainVpc.DetachParts(partInfo, DetachActionType.ACTION_COPYONLY);
            foreach (VPixelCube vpc in descendantList)
            {
                ModelData modelDataItem = new ModelData(vpc);
                // In this format the item id is the id of the detached vpc.
                modelDataItem.SetID(vpc.Id);
                m_ModelDataItems.Add(vpc.Id, modelDataItem);
            }
        }

        private IList ValidateArchive(IKnowledgeFolder knowledgeFolder, bool resaveModel)
        {
            var partsToBeSaved = new ArrayList();
            var vSpacesInModel = new Hashtable();
            var vSpaceOccurrenceDictionary = new Dictionary<string, int>();

            // Counts how many model items share each VSpace id, so SetNewVSpace can tell a shared
            // geometry (count above 1) from one used by a single part; the vpc map is not needed
            // here, so null skips it.
            GetInstancingInformation((Dictionary<string, VPixelCube>)null, vSpaceOccurrenceDictionary);

            var sourceToTarget = new Dictionary<string, VSpace>();

            foreach (ModelData modelData in m_ModelDataItems.Values)
            {
                // A constantly colored part gets its own resized copy of the geometry at ratio
                // 1.0, its first layer recolored with the constant diffuse color, and is always
                // saved whatever resaveModel says.
                if (modelData.Vpc.ConstantColoring)
                {
                    SetNewVSpace(modelData.Vpc, vSpaceOccurrenceDictionary, sourceToTarget, 1.0d);
                    var layerValue = modelData.Vpc.VSpaceGeometry.LayerValue(0);
                    modelData.Vpc.VSpaceGeometry.SetLayerColor(layerValue, modelData.Vpc.ConstantDiffuseColor);
                    partsToBeSaved.Add(modelData.Vpc.VSpaceGeometry);
                }
                else if (resaveModel)
                    partsToBeSaved.Add(modelData.Vpc.VSpaceGeometry);

                // Collects each distinct geometry once by id; shared geometries appear here a
                // single time even when several parts point at them.
                if (!vSpacesInModel.Contains(modelData.Vpc.VSpaceGeometry.Id))
                    vSpacesInModel.Add(modelData.Vpc.VSpaceGeometry.Id, modelData.Vpc.VSpaceGeometry);
            }

            // take out the files for itemized Vss!
            var allParts = knowledgeFolder.Files(string.Empty);
            var vSpaceLookups = new List<string>();
            // Every .ngn file in the folder whose name matches a geometry id of the model is
            // already on disk and is dropped from the pending set; any other .ngn file belongs to
            // no current part and is queued for deletion.
            foreach (string name in allParts)
            {
                string extension = Path.GetExtension(name);
                if (extension.ToLower() != NgnExtension)
                    continue;
                if (vSpacesInModel.ContainsKey(name))
                    vSpacesInModel.Remove(name);
                else
                    vSpaceLookups.Add(name);
            }

            // Deleting happens after the scan so the folder listing is not changed while it is
            // being walked.
            foreach (string name in vSpaceLookups)
                knowledgeFolder.Delete(name);

            // Add all vspaces of the model that have no file in the folder yet
            if (!resaveModel)
            {
                foreach (VSpace vspace in vSpacesInModel.Values)
                {
                    // A geometry shared by several parts may already be in the list, so it is
                    // added only once.
                    if (!partsToBeSaved.Contains(vspace))
                        partsToBeSaved.Add(vspace);
                }
            }

            return partsToBeSaved;
        }

        private IEnumerable<ModelData> SortModelData(ICollection<string> loadingOrder)
        {
            Precondition.ArgumentNotNull(loadingOrder, "loadingOrder");
            // loadingOrder must name exactly as many parts as are loaded; an unknown key throws
            // only when the sequence is enumerated.
            Precondition.Argument(loadingOrder.Count == m_ModelDataItems.Count, "Argument loadingOrder has an incorrect number of items.");

            foreach (string key in loadingOrder)
            {
                ModelData modelData = m_ModelDataItems[key];
                yield return modelData;
            }
        }

        private string CreateNewID()
        {
            int i = 1;
            // Picks the lowest positive number not in use by a current or removed item, for
            // example 3 when 1 and 2 are taken, so ids of removed parts are not handed out again.
            while (m_ModelDataItems.ContainsKey(i.ToString()) || m_PartsRemoved.ContainsKey(i.ToString()))
                i += 1;

            return i.ToString();
        }

        private static Quaranor.DataProvider.Directory GetDirectory(IKnowledgeFolder knowledgeFolder)
        {
            KnowledgeFolder.KnowledgeFolder knowledgeFolderImpl = knowledgeFolder as KnowledgeFolder.KnowledgeFolder;
            // Only KnowledgeFolder instances are supported, since the raw directory is read from
            // them.
            Invariant.ObjectNotNull(knowledgeFolderImpl, "knowledgeFolder must be based on KnowledgeFolder");
            return knowledgeFolderImpl.Directory;
        }

        /// <summary>
        /// Gets the instancing information based on where vpc dictionary is a map from the vpc id to the vpc and v space occurrence dictionary is a map
        /// from vpc id to the number of vpc's in the scene witch is sharing it.
        /// </summary>
        /// <param name="vpcProxies">The proxy vpcs.</param>
        /// <param name="vpcDictionary">The vpc map from id.</param>
        /// <param name="vspaceOccurrenceDictionary">The vpc's occurence map from id.</param>
        public void GetInstancingInformation(IList vpcProxies, Dictionary<string, VPixelCube> vpcDictionary, Dictionary<string, int> vspaceOccurrenceDictionary)
        {
            Precondition.ArgumentNotNull(vpcProxies, "vpcProxies");

            foreach (VPixelCubeProxy proxy in vpcProxies)
            {
                AddToInstancingInformation(proxy.WrappedObject, vpcDictionary, vspaceOccurrenceDictionary);
            }
        }

        /// <summary>
        /// Sets the new v space.
        /// </summary>
        /// <param name="targetVpc">The target vpc.</param>
        /// <param name="vspaceOccurences">The occurences of different v spaces.</param>
        /// <param name="vspaceMapping">The mapping of source v spaces to target.</param>
        /// <param name="ratio">The ratio.</param>
        public void SetNewVSpace(VPixelCube targetVpc, Dictionary<string, int> vspaceOccurences, Dictionary<string, VSpace> vspaceMapping, double ratio)
        {
            Precondition.ArgumentNotNull(targetVpc, "targetVpc");
            // ratio must be above zero because the local scale is multiplied by 1 / ratio below.
            Precondition.ArgumentNotNull(vspaceOccurences, "vspaceOccurences");
            Precondition.ArgumentNotNull(vspaceMapping, "vspaceMapping");
            Precondition.Check(ratio > 0.0, "The scaling ratio cannot be smaller than zero.");

            string sourceFileName = targetVpc.VSpaceGeometry.Id;
            // A geometry used by more than one part is resized only once; later parts with the
            // same source id reuse the copy kept in vspaceMapping.
            if (vspaceOccurences[sourceFileName] > 1 && vspaceMapping.ContainsKey(sourceFileName))
            {
                targetVpc.VSpaceGeometry = vspaceMapping[sourceFileName];
            }
            else
            {
                var scale = new Point3D(ratio, ratio, ratio);
                // For example, ratio 2.0 resizes the geometry by 2 on each axis, and the local
                // scale is then multiplied by 0.5, so the part keeps its size in the scene.
                var newVSpace = targetVpc.VSpaceGeometry.CreateResizedVSpace(scale, FractionOfSourceVoxelsInDestination);

                // A shared geometry gets a new unique .ngn name so the original file stays in
                // place for other users; an unshared one keeps its id and so replaces its own
                // file.
                if (vspaceOccurences[sourceFileName] > 1)
                {
                    newVSpace.Id = string.Format(NgnFileExtension, Guid.NewGuid().ToString());
                    vspaceMapping.Add(sourceFileName, newVSpace);
                }
                else
                {
                    newVSpace.Id = targetVpc.VSpaceGeometry.Id;
                }

                targetVpc.VSpaceGeometry = newVSpace;
            }

            // With ratio 1.0, as in ValidateArchive, the local scale is left unchanged.
            double ratioInverse = 1 / ratio;

            targetVpc.LocalScale = new Point3D(ratioInverse * targetVpc.LocalScale.X,
                                                   ratioInverse * targetVpc.LocalScale.Y,
                                                   ratioInverse * targetVpc.LocalScale.Z);

        }

        private void GetInstancingInformation(Dictionary<string, VPixelCube> vpcDictionary, Dictionary<string, int> vspaceOccurrenceDictionary)
        {
            Invariant.ObjectNotNull(m_ModelDataItems, "m_ModelDataItems");
            foreach (ModelData modelDataItem in m_ModelDataItems.Values)
            {
                AddToInstancingInformation(modelDataItem.Vpc, vpcDictionary, vspaceOccurrenceDictionary);
            }
        }

        private void AddToInstancingInformation(VPixelCube targetVpc, Dictionary<string, VPixelCube> vpcDictionary, Dictionary<string, int> vspaceOccurrenceDictionary)
        {
            // Throws on a repeated vpc id when a vpc map is given.
            if (vpcDictionary != null)
            {
                vpcDictionary.Add(targetVpc.Id, targetVpc);
            }

            if (vspaceOccurrenceDictionary != null)
            {
                if (vspaceOccurrenceDictionary.ContainsKey(targetVpc.VSpaceGeometry.Id))
                {
                    vspaceOccurrenceDictionary[targetVpc.VSpaceGeometry.Id] = vspaceOccurrenceDictionary[targetVpc.VSpaceGeometry.Id] + 1;
                }
                else
                {
                    vspaceOccurrenceDictionary.Add(targetVpc.VSpaceGeometry.Id, 1);
                }
            }
        }
    }
}
