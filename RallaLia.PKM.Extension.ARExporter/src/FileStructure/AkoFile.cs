/*
 * Holds the data gathered for one AR export: the equipment name and thumbnail, a photo list and a
 * video list, and the work orders and flow states handed in through their Set methods. The photo
 * and video helpers forward to the matching list. Resources exposes both lists together, photos
 * first.
 */
namespace RallaLia.PKM.Extension.ARExporter.FileStructure
{
    using System.Collections.Generic;
    using System.Drawing;
    using ExternalResources;
    using Flows;
    using Tasks;

    public class AkoFile
    {
        // Fields
        private ResourceListData m_Photos = new ResourceListData();
        private ResourceListData m_Videos = new ResourceListData();

        // Properties
        public string EquipmentName { get; set; }

        public string EquipmentThumbnailPath { get; set; }

        public Image EquipmentThumbnail { get; set; }

        public IEnumerable<ResourceListData> Resources
        {
            get
            {
                // The list is built anew on each get from the current fields, so lists assigned
                // later through the Photos or Videos setters appear in it. The read-only wrapper
                // stops callers from adding lists but does not stop them changing the items inside
                // a list.
                var list = new List<ResourceListData> { m_Photos, m_Videos };
                return list.AsReadOnly();
            }
        }

        public ResourceListData Photos
        {
            get
            {
                return m_Photos;
            }
            set
            {
                // The value is stored as given; if it is null, AddPhoto and RemovePhoto throw and
                // Resources yields a null entry.
                m_Photos = value;
            }
        }

        public ResourceListData Videos
        {
            get
            {
                return m_Videos;
            }
            set
            {
                m_Videos = value;
            }
        }

        /// <summary>
        /// WorkOrders and FlowStates stay null until their Set method runs. That method stores the
        /// given sequence itself, not a copy, so later changes to the caller's collection show
        /// here.
        /// </summary>
        public IEnumerable<WorkOrder> WorkOrders { get; private set; }

        public IEnumerable<FlowState> FlowStates { get; private set; }

        // Methods
        public void AddPhoto(IResourceItem photo)
        {
            m_Photos.Add(photo);
        }

        public void RemovePhoto(IResourceItem photo)
        {
            m_Photos.Remove(photo);
        }

        public void AddVideo(IResourceItem video)
        {
            m_Videos.Add(video);
        }

        public void RemoveVideo(IResourceItem video)
        {
            m_Videos.Remove(video);
        }

        public void SetWorkOrders(IEnumerable<WorkOrder> workOrders)
        {
            WorkOrders = workOrders;
        }

        public void SetFlowStates(IEnumerable<FlowState> flowStates)
        {
            FlowStates = flowStates;
        }
    } // Class.
} // Namespace.
