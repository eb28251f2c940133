/*
 * Holds an AkoFile model of a package's AR data and moves it between the package and callers. The
 * constructor indexes the supplied tasks and flows, then reads work orders and flow states from
 * the package at filePath, and reads resources, thumbnail and equipment name through the file
 * finder. Setters replace parts of the model, and Save writes each part back through the file
 * finder. On load, work orders and flow states are reconciled so that each supplied task and flow
 * has an entry, even if the package has none for it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;
using RallaLia.PKM.Extension.ARExporter.Flows;
using RallaLia.PKM.Extension.ARExporter.FileStructure;
using RallaLia.PKM.Extension.ARExporter.General;
using RallaLia.PKM.Extension.ARExporter.UserInterface;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Extension.ARExporter.Tasks;

namespace RallaLia.PKM.Extension.ARExporter
{
    public class AugmentedRealityManager
    {
        private const string EquipmentNamePropertyName = "equipment_name";

        /// <summary>
        /// Keyed by task ID and rebuilt by PopulateTaskDictionary; work-order loading and
        /// SetWorkOrderStates resolve task IDs through it.
        /// </summary>
        private IDictionary<string, ITask> m_Tasks;
        /// <summary>
        /// Keyed by flow GUID; flow-state loading uses it to fill in flow names and to add flows
        /// the file lacks.
        /// </summary>
        private IDictionary<Guid, IFlow> m_Flows;

        private readonly IFileFinder m_FileFinder;
        private readonly string m_FilePath;

        public AkoFile AkoFile { get; private set; }

        public AugmentedRealityManager(string filePath,
            IEnumerable<ITask> tasks,
            IEnumerable<IFlow> flows,
            IFileFinder fileFinder)
        {
            AkoFile = new AkoFile();

            m_FileFinder = fileFinder;
            m_FilePath = filePath;

            // The dictionaries must be filled before the loads below, because the work-order and
            // flow-state loaders look tasks and flows up in them.
            PopulateTaskDictionary(tasks);
            PopulateFlowDictionary(flows);

            LoadWorkOrders(filePath);
            LoadFlowStates(filePath);
            LoadResources(filePath);
            LoadThumbnail();
            LoadProperties();
        }

        /// <summary>
        /// Every part is written through m_FileFinder, not to m_FilePath; the thumbnail is written
        /// only when EquipmentThumbnailPath names an existing file.
        /// </summary>
        public void Save()
        {
            SaveResources();
            SaveWorkOrders();
            SaveFlowStates();
            SaveThumbnail();
            SaveProperties();
        }

        /// <summary>
        /// Work orders are re-read from the package at m_FilePath, which replaces whatever AkoFile
        /// currently holds, including unsaved changes made through SetWorkOrderStates.
        /// </summary>
        public void SetTasks(IEnumerable<ITask> tasks)
        {
            PopulateTaskDictionary(tasks);
            LoadWorkOrders(m_FilePath);
        }

        public void SetFlows(IEnumerable<IFlow> flows)
        {
            PopulateFlowDictionary(flows);
            LoadFlowStates(m_FilePath);
            
        }

        public void SetEquipmentName(string equipmentName)
        {
            AkoFile.EquipmentName = equipmentName;
        }

        public void SetEquipmentThumbnailPath(string path)
        {
            AkoFile.EquipmentThumbnailPath = path;
        }

        /// <summary>
        /// Display orders are renumbered from zero in enumeration order, so three states become 0,
        /// 1 and 2 whatever order they carried. Each TaskId must be a key of m_Tasks, or the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public void SetWorkOrderStates(IEnumerable<WorkOrderState> workOrderStates)
        {
            List<WorkOrder> workOrders = new List<WorkOrder>();
            int displayOrder = 0;
            foreach (WorkOrderState state in workOrderStates)
            {
                workOrders.Add(new WorkOrder {Task = m_Tasks[state.TaskId], WorkOrderType = state.WorkOrderType, DisplayOrder = displayOrder});
                displayOrder++;
            }
            
            AkoFile.SetWorkOrders(workOrders);
        }

        /// <summary>
        /// Each state is copied with DisplayOrder renumbered 0, 1, 2 and so on in enumeration
        /// order; flow IDs are not checked against m_Flows.
        /// </summary>
        public void SetFlowStates(IEnumerable<FlowState> flowStates)
        {
            List<FlowState> newFlowStates = new List<FlowState>();
            int displayOrder = 0;
            foreach (FlowState state in flowStates)
            {
                newFlowStates.Add(new FlowState { FlowId = state.FlowId, FlowName = state.FlowName, FlowType = state.FlowType, DisplayOrder = displayOrder});
                displayOrder++;
            }

            AkoFile.SetFlowStates(newFlowStates);
        }

        public void SetImageResources(ResourceListData images)
        {
            AkoFile.Photos = images;
        }

        public void SetVideoResources(ResourceListData videos)
        {
            AkoFile.Videos = videos;
        }

        private void LoadWorkOrders(string filePath)
        {
            WorkOrderLoader loader = new WorkOrderLoader();
            // The parser drops work orders whose task ID is not in m_Tasks and sorts the rest by
            // display order.
            List<WorkOrder> workOrders = new List<WorkOrder>(loader.Parse(filePath, m_Tasks));

            List<string> taskIdsBelongingToWorkOrders = new List<string>();
            foreach (WorkOrder workOrder in workOrders)
            {
                taskIdsBelongingToWorkOrders.Add(workOrder.Task.ID);
            }

            // Check that all tasks are represented in the WorkOrders list.
            foreach (ITask task in m_Tasks.Values)
            {
                if (!taskIdsBelongingToWorkOrders.Contains(task.ID))
                {
                    // A task missing from the file becomes a Procedure work order whose display
                    // order is the task's own Order. For example, a task with Order 5 gets
                    // DisplayOrder 5 regardless of the orders already parsed.
                    workOrders.Add(new WorkOrder { Task = task, DisplayOrder = (int)task.Order, WorkOrderType = WorkOrderTypes.Procedure});
                }
            }

            AkoFile.SetWorkOrders(workOrders);
        }

        private void SaveWorkOrders()
        {
            WorkOrderSaver saver = new WorkOrderSaver();
            saver.Save(AkoFile.WorkOrders, m_FileFinder);
        }

        private void LoadFlowStates(string filePath)
        {
            FlowStateLoader loader = new FlowStateLoader();
            // Parsed states are kept even when their flow is not in m_Flows; their FlowName then
            // stays null.
            List<FlowState> flowStates = new List<FlowState>(loader.Parse(filePath, m_Flows));

            List<Guid> flowIdsBelongingToFlowStates = new List<Guid>();
            foreach (FlowState workOrder in flowStates)
            {
                // IDs reaching this point have already passed the same Guid conversion in the
                // parser.
                flowIdsBelongingToFlowStates.Add(new Guid(workOrder.FlowId));
            }

            // Check that all flows are represented in the FlowStates list.
            foreach (IFlow flow in m_Flows.Values)
            {
                if (!flowIdsBelongingToFlowStates.Contains(flow.Id))
                {
                    // Missing flows are added as Included, with DisplayOrder equal to the list's
                    // current count. With two parsed states, the first missing flow gets order 2
                    // and the next gets 3.
                    flowStates.Add(new FlowState{ FlowId = flow.Id.ToString(), FlowName = flow.Name, FlowType = FlowTypes.Included, DisplayOrder = flowStates.Count });
                }
            }

            AkoFile.SetFlowStates(flowStates);
        }

        private void SaveFlowStates()
        {
            FlowStateSaver saver = new FlowStateSaver();
            saver.Save(AkoFile.FlowStates, m_FileFinder);
        }

        private void LoadResources(string filePath)
        {
            ResourceLoader loader = new ResourceLoader();
            // The loader's lists are positional: the first becomes Photos, the second becomes
            // Videos, and any further lists are ignored. With fewer than two lists, the unmatched
            // properties keep their current values.
            IEnumerable<ResourceListData> dataLists = loader.Parse(filePath);
            int i = 0;
            foreach (ResourceListData list in dataLists)
            {
                switch (i)
                {
                    case 0:
                        AkoFile.Photos = list;
                        break;
                    case 1:
                        AkoFile.Videos = list;
                        break;
                }
                i++;
            }
        }

        private void SaveResources()
        {
            ResourceSaver saver = new ResourceSaver();
            saver.SaveResources(AkoFile, m_FileFinder);
        }

        private void LoadThumbnail()
        {
            // When the package has no thumbnail, EquipmentThumbnail keeps its existing value.
            Image image = ThumbnailLoader.LoadThumbnail(m_FileFinder);
            if (image != null)
            {
                AkoFile.EquipmentThumbnail = image;
            }
        }

        private void SaveThumbnail()
        {
            // Only a rooted path to an existing file is copied in; otherwise nothing is written.
            // After copying, the image is reloaded from the package so EquipmentThumbnail holds
            // the stored copy.
            if (System.IO.Path.IsPathRooted(AkoFile.EquipmentThumbnailPath) && System.IO.File.Exists(AkoFile.EquipmentThumbnailPath))
            {
                ThumbnailSaver.Save(AkoFile.EquipmentThumbnailPath, m_FileFinder);
                LoadThumbnail();
            }
        }

        private void LoadProperties()
        {
            IDictionary<string, string> loadedProperties = PropertiesLoader.Load(m_FileFinder);
            // Only the equipment_name entry is read. Other stored properties are ignored, and
            // SaveProperties does not write them back.
            if (loadedProperties.ContainsKey(EquipmentNamePropertyName))
            {
                AkoFile.EquipmentName = loadedProperties[EquipmentNamePropertyName];
            }
        }

        private void SaveProperties()
        {
            Dictionary<string, string> propertiesToSave = new Dictionary<string, string>();
            // A null or empty name still writes a properties file, but with no entries, so the
            // next load leaves EquipmentName at AkoFile's initial value.
            if (!string.IsNullOrEmpty(AkoFile.EquipmentName))
            {
                propertiesToSave.Add(EquipmentNamePropertyName, AkoFile.EquipmentName);
            }
            PropertiesSaver.Save(propertiesToSave, m_FileFinder);
        }

        private void PopulateTaskDictionary(IEnumerable<ITask> tasks)
        {
            // A fresh dictionary replaces the old one. A duplicate task ID makes Add throw
            // ArgumentException, which leaves m_Tasks only partly filled.
            m_Tasks = new Dictionary<string, ITask>();
            foreach ( ITask task in tasks)
            {
                m_Tasks.Add(task.ID, task);
            }
        }

        private void PopulateFlowDictionary(IEnumerable<IFlow> flows)
        {
            // As with tasks, a duplicate flow GUID makes Add throw ArgumentException partway
            // through.
            m_Flows = new Dictionary<Guid, IFlow>();
            foreach (IFlow flow in flows)
            {
                m_Flows.Add(flow.Id, flow);
            }
        }
    }
}
