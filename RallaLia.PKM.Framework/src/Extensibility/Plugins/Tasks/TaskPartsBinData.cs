/*
 * Holds the state of one named parts bin in a task: a matrix per part ID, an optional visibility
 * flag per part ID, and an optional camera transform. The setters tie visibility to the parts map:
 * clearing Parts also drops visibility, and visibility cannot be set while Parts is null. Clone
 * makes a copy with new dictionaries and cloned matrices. Dispose empties and releases the
 * dictionaries. ComparisonByName orders bins by name.
 */
using System;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    public class TaskPartsBinData : ITaskPartsBinData
    {
        #region Private fields

        private string m_Name;
        private IDictionary<string, IMatrix4x4> m_Parts;
        private IDictionary<string, bool> m_PartsVisibility;

        private IMatrix4x4 m_CameraTransform;

        #endregion

        #region ITaskPartsBinData implementation

        public string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                Precondition.ArgumentNotNull(value, "value");
                m_Name = value;
            }
        }

        /// <summary>
        /// Setting null here also discards the visibility map. This rule holds only through the
        /// setters, because the constructor stores both maps as given.
        /// </summary>
        public IDictionary<string, IMatrix4x4> Parts
        {
            get
            {
                return m_Parts;
            }

            set
            {
                if (value == null)
                {
                    m_PartsVisibility = null;
                }
                m_Parts = value;
            }
        }

        public IDictionary<string, bool> PartsVisibility
        {
            get
            {
                return m_PartsVisibility;
            }

            // A value assigned while Parts is null is discarded, so Parts must be assigned first.
            set
            {
                if (Parts == null)
                {
                    m_PartsVisibility = null;
                    return;
                }
                m_PartsVisibility = value;
            }
        }

        public IMatrix4x4 CameraTransform
        {
            get
            {
                return m_CameraTransform;
            }
            set
            {
                m_CameraTransform = value;
            }
        }

        /// <summary>
        /// When ignorePartsLocationVisibility is true, the copy keeps the name and a cloned camera
        /// but has null Parts and PartsVisibility.
        /// </summary>
        public ITaskPartsBinData Clone(bool ignorePartsLocationVisibility)
        {
            Dictionary<string, IMatrix4x4> clonedParts = null;
            if (!ignorePartsLocationVisibility && m_Parts != null)
            {
                clonedParts = new Dictionary<string, IMatrix4x4>();
                foreach (KeyValuePair<string, IMatrix4x4> part in m_Parts)
                {
                    // Each matrix is copied through its own Clone, so the new dictionary does not
                    // hold the original matrix objects.
                    clonedParts.Add(part.Key, part.Value.Clone());
                }
            }

            Dictionary<string, bool> clonedPartsVisibility = null;
            if (!ignorePartsLocationVisibility && m_PartsVisibility != null)
            {
                clonedPartsVisibility = new Dictionary<string, bool>();
                foreach (KeyValuePair<string, bool> part in m_PartsVisibility)
                {
                    clonedPartsVisibility.Add(part.Key, part.Value);
                }
            }

            ITaskPartsBinData clonedTaskPartsBinData = new TaskPartsBinData(m_Name, clonedParts, clonedPartsVisibility,
                (m_CameraTransform != null ? m_CameraTransform.Clone() : null));
            return clonedTaskPartsBinData;
        }

        #endregion

        #region Constructors

        public TaskPartsBinData(string name, IDictionary<string, IMatrix4x4> parts, IDictionary<string, bool> partsVisibility) :
            this(name, parts, partsVisibility, null) { }

        /// <summary>
        /// The dictionaries are stored by reference, not copied, so the caller shares them with
        /// this object.
        /// </summary>
        public TaskPartsBinData(string name, IDictionary<string, IMatrix4x4> parts, IDictionary<string, bool> partsVisibility, IMatrix4x4 cameraTransform)
        {
            Precondition.ArgumentNotNull(name, "name");

            m_Name = name;
            m_Parts = parts;
            m_PartsVisibility = partsVisibility;
            m_CameraTransform = cameraTransform;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Because the dictionaries may be shared with whoever passed them in, Clear empties them
        /// for every holder, not only for this object.
        /// </summary>
        public void Dispose()
        {
            if (m_Parts != null)
            {
                m_Parts.Clear();
                m_Parts = null;
            }

            if (m_PartsVisibility != null)
            {
                m_PartsVisibility.Clear();
                m_PartsVisibility = null;
            }

            m_CameraTransform = null;
        }

        #endregion

        /// <summary>
        /// Null sorts before any bin and two nulls compare equal; otherwise the names are compared
        /// with string.CompareTo, which is culture-sensitive. Example: null against a bin named "A"
        /// gives -1.
        /// </summary>
        public static int ComparisonByName(ITaskPartsBinData x, ITaskPartsBinData y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            return x.Name.CompareTo(y.Name);
        }
    }
}
