/*
 * Provides pointer-level helpers over native 32-bit records, reading and writing them as 4-byte
 * words at fixed offsets. Two-word records hold a pointer at offset 0 and a _Ref_count_base
 * pointer at offset 4, and they are moved or swapped word by word without touching any count. A
 * GCHandle whose value sits in a record's first word carries a Dictionary<long,
 * Tuple<AFBaseElement, DateTime>>; it must be allocated before any Set or Assign call reads it and
 * freed afterwards. Two growable arrays share one layout (first, last and end words, plus an
 * allocator at offset 12): one holds 44-byte elements, the other 4-byte uint indices. Push-back
 * grows storage through a helper and capacity grows by half again up to a fixed cap.
 */
#pragma warning disable 1591
internal partial class Module1
{
    /// <summary>
    /// Exchanges both words of two records through temporaries: the count pointer at offset 4
    /// first, then the pointer at offset 0. No count is raised or lowered, so each record keeps the
    /// reference it now holds. Passing the same record twice leaves it unchanged.
    /// </summary>
    internal static unsafe void SwapRowIterableRefs(
        global::std.tr1.RowIterableRef* self, 
        global::std.tr1.RowIterableRef* _Other)
    {
        global::System.IntPtr held;
        global::std.tr1._Ref_count_base* _Rx = (*(global::std.tr1._Ref_count_base**) ((int)self + 4));
        (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Other + 4));
        (*(global::std.tr1._Ref_count_base**) ((int)_Other + 4)) = _Rx;
        held = (*(global::System.IntPtr*) self);
        (*(global::System.IntPtr*) self) = (*(global::System.IntPtr*) _Other);
        (*(global::System.IntPtr*) _Other) = held;
    }
    
    /// <summary>
    /// Move-constructs self from _Right. Self is zeroed first, so the swap hands _Right's two words
    /// to self and leaves _Right zeroed. For example, with _Right = {P, R}, the result is self =
    /// {P, R} and _Right = {0, 0}.
    /// </summary>
    internal static unsafe global::std.tr1.RowIterableSlot* InitRowIterableSlot(
        global::std.tr1.RowIterableSlot* self, 
        global::std.tr1.RowIterableSlot* _Right)
    {
        (*(global::System.IntPtr*) self) = default(global::System.IntPtr);
        (*(global::System.IntPtr*) ((int)self + 4)) = default(global::System.IntPtr);
        // When both pointers are equal, the zeroing above has already cleared the shared record,
        // so the swap is skipped and self is returned zeroed.
        if ((int)self != (int)_Right)
        {
            global::System.IntPtr held;
            global::std.tr1._Ref_count_base* _Rx = (*(global::std.tr1._Ref_count_base**) ((int)self + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = _Rx;
            held = (*(global::System.IntPtr*) self);
            (*(global::System.IntPtr*) self) = (*(global::System.IntPtr*) _Right);
            (*(global::System.IntPtr*) _Right) = held;
        }
        return self;
    }
    
    /// <summary>
    /// Swaps the count pointer at offset 4 and the word at offset 0 with no identity check. A
    /// self-swap still leaves the record as it was, because each value passes through a temporary.
    /// </summary>
    internal static unsafe void SwapRowIterableSlots(
        global::std.tr1.RowIterableSlot* self, 
        global::std.tr1.RowIterableSlot* _Right)
    {
        global::System.IntPtr held;
        global::std.tr1._Ref_count_base* _Rx = (*(global::std.tr1._Ref_count_base**) ((int)self + 4));
        (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
        (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = _Rx;
        held = (*(global::System.IntPtr*) self);
        (*(global::System.IntPtr*) self) = (*(global::System.IntPtr*) _Right);
        (*(global::System.IntPtr*) _Right) = held;
    }
    
    /// <summary>
    /// Same swap as SwapRowIterableSlots, but nothing at all is done when both pointers name the
    /// same slot.
    /// </summary>
    internal static unsafe void SwapDistinctRowIterableSlots(
        global::std.tr1.RowIterableSlot* self, 
        global::std.tr1.RowIterableSlot* _Right)
    {
        if ((int)self != (int)_Right)
        {
            global::System.IntPtr held;
            global::std.tr1._Ref_count_base* _Rx = (*(global::std.tr1._Ref_count_base**) ((int)self + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = _Rx;
            held = (*(global::System.IntPtr*) self);
            (*(global::System.IntPtr*) self) = (*(global::System.IntPtr*) _Right);
            (*(global::System.IntPtr*) _Right) = held;
        }
    }
    
    /// <summary>
    /// Only the first word of self is written, set to the holder address _Fx0. Nothing else in self
    /// is set here, so any other words keep their previous contents.
    /// </summary>
    internal static unsafe global::std.tr1.HolderRef* ConstructHolderRef(
        global::std.tr1.HolderRef* self, 
        global::AfRdsa.ElementSdkObjectDictionaryHolder* _Fx0, 
        global::std.tr1._Nil* _Fx1, 
        global::std.tr1._Nil* _Fx2, 
        global::std.tr1._Nil* _Fx3, 
        global::std.tr1._Nil* _Fx4, 
        global::std.tr1._Nil* _Fx5, 
        global::std.tr1._Nil* _Fx6, 
        global::std.tr1._Nil* _Fx7, 
        global::std.tr1._Nil* _Fx8, 
        global::std.tr1._Nil* _Fx9)
    {
        (*(global::System.IntPtr*) self) = (global::System.IntPtr)_Fx0;
        {
            global::std.tr1._Nil _A0 = (*_Fx9);
            {
                global::std.tr1._Nil _P1 = (*_Fx8);
                {
                    global::std.tr1._Nil _A1 = (*_Fx7);
                    {
                        global::std.tr1._Nil _P2 = (*_Fx6);
                        {
                            global::std.tr1._Nil _A2 = (*_Fx5);
                            {
                                global::std.tr1._Nil _P3 = (*_Fx4);
                                {
                                    global::std.tr1._Nil _A3 = (*_Fx3);
                                    {
                                        global::std.tr1._Nil _Ok = (*_Fx2);
                                        {
                                            global::std.tr1._Nil _P = (*_Fx1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return self;
    }
    
    /// <summary>
    /// Returns the same pointer it receives, without dereferencing it.
    /// </summary>
    internal static unsafe global::AfRdsa.ElementSdkObjectDictionaryHolder* ForwardElementHolder(
        global::AfRdsa.ElementSdkObjectDictionaryHolder* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Delegates to AssignElementHolder, so after the call _Tx's handle targets the very dictionary
    /// object held by _Sx. Both holders then share one dictionary, and changes made through one are
    /// seen through the other.
    /// </summary>
    internal static unsafe void CopyElementHolder(
        global::AfRdsa.ElementSdkObjectDictionaryHolder* _Tx, 
        global::AfRdsa.ElementSdkObjectDictionaryHolder* _Sx)
    {
        AssignElementHolder(_Tx, _Sx);
    }
    
    internal static unsafe global::std.tr1.RowIterableRef* ForwardRowIterableRef(
        global::std.tr1.RowIterableRef* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe global::std.tr1.RowIterableSlot* ForwardRowIterableSlot(
        global::std.tr1.RowIterableSlot* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Exchanges two IRowIterable pointers through a temporary. The objects they point at are
    /// untouched.
    /// </summary>
    internal static unsafe void SwapRowIterables(
        global::Data.IRowIterable** _Left, 
        global::Data.IRowIterable** _Right)
    {
        global::Data.IRowIterable* held = (*(global::Data.IRowIterable**) _Left);
        (*(global::Data.IRowIterable**) _Left) = (*(global::Data.IRowIterable**) _Right);
        (*(global::Data.IRowIterable**) _Right) = held;
    }
    
    internal static unsafe global::Data.IRowIterable** ForwardRowIterablePointer(
        global::Data.IRowIterable** _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Copies nothing from _Right and returns self unchanged.
    /// </summary>
    internal static unsafe global::std.tr1.gz* AssignEmptyTag(
        global::std.tr1.gz* self, 
        global::std.tr1.gz* _Right)
    {
        return self;
    }
    
    /// <summary>
    /// Treats the holder as an ElementTimestampMapHandle and puts a fresh GCHandle with a null
    /// target into its first word. This must run before AssignElementHolder or
    /// SetElementTimestampMap, since both rebuild the handle from that word.
    /// </summary>
    internal static unsafe global::AfRdsa.ElementSdkObjectDictionaryHolder* ConstructElementHolder(
        global::AfRdsa.ElementSdkObjectDictionaryHolder* self)
    {
        AllocateElementTimestampHandle(((global::ElementTimestampMapHandle*)self));
        return self;
    }
    
    /// <summary>
    /// Reads the dictionary behind other's handle, then makes it the target of self's handle. The
    /// same reference is stored, not a copy. Self's first word must hold a live handle, because
    /// converting a zero IntPtr to GCHandle throws InvalidOperationException.
    /// </summary>
    internal static unsafe global::AfRdsa.ElementSdkObjectDictionaryHolder* AssignElementHolder(
        global::AfRdsa.ElementSdkObjectDictionaryHolder* self, 
        global::AfRdsa.ElementSdkObjectDictionaryHolder* other)
    {
        global::System.IntPtr handle;
        global::System.Collections.Generic.Dictionary<long, global::System.Tuple<global::OSIsoft.AF.Asset.AFBaseElement, global::System.DateTime>> map = GetElementTimestampMap(((global::ElementTimestampMapHandle*)other));
        // Only 4 bytes are read, matching the 32-bit word layout used throughout this file.
        handle = new global::System.IntPtr((*(int*) self));
        // The handle is rebuilt from its stored value on every call. Setting Target through this
        // local struct still changes the shared handle-table entry, so nothing needs to be written
        // back.
        global::System.Runtime.InteropServices.GCHandle gcHandle = ((global::System.Runtime.InteropServices.GCHandle)(handle));
        gcHandle.Target = ((object)(map));
        return self;
    }
    
    /// <summary>
    /// Each call allocates a new Normal GCHandle with no target and keeps only its raw value in the
    /// first word. Every handle allocated here stays in the runtime handle table until
    /// FreeElementTimestampHandle releases it.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe global::ElementTimestampMapHandle* AllocateElementTimestampHandle(
        global::ElementTimestampMapHandle* self)
    {
        global::System.IntPtr handle = ((global::System.IntPtr)(global::System.Runtime.InteropServices.GCHandle.Alloc(((object)null))));
        (*(void**) self) = handle.ToPointer();
        return self;
    }
    
    /// <summary>
    /// Frees the handle whose value is stored in the first word, then zeroes that word. A second
    /// call would then convert a zero IntPtr and throw, so each handle must be freed exactly once.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeElementTimestampHandle(
        global::ElementTimestampMapHandle* self)
    {
        global::System.IntPtr handle = new global::System.IntPtr((*(int*) self));
        global::System.Runtime.InteropServices.GCHandle gcHandle = ((global::System.Runtime.InteropServices.GCHandle)(handle));
        gcHandle.Free();
        (*(global::System.IntPtr*) self) = default(global::System.IntPtr);
    }
    
    /// <summary>
    /// Replaces the handle's target with map; passing null leaves the handle allocated but empty.
    /// The dictionary that was the target before is no longer held by this handle.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe global::ElementTimestampMapHandle* SetElementTimestampMap(
        global::ElementTimestampMapHandle* self, 
        global::System.Collections.Generic.Dictionary<long, global::System.Tuple<global::OSIsoft.AF.Asset.AFBaseElement, global::System.DateTime>> map)
    {
        global::System.IntPtr handle = new global::System.IntPtr((*(int*) self));
        global::System.Runtime.InteropServices.GCHandle gcHandle = ((global::System.Runtime.InteropServices.GCHandle)(handle));
        gcHandle.Target = ((object)(map));
        return self;
    }

    /// <summary>
    /// Handle-to-handle form of the assignment: both handles end up targeting the same dictionary
    /// instance taken from other. Self must already hold an allocated handle.
    /// </summary>
    internal static unsafe global::ElementTimestampMapHandle* SetElementTimestampMap(
        global::ElementTimestampMapHandle* self, 
        global::ElementTimestampMapHandle* other)
    {
        global::System.IntPtr handle;
        global::System.Collections.Generic.Dictionary<long, global::System.Tuple<global::OSIsoft.AF.Asset.AFBaseElement, global::System.DateTime>> map = GetElementTimestampMap(other);
        handle = new global::System.IntPtr((*(int*) self));
        global::System.Runtime.InteropServices.GCHandle gcHandle = ((global::System.Runtime.InteropServices.GCHandle)(handle));
        gcHandle.Target = ((object)(map));
        return self;
    }

    /// <summary>
    /// Releases nothing and leaves the referenced pointer unchanged.
    /// </summary>
    internal static unsafe void DestroyFileTimeRef(
        global::DataTypes.FileTime*** self)
    {
    }
    
    /// <summary>
    /// Passes the element, seen as an ahu record, to dfn.
    /// </summary>
    internal static unsafe void DestroyElement(
        global::std.tr1.aht* self)
    {
        dfn(((global::std.tr1.ahu*)self));
    }
    
    /// <summary>
    /// An empty element vector is three zero words: first, last and end. Destroy and Tidy test the
    /// first word against zero to decide whether any storage exists.
    /// </summary>
    internal static unsafe global::std.ahs* ConstructElementVector(
        global::std.ahs* self)
    {
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
        return self;
    }
    
    /// <summary>
    /// Move-constructs: self is zeroed, then takes _Right's three words, and _Right is zeroed so
    /// that only self refers to the buffer afterwards.
    /// </summary>
    internal static unsafe global::std.ahs* ConstructElementVector(
        global::std.ahs* self, 
        global::std.ahs* _Right)
    {
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
        if ((int)self != (int)_Right)
        {
            // Self has just been zeroed, so Tidy finds no storage and only rewrites the zeros
            // before eqz is called on the two container bases.
            TidyElementVector(self);
            eqz(((global::std._Container_base0*)(self)), ((global::std._Container_base0*)(_Right)));
            (*(int*) self) = (*(int*) _Right);
            (*(int*) ((int)self + 4)) = (*(int*) ((int)_Right + 4));
            (*(int*) ((int)self + 8)) = (*(int*) ((int)_Right + 8));
            (*(int*) _Right) = default(int);
            (*(int*) ((int)_Right + 4)) = default(int);
            (*(int*) ((int)_Right + 8)) = default(int);
        }
        return self;
    }
    
    /// <summary>
    /// Appends a copy of *_Val after the last element. Word 0 holds first, word 4 holds last (one
    /// past the final element) and word 8 holds the end of capacity. Each element is 44 bytes, so
    /// last advances by 44 once the copy succeeds.
    /// </summary>
    internal static unsafe void PushBackElement(
        global::std.ahs* self, 
        global::std.tr1.aht* _Val)
    {
        global::std.tr1.aht* _Ptr;
        uint _Oldsize = ((uint)(*(int*) ((int)self + 4)));
        // _Oldsize actually holds the last pointer, so this tests first <= _Val < last, meaning
        // _Val points at an element stored in this same vector.
        bool _Inside = ((uint)_Val < _Oldsize) && ((uint)(*(int*) self) <= (uint)_Val);
        if (_Inside)
        {
            // The index is taken before any growth. For example, with first = 0x1000 and _Val =
            // 0x1058, (0x58 = 88) / 44 gives index 2.
            int _Idx = ((int)_Val - (*(int*) self)) / 44;
            // The vector is full when last equals end; dfu is then asked to make room for one more
            // element, which can move the whole buffer.
            if ((int)_Oldsize == (*(int*) ((int)self + 8)))
            {
                dfu(self, 1);
            }
            // The source is recomputed from the index and the current first word, because growth
            // may have moved the buffer and left _Val pointing at released memory. With index 2
            // and a new first of 0x3000, the source becomes 0x3058.
            global::std.tr1.aht* _Src = ((global::std.tr1.aht*)((_Idx * 44) + (*(int*) self)));
            global::std.tr1.aht* _Newptr;
            // The new element is built at last, which is read again here since growth may have
            // changed it.
            _Ptr = (*(global::std.tr1.aht**) ((int)self + 4));
            _Newptr = _Ptr;
            bool _Constructed = false;
            try
            {
                // The copy is made through dhq only when the target slot pointer is non-null.
                if (_Ptr != null)
                {
                    dhq(((global::std.tr1.ahu*)(_Ptr)), ((global::std.tr1.ahu*)(_Src)));
                }
                _Constructed = true;
            }
            finally
            {
                // If dhq throws, delete(_Newptr, _Ptr) runs and the exception carries on. The
                // increment of last sits after the try block, so the count stays unchanged.
                if (!_Constructed)
                {
                    delete(_Newptr, _Ptr);
                }
            }
            (*(int*) ((int)self + 4)) = (*(int*) ((int)self + 4)) + 44;
        }
        else
        {
            // _Val lies outside the vector, so its address stays valid through any growth and is
            // used as the source directly.
            if ((int)_Oldsize == (*(int*) ((int)self + 8)))
            {
                dfu(self, 1);
            }
            global::std.tr1.aht* _Newptr0;
            _Ptr = (*(global::std.tr1.aht**) ((int)self + 4));
            _Newptr0 = _Ptr;
            bool _Constructed0 = false;
            try
            {
                if (_Ptr != null)
                {
                    dhq(((global::std.tr1.ahu*)(_Ptr)), ((global::std.tr1.ahu*)(_Val)));
                }
                _Constructed0 = true;
            }
            finally
            {
                if (!_Constructed0)
                {
                    delete(_Newptr0, _Ptr);
                }
            }
            (*(int*) ((int)self + 4)) = (*(int*) ((int)self + 4)) + 44;
        }
    }
    
    /// <summary>
    /// When storage exists, eoh runs on the container base, dhg processes [first, last) with the
    /// allocator at offset 12, and the buffer is deleted. The words are zeroed afterwards, so a
    /// repeated call finds first == 0 and does nothing more.
    /// </summary>
    internal static unsafe void DestroyElementVector(
        global::std.ahs* self)
    {
        if ((*(int*) self) != default(int))
        {
            eoh(((global::std._Container_base0*)(self)));
            global::std._Nonscalar_ptr_iterator_tag _Cat = default(global::std._Nonscalar_ptr_iterator_tag);
            dhg((*(global::std.tr1.aht**) self), (*(global::std.tr1.aht**) ((int)self + 4)), ((global::std.ahw*)((int)self + 12)), _Cat);
            delete((*(global::std.tr1.aht**) self));
        }
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
    }
    
    /// <summary>
    /// Self-assignment is skipped, since Tidy would otherwise release the very buffer about to be
    /// taken. Otherwise self's old contents are tidied, self takes _Right's three words, and _Right
    /// is left empty.
    /// </summary>
    internal static unsafe void MoveAssignElementVector(
        global::std.ahs* self, 
        global::std.ahs* _Right)
    {
        if ((int)self != (int)_Right)
        {
            TidyElementVector(self);
            eqz(((global::std._Container_base0*)(self)), ((global::std._Container_base0*)(_Right)));
            (*(int*) self) = (*(int*) _Right);
            (*(int*) ((int)self + 4)) = (*(int*) ((int)_Right + 4));
            (*(int*) ((int)self + 8)) = (*(int*) ((int)_Right + 8));
            (*(int*) _Right) = default(int);
            (*(int*) ((int)_Right + 4)) = default(int);
            (*(int*) ((int)_Right + 8)) = default(int);
        }
    }
    
    /// <summary>
    /// Half-open test against [first, last) using unsigned addresses. With first = 0x1000 and last
    /// = 0x1058, 0x1054 is inside but 0x1058 is not.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsInsideElementVector(
        global::std.ahs* self, 
        global::std.tr1.aht* _Ptr)
    {
        return ((uint)_Ptr < (uint)(*(int*) ((int)self + 4))) && ((uint)(*(int*) self) <= (uint)_Ptr);
    }
    
    /// <summary>
    /// Performs the same teardown as DestroyElementVector. The move constructor and move assignment
    /// call it to clear self before taking another vector's words.
    /// </summary>
    internal static unsafe void TidyElementVector(
        global::std.ahs* self)
    {
        if ((*(int*) self) != default(int))
        {
            eoh(((global::std._Container_base0*)(self)));
            global::std._Nonscalar_ptr_iterator_tag _Cat = default(global::std._Nonscalar_ptr_iterator_tag);
            dhg((*(global::std.tr1.aht**) self), (*(global::std.tr1.aht**) ((int)self + 4)), ((global::std.ahw*)((int)self + 12)), _Cat);
            delete((*(global::std.tr1.aht**) self));
        }
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
    }
    
    /// <summary>
    /// Does nothing with the given range.
    /// </summary>
    internal static unsafe void OrphanElementRange(
        global::std.ahs* self, 
        global::std.tr1.aht* _First, 
        global::std.tr1.aht* _Last)
    {
    }
    
    /// <summary>
    /// Zeroes the three words of the ahy record, giving the same empty first/last/end state as an
    /// element vector.
    /// </summary>
    internal static unsafe global::std.ahy* ConstructVectorValue(
        global::std.ahy* self, 
        global::std.ahw* _Al)
    {
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
        return self;
    }
    
    internal static unsafe void DestroyVectorValue(
        global::std.ahy* self)
    {
    }
    
    /// <summary>
    /// Returns self without writing anything.
    /// </summary>
    internal static unsafe global::std.ahw* ConstructElementAllocator(
        global::std.ahw* self)
    {
        return self;
    }
    
    /// <summary>
    /// Copies nothing from _Right; self is returned as it was.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal static unsafe global::std.ahw* ConstructElementAllocator(
        global::std.ahw* self, 
        global::std.ahw* _Right)
    {
        return self;
    }
    
    /// <summary>
    /// Capacity in elements is (end - first) / 44. For example, first = 0x1000 and end = 0x10B0
    /// give 176 / 44 = 4. An empty vector gives 0.
    /// </summary>
    internal static unsafe uint ElementCapacity(
        global::std.ahs* self)
    {
        return ((uint)(((*(int*) ((int)self + 8)) - (*(int*) self)) / 44));
    }
    
    /// <summary>
    /// Writes the first word into the iterator's only word and returns the iterator.
    /// </summary>
    internal static unsafe global::std.ahz* ElementBegin(
        global::std.ahs* self, 
        global::std.ahz* _Result)
    {
        (*(int*) _Result) = (*(int*) self);
        return _Result;
    }
    
    /// <summary>
    /// Writes the last word, one past the final element, into the iterator.
    /// </summary>
    internal static unsafe global::std.ahz* ElementEnd(
        global::std.ahs* self, 
        global::std.ahz* _Result)
    {
        (*(int*) _Result) = (*(int*) ((int)self + 4));
        return _Result;
    }
    
    /// <summary>
    /// The element count is (last - first) / 44. For example, last - first = 88 gives 2 elements.
    /// </summary>
    internal static unsafe uint ElementCount(
        global::std.ahs* self)
    {
        return ((uint)(((*(int*) ((int)self + 4)) - (*(int*) self)) / 44));
    }
    
    /// <summary>
    /// Fixed upper bound on the element count. GrowElementCapacity and ElementAllocatorMaxSize use
    /// the same value.
    /// </summary>
    internal static unsafe uint ElementMaxSize(
        global::std.ahs* self)
    {
        return 97612893;
    }
    
    /// <summary>
    /// Returns _Result without writing anything into it.
    /// </summary>
    internal static unsafe global::std.ahw* GetElementAllocator(
        global::std.ahs* self, 
        global::std.ahw* _Result)
    {
        return _Result;
    }
    
    /// <summary>
    /// Hands [_First, _Last) to dhg with the vector's allocator, which lives at offset 12.
    /// </summary>
    internal static unsafe void DestroyElementRange(
        global::std.ahs* self, 
        global::std.tr1.aht* _First, 
        global::std.tr1.aht* _Last)
    {
        global::std._Nonscalar_ptr_iterator_tag _Cat = default(global::std._Nonscalar_ptr_iterator_tag);
        dhg(_First, _Last, ((global::std.ahw*)((int)self + 12)), _Cat);
    }
    
    /// <summary>
    /// Proposes a new capacity: the current capacity plus half of it, or _Count if that is larger.
    /// For example, capacity 4 gives 4/2 + 4 = 6, a _Count of 10 then gives 10, and capacity 0
    /// gives 0, so _Count wins.
    /// </summary>
    internal static unsafe uint GrowElementCapacity(
        global::std.ahs* self, 
        uint _Count)
    {
        uint _Oldcapacity;
        {
            uint _Capacity = ((uint)(((*(int*) ((int)self + 8)) - (*(int*) self)) / 44));
            // The test is written as a subtraction so that capacity + capacity/2 is never computed
            // past the cap. When growth would pass the cap, the proposal drops to 0 and the result
            // is simply _Count.
            if (97612893 - (_Capacity / 2) < _Capacity)
            {
                _Oldcapacity = 0;
            }
            else
            {
                _Oldcapacity = (_Capacity / 2) + _Capacity;
            }
        }
        uint _Newcapacity = _Oldcapacity;
        if (_Oldcapacity < _Count)
        {
            _Newcapacity = _Count;
        }
        return _Newcapacity;
    }
    
    /// <summary>
    /// Passes the buffer pointer to delete to release the whole block.
    /// </summary>
    internal static unsafe void DeallocateElements(
        global::std.ahw* self, 
        global::std.tr1.aht* _Ptr, 
        uint _Count)
    {
        delete(_Ptr);
    }
    
    /// <summary>
    /// An iterator is one word holding the raw element address; this returns that address.
    /// </summary>
    internal static unsafe global::std.tr1.aht* IteratorValue(
        global::std.ahz* self)
    {
        return (*(global::std.tr1.aht**) self);
    }
    
    /// <summary>
    /// Advances by 44 bytes, exactly one element.
    /// </summary>
    internal static unsafe global::std.ahz* IncrementIterator(
        global::std.ahz* self)
    {
        (*(int*) self) = (*(int*) self) + 44;
        return self;
    }
    
    /// <summary>
    /// Iterators differ when their stored addresses differ; no container check is made.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ConstIteratorsDiffer(
        global::std.ahr* self, 
        global::std.ahr* _Right)
    {
        return !((*(int*) self) == (*(int*) _Right));
    }
    
    /// <summary>
    /// Obtains storage for _Count elements from dhi, passing a zero second argument.
    /// </summary>
    internal static unsafe global::std.tr1.aht* AllocateElements(
        global::std.ahw* self, 
        uint _Count)
    {
        return dhi(_Count, default(int));
    }
    
    internal static unsafe uint ElementAllocatorMaxSize(
        global::std.ahw* self)
    {
        return 97612893;
    }
    
    /// <summary>
    /// Only the element pointer is stored in the iterator's word.
    /// </summary>
    internal static unsafe global::std.ahz* ConstructIterator(
        global::std.ahz* self, 
        global::std.tr1.aht* _Parg, 
        global::std._Container_base0* _Pvector)
    {
        (*(global::std.tr1.aht**) self) = _Parg;
        return self;
    }
    
    internal static unsafe global::std.tr1.aht* ConstIteratorValue(
        global::std.ahr* self)
    {
        return (*(global::std.tr1.aht**) self);
    }
    
    /// <summary>
    /// Moves the const iterator forward by one 44-byte element.
    /// </summary>
    internal static unsafe global::std.ahr* IncrementConstIterator(
        global::std.ahr* self)
    {
        (*(int*) self) = (*(int*) self) + 44;
        return self;
    }
    
    /// <summary>
    /// Equal when both iterators hold the same address.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ConstIteratorsEqual(
        global::std.ahr* self, 
        global::std.ahr* _Right)
    {
        return (*(int*) self) == (*(int*) _Right);
    }
    
    internal static unsafe global::std.ahr* ConstructConstIterator(
        global::std.ahr* self, 
        global::std.tr1.aht* _Parg, 
        global::std._Container_base0* _Pvector)
    {
        (*(global::std.tr1.aht**) self) = _Parg;
        return self;
    }
    
    /// <summary>
    /// Performs no action.
    /// </summary>
    internal static unsafe void ReleaseConstIterator(
        global::std.ahr* self, 
        global::std.ahr* _Right)
    {
    }
    
    internal static unsafe global::std.ahs* ForwardElementVector(
        global::std.ahs* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe global::std.tr1.aht* ForwardElementValue(
        global::std.tr1.aht* _Val)
    {
        return _Val;
    }
    
    internal static unsafe global::std.tr1.aht* ForwardElementPointer(
        global::std.tr1.aht* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Copy-constructs *_Src into _Pdest through dhq when _Pdest is non-null. If dhq throws, the
    /// finally block calls delete(_Ptr, _Pdest) before the exception leaves.
    /// </summary>
    internal static unsafe void ConstructElementAt(
        global::std.ahw* _Alval, 
        global::std.tr1.aht* _Pdest, 
        global::std.tr1.aht* _Src)
    {
        global::std.tr1.aht* _Ptr = _Pdest;
        bool _Constructed = false;
        try
        {
            if (_Pdest != null)
            {
                dhq(((global::std.tr1.ahu*)(_Pdest)), ((global::std.tr1.ahu*)(_Src)));
            }
            _Constructed = true;
        }
        finally
        {
            if (!_Constructed)
            {
                delete(_Ptr, _Pdest);
            }
        }
    }
    
    /// <summary>
    /// Always returns false, so any two allocators of this type are treated as interchangeable.
    /// ElementAllocatorsMatch agrees by always returning true.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ElementAllocatorsDiffer(
        global::std.ahw* _Left, 
        global::std.ahw* _Right)
    {
        return false;
    }
    
    /// <summary>
    /// Passes [_First, _Last) and the destination _Ptr to dhv, together with the vector's allocator
    /// at offset 12, and returns whatever dhv returns.
    /// </summary>
    internal static unsafe global::std.tr1.aht* MoveElements(
        global::std.ahs* self, 
        global::std.tr1.aht* _First, 
        global::std.tr1.aht* _Last, 
        global::std.tr1.aht* _Ptr)
    {
        global::std._Nonscalar_ptr_iterator_tag _Cat = default(global::std._Nonscalar_ptr_iterator_tag);
        return dhv(_First, _Last, _Ptr, ((global::std.ahw*)((int)self + 12)), default(int), _Cat);
    }
    
    internal static unsafe void DestroyElements(
        global::std.tr1.aht* _First, 
        global::std.tr1.aht* _Last, 
        global::std.ahw* _Al)
    {
        global::std._Nonscalar_ptr_iterator_tag _Cat = default(global::std._Nonscalar_ptr_iterator_tag);
        dhg(_First, _Last, _Al, _Cat);
    }
    
    /// <summary>
    /// Forwards the range and destination to dhh with a nonscalar pointer tag and returns dhh's
    /// result.
    /// </summary>
    internal static unsafe global::std.tr1.aht* CopyElements(
        global::std.tr1.aht* _First, 
        global::std.tr1.aht* _Last, 
        global::std.tr1.aht* _Dest)
    {
        global::std._Nonscalar_ptr_iterator_tag _Cat = default(global::std._Nonscalar_ptr_iterator_tag);
        return dhh(_First, _Last, _Dest, _Cat);
    }
    
    /// <summary>
    /// Same guarded construction as ConstructElementAt: dhq copies *_Val into _Ptr when it is
    /// non-null, and a throw leads to delete(_Ptr0, _Ptr).
    /// </summary>
    internal static unsafe void ConstructElement(
        global::std.ahw* _Alval, 
        global::std.tr1.aht* _Ptr, 
        global::std.tr1.aht* _Val)
    {
        global::std.tr1.aht* _Ptr0 = _Ptr;
        bool _Constructed = false;
        try
        {
            if (_Ptr != null)
            {
                dhq(((global::std.tr1.ahu*)(_Ptr)), ((global::std.tr1.ahu*)(_Val)));
            }
            _Constructed = true;
        }
        finally
        {
            if (!_Constructed)
            {
                delete(_Ptr0, _Ptr);
            }
        }
    }
    
    /// <summary>
    /// Unlike the guarded forms, dhq is called directly with no null test, so self must point at
    /// writable storage.
    /// </summary>
    internal static unsafe global::std.tr1.aht* CopyConstructElement(
        global::std.tr1.aht* self, 
        global::std.tr1.aht* _Right)
    {
        dhq(((global::std.tr1.ahu*)(self)), ((global::std.tr1.ahu*)(_Right)));
        return self;
    }
    
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ElementAllocatorsMatch(
        global::std.ahw* _Left, 
        global::std.ahw* _Right)
    {
        return true;
    }
    
    /// <summary>
    /// Same call as MoveElements, but uses the allocator the caller passes in rather than the one
    /// at offset 12.
    /// </summary>
    internal static unsafe global::std.tr1.aht* CopyElementsWithAllocator(
        global::std.tr1.aht* _First, 
        global::std.tr1.aht* _Last, 
        global::std.tr1.aht* _Dest, 
        global::std.ahw* _Al)
    {
        global::std._Nonscalar_ptr_iterator_tag _Cat = default(global::std._Nonscalar_ptr_iterator_tag);
        return dhv(_First, _Last, _Dest, _Al, default(int), _Cat);
    }
    
    /// <summary>
    /// Always returns the nonscalar tag, whatever range is passed.
    /// </summary>
    internal static unsafe global::std._Nonscalar_ptr_iterator_tag GetElementIteratorCategory(
        global::std.tr1.aht* _First, 
        global::std.tr1.aht* _Last)
    {
        return default(global::std._Nonscalar_ptr_iterator_tag);
    }
    
    internal static unsafe global::std.tr1.ahu* ForwardElementData(
        global::std.tr1.ahu* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Returns null without reading self.
    /// </summary>
    internal static unsafe global::std.tr1.aht* NullElement(
        global::std.tr1.aht* self)
    {
        return null;
    }
    
    /// <summary>
    /// Hands _Pdest, seen as an ahu record, to dfn.
    /// </summary>
    internal static unsafe void DestroyElementAt(
        global::std.ahw* _Alval, 
        global::std.tr1.aht* _Pdest)
    {
        dfn(((global::std.tr1.ahu*)(_Pdest)));
    }
    
    internal static unsafe global::std.tr1.aht* ForwardElementSource(
        global::std.tr1.aht* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe global::std.tr1.ahv* ForwardSharedPair(
        global::std.tr1.ahv* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe void DestroyElementWithAllocator(
        global::std.ahw* _Alval, 
        global::std.tr1.aht* _Ptr)
    {
        dfn(((global::std.tr1.ahu*)(_Ptr)));
    }
    
    /// <summary>
    /// Assigns a two-part record. The SharedPointerBase at offset 0 goes through eus and the word
    /// at offset 8 is copied. The same two steps then repeat for the second entry, which starts at
    /// offset 12, so its plain word sits at offset 20.
    /// </summary>
    internal static unsafe global::std.tr1.ahv* AssignSharedPair(
        global::std.tr1.ahv* self, 
        global::std.tr1.ahv* _Right)
    {
        eus(((global::std.tr1.SharedPointerBase*)(self)), ((global::std.tr1.SharedPointerBase*)(_Right)));
        (*(int*) ((int)self + 8)) = (*(int*) ((int)_Right + 8));
        global::std.tr1.aeb* _Second;
        global::std.tr1.aeb* _RightSecond;
        _RightSecond = ((global::std.tr1.aeb*)((int)_Right + 12));
        _Second = ((global::std.tr1.aeb*)((int)self + 12));
        eus(((global::std.tr1.SharedPointerBase*)(_Second)), ((global::std.tr1.SharedPointerBase*)(_RightSecond)));
        (*(int*) ((int)_Second + 8)) = (*(int*) ((int)_RightSecond + 8));
        return self;
    }
    
    internal static unsafe void DestroyElementValue(
        global::std.tr1.aht* _Ptr)
    {
        dfn(((global::std.tr1.ahu*)(_Ptr)));
    }
    
    /// <summary>
    /// Calls dfn, then deletes self only when bit 0 of _Flags is set. For example, flags 1 gives
    /// dfn followed by delete, while flags 0 or 2 give dfn only. The original address is returned
    /// either way.
    /// </summary>
    internal static unsafe void* DeleteElement(
        global::std.tr1.aht* self, 
        uint _Flags)
    {
        dfn(((global::std.tr1.ahu*)(self)));
        if ((_Flags & 1u) != 0u)
        {
            delete(self);
        }
        return self;
    }
    
    /// <summary>
    /// eus assigns the shared-pointer part, then the plain word at offset 8 is copied across.
    /// </summary>
    internal static unsafe void AssignColumnName(
        global::DataTypes.ColumnName* _Tx, 
        global::DataTypes.ColumnName* _Sx)
    {
        eus(((global::std.tr1.SharedPointerBase*)_Tx), ((global::std.tr1.SharedPointerBase*)_Sx));
        (*(int*) ((int)_Tx + 8)) = (*(int*) ((int)_Sx + 8));
    }
    
    /// <summary>
    /// Same two-step assignment as AssignColumnName, returning self so calls can be chained.
    /// </summary>
    internal static unsafe global::std.tr1.aeb* AssignSharedEntry(
        global::std.tr1.aeb* self, 
        global::std.tr1.aeb* _Right)
    {
        eus(((global::std.tr1.SharedPointerBase*)(self)), ((global::std.tr1.SharedPointerBase*)(_Right)));
        (*(int*) ((int)self + 8)) = (*(int*) ((int)_Right + 8));
        return self;
    }
    
    /// <summary>
    /// Reinterprets the slot as an aic record and passes it to dik.
    /// </summary>
    internal static unsafe void ReleaseIterSlot(
        global::std.tr1.aia* self)
    {
        dik(((global::std.tr1.aic*)self));
    }
    
    /// <summary>
    /// Takes _Right's two words and zeroes both in _Right without changing any count. The single
    /// reference therefore moves to self.
    /// </summary>
    internal static unsafe global::std.tr1.RowIterRef* MoveConstructRowIterRef(
        global::std.tr1.RowIterRef* self, 
        global::std.tr1.aia* _Right, 
        void** _Unused)
    {
        (*(global::System.IntPtr*) self) = (*(global::System.IntPtr*) _Right);
        (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
        (*(global::std.tr1._Ref_count_base**) _Right) = default(global::std.tr1._Ref_count_base*);
        (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = default(global::std.tr1._Ref_count_base*);
        return self;
    }
    
    internal static unsafe global::std.tr1.aia* ConstructIterSlot(
        global::std.tr1.aia* self)
    {
        (*(global::System.IntPtr*) self) = default(global::System.IntPtr);
        (*(global::System.IntPtr*) ((int)self + 4)) = default(global::System.IntPtr);
        return self;
    }
    
    /// <summary>
    /// Move-constructs by zeroing self and then swapping, so _Right is left with two zero words. If
    /// both pointers are equal, the record ends up zeroed.
    /// </summary>
    internal static unsafe global::std.tr1.aia* ConstructIterSlot(
        global::std.tr1.aia* self, 
        global::std.tr1.aia* _Right)
    {
        (*(global::System.IntPtr*) self) = default(global::System.IntPtr);
        (*(global::System.IntPtr*) ((int)self + 4)) = default(global::System.IntPtr);
        if ((int)self != (int)_Right)
        {
            global::AfRdsa.GetDrEavIter* held;
            global::std.tr1._Ref_count_base* _Rx = (*(global::std.tr1._Ref_count_base**) ((int)self + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = _Rx;
            held = (*(global::AfRdsa.GetDrEavIter**) self);
            (*(global::AfRdsa.GetDrEavIter**) self) = (*(global::AfRdsa.GetDrEavIter**) _Right);
            (*(global::AfRdsa.GetDrEavIter**) _Right) = held;
        }
        return self;
    }
    
    /// <summary>
    /// Returns the address 12 bytes into the record; nothing is read.
    /// </summary>
    internal static unsafe global::AfRdsa.GetDrEavIter* GetIterPayload(
        global::std.tr1.aig* self)
    {
        return ((global::AfRdsa.GetDrEavIter*)((int)self + 12));
    }
    
    /// <summary>
    /// Zeroes both words of the holder, giving an empty pointer and an empty count.
    /// </summary>
    internal static unsafe global::std.tr1.aic* ConstructIterHolder(
        global::std.tr1.aic* self)
    {
        (*(global::System.IntPtr*) self) = default(global::System.IntPtr);
        (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = default(global::std.tr1._Ref_count_base*);
        return self;
    }
    
    /// <summary>
    /// Same zero-then-swap move as ConstructIterSlot, applied to aic holders.
    /// </summary>
    internal static unsafe global::std.tr1.aic* ConstructIterHolder(
        global::std.tr1.aic* self, 
        global::std.tr1.aic* _Right)
    {
        (*(global::System.IntPtr*) self) = default(global::System.IntPtr);
        (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = default(global::std.tr1._Ref_count_base*);
        if ((int)self != (int)_Right)
        {
            global::AfRdsa.GetDrEavIter* held;
            global::std.tr1._Ref_count_base* _Rx = (*(global::std.tr1._Ref_count_base**) ((int)self + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = _Rx;
            held = (*(global::AfRdsa.GetDrEavIter**) self);
            (*(global::AfRdsa.GetDrEavIter**) self) = (*(global::AfRdsa.GetDrEavIter**) _Right);
            (*(global::AfRdsa.GetDrEavIter**) _Right) = held;
        }
        return self;
    }
    
    /// <summary>
    /// Exchanges the count pointers at offset 4 and the iterator pointers at offset 0, doing
    /// nothing when both arguments name the same holder.
    /// </summary>
    internal static unsafe void SwapDistinctIterHolders(
        global::std.tr1.aic* self, 
        global::std.tr1.aic* _Right)
    {
        if ((int)self != (int)_Right)
        {
            global::AfRdsa.GetDrEavIter* held;
            global::std.tr1._Ref_count_base* _Rx = (*(global::std.tr1._Ref_count_base**) ((int)self + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
            (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = _Rx;
            held = (*(global::AfRdsa.GetDrEavIter**) self);
            (*(global::AfRdsa.GetDrEavIter**) self) = (*(global::AfRdsa.GetDrEavIter**) _Right);
            (*(global::AfRdsa.GetDrEavIter**) _Right) = held;
        }
    }
    
    /// <summary>
    /// Unconditional form of SwapDistinctIterHolders; a self-swap still leaves the holder intact.
    /// </summary>
    internal static unsafe void SwapIterHolders(
        global::std.tr1.aic* self, 
        global::std.tr1.aic* _Right)
    {
        global::AfRdsa.GetDrEavIter* held;
        global::std.tr1._Ref_count_base* _Rx = (*(global::std.tr1._Ref_count_base**) ((int)self + 4));
        (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
        (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = _Rx;
        held = (*(global::AfRdsa.GetDrEavIter**) self);
        (*(global::AfRdsa.GetDrEavIter**) self) = (*(global::AfRdsa.GetDrEavIter**) _Right);
        (*(global::AfRdsa.GetDrEavIter**) _Right) = held;
    }
    
    internal static unsafe global::AfRdsa.EavRetrievalType* ForwardRetrievalType(
        global::AfRdsa.EavRetrievalType* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe global::std.tr1.ConstRefHolder* ForwardConstRefHolder(
        global::std.tr1.ConstRefHolder* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe global::std.VectorBuffer* ForwardVectorBuffer(
        global::std.VectorBuffer* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe global::AfRdsa.EaSdkObjectListHolder* ForwardAttributeListHolder(
        global::AfRdsa.EaSdkObjectListHolder* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe global::AfRdsa.DrEavOnErrorBehavior* ForwardErrorBehavior(
        global::AfRdsa.DrEavOnErrorBehavior* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe global::std.tr1.eg* ForwardTag(
        global::std.tr1.eg* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe char** ForwardCharPointer(
        char** _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe bool* ForwardFlag(
        bool* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Passes the new pointer and count to djl, treating the slot as an aic record.
    /// </summary>
    internal static unsafe void ResetIterSlot(
        global::std.tr1.aia* self, 
        global::AfRdsa.GetDrEavIter* _Px, 
        global::std.tr1._Ref_count_base* _Rx)
    {
        djl(((global::std.tr1.aic*)(self)), _Px, _Rx);
    }
    
    internal static unsafe global::std.tr1.aia* ForwardIterSlot(
        global::std.tr1.aia* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Copies both words out of _Right and then zeroes them there. Reference ownership moves to the
    /// handle and no count changes.
    /// </summary>
    internal static unsafe global::std.tr1.RowIterHandle* MoveConstructRowIterHandle(
        global::std.tr1.RowIterHandle* self, 
        global::std.tr1.aic* _Right)
    {
        (*(global::System.IntPtr*) self) = (*(global::System.IntPtr*) _Right);
        (*(global::std.tr1._Ref_count_base**) ((int)self + 4)) = (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4));
        (*(global::std.tr1._Ref_count_base**) _Right) = default(global::std.tr1._Ref_count_base*);
        (*(global::std.tr1._Ref_count_base**) ((int)_Right + 4)) = default(global::std.tr1._Ref_count_base*);
        return self;
    }
    
    internal static unsafe global::std.tr1.aic* ForwardIterHolder(
        global::std.tr1.aic* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Swaps two iterator pointers through a temporary; the iterators themselves are untouched.
    /// </summary>
    internal static unsafe void SwapIterPointers(
        global::AfRdsa.GetDrEavIter** _Left, 
        global::AfRdsa.GetDrEavIter** _Right)
    {
        global::AfRdsa.GetDrEavIter* held = (*(global::AfRdsa.GetDrEavIter**) _Left);
        (*(global::AfRdsa.GetDrEavIter**) _Left) = (*(global::AfRdsa.GetDrEavIter**) _Right);
        (*(global::AfRdsa.GetDrEavIter**) _Right) = held;
    }
    
    internal static unsafe global::AfRdsa.GetDrEavIter** ForwardIterPointer(
        global::AfRdsa.GetDrEavIter** _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// True only when the value is not good and its Value is an Exception. A bad value holding any
    /// other object returns false, and so does a good value holding an Exception.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsErrorValue(
        global::OSIsoft.AF.Asset.AFValue value)
    {
        return !value.IsGood && value.Value is global::System.Exception;
    }
    
    /// <summary>
    /// Zeroes the three words, giving the same empty first/last/end layout as the element vector
    /// but with 4-byte entries.
    /// </summary>
    internal static unsafe global::std.RangeAllocator* ConstructIndexVector(
        global::std.RangeAllocator* self)
    {
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
        return self;
    }
    
    /// <summary>
    /// Index entries are plain uints, so no per-entry teardown runs. eoh is called and the buffer
    /// is deleted only when first is non-zero, then all three words are zeroed.
    /// </summary>
    internal static unsafe void DestroyIndexVector(
        global::std.RangeAllocator* self)
    {
        if ((*(int*) self) != default(int))
        {
            eoh(((global::std._Container_base0*)(self)));
            delete((*(uint**) self));
        }
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
    }
    
    /// <summary>
    /// The entry address is first + pos * 4, with no range check, so pos must stay below
    /// IndexCount. For example, pos 3 gives first + 12.
    /// </summary>
    internal static unsafe uint* IndexAt(
        global::std.RangeAllocator* self, 
        uint _Pos)
    {
        return (uint*)(((int)(_Pos * 4)) + (*(int*) self));
    }
    
    internal static unsafe uint* MutableIndexAt(
        global::std.RangeAllocator* self, 
        uint _Pos)
    {
        return (uint*)(((int)(_Pos * 4)) + (*(int*) self));
    }
    
    /// <summary>
    /// Same push-back scheme as PushBackElement, but with 4-byte entries, copying by plain
    /// assignment and growing through dju. An entry taken from inside the vector is re-addressed
    /// after growth.
    /// </summary>
    internal static unsafe void PushBackIndex(
        global::std.RangeAllocator* self, 
        uint* _Val)
    {
        uint* _Ptr;
        uint _Oldsize = ((uint)(*(int*) ((int)self + 4)));
        bool _Inside = ((uint)_Val < _Oldsize) && ((uint)(*(int*) self) <= (uint)_Val);
        if (_Inside)
        {
            // The shift by 2 divides by the entry size. For example, with first = 0x2000 and _Val
            // = 0x200C, 12 >> 2 gives index 3.
            int _Idx = ((int)_Val - (*(int*) self)) >> 2;
            if ((int)_Oldsize == (*(int*) ((int)self + 8)))
            {
                dju(self, 1);
            }
            // The source is rebuilt from the index because dju may have moved the buffer, leaving
            // _Val pointing at released memory.
            uint* _Src = ((uint*)((_Idx * 4) + (*(int*) self)));
            uint* _Newptr;
            _Ptr = (*(uint**) ((int)self + 4));
            _Newptr = _Ptr;
            bool _Constructed = false;
            try
            {
                if (_Ptr != null)
                {
                    (*(uint*) _Ptr) = (*(uint*) _Src);
                }
                _Constructed = true;
            }
            finally
            {
                if (!_Constructed)
                {
                    // Runs only if construction did not finish; last is not advanced in that case.
                    delete(_Newptr, _Ptr);
                }
            }
            (*(int*) ((int)self + 4)) = (*(int*) ((int)self + 4)) + 4;
        }
        else
        {
            // The value lies outside the vector, so its address stays valid even if dju moves the
            // buffer.
            if ((int)_Oldsize == (*(int*) ((int)self + 8)))
            {
                dju(self, 1);
            }
            uint* _Newptr0;
            _Ptr = (*(uint**) ((int)self + 4));
            _Newptr0 = _Ptr;
            bool _Constructed0 = false;
            try
            {
                if (_Ptr != null)
                {
                    (*(uint*) _Ptr) = (*(uint*) _Val);
                }
                _Constructed0 = true;
            }
            finally
            {
                if (!_Constructed0)
                {
                    delete(_Newptr0, _Ptr);
                }
            }
            (*(int*) ((int)self + 4)) = (*(int*) ((int)self + 4)) + 4;
        }
    }
    
    /// <summary>
    /// Unsigned half-open test of _Ptr against [first, last) of the index vector.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsInsideIndexVector(
        global::std.RangeAllocator* self, 
        uint* _Ptr)
    {
        return ((uint)_Ptr < (uint)(*(int*) ((int)self + 4))) && ((uint)(*(int*) self) <= (uint)_Ptr);
    }
    
    /// <summary>
    /// Same teardown as DestroyIndexVector: the buffer is released only when it exists, and all
    /// three words are zeroed either way.
    /// </summary>
    internal static unsafe void TidyIndexVector(
        global::std.RangeAllocator* self)
    {
        if ((*(int*) self) != default(int))
        {
            eoh(((global::std._Container_base0*)(self)));
            delete((*(uint**) self));
        }
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
    }
    
    internal static unsafe void OrphanIndexRange(
        global::std.RangeAllocator* self, 
        uint* _First, 
        uint* _Last)
    {
    }
    
    /// <summary>
    /// Zeroes the three words of the aim record without reading _Al.
    /// </summary>
    internal static unsafe global::std.aim* ConstructEntryVector(
        global::std.aim* self, 
        global::std.Allocator* _Al)
    {
        (*(int*) self) = default(int);
        (*(int*) ((int)self + 4)) = default(int);
        (*(int*) ((int)self + 8)) = default(int);
        return self;
    }
    
    internal static unsafe void DestroyEntryVectorValue(
        global::std.aim* self)
    {
    }
    
    /// <summary>
    /// Returns self without writing anything.
    /// </summary>
    internal static unsafe global::std.Allocator* ConstructIndexAllocator(
        global::std.Allocator* self)
    {
        return self;
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    internal static unsafe global::std.Allocator* ConstructIndexAllocator(
        global::std.Allocator* self, 
        global::std.Allocator* _Right)
    {
        return self;
    }
    
    /// <summary>
    /// Capacity in entries is (end - first) &gt;&gt; 2. For example, a 32-byte span gives 8.
    /// </summary>
    internal static unsafe uint IndexCapacity(
        global::std.RangeAllocator* self)
    {
        return ((uint)(((*(int*) ((int)self + 8)) - (*(int*) self)) >> 2));
    }
    
    /// <summary>
    /// Count in entries is (last - first) &gt;&gt; 2.
    /// </summary>
    internal static unsafe uint IndexCount(
        global::std.RangeAllocator* self)
    {
        return ((uint)(((*(int*) ((int)self + 4)) - (*(int*) self)) >> 2));
    }
    
    /// <summary>
    /// Fixed cap on the number of entries, shared with GrowIndexCapacity and IndexAllocatorMaxSize.
    /// </summary>
    internal static unsafe uint IndexMaxSize(
        global::std.RangeAllocator* self)
    {
        return 1073741823;
    }
    
    /// <summary>
    /// Does nothing for the given range.
    /// </summary>
    internal static unsafe void DestroyIndexRange(
        global::std.RangeAllocator* self, 
        uint* _First, 
        uint* _Last)
    {
    }
    
    /// <summary>
    /// Same growth rule as GrowElementCapacity but with the index cap. For example, capacity 8
    /// proposes 8/2 + 8 = 12, and a larger _Count replaces that.
    /// </summary>
    internal static unsafe uint GrowIndexCapacity(
        global::std.RangeAllocator* self, 
        uint _Count)
    {
        uint _Oldcapacity;
        {
            uint _Capacity = ((uint)(((*(int*) ((int)self + 8)) - (*(int*) self)) >> 2));
            // Checked by subtraction so that capacity + capacity/2 is never computed past the cap;
            // if it would pass, the result falls back to _Count.
            if (1073741823 - (_Capacity / 2) < _Capacity)
            {
                _Oldcapacity = 0;
            }
            else
            {
                _Oldcapacity = (_Capacity / 2) + _Capacity;
            }
        }
        uint _Newcapacity = _Oldcapacity;
        if (_Oldcapacity < _Count)
        {
            _Newcapacity = _Count;
        }
        return _Newcapacity;
    }
    
    /// <summary>
    /// Passes only the pointer to delete, which releases the whole index buffer.
    /// </summary>
    internal static unsafe void DeallocateIndices(
        global::std.Allocator* self, 
        uint* _Ptr, 
        uint _Count)
    {
        delete(_Ptr);
    }
    
    /// <summary>
    /// Gets room for _Count entries from dkp, passing a zero second argument.
    /// </summary>
    internal static unsafe uint* AllocateIndices(
        global::std.Allocator* self, 
        uint _Count)
    {
        return dkp(_Count, default(int));
    }
    
    internal static unsafe uint IndexAllocatorMaxSize(
        global::std.Allocator* self)
    {
        return 1073741823;
    }
    
    /// <summary>
    /// Returns the same pointer it receives.
    /// </summary>
    internal static unsafe uint* ForwardIndex(
        uint* _Val)
    {
        return _Val;
    }
}
