/*
 * Exposes a native Scene as IScene. Child scenes and VPixelCubes are returned as fresh lists of
 * new proxies built on each read. Insert, Erase and Contains accept any proxy object and use
 * reflection to find the native object it wraps. Load swaps in a scene read from a zip file, Save
 * writes the current scene through the directory of a KnowledgeFolder, and Dispose releases the
 * native scene and leaves the proxy empty.
 */
using System;
using System.Collections;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.KnowledgeFolder;
using Quaranor;
using Quaranor.DataProvider;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
    /// <summary>
    /// Scene implementation
    /// </summary>
    internal class SceneProxy : ProxyBase<Scene>, IScene
    {
        #region Implementation of IScene

        /// <summary>
        /// Return id of the scene.
        /// </summary>
        public string Id
        {
            get { return m_WrappedObject.Id; }
            set { m_WrappedObject.Id = value; }
        }


        /// <summary>
        /// Return child scenes, each wrapped in a SceneProxy.
        /// </summary>
        public IList Scenes
        {
            get
            {
                // The capacity is preset to the native count, and a new list filled with new
                // proxies is built on each read, so adding to or removing from the result does not
                // change the scene's children.
                ArrayList result = new ArrayList(m_WrappedObject.Scenes.Count);
                foreach (Scene nativeScene in m_WrappedObject.Scenes)
                {
                    result.Add(new SceneProxy(nativeScene));
                }
                return result;
            }
        }

        /// <summary>
        /// Return list of VPixelCube objects.
        /// </summary>
        public IList VPixelCubes
        {
            get
            {
                ArrayList result = new ArrayList(m_WrappedObject.VPixelCubes.Count);
                foreach (VPixelCube nativeCube in m_WrappedObject.VPixelCubes)
                {
                    result.Add(new VPixelCubeProxy(nativeCube));
                }
                return result;
            }
        }

        /// <summary>
        /// Clear all elements from the scene.
        /// </summary>
        public void Clear()
        {
            m_WrappedObject.Clear();
        }

        public bool Contains(object o)
        {
            // Contains, Erase and Insert all unwrap their argument through GetWrappedObject, so
            // each one accepts only objects that pass its reflection test.
            return m_WrappedObject.Contains(GetWrappedObject(o));
        }

        public void Erase(object o)
        {
            m_WrappedObject.Erase(GetWrappedObject(o));
        }

        public void Insert(object o)
        {
            m_WrappedObject.Insert(GetWrappedObject(o));
        }

        public void Load(string filePath)
        {
            // Builds the folder from filePath, loads the whole scene through FileLoader, and then
            // replaces the wrapped scene with the loaded one.
            ZipfileFolder folder = new ZipfileFolder(filePath);
            FileLoader loader = new FileLoader(folder);
            this.m_WrappedObject = loader.LoadAll(null, null);
        }

        public void Save(IKnowledgeFolder knowledgeFolder, IList p3VspacesToSave)
        {
            Precondition.ArgumentNotNull(knowledgeFolder, "knowledgeFolder");
            // Only the module's own KnowledgeFolder type is accepted, because its Directory is
            // what FileSaverEx writes into.
            Precondition.Check(knowledgeFolder is KnowledgeFolder.KnowledgeFolder, UnsupportedTypeMessage);
            Directory directory = (knowledgeFolder as KnowledgeFolder.KnowledgeFolder).Directory;
            FileSaverEx saver = new FileSaverEx(directory);
            //save the scene to the underlying directory or file
            saver.Save(m_WrappedObject, p3VspacesToSave);
        }

        /// <summary>
        /// Disposes the native scene and then clears the reference. The proxy holds no scene
        /// afterwards, so its other members must not be called.
        /// </summary>
        public void Dispose()
        {
            m_WrappedObject.Dispose();
            this.m_WrappedObject = null;
        }
        #endregion

        #region Explicit type conversions
        public static explicit operator SceneProxy(Scene scene)
        {
            return new SceneProxy(scene);
        }
        #endregion

        #region Constructor
        public SceneProxy(Scene scene) : base(scene)
        {
        }

        #endregion

        #region Privates

        /// <summary>
        /// Reflection unwrapping: the object's direct base type must be generic and its name must
        /// start with ProxyBase, as "ProxyBase`1" does for a PolylineProxy. The WrappedObject
        /// property value is then cast to Transformable. A proxy whose base is some other generic
        /// class, such as GeometryPartProxy&lt;PolylinePart&gt;, fails the check. If the wrapped
        /// object is not Transformable, the cast throws InvalidCastException.
        /// </summary>
        private Transformable GetWrappedObject(object o)
        {
            Invariant.ObjectNotNull(o, "o");
            Type baseType = o.GetType().BaseType;
            Precondition.Check((baseType.IsGenericType && baseType.Name.StartsWith("ProxyBase")), "UnsupportedType");
            return (Transformable)o.GetType().GetProperty("WrappedObject").GetValue(o, null);
        }

        #endregion
    }
}
