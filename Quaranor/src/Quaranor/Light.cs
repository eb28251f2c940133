/*
 * Wraps a light whose state lives in a native RLight structure reached through a raw pointer,
 * exposing direction and overall or per-channel intensity through properties that forward to
 * _get/_set methods. Dispose frees the native structure at most once and suppresses finalization.
 * LightCollection is the list a Camera keeps its lights in; it creates its backing List lazily and
 * hands out copies rather than the list itself.
 */
using System;
using System.Collections.Generic;




namespace Quaranor
{
    public partial class Light : IDisposable
    {
        //
        // Summary:
        //     set the direction
        public Point3D Direction
        {
            get
            {
                return Direction_get();
            }
            set
            {
                Direction_set(value);
            }
        }

        //
        // Summary:
        //     set the light intensity
        public unsafe double Intensity
        {
            get
            {
                return Intensity_get();
            }
            set
            {
                Intensity_set(value);
            }
        }

        public double Intensity_Red
        {
            get
            {
                return Intensity_Red_get();
            }
            set
            {
                Intensity_Red_set(value);
            }
        }

        //
        // Summary:
        //     set the light intensity
        public double Intensity_Grn
        {
            get
            {
                return Intensity_Grn_get();
            }
            set
            {
                Intensity_Grn_set(value);
            }
        }

        //
        // Summary:
        //     set the light intensity
        public double Intensity_Blu
        {
            get
            {
                return Intensity_Blu_get();
            }
            set
            {
                Intensity_Blu_set(value);
            }
        }

        /// <summary>
        /// Native light data; null once freed, which DeleteNativeLight checks before deleting.
        /// </summary>
        private unsafe RLight* m_rlight;
        private bool m_On;
        private bool m_Shadows;
        private string m_ID;
        internal Quaranor.Scene m_parent;

        public string Id
        {
            get
            {
                return Id_get();
            }
            set
            {
                Id_set(value);
            }
        }

        internal string Id_get()
        {
            return m_ID;
        }

        internal void Id_set(string value)
        {
            m_ID = value;
        }

        /// <summary>
        /// Deletes the native light and nulls the pointer, so a second call, such as from a
        /// repeated Dispose, does nothing.
        /// </summary>
        private unsafe void DeleteNativeLight()
        {
            if (m_rlight != null)
            {
                Module1.delete(m_rlight);
                m_rlight = null;
            }
        }



        private static ulong s_DontCollectMeTarget;
        private ulong m_DontCollectMeSource;

        private void dontCollectMe()
        {
            s_DontCollectMeTarget = m_DontCollectMeSource;
        }

        /// <summary>
        /// Native memory is freed only when disposing is true; a call with false releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeleteNativeLight();
            }
        }

        //
        // Summary:
        //     application should call this when done
        public void Dispose()
        {
            // After freeing, finalization is suppressed so the garbage collector does not queue
            // this object for a finalizer.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    // 
    // helper for controlling the list container
    // dll does't get access to this structure.
    internal struct LightCollection
    {
        List<Light> m_Collection;

        /// <summary>
        /// Creates the list on the first Add; duplicates are accepted, since List.Add does not
        /// check membership.
        /// </summary>
        public void Add(Light o)
        {
            if (m_Collection == null)
            {
                m_Collection = new List<Light>();
            }
            m_Collection.Add(o);
        }

        /// <summary>
        /// Does nothing when no list exists yet; otherwise List.Remove drops only the first
        /// matching entry.
        /// </summary>
        public void Remove(Light o)
        {
            if (m_Collection != null)
            {
                m_Collection.Remove(o);
            }
        }

        /// <summary>
        /// Returns a new list holding the current lights, never the backing list, so callers cannot
        /// change the collection through it; an empty collection yields an empty list.
        /// </summary>
        public List<Light> get_IList()
        {
            if (m_Collection == null)
            {
                m_Collection = new List<Light>();
            }

            List<Light> l = new List<Light>();
            l.AddRange(m_Collection);
            return l;
        }

        private void CreateCollection()
        {
            if (m_Collection == null)
            {
                m_Collection = new List<Light>();
            }
        }

        /// <summary>
        /// Shallow copy: the Light objects themselves are shared and only the list is new.
        /// </summary>
        private List<Light> Clone()
        {
            List<Light> l = new List<Light>();
            l.AddRange(m_Collection);
            return l;
        }
    }
}
