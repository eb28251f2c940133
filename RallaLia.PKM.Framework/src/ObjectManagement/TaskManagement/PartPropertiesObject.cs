/*
 * A Component that exposes four string properties for a part. The Category attributes group them
 * as "Part Link" (DoubleClick, OrderPart) and "Part Label" (SerialNumber, Cost), which is the
 * grouping a PropertyGrid shows. The properties have no logic beyond storing and returning their
 * fields.
 */
using System.ComponentModel;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
    /// <summary>
    /// PartProperties的属性指向类
    /// </summary>
    public class PartPropertiesObject : Component
    {
        /// <summary>
        /// All four fields start as empty strings, not null. The setters do not check their input,
        /// so a caller can still store null.
        /// </summary>
        private string m_DoubleClick = string.Empty;
        private string m_OrderPart = string.Empty;
        private string m_SerialNumber = string.Empty;
        private string m_Cost = string.Empty;

        /// <summary>
        /// 初始化<see cref="PartPropertiesObject"/>类的新实例
        /// </summary>
        public PartPropertiesObject()
        { }

        /// <summary>
        /// The name of the part displaying information 
        /// about the selected part in edit mode.
        /// </summary>
        [Category("Part Link")]
        public string DoubleClick
        {
            get { return m_DoubleClick; }
            set { m_DoubleClick = value; }
        }

        /// <summary>
        /// This Category attribute places OrderPart beside DoubleClick under "Part Link".
        /// </summary>
        [Category("Part Link")]
        public string OrderPart
        {
            get { return m_OrderPart; }
            set { m_OrderPart = value; }
        }

        [Category("Part Label")]
        public string SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; }
        }

        [Category("Part Label")]
        public string Cost
        {
            get { return m_Cost; }
            set { m_Cost = value; }
        }
    }
}
