/*
 * Low-level helpers over native memory layouts for a data-access layer. They reset, free and count
 * wide strings and fixed 36-byte column records held in three-pointer vectors, and they move or
 * swap two-field reference holders. They also peek at and push back characters in a character
 * stream buffer. Each string reset frees heap storage only when the capacity field is 8 or more,
 * then restores the empty inline state, so a later reset of the same string does nothing harmful.
 * Managed helpers build a schema table, map .NET types to and from common type IDs, write strings
 * and GUIDs with a BinaryWriter, and read or set objects behind GCHandles stored in native slots.
 */
using System;

internal partial class Module1 {
    /// <summary>
    /// Walks [_First, _Last) one string at a time and returns each to the empty inline state; _Al
    /// is not used. The guard before the do-while matters: a do-while alone would reset _First even
    /// for an empty range.
    /// </summary>
    internal static unsafe void DestroyRange(std.BasicString* _First, std.BasicString* _Last, std.NativeAllocator* _Al) {
        std.BasicString* _Next = _First;
        if (_First != _Last) {
            do
            {
                // A capacity of 8 or more means the characters live in a separate heap block
                // reached through _Bx._Ptr. Below that they sit in the inline _Bx._Buf, and
                // nothing is freed.
                if (8 <= _Next->_Myres){
                    delete(_Next->_Bx._Ptr);
                }
                // Capacity 7, size 0 and a terminator in the first inline slot form the empty
                // state, so a second reset of the same string skips the delete above.
                _Next->_Myres = 7;
                _Next->_Mysize = 0;
                _Next->_Bx._Buf[0] = '\0';
                _Next = _Next + 1;
            } while (_Next != _Last);
        }
    }

