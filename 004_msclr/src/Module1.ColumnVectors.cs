/*
 * Manages flat arrays of 168-byte column records through three 32-bit words: first element at
 * offset 0, end of used elements at offset 4, end of storage at offset 8, with an allocator slot
 * at offset 12. Count, capacity, growth, copy and teardown all work from these words. Other
 * helpers swap or move two-word holders, track a three-state cursor over an entity iterator, and
 * wrap GC handles stored as 32-bit values. Pointers are cast to int throughout, so every address
 * is handled as a 32-bit value.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Exchanges both words of the two holders, the word at offset 4 first and then the word at
	/// offset 0; passing the same pointer twice leaves it unchanged.
	/// </summary>
	internal unsafe static void SwapPointers(std.tr1.ElementPointer* _Left, std.tr1.ElementPointer* _Right)
	{
		int savedRep = *(int*)((byte*)_Left + 4);
		*(int*)((byte*)_Left + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = savedRep;
		int savedPtr = *(int*)_Left;
		*(int*)_Left = *(int*)_Right;
		*(int*)_Right = savedPtr;
	}

	/// <summary>
	/// Reinterprets the uninitialized holder as a shared-pointer block and lets InitSharedPointer
	/// fill it from the object and reference-count pointers.
	/// </summary>
	internal unsafe static void InitCharPointer(std.tr1.ElementPointer* _Uninitialized, char* _Px, std.tr1._Ref_count_base* _Rx)
	{
		InitSharedPointer((std.tr1.SharedPointerBlock*)_Uninitialized, _Px, _Rx);
	}

	/// <summary>
	/// Same forwarding as InitCharPointer, for a Binary object pointer.
	/// </summary>
	internal unsafe static void InitBinaryPointer(std.tr1.ElementPointer* _Uninitialized, DataTypes.Binary* _Px, std.tr1._Ref_count_base* _Rx)
	{
		InitSharedPointer((std.tr1.SharedPointerBlock*)_Uninitialized, _Px, _Rx);
	}

	internal unsafe static void FillBytes(sbyte* _Dest, uint _Count, sbyte* _Val)
	{
		// Zero count must return here: the do-while below would otherwise write one byte and the
		// unsigned decrement would wrap _Count to uint.MaxValue.
		if (0u >= _Count)
		{
			return;
		}
		do
		{
			*_Dest = *_Val;
			_Count--;
			_Dest = _Dest + 1;
		}
		while (0u < _Count);
	}

	internal unsafe static std.tr1.ElementPointer* AsIs(std.tr1.ElementPointer* _Arg)
	{
		return _Arg;
	}

	internal unsafe static sbyte* CopyBytesAdvance(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.CopyTagBase* _Unchecked, sbyte* _Tag, std._Scalar_ptr_iterator_tag _IteratorTag)
	{
		// Byte distance between the two pointers taken as 32-bit values; _First at 100 and _Last
		// at 140 give count 40.
		uint count = (uint)((int)_Last - (int)_First);
		// memmove allows the ranges to overlap; adding count to its return yields the address just
		// past the last byte written, e.g. 40 bytes past _Dest.
		return (sbyte*)((byte*)memmove(_Dest, _First, count) + count);
	}

	internal unsafe static std.tr1.ElementPointer* NullPointer(std.tr1.ElementPointer* self)
	{
		// Ignores self and always yields null.
		return null;
	}

	internal unsafe static void ResetControl(std.AllocatorRef* _Alval, std.tr1.ElementPointer* _Pdest)
	{
		// The allocator argument is not read; the destination holder is released through
		// ReleaseSharedPointer.
		ReleaseSharedPointer((std.tr1.SharedPointerBlock*)_Pdest);
	}

	internal unsafe static void** PassThroughPointer(void** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ResetControlWithAllocator(std.AllocatorRef* self, std.tr1.ElementPointer* _Ptr)
	{
		ReleaseSharedPointer((std.tr1.SharedPointerBlock*)_Ptr);
	}

	internal unsafe static void ResetControlOnly(std.tr1.ElementPointer* _Ptr)
	{
		ReleaseSharedPointer((std.tr1.SharedPointerBlock*)_Ptr);
	}

	internal unsafe static void* ReleaseAndDelete(std.tr1.ElementPointer* self, uint _Flags)
	{
		// Releases first, then bit 0 of _Flags decides whether the holder's own memory is freed:
		// flags 1 frees it, flags 0 only releases. The return value is self in both cases.
		ReleaseSharedPointer((std.tr1.SharedPointerBlock*)self);
		if ((1u & _Flags) != 0)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Clearing the three words gives the empty layout that FreeColumns and GetColumnCount read as
	/// zero elements.
	/// </summary>
	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_SCHEMA* ResetSimpleSchema(Rdsa.AdoNet.Private.SIMPLE_SCHEMA* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal unsafe static void DisposeSimpleSchema(Rdsa.AdoNet.Private.SIMPLE_SCHEMA* self)
	{
		// The schema is laid out as a column vector, so its teardown is FreeColumns on the same
		// address.
		FreeColumns((std.ColumnVector*)self);
	}

	/// <summary>
	/// Empty state: first, last and end of storage all zero, so count and capacity both compute to
	/// 0.
	/// </summary>
	internal unsafe static std.ColumnVector* ResetColumnVector(std.ColumnVector* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal unsafe static void DisposeColumnVector(std.ColumnVector* self)
	{
		FreeColumns(self);
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* GetColumnAt(std.ColumnVector* self, uint _Pos)
	{
		// No range check against the count: position 2 returns the first element address plus 336
		// bytes.
		return (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)((int)(_Pos * 168u) + *(int*)self);
	}

	internal unsafe static std.ColumnIterator* GetBeginIterator(std.ColumnVector* self, std.ColumnIterator* _Result)
	{
		*(int*)_Result = *(int*)self;
		return _Result;
	}

	internal unsafe static std.ColumnIterator* GetEndIterator(std.ColumnVector* self, std.ColumnIterator* _Result)
	{
		*(int*)_Result = *(int*)((byte*)self + 4);
		return _Result;
	}

	internal unsafe static uint GetColumnCount(std.ColumnVector* self)
	{
		// Count is the used byte span divided by 168; a span of 504 bytes gives 3, and an empty
		// vector gives 0 - 0 = 0.
		return (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 168);
	}

	internal unsafe static void FreeColumns(std.ColumnVector* self)
	{
		// A zero first word means no storage was ever attached, so there is nothing to destroy or
		// free.
		if (*(int*)self != 0)
		{
			// Iterators are orphaned before the elements they could point at are destroyed.
			OrphanAll((std._Container_base0*)self);
			Rdsa.AdoNet.Private.SIMPLE_COLUMN* last = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)*(int*)((byte*)self + 4);
			// Walks [first, last) in 168-byte steps so each constructed column's members are torn
			// down before the block is freed.
			for (Rdsa.AdoNet.Private.SIMPLE_COLUMN* ptr = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)*(int*)self; ptr != last; ptr = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)((byte*)ptr + 168))
			{
				DestroyColumnMembers(ptr);
			}
			// Only the block starting at the first word is freed; slots between last and end of
			// storage were never constructed and are not visited.
			delete((void*)*(int*)self);
		}
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
	}

	/// <summary>
	/// Puts the holder in the empty three-zero state; the allocator argument is not read.
	/// </summary>
	internal unsafe static std.ColumnVectorHolder* InitColumnVector(std.ColumnVectorHolder* _Our_alloc, std.ColumnAllocator* _Al)
	{
		*(int*)_Our_alloc = 0;
		*(int*)((byte*)_Our_alloc + 4) = 0;
		*(int*)((byte*)_Our_alloc + 8) = 0;
		return _Our_alloc;
	}

	internal unsafe static void DestroyEmpty(std.ColumnVectorHolder* self)
	{
	}

	internal unsafe static std.ColumnAllocator* Allocator(std.ColumnAllocator* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static std.ColumnAllocator* Allocator(std.ColumnAllocator* self, std.ColumnAllocator* other)
	{
		return self;
	}

	internal unsafe static uint GetCapacity(std.ColumnVector* self)
	{
		// Capacity uses the end-of-storage word at offset 8 rather than the last-used word, so it
		// counts reserved slots too.
		return (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 168);
	}

	internal unsafe static uint GetMaxSize(std.ColumnVector* self)
	{
		// Same fixed limit as MaxAllocSize and the bound inside CalculateGrowth.
		return 25565281u;
	}

	/// <summary>
	/// Destroys the members of each column in [_First, _Last) without freeing storage; equal
	/// pointers do nothing.
	/// </summary>
	internal unsafe static void DestroyColumnRange(std.ColumnVector* self, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last)
	{
		Rdsa.AdoNet.Private.SIMPLE_COLUMN* ptr = _First;
		if (_First == _Last)
		{
			return;
		}
		do
		{
			DestroyColumnMembers(ptr);
			ptr = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)((byte*)ptr + 168);
		}
		while (ptr != _Last);
	}

	internal unsafe static uint CalculateGrowth(std.ColumnVector* self, uint _Count)
	{
		// Current capacity in elements, from the same 168-byte span arithmetic as GetCapacity.
		uint capacity = (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 168);
		uint half = capacity >> 1;
		uint result;
		// Grows by half when capacity + half stays within the limit, otherwise yields 0 so the
		// request decides. Capacity 10 gives half 5 and grown 15.
		uint grown = ((25565281u - half >= capacity) ? (capacity + half) : 0u);
		result = grown;
		// The request wins when larger: with grown 15, a _Count of 12 returns 15 and a _Count of
		// 20 returns 20.
		if (grown < _Count)
		{
			result = _Count;
		}
		return result;
	}

	internal unsafe static void DeallocateColumns(std.ColumnAllocator* _Alval, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Ptr, uint count)
	{
		// The whole block is freed regardless of count.
		delete((void*)_Ptr);
	}

	internal unsafe static std.ColumnIterator* InitIteratorFromPointer(std.ColumnIterator* self, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal unsafe static std.ColumnIterator* OffsetIterator(std.ColumnIterator* self, int _Off)
	{
		*(int*)self = *(int*)self + _Off * 168;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNotEqual(std.ColumnCursor* self, std.ColumnCursor* _Right)
	{
		// Compares only the stored addresses.
		return *(int*)self != *(int*)_Right;
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* AllocateColumns(std.ColumnAllocator* self, uint _Count)
	{
		// Passes the count with a typed null so AllocateColumnStorage is chosen for SIMPLE_COLUMN
		// storage.
		return AllocateColumnStorage(_Count, (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)null);
	}

	internal unsafe static uint MaxAllocSize(std.ColumnAllocator* self)
	{
		return 25565281u;
	}

	internal unsafe static std.ColumnCursor* InitCursorFromPointer(std.ColumnCursor* self, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal unsafe static std.ColumnCursor* OffsetCursor(std.ColumnCursor* self, int _Off)
	{
		*(int*)self = *(int*)self + _Off * 168;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEqual(std.ColumnCursor* self, std.ColumnCursor* _Right)
	{
		return *(int*)self == *(int*)_Right;
	}

	/// <summary>
	/// Intentionally empty; nothing in the cursor needs resetting.
	/// </summary>
	internal unsafe static void ResetCursor(std.ColumnCursor* self, std.ColumnCursor* _Right)
	{
	}

	internal unsafe static void FillColumns(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, uint _Count, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Pval, std.ColumnAllocator* _Al)
	{
		std._Nonscalar_ptr_iterator_tag _Unchecked_type = default(std._Nonscalar_ptr_iterator_tag);
		// Forwards with a default tag and 0 for the unchecked fill.
		FillColumnsUnchecked(_First, _Count, _Pval, _Al, 0, _Unchecked_type);
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* CopyColumns(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Dest)
	{
		std._Nonscalar_ptr_iterator_tag _Tag = default(std._Nonscalar_ptr_iterator_tag);
		return CopyColumns(_First, _Last, _Dest, _Tag);
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* CopyColumnsToVector(std.ColumnVector* self, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Ptr)
	{
		std._Nonscalar_ptr_iterator_tag _Unchecked_type = default(std._Nonscalar_ptr_iterator_tag);
		// The allocator lives at offset 12 of the vector, right after the three pointer words.
		return CopyColumnsUnchecked(_First, _Last, _Ptr, (std.ColumnAllocator*)((byte*)self + 12), 0, _Unchecked_type);
	}

	internal unsafe static void DestroyColumnRangeWithAlloc(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last, std.ColumnAllocator* _Al)
	{
		Rdsa.AdoNet.Private.SIMPLE_COLUMN* ptr = _First;
		if (_First == _Last)
		{
			return;
		}
		do
		{
			DestroyColumnMembers(ptr);
			ptr = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)((byte*)ptr + 168);
		}
		while (ptr != _Last);
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* NullColumn(Rdsa.AdoNet.Private.SIMPLE_COLUMN* self)
	{
		return null;
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag DefaultIteratorTag(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Left, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Right)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* CopyColumns(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Dest, std._Nonscalar_ptr_iterator_tag tag)
	{
		// An empty range returns _Dest unchanged.
		if (_First != _Last)
		{
			// ptr runs 32 bytes ahead of the source column, so ptr - 32 is the column start and
			// ptr + 135 its last byte.
			byte* ptr = (byte*)_First + 32;
			do
			{
				byte* dest = (byte*)_Dest;
				// The name-like string at offset 0 goes through AppendString; the scalar fields at
				// 28 to 48 are then copied by value.
				AppendString((std.BasicString*)dest, (std.BasicString*)(ptr - 32));
				*(int*)(dest + 28) = *(int*)(ptr - 4);
				*(int*)(dest + 32) = *(int*)ptr;
				*(int*)(dest + 36) = *(int*)(ptr + 4);
				*(int*)(dest + 40) = *(int*)(ptr + 8);
				*(ushort*)(dest + 44) = *(ushort*)(ptr + 12);
				*(ushort*)(dest + 46) = *(ushort*)(ptr + 14);
				*(dest + 48) = *(ptr + 16);
				// Four more strings at offsets 52, 80, 108 and 136, each 28 bytes apart, followed
				// by four single bytes at 164 to 167.
				AppendString((std.BasicString*)(dest + 52), (std.BasicString*)(ptr + 20));
				AppendString((std.BasicString*)(dest + 80), (std.BasicString*)(ptr + 48));
				AppendString((std.BasicString*)(dest + 108), (std.BasicString*)(ptr + 76));
				AppendString((std.BasicString*)(dest + 136), (std.BasicString*)(ptr + 104));
				*(dest + 164) = *(ptr + 132);
				*(dest + 165) = *(ptr + 133);
				*(dest + 166) = *(ptr + 134);
				*(dest + 167) = *(ptr + 135);
				// Both cursors step one 168-byte column; the loop stops when ptr - 32 reaches
				// _Last.
				_Dest = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)(dest + 168);
				ptr += 168;
			}
			while (ptr - 32 != (byte*)_Last);
		}
		// Returns one past the last destination column written.
		return _Dest;
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* CopyColumnsAlloc(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Dest, std.ColumnAllocator* _Al)
	{
		std._Nonscalar_ptr_iterator_tag _Unchecked_type = default(std._Nonscalar_ptr_iterator_tag);
		// Forwards with the given allocator, a default tag and 0.
		return CopyColumnsUnchecked(_First, _Last, _Dest, _Al, 0, _Unchecked_type);
	}

	internal unsafe static void DestroyColumnRangeWithAlloc(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last, std.ColumnAllocator* _Al, std._Nonscalar_ptr_iterator_tag tag)
	{
		// Same walk as DestroyColumnRange; the tag only selects this overload.
		if (_First == _Last)
		{
			return;
		}
		do
		{
			DestroyColumnMembers(_First);
			_First = (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)((byte*)_First + 168);
		}
		while (_First != _Last);
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* AssignColumn(Rdsa.AdoNet.Private.SIMPLE_COLUMN* self, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Src)
	{
		// Field-by-field copy using the same offsets as CopyColumns: strings through AppendString,
		// other fields as raw values.
		AppendString((std.BasicString*)self, (std.BasicString*)_Src);
		*(int*)((byte*)self + 28) = *(int*)((byte*)_Src + 28);
		*(int*)((byte*)self + 32) = *(int*)((byte*)_Src + 32);
		*(int*)((byte*)self + 36) = *(int*)((byte*)_Src + 36);
		*(int*)((byte*)self + 40) = *(int*)((byte*)_Src + 40);
		*(short*)((byte*)self + 44) = *(short*)((byte*)_Src + 44);
		*(short*)((byte*)self + 46) = *(short*)((byte*)_Src + 46);
		*(sbyte*)((byte*)self + 48) = *(sbyte*)((byte*)_Src + 48);
		AppendString((std.BasicString*)((byte*)self + 52), (std.BasicString*)((byte*)_Src + 52));
		AppendString((std.BasicString*)((byte*)self + 80), (std.BasicString*)((byte*)_Src + 80));
		AppendString((std.BasicString*)((byte*)self + 108), (std.BasicString*)((byte*)_Src + 108));
		AppendString((std.BasicString*)((byte*)self + 136), (std.BasicString*)((byte*)_Src + 136));
		*(sbyte*)((byte*)self + 164) = *(sbyte*)((byte*)_Src + 164);
		*(sbyte*)((byte*)self + 165) = *(sbyte*)((byte*)_Src + 165);
		*(sbyte*)((byte*)self + 166) = *(sbyte*)((byte*)_Src + 166);
		*(sbyte*)((byte*)self + 167) = *(sbyte*)((byte*)_Src + 167);
		return self;
	}

	internal unsafe static void ConstructColumnAt(std.ColumnAllocator* _Alval, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Pdest, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Src)
	{
		Rdsa.AdoNet.Private.SIMPLE_COLUMN* ptr = _Pdest;
		bool constructed = false;
		try
		{
			// A null destination counts as done, so the finally block skips cleanup and nothing is
			// constructed.
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			// If CopyConstructColumn throws, constructed stays false and the finally block runs
			// delete(ptr, _Pdest) before the exception propagates.
			CopyConstructColumn(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(ptr, _Pdest);
			}
		}
	}

	internal unsafe static void DestroyColumnAt(std.ColumnAllocator* _Alval, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Pdest)
	{
		DestroyColumnMembers(_Pdest);
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* ReturnColumnPointer(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructColumnFrom(std.ColumnAllocator* self, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Ptr, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Val)
	{
		Rdsa.AdoNet.Private.SIMPLE_COLUMN* ptr = _Ptr;
		bool constructed = false;
		try
		{
			// Same null and failure handling as ConstructColumnAt, reached through the allocator
			// instance.
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			CopyConstructColumn(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(ptr, _Ptr);
			}
		}
	}

	internal unsafe static void DestroyColumnPointer(std.ColumnAllocator* self, Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Ptr)
	{
		// Destroys members only; the column's memory stays allocated.
		DestroyColumnMembers(_Ptr);
	}

	internal unsafe static Rdsa.AdoNet.Private.SIMPLE_COLUMN* ReturnColumnValue(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroyColumn(Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Ptr)
	{
		DestroyColumnMembers(_Ptr);
	}

	internal unsafe static void* DestroyColumnAndFree(Rdsa.AdoNet.Private.SIMPLE_COLUMN* self, uint _Flags)
	{
		// Same shape as ReleaseAndDelete: members destroyed first, then bit 0 of _Flags decides
		// whether the column's own memory is freed.
		DestroyColumnMembers(self);
		if ((1u & _Flags) != 0)
		{
			delete(self);
		}
		return self;
	}

	internal unsafe static void DisposeInnerRef(std.tr1.ConstRefHolder* self)
	{
		// Releases the inner holder through its base holder layout.
		ReleaseRefHolderBase((std.tr1.RefHolderBase*)self);
	}

	internal unsafe static void FreeBuffer(std.VectorBuffer* self)
	{
		// Like FreeColumns, but no element destruction runs; only orphaning and freeing the block.
		if (*(int*)self != 0)
		{
			OrphanAll((std._Container_base0*)self);
			delete((void*)*(int*)self);
		}
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEmptyIter(Data.DataIterState* self)
	{
		// The state word at offset 4 is 0 before the first advance and after ResetIter, 1 while
		// positioned and 2 once exhausted.
		return *(int*)((byte*)self + 4) == 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryAdvance(Data.DataIterState* self)
	{
		// After state 2 the underlying MoveNextDrEavIter is not called again. A true result marks
		// the cursor positioned; anything else pins it at 2.
		if (*(int*)((byte*)self + 4) != 2 && MoveNextDrEavIter((AfRdsa.GetDrEavIter*)self))
		{
			*(int*)((byte*)self + 4) = 1;
			return true;
		}
		*(int*)((byte*)self + 4) = 2;
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEndState(Data.DataIterState* self)
	{
		return *(int*)((byte*)self + 4) == 2;
	}

	internal unsafe static void ResetIter(Data.DataIterState* self)
	{
		// Resets the underlying iterator first, then returns the state word to 0 so TryAdvance
		// will call MoveNextDrEavIter again.
		ResetDrEavIter((AfRdsa.GetDrEavIter*)self);
		*(int*)((byte*)self + 4) = 0;
	}

	internal unsafe static void DisposeRefHolder(std.tr1.SharedStateHolder* self)
	{
		ReleaseHolderTarget((std.tr1.HolderTarget*)self);
	}

	internal unsafe static void DisposeRefCounted(std.tr1.ImplHolder* self)
	{
		ReleaseImplPtrHolder((std.tr1.ImplPtrHolder*)self);
	}

	internal unsafe static AfRdsa.GetDrEavIterImplClr* GetImplPointer(std.tr1.ImplHolder* holder)
	{
		// Loads the pointer word at offset 0 of the holder.
		return (AfRdsa.GetDrEavIterImplClr*)*(int*)holder;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static GcHandleRef* AllocHandle(GcHandleRef* _Thisx)
	{
		// Allocates a normal handle with no target; Set and Get calls need this first, and
		// FreeHandle ends its use.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)_Thisx = (int)intPtr.ToPointer();
		return _Thisx;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(GcHandleRef* _Thisx)
	{
		// Rebuilds the GCHandle from the 32-bit value stored at offset 0.
		IntPtr intPtr = new IntPtr(*(int*)_Thisx);
		GCHandle gCHandle = (GCHandle)intPtr;
		// The slot is zeroed after Free so it no longer holds the released handle value.
		gCHandle.Free();
		*(int*)_Thisx = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static GcHandleRef* SetHandleTarget(GcHandleRef* _Thisx, Func<OSIsoft.AF.Asset.AFValue, bool> t)
	{
		IntPtr intPtr = new IntPtr(*(int*)_Thisx);
		GCHandle gCHandle = (GCHandle)intPtr;
		// Replaces the object the handle keeps alive.
		gCHandle.Target = t;
		return _Thisx;
	}

	[SecuritySafeCritical]
	internal unsafe static Func<OSIsoft.AF.Asset.AFValue, bool> GetHandleTarget(GcHandleRef* _Thisx)
	{
		IntPtr intPtr = new IntPtr(*(int*)_Thisx);
		GCHandle gCHandle = (GCHandle)intPtr;
		// A null target casts to null; a target of another type makes the cast throw
		// InvalidCastException.
		return (Func<OSIsoft.AF.Asset.AFValue, bool>)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static GcObjectHandle* AllocObjHandle(GcObjectHandle* _Thisx)
	{
		// Same allocation pattern as AllocHandle, for the handle that holds the boundary-check
		// object.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)_Thisx = (int)intPtr.ToPointer();
		return _Thisx;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeObjHandle(GcObjectHandle* _Thisx)
	{
		// Frees the handle, then zeroes the slot like FreeHandle.
		IntPtr intPtr = new IntPtr(*(int*)_Thisx);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int*)_Thisx = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static GcObjectHandle* SetObjHandleTarget(GcObjectHandle* _Thisx, c.CheckBoundaryValues t)
	{
		IntPtr intPtr = new IntPtr(*(int*)_Thisx);
		GCHandle gCHandle = (GCHandle)intPtr;
		// Replaces the object the handle keeps alive.
		gCHandle.Target = t;
		return _Thisx;
	}

	[SecuritySafeCritical]
	internal unsafe static c.CheckBoundaryValues GetObjHandleTarget(GcObjectHandle* _Thisx)
	{
		IntPtr intPtr = new IntPtr(*(int*)_Thisx);
		GCHandle gCHandle = (GCHandle)intPtr;
		// Same cast rules as GetHandleTarget: null passes through and a wrong type throws.
		return (c.CheckBoundaryValues)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static c.CheckBoundaryValues ReadObjHandleTarget(GcObjectHandle* _Thisx)
	{
		// Identical to GetObjHandleTarget.
		IntPtr intPtr = new IntPtr(*(int*)_Thisx);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (c.CheckBoundaryValues)gCHandle.Target;
	}

	internal unsafe static std.tr1.SharedRefView* CastToRefBase(DataTypes.BinaryRecord* _Thisx)
	{
		// Reinterprets the record address without reading it.
		return (std.tr1.SharedRefView*)_Thisx;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsFlagSet(DataTypes.BinaryRecord* _Thisx)
	{
		// True when the byte at offset 24 is nonzero.
		return *((byte*)_Thisx + 24) != 0;
	}

	internal unsafe static void DisposeSharedRefCounter(std.tr1.SharedRefCounter* self)
	{
		// Releases through the implementation layout of the counter.
		ReleaseSharedRefCounterImpl((std.tr1.SharedRefCounterImpl*)self);
	}

	internal unsafe static void FreeAifBuffer(std.VectorBuffer* self)
	{
		// Same teardown as FreeBuffer: orphan, free the block, zero the three words.
		if (*(int*)self != 0)
		{
			OrphanAll((std._Container_base0*)self);
			delete((void*)*(int*)self);
		}
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
	}

	internal unsafe static void ResetEmptyBlock(std.EmptyBlock* self)
	{
	}

	internal unsafe static void SwapHolders(std.tr1.SharedHolder* self, std.tr1.SharedHolder* _Right)
	{
		// Same two-word exchange as SwapPointers.
		int savedRep = *(int*)((byte*)self + 4);
		*(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = savedRep;
		int savedPtr = *(int*)self;
		*(int*)self = *(int*)_Right;
		*(int*)_Right = savedPtr;
	}

	internal unsafe static std.tr1.ImplHolder* MoveAssign(std.tr1.ImplHolder* _Uninitialized, std.tr1.ImplHolder* _Other)
	{
		*(int*)_Uninitialized = 0;
		*(int*)((byte*)_Uninitialized + 4) = 0;
		// Both words are cleared first, so the swap moves the other holder's pointer and counter
		// here and leaves the other holder zeroed. {P, R} becomes {0, 0} there and {P, R} here;
		// with the same address the holder simply ends zeroed.
		if (_Uninitialized != _Other)
		{
			int savedRep = *(int*)((byte*)_Uninitialized + 4);
			*(int*)((byte*)_Uninitialized + 4) = *(int*)((byte*)_Other + 4);
			*(int*)((byte*)_Other + 4) = savedRep;
			int savedPtr = *(int*)_Uninitialized;
			*(int*)_Uninitialized = *(int*)_Other;
			*(int*)_Other = savedPtr;
		}
		return _Uninitialized;
	}

	internal unsafe static void SwapHandles(std.tr1.ImplHolder* self, std.tr1.ImplHolder* _Right)
	{
		// Same two-word exchange as SwapPointers.
		int savedRep = *(int*)((byte*)self + 4);
		*(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = savedRep;
		int savedPtr = *(int*)self;
		*(int*)self = *(int*)_Right;
		*(int*)_Right = savedPtr;
	}

	internal unsafe static AfRdsa.GetDrEavIterImplClr* GetHandlePointer(std.tr1.ImplPtrHolder* holder)
	{
		// Loads the pointer word at offset 0.
		return (AfRdsa.GetDrEavIterImplClr*)*(int*)holder;
	}

	internal unsafe static void NoOpRange(std.VectorBuffer* self, std.ElementPtr* _First, std.ElementPtr* _Last)
	{
	}

	internal unsafe static void DeallocateUnit(std.ElementAllocator2* self, std.ElementPtr* _Ptr, uint count)
	{
		// Frees the block; count is ignored.
		delete((void*)_Ptr);
	}

	internal unsafe static std.tr1.ImplPtrHolder* MoveAssignRef(std.tr1.ImplPtrHolder* _Uninitialized, std.tr1.ImplPtrHolder* _Other)
	{
		*(int*)_Uninitialized = 0;
		*(int*)((byte*)_Uninitialized + 4) = 0;
		// Same clear-then-swap move as MoveAssign for this holder type.
		if (_Uninitialized != _Other)
		{
			int savedRep = *(int*)((byte*)_Uninitialized + 4);
			*(int*)((byte*)_Uninitialized + 4) = *(int*)((byte*)_Other + 4);
			*(int*)((byte*)_Other + 4) = savedRep;
			int savedPtr = *(int*)_Uninitialized;
			*(int*)_Uninitialized = *(int*)_Other;
			*(int*)_Other = savedPtr;
		}
		return _Uninitialized;
	}

	internal unsafe static void SwapRefs(std.tr1.ImplPtrHolder* self, std.tr1.ImplPtrHolder* _Right)
	{
		// Same two-word exchange.
		int savedRep = *(int*)((byte*)self + 4);
		*(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = savedRep;
		int savedPtr = *(int*)self;
		*(int*)self = *(int*)_Right;
		*(int*)_Right = savedPtr;
	}

	internal unsafe static void SwapIfDifferent(std.tr1.ImplPtrHolder* self, std.tr1.ImplPtrHolder* _Right)
	{
		// Skips the exchange when both arguments are the same holder.
		if (self != _Right)
		{
			int savedRep = *(int*)((byte*)self + 4);
			*(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
			*(int*)((byte*)_Right + 4) = savedRep;
			int savedPtr = *(int*)self;
			*(int*)self = *(int*)_Right;
			*(int*)_Right = savedPtr;
		}
	}

	/// <summary>
	/// Stores the five argument addresses, not their values, in 4-byte slots at offsets 0 through
	/// 16, so the pack refers to the caller's variables.
	/// </summary>
	internal unsafe static std.tr1.ArgPack* InitArgPack(std.tr1.ArgPack* _Uninitialized, DataTypes.FileTime* _Ax0, DataTypes.FileTime* _Ax1, int* _Ax2, bool* _Ax3, bool* _Ax4)
	{
		*(int*)_Uninitialized = (int)_Ax0;
		*(int*)((byte*)_Uninitialized + 4) = (int)_Ax1;
		*(int*)((byte*)_Uninitialized + 4 + 4) = (int)_Ax2;
		*(int*)((byte*)_Uninitialized + 4 + 4 + 4) = (int)_Ax3;
		*(int*)((byte*)_Uninitialized + 4 + 4 + 4 + 4) = (int)_Ax4;
		return _Uninitialized;
	}

	internal unsafe static std.tr1.SharedHolder* PassThroughAgu(std.tr1.SharedHolder* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.ImplHolder* PassThroughHolder(std.tr1.ImplHolder* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.ImplHolder* PassThroughHolderCopy(std.tr1.ImplHolder* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void NoOpDeallocate(std.ElementPtr* _First, std.ElementPtr* _Last, std.ElementAllocator2* _Al)
	{
	}

	internal unsafe static std.tr1.ImplPtrHolder* PassThroughAmu(std.tr1.ImplPtrHolder* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void SwapPointerValues(AfRdsa.GetDrEavIterImplClr** _Left, AfRdsa.GetDrEavIterImplClr** _Right)
	{
		// Exchanges the two stored implementation pointers.
		AfRdsa.GetDrEavIterImplClr* saved = *_Left;
		*_Left = *_Right;
		*_Right = saved;
	}

	internal unsafe static std.tr1.ImplHolder* MoveAssign(std.tr1.ImplHolder* _Uninitialized)
	{
		*(int*)_Uninitialized = 0;
		*(int*)((byte*)_Uninitialized + 4) = 0;
		return _Uninitialized;
	}

	internal unsafe static AfRdsa.GetDrEavIterImplClr* GetInnerImpl(std.tr1.ImplHolderBase* holder)
	{
		// Returns the address 12 bytes into the holder without reading memory, unlike
		// GetImplPointer, which loads the word at offset 0.
		return (AfRdsa.GetDrEavIterImplClr*)((byte*)holder + 12);
	}

	internal unsafe static std.tr1.ImplPtrHolder* MoveAssignRef(std.tr1.ImplPtrHolder* _Uninitialized)
	{
		*(int*)_Uninitialized = 0;
		*(int*)((byte*)_Uninitialized + 4) = 0;
		return _Uninitialized;
	}

	internal unsafe static std.tr1.ArgPack* InitArgPackAlt(std.tr1.ArgPack* _Uninitialized, DataTypes.FileTime* _Fx0, DataTypes.FileTime* _Fx1, int* _Fx2, bool* _Fx3, bool* _Fx4)
	{
		*(int*)_Uninitialized = (int)_Fx0;
		*(int*)((byte*)_Uninitialized + 4) = (int)_Fx1;
		*(int*)((byte*)_Uninitialized + 4 + 4) = (int)_Fx2;
		*(int*)((byte*)_Uninitialized + 4 + 4 + 4) = (int)_Fx3;
		*(int*)((byte*)_Uninitialized + 4 + 4 + 4 + 4) = (int)_Fx4;
		return _Uninitialized;
	}

	internal unsafe static void InitImplRef(std.tr1.ImplHolder* self, AfRdsa.GetDrEavIterImplClr* _Px, std.tr1._Ref_count_base* _Rx)
	{
		// Hands the new pointer and its counter to ResetImplPtrHolder, which acts on the holder
		// through its pointer-holder layout.
		ResetImplPtrHolder((std.tr1.ImplPtrHolder*)self, _Px, _Rx);
	}

	internal unsafe static AfRdsa.EaSdkObjectListHolder* PassThroughObjectList(AfRdsa.EaSdkObjectListHolder* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag DefaultTagForIter(std.ElementPtr* _Left, std.ElementPtr* _Right)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Intentionally empty; this element range needs no teardown.
	/// </summary>
	internal unsafe static void NoOpDeallocate(std.ElementPtr* _First, std.ElementPtr* _Last, std.ElementAllocator2* _Al, std._Nonscalar_ptr_iterator_tag tag)
	{
	}

	internal unsafe static AfRdsa.GetDrEavIterImplClr** PassThroughImplPtr(AfRdsa.GetDrEavIterImplClr** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Identity helpers like this return their argument unchanged.
	/// </summary>
	internal unsafe static DataTypes.FileTime* PassThroughFileTime(DataTypes.FileTime* _Arg)
	{
		return _Arg;
	}

	internal unsafe static int* PassThroughInt(int* _Arg)
	{
		return _Arg;
	}

	internal unsafe static bool* PassThroughBool2(bool* _Arg)
	{
		return _Arg;
	}
}
