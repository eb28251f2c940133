namespace RallaLia.PKM.N3DServices.N3DProxies
{
    using System.Collections;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.Quaranor;
    using RallaLia.PKM.Diagnostics;
    using Quaranor = global::Quaranor;
    using PolylinePartProxy = RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.PolylinePartProxy;

    /// <summary>
    /// Proxies the VSpace with the specified V space.
    /// </summary>
    internal class VSpaceProxy : ProxyBase<Quaranor.VSpace>, IVSpace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VSpaceProxy" /> class.
        /// </summary>
        /// <param name="vspace">The V space.</param>
        public VSpaceProxy(Quaranor.VSpace vspace) : base(vspace)
        {
        }

        /// <summary>
        /// Explicit conversion of <see cref="Quaranor.VSpace"/> to <see cref="RallaLia.PKM.N3DServices.N3DProxies.VSpaceProxy"/>.
        /// </summary>
        /// <param name="vspace">The vspace.</param>
        /// <returns>vspaceproxy</returns>
        public static explicit operator VSpaceProxy(Quaranor.VSpace vspace)
        {
            // The conversion always allocates a new proxy, so two conversions of the same VSpace
            // give distinct wrappers.
            return new VSpaceProxy(vspace);
        }

        /// <summary>
        /// Gets the attribute names.
        /// </summary>
        /// <value>The attribute names.</value>
        public IList AttributeNames
        {
            // The list comes straight from the engine object, so callers see the engine's own
            // collection.
            get { return m_WrappedObject.AttributeNames; }
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get { return m_WrappedObject.Id; }

            set { m_WrappedObject.Id = value; }
        }

        /// <summary>
        /// Gets the layer count.
        /// </summary>
        /// <value>The layer count.</value>
        public int LayerCount
        {
            get { return m_WrappedObject.LayerCount; }
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public ICubeInt3D Size
        {
            // A new CubeInt3DProxy is built on every read, so repeated reads return different
            // wrapper instances.
            get { return new CubeInt3DProxy(m_WrappedObject.Size); }
        }

        /// <summary>
        /// Gets the unused count.
        /// </summary>
        /// <value>The unused count.</value>
        public int UnusedCount
        {
            get { return m_WrappedObject.UnusedCount; }
        }

        /// <summary>
        /// Gets the voxel count.
        /// </summary>
        /// <value>The voxel count.</value>
        public int VoxelCount
        {
            get { return m_WrappedObject.VoxelCount; }
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="attrName">Name of the attr.</param>
        /// <param name="type">The type.</param>
        public void AddAttribute(string attrName, UserType type)
        {
            m_WrappedObject.AddAttribute(attrName, (Quaranor.UserType)type);
        }

        /// <summary>
        /// Adds the dependent attribute.
        /// </summary>
        /// <param name="attrName">Name of the attr.</param>
        /// <param name="type">The type.</param>
        /// <param name="size">The size.</param>
        /// <param name="lookup">The lookup.</param>
        public void AddDependentAttribute(string attrName, UserType type, int size, string lookup)
        {
            m_WrappedObject.AddDependentAttribute(attrName, (Quaranor.UserType)type, size, lookup);
        }

        /// <summary>
        /// Appends the specified polyline part.
        /// </summary>
        /// <param name="polylinePart">The polyline part.</param>
        public void Append(IPolylinePart polylinePart)
        {
            // Only proxies built by this layer carry an engine object to unwrap; any other
            // IPolylinePart implementation is rejected here rather than failing in the cast below.
            Precondition.Check(polylinePart is PolylinePartProxy, UnsupportedTypeMessage);

            // The proxy's wrapped object is cast again to the engine polyline part type because
            // that is the type the engine's Append accepts.
            WrappedObject.Append((Quaranor.PolylinePart)((PolylinePartProxy)polylinePart).WrappedObject);
        }

        /// <summary>
        /// Begins this instance.
        /// </summary>
        /// <returns>iteratorproxy</returns>
        public IAttributeIterator Begin()
        {
            // Begin and End each wrap a fresh engine iterator, so the pair is compared through the
            // proxies and not by reference.
            return new AttributeIteratorProxy(m_WrappedObject.Begin());
        }

        /// <summary>
        /// Adds the default part.
        /// </summary>
        /// <param name="reservation">The reservation.</param>
        public void AddDefaultPart(int reservation)
        {
            WrappedObject.AddDefaultPart(reservation);
        }

        /// <summary>
        /// Creates the resized V space.
        /// </summary>
        /// <param name="outputScaling">The output scaling.</param>
        /// <param name="fractionOfSourceVoxelsInDestination">The fraction of source voxels in destination.</param>
        /// <returns>ivspace</returns>
        public IVSpace CreateResizedVSpace(IPoint3D outputScaling, float fractionOfSourceVoxelsInDestination)
        {
            // The scaling point must be a Point3DProxy so its engine point can be handed to the
            // engine call.
            Precondition.Check(outputScaling is Point3DProxy, UnsupportedTypeMessage);

            // The resized space is a new engine object, wrapped in its own proxy, and this space
            // is left as it is.
            return new VSpaceProxy(m_WrappedObject.CreateResizedVSpace(
                ((Point3DProxy)outputScaling).WrappedObject, fractionOfSourceVoxelsInDestination));
        }

        /// <summary>
        /// Deletes the attribute.
        /// </summary>
        /// <param name="attrName">Name of the attr.</param>
        public void DeleteAttribute(string attrName)
        {
            m_WrappedObject.DeleteAttribute(attrName);
        }

        /// <summary>
        /// Ends this instance.
        /// </summary>
        /// <returns>iteratorproxy</returns>
        public IAttributeIterator End()
        {
            return new AttributeIteratorProxy(m_WrappedObject.End());
        }

        /// <summary>
        /// Gets the attribute.
        /// </summary>
        /// <param name="attrName">Name of the attr.</param>
        /// <returns>attributehandle</returns>
        public IAttributeHandle GetAttribute(string attrName)
        {
            return new AttributeHandleProxy(m_WrappedObject.GetAttribute(attrName));
        }

        /// <summary>
        /// Gets the byte.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>unsignedbyte</returns>
        public sbyte GetByte(IAttributeIterator i, IAttributeHandle ah)
        {
            // Every typed getter and setter needs both the iterator and the handle to be proxies
            // from this layer, because the engine works only with its own objects.
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return m_WrappedObject.GetByte(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject);
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>color</returns>
        public IColor GetColor(IAttributeIterator i, IAttributeHandle ah)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return new ColorProxy(m_WrappedObject.GetColor(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject));
        }

        /// <summary>
        /// Gets the color of the dependent.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>color</returns>
        public IColor GetDependentColor(int i, IAttributeHandle ah)
        {
            // Dependent values are addressed by a plain integer index, so only the attribute
            // handle has to be unwrapped.
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return new ColorProxy(m_WrappedObject.GetDependentColor(i, ((AttributeHandleProxy)ah).WrappedObject));
        }

        /// <summary>
        /// Gets the dependent short.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>signedshort</returns>
        public short GetDependentShort(int i, IAttributeHandle ah)
        {
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return m_WrappedObject.GetDependentShort(i, ((AttributeHandleProxy)ah).WrappedObject);
        }

        /// <summary>
        /// Gets the double.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>double</returns>
        public double GetDouble(IAttributeIterator i, IAttributeHandle ah)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return m_WrappedObject.GetDouble(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject);
        }

        /// <summary>
        /// Gets the int.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>signedlong</returns>
        public int GetInt(IAttributeIterator i, IAttributeHandle ah)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return m_WrappedObject.GetInt(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject);
        }

        /// <summary>
        /// Gets the long.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>signedlonglong</returns>
        public long GetLong(IAttributeIterator i, IAttributeHandle ah)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return m_WrappedObject.GetLong(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject);
        }

        /// <summary>
        /// Gets the normal.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>point3d</returns>
        public IPoint3D GetNormal(IAttributeIterator i, IAttributeHandle ah)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return new Point3DProxy(m_WrappedObject.GetNormal(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject));
        }

        /// <summary>
        /// Gets the short.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <returns>short</returns>
        public short GetShort(IAttributeIterator i, IAttributeHandle ah)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            return m_WrappedObject.GetShort(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject);
        }

        /// <summary>
        /// Determines whether [has hidden layer] [the specified id].
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        ///   <c>true</c> if [has hidden layer] [the specified id]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasHiddenLayer(short id)
        {
            return m_WrappedObject.HasHiddenLayer(id);
        }

        /// <summary>
        /// Determines whether [has layer] [the specified id].
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        ///   <c>true</c> if [has layer] [the specified id]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasLayer(short id)
        {
            return m_WrappedObject.HasLayer(id);
        }

        /// <summary>
        /// Layers the value.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <returns>layerid</returns>
        public short LayerValue(int i)
        {
            return m_WrappedObject.LayerValue(i);
        }

        /// <summary>
        /// Puts the byte.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="data">The data.</param>
        public void PutByte(IAttributeIterator i, IAttributeHandle ah, sbyte data)
        {
            // The same proxy checks apply to every Put method; an interface implemented elsewhere
            // fails the precondition before the engine is called.
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutByte(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject, data);
        }

        /// <summary>
        /// Puts the color.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="color">The color.</param>
        public void PutColor(IAttributeIterator i, IAttributeHandle ah, IColor color)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);

            // The colour is checked after the iterator and handle, so an unsupported colour is
            // only reported once those two have passed.
            Precondition.Check(color is ColorProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutColor(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject, ((ColorProxy)color).WrappedObject);
        }

        /// <summary>
        /// Puts the color of the dependent.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="color">The color.</param>
        public void PutDependentColor(int i, IAttributeHandle ah, IColor color)
        {
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            Precondition.Check(color is ColorProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutDependentColor(i, ((AttributeHandleProxy)ah).WrappedObject, ((ColorProxy)color).WrappedObject);
        }

        /// <summary>
        /// Puts the dependent short.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="data">The data.</param>
        public void PutDependentShort(int i, IAttributeHandle ah, short data)
        {
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutDependentShort(i, ((AttributeHandleProxy)ah).WrappedObject, data);
        }

        /// <summary>
        /// Puts the double.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="data">The data.</param>
        public void PutDouble(IAttributeIterator i, IAttributeHandle ah, double data)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutDouble(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject, data);
        }

        /// <summary>
        /// Puts the int.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="data">The data.</param>
        public void PutInt(IAttributeIterator i, IAttributeHandle ah, int data)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutInt(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject, data);
        }

        /// <summary>
        /// Puts the long.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="data">The data.</param>
        public void PutLong(IAttributeIterator i, IAttributeHandle ah, long data)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutLong(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject, data);
        }

        /// <summary>
        /// Puts the normal.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="normal">The normal.</param>
        public void PutNormal(IAttributeIterator i, IAttributeHandle ah, IPoint3D normal)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);

            // The normal must be a Point3DProxy so its engine point can be passed through.
            Precondition.Check(normal is Point3DProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutNormal(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject, ((Point3DProxy)normal).WrappedObject);
        }

        /// <summary>
        /// Puts the short.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="ah">The ah.</param>
        /// <param name="data">The data.</param>
        public void PutShort(IAttributeIterator i, IAttributeHandle ah, short data)
        {
            Precondition.Check(i is AttributeIteratorProxy, UnsupportedTypeMessage);
            Precondition.Check(ah is AttributeHandleProxy, UnsupportedTypeMessage);
            m_WrappedObject.PutShort(((AttributeIteratorProxy)i).WrappedObject, ((AttributeHandleProxy)ah).WrappedObject, data);
        }

        /// <summary>
        /// Removes the layer color.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>layerid</returns>
        public bool RemoveLayerColor(short id)
        {
            return m_WrappedObject.RemoveLayerColor(id);
        }

        /// <summary>
        /// Removes the overlay layer color.
        /// </summary>
        /// <param name="id">The id.</param>
        public void RemoveOverlayLayerColor(short id)
        {
            m_WrappedObject.RemoveOverlayLayerColor(id);
        }

        /// <summary>
        /// Sets the specified dimensions.
        /// </summary>
        /// <param name="dimensions">The dimensions.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="reservationFactor">The reservation factor.</param>
        public void Set(IPointInt3D dimensions, IAttributesList attributes, int reservationFactor)
        {
            // Both the dimensions and the attribute list must be proxies from this layer before
            // Set can pass their engine objects on.
            Precondition.Check(dimensions is PointInt3DProxy, UnsupportedTypeMessage);
            Precondition.Check(attributes is AttributesListProxy, UnsupportedTypeMessage);
            m_WrappedObject.Set(((PointInt3DProxy)dimensions).WrappedObject, ((AttributesListProxy)attributes).WrappedObject, reservationFactor);
        }

        /// <summary>
        /// Sets the color of the custom.
        /// </summary>
        /// <param name="newColorAttribute">The new color attribute.</param>
        public void SetCustomColor(IAttributeHandle newColorAttribute)
        {
            Precondition.Check(newColorAttribute is AttributeHandleProxy, UnsupportedTypeMessage);
            m_WrappedObject.SetCustomColor(((AttributeHandleProxy)newColorAttribute).WrappedObject);
        }

        /// <summary>
        /// Sets the layer color.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="color">The color.</param>
        public void SetLayerColor(short id, IColor color)
        {
            Precondition.Check(color is ColorProxy, UnsupportedTypeMessage);
            m_WrappedObject.SetLayerColor(id, ((ColorProxy)color).WrappedObject);
        }

        /// <summary>
        /// Sets the layers visibility.
        /// </summary>
        /// <param name="ids">The ids.</param>
        public void SetLayersVisibility(IDictionary ids)
        {
            // The dictionary is passed to the engine without change, so its key and value types
            // must be what the engine expects.
            m_WrappedObject.SetLayersVisibility(ids);
        }

        /// <summary>
        /// Sets the layer visibility.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetLayerVisibility(short id, bool visible)
        {
            m_WrappedObject.SetLayerVisibility(id, visible);
        }

        /// <summary>
        /// Sets the order.
        /// </summary>
        /// <param name="idList">The id list.</param>
        public void SetOrder(IEnumerable idList)
        {
            // The id list is passed through without change, so the engine alone decides what order
            // and content are valid.
            m_WrappedObject.SetOrder(idList);
        }

        /// <summary>
        /// Sets the color of the overlay.
        /// </summary>
        /// <param name="newOverlayAttribute">The new overlay attribute.</param>
        /// <param name="opacity">The opacity.</param>
        public void SetOverlayColor(IAttributeHandle newOverlayAttribute, double opacity)
        {
            Precondition.Check(newOverlayAttribute is AttributeHandleProxy, UnsupportedTypeMessage);
            m_WrappedObject.SetOverlayColor(((AttributeHandleProxy)newOverlayAttribute).WrappedObject, opacity);
        }

        /// <summary>
        /// Sets the overlay layer color.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="color">The color.</param>
        /// <param name="opacity">The opacity.</param>
        public void SetOverlayLayerColor(short id, IColor color, double opacity)
        {
            // Only the colour is unwrapped; the id and opacity go to the engine as given.
            Precondition.Check(color is ColorProxy, UnsupportedTypeMessage);
            m_WrappedObject.SetOverlayLayerColor(id, ((ColorProxy)color).WrappedObject, opacity);
        }
    }
}
