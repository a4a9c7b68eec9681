/*
 * Low-level helpers that read and write native object layouts through raw pointer arithmetic,
 * storing every pointer as a 32-bit int, so all offsets here assume 4-byte pointers. They cover a
 * binary tree, whose containers keep a head node pointer at offset 4 and a count at offset 8; a
 * string conversion buffer that starts inline and moves to the heap when it grows; two-word
 * shared-pointer pairs of object pointer and reference-count block around VARIANTs and list
 * holders; and COM VARIANT setters that report failures through _com_issue_error. A final mapping
 * turns AfRdsa type codes into CLR types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
  /// <summary>
  /// Hands ownership of the stored key handle to the caller. It reads the handle from the first
  /// word and zeroes all three words (offsets 0, 4 and 8), so the object no longer refers to the
  /// key after the call.
  /// </summary>
  internal static unsafe HKEY__* DetachHandle(ATL.CRegKey* self)
  {
    // The first word of the key object holds the handle value.
    int* numPtr = (int*) self;
    HKEY__* handle = (HKEY__*) *numPtr;
    *numPtr = 0;
    *(int*) ((int) self + 4) = 0;
    *(int*) ((int) self + 8) = 0;
    return handle;
  }

  /// <summary>
  /// Stores hKey in the first word and zeroes the words at offsets 4 and 8. Nothing is done with
  /// the handle previously stored there, so callers must detach or close it first.
  /// </summary>
  internal static unsafe void AttachHandle(ATL.CRegKey* self, HKEY__* hKey)
  {
    *(int*) self = (int) hKey;
    *(int*) ((int) self + 4) = 0;
    *(int*) ((int) self + 8) = 0;
  }

  /// <summary>
  /// The header sits 16 bytes into the enumeration value, and releasing it is delegated to cgm.
  /// </summary>
  internal static unsafe void DestroyValueHeader(AfRdsa.AfEnumerationValue* self)
  {
    DataTypes.ColumnName* header = (DataTypes.ColumnName*) ((int) self + 16);
    Module1.cgm((std.tr1.ReferenceCounted*) header);
  }

  internal static unsafe void ClearElements(std.ElementAllocator* self)
  {
    Module1.cvu((std.TreeContainer*) self);
  }

  /// <summary>
  /// Copies the two-word shared part through eus, then copies the extra int at offset 8 directly.
  /// It returns self so assignments can be chained.
  /// </summary>
  internal static unsafe DataTypes.ColumnName* CopyHeader(DataTypes.ColumnName* self, DataTypes.ColumnName* source)
  {
    Module1.eus((std.tr1.SharedPointerBase*) self, (std.tr1.SharedPointerBase*) source);
    *(int*) ((int) self + 8) = *(int*) ((int) source + 8);
    return self;
  }

  /// <summary>
  /// The first word is pointed at the inline buffer that starts at self + 4 before conversion.
  /// AllocateBufferIfNeeded compares that word with the inline address to decide whether to free or
  /// reallocate, so it must hold a valid value first.
  /// </summary>
  internal static unsafe ATL.ConvertedString* InitConvertedString(ATL.ConvertedString* self, char* psz)
  {
    *(int*) self = (int) self + 4;
    // Code page 3 is passed through unchanged to WideCharToMultiByte.
    Module1.ConvertWideToMultiByte(self, psz, 3U);
    return self;
  }

  /// <summary>
  /// Frees the heap buffer only when the data pointer has moved off the inline storage at self + 4.
  /// Inline storage is part of the object and must not be passed to free.
  /// </summary>
  internal static unsafe void FreeConvertedString(ATL.ConvertedString* self)
  {
    sbyte* numPtr = (sbyte*) *(int*) self;
    if (numPtr == (sbyte*) self + 4)
      return;
    free((void*) numPtr);
  }

  /// <summary>
  /// Returns whichever buffer is current, inline or heap. After a null input it returns a null
  /// pointer.
  /// </summary>
  internal static unsafe sbyte* GetConvertedBuffer(ATL.ConvertedString* self)
  {
    return (sbyte*) *(int*) self;
  }

  /// <summary>
  /// A tree value keeps its enumeration value 4 bytes in and the header 16 bytes further, so the
  /// header sits 20 bytes into the value. DestroyNodeHolderValue, DestroyTreeValue,
  /// DestroyNodeValue and DestroyTreeValueRef use the same offsets.
  /// </summary>
  internal static unsafe void DestroyTreeNodeValue(std.TreeNodeRef* self)
  {
    AfRdsa.AfEnumerationValue* value = (AfRdsa.AfEnumerationValue*) ((int) self + 4);
    DataTypes.ColumnName* header = (DataTypes.ColumnName*) ((int) value + 16);
    Module1.cgm((std.tr1.ReferenceCounted*) header);
  }

  internal static unsafe void DestroyNodeHolderValue(std.NodeRefHolder* self)
  {
    AfRdsa.AfEnumerationValue* value = (AfRdsa.AfEnumerationValue*) ((int) self + 4);
    DataTypes.ColumnName* header = (DataTypes.ColumnName*) ((int) value + 16);
    Module1.cgm((std.tr1.ReferenceCounted*) header);
  }

  /// <summary>
  /// Orders keys by comparing the ints they point to. The comparer object itself is not read.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsLessThan(std.ComparableValue* self, int* _Left, int* _Right)
  {
    return *_Left < *_Right;
  }

  /// <summary>
  /// Converts a null-terminated wide string into the object's byte buffer, growing the buffer as
  /// needed. A null input leaves a null buffer pointer and no error.
  /// </summary>
  internal static unsafe void ConvertWideToMultiByte(ATL.ConvertedString* self, char* psz, uint nConvertCodePage)
  {
    if (psz == null)
    {
      *(int*) self = 0;
    }
    else
    {
      // The +1 includes the terminator, so the output also ends in a terminator. For "abc",
      // lstrlenW gives 3, length becomes 4 and nBytes becomes 16.
      int length = Module1.lstrlenW(psz) + 1;
      // The first attempt assumes at most 4 output bytes per wide character (length << 2). In the
      // "abc" case 16 bytes fit within 128, so the inline buffer is used.
      int nBytes = length << 2;
      Module1.AllocateBufferIfNeeded((sbyte**) self, nBytes, (sbyte*) self + 4, 128);
      if (0 == Module1.WideCharToMultiByte(nConvertCodePage, 0U, psz, length, (sbyte*) *(int*) self, nBytes, null, null))
      {
        // Only error code 122 leads to a second attempt. Any other failure goes straight to
        // ThrowLastWin32Error.
        if (Module1.GetLastError() == 122U)
        {
          // Calling with a null buffer and size 0 returns the exact byte count needed. The buffer
          // is then resized to that count and the conversion is retried once.
          nBytes = Module1.WideCharToMultiByte(nConvertCodePage, 0U, psz, length, null, 0, null, null);
          Module1.AllocateBufferIfNeeded((sbyte**) self, nBytes, (sbyte*) self + 4, 128);
          if (0 != Module1.WideCharToMultiByte(nConvertCodePage, 0U, psz, length, (sbyte*) *(int*) self, nBytes, null, null))
            return;
        }
        // Reached when the retry also fails or the first error was not 122. GetLastError still
        // holds the conversion's error at this point.
        Module1.ThrowLastWin32Error();
      }
    }
  }

  /// <summary>
  /// Copies the container's head node pointer (offset 4) into the result iterator.
  /// </summary>
  internal static unsafe std.IteratorRef* GetHead(std.TreeContainer* self, std.IteratorRef* result)
  {
    *(int*) result = *(int*) ((int) self + 4);
    return result;
  }

  /// <summary>
  /// Stores the node returned by cwo for the key into the result iterator.
  /// </summary>
  internal static unsafe std.IteratorRef* FindInsertPosition(std.TreeContainer* self, std.IteratorRef* result, int* _Keyval)
  {
    *(int*) result = (int) Module1.cwo(self, _Keyval);
    return result;
  }

  /// <summary>
  /// Deletes the head node whose pointer is stored at offset 4.
  /// </summary>
  internal static unsafe void FreeListHead(std.ListAllocator* self)
  {
    Module1.delete((void*) *(int*) ((int) self + 4));
  }

  /// <summary>
  /// Node layout: left link at 0, right at 4, parent at 8, value from 12, and two flag bytes at 48
  /// and 49. Those accessors follow below.
  /// </summary>
  internal static unsafe int* GetNodeValueAddress(std.TreeBase._Node* _Pnode)
  {
    return (int*) ((int) _Pnode + 12);
  }

  internal static unsafe std.VoidTag* PassThroughTag(std.VoidTag* self)
  {
    return self;
  }

  /// <summary>
  /// An iterator's first word is its node pointer, so the value is 12 bytes past it.
  /// </summary>
  internal static unsafe std.TreeNodeRef* GetIteratorValue(std.IteratorRef* self)
  {
    return (std.TreeNodeRef*) (*(int*) self + 12);
  }

  /// <summary>
  /// Two iterators are equal exactly when they refer to the same node address.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IteratorEquals(std.TreeIterator* self, std.TreeIterator* _Right)
  {
    return *(int*) self == *(int*) _Right;
  }

  internal static unsafe std.TreeBase._Node* GetNodeFromHandle(std.NodeHandle* self)
  {
    return (std.TreeBase._Node*) *(int*) self;
  }

  internal static unsafe std.ComparableValue* PassThroughComparer(std.TreeContainer* self, std.ComparableValue* value)
  {
    return value;
  }

  internal static unsafe std.TreeNodeRef* GetNodeValue(std.TreeBase._Node* _Pnode)
  {
    return (std.TreeNodeRef*) ((int) _Pnode + 12);
  }

  [SpecialName]
  internal static unsafe std.VoidTag* PassThroughTagPair(std.VoidTag* self, std.VoidTag* other)
  {
    return self;
  }

  /// <summary>
  /// The count is ignored, so this releases only the single block at _Ptr.
  /// </summary>
  internal static unsafe void DeallocateNode(std.NodeAllocator* self, std.TreeBase._Node* _Ptr, uint count)
  {
    Module1.delete((void*) _Ptr);
  }

  /// <summary>
  /// Only the node pointer is stored. The list argument is not recorded.
  /// </summary>
  internal static unsafe std.IteratorRef* InitIteratorAtNode(std.IteratorRef* self, std.TreeBase._Node* _Pnode, std.ListAllocator* _Plist)
  {
    *(int*) self = (int) _Pnode;
    return self;
  }

  internal static unsafe std.TreeNodeRef* GetIteratorValuePtr(std.TreeIterator* self)
  {
    return (std.TreeNodeRef*) (*(int*) self + 12);
  }

  internal static unsafe std.VoidTag* PassThroughAllocator(std.TreeContainer* self, std.VoidTag* value)
  {
    return value;
  }

  /// <summary>
  /// Returns the head node's address, read as its left link at offset 0.
  /// </summary>
  internal static unsafe std.TreeBase._Node** GetHeadPointer(std.TreeContainer* self)
  {
    return (std.TreeBase._Node**) *(int*) ((int) self + 4);
  }

  /// <summary>
  /// Address of the head node's right link (head + 4).
  /// </summary>
  internal static unsafe std.TreeBase._Node** GetHeadLinkPointer(std.TreeContainer* self)
  {
    return (std.TreeBase._Node**) (*(int*) ((int) self + 4) + 4);
  }

  internal static unsafe sbyte* GetIsNilFlag(std.TreeBase._Node* _Pnode)
  {
    return (sbyte*) ((int) _Pnode + 48);
  }

  internal static unsafe sbyte* GetColorFlag(std.TreeBase._Node* _Pnode)
  {
    return (sbyte*) ((int) _Pnode + 49);
  }

  internal static unsafe std.TreeBase._Node** GetLeftLink(std.TreeBase._Node* _Pnode)
  {
    return (std.TreeBase._Node**) _Pnode;
  }

  internal static unsafe std.TreeBase._Node** GetRightLink(std.TreeBase._Node* _Pnode)
  {
    return (std.TreeBase._Node**) ((int) _Pnode + 4);
  }

  internal static unsafe std.TreeBase._Node** GetParentLink(std.TreeBase._Node* _Pnode)
  {
    return (std.TreeBase._Node**) ((int) _Pnode + 8);
  }

  internal static unsafe std.TreeBase* InitTreeBase(std.TreeBase* self, std.ComparableValue* _Parg, std.VoidTag* _Al)
  {
    std.ComparableValue comparer = *_Parg;
    return self;
  }

  /// <summary>
  /// Forwards the count to cyh with a second argument of 0.
  /// </summary>
  internal static unsafe std.TreeBase._Node* AllocateNodes(std.NodeAllocator* self, uint _Count)
  {
    return Module1.cyh(_Count, 0);
  }

  internal static unsafe std.TreeIterator* InitIteratorFromNode(std.TreeIterator* self, std.TreeBase._Node* _Pnode, std.ListAllocator* _Plist)
  {
    *(int*) self = (int) _Pnode;
    return self;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IteratorNotEquals(std.TreeIterator* self, std.TreeIterator* _Right)
  {
    return *(int*) self != *(int*) _Right;
  }

  /// <summary>
  /// Address of the head node's parent link (head + 8).
  /// </summary>
  internal static unsafe std.TreeBase._Node** GetRootLink(std.TreeContainer* self)
  {
    return (std.TreeBase._Node**) (*(int*) ((int) self + 4) + 8);
  }

  internal static unsafe std.ArgumentTag* IdentityArgument(std.ArgumentTag* self, std.ComparableValue _Parg)
  {
    return self;
  }

  /// <summary>
  /// Hands the iterator to cxr, viewed as a node handle, and returns it.
  /// </summary>
  internal static unsafe std.TreeIterator* DestroyIterator(std.TreeIterator* self)
  {
    Module1.cxr((std.NodeHandle*) self);
    return self;
  }

  internal static unsafe std.NodeHandle* InitNodeHandle(std.NodeHandle* self, std.TreeBase._Node* _Pnode, std.ListAllocator* _Plist)
  {
    *(int*) self = (int) _Pnode;
    return self;
  }

  /// <summary>
  /// Mirrors FreeConvertedString: a buffer equal to the fixed buffer is owned by its enclosing
  /// object and is left alone. The length argument is not used.
  /// </summary>
  internal static unsafe void FreeIfNotFixed(sbyte* pBuff, sbyte* pszFixedBuffer, int nFixedBufferLength)
  {
    if (pBuff == pszFixedBuffer)
      return;
    free((void*) pBuff);
  }

  internal static unsafe std.ElementAllocator* PassThroughElement(std.ElementAllocator* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// The result of cyu, called with the container viewed as a list allocator and _Val, is passed
  /// with _Where to cyi. cyi writes the outcome into result.
  /// </summary>
  internal static unsafe std.IteratorRef* InsertValueAt(std.TreeContainer* self, std.IteratorRef* result, std.TreeIterator _Where, std.TreeNodeRef* _Val)
  {
    Module1.cyi(self, result, _Where, Module1.cyu((std.ListAllocator*) self, _Val));
    return result;
  }

  /// <summary>
  /// Points *ppBuff at storage of at least nLength bytes. It uses the fixed buffer when nLength is
  /// no more than nFixedBufferLength and the heap otherwise. Invalid arguments and allocation
  /// failures are reported through cat with the two codes below.
  /// </summary>
  internal static unsafe void AllocateBufferIfNeeded(sbyte** ppBuff, int nLength, sbyte* pszFixedBuffer, int nFixedBufferLength)
  {
    if (ppBuff == null)
      Module1.cat(-2147024809);
    if (nLength < 0)
      Module1.cat(-2147024809);
    if (pszFixedBuffer == null)
      Module1.cat(-2147024809);
    // The current pointer decides the path: heap or fixed.
    uint current = (uint) *(int*) ppBuff;
    // Heap path. With a fixed size of 128, a request for 200 is resized in place by _recalloc,
    // while a request for 100 frees the heap block and falls back to the fixed buffer.
    if ((int) current != (int) pszFixedBuffer)
    {
      if (nLength > nFixedBufferLength)
      {
        sbyte* buffer = (sbyte*) Module1._recalloc((void*) current, (uint) nLength, 1U);
        if (buffer == null)
          Module1.cat(-2147024882);
        *(int*) ppBuff = (int) buffer;
      }
      else
      {
        free((void*) current);
        *(int*) ppBuff = (int) pszFixedBuffer;
      }
    }
    else if (nLength > nFixedBufferLength)
      *(int*) ppBuff = (int) Module1.calloc((uint) nLength, 1U);
    else
      *(int*) ppBuff = (int) pszFixedBuffer;
    // A null pointer after any path means the allocation failed.
    if (*(int*) ppBuff != 0)
      return;
    Module1.cat(-2147024882);
  }

  internal static unsafe std.TreeContainer* PassThroughTree(std.TreeContainer* _Arg)
  {
    return _Arg;
  }

  internal static unsafe int* GetValueAddress(std.TreeNodeRef* _Val)
  {
    return (int*) _Val;
  }

  internal static unsafe AfRdsa.AfEnumerationValue* PassThroughEnumValue(AfRdsa.AfEnumerationValue* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Always reports false, whatever the two tags point to.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool NeverEqual(std.VoidTag* _Left, std.VoidTag* _Right)
  {
    return false;
  }

  internal static unsafe void NoOpAssign(std.ComparableValue* _Left, std.ComparableValue* _Right)
  {
  }

  internal static unsafe void SwapNodePointers(std.TreeBase._Node** _Left, std.TreeBase._Node** _Right)
  {
    std.TreeBase._Node* nodePtr = *_Left;
    *_Left = *_Right;
    *_Right = nodePtr;
  }

  /// <summary>
  /// SwapNodePointers, SwapUints, SwapBytes and the other swap helpers exchange two values through
  /// a temporary.
  /// </summary>
  internal static unsafe void SwapUints(uint* _Left, uint* _Right)
  {
    uint num = *_Left;
    *_Left = *_Right;
    *_Right = num;
  }

  internal static unsafe void SwapBytes(sbyte* _Left, sbyte* _Right)
  {
    sbyte num = *_Left;
    *_Left = *_Right;
    *_Right = num;
  }

  internal static unsafe std.TreeNodeRef* PassThroughValue(std.TreeNodeRef* _Val)
  {
    return _Val;
  }

  internal static unsafe void DestroyTreeValue(std.VoidTag* _Alval, std.TreeNodeRef* _Pdest)
  {
    AfRdsa.AfEnumerationValue* value = (AfRdsa.AfEnumerationValue*) ((int) _Pdest + 4);
    DataTypes.ColumnName* header = (DataTypes.ColumnName*) ((int) value + 16);
    Module1.cgm((std.tr1.ReferenceCounted*) header);
  }

  internal static unsafe std.NodeAllocator* PassThroughNodeAllocator(std.NodeAllocator* self, std.VoidTag* tag)
  {
    return self;
  }

  internal static unsafe void DestroyNodeValue(std.VoidTag* self, std.TreeNodeRef* _Ptr)
  {
    AfRdsa.AfEnumerationValue* value = (AfRdsa.AfEnumerationValue*) ((int) _Ptr + 4);
    DataTypes.ColumnName* header = (DataTypes.ColumnName*) ((int) value + 16);
    Module1.cgm((std.tr1.ReferenceCounted*) header);
  }

  /// <summary>
  /// The element count is stored at offset 8 of the container.
  /// </summary>
  internal static unsafe uint GetSize(std.TreeContainer* self)
  {
    return (uint) *(int*) ((int) self + 8);
  }

  internal static unsafe std.TreeIterator* ClearIterator(std.TreeIterator* self)
  {
    *(int*) self = 0;
    return self;
  }

  /// <summary>
  /// Hands the iterator to cyp, viewed as a node handle. ResetIteratorTag does the same for
  /// IteratorRef.
  /// </summary>
  internal static unsafe std.TreeIterator* ResetIterator(std.TreeIterator* self)
  {
    Module1.cyp((std.NodeHandle*) self);
    return self;
  }

  /// <summary>
  /// Returns a constant upper bound on the element count. GetAllocatorMaxSize returns the same
  /// value.
  /// </summary>
  internal static unsafe uint GetMaxSize(std.TreeContainer* self)
  {
    return 119304647;
  }

  internal static unsafe std.IteratorRef* ResetIteratorTag(std.IteratorRef* self)
  {
    Module1.cyp((std.NodeHandle*) self);
    return self;
  }

  internal static unsafe std.NodeHandle* ClearNodeHandle(std.NodeHandle* self)
  {
    *(int*) self = 0;
    return self;
  }

  internal static unsafe uint GetAllocatorMaxSize(std.VoidTag* self)
  {
    return 119304647;
  }

  internal static unsafe std.TreeNodeRef* PassThroughTreeValue(std.TreeNodeRef* _Arg)
  {
    return _Arg;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AlwaysTrue(std.VoidTag* self, std.VoidTag* other)
  {
    return true;
  }

  internal static unsafe void NoOpCompare(std.ComparableValue* _Left, std.ComparableValue* _Right)
  {
  }

  internal static unsafe std.TreeBase._Node** PassThroughNodePointer(std.TreeBase._Node** _Arg)
  {
    return _Arg;
  }

  internal static unsafe uint* PassThroughUintPointer(uint* _Arg)
  {
    return _Arg;
  }

  internal static unsafe sbyte* PassThroughBytePointer(sbyte* _Arg)
  {
    return _Arg;
  }

  internal static unsafe void DestroyTreeValueRef(std.TreeNodeRef* _Ptr)
  {
    AfRdsa.AfEnumerationValue* value = (AfRdsa.AfEnumerationValue*) ((int) _Ptr + 4);
    DataTypes.ColumnName* header = (DataTypes.ColumnName*) ((int) value + 16);
    Module1.cgm((std.tr1.ReferenceCounted*) header);
  }

  internal static unsafe std.IteratorRef* PassThroughIterator(std.IteratorRef* _Arg)
  {
    return _Arg;
  }

  internal static unsafe bool* PassThroughBool(bool* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Releases the header like the other destroy helpers. When bit 0 of flags is set, it also
  /// deletes the value's own memory. The original address is returned in both cases.
  /// </summary>
  internal static unsafe void* DeleteNodeValue(std.TreeNodeRef* self, uint flags)
  {
    AfRdsa.AfEnumerationValue* value = (AfRdsa.AfEnumerationValue*) ((int) self + 4);
    DataTypes.ColumnName* header = (DataTypes.ColumnName*) ((int) value + 16);
    Module1.cgm((std.tr1.ReferenceCounted*) header);
    if (((int) flags & 1) != 0)
      Module1.delete((void*) self);
    return (void*) self;
  }

  /// <summary>
  /// Builds a copy of _Src at _Pdest through czm, and a null destination constructs nothing.
  /// </summary>
  internal static unsafe void ConstructValueChecked(std.VoidTag* _Alval, std.TreeNodeRef* _Pdest, std.TreeNodeRef* _Src)
  {
    std.TreeNodeRef* original = _Pdest;
    bool flag = false;
    try
    {
      if (_Pdest == null)
      {
        flag = true;
        return;
      }
      Module1.czm(_Pdest, _Src);
      flag = true;
    }
    finally
    {
      // The flag stays false only if czm throws. The finally block then calls delete with both
      // pointers, and the exception keeps propagating.
      if (!flag)
        Module1.delete((void*) original, (void*) _Pdest);
    }
  }

  internal static unsafe std.ComparableValue* PassThroughComparerPointer(std.ComparableValue* _Arg)
  {
    return _Arg;
  }

  internal static unsafe std.IteratorRef* PassThroughIteratorPointer(std.IteratorRef* _Arg)
  {
    return _Arg;
  }

  internal static unsafe bool* PassThroughBoolPointer(bool* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Same construct-or-clean-up pattern as ConstructValueChecked, written with an if/else instead
  /// of an early return.
  /// </summary>
  internal static unsafe void ConstructValueAt(std.VoidTag* self, std.TreeNodeRef* _Ptr, std.TreeNodeRef* _Val)
  {
    std.TreeNodeRef* _Pdest = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr == null)
      {
        flag = true;
      }
      else
      {
        Module1.czm(_Ptr, _Val);
        flag = true;
      }
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) _Pdest, (void*) _Ptr);
    }
  }

  internal static unsafe int* PassThroughIntAddress(int* _Arg)
  {
    return _Arg;
  }

  internal static unsafe AfRdsa.AfEnumerationValue* PassThroughEnumPointer(AfRdsa.AfEnumerationValue* _Arg)
  {
    return _Arg;
  }

  internal static unsafe int* PassThroughIntRef(int* _Arg)
  {
    return _Arg;
  }

  internal static unsafe void NoOpIteratorBase(std._Iterator_base0* self, void* pointer)
  {
  }

  /// <summary>
  /// Turns the thread's last Win32 error into an HRESULT and passes it to cat. The mapping matches
  /// HRESULT_FROM_WIN32 below. A last error of 0 is passed on as 0.
  /// </summary>
  internal static void ThrowLastWin32Error()
  {
    uint lastError = Module1.GetLastError();
    uint x = lastError;
    if ((int) lastError > 0)
      x = lastError & (uint) ushort.MaxValue | 2147942400U;
    Module1.cat((int) x);
  }

  internal static uint GetDefaultFailureCode()
  {
    return 3;
  }

  /// <summary>
  /// DeleteCriticalSection returns nothing to check, so this wrapper always returns 0.
  /// </summary>
  internal static unsafe int DeleteCriticalSectionWrapper(ATL.CComCriticalSection* self)
  {
    int num = 0;
    Module1.DeleteCriticalSection((_RTL_CRITICAL_SECTION*) self);
    return num;
  }

  /// <summary>
  /// Codes that are positive when read as int keep their low 16 bits, ORed with 0x80070000. For
  /// example, 5 becomes 0x80070005. Zero stays zero. Values with the high bit set are read as
  /// negative and returned unchanged, as if they were HRESULTs already.
  /// </summary>
  internal static int HRESULT_FROM_WIN32(uint x)
  {
    if ((int) x > 0)
      x = x & (uint) ushort.MaxValue | 2147942400U;
    return (int) x;
  }

  internal static unsafe void ClearVariant(DataTypes.Variant* self)
  {
    Module1.daa((std.tr1.SharedVariantBase*) self);
  }

  internal static unsafe void ClearSharedVariant(std.tr1.SharedVariant* self)
  {
    Module1.daa((std.tr1.SharedVariantBase*) self);
  }

  /// <summary>
  /// Stores iSrc in the payload word at offset 8. The type tag is the first 16-bit field.
  /// </summary>
  internal static unsafe _variant_t* SetIntValue(_variant_t* self, int iSrc)
  {
    // When the tag is already 22, the old contents are overwritten without VariantClear. Otherwise
    // the variant is cleared first, and a failing HRESULT is reported before the tag is changed.
    if ((int) *(ushort*) self != 22)
    {
      int hr = Module1.VariantClear((tagVARIANT*) self);
      if (hr < 0)
        Module1._com_issue_error(hr);
      *(short*) self = (short) 22;
    }
    *(int*) ((int) self + 8) = iSrc;
    return self;
  }

  internal static unsafe void ClearVariantChecked(_variant_t* self)
  {
    int hr = Module1.VariantClear((tagVARIANT*) self);
    if (hr < 0)
      Module1._com_issue_error(hr);
  }

  /// <summary>
  /// Always clears the variant first, then sets tag 8 and stores a string allocated with
  /// SysAllocString at offset 8.
  /// </summary>
  internal static unsafe _variant_t* SetStringValue(_variant_t* self, char* pSrc)
  {
    int hr = Module1.VariantClear((tagVARIANT*) self);
    if (hr < 0)
      Module1._com_issue_error(hr);
    *(short*) self = (short) 8;
    // A null source leaves tag 8 with a null string pointer and reports no error.
    if (pSrc == null)
    {
      *(int*) ((int) self + 8) = 0;
    }
    else
    {
      char* bstr = Module1.SysAllocString(pSrc);
      *(int*) ((int) self + 8) = (int) bstr;
      // The tag and the pointer are written before this check. If allocation fails, the variant
      // keeps tag 8 with a null pointer when the error is issued.
      if (bstr == null)
        Module1._com_issue_error(-2147024882);
    }
    return self;
  }

  /// <summary>
  /// Unlike ClearVariantChecked, the HRESULT from VariantClear is ignored here.
  /// </summary>
  internal static unsafe void ClearVariantValue(_variant_t* self)
  {
    Module1.VariantClear((tagVARIANT*) self);
  }

  internal static unsafe _variant_t* InitVariant(_variant_t* self)
  {
    Module1.VariantInit((tagVARIANT*) self);
    return self;
  }

  /// <summary>
  /// Changes only the current thread's formatting culture. CurrentUICulture and other threads keep
  /// their settings.
  /// </summary>
  internal static void SetInvariantCulture()
  {
    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
  }

  internal static unsafe DataTypes.Variant* AssignVariant(DataTypes.Variant* self, DataTypes.Variant* source)
  {
    Module1.dan((std.tr1.SharedVariant*) self, (std.tr1.SharedVariant*) source);
    return self;
  }

  /// <summary>
  /// Reads the native GUID layout as one uint, two ushorts and eight bytes at offsets 8 to 15, 16
  /// bytes in all. These become the Guid constructor's arguments in the same order.
  /// </summary>
  internal static unsafe Guid ToSystemGuid(_GUID* x)
  {
    return new Guid(*(uint*) x, *(ushort*) ((int) x + 4), *(ushort*) ((int) x + 6), *(byte*) ((int) x + 8), *(byte*) ((int) x + 9), *(byte*) ((int) x + 10), *(byte*) ((int) x + 11), *(byte*) ((int) x + 12), *(byte*) ((int) x + 13), *(byte*) ((int) x + 14), *(byte*) ((int) x + 15));
  }

  /// <summary>
  /// Starts self as an empty pair, with the variant pointer at 0 and the count block at 4. It
  /// shares _Other's variant only when _Other has a count block and cuu accepts it, in which case
  /// day attaches both to self. Otherwise self stays empty.
  /// </summary>
  [SpecialName]
  internal static unsafe std.tr1.SharedVariant* CopySharedVariant(std.tr1.SharedVariant* self, std.tr1.SharedVariant* _Other)
  {
    *(int*) self = 0;
    *(int*) ((int) self + 4) = 0;
    std.tr1._Ref_count_base* refCount = (std.tr1._Ref_count_base*) *(int*) ((int) _Other + 4);
    tagVARIANT* variant = (tagVARIANT*) *(int*) _Other;
    if (refCount != null && Module1.cuu(refCount))
      Module1.day((std.tr1.SharedVariantBase*) self, variant, refCount);
    return self;
  }

  /// <summary>
  /// Exchanges both words of the two pairs unconditionally. Swapping a pair with itself leaves it
  /// as it was.
  /// </summary>
  internal static unsafe void SwapSharedVariant(std.tr1.SharedVariant* self, std.tr1.SharedVariant* _Other)
  {
    std.tr1._Ref_count_base* refCountBasePtr = (std.tr1._Ref_count_base*) *(int*) ((int) self + 4);
    *(int*) ((int) self + 4) = *(int*) ((int) _Other + 4);
    *(int*) ((int) _Other + 4) = (int) refCountBasePtr;
    tagVARIANT* variant = (tagVARIANT*) *(int*) self;
    *(int*) self = *(int*) _Other;
    *(int*) _Other = (int) variant;
  }

  internal static unsafe std.tr1.SharedVariantBase* InitSharedVariantBase(std.tr1.SharedVariantBase* self)
  {
    *(int*) self = 0;
    *(int*) ((int) self + 4) = 0;
    return self;
  }

  internal static unsafe void SwapSharedBase(std.tr1.SharedVariantBase* self, std.tr1.SharedVariantBase* _Right)
  {
    std.tr1._Ref_count_base* refCountBasePtr = (std.tr1._Ref_count_base*) *(int*) ((int) self + 4);
    *(int*) ((int) self + 4) = *(int*) ((int) _Right + 4);
    *(int*) ((int) _Right + 4) = (int) refCountBasePtr;
    tagVARIANT* variant = (tagVARIANT*) *(int*) self;
    *(int*) self = *(int*) _Right;
    *(int*) _Right = (int) variant;
  }

  /// <summary>
  /// Same conditional sharing as CopySharedVariant, but self is not zeroed first.
  /// </summary>
  internal static unsafe void CopySharedBase(std.tr1.SharedVariantBase* self, std.tr1.SharedVariantBase* _Other)
  {
    std.tr1._Ref_count_base* refCount = (std.tr1._Ref_count_base*) *(int*) ((int) _Other + 4);
    tagVARIANT* variant = (tagVARIANT*) *(int*) _Other;
    if (refCount != null && Module1.cuu(refCount))
      Module1.day(self, variant, refCount);
  }

  internal static unsafe void SwapVariantPointers(tagVARIANT** _Left, tagVARIANT** _Right)
  {
    tagVARIANT* variant = *_Left;
    *_Left = *_Right;
    *_Right = variant;
  }

  /// <summary>
  /// Counts the wide characters up to the terminator and hands that count to dav with _Off. For
  /// L"hi" the pointer advances 4 bytes, so the count is 4 &gt;&gt; 1 = 2. An empty string gives 0.
  /// </summary>
  internal static unsafe std.BasicString* AssignStringFromPointer(std.BasicString* self, uint _Off, char* _Ptr)
  {
    char* chPtr = _Ptr;
    if ((int) *(short*) _Ptr != 0)
    {
      do
      {
        chPtr = (char*) ((int) chPtr + 2);
      }
      while ((int) *(short*) chPtr != 0);
    }
    uint num = (uint) ((int) chPtr - (int) _Ptr >> 1);
    return Module1.dav(self, _Off, _Ptr, num);
  }

  /// <summary>
  /// Ensures capacity for _Newcap characters. The length is stored at offset 16 and the capacity at
  /// offset 20.
  /// </summary>
  internal static unsafe void ReserveStringCapacity(std.BasicString* self, uint _Newcap)
  {
    uint size = (uint) *(int*) ((int) self + 16);
    // Nothing happens when the current length already exceeds the request or the capacity equals
    // it exactly.
    if (size > _Newcap || *(int*) ((int) self + 20) == (int) _Newcap)
      return;
    if (!Module1.bze(self, _Newcap, true))
      return;
    *(int*) ((int) self + 16) = (int) size;
    char* buffer = (uint) *(int*) ((int) self + 20) < 8U ? (char*) self : (char*) *(int*) self;
    *(short*) ((int) (size * 2U) + (int) buffer) = (short) 0;
  }

  internal static unsafe tagVARIANT** PassThroughVariantPointer(tagVARIANT** _Arg)
  {
    return _Arg;
  }

  internal static unsafe std.BasicString* PassThroughString(std.BasicString* _Arg)
  {
    return _Arg;
  }

  internal static unsafe void DestroyListNodeBase(DataTypes.ListNodeBase* self)
  {
    Module1.cgm((std.tr1.ReferenceCounted*) self);
  }

  /// <summary>
  /// The first word holds a GCHandle as an IntPtr, and the handle's target is cast to the list
  /// type. A target of another type throws InvalidCastException. GetObjectListFromHandle below does
  /// exactly the same.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe List<AfRdsa.EaSdkObjectListHolder.Item> GetObjectList(ListHandle* self)
  {
    IntPtr target = new IntPtr(*(int*) self);
    return (List<AfRdsa.EaSdkObjectListHolder.Item>) ((GCHandle) target).Target;
  }

  [SecuritySafeCritical]
  internal static unsafe List<AfRdsa.EaSdkObjectListHolder.Item> GetObjectListFromHandle(ListHandle* self)
  {
    IntPtr target = new IntPtr(*(int*) self);
    return (List<AfRdsa.EaSdkObjectListHolder.Item>) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Zeroes self and then, for distinct objects, swaps with _Right. Self ends up with _Right's
  /// holder and count block, and _Right is left with the zeroed pair. AssignSharedHolderBase has
  /// the same steps.
  /// </summary>
  internal static unsafe std.tr1.SharedHolder* AssignSharedHolder(std.tr1.SharedHolder* self, std.tr1.SharedHolder* _Right)
  {
    *(int*) self = 0;
    *(int*) ((int) self + 4) = 0;
    if ((int) self != (int) _Right)
    {
      std.tr1._Ref_count_base* refCountBasePtr = (std.tr1._Ref_count_base*) *(int*) ((int) self + 4);
      *(int*) ((int) self + 4) = *(int*) ((int) _Right + 4);
      *(int*) ((int) _Right + 4) = (int) refCountBasePtr;
      AfRdsa.EaSdkObjectListHolder* holder = (AfRdsa.EaSdkObjectListHolder*) *(int*) self;
      *(int*) self = *(int*) _Right;
      *(int*) _Right = (int) holder;
    }
    return self;
  }

  internal static unsafe void DestroySharedHolder(std.tr1.SharedHolder* self)
  {
    Module1.dbo((std.tr1.SharedHolderBase*) self);
  }

  internal static unsafe AfRdsa.EaSdkObjectListHolder* GetHolderPointer(std.tr1.SharedHolder* self)
  {
    return (AfRdsa.EaSdkObjectListHolder*) *(int*) self;
  }

  internal static unsafe AfRdsa.EaSdkObjectListHolder* GetHolderValue(std.tr1.SharedHolder* self)
  {
    return (AfRdsa.EaSdkObjectListHolder*) *(int*) self;
  }

  internal static unsafe std.tr1.SharedHolderBase* AssignSharedHolderBase(std.tr1.SharedHolderBase* self, std.tr1.SharedHolderBase* _Right)
  {
    *(int*) self = 0;
    *(int*) ((int) self + 4) = 0;
    if ((int) self != (int) _Right)
    {
      std.tr1._Ref_count_base* refCountBasePtr = (std.tr1._Ref_count_base*) *(int*) ((int) self + 4);
      *(int*) ((int) self + 4) = *(int*) ((int) _Right + 4);
      *(int*) ((int) _Right + 4) = (int) refCountBasePtr;
      AfRdsa.EaSdkObjectListHolder* holder = (AfRdsa.EaSdkObjectListHolder*) *(int*) self;
      *(int*) self = *(int*) _Right;
      *(int*) _Right = (int) holder;
    }
    return self;
  }

  internal static unsafe AfRdsa.EaSdkObjectListHolder* GetHolderBasePointer(std.tr1.SharedHolderBase* self)
  {
    return (AfRdsa.EaSdkObjectListHolder*) *(int*) self;
  }

  /// <summary>
  /// Skips the swap when both arguments are the same object. SwapHolderRaw performs the same
  /// exchange without that check.
  /// </summary>
  internal static unsafe void SwapHolderBase(std.tr1.SharedHolderBase* self, std.tr1.SharedHolderBase* _Right)
  {
    if ((int) self == (int) _Right)
      return;
    std.tr1._Ref_count_base* refCountBasePtr = (std.tr1._Ref_count_base*) *(int*) ((int) self + 4);
    *(int*) ((int) self + 4) = *(int*) ((int) _Right + 4);
    *(int*) ((int) _Right + 4) = (int) refCountBasePtr;
    AfRdsa.EaSdkObjectListHolder* holder = (AfRdsa.EaSdkObjectListHolder*) *(int*) self;
    *(int*) self = *(int*) _Right;
    *(int*) _Right = (int) holder;
  }

  internal static unsafe void SwapHolderRaw(std.tr1.SharedHolderBase* self, std.tr1.SharedHolderBase* _Right)
  {
    std.tr1._Ref_count_base* refCountBasePtr = (std.tr1._Ref_count_base*) *(int*) ((int) self + 4);
    *(int*) ((int) self + 4) = *(int*) ((int) _Right + 4);
    *(int*) ((int) _Right + 4) = (int) refCountBasePtr;
    AfRdsa.EaSdkObjectListHolder* holder = (AfRdsa.EaSdkObjectListHolder*) *(int*) self;
    *(int*) self = *(int*) _Right;
    *(int*) _Right = (int) holder;
  }

  internal static unsafe std.tr1.SharedHolder* PassThroughSharedHolder(std.tr1.SharedHolder* _Arg)
  {
    return _Arg;
  }

  internal static unsafe DataTypes.ColumnName* PassThroughHeader(DataTypes.ColumnName* _Arg)
  {
    return _Arg;
  }

  internal static unsafe std.tr1.SharedHolderBase* PassThroughHolderBase(std.tr1.SharedHolderBase* _Arg)
  {
    return _Arg;
  }

  internal static unsafe void SwapHolderPointers(AfRdsa.EaSdkObjectListHolder** _Left, AfRdsa.EaSdkObjectListHolder** _Right)
  {
    AfRdsa.EaSdkObjectListHolder* holder = *_Left;
    *_Left = *_Right;
    *_Right = holder;
  }

  internal static unsafe std.tr1.SharedHolder* ResetSharedHolder(std.tr1.SharedHolder* self)
  {
    *(int*) self = 0;
    *(int*) ((int) self + 4) = 0;
    return self;
  }

  /// <summary>
  /// The holder is embedded 12 bytes into the wrapper. DestroyWrapperHolder passes the same address
  /// to dcp.
  /// </summary>
  internal static unsafe AfRdsa.EaSdkObjectListHolder* GetWrapperHolderPointer(std.tr1.SharedHolderWrapper* self)
  {
    return (AfRdsa.EaSdkObjectListHolder*) ((int) self + 12);
  }

  internal static unsafe void DestroyWrapperHolder(std.tr1.SharedHolderWrapper* self)
  {
    Module1.dcp((AfRdsa.EaSdkObjectListHolder*) ((int) self + 12));
  }

  internal static unsafe std.tr1.SharedHolderBase* ResetHolderBase(std.tr1.SharedHolderBase* self)
  {
    *(int*) self = 0;
    *(int*) ((int) self + 4) = 0;
    return self;
  }

  /// <summary>
  /// Forwards the holder pointer and count block to dce, with self viewed as its base pair.
  /// </summary>
  internal static unsafe void InitSharedHolder(std.tr1.SharedHolder* self, AfRdsa.EaSdkObjectListHolder* _Px, std.tr1._Ref_count_base* _Rx)
  {
    Module1.dce((std.tr1.SharedHolderBase*) self, _Px, _Rx);
  }

  internal static unsafe AfRdsa.EaSdkObjectListHolder** PassThroughHolderPointer(AfRdsa.EaSdkObjectListHolder** _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Maps a type code to the matching CLR type, or to its one-dimensional array type when isArray
  /// is set. For example, Int32 gives int, or int[] with isArray.
  /// </summary>
  internal static Type GetSystemType(AfRdsa.TypeCode typeCode, [MarshalAs(UnmanagedType.U1)] bool isArray)
  {
    switch (typeCode)
    {
      case AfRdsa.TypeCode.DBNull:
        return !isArray ? typeof (DBNull) : typeof (DBNull[]);
      case AfRdsa.TypeCode.Boolean:
        return !isArray ? typeof (bool) : typeof (bool[]);
      case AfRdsa.TypeCode.Char:
        return !isArray ? typeof (char) : typeof (char[]);
      case AfRdsa.TypeCode.SByte:
        return !isArray ? typeof (sbyte) : typeof (sbyte[]);
      case AfRdsa.TypeCode.Byte:
        return !isArray ? typeof (byte) : typeof (byte[]);
      case AfRdsa.TypeCode.Int16:
        return !isArray ? typeof (short) : typeof (short[]);
      case AfRdsa.TypeCode.UInt16:
        return !isArray ? typeof (ushort) : typeof (ushort[]);
      case AfRdsa.TypeCode.Int32:
        return !isArray ? typeof (int) : typeof (int[]);
      case AfRdsa.TypeCode.UInt32:
        return !isArray ? typeof (uint) : typeof (uint[]);
      case AfRdsa.TypeCode.Int64:
        return !isArray ? typeof (long) : typeof (long[]);
      case AfRdsa.TypeCode.UInt64:
        return !isArray ? typeof (ulong) : typeof (ulong[]);
      case AfRdsa.TypeCode.Single:
        return !isArray ? typeof (float) : typeof (float[]);
      case AfRdsa.TypeCode.Double:
        return !isArray ? typeof (double) : typeof (double[]);
      case AfRdsa.TypeCode.Decimal:
        return !isArray ? typeof (Decimal) : typeof (Decimal[]);
      case AfRdsa.TypeCode.DateTime:
        return !isArray ? typeof (DateTime) : typeof (DateTime[]);
      case AfRdsa.TypeCode.String:
        return !isArray ? typeof (string) : typeof (string[]);
      // Any code not listed here maps to object or object[].
      default:
        return !isArray ? typeof (object) : typeof (object[]);
    }
  }
}
