/*
 * Helpers that link managed code to native memory read and written as raw 32-bit words: wide and
 * narrow string buffers, two-word pointer pairs, stream position records, COM BSTR and VARIANT
 * wrappers, and conversion between native byte strings and .NET strings. Most methods take a
 * native object by pointer and use fixed offsets, so they work only with the layouts they assume.
 * For example, a wide string keeps its size at offset 16 and its capacity at offset 20. All the
 * string helpers share one rule: a capacity below the heap threshold means the characters sit
 * inline at offset 0, and otherwise offset 0 holds a heap pointer that is released with delete.
 * Multibyte conversion takes three steps that fit together: a length query, a buffer allocation
 * and a fill. A few methods stand apart: one creates an application domain, one finds a
 * command-line switch, and two recover a PISystem from a GCHandle.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using OSIsoft.AF;

internal partial class Module1
{
    /// <summary>
    /// Creates an application domain named Agent and returns its Id cast to uint. If creation
    /// throws, the exception is handed to cjh, and if cjh returns, the method returns 0.
    /// </summary>
    internal static uint CreateAgentDomainId()
    {
        // The caught exception is kept in a local so that cjh runs after the catch block has ended
        // rather than inside it.
        Exception exception = null;
        uint result;
        try
        {
            result = (uint)AppDomain.CreateDomain("Agent").Id;
            return result;
        }
        catch (Exception e)
        {
            exception = e;
        }
        cjh(exception);
        return 0u;
    }

    /// <summary>
    /// Reads the 32-bit handle value stored at handleSlot, turns it back into a GCHandle and
    /// returns its target as a PISystem. A zero value makes the GCHandle conversion throw
    /// InvalidOperationException. A target of another type makes the cast throw
    /// InvalidCastException, and a null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe PISystem ResolvePISystem(GCHandleSlot* handleSlot)
    {
        IntPtr value = new IntPtr((void*)(*(int*)handleSlot));
        GCHandle gcHandle = (GCHandle)value;
        return (PISystem)gcHandle.Target;
    }

    /// <summary>
    /// Repeats ResolvePISystem step for step, so the same slot gives the same result and the same
    /// exceptions.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static PISystem ResolvePISystemFromHandle(GCHandleSlot* handleSlot)
    {
        IntPtr value = new IntPtr((void*)(*(int*)handleSlot));
        GCHandle gcHandle = (GCHandle)value;
        return (PISystem)gcHandle.Target;
    }

    /// <summary>
    /// Scans args from index 0 and returns true at the first entry equal to cmp under
    /// invariant-culture, case-insensitive comparison. An empty array or no match gives false. For
    /// example, args {"-v", "/DEBUG"} with cmp "/debug" matches at index 1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FindArg(string[] args, string cmp)
    {
        int i = 0;
        if (i < args.Length)
        {
            while (!args[i].Equals(cmp, StringComparison.InvariantCultureIgnoreCase))
            {
                i++;
                if (i >= args.Length)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The uint prefix is str.Length, a count of chars, followed by the bytes that streamEncoding
    /// produces. With UTF-8, "é" writes a prefix of 1 and then 2 bytes, while ASCII text gives
    /// equal counts.
    /// </summary>
    internal static void WriteLengthPrefixedString(BinaryWriter w, string str, Encoding streamEncoding)
    {
        byte[] bytes = streamEncoding.GetBytes(str);
        w.Write((uint)str.Length);
        w.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Runs bwo on the object first. The memory is released with delete only when bit 0 of flags is
    /// set, and the pointer is returned in both cases.
    /// </summary>
    internal unsafe static void* DeleteQueryNative(OSIsoft.QueryNative* _this, uint flags)
    {
        bwo(_this);
        if ((flags & 1u) != 0u)
        {
            delete((void*)_this);
        }
        return (void*)_this;
    }

    /// <summary>
    /// Hands the buffer to enm viewed as std.ef, the same layout that the seek helpers read
    /// through.
    /// </summary>
    internal unsafe static void ReleaseStream(Streams.NativeStreamBuffer* _this)
    {
        enm((std.ef*)_this);
    }

    /// <summary>
    /// Zeroes both words of the pair: the connection pointer at offset 0 and the _Ref_count_base
    /// pointer at offset 4, as the swap helpers treat them.
    /// </summary>
    internal unsafe static std.tr1.eg* InitEmptyCounted(std.tr1.eg* _this)
    {
        *(int*)_this = 0;
        *(int*)((byte*)_this + 4) = 0;
        return _this;
    }

    internal unsafe static void DestroyCounted(std.tr1.eg* _this)
    {
        bxf((std.tr1.em*)_this);
    }

    internal unsafe static void DestroyCountedWeak(std.tr1.eh* _this)
    {
        bxg((std.tr1.en*)_this);
    }

    /// <summary>
    /// Ignores pos and mode. It always writes position -1, a zero second word and a zero third
    /// field, the same value SeekStreamPosition writes when it rejects a request.
    /// </summary>
    internal static unsafe std.ej* SeekToStart(Streams.NativeStreamBuffer* _this, std.ej* ret, std.ej pos, int mode)
    {
        *(long*)ret = -1L;
        *(long*)((byte*)ret + 8) = 0L;
        *(int*)((byte*)ret + 16) = 0;
        return ret;
    }

    /// <summary>
    /// Seeks only when bit 0 of mode is set; with bit 0 clear, every path writes -1 whatever bit 1
    /// holds. dir 1 works from enl, dir 0 from enf, and any other dir from eng. On success ret gets
    /// an offset from enf, on failure -1, and its fields at offsets 8 and 16 are zeroed in both
    /// cases.
    /// </summary>
    internal static unsafe std.ej* SeekStreamPosition(Streams.NativeStreamBuffer* _this, std.ej* ret, long off, int dir, int mode)
    {
        if ((mode & 1) != 0)
        {
            if (dir == 1)
            {
                // The target is enl + off, tested as unsigned 32-bit values, and must lie in [enf,
                // eng). Example: enf 1000, enl 1004, eng 1010 with off 3 gives 1007, which passes.
                // off -5 gives 999, below enf, so -1 is written. On success ret is enl - enf, read
                // after enk has run.
                uint num = (uint)off;
                if ((uint)((int)num + (int)enl((std.ef*)_this)) >= (uint)(int)enf((std.ef*)_this) && (uint)((int)num + (int)enl((std.ef*)_this)) < (uint)(int)eng((std.ef*)_this))
                {
                    enk((std.ef*)_this, (int)off);
                    *(long*)ret = (int)enl((std.ef*)_this) - (int)enf((std.ef*)_this);
                    *(long*)((byte*)ret + 8) = 0L;
                    *(int*)((byte*)ret + 16) = 0;
                    return ret;
                }
                *(long*)ret = -1L;
                *(long*)((byte*)ret + 8) = 0L;
                *(int*)((byte*)ret + 16) = 0;
                return ret;
            }
            else
            {
                if (dir == 0)
                {
                    // Accepts 0 <= off < eng - enf. With a span of 10, off 9 passes and off 10
                    // writes -1. enh receives enf, enf + off and eng, and ret gets off as given.
                    if (off >= 0L && off < (int)eng((std.ef*)_this) - (int)enf((std.ef*)_this))
                    {
                        enh((std.ef*)_this, enf((std.ef*)_this), (sbyte*)((int)enf((std.ef*)_this) + (int)off), eng((std.ef*)_this));
                        *(long*)ret = off;
                        *(long*)((byte*)ret + 8) = 0L;
                        *(int*)((byte*)ret + 16) = 0;
                        return ret;
                    }
                    *(long*)ret = -1L;
                    *(long*)((byte*)ret + 8) = 0L;
                    *(int*)((byte*)ret + 16) = 0;
                    return ret;
                }
                else
                {
                    // From the end, off must be negative and no further back than enf - eng. With
                    // a span of 10, off -10 reaches enf, while off -11 or off 0 writes -1. enh
                    // gets eng + off as its second argument, and ret is enl - enf read afterwards.
                    if (off < 0L && off >= (int)enf((std.ef*)_this) - (int)eng((std.ef*)_this))
                    {
                        enh((std.ef*)_this, enf((std.ef*)_this), (sbyte*)((int)eng((std.ef*)_this) + (int)off), eng((std.ef*)_this));
                        *(long*)ret = (int)enl((std.ef*)_this) - (int)enf((std.ef*)_this);
                        *(long*)((byte*)ret + 8) = 0L;
                        *(int*)((byte*)ret + 16) = 0;
                        return ret;
                    }
                    *(long*)ret = -1L;
                    *(long*)((byte*)ret + 8) = 0L;
                    *(int*)((byte*)ret + 16) = 0;
                    return ret;
                }
            }
        }
        else
        {
            if ((mode & 2) != 0)
            {
                *(long*)ret = -1L;
                *(long*)((byte*)ret + 8) = 0L;
                *(int*)((byte*)ret + 16) = 0;
                return ret;
            }
            *(long*)ret = -1L;
            *(long*)((byte*)ret + 8) = 0L;
            *(int*)((byte*)ret + 16) = 0;
            return ret;
        }
    }

    /// <summary>
    /// Stores pT at offset 0 and, at offset 4, a one-byte flag that is true only when pT is
    /// non-null.
    /// </summary>
    internal unsafe static Utilities.FilteringStreamHolder* InitFilteringHolder(Utilities.FilteringStreamHolder* _this, Streams.FilteringInputStream* pT)
    {
        *(int*)_this = (int)pT;
        bool flag;
        if (pT == null)
        {
            flag = false;
        }
        else
        {
            flag = true;
        }
        *(bool*)((byte*)_this + 4) = flag;
        return _this;
    }

    /// <summary>
    /// Reads the stored pointer and leaves the flag alone, so the holder still refers to the stream
    /// afterwards.
    /// </summary>
    internal static unsafe Streams.FilteringInputStream* GetFilteringStream(Utilities.FilteringStreamHolder* _this)
    {
        return (Streams.FilteringInputStream*)(*(int*)_this);
    }

    /// <summary>
    /// Returns the stored pointer and clears both the pointer and the flag. A later
    /// GetFilteringStream on this holder then gives null.
    /// </summary>
    internal static unsafe Streams.FilteringInputStream* ReleaseFilteringStream(Utilities.FilteringStreamHolder* _this)
    {
        Streams.FilteringInputStream* pT = (Streams.FilteringInputStream*)(*(int*)_this);
        *(int*)_this = 0;
        *(sbyte*)((byte*)_this + 4) = 0;
        return pT;
    }

    /// <summary>
    /// Clears _this first and then, when the objects differ, swaps both words with _Right. Because
    /// _this was already empty, a pair (P, R) in _Right moves into _this and _Right is left holding
    /// (0, 0).
    /// </summary>
    internal unsafe static std.tr1.eg* ExchangeCounted(std.tr1.eg* _this, std.tr1.eg* _Right)
    {
        *(int*)_this = 0;
        *(int*)((byte*)_this + 4) = 0;
        if ((IntPtr)((void*)_this) != (IntPtr)((void*)_Right))
        {
            std.tr1._Ref_count_base* savedRep = (std.tr1._Ref_count_base*)(*(int*)((byte*)_this + 4));
            *(int*)((byte*)_this + 4) = *(int*)((byte*)_Right + 4);
            *(int*)((byte*)_Right + 4) = (int)savedRep;
            Rdsa.IConnection* savedPtr = (Rdsa.IConnection*)(*(int*)_this);
            *(int*)_this = *(int*)_Right;
            *(int*)_Right = (int)savedPtr;
        }
        return _this;
    }

    /// <summary>
    /// Swaps both words with _Other without comparing addresses. If both arguments are the same
    /// object, each word is written back onto itself and nothing changes.
    /// </summary>
    internal unsafe static void SwapCountedData(std.tr1.eg* _this, std.tr1.eg* _Other)
    {
        std.tr1._Ref_count_base* savedRep = (std.tr1._Ref_count_base*)(*(int*)((byte*)_this + 4));
        *(int*)((byte*)_this + 4) = *(int*)((byte*)_Other + 4);
        *(int*)((byte*)_Other + 4) = (int)savedRep;
        Rdsa.IConnection* savedPtr = (Rdsa.IConnection*)(*(int*)_this);
        *(int*)_this = *(int*)_Other;
        *(int*)_Other = (int)savedPtr;
    }

    /// <summary>
    /// Produces the same empty pair as InitEmptyCounted, for the std.tr1.em layout.
    /// </summary>
    internal unsafe static std.tr1.em* InitEmptyWeak(std.tr1.em* _this)
    {
        *(int*)_this = 0;
        *(int*)((byte*)_this + 4) = 0;
        return _this;
    }

    /// <summary>
    /// Moves _Right into _this the way ExchangeCounted does: _this is cleared before the swap, so
    /// _Right ends with two zero words.
    /// </summary>
    internal unsafe static std.tr1.em* ExchangeWeak(std.tr1.em* _this, std.tr1.em* _Right)
    {
        *(int*)_this = 0;
        *(int*)((byte*)_this + 4) = 0;
        if ((IntPtr)((void*)_this) != (IntPtr)((void*)_Right))
        {
            std.tr1._Ref_count_base* savedRep = (std.tr1._Ref_count_base*)(*(int*)((byte*)_this + 4));
            *(int*)((byte*)_this + 4) = *(int*)((byte*)_Right + 4);
            *(int*)((byte*)_Right + 4) = (int)savedRep;
            Rdsa.IConnection* savedPtr = (Rdsa.IConnection*)(*(int*)_this);
            *(int*)_this = *(int*)_Right;
            *(int*)_Right = (int)savedPtr;
        }
        return _this;
    }

    /// <summary>
    /// Unconditional two-word swap like SwapCountedData, for the std.tr1.em layout.
    /// </summary>
    internal unsafe static void SwapWeakData(std.tr1.em* _this, std.tr1.em* _Right)
    {
        std.tr1._Ref_count_base* savedRep = (std.tr1._Ref_count_base*)(*(int*)((byte*)_this + 4));
        *(int*)((byte*)_this + 4) = *(int*)((byte*)_Right + 4);
        *(int*)((byte*)_Right + 4) = (int)savedRep;
        Rdsa.IConnection* savedPtr = (Rdsa.IConnection*)(*(int*)_this);
        *(int*)_this = *(int*)_Right;
        *(int*)_Right = (int)savedPtr;
    }

    /// <summary>
    /// True when the word at offset 16 holds the object's own address, meaning the object points
    /// back at itself.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSelfReferencing(std.tr1.eo* _this)
    {
        return (*(int*)((byte*)_this + 16) == (int)_this) ? true : false;
    }

    /// <summary>
    /// Swaps both words only when the objects differ. Unlike ExchangeWeak it does not clear _this
    /// first, so each side ends with the other's data.
    /// </summary>
    internal unsafe static void SwapWeakIfDistinct(std.tr1.em* _this, std.tr1.em* _Right)
    {
        if ((IntPtr)((void*)_this) != (IntPtr)((void*)_Right))
        {
            std.tr1._Ref_count_base* savedRep = (std.tr1._Ref_count_base*)(*(int*)((byte*)_this + 4));
            *(int*)((byte*)_this + 4) = *(int*)((byte*)_Right + 4);
            *(int*)((byte*)_Right + 4) = (int)savedRep;
            Rdsa.IConnection* savedPtr = (Rdsa.IConnection*)(*(int*)_this);
            *(int*)_this = *(int*)_Right;
            *(int*)_Right = (int)savedPtr;
        }
    }

    /// <summary>
    /// Returns its argument unchanged, as each Forward* helper here does with its pointer.
    /// </summary>
    internal unsafe static std.tr1.eg* ForwardCounted(std.tr1.eg* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.tr1.eg* ForwardCountedRef(std.tr1.eg* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.tr1.em* ForwardWeak(std.tr1.em* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Exchanges the two 32-bit values the arguments point to, the single-word form of the pair
    /// swaps above.
    /// </summary>
    internal unsafe static void SwapRefCountBases(std.tr1._Ref_count_base** _Left, std.tr1._Ref_count_base** _Right)
    {
        std.tr1._Ref_count_base* ptr = (std.tr1._Ref_count_base*)(*(int*)_Left);
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = (int)ptr;
    }

    /// <summary>
    /// The same single-word exchange, for connection pointers.
    /// </summary>
    internal unsafe static void SwapConnections(Rdsa.IConnection** _Left, Rdsa.IConnection** _Right)
    {
        Rdsa.IConnection* ptr = (Rdsa.IConnection*)(*(int*)_Left);
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = (int)ptr;
    }

    internal unsafe static std.tr1._Ref_count_base** ForwardRefCountBase(std.tr1._Ref_count_base** _Arg)
    {
        return _Arg;
    }

    internal unsafe static Rdsa.IConnection** ForwardConnection(Rdsa.IConnection** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the word at offset 0 of _Right into _this and then passes that value to enj, so both
    /// locale objects hold the same value.
    /// </summary>
    [SpecialName]
    internal unsafe static std.locale* CopyLocaleHandle(std.locale* _this, std.locale* _Right)
    {
        int ptr = *(int*)_Right;
        *(int*)_this = ptr;
        enj(ptr);
        return _this;
    }

    /// <summary>
    /// Passes the object to eog viewed as std.exception. The system_error, runtime_error and
    /// logic_error helpers make the same call.
    /// </summary>
    internal unsafe static void DestroyIosFailure(std.ios_base.failure* _this)
    {
        eog((std.exception*)_this);
    }

    internal unsafe static void DestroySystemError(std.system_error* _this)
    {
        eog((std.exception*)_this);
    }

    internal unsafe static void DestroyRuntimeError(std.runtime_error* _this)
    {
        eog((std.exception*)_this);
    }

    /// <summary>
    /// Delegates to MoveStringFrom, so _Right is left empty rather than copied.
    /// </summary>
    internal unsafe static std.BasicString* AssignString(std.BasicString* _this, std.BasicString* _Right)
    {
        return MoveStringFrom(_this, _Right);
    }

    /// <summary>
    /// Sets the empty inline state first (capacity 7, size 0, first char 0) so byl starts from
    /// known fields, then passes it the _Count chars at _Ptr.
    /// </summary>
    internal unsafe static std.BasicString* InitStringFromChars(std.BasicString* _this, char* _Ptr, uint _Count)
    {
        *(int*)((byte*)_this + 20) = 7;
        *(int*)((byte*)_this + 16) = 0;
        *(short*)_this = 0;
        byl(_this, _Ptr, _Count);
        return _this;
    }

    internal unsafe static std.fp* ForwardAllocator(std.fp* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Ignores both arguments and returns true; AllocatorsNotEqual likewise always returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AllocatorsEqual(std.fp* _Left, std.fp* _Right)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AllocatorsNotEqual(std.fp* _Left, std.fp* _Right)
    {
        return false;
    }

    internal unsafe static std.fp* GetAllocatorFrom(std.BasicString* _this, std.fp* _Al)
    {
        return _Al;
    }

    /// <summary>
    /// Calls byl with start 0 and count uint.MaxValue. AppendStringCopy makes the identical call.
    /// </summary>
    internal unsafe static std.BasicString* AppendString(std.BasicString* _this, std.BasicString* _Right)
    {
        return byl(_this, _Right, 0u, uint.MaxValue);
    }

    internal unsafe static std.BasicString* AppendStringCopy(std.BasicString* _this, std.BasicString* _Right)
    {
        return byl(_this, _Right, 0u, uint.MaxValue);
    }

    /// <summary>
    /// Moves _Right into _this. A heap buffer in _this (capacity 8 or more) is freed, and _this
    /// returns to empty inline form. A short _Right (capacity below 8) is copied inline with
    /// memmove of size*2+2 bytes, including the terminating char, so size 3 moves 8 bytes. A long
    /// _Right hands over its heap pointer, which is zeroed in _Right so that only _this frees it.
    /// Size and capacity are then copied, and _Right is reset to empty inline form. Self-move does
    /// nothing.
    /// </summary>
    internal unsafe static std.BasicString* MoveStringFrom(std.BasicString* _this, std.BasicString* _Right)
    {
        if ((IntPtr)((void*)_this) != (IntPtr)((void*)_Right))
        {
            if (8u <= (uint)(*(int*)((byte*)_this + 20)))
            {
                delete((void*)(*(int*)_this));
            }
            *(int*)((byte*)_this + 20) = 7;
            *(int*)((byte*)_this + 16) = 0;
            *(short*)_this = 0;
            if ((uint)(*(int*)((byte*)_Right + 20)) < 8u)
            {
                memmove((void*)_this, (void*)_Right, (uint)(*(int*)((byte*)_Right + 16) * 2 + 2));
            }
            else
            {
                *(int*)_this = *(int*)_Right;
                *(int*)_Right = 0;
            }
            *(int*)((byte*)_this + 16) = *(int*)((byte*)_Right + 16);
            *(int*)((byte*)_this + 20) = *(int*)((byte*)_Right + 20);
            *(int*)((byte*)_Right + 20) = 7;
            *(int*)((byte*)_Right + 16) = 0;
            *(short*)_Right = 0;
        }
        return _this;
    }

    internal unsafe static std.BasicString* ForwardString(std.BasicString* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Puts _this into empty inline form before MoveStringFrom. MoveStringFrom reads _this's
    /// capacity to decide whether to delete a buffer, so leftover bytes in a fresh object could
    /// otherwise be passed to delete.
    /// </summary>
    internal unsafe static std.BasicString* MoveConstructString(std.BasicString* _this, std.BasicString* _Right)
    {
        *(int*)((byte*)_this + 20) = 7;
        *(int*)((byte*)_this + 16) = 0;
        *(short*)_this = 0;
        MoveStringFrom(_this, _Right);
        return _this;
    }

    /// <summary>
    /// Calls byo with start 0 and count uint.MaxValue. AssignStringSegmentCopy makes the identical
    /// call.
    /// </summary>
    internal unsafe static std.BasicString* AssignStringSegment(std.BasicString* _this, std.BasicString* _Right)
    {
        return byo(_this, _Right, 0u, uint.MaxValue);
    }

    internal unsafe static std.BasicString* AssignStringSegmentCopy(std.BasicString* _this, std.BasicString* _Right)
    {
        return byo(_this, _Right, 0u, uint.MaxValue);
    }

    /// <summary>
    /// True when _Ptr lies from the buffer start up to, but not including, start + size chars. The
    /// buffer is the heap pointer at offset 0 when capacity is 8 or more, else the inline storage
    /// itself. Example: an inline string at address A with size 3 accepts A, A+2 and A+4 and
    /// rejects A+6, where the terminator sits. A null _Ptr gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsPointerInString(std.BasicString* _this, char* _Ptr)
    {
        if (_Ptr != null)
        {
            uint num = (uint)(*(int*)((byte*)_this + 20));
            char* ptr;
            if (8u <= num)
            {
                ptr = (char*)(*(int*)_this);
            }
            else
            {
                ptr = (char*)_this;
            }
            if (_Ptr >= ptr)
            {
                char* ptr2;
                if (8u <= num)
                {
                    ptr2 = (char*)(*(int*)_this);
                }
                else
                {
                    ptr2 = (char*)_this;
                }
                if ((byte*)ptr2 + *(int*)((byte*)_this + 16) * 2 > (byte*)_Ptr)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the size at offset 16, counted in chars and not including the terminator.
    /// GetStringSize reads the same field.
    /// </summary>
    internal unsafe static uint GetStringLength(std.BasicString* _this)
    {
        return (uint)(*(int*)((byte*)_this + 16));
    }

    /// <summary>
    /// Both wide copy helpers pass the count shifted left by one to memmove as a byte count, so
    /// ranges may overlap; a count of 3 moves 6 bytes.
    /// </summary>
    internal unsafe static char* wmemmove(char* _S1, char* _S2, uint _N)
    {
        return (char*)memmove((void*)_S1, (void*)_S2, _N << 1);
    }

    internal unsafe static char* CopyWideChars(char* _First1, char* _First2, uint _Count)
    {
        return (char*)memmove((void*)_First1, (void*)_First2, _Count << 1);
    }

    /// <summary>
    /// Fixed limits: the allocator allows int.MaxValue chars and GetStringMaxSize returns one less.
    /// </summary>
    internal unsafe static uint GetAllocatorMaxSize(std.fp* _this)
    {
        return 2147483647u;
    }

    internal unsafe static uint GetStringMaxSize(std.BasicString* _this)
    {
        return 2147483646u;
    }

    internal unsafe static char* AllocateWideChars(std.fp* _this, uint _Count)
    {
        return bzb(_Count, 0);
    }

    /// <summary>
    /// Counts chars up to the first zero char. "ab" plus a terminator gives 2, and an empty string
    /// gives 0 without entering the loop.
    /// </summary>
    internal unsafe static uint GetWideStringLength(char* _First)
    {
        char* ptr = _First;
        if (*(short*)_First != 0)
        {
            do
            {
                ptr = ptr + 1;
            }
            while (*(short*)ptr != 0);
        }
        return (uint)(ptr - _First);
    }

    /// <summary>
    /// Measures _Ptr up to its zero char as GetWideStringLength does, then passes pointer and count
    /// to byl. AssignWideString makes the identical call.
    /// </summary>
    internal unsafe static std.BasicString* AppendWideString(std.BasicString* _this, char* _Ptr)
    {
        char* ptr = _Ptr;
        if (*(short*)_Ptr != 0)
        {
            do
            {
                ptr = ptr + 1;
            }
            while (*(short*)ptr != 0);
        }
        uint num = (uint)(ptr - _Ptr);
        return byl(_this, _Ptr, num);
    }

    internal unsafe static std.BasicString* AssignWideString(std.BasicString* _this, char* _Ptr)
    {
        char* ptr = _Ptr;
        if (*(short*)_Ptr != 0)
        {
            do
            {
                ptr = ptr + 1;
            }
            while (*(short*)ptr != 0);
        }
        uint num = (uint)(ptr - _Ptr);
        return byl(_this, _Ptr, num);
    }

    [SpecialName]
    internal unsafe static std.fp* ForwardAllocatorRef(std.fp* _this, std.fp* _Right)
    {
        return _this;
    }

    internal unsafe static std.ft* ForwardAllocatorHolder(std.ft* _this, std.fp* _Al)
    {
        return _this;
    }

    internal unsafe static std.fp* ForwardAllocatorSelf(std.fp* _this)
    {
        return _this;
    }

    /// <summary>
    /// Restores empty inline form without freeing anything, so a heap buffer held at offset 0 is
    /// not released here. ClearString frees it first.
    /// </summary>
    internal unsafe static std.BasicString* ResetString(std.BasicString* _this)
    {
        *(int*)((byte*)_this + 20) = 7;
        *(int*)((byte*)_this + 16) = 0;
        *(short*)_this = 0;
        return _this;
    }

    /// <summary>
    /// Empty body; nothing is released.
    /// </summary>
    internal unsafe static void NoOpDestroyHolder(std.ft* _this)
    {
    }

    /// <summary>
    /// count is not used; the pointer goes straight to delete.
    /// </summary>
    internal unsafe static void DeallocateWideChars(std.fp* _this, char* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal unsafe static void CopyWideChar(char* _Left, char* _Right)
    {
        *(ushort*)_Left = *(ushort*)_Right;
    }

    /// <summary>
    /// Sets the size and writes a zero char just after the last one, in whichever buffer the
    /// capacity selects. _Newsize is not compared with the capacity, so the caller must keep it
    /// within capacity. Size 5 puts the terminator 10 bytes into the buffer.
    /// </summary>
    internal unsafe static void ResizeString(std.BasicString* _this, uint _Newsize)
    {
        *(int*)((byte*)_this + 16) = (int)_Newsize;
        char* ptr;
        if (8u <= (uint)(*(int*)((byte*)_this + 20)))
        {
            ptr = (char*)(*(int*)_this);
        }
        else
        {
            ptr = (char*)_this;
        }
        *(short*)((byte*)ptr + (int)(_Newsize * 2u)) = 0;
    }

    /// <summary>
    /// Frees a heap buffer when capacity is 8 or more, then returns to empty inline form.
    /// </summary>
    internal unsafe static void ClearString(std.BasicString* _this)
    {
        if (8u <= (uint)(*(int*)((byte*)_this + 20)))
        {
            delete((void*)(*(int*)_this));
        }
        *(int*)((byte*)_this + 20) = 7;
        *(int*)((byte*)_this + 16) = 0;
        *(short*)_this = 0;
    }

    /// <summary>
    /// Rejects counts above int.MaxValue before the cast to int, which would otherwise turn them
    /// negative. It then copies _count chars from _src into a new string.
    /// </summary>
    internal unsafe static string CreateStringFromChars(char* _src, uint _count)
    {
        if (_count > 2147483647u)
        {
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        return new string(_src, 0, (int)_count);
    }

    internal unsafe static uint GetStringSize(std.BasicString* _this)
    {
        return (uint)(*(int*)((byte*)_this + 16));
    }

    /// <summary>
    /// First conversion step: asks MultiByteToWideChar, with code page 3 and a null output buffer,
    /// how many wide chars _count bytes produce, and adds 1 for a terminator. A zero result is an
    /// error only for non-empty input, so _count 0 yields 1.
    /// </summary>
    internal unsafe static uint ConvertMultiByteToWideLength(sbyte* _str, uint _count)
    {
        if (_count > 2147483647u)
        {
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        uint num = (uint)MultiByteToWideChar(3u, 0u, _str, (int)_count, null, 0);
        if (num == 0u && _count != 0u)
        {
            throw new ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        return num + 1u;
    }

    /// <summary>
    /// Second step: asks env for _size wide chars, that is _size*2 bytes, so 6 chars request 12
    /// bytes. Sizes above int.MaxValue would overflow when doubled, so they request uint.MaxValue
    /// instead.
    /// </summary>
    internal unsafe static msclr.interop.details.fu* InitWideBuffer(msclr.interop.details.fu* _this, uint _size)
    {
        uint size;
        if (_size <= 2147483647u)
        {
            size = _size << 1;
        }
        else
        {
            size = uint.MaxValue;
        }
        *(int*)_this = (int)env(size);
        return _this;
    }

    /// <summary>
    /// Releases the buffer stored by InitWideBuffer through eof.
    /// </summary>
    internal unsafe static void FreeWideBuffer(msclr.interop.details.fu* _this)
    {
        eof((void*)(*(int*)_this));
    }

    /// <summary>
    /// Third step: converts into _dest and writes a zero char after the output. Success needs room
    /// for the terminator (num &lt; _size) and either some output or a one-char buffer. Traced:
    /// input that converts to 3 chars gets size 4 from the first step, num is 3 &lt; 4, and the
    /// terminator goes at index 3. Empty input gets size 1, num 0, and the terminator goes at index
    /// 0.
    /// </summary>
    internal unsafe static void ConvertMultiByteToWide(char* _dest, uint _size, sbyte* _src, uint _count)
    {
        if (_size <= 2147483647u && _count <= 2147483647u)
        {
            uint num = (uint)MultiByteToWideChar(3u, 0u, _src, (int)_count, _dest, (int)_size);
            if (num < _size && (num != 0u || _size == 1u))
            {
                *(short*)((byte*)_dest + (int)(num * 2u)) = 0;
                return;
            }
            throw new ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        else
        {
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
    }

    /// <summary>
    /// Reads the pointer that InitWideBuffer stored.
    /// </summary>
    internal static unsafe char* GetWideBufferPointer(msclr.interop.details.fu* _this)
    {
        return (char*)(*(int*)_this);
    }

    /// <summary>
    /// Null gives null. Otherwise the bytes are counted up to the first zero byte, and that count
    /// goes to bzz with the pointer; "hi" plus a terminator gives 2.
    /// </summary>
    internal unsafe static string ToManagedStringFromSByte(sbyte* _from_object)
    {
        sbyte* ptr;
        string result;
        if (_from_object == null)
        {
            result = null;
        }
        else
        {
            ptr = _from_object;
            if (*_from_object != 0)
            {
                do
                {
                    ptr = ptr + 1;
                }
                while (*ptr != 0);
            }
            int length = (int)(ptr - _from_object);
            result = bzz(_from_object, (uint)length);
        }
        return result;
    }

    internal unsafe static void DestroyLogicError(std.logic_error* _this)
    {
        eog((std.exception*)_this);
    }

    internal unsafe static void NoOpBoolStruct(std._Bool_struct* _this)
    {
    }

    /// <summary>
    /// Byte-count memmove, so overlapping ranges are allowed.
    /// </summary>
    internal unsafe static sbyte* MoveBytes(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        return (sbyte*)memmove((void*)_First1, (void*)_First2, _Count);
    }

    internal unsafe static void CopyByte(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// Copies through __ExceptionPtrCopy, passing both objects as untyped pointers.
    /// </summary>
    [SpecialName]
    internal unsafe static std._Exception_ptr* CopyExceptionPtr(std._Exception_ptr* _this, std._Exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy((void*)_this, (void*)_Rhs);
        return _this;
    }

    /// <summary>
    /// Copies the parent's first word into the iterator only when a parent is given. With null, the
    /// iterator keeps whatever it held.
    /// </summary>
    internal unsafe static void BindIteratorToContainer(std._Iterator_base12* _this, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(int*)_this = *(int*)_Parent;
        }
    }

    [SpecialName]
    internal unsafe static std.gp* ForwardGpHandle(std.gp* _this, std.gp* _Right)
    {
        return _this;
    }

    [SpecialName]
    internal unsafe static std.tr1.gz* ForwardGzHandle(std.tr1.gz* _this, std.tr1.gz* _Right)
    {
        return _this;
    }

    internal unsafe static std.tr1._Ignore* ForwardIgnoreHolder(std.tr1._Ignore* _this)
    {
        return _this;
    }

    /// <summary>
    /// Stores hr in the object's first word.
    /// </summary>
    internal unsafe static ATL.CAtlException* InitAtlException(ATL.CAtlException* _this, int hr)
    {
        *(int*)_this = hr;
        return _this;
    }

    /// <summary>
    /// Duplicates src's BSTR. Null gives null; otherwise SysAllocStringByteLen copies
    /// SysStringByteLen bytes, so embedded zero chars are kept. If the source was non-null but
    /// allocation gave null, the null is stored first and then cat is called with -2147024882.
    /// </summary>
    [SpecialName]
    internal unsafe static ATL.CComBSTR* CopyComBstr(ATL.CComBSTR* _this, ATL.CComBSTR* src)
    {
        char* ptr;
        uint num = (uint)(*(int*)src);
        if (num == 0u)
        {
            ptr = null;
        }
        else
        {
            ptr = SysAllocStringByteLen((sbyte*)(*(int*)src), SysStringByteLen((char*)num));
        }
        *(int*)_this = (int)ptr;
        if (*(int*)src != 0 && ptr == null)
        {
            cat(-2147024882);
        }
        return _this;
    }

    /// <summary>
    /// Returns a fresh copy made as in CopyComBstr, or null for a null BSTR. _this keeps its own
    /// string, and a failed allocation simply returns null.
    /// </summary>
    internal unsafe static char* DetachComBstr(ATL.CComBSTR* _this)
    {
        uint num = (uint)(*(int*)_this);
        if (num == 0u)
        {
            return null;
        }
        return SysAllocStringByteLen((sbyte*)(*(int*)_this), SysStringByteLen((char*)num));
    }

    /// <summary>
    /// True only when the first word is zero. A held zero-length BSTR counts as non-empty.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsComBstrEmpty(ATL.CComBSTR* _this)
    {
        return (*(int*)_this == 0) ? true : false;
    }

    /// <summary>
    /// Zeroes the type tag at offset 0 so VariantCopy, which clears its destination first, never
    /// clears uninitialized memory. On a negative result the object gets type tag 10 with the code
    /// at offset 8 before cat is called, so it holds defined contents either way.
    /// </summary>
    [SpecialName]
    internal unsafe static ATL.CComVariant* CopyComVariant(ATL.CComVariant* _this, ATL.CComVariant* varSrc)
    {
        *(short*)_this = 0;
        int num = VariantCopy((tagVARIANT*)_this, (tagVARIANT*)varSrc);
        if (num < 0)
        {
            *(short*)_this = 10;
            *(int*)((byte*)_this + 8) = num;
            cat(num);
        }
        return _this;
    }

    /// <summary>
    /// Returns VariantCopy's result unchanged and handles no failure. The destination is used as it
    /// stands, so it must already hold a valid VARIANT.
    /// </summary>
    internal unsafe static int CopyVariantFrom(ATL.CComVariant* _this, tagVARIANT* pSrc)
    {
        return VariantCopy((tagVARIANT*)_this, pSrc);
    }

    /// <summary>
    /// Like CopyVariantFrom, but on a negative result it records type tag 10 and the code at offset
    /// 8 and then calls cat, as CopyComVariant does.
    /// </summary>
    internal unsafe static void AssignVariantFrom(ATL.CComVariant* _this, tagVARIANT* pSrc)
    {
        int num = VariantCopy((tagVARIANT*)_this, pSrc);
        if (num < 0)
        {
            *(short*)_this = 10;
            *(int*)((byte*)_this + 8) = num;
            cat(num);
        }
    }

    /// <summary>
    /// Passes the object to eok viewed as Base.Exception; DestroyAfException makes the same call.
    /// </summary>
    internal unsafe static void DestroyOrbChannelException(ObjectRequestBroker.OrbChannelException* _this)
    {
        eok((Base.Exception*)_this);
    }

    internal unsafe static Base.Exception* CloneRdsaException(Rdsa.RdsaException* source)
    {
        Rdsa.RdsaException* ptr = (Rdsa.RdsaException*)@new(100u);
        bool flag = false;
        Rdsa.RdsaException* result;
        try
        {
            if (ptr != null)
            {
                result = ccq(ptr, source);
                flag = true;
            }
            else
            {
                result = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr);
            }
        }
        return (Base.Exception*)result;
    }

    /// <summary>
    /// Applies the wide-string reset to this object. Capacity 8 or more at offset 20 means the
    /// first word is a heap pointer to free; capacity 7, size 0 and a zero first char then restore
    /// inline form.
    /// </summary>
    internal unsafe static void ResetSourceDetails(Rdsa.RdsaException.RDSA_SOURCE_DETAILS* _this)
    {
        Rdsa.RdsaException.RDSA_SOURCE_DETAILS* ptr = (Rdsa.RdsaException.RDSA_SOURCE_DETAILS*)((byte*)_this + 20);
        if (8u <= (uint)(*(int*)ptr))
        {
            delete((void*)(*(int*)_this));
        }
        *(int*)ptr = 7;
        *(int*)((byte*)_this + 16) = 0;
        *(short*)_this = 0;
    }

    /// <summary>
    /// A negative HRESULT, which has the failure bit set, goes to _com_issue_error; zero and
    /// positive codes return quietly.
    /// </summary>
    internal static void ThrowIfComFailed(int hr)
    {
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    /// <summary>
    /// Shares rather than copies. _this takes the same data pointer and, when it is non-null, the
    /// counter at offset 8 of that data is raised atomically, so both wrappers refer to one block.
    /// </summary>
    [SpecialName]
    internal unsafe static _bstr_t* CopyBstrWrapper(_bstr_t* _this, _bstr_t* s)
    {
        int num = *(int*)s;
        *(int*)_this = num;
        if (num != 0)
        {
            InterlockedIncrement((int*)(num + 8));
        }
        return _this;
    }

    /// <summary>
    /// Raises the same counter for a wrapper that already holds data; a null data pointer is
    /// skipped.
    /// </summary>
    internal unsafe static void AddRefBstr(_bstr_t* _this)
    {
        uint num = (uint)(*(int*)_this);
        if (num != 0u)
        {
            InterlockedIncrement((int*)(num + 8u));
        }
    }

    /// <summary>
    /// Atomically increments the counter at offset 8, then returns the value read back from it.
    /// </summary>
    internal unsafe static uint AddRefBstrData(_bstr_t.Data_t* _this)
    {
        _bstr_t.Data_t* ptr = (_bstr_t.Data_t*)((byte*)_this + 8);
        InterlockedIncrement((int*)ptr);
        return (uint)(*(int*)ptr);
    }

    /// <summary>
    /// VariantInit gives the destination an empty state so VariantCopy has nothing stale to clear.
    /// A negative result goes to _com_issue_error.
    /// </summary>
    [SpecialName]
    internal unsafe static _variant_t* CopyVariantWrapper(_variant_t* _this, _variant_t* varSrc)
    {
        VariantInit((tagVARIANT*)_this);
        int num = VariantCopy((tagVARIANT*)_this, (tagVARIANT*)varSrc);
        if (num < 0)
        {
            _com_issue_error(num);
        }
        return _this;
    }

    /// <summary>
    /// Dereferences the pointer-to-pointer. A null inner pointer gives null; otherwise the string
    /// is built from the zero-terminated wide chars.
    /// </summary>
    internal unsafe static string ToStringFromPointer(char** _from_object)
    {
        uint num = (uint)(*(int*)_from_object);
        if (num == 0u)
        {
            return null;
        }
        return new string((char*)num);
    }

    internal unsafe static void DestroyAfException(AfRdsa.AfException* _this)
    {
        eok((Base.Exception*)_this);
    }

    /// <summary>
    /// Forwards to ClearNodeContainer, as ClearContainer does.
    /// </summary>
    internal unsafe static void ClearCollection(Collections.NodeListHolder* _this)
    {
        ClearNodeContainer((std.jl*)_this);
    }

    /// <summary>
    /// Narrow form of ClearString. With single-byte chars the heap threshold is capacity 16 and the
    /// empty capacity is 15.
    /// </summary>
    internal unsafe static void ResetNarrowString(std.gq* _this)
    {
        if (16u <= (uint)(*(int*)((byte*)_this + 20)))
        {
            delete((void*)(*(int*)_this));
        }
        *(int*)((byte*)_this + 20) = 15;
        *(int*)((byte*)_this + 16) = 0;
        *(sbyte*)_this = 0;
    }

    internal unsafe static uint GetNarrowStringLength(std.gq* _this)
    {
        return (uint)(*(int*)((byte*)_this + 16));
    }

    /// <summary>
    /// Starts from empty inline form, then calls byl on _Right with start 0 and count
    /// uint.MaxValue. Unlike MoveStringFrom, it does not reset _Right here.
    /// </summary>
    [SpecialName]
    internal unsafe static std.BasicString* ResetStringFrom(std.BasicString* _this, std.BasicString* _Right)
    {
        *(int*)((byte*)_this + 20) = 7;
        *(int*)((byte*)_this + 16) = 0;
        *(short*)_this = 0;
        byl(_this, _Right, 0u, uint.MaxValue);
        return _this;
    }

    internal unsafe static void ClearContainer(std.jl* _this)
    {
        ClearNodeContainer(_this);
    }

    /// <summary>
    /// Asks env for _size bytes with no doubling, unlike InitWideBuffer, since the buffer holds
    /// single bytes.
    /// </summary>
    internal unsafe static msclr.interop.details.ju* InitNativeBuffer(msclr.interop.details.ju* _this, uint _size)
    {
        *(int*)_this = (int)env(_size);
        return _this;
    }

    internal unsafe static void FreeNativeBuffer(msclr.interop.details.ju* _this)
    {
        eof((void*)(*(int*)_this));
    }

    internal static unsafe sbyte* GetNativeBufferPointer(msclr.interop.details.ju* _this)
    {
        return (sbyte*)(*(int*)_this);
    }

    /// <summary>
    /// Returns the stored pointer and zeroes the stored word, so the buffer object no longer refers
    /// to that memory.
    /// </summary>
    internal unsafe static sbyte* DetachNativeBuffer(msclr.interop.details.ju* _this)
    {
        sbyte* ptr = (sbyte*)(*(int*)_this);
        *(int*)_this = 0;
        return ptr;
    }

    /// <summary>
    /// Elements sit 20 bytes apart from the base pointer at offset 0, so position 3 is base + 60.
    /// _Pos is not checked against any bound.
    /// </summary>
    internal unsafe static Rdsa.AdoNet.COLUMN_LAYOUT* GetColumnLayoutAt(std.ka* _this, uint _Pos)
    {
        return (Rdsa.AdoNet.COLUMN_LAYOUT*)((int)(_Pos * 20u) + *(int*)_this);
    }

    /// <summary>
    /// Narrow form of ResetStringFrom: empty inline state with capacity 15, then cev with start 0
    /// and count uint.MaxValue.
    /// </summary>
    [SpecialName]
    internal unsafe static std.gq* ForwardNarrowString(std.gq* _this, std.gq* _Right)
    {
        *(int*)((byte*)_this + 20) = 15;
        *(int*)((byte*)_this + 16) = 0;
        *(sbyte*)_this = 0;
        cev(_this, _Right, 0u, uint.MaxValue);
        return _this;
    }

    internal unsafe static std.mc* ForwardMcAllocator(std.mc* _this, std.CopyTagBase* _Al)
    {
        return _this;
    }

    internal unsafe static void NoOpMc(std.mc* _this)
    {
    }

    [SpecialName]
    internal unsafe static std.CopyTagBase* ForwardKuAllocator(std.CopyTagBase* _this, std.CopyTagBase* _Right)
    {
        return _this;
    }

    /// <summary>
    /// Works on a block whose first two words are the element start and end. When storage exists it
    /// calls eoh, resets each string element from start to end (freeing heap buffers of capacity 8
    /// or more), then deletes the storage. All three words are zeroed in every case, so a second
    /// call only rewrites zeros.
    /// </summary>
    internal unsafe static void ClearNodeContainer(std.jl* _this)
    {
        if (*(int*)_this != 0)
        {
            eoh((std._Container_base0*)_this);
            std.BasicString* end = (std.BasicString*)(*(int*)((byte*)_this + 4));
            std.BasicString* current = (std.BasicString*)(*(int*)_this);
            if ((IntPtr)((void*)current) != (IntPtr)((void*)end))
            {
                do
                {
                    if (8u <= (uint)(*(int*)((byte*)current + 20)))
                    {
                        delete((void*)(*(int*)current));
                    }
                    *(int*)((byte*)current + 20) = 7;
                    *(int*)((byte*)current + 16) = 0;
                    *(short*)current = 0;
                    // Elements are 28 bytes apart, with the string size and capacity at offsets 16
                    // and 20 of each.
                    current = (std.BasicString*)((byte*)current + 28);
                }
                while ((IntPtr)((void*)current) != (IntPtr)((void*)end));
            }
            delete((void*)(*(int*)_this));
        }
        *(int*)_this = 0;
        *(int*)((byte*)_this + 4) = 0;
        *(int*)((byte*)_this + 8) = 0;
    }

    internal unsafe static void NoOpMf(std.mf* _this)
    {
    }

    /// <summary>
    /// Each of these getters returns its object's first word as the stored pointer and changes
    /// nothing.
    /// </summary>
    internal unsafe static sbyte* GetMlPointer(std.tr1.ml* _this)
    {
        return (sbyte*)(*(int*)_this);
    }

    internal unsafe static char* GetJtPointer(std.tr1.SharedPointerBase* _this)
    {
        return (char*)(*(int*)_this);
    }

    internal unsafe static Rdsa.IResultReader* GetResultReader(std.tr1.ResultReaderPointer* _this)
    {
        return (Rdsa.IResultReader*)(*(int*)_this);
    }

    internal unsafe static Rdsa.IDataReader* GetDataReader(std.tr1.ReaderRefHandle* _this)
    {
        return (Rdsa.IDataReader*)(*(int*)_this);
    }

    /// <summary>
    /// count is not used; the pointer goes straight to delete, as in DeallocateStrings.
    /// </summary>
    internal unsafe static void DeallocateSBytes(std.CopyTagBase* _this, sbyte* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Applies the same per-element reset as ClearNodeContainer over [_First, _Last) without
    /// freeing the storage. Equal pointers do nothing.
    /// </summary>
    internal unsafe static void DestroyStringRange(std.jl* _this, std.BasicString* _First, std.BasicString* _Last)
    {
        std.BasicString* ptr = _First;
        if ((IntPtr)((void*)_First) != (IntPtr)((void*)_Last))
        {
            do
            {
                if (8u <= (uint)(*(int*)((byte*)ptr + 20)))
                {
                    delete((void*)(*(int*)ptr));
                }
                *(int*)((byte*)ptr + 20) = 7;
                *(int*)((byte*)ptr + 16) = 0;
                *(short*)ptr = 0;
                ptr = (std.BasicString*)((byte*)ptr + 28);
            }
            while ((IntPtr)((void*)ptr) != (IntPtr)((void*)_Last));
        }
    }

    internal unsafe static void DeallocateStrings(std.NativeAllocator* _this, std.BasicString* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal unsafe static sbyte* GetNxPointer(std.tr1.nx* _this)
    {
        return (sbyte*)(*(int*)_this);
    }

    internal unsafe static char* GetMmPointer(std.tr1.ReferenceCounted* _this)
    {
        return (char*)(*(int*)_this);
    }

    [SpecialName]
    internal unsafe static std.mr* ForwardMrHandle(std.mr* _this, std.mr* _Right)
    {
        return _this;
    }

    /// <summary>
    /// Returns one less than uint.MaxValue, the value GetAllocatorMax returns.
    /// </summary>
    internal unsafe static uint GetNarrowMaxSize(std.gq* _this)
    {
        return 4294967294u;
    }

    internal unsafe static uint GetAllocatorMax(std.CopyTagBase* _this)
    {
        return uint.MaxValue;
    }

    [SpecialName]
    internal unsafe static std.oc* ForwardOcHandle(std.oc* _this, std.oc* _Right)
    {
        return _this;
    }

    /// <summary>
    /// Null gives null; otherwise a string is built from the zero-terminated wide chars.
    /// </summary>
    internal unsafe static string ToManagedStringFromWide(char* _from_object)
    {
        string result;
        if (_from_object == null)
        {
            result = null;
        }
        else
        {
            result = new string(_from_object);
        }
        return result;
    }

    /// <summary>
    /// Compares the pointed-to values as unsigned 32-bit numbers and returns the pointer to the
    /// smaller one, with ties going to _Left. Values 7 and 7 give _Left, and 9 and 4 give _Right.
    /// </summary>
    internal unsafe static uint* MinPointer(uint* _Left, uint* _Right)
    {
        uint* result;
        if ((uint)(*(int*)_Right) < (uint)(*(int*)_Left))
        {
            result = _Right;
        }
        else
        {
            result = _Left;
        }
        return result;
    }
}
