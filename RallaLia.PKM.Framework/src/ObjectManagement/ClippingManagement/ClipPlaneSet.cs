/*
 * Keeps an ordered list of clip planes together with optional environment data. Planes enter
 * through Add, which rejects null, and Contains searches them by orientation. Clear empties the
 * list and drops the environment. Clone builds an independent copy by cloning each plane and the
 * environment.
 */
using System.Collections.Generic;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.ClippingManagement
{
    public class ClipPlaneSet : IClipPlaneSet
    {
        public ClipPlaneSet()
        {
        }

        /// <summary>
        /// Stores the given environment by reference, so every set built from the same object
        /// shares it until it is replaced or cleared.
        /// </summary>
        public ClipPlaneSet(IClipEnvironment sharedEnvironment)
        {
            m_ClipEnvironment = sharedEnvironment;
        }

        #region IClipPlaneSet Members

        public IList<IClipPlane> ClipPlanes
        {
            get { return m_ClipPlanes; }
            // The assigned list replaces the internal one, and Add, Count, Contains, Clear and
            // Clone all act on it from then on.
            set { m_ClipPlanes = value; }
        }

        public int Count
        {
            get { return m_ClipPlanes.Count; }
        }

        public IClipEnvironment EnvironmentData
        {
            set { m_ClipEnvironment = value; }
            get { return m_ClipEnvironment; }
        }

        private IClipEnvironment m_ClipEnvironment;

        #endregion

        #region IList<IClipPlane> Members


        private IList<IClipPlane> m_ClipPlanes = new List<IClipPlane>();

        public void Add(IClipPlane clipPlaneToAdd)
        {
            Precondition.ArgumentNotNull(clipPlaneToAdd, "clipPlaneToAdd");
            Invariant.ObjectNotNull(m_ClipPlanes, "m_ClipPlanes");

            m_ClipPlanes.Add(clipPlaneToAdd);
        }

        /// <summary>
        /// Linear scan that stops at the first plane with the matching orientation; an empty set
        /// returns false.
        /// </summary>
        public bool Contains(ClippingOrientation orientation)
        {
            foreach (IClipPlane plane in m_ClipPlanes)
            {
                if (plane.Orientation == orientation)
                    return true;
            }
            return false;
        }

        #endregion

        public void Clear()
        {
            m_ClipPlanes.Clear();
            // Clearing also removes the environment reference, so a set built with a shared
            // environment no longer points to it afterwards.
            m_ClipEnvironment = null;
        }

        public IClipPlaneSet Clone()
        {
            // The copy starts without an environment and only gets a cloned one when this set has
            // one, so it never shares this set's environment.
            IClipPlaneSet planes = new ClipPlaneSet();
            foreach (IClipPlane plane in m_ClipPlanes)
            {
                planes.Add(plane.Clone());
            }
            if (m_ClipEnvironment != null)
            {
                planes.EnvironmentData = m_ClipEnvironment.Clone();
            }
            return planes;
        }
    }
}
