/*
 * Gives managed code typed access to native container memory laid out with 4-byte pointer fields,
 * plus a GCHandle slot that carries an AF value enumerator inside native structs. The tuple-style
 * init methods store the addresses of their arguments, not copies, at consecutive 4-byte offsets.
 * A vector of 24-byte EvIds elements keeps its begin, end and capacity pointers at offsets 0, 4
 * and 8. Nodes keep link pointers at 0, 4 and 8, the value at 16, and byte flags at 40 and 41. The
 * handle slot must be filled by AllocHandle before it is assigned or read, and FreeHandle releases
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

internal partial class Module1
{
	/// <summary>
	/// _Fx0 to _Fx4 land at offsets 0 to 16 in 4-byte steps, so the caller's variables must outlive
	/// the struct; the _Nil arguments are ignored.
	/// </summary>
	internal static unsafe std.tr1.ana* InitEffectivenessRange(std.tr1.ana* self, DataTypes.FileTime* _Fx0, DataTypes.FileTime* _Fx1, int* _Fx2, bool* _Fx3, bool* _Fx4, std.tr1._Nil* _Fx5, std.tr1._Nil* _Fx6, std.tr1._Nil* _Fx7, std.tr1._Nil* _Fx8, std.tr1._Nil* _Fx9)
	{
		*(DataTypes.FileTime**)self = _Fx0;
		*(DataTypes.FileTime**)((byte*)self + 4) = _Fx1;
		*(int**)((byte*)self + 8) = _Fx2;
		*(bool**)((byte*)self + 12) = _Fx3;
		*(bool**)((byte*)self + 16) = _Fx4;
		return self;
	}

	internal static unsafe void DestroyNode(std.ElementAllocator2* _Alval, std.ElementPtr* _Pdest)
	{
	}

	internal static unsafe void ConstructNode(std.ElementAllocator2* self, std.ElementPtr* _Ptr)
	{
	}

	/// <summary>
	/// Same pattern with four fields: the FileTime address at 0, the int at 4 and the two bools at
	/// 8 and 12.
	/// </summary>
	internal static unsafe std.tr1.anc* InitTimeRange(std.tr1.anc* self, DataTypes.FileTime* _Fx0, int* _Fx1, bool* _Fx2, bool* _Fx3, std.tr1._Nil* _Fx4, std.tr1._Nil* _Fx5, std.tr1._Nil* _Fx6, std.tr1._Nil* _Fx7, std.tr1._Nil* _Fx8, std.tr1._Nil* _Fx9)
	{
		*(DataTypes.FileTime**)self = _Fx0;
		*(int**)((byte*)self + 4) = _Fx1;
		*(bool**)((byte*)self + 8) = _Fx2;
		*(bool**)((byte*)self + 12) = _Fx3;
		return self;
	}

	internal static unsafe DataTypes.FileTime* PassThroughFileTime2(DataTypes.FileTime* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void DestroyElement(std.ElementPtr* _Ptr)
	{
	}

	/// <summary>
	/// Three fields: the int address at 0 and the bool addresses at 4 and 8.
	/// </summary>
	internal static unsafe std.tr1.anf* InitFlagsRange(std.tr1.anf* self, int* _Fx0, bool* _Fx1, bool* _Fx2, std.tr1._Nil* _Fx3, std.tr1._Nil* _Fx4, std.tr1._Nil* _Fx5, std.tr1._Nil* _Fx6, std.tr1._Nil* _Fx7, std.tr1._Nil* _Fx8, std.tr1._Nil* _Fx9)
	{
		*(int**)self = _Fx0;
		*(bool**)((byte*)self + 4) = _Fx1;
		*(bool**)((byte*)self + 8) = _Fx2;
		return self;
	}

	/// <summary>
	/// Copies the value, not the pointer, from _Sx into _Tx.
	/// </summary>
	internal static unsafe void CopyInt(int* _Tx, int* _Sx)
	{
		*_Tx = *_Sx;
	}

	internal static unsafe int* PassThroughInt2(int* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void CopyBool(bool* _Tx, bool* _Sx)
	{
		*_Tx = *_Sx;
	}

	/// <summary>
	/// The single bool address goes at offset 0.
	/// </summary>
	internal static unsafe std.tr1.anj* InitBoolRange(std.tr1.anj* self, bool* _Fx0, std.tr1._Nil* _Fx1, std.tr1._Nil* _Fx2, std.tr1._Nil* _Fx3, std.tr1._Nil* _Fx4, std.tr1._Nil* _Fx5, std.tr1._Nil* _Fx6, std.tr1._Nil* _Fx7, std.tr1._Nil* _Fx8, std.tr1._Nil* _Fx9)
	{
		*(bool**)self = _Fx0;
		return self;
	}

	internal static unsafe std.tr1.gz* AssignIterator(std.tr1.gz* self, std.tr1.gz* other)
	{
		return self;
	}

	internal static unsafe AfRdsa.AfValueIter* InitValueIterator(AfRdsa.AfValueIter* self)
	{
		// The slot starts with a null target, so GetEnumerator returns null and MoveNextValue
		// returns false until an enumerator is assigned.
		AllocHandle((anm*)self);
		return self;
	}

	internal static unsafe AfRdsa.AfValueIter* AssignValueIterator(AfRdsa.AfValueIter* self, AfRdsa.AfValueIter* other)
	{
		// Both slots end up targeting the same enumerator object, so advancing through either one
		// advances the other.
		IEnumerator<AFValue> enumerator = GetEnumerator((anm*)other);
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Target = enumerator;
		return self;
	}

	internal static unsafe bool MoveNextValue(AfRdsa.AfValueIter* self)
	{
		// A slot with no enumerator counts as an exhausted sequence.
		if (GetEnumerator((anm*)self) == null)
		{
			return false;
		}
		try
		{
			return GetEnumeratorCopy((anm*)self).MoveNext();
		}
		catch (Exception ex)
		{
			// Any exception from MoveNext is handed to cjh and reported as the end of the sequence
			// instead of propagating.
			cjh(ex);
			return false;
		}
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe anm* AllocHandle(anm* self)
	{
		// The handle is a normal one whose target starts as null; its IntPtr goes into the first
		// pointer-sized field of self, where the other handle methods read it back.
		IntPtr handle = (IntPtr)GCHandle.Alloc((object)null);
		*(void**)self = handle.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeHandle(anm* self)
	{
		// After Free the field is zeroed, and converting a zero IntPtr back to a GCHandle throws
		// InvalidOperationException, so the slot needs AllocHandle again before any further use.
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Free();
		*(void**)self = null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe anm* AssignHandle(anm* self, IEnumerator<AFValue> target)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		// Replaces the target in place; the previous enumerator is not disposed here.
		handle.Target = target;
		return self;
	}

	internal static unsafe anm* AssignHandle(anm* self, anm* other)
	{
		IEnumerator<AFValue> enumerator = GetEnumerator(other);
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Target = enumerator;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe IEnumerator<AFValue> GetEnumerator(anm* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		// A null target comes back as null; a target of another type would make the cast throw
		// InvalidCastException.
		return (IEnumerator<AFValue>)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe IEnumerator<AFValue> GetEnumeratorCopy(anm* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		// Returns the stored reference, not a new enumerator, so MoveNext on the result advances
		// the shared enumerator.
		return (IEnumerator<AFValue>)handle.Target;
	}

	internal static AFValues GetAttributeValues(AFAttribute attribute, ref AFTimeRange timeRange, int numberOfValues)
	{
		// Forwards the range and count to AFAttribute.GetValues with no unit of measure.
		return attribute.GetValues(timeRange, numberOfValues, (UOM)null);
	}

	internal static unsafe void ClearVector(std.ano* self)
	{
		ekj((std.anp*)self);
	}

	internal static unsafe std.anq* CopyFirstPointer(std.anp* self, std.anq* result)
	{
		*(void**)result = *(void**)((byte*)self + 4);
		return result;
	}

	/// <summary>
	/// Zeroes the begin, end and capacity pointers without freeing any buffer, leaving an empty
	/// vector.
	/// </summary>
	internal static unsafe std.anr* ResetVector(std.anr* self)
	{
		*(void**)self = null;
		*(void**)((byte*)self + 4) = null;
		*(void**)((byte*)self + 8) = null;
		return self;
	}

	internal static unsafe void ReleaseVector(std.anr* self)
	{
		// Only a non-null buffer goes to eoh and delete; the three pointers are then zeroed, so a
		// second call finds null and frees nothing.
		if (*(void**)self != null)
		{
			eoh((std._Container_base0*)self);
			delete(*(void**)self);
		}
		*(void**)self = null;
		*(void**)((byte*)self + 4) = null;
		*(void**)((byte*)self + 8) = null;
	}

	internal static unsafe uint GetVectorCount(std.anr* self)
	{
		// Count is the byte distance from begin to end divided by the 24-byte element size, e.g.
		// begin 0x1000 and end 0x1048 give 72 / 24 = 3.
		return (uint)((*(byte**)((byte*)self + 4) - *(byte**)self) / 24);
	}

	internal static unsafe bool IsVectorEmpty(std.anr* self)
	{
		// Empty when begin equals end, which includes the all-null state left by ResetVector.
		return *(void**)self == *(void**)((byte*)self + 4);
	}

	internal static unsafe AfRdsa.EvIds* GetElementAt(std.anr* self, uint _Pos)
	{
		// Element _Pos sits at begin + _Pos × 24, e.g. _Pos 2 is begin + 48; callers must keep
		// _Pos below GetVectorCount.
		return (AfRdsa.EvIds*)(*(byte**)self + _Pos * 24u);
	}

	internal static unsafe std.anr* GetVectorBegin(std.tr1.ans* self)
	{
		return *(std.anr**)self;
	}

	internal static unsafe std.ann* InitListNode(std.ann* self)
	{
		elj((std.ant*)self);
		return self;
	}

	internal static unsafe bool NotEqualNode(std.ann* self, std.ann* _Right)
	{
		// Compares only the stored node pointers, not the values inside the nodes.
		return *(void**)self != *(void**)_Right;
	}

	internal static unsafe std.anu* GetNodeValue(std.ant* self)
	{
		// Follows the node pointer at offset 0 of self and returns the area 16 bytes into that
		// node, the same address GetNodeValueAddress2 gives.
		return (std.anu*)(*(byte**)self + 16);
	}

	internal static unsafe std.aoa._Node** GetNodeChildren(std.anp* self)
	{
		// Returns the node pointer stored at offset 4 of self, the field CopyFirstPointer copies.
		return *(std.aoa._Node***)((byte*)self + 4);
	}

	internal static unsafe void FreeNodeBuffer(std.aob* self)
	{
		delete(*(void**)((byte*)self + 4));
	}

	internal static unsafe std.anx* InitNodeValueAllocator(std.anx* self)
	{
		return self;
	}

	internal static unsafe void ClearVectorStorage(std.anr* self)
	{
		// Same steps as ReleaseVector: free a non-null buffer, then zero all three pointers.
		if (*(void**)self != null)
		{
			eoh((std._Container_base0*)self);
			delete(*(void**)self);
		}
		*(void**)self = null;
		*(void**)((byte*)self + 4) = null;
		*(void**)((byte*)self + 8) = null;
	}

	/// <summary>
	/// Zeroes the three pointer fields; _Al is not read.
	/// </summary>
	internal static unsafe std.aoc* ResetVectorAllocator(std.aoc* self, std.anv* _Al)
	{
		*(void**)self = null;
		*(void**)((byte*)self + 4) = null;
		*(void**)((byte*)self + 8) = null;
		return self;
	}

	internal static unsafe void DestroyAllocator(std.aoc* self)
	{
	}

	internal static unsafe std.anv* InitElementAllocator(std.anv* self)
	{
		return self;
	}

	internal static unsafe std.anv* InitElementAllocator(std.anv* self, std.anv* other)
	{
		return self;
	}

	internal static unsafe std.anr* GetTreeHead(std.tr1.aod* self)
	{
		return *(std.anr**)self;
	}

	internal static unsafe bool EqualNode(std.ann* self, std.ann* _Right)
	{
		// Identity test on the node pointers at offset 0, the inverse of NotEqualNode.
		return *(void**)self == *(void**)_Right;
	}

	internal static unsafe std.anu* GetNodeValueBase(std.ant* self)
	{
		return (std.anu*)(*(byte**)self + 16);
	}

	/// <summary>
	/// Stores only the node pointer at offset 0; _Plist is not kept.
	/// </summary>
	internal static unsafe std.anq* InitIteratorNode(std.anq* self, std.aoa._Node* _Pnode, std.aob* _Plist)
	{
		*(std.aoa._Node**)self = _Pnode;
		return self;
	}

	internal static unsafe sbyte* GetNodeColorPointer(std.aoa._Node* _Pnode)
	{
		// The byte at offset 41, next to the flag at 40 that GetNodeIsNilPointer exposes.
		return (sbyte*)((byte*)_Pnode + 41);
	}

	internal static unsafe std.aoa._Node** GetNodeLeftPointer(std.aoa._Node* _Pnode)
	{
		return (std.aoa._Node**)_Pnode;
	}

	internal static unsafe std.aoa._Node** GetNodeRightPointer(std.aoa._Node* _Pnode)
	{
		return (std.aoa._Node**)((byte*)_Pnode + 4);
	}

	internal static unsafe std.aoa._Node** GetNodeParentLink(std.aoa._Node* _Pnode)
	{
		return (std.aoa._Node**)((byte*)_Pnode + 8);
	}

	internal static unsafe std.anu* GetNodeValueAddress2(std.aoa._Node* _Pnode)
	{
		// The value area starts 16 bytes in, after the links at 0, 4 and 8.
		return (std.anu*)((byte*)_Pnode + 16);
	}

	internal static unsafe std.anx* InitNodeValueAllocator(std.anx* self, std.anx* other)
	{
		return self;
	}

	internal static unsafe void FreeNodeAt(std.aoe* self, std.aoa._Node* _Ptr, uint count)
	{
		// The count is ignored; the whole block at _Ptr goes to delete.
		delete((void*)_Ptr);
	}

	internal static unsafe void EraseRange(std.anr* self, AfRdsa.EvIds* _First, AfRdsa.EvIds* _Last)
	{
	}

	internal static unsafe void FreeElements(std.anv* self, AfRdsa.EvIds* _Ptr, uint count)
	{
		delete((void*)_Ptr);
	}

	internal static unsafe std.ann* InitNodeIterator(std.ann* self, std.aoa._Node* _Pnode, std.aob* _Plist)
	{
		*(std.aoa._Node**)self = _Pnode;
		return self;
	}

	internal static unsafe sbyte* GetNodeIsNilPointer(std.aoa._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 40);
	}

	internal static unsafe std.aoa* InitComparer(std.aoa* self, AfRdsa.less_effectiveness_range* _Parg, std.anx* _Al)
	{
		return self;
	}

	internal static unsafe std.aoa._Node* AllocateNodes(std.aoe* self, uint _Count)
	{
		return emo(_Count, (std.aoa._Node*)null);
	}

	internal static unsafe std.ant* InitNodeIteratorBase(std.ant* self, std.aoa._Node* _Pnode, std.aob* _Plist)
	{
		*(std.aoa._Node**)self = _Pnode;
		return self;
	}

	internal static unsafe std.aoa._Node** GetNodeRightSlot(std.anp* self)
	{
		// Address of the field at offset 8 in the node whose pointer is at offset 4 of self, the
		// slot GetNodeParentLink returns for that node.
		return (std.aoa._Node**)(*(byte**)((byte*)self + 4) + 8);
	}

	internal static unsafe std.aoa._Node** GetNodeLeftSlot(std.anp* self)
	{
		// Address of the field at offset 4 in that same node, the slot GetNodeRightPointer
		// returns.
		return (std.aoa._Node**)(*(byte**)((byte*)self + 4) + 4);
	}

	internal static unsafe std.aof* InitRangeArg(std.aof* self, AfRdsa.less_effectiveness_range _Parg)
	{
		return self;
	}

	internal static unsafe std.aoa._Node* GetNodeHead(std.ant* self)
	{
		return *(std.aoa._Node**)self;
	}

	internal static unsafe void DestroyElementRange(AfRdsa.EvIds* _First, AfRdsa.EvIds* _Last, std.anv* _Al)
	{
	}

	internal static unsafe std.anu* PassThroughValue(std.anu* _Val)
	{
		return _Val;
	}

	internal static unsafe void DestroyNodeValue(std.anx* _Alval, std.anu* _Pdest)
	{
		// Passes the field 16 bytes into the value to emw; the value's own memory is not deleted
		// here.
		emw((std.tr1.aod*)((byte*)_Pdest + 16));
	}

	internal static unsafe std.aoe* InitNodeAllocator(std.aoe* self, std.anx* other)
	{
		return self;
	}

	internal static unsafe void DestroyValue(std.anx* self, std.anu* _Ptr)
	{
		emw((std.tr1.aod*)((byte*)_Ptr + 16));
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag GetIteratorTag(AfRdsa.EvIds* first, AfRdsa.EvIds* last)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	internal static unsafe void DestroyElementRange(AfRdsa.EvIds* _First, AfRdsa.EvIds* _Last, std.anv* _Al, std._Nonscalar_ptr_iterator_tag tag)
	{
	}

	internal static unsafe void DestroyValueNode(std.anu* _Ptr)
	{
		emw((std.tr1.aod*)((byte*)_Ptr + 16));
	}

	internal static unsafe void* FreeNodeMemory(std.anu* self, uint flags)
	{
		// Bit 0 of flags decides whether self is also deleted: flags 1 passes the inner field to
		// emw and deletes self, flags 0 only does the emw call; self is returned either way.
		emw((std.tr1.aod*)((byte*)self + 16));
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	internal static unsafe void DestroyNodeHead(std.anu* self)
	{
		emw((std.tr1.aod*)((byte*)self + 16));
	}

	internal static unsafe void DestroyNodeStruct(std.aog* self)
	{
		emw((std.tr1.aod*)((byte*)self + 16));
	}

	internal static unsafe void DestroyHeadBase(std.tr1.ans* self)
	{
		// Hands self itself, not a field at an offset, to emw.
		emw((std.tr1.aod*)self);
	}

	internal static unsafe void DestroyElementPtr(std.anv* _Alval, AfRdsa.EvIds* _Pdest)
	{
	}

	internal static unsafe void DestroyElementAlloc(std.anv* self, AfRdsa.EvIds* _Ptr)
	{
	}

	internal static unsafe void ReleaseElement(AfRdsa.EvIds* _Ptr)
	{
	}
}
