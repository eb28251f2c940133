using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
    /// <summary>
    /// CameraPropertiesDictionary class implements the ICameraPropertiesDictionary interface.
    /// </summary>
    public class CameraPropertiesDictionary : DictionaryBase, ICameraPropertiesDictionary
    {
        /// <summary>
        /// Gets or sets the camera view properties from the dictionary
        /// </summary>
        public CameraViewProperties this[string cameraId]
        {
            get
            {
                // Returns null when the camera identifier is absent, because the underlying
                // Hashtable does not throw on missing keys.
                return (CameraViewProperties)Dictionary[cameraId];
            }
            set
            {
                // Unlike Add, the indexer stores the caller's instance without copying it and
                // silently overwrites any existing entry.
                Dictionary[cameraId] = value;
            }
        }

        /// <summary>
        /// Adds an association to the dictionary.
        /// </summary>
        /// <param name="cameraId">string indicating the unique camera identifier</param>
        /// <param name="value">the camera properties to be added</param>
        public void Add(string cameraId, CameraViewProperties value)
        {
            // Stores a new copy rather than the caller's instance, so later changes to the passed
            // properties do not alter the stored entry.
            CameraViewProperties a_value = new CameraViewProperties();

            a_value.longitude = value.longitude;
            a_value.latitude = value.latitude;
            a_value.zoom = value.zoom;
            a_value.rotation = value.rotation;
            a_value.viewId = value.viewId;
            // The target point is rebuilt through the factory so the stored entry gets its own
            // point; value.target must not be null.
            a_value.target = N3DFactory.PrimitivesFactory.CreatePoint3D(value.target.X, value.target.Y, value.target.Z);

            // DictionaryBase throws on a null or duplicate cameraId; use the indexer to replace an
            // existing entry.
            Dictionary.Add(cameraId, a_value);
        }

        /// <summary>
        /// Gets if the dictionary contains information for the specified camera identifier.
        /// </summary>
        /// <param name="cameraId">string indicating the unique camera identifier</param>
        /// <returns>boolean indicating if the dictionary contains information for the specified camera identifier</returns>
        public bool Contains(string cameraId)
        {
            return Dictionary.Contains(cameraId);
        }

        /// <summary>
        /// Removes the camera information object from the dictionary based on the camera identifier.
        /// </summary>
        /// <param name="cameraId">string indicating the unique camera identifier</param>
        public void Remove(string cameraId)
        {
            Dictionary.Remove(cameraId);
        }
    }
}