    /// <summary>
    /// Returns a default tag without reading either pointer; its type only selects the tagged
    /// overload, DestroyRangeTagged.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag MakeNonscalarIteratorTag(std.BasicString* _First1, std.BasicString* _First2) {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return tag;
    }

    /// <summary>
    /// Same loop as DestroyRange but advances _First itself; the tag parameter is never read.
    /// </summary>
    internal static unsafe void DestroyRangeTagged(std.BasicString* _First, std.BasicString* _Last, std.NativeAllocator* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003) {
        if (_First != _Last) {
            do
            {
                if (8 <= _First->_Myres){
                    delete(_First->_Bx._Ptr);
                }
                _First->_Myres = 7;
                _First->_Mysize = 0;
                _First->_Bx._Buf[0] = '\0';
                _First = _First + 1;
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// Resets one string in place; the allocator pointer is ignored. ResetElementWithAllocator and
    /// ResetElementSlot repeat the same three steps.
    /// </summary>
    internal static unsafe void ResetElement(std.NativeAllocator* _Alval, std.BasicString* _Pdest) {
        if (8 <= _Pdest->_Myres){
            delete(_Pdest->_Bx._Ptr);
        }
        _Pdest->_Myres = 7;
        _Pdest->_Mysize = 0;
        _Pdest->_Bx._Buf[0] = '\0';
    }

    internal static unsafe void ResetElementWithAllocator(std.NativeAllocator* _Al, std.BasicString* _Ptr) {
        if (8 <= _Ptr->_Myres){
            delete(_Ptr->_Bx._Ptr);
        }
        _Ptr->_Myres = 7;
        _Ptr->_Mysize = 0;
        _Ptr->_Bx._Buf[0] = '\0';
    }

    internal static unsafe void ResetElementSlot(std.BasicString* _Ptr) {
        if (8 <= _Ptr->_Myres){
            delete(_Ptr->_Bx._Ptr);
        }
        _Ptr->_Myres = 7;
        _Ptr->_Mysize = 0;
        _Ptr->_Bx._Buf[0] = '\0';
    }

    /// <summary>
    /// Resets the string, then frees the object itself only when bit 0 of _Flags is set. For
    /// example, _Flags 1 or 3 frees it, while 0 or 2 leaves it allocated. The same pointer is
    /// returned either way.
    /// </summary>
    internal static unsafe void* ResetAndFreeElement(std.BasicString* _This, uint _Flags) {
        if (8 <= _This->_Myres){
            delete(_This->_Bx._Ptr);
        }
        _This->_Myres = 7;
        _This->_Mysize = 0;
        _This->_Bx._Buf[0] = '\0';
        if ((_Flags & 1) != 0){
            delete(_This);
        }
        return _This;
    }

    /// <summary>
    /// The prefix is str.Length, the count of UTF-16 chars taken before encoding, written as a
    /// 4-byte unsigned value. The encoded bytes follow with no terminator. A null str throws from
    /// GetBytes before anything is written.
    /// </summary>
    internal static void WriteLengthPrefixedString2(System.IO.BinaryWriter w, string str, System.Text.Encoding streamEncoding) {
        var bytes = streamEncoding.GetBytes(str);
        w.Write((uint)str.Length); //Write length
        w.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// ToByteArray gives 16 bytes with the first three fields in little-endian order, so the stream
    /// holds that layout rather than the textual order of the GUID. The ref argument is not
    /// changed.
    /// </summary>
    internal static void WriteGuid(System.IO.BinaryWriter w, ref System.Guid guid) {
        var bytes = guid.ToByteArray();
        w.Write(bytes, 0, 16);
    }

    /// <summary>
    /// Clears _This first, then swaps, so _This ends with _Right's pointer and control block and
    /// _Right ends empty: a move that leaves the reference count as it was. If both arguments are
    /// the same holder, it is simply left empty.
    /// </summary>
    internal static unsafe std.tr1.SharedPointerBase* ResetAndSwapJt(std.tr1.SharedPointerBase* _This, std.tr1.SharedPointerBase* _Right) {
        _This->_Ptr = default(char*);
        _This->_Rep = null;
        if (_This != _Right) {
            char* _Tmp0;
            std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
            _This->_Rep = _Right->_Rep;
            _Right->_Rep = _Tmp1;
            _Tmp0 = _This->_Ptr;
            _This->_Ptr = _Right->_Ptr;
            _Right->_Ptr = _Tmp0;
        }
        return _This;
    }

    /// <summary>
    /// Plain swap of both fields with no self check; swapping a holder with itself leaves it as it
    /// was, and no count changes.
    /// </summary>
    internal static unsafe void SwapJtPair(std.tr1.SharedPointerBase* _This, std.tr1.SharedPointerBase* _Other) {
        char* _Tmp0;
        std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
        _This->_Rep = _Other->_Rep;
        _Other->_Rep = _Tmp1;
        _Tmp0 = _This->_Ptr;
        _This->_Ptr = _Other->_Ptr;
        _Other->_Ptr = _Tmp0;
    }

    /// <summary>
    /// Same move as ResetAndSwapJt, for the ReferenceCounted holder type.
    /// </summary>
    internal static unsafe std.tr1.ReferenceCounted* ResetAndSwapMm(std.tr1.ReferenceCounted* _This, std.tr1.ReferenceCounted* _Right) {
        _This->_Ptr = default(char*);
        _This->_Rep = null;
        if (_This != _Right) {
            char* _Tmp0;
            std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
            _This->_Rep = _Right->_Rep;
            _Right->_Rep = _Tmp1;
            _Tmp0 = _This->_Ptr;
            _This->_Ptr = _Right->_Ptr;
            _Right->_Ptr = _Tmp0;
        }
        return _This;
    }

    internal static unsafe void SwapMmPair(std.tr1.ReferenceCounted* _This, std.tr1.ReferenceCounted* _Right) {
        char* _Tmp0;
        std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
        _This->_Rep = _Right->_Rep;
        _Right->_Rep = _Tmp1;
        _Tmp0 = _This->_Ptr;
        _This->_Ptr = _Right->_Ptr;
        _Right->_Ptr = _Tmp0;
    }

    /// <summary>
    /// Same swap as SwapMmPair, skipped when both pointers name one holder.
    /// </summary>
    internal static unsafe void SwapMmIfDifferent(std.tr1.ReferenceCounted* _This, std.tr1.ReferenceCounted* _Right) {
        if (_This != _Right) {
            char* _Tmp0;
            std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
            _This->_Rep = _Right->_Rep;
            _Right->_Rep = _Tmp1;
            _Tmp0 = _This->_Ptr;
            _This->_Ptr = _Right->_Ptr;
            _Right->_Ptr = _Tmp0;
        }
    }

    /// <summary>
    /// Returns its argument unchanged; IdentityJtAlt, IdentityMm, IdentityCharPointer and the other
    /// Identity helpers do the same for their types.
    /// </summary>
    internal static unsafe std.tr1.SharedPointerBase* IdentityJt(std.tr1.SharedPointerBase* _Arg) {
        return _Arg;
    }

    internal static unsafe std.tr1.SharedPointerBase* IdentityJtAlt(std.tr1.SharedPointerBase* _Arg) {
        return _Arg;
    }

    internal static unsafe std.tr1.ReferenceCounted* IdentityMm(std.tr1.ReferenceCounted* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Swaps the two pointer values, not the characters they point to.
    /// </summary>
    internal static unsafe void SwapCharPointers(char** _Left, char** _Right) {
        char* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    internal static unsafe char** IdentityCharPointer(char** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Only writes nulls, and nothing held before is released, so call it only on fresh or already
    /// released storage. ClearJt does the same for the other holder type.
    /// </summary>
    internal static unsafe std.tr1.ReferenceCounted* ClearMm(std.tr1.ReferenceCounted* _This) {
        _This->_Ptr = default(char*);
        _This->_Rep = null;
        return _This;
    }

    internal static unsafe std.tr1.SharedPointerBase* ClearJt(std.tr1.SharedPointerBase* _This) {
        _This->_Ptr = default(char*);
        _This->_Rep = null;
        return _This;
    }

    internal static unsafe void ReleaseJtBase(std.tr1.SharedPointerBase* _This) {
        // Release runs through ReleaseReferenceCounted by reinterpreting the pointer, which
        // depends on both holder types starting with the same pointer and control-block fields;
        // ReleaseHh does the same for a column name.
        ReleaseReferenceCounted((std.tr1.ReferenceCounted*)_This);
    }

    internal static unsafe void ReleaseHh(DataTypes.ColumnName* _This) {
        ReleaseReferenceCounted((std.tr1.ReferenceCounted*)_This);
    }

    /// <summary>
    /// Begin, last and end all null is the empty state that DisposeSchema tests before freeing
    /// anything.
    /// </summary>
    internal static unsafe Rdsa.AdoNet.Private.SIMPLE_SCHEMA* InitSchema(Rdsa.AdoNet.Private.SIMPLE_SCHEMA* _This) {
        _This->_First = default(Rdsa.AdoNet.Private.SIMPLE_COLUMN*);
        _This->_Last = null;
        _This->_End = null;
        return _This;
    }

    /// <summary>
    /// When storage exists, it orphans iterators, resets the leading string of every column between
    /// _First and _Last, then frees the block. The allocator handed to DestroyColumns is found 12
    /// bytes into the container. The pointers are nulled in all cases, so a second call does
    /// nothing.
    /// </summary>
    internal static unsafe void DisposeSchema(Rdsa.AdoNet.Private.SIMPLE_SCHEMA* _This) {
        if (_This->_First != null) {
            OrphanAll((std._Container_base0*)_This);
            DestroyColumns(_This->_First, _This->_Last, (std.ColumnAllocator2*)((byte*)_This + 12));
            delete(_This->_First);
        }
        _This->_First = default(Rdsa.AdoNet.Private.SIMPLE_COLUMN*);
        _This->_Last = null;
        _This->_End = null;
    }

    /// <summary>
    /// Adds 18 columns in a fixed order, using the names and types of the usual ADO.NET schema
    /// table. Rows filled by index must follow this order. Calling it twice on one table throws,
    /// since the column collection rejects a duplicate name.
    /// </summary>
    internal static void AddSchemaTableColumns(System.Data.DataTable schemaTable) {
            schemaTable.Columns.Add("ColumnName", typeof(string));
            schemaTable.Columns.Add("ColumnOrdinal", typeof(Int32));
            schemaTable.Columns.Add("ColumnSize", typeof(Int32));
            schemaTable.Columns.Add("NumericPrecision", typeof(Int16));
            schemaTable.Columns.Add("NumericScale", typeof(Int16));
            schemaTable.Columns.Add("DataType", typeof(System.Type));
                schemaTable.Columns.Add("ProviderType", typeof(Int32));
                schemaTable.Columns.Add("IsLong", typeof(bool));
                schemaTable.Columns.Add("AllowDBNull", typeof(bool));
                schemaTable.Columns.Add("IsReadOnly", typeof(bool));
                schemaTable.Columns.Add("IsRowVersion", typeof(bool));
                schemaTable.Columns.Add("IsUnique", typeof(bool));
                schemaTable.Columns.Add("IsKey", typeof(bool));
                schemaTable.Columns.Add("IsAutoIncrement", typeof(bool));
                schemaTable.Columns.Add("BaseSchemaName", typeof(string));
                schemaTable.Columns.Add("BaseCatalogName", typeof(string));
                schemaTable.Columns.Add("BaseTableName", typeof(string));
                schemaTable.Columns.Add("BaseColumnName", typeof(string));
    }

    /// <summary>
    /// Same empty state as InitSchema, for a ColumnVector2.
    /// </summary>
    internal static unsafe std.ColumnVector2* InitColumnList(std.ColumnVector2* _This) {
        _This->_First = default(Rdsa.AdoNet.Private.SIMPLE_COLUMN*);
        _This->_Last = null;
        _This->_End = null;
        return _This;
    }

    /// <summary>
    /// Same steps as DisposeSchema, for a ColumnVector2.
    /// </summary>
    internal static unsafe void DisposeColumnList(std.ColumnVector2* _This) {
        if (_This->_First != null) {
            OrphanAll((std._Container_base0*)_This);
            DestroyColumns(_This->_First, _This->_Last, (std.ColumnAllocator2*)((byte*)_This + 12));
            delete(_This->_First);
        }
        _This->_First = default(Rdsa.AdoNet.Private.SIMPLE_COLUMN*);
        _This->_Last = null;
        _This->_End = null;
    }

    /// <summary>
    /// Byte distance between _First and _Last divided by the 36-byte column stride; pointers 72
    /// bytes apart give 2. An initialized but never filled list has both pointers null and gives 0.
    /// </summary>
    internal static unsafe uint ColumnCount(std.ColumnVector2* _This) {
        return (uint)(((byte*)_This->_Last - (byte*)_This->_First) / 36);
    }

    /// <summary>
    /// Uses the same 36-byte stride with no bounds check, so _Pos must be below ColumnCount;
    /// position 2 is 72 bytes past _First. _Pos * 36 is computed in unsigned 32-bit arithmetic.
    /// </summary>
    internal static unsafe Rdsa.AdoNet.Private.SIMPLE_COLUMN* ColumnAt(std.ColumnVector2* _This, uint _Pos) {
        return (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)((byte*)_This->_First + _Pos * 36);
    }

    /// <summary>
    /// Null pointer and null control block form the empty reader list holder.
    /// </summary>
    internal static unsafe std.tr1.ReaderListHandle* InitReaderList(std.tr1.ReaderListHandle* _This) {
        _This->_Ptr = default(Rdsa.IDataReader**);
        _This->_Rep = null;
        return _This;
    }

    internal static unsafe void DestroyReaderList(std.tr1.ReaderListHandle* _This) {
        // Release goes through ReleaseReaderRef by reinterpreting the list holder as a reader
        // reference holder.
        ReleaseReaderRef((std.tr1.ReaderRefHandle*)_This);
    }

    /// <summary>
    /// Same steps as DisposeColumnList; afterwards the list is back in the state InitColumnList
    /// produces.
    /// </summary>
    internal static unsafe void ClearColumnList(std.ColumnVector2* _This) {
        if (_This->_First != null) {
            OrphanAll((std._Container_base0*)_This);
            DestroyColumns(_This->_First, _This->_Last, (std.ColumnAllocator2*)((byte*)_This + 12));
            delete(_This->_First);
        }
        _This->_First = default(Rdsa.AdoNet.Private.SIMPLE_COLUMN*);
        _This->_Last = null;
        _This->_End = null;
    }

    /// <summary>
    /// Starts the buffer empty; the allocator argument is not stored, and ReleaseColumnBuffer below
    /// does nothing.
    /// </summary>
    internal static unsafe std.ColumnBuffer* InitColumnBuffer(std.ColumnBuffer* _This, std.ColumnAllocator2* _Al) {
        _This->_Myfirst = default(Rdsa.AdoNet.Private.SIMPLE_COLUMN*);
        _This->_Mylast = null;
        _This->_Myend = null;
        return _This;
    }

    internal static unsafe void ReleaseColumnBuffer(std.ColumnBuffer* _This) {
    }

    /// <summary>
    /// Both allocator helpers return _This; RebindColumnAllocator ignores _Other.
    /// </summary>
    internal static unsafe std.ColumnAllocator2* GetColumnAllocator(std.ColumnAllocator2* _This) {
        return _This;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.ColumnAllocator2* RebindColumnAllocator(std.ColumnAllocator2* _This, std.ColumnAllocator2* _Other) {
        return _This;
    }

    /// <summary>
    /// Same move as ResetAndSwapJt, for reader list holders.
    /// </summary>
    internal static unsafe std.tr1.ReaderListHandle* ResetAndSwapReaderList(std.tr1.ReaderListHandle* _This, std.tr1.ReaderListHandle* _Right) {
        _This->_Ptr = default(Rdsa.IDataReader**);
        _This->_Rep = null;
        if (_This != _Right) {
            Rdsa.IDataReader** _Tmp0;
            std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
            _This->_Rep = _Right->_Rep;
            _Right->_Rep = _Tmp1;
            _Tmp0 = _This->_Ptr;
            _This->_Ptr = _Right->_Ptr;
            _Right->_Ptr = _Tmp0;
        }
        return _This;
    }

    internal static unsafe void SwapReaderListPair(std.tr1.ReaderListHandle* _This, std.tr1.ReaderListHandle* _Other) {
        Rdsa.IDataReader** _Tmp0;
        std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
        _This->_Rep = _Other->_Rep;
        _Other->_Rep = _Tmp1;
        _Tmp0 = _This->_Ptr;
        _This->_Ptr = _Other->_Ptr;
        _Other->_Ptr = _Tmp0;
    }

    internal static unsafe std.tr1.ReaderRefHandle* InitReaderRef(std.tr1.ReaderRefHandle* _This) {
        _This->_Ptr = default(Rdsa.IDataReader**);
        _This->_Rep = null;
        return _This;
    }

    internal static unsafe void DestroyColumnRange(std.ColumnVector2* _This, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last) {
        // Resets the column strings in the given subrange only. The storage and the container's
        // own pointers stay as they are, so the caller must adjust _Last.
        DestroyColumns(_First, _Last, (std.ColumnAllocator2*)((byte*)_This + 12));
    }

    /// <summary>
    /// Frees the whole block with delete; the element count argument is not used.
    /// </summary>
    internal static unsafe void DeallocateColumns(std.ColumnAllocator2* _Al, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Ptr, uint __unnamed001) {
        delete(_Ptr);
    }

    /// <summary>
    /// Same move as ResetAndSwapJt, for reader reference holders.
    /// </summary>
    internal static unsafe std.tr1.ReaderRefHandle* ResetAndSwapReaderRef(std.tr1.ReaderRefHandle* _This, std.tr1.ReaderRefHandle* _Right) {
        _This->_Ptr = default(Rdsa.IDataReader**);
        _This->_Rep = null;
        if (_This != _Right) {
            Rdsa.IDataReader** _Tmp0;
            std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
            _This->_Rep = _Right->_Rep;
            _Right->_Rep = _Tmp1;
            _Tmp0 = _This->_Ptr;
            _This->_Ptr = _Right->_Ptr;
            _Right->_Ptr = _Tmp0;
        }
        return _This;
    }

    internal static unsafe void SwapReaderRefPair(std.tr1.ReaderRefHandle* _This, std.tr1.ReaderRefHandle* _Right) {
        Rdsa.IDataReader** _Tmp0;
        std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
        _This->_Rep = _Right->_Rep;
        _Right->_Rep = _Tmp1;
        _Tmp0 = _This->_Ptr;
        _This->_Ptr = _Right->_Ptr;
        _Right->_Ptr = _Tmp0;
    }

    /// <summary>
    /// Swap skipped when both pointers name one holder.
    /// </summary>
    internal static unsafe void SwapReaderRefIfDifferent(std.tr1.ReaderRefHandle* _This, std.tr1.ReaderRefHandle* _Right) {
        if (_This != _Right) {
            Rdsa.IDataReader** _Tmp0;
            std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
            _This->_Rep = _Right->_Rep;
            _Right->_Rep = _Tmp1;
            _Tmp0 = _This->_Ptr;
            _This->_Ptr = _Right->_Ptr;
            _Right->_Ptr = _Tmp0;
        }
    }

    internal static unsafe std.tr1.ReaderListHandle* IdentityReaderList(std.tr1.ReaderListHandle* _Arg) {
        return _Arg;
    }

    internal static unsafe std.tr1.ReaderListHandle* IdentityReaderListAlt(std.tr1.ReaderListHandle* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Walks columns by a 36-byte stride and resets the string at the start of each one; no other
    /// field of a column is touched. _Al is unused, and an empty range does nothing.
    /// </summary>
    internal static unsafe void DestroyColumns(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last, std.ColumnAllocator2* _Al) {
        Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Backout = _First;
        if (_First != _Last) {
            do
            {
                std.BasicString* _Pax = (std.BasicString*)_Backout;
                if (8 <= _Pax->_Myres){
                    delete(_Pax->_Bx._Ptr);
                }
                _Pax->_Myres = 7;
                _Pax->_Mysize = 0;
                _Pax->_Bx._Buf[0] = '\0';
                _Backout = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)((byte*)_Backout + 36);
            } while (_Backout != _Last);
        }
    }

    internal static unsafe std.tr1.ReaderRefHandle* IdentityReaderRef(std.tr1.ReaderRefHandle* _Arg) {
        return _Arg;
    }

    internal static unsafe void SwapReaderPointers(Rdsa.IDataReader** _Left, Rdsa.IDataReader** _Right) {
        Rdsa.IDataReader* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Returns a default tag without reading either pointer; it only selects DestroyColumnsTagged.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag ColumnIteratorTag(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First1, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First2) {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return tag;
    }

    /// <summary>
    /// Same as DestroyColumns but advances _First directly.
    /// </summary>
    internal static unsafe void DestroyColumnsTagged(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last, std.ColumnAllocator2* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003) {
        if (_First != _Last) {
            do
            {
                std.BasicString* _Pox = (std.BasicString*)_First;
                if (8 <= _Pox->_Myres){
                    delete(_Pox->_Bx._Ptr);
                }
                _Pox->_Myres = 7;
                _Pox->_Mysize = 0;
                _Pox->_Bx._Buf[0] = '\0';
                _First = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)((byte*)_First + 36);
            } while (_First != _Last);
        }
    }

    internal static unsafe Rdsa.IDataReader** IdentityReaderPointer(Rdsa.IDataReader** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Resets only the string at the start of the column; ResetColumnAt, ResetColumnSlot and
    /// ClearColumn repeat these steps.
    /// </summary>
    internal static unsafe void ResetColumn(std.ColumnAllocator2* _Alval, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Pdest) {
        std.BasicString* _Pocs = (std.BasicString*)_Pdest;
        if (8 <= _Pocs->_Myres){
            delete(_Pocs->_Bx._Ptr);
        }
        _Pocs->_Myres = 7;
        _Pocs->_Mysize = 0;
        _Pocs->_Bx._Buf[0] = '\0';
    }

    internal static unsafe void ResetColumnAt(std.ColumnAllocator2* _Al, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Ptr) {
        std.BasicString* _Pox = (std.BasicString*)_Ptr;
        if (8 <= _Pox->_Myres){
            delete(_Pox->_Bx._Ptr);
        }
        _Pox->_Myres = 7;
        _Pox->_Mysize = 0;
        _Pox->_Bx._Buf[0] = '\0';
    }

    internal static unsafe void ResetColumnSlot(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Ptr) {
        std.BasicString* _Pocs = (std.BasicString*)_Ptr;
        if (8 <= _Pocs->_Myres){
            delete(_Pocs->_Bx._Ptr);
        }
        _Pocs->_Myres = 7;
        _Pocs->_Mysize = 0;
        _Pocs->_Bx._Buf[0] = '\0';
    }

    /// <summary>
    /// Resets the leading string, then frees the column itself only when bit 0 of _Flags is set;
    /// the pointer is returned either way.
    /// </summary>
    internal static unsafe void* ResetAndFreeColumn(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _This, uint _Flags) {
        std.BasicString* _Pox = (std.BasicString*)_This;
        if (8 <= _Pox->_Myres){
            delete(_Pox->_Bx._Ptr);
        }
        _Pox->_Myres = 7;
        _Pox->_Mysize = 0;
        _Pox->_Bx._Buf[0] = '\0';
        if ((_Flags & 1) != 0){
            delete(_This);
        }
        return _This;
    }

    internal static unsafe void ClearColumn(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _This) {
        std.BasicString* _Pocs = (std.BasicString*)_This;
        if (8 <= _Pocs->_Myres){
            delete(_Pocs->_Bx._Ptr);
        }
        _Pocs->_Myres = 7;
        _Pocs->_Mysize = 0;
        _Pocs->_Bx._Buf[0] = '\0';
    }

    /// <summary>
    /// Matches the exact runtime type, so nullable types, enums and any unlisted type reach the
    /// exception. A null type also ends there, since no comparison matches. The Char, Date and
    /// DataTable IDs are never produced here.
    /// </summary>
    internal static Data.CmnTypeId ToCmnTypeId(System.Type type) {
            if (type == typeof(sbyte)) return Data.CmnTypeId.SByte;
            if (type == typeof(short)) return Data.CmnTypeId.Int16;
            if (type == typeof(int)) return Data.CmnTypeId.Int32;
            if (type == typeof(long)) return Data.CmnTypeId.Int64;
            if (type == typeof(byte)) return Data.CmnTypeId.Byte;
            if (type == typeof(ushort)) return Data.CmnTypeId.UInt16;
            if (type == typeof(uint)) return Data.CmnTypeId.UInt32;
            if (type == typeof(ulong)) return Data.CmnTypeId.UInt64;
            if (type == typeof(float)) return Data.CmnTypeId.Single;
            if (type == typeof(double)) return Data.CmnTypeId.Double;
            if (type == typeof(bool)) return Data.CmnTypeId.Boolean;
            if (type == typeof(string)) return Data.CmnTypeId.String;
            if (type == typeof(DateTime)) return Data.CmnTypeId.DateTime;
            if (type == typeof(Guid)) return Data.CmnTypeId.Guid;
            if (type == typeof(byte[])) return Data.CmnTypeId.Blob;

            throw new System.Exception("[Rdsa::AdoNet::Private::NetType2CmnTypeId] Specified .NET type has no counterpart in RDSA common type system");
    }

    internal static System.Type ToNetType(Data.CmnTypeId typeId) {
            // SByte, UInt16, UInt32 and UInt64 map to wider .NET types that hold their whole
            // range: Int16, Int32, Int64 and decimal. So round trips are not exact: typeof(sbyte)
            // gives SByte, which maps back to Int16. Unknown IDs give null rather than throwing.
            switch (typeId) {
            case Data.CmnTypeId.SByte: 
            case Data.CmnTypeId.Int16:  return typeof(Int16);
            case Data.CmnTypeId.Int32: return typeof(Int32);
            case Data.CmnTypeId.Int64:  return typeof(Int64);
            case Data.CmnTypeId.Byte:  return typeof(Byte);
            case Data.CmnTypeId.UInt16: return typeof(Int32);
            case Data.CmnTypeId.UInt32:  return typeof(Int64);
            case Data.CmnTypeId.UInt64: return typeof(decimal);
            case Data.CmnTypeId.Single:  return typeof(float);
            case Data.CmnTypeId.Double:  return typeof(double);
            case Data.CmnTypeId.Boolean:  return typeof(bool);
            // Char shares String's result and Date shares DateTime's; DataTable comes back as
            // object.
            case Data.CmnTypeId.Char:  
            case Data.CmnTypeId.String:  return typeof(string);
            case Data.CmnTypeId.DateTime: 
            case Data.CmnTypeId.Date: return typeof(DateTime);
            case Data.CmnTypeId.Guid: return typeof(Guid);
            case Data.CmnTypeId.DataTable:  return typeof(object);
            case Data.CmnTypeId.Blob:  return typeof(byte[]);
            default:  return null;
            }
    }

    internal static unsafe System.Guid GuidFromNative(_GUID* guid) {
        // Copies Data1, Data2, Data3 and the eight Data4 bytes into the matching Guid constructor
        // arguments, so the managed GUID keeps the native value.
        System.Guid g = new System.Guid(guid->Data1, guid->Data2, guid->Data3, guid->Data4[0], guid->Data4[1], guid->Data4[2], guid->Data4[3], guid->Data4[4], guid->Data4[5], guid->Data4[6], guid->Data4[7]);
        return g;
    }

    internal static unsafe void ReleaseHgBuffer(std.HgBuffer* _This) {
        // The member being destroyed sits 96 bytes into the object. It is torn down as a string
        // buffer first and then as its stream buffer base.
        std.HgBuffer* _Tmp0 = (std.HgBuffer*)((byte*)_This + 96);
        DestroyStringBuffer(_Tmp0);
        DestroyStreamBufferBase((std.StreamBufferBase*)_Tmp0);
    }

    /// <summary>
    /// Turns stream mode bits into buffer state bits: bit 1 clear sets 4, bit 2 clear sets 2, bit 8
    /// set sets 8, and bit 4 set sets 16. For example, _Mode 0 gives 6, _Mode 3 gives 0, and _Mode
    /// 12 gives 4|2|8|16 = 30.
    /// </summary>
    internal static unsafe int ComputeModeFlags(std.CharacterBuffer* _This, int _Mode) {
        int _Ret = 0;
        if ((_Mode & 1) == 0) {
            _Ret = 4;
        }
        if ((_Mode & 2) == 0) {
            _Ret = _Ret | 2;
        }
        if ((_Mode & 8) != 0) {
            _Ret = _Ret | 8;
        }
        if ((_Mode & 4) != 0)
        {
            _Ret = _Ret | 16;
        }
        return _Ret;
    }

    internal static unsafe ushort UngetCharacter(std.CharacterBuffer* _This, ushort _Meta) {
        // Pushback works only when a read position exists and is past the read begin. Otherwise
        // the result is 65535, the value EndOfFileMarker returns.
        if (GetReadPosition((std.BufferPosition*)_This) != null && GetReadBegin((std.BufferPosition*)_This) < GetReadPosition((std.BufferPosition*)_This)) {
            // When _Meta is a real character that differs from the one just read and mode bit 2 is
            // set, the buffer refuses to overwrite it and reports failure.
            if (65535 != _Meta) {
                char* _Tmp0 = GetReadPosition((std.BufferPosition*)_This) - 1;
                if (_Meta != *_Tmp0 && (_This->_Mode & 2) != 0)
                {
                    return (ushort)(65535);
                }
            }

            // Steps back one slot, which is overwritten with _Meta unless _Meta is the end marker;
            // in that case the old character stays. The result is _Meta itself, or 0 when the
            // marker was pushed back, so that success is not mistaken for failure.
            MoveReadPosition((std.BufferPosition*)_This, -1);
            if (65535 != _Meta) {
                *GetReadPosition((std.BufferPosition*)_This) = (char)_Meta;
            }
            int _Ret;
            if (_Meta != 65535) {
                _Ret = _Meta;
            } else {
                _Ret = 0;
            }
            return (ushort)(_Ret);
        }

        return (ushort)(65535);
    }

    internal static unsafe ushort GetCharacter(std.CharacterBuffer* _This) {
        // Peeks at the current character without moving the read position; a missing read area
        // gives the end marker.
        if (GetReadPosition((std.BufferPosition*)_This) == null) {
            return (ushort)(65535);
        }
        if (GetReadPosition((std.BufferPosition*)_This) < GetReadEnd((std.BufferPosition*)_This)) {
            return (ushort)*GetReadPosition((std.BufferPosition*)_This);
        }
        // At the read end, with mode bit 4 clear and a write area present, characters written past
        // the read end can still be read. For example, with read end and position at 5 and write
        // position at 8, _Seekhigh is raised to 8 if lower. The read area is then stretched to end
        // at 8, and the character at 5 is returned.
        if ((_This->_Mode & 4) == 0 && GetWritePosition((std.BufferPosition*)_This) != null) {
            if (GetReadPosition((std.BufferPosition*)_This) < GetWritePosition((std.BufferPosition*)_This) || GetReadPosition((std.BufferPosition*)_This) < _This->_Seekhigh) {
                if (_This->_Seekhigh < GetWritePosition((std.BufferPosition*)_This)) {
                    _This->_Seekhigh = GetWritePosition((std.BufferPosition*)_This);
                }
                SetReadArea((std.BufferPosition*)_This, GetReadBegin((std.BufferPosition*)_This), GetReadPosition((std.BufferPosition*)_This), _This->_Seekhigh);
                return (ushort)*GetReadPosition((std.BufferPosition*)_This);
            }
        }
        return (ushort)(65535);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualCharacters(ushort* _Left, ushort* _Right) {
        // Compares the two pointed-to character values, not the pointers.
        return *_Left == *_Right;
    }

    internal static ushort EndOfFileMarker() {
        return 65535;
    }

    internal static unsafe void ResetBuffer(std.CharacterBuffer* _This) {
        // When mode bit 1 is set, the block at the read begin is freed. Afterwards both areas,
        // _Seekhigh and bit 1 are cleared, so a second call frees nothing.
        if ((_This->_Mode & 1) != 0) {
            if (GetWritePosition((std.BufferPosition*)_This) != null) {
                GetWriteEnd((std.BufferPosition*)_This);
            } else {
                GetReadEnd((std.BufferPosition*)_This);
            }
            GetReadBegin((std.BufferPosition*)_This);
            delete(GetReadBegin((std.BufferPosition*)_This));
        }
        SetReadArea((std.BufferPosition*)_This, null, null, null);
        SetWriteArea((std.BufferPosition*)_This, null, null);
        _This->_Seekhigh = null;
        _This->_Mode = _This->_Mode & ~1;
    }

    internal static unsafe void DisposeOutputAdapter(Streams.OutputStreamStdAdapter* _This) {
        // The member being destroyed sits 16 bytes into the adapter. It is torn down as an adapter
        // stream buffer and then as its base, in that order.
        Streams.OutputStreamStdAdapter* _Tmp0 = (Streams.OutputStreamStdAdapter*)((byte*)_This + 16);
        DestroyAdapterStreamBuffer(_Tmp0);
        DestroyAdapterStreamBufferBase((std.AdapterStreamBufferBase*)_Tmp0);
    }

    /// <summary>
    /// Scans to the terminating null, halves the byte distance because each char is 2 bytes, and
    /// assigns that many characters. For "ab" the scan stops 4 bytes past _Ptr, giving a count of
    /// 2; an empty string gives 0.
    /// </summary>
    internal static unsafe std.BasicString* AssignFromCString(std.BasicString* _This, char* _Ptr) {
        char* _Tmp0 = _Ptr;
        if (*_Ptr != '\0') {
            do
            {
                _Tmp0 = _Tmp0 + 1;
            } while (*_Tmp0 != '\0');
        }
        uint _Count = (uint)(((int)_Tmp0 - (int)_Ptr) >> 1);
        return AssignCharacters(_This, _Ptr, _Count);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsEmptyString(std.BasicString* _This) {
        return _This->_Mysize == 0;
    }

    internal static unsafe void ReleaseAajBase(std.tr1.SharedPointerRef* _This) {
        ReleaseSharedPointerRefBase((std.tr1.SharedPointerRefBase*)_This);
    }

    /// <summary>
    /// Same move as ResetAndSwapJt, for output stream holders.
    /// </summary>
    internal static unsafe std.tr1.OutputStreamRef* ResetAndSwapOutputStreamRef(std.tr1.OutputStreamRef* _This, std.tr1.OutputStreamRef* _Right) {
        _This->_Ptr = default(Streams.IOutputStream*);
        _This->_Rep = null;
        if (_This != _Right) {
            Streams.IOutputStream* _Tmp0;
            std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
            _This->_Rep = _Right->_Rep;
            _Right->_Rep = _Tmp1;
            _Tmp0 = _This->_Ptr;
            _This->_Ptr = _Right->_Ptr;
            _Right->_Ptr = _Tmp0;
        }
        return _This;
    }

    internal static unsafe void DisposeAaiBase(std.tr1.OutputStreamRef* _This) {
        // Release goes through the alternate output stream holder's routine by reinterpreting the
        // pointer.
        ReleaseOutputStreamRefAlt((std.tr1.OutputStreamRefAlt*)_This);
    }

    internal static unsafe Streams.IOutputStream* GetOutputStream(std.tr1.OutputStreamRef* _This) {
        return _This->_Ptr;
    }

    internal static unsafe void DisposeAakBase(std.tr1.ElementPointer* _This) {
        ReleaseSharedPointerBlock((std.tr1.SharedPointerBlock*)_This);
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe GCHandleSlot* SetGcHandleTarget(GCHandleSlot* _This, OSIsoft.AF.PISystem t)
    {
        // _data holds a GCHandle's IntPtr. Converting it back yields a handle to the same table
        // entry, so setting Target on the local copy changes what the stored handle refers to. The
        // slot must hold an allocated handle, since converting a zero IntPtr throws.
        IntPtr  _t0 = new IntPtr(_This->_data);
        System.Runtime.InteropServices.GCHandle _Tmp1 = (System.Runtime.InteropServices.GCHandle)_t0;
        _Tmp1.Target = t;
        return _This;
    }

    internal static unsafe GCHandleSlot* SetGcHandleTargetFromHandle(GCHandleSlot* _This, GCHandleSlot* _Right) {
        IntPtr  _t0;
        // Reads the PISystem behind _Right's handle and points _This's own handle at the same
        // object; each slot keeps its own handle.
        OSIsoft.AF.PISystem t = ResolvePISystem(_Right);
        _t0 = new IntPtr(_This->_data);
        System.Runtime.InteropServices.GCHandle _Tmp1 = (System.Runtime.InteropServices.GCHandle)_t0;
        _Tmp1.Target = t;
        return _This;
    }

    /// <summary>
    /// Null pointer and null control block form the empty holder; InitAanRef and InitAaoRef below
    /// do the same for their types.
    /// </summary>
    internal static unsafe std.tr1.PiSystemHolderRef* InitPiSystemHolder(std.tr1.PiSystemHolderRef* _This) {
        _This->_Ptr = default(AfRdsa.PI_SYSTEM_HOLDER*);
        _This->_Rep = null;
        return _This;
    }

    internal static unsafe void DisposePiSystemBase(std.tr1.PiSystemHolderRef* _This) {
        ReleasePiSystemHolderRefBase((std.tr1.PiSystemHolderRefBase*)_This);
    }

    internal static unsafe AfRdsa.PI_SYSTEM_HOLDER* GetPiSystemHolder(std.tr1.PiSystemHolderRef* _This) {
        return _This->_Ptr;
    }

    internal static unsafe std.tr1.PiSystemHolderRefAlt* InitAanRef(std.tr1.PiSystemHolderRefAlt* _This) {
        _This->_Ptr = default(AfRdsa.PI_SYSTEM_HOLDER*);
        _This->_Rep = null;
        return _This;
    }

    internal static unsafe void DisposeAanBase(std.tr1.PiSystemHolderRefAlt* _This) {
        ReleasePiSystemHolderRefAltBase((std.tr1.PiSystemHolderRefAltBase*)_This);
    }

    internal static unsafe std.tr1.EventHandlerRef* InitAaoRef(std.tr1.EventHandlerRef* _This) {
        _This->_Ptr = default(EventHandlerHandle*);
        _This->_Rep = null;
        return _This;
    }

    internal static unsafe void DisposeAaoBase(std.tr1.EventHandlerRef* _This) {
        ReleaseEventHandlerRefBase((std.tr1.EventHandlerRefBase*)_This);
    }

    internal static unsafe EventHandlerHandle* GetAaoHandle(std.tr1.EventHandlerRef* _This) {
        return _This->_Ptr;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.EventHandler GetEventHandlerFromHandle(EventHandlerHandle* _This)
    {
        // The stored handle's target is cast to EventHandler: a target of another type throws
        // InvalidCastException, and an empty target returns null.
        IntPtr  _t0 = new IntPtr(_This->_data);
        System.Runtime.InteropServices.GCHandle _Tmp1 = (System.Runtime.InteropServices.GCHandle)_t0;
        return (System.EventHandler)_Tmp1.Target;
    }

    internal static unsafe void DisposeAaqBase(std.tr1.MemoryStreamAdapterRef* _This) {
        ReleaseMemoryStreamAdapterRefBase((std.tr1.MemoryStreamAdapterRefBase*)_This);
    }

    internal static unsafe ObjectRequestBroker.MemoryStreamToOutputStreamAdapter* GetMemoryStreamAdapter(std.tr1.MemoryStreamAdapterRef* _This) {
        return _This->_Ptr;
    }

    /// <summary>
    /// Same length scan and assignment as AssignFromCString.
    /// </summary>
    internal static unsafe std.BasicString* AssignFromCStringAlt(std.BasicString* _This, char* _Ptr) {
        char* _Tmp0 = _Ptr;
        if (*_Ptr != '\0') {
            do
            {
                _Tmp0 = _Tmp0 + 1;
            } while (*_Tmp0 != '\0');
        }
        uint _Count = (uint)(((int)_Tmp0 - (int)_Ptr) >> 1);
        return AssignCharacters(_This, _Ptr, _Count);
    }

    /// <summary>
    /// Same move as ResetAndSwapJt, for the alternate output stream holder.
    /// </summary>
    internal static unsafe std.tr1.OutputStreamRefAlt* ResetAndSwapAasRef(std.tr1.OutputStreamRefAlt* _This, std.tr1.OutputStreamRefAlt* _Right) {
        _This->_Ptr = default(Streams.IOutputStream*);
        _This->_Rep = null;
        if (_This != _Right) {
            Streams.IOutputStream* _Tmp0;
            std.tr1._Ref_count_base* _Tmp1 = _This->_Rep;
            _This->_Rep = _Right->_Rep;
            _Right->_Rep = _Tmp1;
            _Tmp0 = _This->_Ptr;
            _This->_Ptr = _Right->_Ptr;
            _Right->_Ptr = _Tmp0;
        }
        return _This;
    }

    internal static unsafe Streams.IOutputStream* GetAasOutputStream(std.tr1.OutputStreamRefAlt* _This) {
        return _This->_Ptr;
    }
}
