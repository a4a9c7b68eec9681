/*
 * Static helpers for the partial class Module1 that work on native-layout structs through raw
 * pointers; many are thin wrappers that return their argument, exchange two pointer variables, or
 * forward to other Module1 methods under a reinterpreted pointer type. Several struct types keep
 * an 8-byte slot at offset 0 that stores the IntPtr of a GCHandle. An allocating method writes a
 * fresh handle into the slot, setters change that handle's Target, getters cast the Target back to
 * Stream, MemoryStream, byte[] or ValueType, and a free method releases the handle and zeroes the
 * slot. A slot must be allocated before it is read or set, and freed once after its last use.
 * Other helpers step address-holding iterators by 72 bytes, build elements with cleanup when
 * building throws, map mode bits to flag bits, fix the thread culture, and map a type code to a
 * CLR Type.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// Reads the first 8 bytes of the block as an address and returns it typed as an adapter
	/// pointer; no check is made, so the block must already hold a valid address there.
	/// </summary>
	internal unsafe static ObjectRequestBroker.MemoryStreamToOutputStreamAdapter* fin(PaddingBlock13* self)
	{
		return (ObjectRequestBroker.MemoryStreamToOutputStreamAdapter*)(*(long*)self);
	}

	/// <summary>
	/// Returns its argument unchanged, as do the other one-line methods below whose body is a
	/// single return of the parameter.
	/// </summary>
	internal unsafe static std.tr1.acv* fje(std.tr1.acv* _Arg)
	{
		return _Arg;
	}

	internal unsafe static PaddingBlock58* fjf(PaddingBlock58* _Arg)
	{
		return _Arg;
	}

	internal unsafe static PaddingBlock59* fjg(PaddingBlock59* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.adb* fjh(std.tr1.adb* _Arg)
	{
		return _Arg;
	}

	internal unsafe static PaddingBlock27* fji(PaddingBlock27* _Arg)
	{
		return _Arg;
	}

	internal unsafe static PaddingBlock58* fjj(PaddingBlock58* _Arg)
	{
		return _Arg;
	}

	internal unsafe static PaddingBlock59* fjk(PaddingBlock59* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.adb* fjl(std.tr1.adb* _Arg)
	{
		return _Arg;
	}

	internal unsafe static PaddingBlock04* fjm(PaddingBlock04* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Exchanges the two pointer variables through a temporary, so afterwards *_Left holds the old
	/// *_Right and the reverse; both arguments must point at writable pointer variables. fjp, fjr,
	/// fjs and fvf repeat this three-step swap for other pointer types.
	/// </summary>
	internal unsafe static void fjn(AfRdsa.PI_SYSTEM_HOLDER** _Left, AfRdsa.PI_SYSTEM_HOLDER** _Right)
	{
		AfRdsa.PI_SYSTEM_HOLDER* pointer = *_Left;
		*_Left = *_Right;
		*_Right = pointer;
	}

	internal unsafe static PaddingBlock05* fjo(PaddingBlock05* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void fjp(AfRdsa.ReleasePiSystemHolderHandlerHolder** _Left, AfRdsa.ReleasePiSystemHolderHandlerHolder** _Right)
	{
		AfRdsa.ReleasePiSystemHolderHandlerHolder* pointer = *_Left;
		*_Left = *_Right;
		*_Right = pointer;
	}

	internal unsafe static PaddingBlock29* fjq(PaddingBlock29* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void fjr(adc** _Left, adc** _Right)
	{
		adc* ptr = *_Left;
		*_Left = *_Right;
		*_Right = ptr;
	}

	internal unsafe static void fjs(Streams.IOutputStream** _Left, Streams.IOutputStream** _Right)
	{
		Streams.IOutputStream* pointer = *_Left;
		*_Left = *_Right;
		*_Right = pointer;
	}

	/// <summary>
	/// Treats the start of the holder as a GCHandle slot, fills it through fkh with a handle whose
	/// Target is null, and returns the same holder so the call can be chained.
	/// </summary>
	internal unsafe static AfRdsa.PI_SYSTEM_HOLDER* fkf(AfRdsa.PI_SYSTEM_HOLDER* self)
	{
		abx* handle = (abx*)self;
		fkh(handle);
		return self;
	}

	/// <summary>
	/// Allocates a normal GCHandle with a null Target and stores its IntPtr in the slot's 8 bytes.
	/// The handle keeps no object reachable until a Target is assigned, and it stays in the handle
	/// table until fki releases it.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static abx* fkh(abx* self)
	{
		abx* ptr = (abx*)((IntPtr)GCHandle.Alloc(null));
		*(long*)self = (long)ptr;
		return self;
	}

	/// <summary>
	/// Frees the handle in the slot and writes 0 back, so any later getter, setter or second free
	/// fails at the IntPtr-to-GCHandle conversion rather than touching a released handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void fki(abx* self)
	{
		// Rebuilds the GCHandle from the stored IntPtr; converting a zero IntPtr throws
		// InvalidOperationException, so the slot must hold a live handle.
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(long*)self = 0L;
	}

	/// <summary>
	/// Same release-and-zero step as fki, for the slot that fle fills with a handle to an
	/// EventHandler.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void fkj(adc* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(long*)self = 0L;
	}

	internal unsafe static System.EventHandler* fkk(System.EventHandler* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Forwards to fld with self reinterpreted as the block type fld takes; the address itself is
	/// passed unchanged. fkn and fkp follow the same pattern with flb and flc.
	/// </summary>
	internal unsafe static void fkm(std.tr1.adb* self, adc* _Px, std.tr1._Ref_count_base* _Rx)
	{
		Module1.fld((PaddingBlock29*)self, _Px, _Rx);
	}

	internal unsafe static void fkn(PaddingBlock58* self, AfRdsa.PI_SYSTEM_HOLDER* _Px, std.tr1._Ref_count_base* _Rx)
	{
		Module1.flb((PaddingBlock04*)self, _Px, _Rx);
	}

	internal unsafe static void fkp(PaddingBlock59* self, AfRdsa.ReleasePiSystemHolderHandlerHolder* _Px, std.tr1._Ref_count_base* _Rx)
	{
		Module1.flc((PaddingBlock05*)self, _Px, _Rx);
	}

	internal unsafe static AfRdsa.PI_SYSTEM_HOLDER** fkt(AfRdsa.PI_SYSTEM_HOLDER** _Arg)
	{
		return _Arg;
	}

	internal unsafe static AfRdsa.ReleasePiSystemHolderHandlerHolder** fku(AfRdsa.ReleasePiSystemHolderHandlerHolder** _Arg)
	{
		return _Arg;
	}

	internal unsafe static adc** fkv(adc** _Arg)
	{
		return _Arg;
	}

	internal unsafe static Streams.IOutputStream** fkw(Streams.IOutputStream** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Allocates a GCHandle that keeps the EventHandler delegate reachable and writes its IntPtr
	/// over the slot; fkj later frees it. A null target yields a handle with no Target.
	/// </summary>
	internal unsafe static adc* fle(adc* self, System.EventHandler target)
	{
		adc* ptr = (adc*)((IntPtr)GCHandle.Alloc(target));
		*(long*)self = (long)ptr;
		return self;
	}

	/// <summary>
	/// flu receives the adapter pointer typed as an output stream pointer with no address change;
	/// fls below does the same for the input adapter and flt.
	/// </summary>
	internal unsafe static void flq(std.tr1.acv* self, ObjectRequestBroker.MemoryStreamToOutputStreamAdapter* _Px, std.tr1._Ref_count_base* _Rx)
	{
		Module1.flu((PaddingBlock27*)self, (Streams.IOutputStream*)_Px, _Rx);
	}

	internal unsafe static void fls(std.tr1.acw* self, ObjectRequestBroker.NetStreamToInputStreamAdapter* _Px, std.tr1._Ref_count_base* _Rx)
	{
		Module1.flt((PaddingBlock26*)self, (Streams.IInputStream*)_Px, _Rx);
	}

	internal unsafe static void fly(void* first, void* second)
	{
	}

	internal unsafe static void* fmb(std.tr1._Ref_count_base* self, type_info* type)
	{
		return null;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fmh(Streams.IInputStream* stream, uint offset, Streams.SeekOrigin origin)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fmi(Streams.IInputStream* stream)
	{
		return false;
	}

	internal unsafe static void fmj(Streams.IInputStream* stream)
	{
	}

	/// <summary>
	/// Returns the handle's Target cast to Stream: a handle still holding null yields null, and a
	/// Target of any other type throws InvalidCastException.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Stream fmq(ka* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		return (Stream)gCHandle.Target;
	}

	/// <summary>
	/// Builds a flag set from the mode bits. Bit 1 clear starts the result at 4, otherwise at 0;
	/// bit 2 clear adds 2; bit 8 adds 8; bit 4 adds 16. For example, a mode of 1 gives 0 plus 2, so
	/// 2; a mode of 3 gives 0; a mode of 12 gives 4, then 2, 8 and 16, so 30.
	/// </summary>
	internal unsafe static int fms(std.kb* self, int _Mode)
	{
		int num = 0;
		int num2;
		if ((_Mode & 1) != 0)
		{
			num2 = num;
		}
		else
		{
			num2 = 4;
		}
		num = num2;
		// This test is inverted relative to the others: 2 is added when bit 2 is absent from the
		// mode.
		if ((_Mode & 2) == 0)
		{
			num |= 2;
		}
		if ((_Mode & 8) != 0)
		{
			num |= 8;
		}
		if ((_Mode & 4) != 0)
		{
			num |= 16;
		}
		return num;
	}

	internal unsafe static void fnh(std.locale.facet* facet)
	{
		Module1.gef(facet);
	}

	/// <summary>
	/// Compares the two 16-bit values, not the pointers; fnr below returns 65535, the largest
	/// ushort.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fnq(ushort* _Left, ushort* _Right)
	{
		return *_Left == *_Right;
	}

	internal static ushort fnr()
	{
		return ushort.MaxValue;
	}

	internal unsafe static std.kz* fnt(std.kz* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns true without reading either argument, so any pair counts as equal here; fnv returns
	/// false for any pair.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fnu(std.kz* self, std.kz* other)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fnv(std.kz* _Left, std.kz* _Right)
	{
		return false;
	}

	internal unsafe static std.kz* fnw(std.gj* self, std.kz* result)
	{
		return result;
	}

	/// <summary>
	/// Calls the four-argument overload with 0 and ulong.MaxValue as the last two arguments; fnx
	/// makes the identical call, and fhv and fgw further down do the same with the fhv overload.
	/// </summary>
	internal unsafe static std.gj* evz(std.gj* self, std.gj* _Right)
	{
		return Module1.evz(self, _Right, 0uL, 18446744073709551615uL);
	}

	internal unsafe static std.gj* fnx(std.gj* self, std.gj* _Right)
	{
		return Module1.evz(self, _Right, 0uL, 18446744073709551615uL);
	}

	internal unsafe static std.gj* fny(std.gj* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Starts the ka slot lifecycle: this call allocates the handle with a null Target, foh assigns
	/// a Stream, fmq reads it back, and fog releases the handle and zeroes the slot.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ka* fof(ka* self)
	{
		ka* ptr = (ka*)((IntPtr)GCHandle.Alloc(null));
		*(long*)self = (long)ptr;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void fog(ka* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(long*)self = 0L;
	}

	/// <summary>
	/// Replaces the Target of the already allocated handle in place, leaving the slot's IntPtr the
	/// same; calling it before fof, or after fog has zeroed the slot, throws on the conversion.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ka* foh(ka* self, Stream target)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Target = target;
		return self;
	}

	/// <summary>
	/// Reads the Target as a MemoryStream, giving null while none is set; foq below does exactly
	/// the same, and fop and fpp read byte[] Targets the same way.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static MemoryStream foj(jx* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		return (MemoryStream)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static byte[] fop(jy* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		return (byte[])gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static MemoryStream foq(jx* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		return (MemoryStream)gCHandle.Target;
	}

	internal unsafe static void fot(Streams.IOutputStream* stream)
	{
	}

	/// <summary>
	/// Reads the Target as a boxed ValueType; fpd below repeats this.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static ValueType fpa(jz* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		return (ValueType)gCHandle.Target;
	}

	/// <summary>
	/// Copies only the Target reference: the source's Target is fetched through fpa and assigned to
	/// self's existing handle, so the two slots keep separate handles that both refer to the same
	/// boxed object. Both slots must already hold allocated handles.
	/// </summary>
	internal unsafe static jz* fpb(jz* self, jz* source)
	{
		ValueType value = Module1.fpa(source);
		IntPtr value2 = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value2;
		gCHandle.Target = value;
		return self;
	}

	/// <summary>
	/// Allocates a new handle for the boxed value and writes it over the slot; unlike fpb, no
	/// existing handle is needed.
	/// </summary>
	internal unsafe static jz* fpc(jz* self, ValueType target)
	{
		jz* ptr = (jz*)((IntPtr)GCHandle.Alloc(target));
		*(long*)self = (long)ptr;
		return self;
	}

	[SecuritySafeCritical]
	internal unsafe static ValueType fpd(jz* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		return (ValueType)gCHandle.Target;
	}

	/// <summary>
	/// The jx, jy and jz slots follow the ka pattern: fpi, fpk and the one-argument fpc allocate
	/// with a null Target, fpn, fpo and fpb set it, and fpj, fpl and fpm free and zero.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static jx* fpi(jx* self)
	{
		jx* ptr = (jx*)((IntPtr)GCHandle.Alloc(null));
		*(long*)self = (long)ptr;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void fpj(jx* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(long*)self = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static jy* fpk(jy* self)
	{
		jy* ptr = (jy*)((IntPtr)GCHandle.Alloc(null));
		*(long*)self = (long)ptr;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void fpl(jy* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(long*)self = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static jz* fpc(jz* self)
	{
		jz* ptr = (jz*)((IntPtr)GCHandle.Alloc(null));
		*(long*)self = (long)ptr;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void fpm(jz* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(long*)self = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static jx* fpn(jx* self, MemoryStream target)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Target = target;
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static jy* fpo(jy* self, byte[] target)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Target = target;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static jz* fpb(jz* self, ValueType target)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Target = target;
		return self;
	}

	[SecuritySafeCritical]
	internal unsafe static byte[] fpp(jy* self)
	{
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		return (byte[])gCHandle.Target;
	}

	internal unsafe static std.kz* ewe(std.kz* self)
	{
		return self;
	}

	internal unsafe static void frc(DataTypes.FileTime*** self)
	{
	}

	internal unsafe static void frf(std.tr1.agp* self)
	{
		Module1.frg((std.tr1.agq*)self);
	}

	internal unsafe static void fri(std.tr1.ags* self)
	{
		Module1.fgg((PaddingBlock34*)self);
	}

	internal unsafe static void frl(std.ago* self)
	{
		Module1.frp(self);
	}

	internal unsafe static void frq(std.ago* self, std.tr1.agp* first, std.tr1.agp* last)
	{
	}

	internal unsafe static void frs(std.agv* self)
	{
	}

	internal unsafe static std.agt* frt(std.agt* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static std.agt* frt(std.agt* self, std.agt* other)
	{
		return self;
	}

	/// <summary>
	/// Copies the 8-byte address stored at the start of self into result and returns result.
	/// </summary>
	internal unsafe static std.agw* frw(std.ago* self, std.agw* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal unsafe static ulong frz(std.ago* self)
	{
		return 256204778801521550uL;
	}

	internal unsafe static std.agt* fsa(std.ago* self, std.agt* result)
	{
		return result;
	}

	internal unsafe static void fsf(std.agt* self, std.tr1.agp* _Ptr, ulong __unnamed001)
	{
		Module1.delete((void*)_Ptr);
	}

	/// <summary>
	/// Reads the stored address back as an element pointer; fsn does the same for the other
	/// iterator type.
	/// </summary>
	internal unsafe static std.tr1.agp* fsg(std.agw* self)
	{
		return (std.tr1.agp*)(*(long*)self);
	}

	/// <summary>
	/// Advances the stored address by 72 bytes and returns self, so repeated calls visit addresses
	/// 72 bytes apart; fso does the same for the other iterator type.
	/// </summary>
	internal unsafe static std.agw* fsh(std.agw* self)
	{
		*(long*)self = *(long*)self + 72L;
		return self;
	}

	/// <summary>
	/// True when the two stored addresses differ; fsp below is its negation over the same 8 bytes.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fsi(std.agn* self, std.agn* _Right)
	{
		return (*(long*)self == *(long*)_Right) ^ true;
	}

	internal unsafe static ulong fsl(std.agt* self)
	{
		return 256204778801521550uL;
	}

	/// <summary>
	/// Overwrites the stored address with _Parg and returns self; fsr does the same for the other
	/// iterator type.
	/// </summary>
	internal unsafe static std.agw* fsm(std.agw* self, std.tr1.agp* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal unsafe static std.tr1.agp* fsn(std.agn* self)
	{
		return (std.tr1.agp*)(*(long*)self);
	}

	internal unsafe static std.agn* fso(std.agn* self)
	{
		*(long*)self = *(long*)self + 72L;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fsp(std.agn* self, std.agn* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal unsafe static std.agn* fsr(std.agn* self, std.tr1.agp* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal unsafe static void fss(std.agn* self, std.agn* other)
	{
	}

	internal unsafe static std.ago* fsu(std.ago* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.agp* fsv(std.tr1.agp* _Val)
	{
		return _Val;
	}

	internal unsafe static std.tr1.agp* fsw(std.tr1.agp* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Builds the element at _Pdest from _Src through ftk; a null _Pdest builds nothing. The flag
	/// is set only after ftk returns, so if ftk throws, the finally block passes the destination to
	/// the two-argument delete before the exception continues. On success the memory stays with the
	/// caller.
	/// </summary>
	internal unsafe static void fsx(std.agt* _Alval, std.tr1.agp* _Pdest, std.tr1.agp* _Src)
	{
		std.tr1.agp* ptr = _Pdest;
		bool flag = false;
		try
		{
			if (_Pdest == null)
			{
				flag = true;
			}
			else
			{
				Module1.ftk((std.tr1.agq*)_Pdest, (std.tr1.agq*)_Src);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Pdest);
			}
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fsy(std.agt* _Left, std.agt* _Right)
	{
		return false;
	}

	/// <summary>
	/// Supplies a default _Nonscalar_ptr_iterator_tag and dispatches to the four-argument ftb
	/// overload that takes it.
	/// </summary>
	internal unsafe static std.tr1.agp* ftb(std.tr1.agp* _First, std.tr1.agp* _Last, std.tr1.agp* _Dest)
	{
		std._Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(std._Nonscalar_ptr_iterator_tag);
		return Module1.ftb(_First, _Last, _Dest, _Nonscalar_ptr_iterator_tag);
	}

	/// <summary>
	/// Same build-or-release-on-throw pattern as fsx, with _Ptr as the destination and _Val as the
	/// source.
	/// </summary>
	internal unsafe static void ftd(std.agt* self, std.tr1.agp* _Ptr, std.tr1.agp* _Val)
	{
		std.tr1.agp* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				Module1.ftk((std.tr1.agq*)_Ptr, (std.tr1.agq*)_Val);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Applies ftk to self with _Right and returns self, so calls can be chained.
	/// </summary>
	internal unsafe static std.tr1.agp* ftf(std.tr1.agp* self, std.tr1.agp* _Right)
	{
		Module1.ftk((std.tr1.agq*)self, (std.tr1.agq*)_Right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ftg(std.agt* self, std.agt* other)
	{
		return true;
	}

	/// <summary>
	/// Dispatches to fts with the allocator, a 0L argument and a default tag value.
	/// </summary>
	internal unsafe static std.tr1.agp* fth(std.tr1.agp* _First, std.tr1.agp* _Last, std.tr1.agp* _Dest, std.agt* _Al)
	{
		std._Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(std._Nonscalar_ptr_iterator_tag);
		return Module1.fts(_First, _Last, _Dest, _Al, 0L, _Nonscalar_ptr_iterator_tag);
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag fti(std.tr1.agp* first, std.tr1.agp* last)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static std.tr1.ags* ftm(std.tr1.ags* self, std.tr1.ags* _Right)
	{
		Module1.fbc((DataTypes.gn*)self, (DataTypes.gn*)_Right);
		return self;
	}

	internal unsafe static _GUID* ftn(_GUID* _Arg)
	{
		return _Arg;
	}

	internal unsafe static DataTypes.gn* fto(DataTypes.gn* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.agq* ftq(std.tr1.agq* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.agp* ftr(std.tr1.agp* self)
	{
		return null;
	}

	/// <summary>
	/// Runs frg on the element at _Pdest without freeing its memory; fub and fug do the same, while
	/// fuh can also delete.
	/// </summary>
	internal unsafe static void ftt(std.agt* _Alval, std.tr1.agp* _Pdest)
	{
		Module1.frg((std.tr1.agq*)_Pdest);
	}

	internal unsafe static std.tr1.agp* ftu(std.tr1.agp* _Arg)
	{
		return _Arg;
	}

	internal unsafe static _GUID* ftw(_GUID* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.agr* ftx(std.tr1.agr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static DataTypes.gn* fty(DataTypes.gn* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.ags* ftz(std.tr1.ags* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.gl* fua(std.tr1.gl* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void fub(std.agt* self, std.tr1.agp* _Ptr)
	{
		Module1.frg((std.tr1.agq*)_Ptr);
	}

	internal unsafe static std.tr1._Nil* fuc(std.tr1._Nil* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void fug(std.tr1.agp* _Ptr)
	{
		Module1.frg((std.tr1.agq*)_Ptr);
	}

	/// <summary>
	/// Runs frg, then frees the storage with delete only when bit 0 of flags is set: flags 0 only
	/// runs frg, flags 1 also releases the memory. The same address is returned in both cases.
	/// </summary>
	internal unsafe static void* fuh(std.tr1.agp* self, uint flags)
	{
		Module1.frg((std.tr1.agq*)self);
		if ((flags & 1) != 0)
		{
			Module1.delete((void*)self);
		}
		return self;
	}

	internal unsafe static std.tr1.gl* ful(std.tr1.gl* self, std.tr1.gl* other)
	{
		return self;
	}

	internal unsafe static std.tr1.gl* esw(std.tr1.gl* self, std.tr1._Nil first, std.tr1._Nil second, std.tr1._Nil third, std.tr1._Nil fourth, std.tr1._Nil fifth, std.tr1._Nil sixth, std.tr1._Nil seventh, std.tr1._Nil eighth, std.tr1._Nil ninth, std.tr1._Nil tenth)
	{
		return self;
	}

	internal unsafe static std.tr1.gl* jgz(std.tr1.gl* self, std.tr1.gl* other)
	{
		return self;
	}

	/// <summary>
	/// Sets only the calling thread's CurrentCulture to the invariant culture, so later
	/// culture-sensitive formatting and parsing on that thread use invariant rules; for example,
	/// 1.5 is written as "1.5" whatever the regional settings. Other threads keep their culture.
	/// </summary>
	internal static void fum()
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
	}

	internal unsafe static void fur(DataTypes.Variant* self)
	{
		Module1.fva((PaddingBlock31*)self);
	}

	/// <summary>
	/// Applies fux to the pair viewed as std.tr1.jl, then returns self for chaining.
	/// </summary>
	internal unsafe static DataTypes.Variant* fus(DataTypes.Variant* self, DataTypes.Variant* other)
	{
		Module1.fux((std.tr1.jl*)self, (std.tr1.jl*)other);
		return self;
	}

	internal unsafe static void fuw(std.tr1.jl* self)
	{
		Module1.fva((PaddingBlock31*)self);
	}

	internal unsafe static void fvf(tagVARIANT** _Left, tagVARIANT** _Right)
	{
		tagVARIANT* ptr = *(tagVARIANT**)_Left;
		*(tagVARIANT**)_Left = *(tagVARIANT**)_Right;
		*(tagVARIANT**)_Right = ptr;
	}

	internal unsafe static tagVARIANT** fvk(tagVARIANT** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.gj* fvl(std.gj* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.gj* fhv(std.gj* self, std.gj* _Right)
	{
		return Module1.fhv(self, _Right, 0uL, 18446744073709551615uL);
	}

	internal unsafe static std.gj* fgw(std.gj* self, std.gj* _Right)
	{
		return Module1.fhv(self, _Right, 0uL, 18446744073709551615uL);
	}

	internal unsafe static std.tr1.agz* fvu(std.tr1.agz* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.aha* fvx(std.tr1.aha* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr1.gl* esw(std.tr1.gl* self)
	{
		return self;
	}

	/// <summary>
	/// Maps a type code to its CLR type, choosing the one-dimensional array type when isArray is
	/// true. Codes are tested one at a time, and String is handled last. For example, Int32 with
	/// isArray true gives typeof(int[]), and DBNull with false gives typeof(DBNull).
	/// </summary>
	internal static Type fwb(AfRdsa.TypeCode typeCode, [MarshalAs(UnmanagedType.U1)] bool isArray)
	{
		if (typeCode == AfRdsa.TypeCode.DBNull)
		{
			Type result;
			if (isArray)
			{
				result = typeof(DBNull[]);
			}
			else
			{
				result = typeof(DBNull);
			}
			return result;
		}
		if (typeCode == AfRdsa.TypeCode.Boolean)
		{
			Type result2;
			if (isArray)
			{
				result2 = typeof(bool[]);
			}
			else
			{
				result2 = typeof(bool);
			}
			return result2;
		}
		if (typeCode == AfRdsa.TypeCode.Char)
		{
			Type result3;
			if (isArray)
			{
				result3 = typeof(char[]);
			}
			else
			{
				result3 = typeof(char);
			}
			return result3;
		}
		if (typeCode == AfRdsa.TypeCode.SByte)
		{
			Type result4;
			if (isArray)
			{
				result4 = typeof(sbyte[]);
			}
			else
			{
				result4 = typeof(sbyte);
			}
			return result4;
		}
		if (typeCode == AfRdsa.TypeCode.Byte)
		{
			Type result5;
			if (isArray)
			{
				result5 = typeof(byte[]);
			}
			else
			{
				result5 = typeof(byte);
			}
			return result5;
		}
		if (typeCode == AfRdsa.TypeCode.Int16)
		{
			Type result6;
			if (isArray)
			{
				result6 = typeof(short[]);
			}
			else
			{
				result6 = typeof(short);
			}
			return result6;
		}
		if (typeCode == AfRdsa.TypeCode.UInt16)
		{
			Type result7;
			if (isArray)
			{
				result7 = typeof(ushort[]);
			}
			else
			{
				result7 = typeof(ushort);
			}
			return result7;
		}
		if (typeCode == AfRdsa.TypeCode.Int32)
		{
			Type result8;
			if (isArray)
			{
				result8 = typeof(int[]);
			}
			else
			{
				result8 = typeof(int);
			}
			return result8;
		}
		if (typeCode == AfRdsa.TypeCode.UInt32)
		{
			Type result9;
			if (isArray)
			{
				result9 = typeof(uint[]);
			}
			else
			{
				result9 = typeof(uint);
			}
			return result9;
		}
		if (typeCode == AfRdsa.TypeCode.Int64)
		{
			Type result10;
			if (isArray)
			{
				result10 = typeof(long[]);
			}
			else
			{
				result10 = typeof(long);
			}
			return result10;
		}
		if (typeCode == AfRdsa.TypeCode.UInt64)
		{
			Type result11;
			if (isArray)
			{
				result11 = typeof(ulong[]);
			}
			else
			{
				result11 = typeof(ulong);
			}
			return result11;
		}
		if (typeCode == AfRdsa.TypeCode.Single)
		{
			Type result12;
			if (isArray)
			{
				result12 = typeof(float[]);
			}
			else
			{
				result12 = typeof(float);
			}
			return result12;
		}
		if (typeCode == AfRdsa.TypeCode.Double)
		{
			Type result13;
			if (isArray)
			{
				result13 = typeof(double[]);
			}
			else
			{
				result13 = typeof(double);
			}
			return result13;
		}
		if (typeCode == AfRdsa.TypeCode.Decimal)
		{
			Type result14;
			if (isArray)
			{
				result14 = typeof(decimal[]);
			}
			else
			{
				result14 = typeof(decimal);
			}
			return result14;
		}
		if (typeCode == AfRdsa.TypeCode.DateTime)
		{
			Type result15;
			if (isArray)
			{
				result15 = typeof(DateTime[]);
			}
			else
			{
				result15 = typeof(DateTime);
			}
			return result15;
		}
		// A code reaching here that is not String matched none of the tests above, so it falls
		// back to object, or object[] when isArray is true.
		if (typeCode != AfRdsa.TypeCode.String)
		{
			Type result16;
			if (isArray)
			{
				result16 = typeof(object[]);
			}
			else
			{
				result16 = typeof(object);
			}
			return result16;
		}
		Type result17;
		if (isArray)
		{
			result17 = typeof(string[]);
		}
		else
		{
			result17 = typeof(string);
		}
		return result17;
	}
}
