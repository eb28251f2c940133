internal partial class Module1
{
    /// <summary>
    /// Copy-constructs an XmlScene from _Val into the slot at _Ptr by calling CloneXmlScene. A null
    /// slot skips the clone and still counts as success. The allocator argument is never read.
    /// </summary>
    internal static unsafe void ConstructScene(NativeInterop.SceneAllocator* allocator, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _Val)
    {
        RallaliaXml.XmlScene* ptr;
        bool flag;
        // ptr keeps the slot address for the cleanup step. flag becomes true only after the clone
        // has returned normally or was skipped, so it records whether the body completed.
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneXmlScene(_Ptr, _Val);
            flag = true;
        }
        finally
        {
            // If CloneXmlScene throws, flag is still false here, so the slot goes to the
            // two-argument delete before the exception continues up the stack. On success nothing
            // is deleted.
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Returns a default-valued tag. Neither argument is read, so the result is the same for every
    /// input.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag DefaultDoubleIteratorTag(NativeInterop.Record8Bytes18* iterator, double** value)
    {
        NativeInterop._Nonscalar_ptr_iterator_tag result = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return result;
    }

    /// <summary>
    /// Same as DefaultDoubleIteratorTag but typed for scene iterators. It also returns a default
    /// tag and ignores both arguments.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag DefaultSceneIteratorTag(NativeInterop.Record8Bytes02* iterator, RallaliaXml.XmlScene** value)
    {
        NativeInterop._Nonscalar_ptr_iterator_tag result = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return result;
    }

    /// <summary>
    /// Same guarded copy as ConstructScene, with _V0 as the source. A null _Ptr does nothing, and a
    /// throwing clone sends the slot to delete before rethrowing.
    /// </summary>
    internal static unsafe void CopyConstructScene(NativeInterop.SceneAllocator* allocator, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _V0)
    {
        RallaliaXml.XmlScene* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneXmlScene(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Returns a default tag for voxel-cube iterators and reads neither argument.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag DefaultCubeIteratorTag(NativeInterop.Record8Bytes03* iterator, RallaliaXml.XmlVPixelCube** value)
    {
        NativeInterop._Nonscalar_ptr_iterator_tag result = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return result;
    }

    /// <summary>
    /// Tears the block down through TidyBlock with true and 0 as the remaining arguments. The
    /// allocator is unused, and no delete is called on _Ptr itself here.
    /// </summary>
    internal static unsafe void FreeBlock(NativeInterop.RxAllocator* allocator, NativeInterop.EdElement* _Ptr)
    {
        TidyBlock(_Ptr, true, 0UL);
    }

    /// <summary>
    /// Always returns null, whatever block is passed in.
    /// </summary>
    internal static unsafe NativeInterop.EdElement* NullBlock(NativeInterop.EdElement* block)
    {
        return default(NativeInterop.EdElement*);
    }

    /// <summary>
    /// Runs DestroyXmlScene on the scene in place. The allocator is unused, and the scene's own
    /// memory is not deleted here.
    /// </summary>
    internal static unsafe void ReleaseScene(NativeInterop.SceneAllocWrapper* allocator, RallaliaXml.XmlScene* _Ptr)
    {
        DestroyXmlScene(_Ptr);
    }

    /// <summary>
    /// Returns null for any scene pointer.
    /// </summary>
    internal static unsafe RallaliaXml.XmlScene* NullScene(RallaliaXml.XmlScene* scene)
    {
        return default(RallaliaXml.XmlScene*);
    }

    /// <summary>
    /// Destroys the voxel cube in place through DestroyVoxelCube without deleting its memory; the
    /// allocator is ignored.
    /// </summary>
    internal static unsafe void ReleaseCube(NativeInterop.CubeAllocWrapper* allocator, RallaliaXml.XmlVPixelCube* _Ptr)
    {
        DestroyVoxelCube(_Ptr);
    }

    /// <summary>
    /// The iterator's first 8 bytes hold an address. They are read as a long and reinterpreted as a
    /// double pointer, so an iterator holding 4096 yields a pointer to address 4096.
    /// </summary>
    internal static unsafe double* LoadPointer(NativeInterop.Record8Bytes18* iterator)
    {
        return (double*)(ulong)(*(long*)iterator);
    }

    /// <summary>
    /// Moves the stored address forward by one double (8 bytes) in place and returns the same
    /// iterator. For example, a stored 4096 becomes 4104.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes18* AdvancePointer(NativeInterop.Record8Bytes18* iterator)
    {
        *(long*)iterator += 8L;
        return iterator;
    }

    /// <summary>
    /// Compares only the stored addresses. Two iterators differ exactly when their first 8 bytes
    /// differ, and nothing else in either record is examined.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NotEqualIter(NativeInterop.Record8Bytes18* iterator, NativeInterop.Record8Bytes18* _Right)
    {
        return *(long*)iterator != *(long*)_Right;
    }

    /// <summary>
    /// Exact complement of NotEqualIter: true when both iterators hold the same address.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualIter(NativeInterop.Record8Bytes18* iterator, NativeInterop.Record8Bytes18* _Right)
    {
        return *(long*)iterator == *(long*)_Right;
    }

    /// <summary>
    /// Empty body: neither iterator is read or changed.
    /// </summary>
    internal static unsafe void AssignIter(NativeInterop.Record8Bytes18* iterator, NativeInterop.Record8Bytes18* other)
    {
    }

    /// <summary>
    /// Copies *_V0 into *_Ptr. A null _Ptr means nothing is written, but whenever _Ptr is non-null,
    /// _V0 must point at a readable double. The allocator is not used.
    /// </summary>
    internal static unsafe void AssignDouble(NativeInterop.DoubleAllocWrapper* allocator, double* _Ptr, double* _V0)
    {
        if (_Ptr != null)
            *_Ptr = *_V0;
    }

    /// <summary>
    /// Doubles need no teardown, so this does nothing.
    /// </summary>
    internal static unsafe void DestroyDouble(NativeInterop.DoubleAllocWrapper* allocator, double* _Ptr)
    {
    }

    /// <summary>
    /// Guarded copy of a voxel cube through CloneVoxelCube, with the same flag-and-finally shape as
    /// ConstructScene. On failure the slot is handed to delete before the exception propagates.
    /// </summary>
    internal static unsafe void ConstructCube(NativeInterop.CubeAllocWrapper* allocator, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _V0)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Same TidyBlock teardown as FreeBlock, taking a BlockAllocator that is never read.
    /// </summary>
    internal static unsafe void FreeBlockAlloc(NativeInterop.BlockAllocator* _Al, NativeInterop.EdElement* _Ptr)
    {
        TidyBlock(_Ptr, true, 0UL);
    }

    /// <summary>
    /// Destroys the scene in place; the allocator is ignored and the memory stays allocated here.
    /// </summary>
    internal static unsafe void ReleaseSceneAlloc(NativeInterop.SceneAllocator* _Al, RallaliaXml.XmlScene* _Ptr)
    {
        DestroyXmlScene(_Ptr);
    }

    /// <summary>
    /// Guarded scene clone identical in behaviour to ConstructScene, taking a SceneAllocWrapper
    /// instead.
    /// </summary>
    internal static unsafe void ConstructSceneAlloc(NativeInterop.SceneAllocWrapper* allocator, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _V0)
    {
        RallaliaXml.XmlScene* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneXmlScene(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Destroys the cube in place through DestroyVoxelCube; _Al is not used.
    /// </summary>
    internal static unsafe void ReleaseCubeAlloc(NativeInterop.CubeAllocator* _Al, RallaliaXml.XmlVPixelCube* _Ptr)
    {
        DestroyVoxelCube(_Ptr);
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe double* IdentityDoublePtr(double* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same null-checked double copy as AssignDouble.
    /// </summary>
    internal static unsafe void ConstructDoubleAlloc(NativeInterop.DoubleAllocator* _Al, double* _Ptr, double* _V0)
    {
        if (_Ptr != null)
            *_Ptr = *_V0;
    }

    /// <summary>
    /// No teardown is needed for a double, so the body is empty.
    /// </summary>
    internal static unsafe void DestroyDoubleAlloc(NativeInterop.DoubleAllocator* _Al, double* _Ptr)
    {
    }

    internal static unsafe RallaliaXml.XmlVPixelCube* IdentityCubePtr(RallaliaXml.XmlVPixelCube* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded cube clone as ConstructCube.
    /// </summary>
    internal static unsafe void ConstructCubeAllocGuard(NativeInterop.CubeAllocator* _Al, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _V0)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Same TidyBlock call as FreeBlock; the allocator is ignored.
    /// </summary>
    internal static unsafe void FreeBlockVec(NativeInterop.BlockAllocator* allocator, NativeInterop.EdElement* _Ptr)
    {
        TidyBlock(_Ptr, true, 0UL);
    }

    internal static unsafe void ReleaseSceneVec(NativeInterop.SceneAllocator* allocator, RallaliaXml.XmlScene* _Ptr)
    {
        DestroyXmlScene(_Ptr);
    }

    internal static unsafe RallaliaXml.XmlScene* IdentityScenePtr(RallaliaXml.XmlScene* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Guarded scene clone; null _Ptr is skipped and a throwing CloneXmlScene leads to delete in
    /// the finally block.
    /// </summary>
    internal static unsafe void ConstructSceneVec(NativeInterop.SceneAllocator* _Al, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _V0)
    {
        RallaliaXml.XmlScene* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneXmlScene(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    internal static unsafe void ReleaseCubeVec(NativeInterop.CubeAllocator* allocator, RallaliaXml.XmlVPixelCube* _Ptr)
    {
        DestroyVoxelCube(_Ptr);
    }

    /// <summary>
    /// Always runs TidyBlock first, then deletes the block's memory only when bit 0 of flags is
    /// set. With flags 1 the memory is freed; with 0 or 2 only the contents are torn down. The
    /// original pointer is returned either way, so after a freeing call it must not be
    /// dereferenced.
    /// </summary>
    internal static unsafe void* DeallocateBlock(NativeInterop.EdElement* block, uint flags)
    {
        TidyBlock(block, true, 0UL);
        if ((flags & 1U) != 0U)
            delete((void*)block);
        return (void*)block;
    }

    /// <summary>
    /// Same two-step pattern for scenes: DestroyXmlScene always runs, and delete follows only when
    /// flags has bit 0 set, e.g. flags 3 frees and flags 2 does not.
    /// </summary>
    internal static unsafe void* DeallocateScene(RallaliaXml.XmlScene* scene, uint flags)
    {
        DestroyXmlScene(scene);
        if ((flags & 1U) != 0U)
            delete((void*)scene);
        return (void*)scene;
    }

    /// <summary>
    /// Cube version of the same pattern. DestroyVoxelCube runs unconditionally, and delete runs
    /// only on odd flags.
    /// </summary>
    internal static unsafe void* DeallocateCube(RallaliaXml.XmlVPixelCube* cube, uint flags)
    {
        DestroyVoxelCube(cube);
        if ((flags & 1U) != 0U)
            delete((void*)cube);
        return (void*)cube;
    }

    /// <summary>
    /// Null-checked copy of one double. _Val must be readable whenever _Ptr is non-null.
    /// </summary>
    internal static unsafe void AssignDoubleAlloc(NativeInterop.DoubleAllocator* allocator, double* _Ptr, double* _Val)
    {
        if (_Ptr != null)
            *_Ptr = *_Val;
    }

    /// <summary>
    /// Clone-constructs into _Ptr exactly like ConstructCube, with the same cleanup when
    /// CloneVoxelCube throws. It does not assign over an existing cube.
    /// </summary>
    internal static unsafe void AssignCubeAlloc(NativeInterop.CubeAllocator* allocator, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _Val)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _Val);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    internal static unsafe void DestroyDoubleVec(NativeInterop.DoubleAllocator* allocator, double* _Ptr)
    {
    }

    /// <summary>
    /// Same guarded scene clone as ConstructScene.
    /// </summary>
    internal static unsafe void ConstructSceneAlt(NativeInterop.SceneAllocator* allocator, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _V0)
    {
        RallaliaXml.XmlScene* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneXmlScene(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Each of the six Null*Cast methods returns null for any node without looking at it.
    /// </summary>
    internal static unsafe TiXmlDocument* NullDocumentCast(TiXmlNode* node)
    {
        return default(TiXmlDocument*);
    }

    internal static unsafe TiXmlElement* NullElementCast(TiXmlNode* node)
    {
        return default(TiXmlElement*);
    }

    internal static unsafe TiXmlComment* NullCommentCast(TiXmlNode* node)
    {
        return default(TiXmlComment*);
    }

    internal static unsafe TiXmlUnknown* NullUnknownCast(TiXmlNode* node)
    {
        return default(TiXmlUnknown*);
    }

    internal static unsafe TiXmlText* NullTextCast(TiXmlNode* node)
    {
        return default(TiXmlText*);
    }

    internal static unsafe TiXmlDeclaration* NullDeclarationCast(TiXmlNode* node)
    {
        return default(TiXmlDeclaration*);
    }

    /// <summary>
    /// As with the Null*Cast methods, every As* method returns null for every input. A caller
    /// cannot use them to tell node kinds apart.
    /// </summary>
    internal static unsafe TiXmlDocument* AsDocument(TiXmlNode* node)
    {
        return default(TiXmlDocument*);
    }

    internal static unsafe TiXmlElement* AsElement(TiXmlNode* node)
    {
        return default(TiXmlElement*);
    }

    internal static unsafe TiXmlComment* AsComment(TiXmlNode* node)
    {
        return default(TiXmlComment*);
    }

    internal static unsafe TiXmlUnknown* AsUnknown(TiXmlNode* node)
    {
        return default(TiXmlUnknown*);
    }

    internal static unsafe TiXmlText* AsText(TiXmlNode* node)
    {
        return default(TiXmlText*);
    }

    internal static unsafe TiXmlDeclaration* AsDeclaration(TiXmlNode* node)
    {
        return default(TiXmlDeclaration*);
    }

    /// <summary>
    /// Returns the text pointer unchanged.
    /// </summary>
    internal static unsafe TiXmlText* IdentityText(TiXmlText* text)
    {
        return text;
    }

    internal static unsafe TiXmlText* IdentityTextAlt(TiXmlText* text)
    {
        return text;
    }

    /// <summary>
    /// Returns the unknown-node pointer unchanged.
    /// </summary>
    internal static unsafe TiXmlUnknown* IdentityUnknown(TiXmlUnknown* unknown)
    {
        return unknown;
    }

    internal static unsafe TiXmlUnknown* IdentityUnknownAlt(TiXmlUnknown* unknown)
    {
        return unknown;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe TiXmlHandle* AssignHandle(TiXmlHandle* handle, TiXmlHandle* @ref)
    {
        *(long*)handle = *(long*)@ref;
        return handle;
    }

    /// <summary>
    /// Builds a new LoadVSpaceVisitor on each call, passing loader and monitor straight to its
    /// constructor.
    /// </summary>
    internal static unsafe Quaranor.LoadVSpaceVisitor CreateLoadVSpaceVisitor(Quaranor.VSpaceLoaderBase loader, Quaranor.ProgressMonitor monitor)
    {
        return new Quaranor.LoadVSpaceVisitor(loader, monitor);
    }

    /// <summary>
    /// Reinterprets the zip string as an EdElement block and tears it down with the same TidyBlock
    /// call as FreeBlock. The CZipString must therefore begin with the layout TidyBlock expects.
    /// </summary>
    internal static unsafe void DestroyZipString(CZipString* text)
    {
        TidyBlock((NativeInterop.EdElement*)(void*)text, true, 0UL);
    }

    /// <summary>
    /// Reinterprets both strings as blocks and assigns through AssignBlock, which skips work when
    /// text and other are the same. Returns text for chaining.
    /// </summary>
    internal static unsafe CZipString* AssignZipString(CZipString* text, CZipString* other)
    {
        AssignBlock((NativeInterop.EdElement*)(void*)text, (NativeInterop.EdElement*)(void*)other);
        return text;
    }

    /// <summary>
    /// Adds the cube's geometry to vspaces only when that exact object is not already present. The
    /// (object) cast makes == compare references, so an equal but separate geometry instance is
    /// still added.
    /// </summary>
    internal static void CollectVSpace(Quaranor.VPixelCube vpc, ref System.Collections.IList vspaces)
    {
        bool found = false;
        int count = vspaces.Count;
        // The scan does not stop at the first match. It visits every entry and calls
        // VSpaceGeometry_get once per entry, plus once more if an add happens.
        for (int i = 0; i < count; i++)
        {
            if (vspaces[i] == (object)vpc.VSpaceGeometry_get())
                found = true;
        }
        // Example: with vspaces [g1] and a cube whose geometry is g1, found becomes true and the
        // list stays [g1]. A cube with g2 leaves found false and the list becomes [g1, g2].
        if (!found)
            vspaces.Add(vpc.VSpaceGeometry_get());
    }

    /// <summary>
    /// Walks the cube list in order, passing each element to CollectVSpace. Every element must be a
    /// VPixelCube or the cast throws InvalidCastException.
    /// </summary>
    internal static void CollectVSpacesFromCubes(ref System.Collections.IList vpcs, ref System.Collections.IList vspaces)
    {
        Quaranor.IteratorAdapter iterator = new Quaranor.IteratorAdapter(vpcs);
        while (iterator.MoveNext())
        {
            CollectVSpace((Quaranor.VPixelCube)iterator.Current, ref vspaces);
        }
    }

    /// <summary>
    /// Walks the scene list and calls CollectSceneVSpaces for each element. Because that method
    /// calls back here for child scenes, the whole scene tree is searched depth first.
    /// </summary>
    internal static void CollectVSpacesFromScenes(ref System.Collections.IList scenes, ref System.Collections.IList vspaces)
    {
        Quaranor.IteratorAdapter iterator = new Quaranor.IteratorAdapter(scenes);
        while (iterator.MoveNext())
        {
            CollectSceneVSpaces((Quaranor.Scene)iterator.Current, ref vspaces);
        }
    }

    /// <summary>
    /// For one scene, its child scenes are processed before its own cubes. Geometries first met in
    /// nested scenes therefore appear in vspaces ahead of this scene's own. Recursion depth grows
    /// with nesting, and the ref lists are passed on but never reassigned.
    /// </summary>
    internal static void CollectSceneVSpaces(Quaranor.Scene scene, ref System.Collections.IList vspaces)
    {
        System.Collections.IList scenes;
        scenes = scene.Scenes_get();
        CollectVSpacesFromScenes(ref scenes, ref vspaces);
        System.Collections.IList vpixelCubes;
        vpixelCubes = scene.VPixelCubes_get();
        CollectVSpacesFromCubes(ref vpixelCubes, ref vspaces);
    }

    /// <summary>
    /// GCHandle.Alloc creates a normal handle that keeps the monitor reachable until the handle is
    /// freed. The handle's value is written into the first 8 bytes of the native slot, and the same
    /// slot is returned.
    /// </summary>
    internal static unsafe MonitorHandle* SetMonitorHandle(MonitorHandle* handle, Quaranor.BasicProgressMonitor t)
    {
        System.IntPtr pointer = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        *(long*)handle = pointer.ToInt64();
        return handle;
    }

    /// <summary>
    /// When block and _Right are the same pointer, nothing is copied. Otherwise it calls CopyBlock
    /// with offset 0 and ulong.MaxValue as the count. Returns block for chaining.
    /// </summary>
    internal static unsafe NativeInterop.EdElement* AssignBlock(NativeInterop.EdElement* block, NativeInterop.EdElement* _Right)
    {
        if (block != _Right)
        {
            CopyBlock(block, _Right, 0UL, 18446744073709551615UL);
        }
        return block;
    }

    /// <summary>
    /// Calls the four-argument CopyBlock with offset 0 and count ulong.MaxValue, without the
    /// self-assignment check that AssignBlock performs.
    /// </summary>
    internal static unsafe NativeInterop.EdElement* CopyBlock(NativeInterop.EdElement* block, NativeInterop.EdElement* _Right)
    {
        return CopyBlock(block, _Right, 0UL, 18446744073709551615UL);
    }

    /// <summary>
    /// The first 8 bytes of the pointer object hold the raw implementation address, which is
    /// returned as is.
    /// </summary>
    internal static unsafe Quaranor.VSpaceImpl* GetVSpaceImpl(boost.VSpaceImplPointer* pointer)
    {
        return (Quaranor.VSpaceImpl*)(*(long*)pointer);
    }

    /// <summary>
    /// Forwards straight to TidyStorage.
    /// </summary>
    internal static unsafe void ReleaseStorage(NativeInterop.NativeBlock18* storage)
    {
        TidyStorage(storage);
    }

    /// <summary>
    /// Empty body: nothing is assigned.
    /// </summary>
    internal static unsafe void AssignGf(NativeInterop.GfRef* target, NativeInterop.GgAlloc* source)
    {
    }

    /// <summary>
    /// Empty body: the range from first to last is not touched.
    /// </summary>
    internal static unsafe void ConstructDoubleRange(NativeInterop.XmlBounds* bounds, double* first, double* last)
    {
    }

    /// <summary>
    /// Empty body; the cube range is left unchanged.
    /// </summary>
    internal static unsafe void ConstructCubeRange(NativeInterop.XmlEntry* entry, RallaliaXml.XmlVPixelCube* first, RallaliaXml.XmlVPixelCube* last)
    {
    }

    /// <summary>
    /// Empty body; the range is left unchanged.
    /// </summary>
    internal static unsafe void ConstructVxRange(NativeInterop.NativeBlock18* storage, NativeInterop.VxRef* first, NativeInterop.VxRef* last)
    {
    }

    internal static unsafe NativeInterop.VxAllocWrapper* IdentityAllocXa(NativeInterop.VxAllocWrapper* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Returns the allocator argument; holder is not read.
    /// </summary>
    internal static unsafe NativeInterop.VxAllocator* ReturnAllocator(NativeInterop.Record24Bytes10* holder, NativeInterop.VxAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Moves the stored address by _Off elements of 88 bytes each. For example, _Off 3 adds 264,
    /// and a negative _Off moves it back.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes28* AdvanceRp(NativeInterop.Record8Bytes28* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator + 88L * _Off;
        return iterator;
    }

    /// <summary>
    /// Same as AdvanceRp with 288-byte steps: _Off 2 adds 576.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes29* AdvanceRq(NativeInterop.Record8Bytes29* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator + 288L * _Off;
        return iterator;
    }

    /// <summary>
    /// Self-assignment guard around CopyDp, with the same shape as AssignBlock. Returns node.
    /// </summary>
    internal static unsafe NativeInterop.NativeNodeAllocator* AssignDp(NativeInterop.NativeNodeAllocator* node, NativeInterop.NativeNodeAllocator* _Right)
    {
        if (node != _Right)
        {
            CopyDp(node, _Right, 0UL, 18446744073709551615UL);
        }
        return node;
    }

    /// <summary>
    /// Returns a fixed limit, the same value AllocateVxArray enforces; storage is not read.
    /// </summary>
    internal static unsafe ulong MaxSizeWu(NativeInterop.NativeBlock18* storage)
    {
        return 461168601842738790UL;
    }

    internal static unsafe NativeInterop.VxAllocator* IdentityAllocator(NativeInterop.VxAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Frees the array with delete. Both _Count and the allocator are ignored.
    /// </summary>
    internal static unsafe void DeallocateVxArray(NativeInterop.VxAllocator* allocator, NativeInterop.VxRef* _Ptr, ulong _Count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Advances a scene iterator by _Off steps of 88 bytes; _Off 1 adds 88.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes02* AdvanceRd(NativeInterop.Record8Bytes02* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator + 88L * _Off;
        return iterator;
    }

    /// <summary>
    /// Advances a cube iterator by _Off steps of 288 bytes; _Off 4 adds 1152.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes03* AdvanceRe(NativeInterop.Record8Bytes03* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator + 288L * _Off;
        return iterator;
    }

    /// <summary>
    /// Calls the four-argument CopyDp with offset 0 and ulong.MaxValue, without a self-assignment
    /// check.
    /// </summary>
    internal static unsafe NativeInterop.NativeNodeAllocator* CopyDp(NativeInterop.NativeNodeAllocator* node, NativeInterop.NativeNodeAllocator* _Right)
    {
        return CopyDp(node, _Right, 0UL, 18446744073709551615UL);
    }

    internal static unsafe void AssignFx(NativeInterop.FxRef* target, NativeInterop.FyAlloc* source)
    {
    }

    /// <summary>
    /// Frees with delete; the count and allocator are not used.
    /// </summary>
    internal static unsafe void DeallocateVxArrayAlloc(NativeInterop.VxAllocWrapper* allocator, NativeInterop.VxRef* _Ptr, ulong count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe NativeInterop.VxRef* AllocateVxArray(NativeInterop.VxAllocator* allocator, ulong _Count)
    {
        void* ptr = null;
        if (_Count != 0UL)
        {
            // 461168601842738790 is ulong.MaxValue divided by 40, rounded down, so any count that
            // passes this check keeps _Count * 40 from wrapping. Larger counts call xcy() and
            // return null.
            if (461168601842738790UL < _Count)
            {
                xcy();
                return null;
            }
            ptr = @new(_Count * 40UL);
            // A null result from @new also goes through xcy() and yields null. Callers see null
            // for zero, oversized and failed requests alike.
            if (ptr == null)
            {
                xcy();
                return null;
            }
        }
        return (NativeInterop.VxRef*)ptr;
    }

    internal static unsafe ulong MaxSizeXc(NativeInterop.VxAllocator* allocator)
    {
        return 461168601842738790UL;
    }

    /// <summary>
    /// Same zero, limit and failure handling and the same 40-byte sizing as AllocateVxArray; the
    /// allocator is unused.
    /// </summary>
    internal static unsafe NativeInterop.VxRef* AllocateVxArrayAlloc(NativeInterop.VxAllocWrapper* allocator, ulong _Count)
    {
        void* ptr = null;
        if (_Count != 0UL)
        {
            if (461168601842738790UL < _Count)
            {
                xcy();
                return null;
            }
            ptr = @new(_Count * 40UL);
            if (ptr == null)
            {
                xcy();
                return null;
            }
        }
        return (NativeInterop.VxRef*)ptr;
    }

    internal static unsafe ulong MaxSizeXa(NativeInterop.VxAllocWrapper* _Al)
    {
        return 461168601842738790UL;
    }

    internal static unsafe ulong MaxSizeXaAlt(NativeInterop.VxAllocWrapper* allocator)
    {
        return 461168601842738790UL;
    }

    /// <summary>
    /// Direct cast: a wrong runtime type throws InvalidCastException, and null passes through as
    /// null.
    /// </summary>
    internal static Quaranor.VPixelCube CastToVPixelCube(object o)
    {
        return (Quaranor.VPixelCube)o;
    }

    internal static Quaranor.Scene CastToScene(object o)
    {
        return (Quaranor.Scene)o;
    }

    /// <summary>
    /// Always false, whatever the arguments.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualGg(NativeInterop.GgAlloc* _Left, NativeInterop.GgAlloc* _Right)
    {
        return 0 != 0;
    }

    internal static unsafe double* IdentityDoubleArg(double* _Val)
    {
        return _Val;
    }

    internal static unsafe double* IdentityDoubleArgAlt(double* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same flag-and-finally shape as ConstructScene, but the guarded step is a plain double copy
    /// into a non-null _Ptr.
    /// </summary>
    internal static unsafe void ConstructDoubleSafe(NativeInterop.DoubleAllocWrapper* allocator, double* _Ptr, double* _V0)
    {
        double* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                *_Ptr = *_V0;
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Guarded voxel-cube clone matching ConstructCube.
    /// </summary>
    internal static unsafe void ConstructCubeSafe(NativeInterop.CubeAllocWrapper* allocator, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _V0)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    internal static unsafe NativeInterop.VxRef* IdentityVxVal(NativeInterop.VxRef* _Val)
    {
        return _Val;
    }

    internal static unsafe NativeInterop.VxRef* IdentityVxArg(NativeInterop.VxRef* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reinterprets the VxAllocator pointer as a VxAllocWrapper pointer and forwards to
    /// ConstructVx.
    /// </summary>
    internal static unsafe void ConstructVxFromXc(NativeInterop.VxAllocator* allocator, NativeInterop.VxRef* _Ptr, NativeInterop.VxRef* _V0)
    {
        ConstructVx((NativeInterop.VxAllocWrapper*)allocator, _Ptr, _V0);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualFy(NativeInterop.FyAlloc* _Left, NativeInterop.FyAlloc* _Right)
    {
        // Returns false for every pair of allocators.
        return 0 != 0;
    }

    /// <summary>
    /// Same zero-count, limit and failure path as AllocateVxArray, but with no allocator; hint is
    /// never read.
    /// </summary>
    internal static unsafe NativeInterop.VxRef* AllocateVxCount(ulong _Count, NativeInterop.VxRef* hint)
    {
        void* ptr = null;
        if (_Count != 0UL)
        {
            if (461168601842738790UL < _Count)
            {
                xcy();
                return null;
            }
            ptr = @new(_Count * 40UL);
            if (ptr == null)
            {
                xcy();
                return null;
            }
        }
        return (NativeInterop.VxRef*)ptr;
    }

    internal static unsafe int* IdentityIntPtr(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe int* IdentityIntPtrAlt(int* _Arg)
    {
        return _Arg;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualGgAlways(NativeInterop.GgAlloc* _Left, NativeInterop.GgAlloc* _Right)
    {
        // Always true; EqualGg, over the same argument types, always returns false.
        return 1 != 0;
    }

    /// <summary>
    /// Guarded copy of one double, skipped when _Ptr is null.
    /// </summary>
    internal static unsafe void ConstructDoubleGuarded(NativeInterop.DoubleAllocator* _Al, double* _Ptr, double* _V0)
    {
        double* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                *_Ptr = *_V0;
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    internal static unsafe RallaliaXml.XmlVPixelCube* IdentityCubeVal(RallaliaXml.XmlVPixelCube* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ConstructCubeGuarded(NativeInterop.CubeAllocator* _Al, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _V0)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Forwards directly to ConstructVx with the wrapper allocator.
    /// </summary>
    internal static unsafe void ConstructVxFromXa(NativeInterop.VxAllocWrapper* _Al, NativeInterop.VxRef* _Ptr, NativeInterop.VxRef* _V0)
    {
        ConstructVx(_Al, _Ptr, _V0);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualFw(NativeInterop.FwAlloc* left, NativeInterop.FwAlloc* right)
    {
        // EqualFw, EqualGe and EqualFyAlt each return true for any arguments.
        return 1 != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualGe(NativeInterop.GeAlloc* left, NativeInterop.GeAlloc* right)
    {
        return 1 != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualFyAlt(NativeInterop.FyAlloc* _Left, NativeInterop.FyAlloc* _Right)
    {
        return 1 != 0;
    }

    /// <summary>
    /// Forwards to UninitializedCopyCubes with a default-valued iterator tag and 0L, returning
    /// whatever that call returns.
    /// </summary>
    internal static unsafe RallaliaXml.XmlVPixelCube* CopyCubes(RallaliaXml.XmlVPixelCube* _First, RallaliaXml.XmlVPixelCube* _Last, RallaliaXml.XmlVPixelCube* _Dest, NativeInterop.CubeAllocWrapper* _Al)
    {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return UninitializedCopyCubes(_First, _Last, _Dest, _Al, 0L, tag);
    }

    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag IteratorTagVx(NativeInterop.VxRef* first, NativeInterop.VxRef* last)
    {
        NativeInterop._Nonscalar_ptr_iterator_tag result = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return result;
    }

    /// <summary>
    /// Vx version of CopyCubes: forwards to UninitializedCopyVx with 0L and a default tag.
    /// </summary>
    internal static unsafe NativeInterop.VxRef* CopyVx(NativeInterop.VxRef* _First, NativeInterop.VxRef* _Last, NativeInterop.VxRef* _Dest, NativeInterop.VxAllocator* _Al)
    {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return UninitializedCopyVx(_First, _Last, _Dest, _Al, 0L, tag);
    }

    /// <summary>
    /// AssignSc, AssignSi and AssignSn have empty bodies; target is never written.
    /// </summary>
    internal static unsafe void AssignSc(NativeInterop.Record24Bytes06* target, NativeInterop.DoubleAllocWrapper* source)
    {
    }

    internal static unsafe void AssignSi(NativeInterop.SceneAllocHolder* target, NativeInterop.SceneAllocWrapper* source)
    {
    }

    internal static unsafe void AssignSn(NativeInterop.CubeAllocHolder* target, NativeInterop.CubeAllocWrapper* source)
    {
    }

    /// <summary>
    /// Guarded double copy, with the same behaviour as ConstructDoubleGuarded.
    /// </summary>
    internal static unsafe void ConstructDoubleCopy(NativeInterop.DoubleAllocator* allocator, double* _Ptr, double* _V0)
    {
        double* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                *_Ptr = *_V0;
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    internal static unsafe RallaliaXml.XmlScene* IdentitySceneArg(RallaliaXml.XmlScene* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Guarded cube clone, with the same behaviour as ConstructCube.
    /// </summary>
    internal static unsafe void ConstructCubeCopy(NativeInterop.CubeAllocator* allocator, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _V0)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    internal static unsafe RallaliaXml.XmlVPixelCube* IdentityCubeArg(RallaliaXml.XmlVPixelCube* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// NullDoublePtr, NullCubePtr and NullVxPtr each return null and ignore their argument.
    /// </summary>
    internal static unsafe double* NullDoublePtr(double* value)
    {
        return default(double*);
    }

    internal static unsafe RallaliaXml.XmlVPixelCube* NullCubePtr(RallaliaXml.XmlVPixelCube* cube)
    {
        return default(RallaliaXml.XmlVPixelCube*);
    }

    internal static unsafe NativeInterop.VxRef* NullVxPtr(NativeInterop.VxRef* value)
    {
        return default(NativeInterop.VxRef*);
    }

    /// <summary>
    /// EqualSe, EqualSj and EqualSo return false for any pair; their *Always counterparts below
    /// return true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualSe(NativeInterop.DoubleAllocWrapper* _Left, NativeInterop.DoubleAllocWrapper* _Right)
    {
        return 0 != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualSj(NativeInterop.SceneAllocWrapper* _Left, NativeInterop.SceneAllocWrapper* _Right)
    {
        return 0 != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualSo(NativeInterop.CubeAllocWrapper* _Left, NativeInterop.CubeAllocWrapper* _Right)
    {
        return 0 != 0;
    }

    /// <summary>
    /// Copies, rather than moves, the source cube through CloneVoxelCube under the same guarded
    /// pattern.
    /// </summary>
    internal static unsafe void ConstructCubeMove(NativeInterop.CubeAllocWrapper* allocator, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _V0)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualSeAlways(NativeInterop.DoubleAllocWrapper* _Left, NativeInterop.DoubleAllocWrapper* _Right)
    {
        return 1 != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualSjAlways(NativeInterop.SceneAllocWrapper* _Left, NativeInterop.SceneAllocWrapper* _Right)
    {
        return 1 != 0;
    }

    /// <summary>
    /// Like CopyCubes, but the scene overload of the uninitialized copy takes no 0L argument.
    /// </summary>
    internal static unsafe RallaliaXml.XmlScene* CopyScenes(RallaliaXml.XmlScene* _First, RallaliaXml.XmlScene* _Last, RallaliaXml.XmlScene* _Dest, NativeInterop.SceneAllocWrapper* _Al)
    {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return UninitializedCopyScenes(_First, _Last, _Dest, _Al, tag);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualSoAlways(NativeInterop.CubeAllocWrapper* _Left, NativeInterop.CubeAllocWrapper* _Right)
    {
        return 1 != 0;
    }

    /// <summary>
    /// Calls UninitializedCopyCubesAlt, which, like the scene copy, takes no 0L argument.
    /// </summary>
    internal static unsafe RallaliaXml.XmlVPixelCube* CopyCubesAlt(RallaliaXml.XmlVPixelCube* _First, RallaliaXml.XmlVPixelCube* _Last, RallaliaXml.XmlVPixelCube* _Dest, NativeInterop.CubeAllocWrapper* _Al)
    {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return UninitializedCopyCubesAlt(_First, _Last, _Dest, _Al, tag);
    }

    internal static unsafe ulong* IdentityULongPtr(ulong* _Arg)
    {
        return _Arg;
    }

    internal static unsafe RallaliaXml.XmlVPixelCube* IdentityCubeAlt(RallaliaXml.XmlVPixelCube* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ConstructCubeVecAlt(NativeInterop.CubeAllocator* _Al, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _V0)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// The three allocator comparisons here always return true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualSdAlways(NativeInterop.DoubleAllocator* left, NativeInterop.DoubleAllocator* right)
    {
        return 1 != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualShAlways(NativeInterop.SceneAllocator* left, NativeInterop.SceneAllocator* right)
    {
        return 1 != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualSmAlways(NativeInterop.CubeAllocator* left, NativeInterop.CubeAllocator* right)
    {
        return 1 != 0;
    }

    /// <summary>
    /// Guarded cube clone; null _Ptr skips the work.
    /// </summary>
    internal static unsafe void ConstructCubeVec(NativeInterop.CubeAllocator* allocator, RallaliaXml.XmlVPixelCube* _Ptr, RallaliaXml.XmlVPixelCube* _V0)
    {
        RallaliaXml.XmlVPixelCube* ptr;
        bool flag;
        ptr = _Ptr;
        flag = false;
        try
        {
            if (_Ptr != null)
                CloneVoxelCube(_Ptr, _V0);
            flag = true;
        }
        finally
        {
            if (!flag)
                delete((void*)ptr, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Returns a fresh GenerateIdVisitor on each call.
    /// </summary>
    internal static Quaranor.GenerateIdVisitor CreateGenerateIdVisitor()
    {
        return new Quaranor.GenerateIdVisitor();
    }

    /// <summary>
    /// Passes the directory and the vspaces list straight to the SaveVSpaceVisitor constructor.
    /// </summary>
    internal static Quaranor.SaveVSpaceVisitor CreateSaveVSpaceVisitor(Quaranor.DataProvider.Directory directory, System.Collections.IList vspaces)
    {
        return new Quaranor.SaveVSpaceVisitor(directory, vspaces);
    }

    /// <summary>
    /// Null-tolerant length: null gives 0, an empty string gives 0, and "abc" gives 3.
    /// </summary>
    internal static int StrLength(string s)
    {
        int result;
        if (s != null)
            result = s.Length;
        else
            result = 0;
        return result;
    }

    internal static unsafe void ReadStreamChunk(IStreamAdapter* adapter, sbyte** data, ulong* processed)
    {
        // Calls ReadStreamBuffer with a fixed request size of 65536, passing data and processed
        // through.
        ReadStreamBuffer(adapter, data, 65536UL, processed);
    }

    /// <summary>
    /// Looks up the managed stream behind the adapter through GetStream and reports HasFailed. The
    /// adapter's slot must hold a live handle from BindStream.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StreamHasFailed(IStreamAdapter* adapter)
    {
        return GetStream((OpaqueRecord8B*)adapter).HasFailed();
    }

    /// <summary>
    /// Same handle lookup as StreamHasFailed, reporting Eof instead.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StreamAtEof(IStreamAdapter* adapter)
    {
        return GetStream((OpaqueRecord8B*)adapter).Eof();
    }

    /// <summary>
    /// Stores a normal GCHandle for t in the slot's first 8 bytes. The handle keeps t alive until
    /// ReleaseStreamHandle frees it, so each bind needs one matching release.
    /// </summary>
    internal static unsafe OpaqueRecord8B* BindStream(OpaqueRecord8B* handle, Quaranor.DataProvider.IStream t)
    {
        System.IntPtr pointer = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        *(long*)handle = pointer.ToInt64();
        return handle;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void ReleaseStreamHandle(OpaqueRecord8B* handle)
    {
        // Rebuilds the GCHandle from the stored value and frees it, letting the stream be
        // collected. The slot is then zeroed so it no longer holds the freed handle's value.
        System.Runtime.InteropServices.GCHandle gChandle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)handle);
        gChandle.Free();
        *(long*)handle = 0L;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Quaranor.DataProvider.IStream GetStream(OpaqueRecord8B* handle)
    {
        // Rebuilds the handle without freeing it and casts its target to IStream. This is valid
        // only between BindStream and ReleaseStreamHandle.
        System.Runtime.InteropServices.GCHandle gChandle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)handle);
        return (Quaranor.DataProvider.IStream)gChandle.Target;
    }

    /// <summary>
    /// Forwards to TidyNativeBlock.
    /// </summary>
    internal static unsafe void DestroyRl(NativeInterop.NativeBlock21* block)
    {
        TidyNativeBlock(block);
    }

    /// <summary>
    /// Returns the byte address stored in the iterator's first 8 bytes.
    /// </summary>
    internal static unsafe byte* GetAanPtr(NativeInterop.Record8Bytes46* iterator)
    {
        return (byte*)(*(long*)iterator);
    }

    internal static unsafe NativeInterop.ByteSlotAllocator* IdentityTu(NativeInterop.ByteSlotAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Stores _Parg as the new position; _Pvector is never read.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes46* AssignAanPtr(NativeInterop.Record8Bytes46* iterator, byte* _Parg, NativeInterop._Container_base0* _Pvector)
    {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Moves the stored address back by _Off bytes: 100 with _Off 4 becomes 96.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes46* RetreatAan(NativeInterop.Record8Bytes46* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator - _Off;
        return iterator;
    }

    /// <summary>
    /// Returns the stored byte address for the other iterator type.
    /// </summary>
    internal static unsafe byte* GetAamPtr(NativeInterop.Record8Bytes23* iterator)
    {
        return (byte*)(*(long*)iterator);
    }

    /// <summary>
    /// Copies the block's first 8 bytes into the iterator, so the iterator points wherever the
    /// block's leading pointer does.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes46* CopyRlToAan(NativeInterop.NativeBlock21* block, NativeInterop.Record8Bytes46* iterator)
    {
        *(long*)iterator = *(long*)block;
        return iterator;
    }

    /// <summary>
    /// Empty body: the range is not reset.
    /// </summary>
    internal static unsafe void ResetRlRange(NativeInterop.NativeBlock21* block, byte* _First, byte* _Last)
    {
    }

    internal static unsafe NativeInterop.ByteAllocator* IdentitySx(NativeInterop.Record24Bytes13* holder, NativeInterop.ByteAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Frees with delete; _Count is ignored.
    /// </summary>
    internal static unsafe void DeallocateByteArray(NativeInterop.ByteAllocator* allocator, byte* _Ptr, ulong _Count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Moves the stored address forward by _Off bytes; 96 with _Off 4 becomes 100.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes46* AdvanceAan(NativeInterop.Record8Bytes46* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator + _Off;
        return iterator;
    }

    /// <summary>
    /// Stores _Parg and ignores _Pvector, as AssignAanPtr does.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes23* AssignAamPtr(NativeInterop.Record8Bytes23* iterator, byte* _Parg, NativeInterop._Container_base0* _Pvector)
    {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Returns ulong.MaxValue as the size limit, unlike the 40-byte-based limit used for Vx arrays.
    /// </summary>
    internal static unsafe ulong MaxSizeRl(NativeInterop.NativeBlock21* block)
    {
        return 18446744073709551615UL;
    }

    /// <summary>
    /// Frees with delete; the count is ignored.
    /// </summary>
    internal static unsafe void DeallocateTuBytes(NativeInterop.ByteSlotAllocator* allocator, byte* _Ptr, ulong count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Returns the allocator unchanged.
    /// </summary>
    internal static unsafe NativeInterop.ByteAllocator* IdentitySxAlt(NativeInterop.ByteAllocator* allocator)
    {
        return allocator;
    }
}
