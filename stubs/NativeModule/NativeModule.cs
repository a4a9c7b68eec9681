// Stand-in for the native half of the mixed-mode data-access module: the C++ runtime, CRT, Win32 and COM
// functions and the module's own native code that the managed glue calls. Memory, string, variant and
// start-up plumbing does its work here; the native data-access engine is not rebuilt, so its entry points
// throw NotSupportedException when reached.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

public unsafe class NativeModule
{
    // Native objects constructed through this module and not yet destroyed.
    public static readonly HashSet<IntPtr> Objects = new HashSet<IntPtr>();

    public static uint __native_dllmain_reason = uint.MaxValue;
    public static uint __native_vcclrit_reason = uint.MaxValue;
    public static __enative_startup_state __native_startup_state = __enative_startup_state.__initialized;
    public static bool nativeInitialized = true, managedInitialized = true;

    public static void* @new(uint size) => (void*)Marshal.AllocHGlobal((int)size);

    public static void delete(void* p) { if (p != null) Marshal.FreeHGlobal((IntPtr)p); }

    public static uint ReadInputStream(Streams.IInputStream* stream, byte* buffer, uint count) => throw Missing();

    public static void ReleaseInputStream(Streams.IInputStream* stream) => throw Missing();

    // Turns an exception caught around an AF call into the module's error: here it goes on as it is.
    public static void AfSDKCatchException(Exception e) => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();

    static int StrLen(sbyte* s) { int n = 0; while (s[n] != 0) n++; return n; }

    public static void __ExceptionPtrCopy(void* a0, void* a1) => throw Missing();
    /// <summary>
    /// Throws a COMException that carries the HRESULT, whereas the Visual C++ _com_issue_error
    /// throws a _com_error object.
    /// </summary>
    public static void _com_issue_error(int a0) => throw new COMException(null, a0);
    /// <summary>
    /// Unlike CRT _recalloc, this does not zero the bytes added when the block grows and does not
    /// check the count-times-size product for overflow.
    /// </summary>
    public static void* _recalloc(void* a0, uint a1, uint a2) => (void*)Marshal.ReAllocHGlobal((IntPtr)a0, (IntPtr)(a1 * a2));
    public static Rdsa.AdoNet.Private.SIMPLE_COLUMN* AllocateColumnStorage(uint a0, Rdsa.AdoNet.Private.SIMPLE_COLUMN* a1) => (Rdsa.AdoNet.Private.SIMPLE_COLUMN*)@new(a0 * 168);
    public static std.BasicString* AssignCharacters(std.BasicString* a0, char* a1, uint a2) => throw Missing();
    public static void AssignDictionaryHolder(AfRdsa.ElementSdkObjectDictionaryHolder* a0, AfRdsa.ElementSdkObjectDictionaryHolder* a1) => throw Missing();
    public static void AssignIterable(RowIterableRef* a0, RowIterableRef* a1) => throw Missing();
    public static void bwo(OSIsoft.QueryNative* a0) => throw Missing();
    public static void bxf(std.tr1.em* a0) => throw Missing();
    public static void bxg(std.tr1.en* a0) => throw Missing();
    public static std.BasicString* byl(std.BasicString* a0, char* a1, uint a2) => throw Missing();
    public static std.BasicString* byl(std.BasicString* a0, std.BasicString* a1, uint a2, uint a3) => throw Missing();
    public static std.BasicString* byo(std.BasicString* a0, std.BasicString* a1, uint a2, uint a3) => throw Missing();
    public static char* bzb(uint a0, int a1) => (char*)@new(a0 * 2);
    public static bool bze(std.BasicString* a0, uint a1, bool a2) => throw Missing();
    public static string bzz(sbyte* a0, uint a1) => new string(a0, 0, (int)a1, Encoding.Default);
    /// <summary>
    /// Zero-fills like CRT calloc, but a failed allocation throws OutOfMemoryException instead of
    /// returning null, and the product is not checked for overflow.
    /// </summary>
    public static void* calloc(uint a0, uint a1) { var p = (byte*)Marshal.AllocHGlobal((int)(a0 * a1)); for (uint i = 0; i < a0 * a1; i++) p[i] = 0; return p; }
    public static void cat(int a0) => throw new COMException(null, a0);
    public static Rdsa.RdsaException* ccq(Rdsa.RdsaException* a0, Rdsa.RdsaException* a1) => throw Missing();
    public static void cev(std.gq* a0, std.gq* a1, uint a2, uint a3) => throw Missing();
    public static void cgm(std.tr1.ReferenceCounted* a0) => throw Missing();
    public static void cjh(System.Exception a0) => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(a0).Throw();
    public static OLEDB_INITIALIZER_CLR_SAFE* ConstructOleDbInitializer(OLEDB_INITIALIZER_CLR_SAFE* a0) { lock (Objects) Objects.Add((IntPtr)a0); return a0; }
    public static Rdsa.AdoNet.Private.SIMPLE_COLUMN* CopyColumnsUnchecked(Rdsa.AdoNet.Private.SIMPLE_COLUMN* a0, Rdsa.AdoNet.Private.SIMPLE_COLUMN* a1, Rdsa.AdoNet.Private.SIMPLE_COLUMN* a2, std.ColumnAllocator* a3, int a4, std._Nonscalar_ptr_iterator_tag a5) => throw Missing();
    public static void CopyConstructColumn(Rdsa.AdoNet.Private.SIMPLE_COLUMN* a0, Rdsa.AdoNet.Private.SIMPLE_COLUMN* a1) => throw Missing();
    public static bool cuu(std.tr1._Ref_count_base* a0) => throw Missing();
    public static void cvu(std.TreeContainer* a0) => throw Missing();
    public static std.TreeNodeRef* cwo(std.TreeContainer* a0, int* a1) => throw Missing();
    public static void cxr(std.NodeHandle* a0) => throw Missing();
    public static std.TreeBase._Node* cyh(uint a0, int a1) => throw Missing();
    public static void cyi(std.TreeContainer* a0, std.IteratorRef* a1, std.TreeIterator a2, std.TreeNodeRef* a3) => throw Missing();
    public static void cyp(std.NodeHandle* a0) => throw Missing();
    public static std.TreeNodeRef* cyu(std.ListAllocator* a0, std.TreeNodeRef* a1) => throw Missing();
    public static void czm(std.TreeNodeRef* a0, std.TreeNodeRef* a1) => throw Missing();
    public static void daa(std.tr1.SharedVariantBase* a0) => throw Missing();
    public static void dan(std.tr1.SharedVariant* a0, std.tr1.SharedVariant* a1) => throw Missing();
    public static std.BasicString* dav(std.BasicString* a0, uint a1, char* a2, uint a3) => throw Missing();
    public static void day(std.tr1.SharedVariantBase* a0, tagVARIANT* a1, std.tr1._Ref_count_base* a2) => throw Missing();
    public static void dbo(std.tr1.SharedHolderBase* a0) => throw Missing();
    public static void dce(std.tr1.SharedHolderBase* a0, AfRdsa.EaSdkObjectListHolder* a1, std.tr1._Ref_count_base* a2) => throw Missing();
    public static void dcp(AfRdsa.EaSdkObjectListHolder* a0) => throw Missing();
    public static void @delete(void* a0, void* a1) { }
    /// <summary>
    /// Empty here; Win32 DeleteCriticalSection releases the resources held by the section.
    /// </summary>
    public static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* a0) { }
    public static void DestroyAdapterStreamBuffer(Streams.OutputStreamStdAdapter* a0) => throw Missing();
    public static void DestroyAdapterStreamBufferBase(std.AdapterStreamBufferBase* a0) => throw Missing();
    public static void DestroyColumnMembers(Rdsa.AdoNet.Private.SIMPLE_COLUMN* a0) => throw Missing();
    public static void DestroyMessageLog(Common_CPP_Wrappers.SharedMessageLogPtr* a0) { lock (Objects) Objects.Remove((IntPtr)a0); }
    public static void DestroyOleDbInitializer(OLEDB_INITIALIZER_CLR_SAFE* a0) { lock (Objects) Objects.Remove((IntPtr)a0); }
    public static void DestroyStreamBufferBase(std.StreamBufferBase* a0) => throw Missing();
    public static void DestroyStringBuffer(std.HgBuffer* a0) => throw Missing();
    public static void dfn(std.tr1.ahu* a0) => throw Missing();
    public static void dfu(std.ahs* a0, int a1) => throw Missing();
    public static void dhg(std.tr1.aht* a0, std.tr1.aht* a1, std.ahw* a2, std._Nonscalar_ptr_iterator_tag a3) => throw Missing();
    public static std.tr1.aht* dhh(std.tr1.aht* a0, std.tr1.aht* a1, std.tr1.aht* a2, std._Nonscalar_ptr_iterator_tag a3) => throw Missing();
    public static std.tr1.aht* dhi(uint a0, int a1) => throw Missing();
    public static void dhq(std.tr1.ahu* a0, std.tr1.ahu* a1) => throw Missing();
    public static std.tr1.aht* dhv(std.tr1.aht* a0, std.tr1.aht* a1, std.tr1.aht* a2, std.ahw* a3, int a4, std._Nonscalar_ptr_iterator_tag a5) => throw Missing();
    public static void dik(std.tr1.aic* a0) => throw Missing();
    public static void djl(std.tr1.aic* a0, AfRdsa.GetDrEavIter* a1, std.tr1._Ref_count_base* a2) => throw Missing();
    public static void dju(std.RangeAllocator* a0, int a1) => throw Missing();
    public static uint* dkp(uint a0, int a1) => (uint*)@new(a0 * 4);
    public static void ekj(std.anp* a0) => throw Missing();
    public static void elj(std.ant* a0) => throw Missing();
    public static std.aoa._Node* emo(uint a0, std.aoa._Node* a1) => throw Missing();
    public static void emw(std.tr1.aod* a0) => throw Missing();
    public static sbyte* enf(std.ef* a0) => throw Missing();
    public static sbyte* eng(std.ef* a0) => throw Missing();
    public static void enh(std.ef* a0, sbyte* a1, sbyte* a2, sbyte* a3) => throw Missing();
    public static void enj(int a0) => throw Missing();
    public static void enk(std.ef* a0, int a1) => throw Missing();
    public static sbyte* enl(std.ef* a0) => throw Missing();
    public static void enm(std.ef* a0) => throw Missing();
    public static void* env(uint a0) => (void*)Marshal.AllocHGlobal((int)a0);
    public static void eof(void* a0) => delete(a0);
    public static void eog(std.exception* a0) => throw Missing();
    public static void eoh(std._Container_base0* a0) { }
    public static void eok(Base.Exception* a0) => throw Missing();
    public static void eqz(std._Container_base0* a0, std._Container_base0* a1) { }
    public static void eus(std.tr1.SharedPointerBase* a0, std.tr1.SharedPointerBase* a1) => throw Missing();
    public static void FillColumnsUnchecked(Rdsa.AdoNet.Private.SIMPLE_COLUMN* a0, uint a1, Rdsa.AdoNet.Private.SIMPLE_COLUMN* a2, std.ColumnAllocator* a3, int a4, std._Nonscalar_ptr_iterator_tag a5) => throw Missing();
    public static void free(void* a0) => delete(a0);
    public static char* GetColumnNameText(DataTypes.ColumnName* a0) => throw Missing();
    /// <summary>
    /// Returns the error that Marshal saved after the last platform invoke marked SetLastError, not
    /// the thread's current Win32 last-error value that GetLastError reads.
    /// </summary>
    public static uint GetLastError() => (uint)Marshal.GetLastWin32Error();
    public static char* GetReadBegin(std.BufferPosition* a0) => throw Missing();
    public static char* GetReadEnd(std.BufferPosition* a0) => throw Missing();
    public static char* GetReadPosition(std.BufferPosition* a0) => throw Missing();
    public static char* GetWriteEnd(std.BufferPosition* a0) => throw Missing();
    public static char* GetWritePosition(std.BufferPosition* a0) => throw Missing();
    public static bool IncrementReferenceIfNonZero(std.tr1._Ref_count_base* a0) => throw Missing();
    public static void InitSharedPointer(std.tr1.SharedPointerBlock* a0, DataTypes.Binary* a1, std.tr1._Ref_count_base* a2) => throw Missing();
    public static void InitSharedPointer(std.tr1.SharedPointerBlock* a0, char* a1, std.tr1._Ref_count_base* a2) => throw Missing();
    public static void InterlockedIncrement(int* a0) => System.Threading.Interlocked.Increment(ref *a0);
    public static bool IsManagedInitializationPending() => false;
    public static bool IsNativeInitializationPending() => __native_startup_state != __enative_startup_state.__initialized;
    /// <summary>
    /// A null pointer is dereferenced here, while Win32 lstrlenW returns zero for null.
    /// </summary>
    public static int lstrlenW(char* a0) { int n = 0; while (a0[n] != 0) n++; return n; }
    public static void* memmove(void* a0, void* a1, uint a2) { Buffer.MemoryCopy(a1, a0, a2, a2); return a0; }
    public static bool MoveNextDrEavIter(AfRdsa.GetDrEavIter* a0) => throw Missing();
    public static void MoveReadPosition(std.BufferPosition* a0, int a1) => throw Missing();
    /// <summary>
    /// The code page and flags are ignored and Encoding.Default is always used. A too-small buffer
    /// returns zero without setting a last error, whereas Win32 converts with the given code page
    /// and sets ERROR_INSUFFICIENT_BUFFER.
    /// </summary>
    public static uint MultiByteToWideChar(uint a0, uint a1, sbyte* a2, int a3, char* a4, int a5) { var e = Encoding.Default; int n = a3 < 0 ? StrLen(a2) + 1 : a3; int needed = e.GetCharCount((byte*)a2, n); if (a5 == 0) return (uint)needed; if (needed > a5) return 0; return (uint)e.GetChars((byte*)a2, n, a4, a5); }
    public static void OrphanAll(std._Container_base0* a0) { }
    public static void ReleaseBufferBlock(BufferBlock* a0) => throw Missing();
    public static void ReleaseDictionaryHolder(AfRdsa.ElementSdkObjectDictionaryHolder* a0) => throw Missing();
    public static void ReleaseEventHandlerRefBase(std.tr1.EventHandlerRefBase* a0) => throw Missing();
    public static void ReleaseHolderTarget(std.tr1.HolderTarget* a0) => throw Missing();
    public static void ReleaseImplPtrHolder(std.tr1.ImplPtrHolder* a0) => throw Missing();
    public static void ReleaseMemoryStreamAdapterRefBase(std.tr1.MemoryStreamAdapterRefBase* a0) => throw Missing();
    public static void ReleaseOutputStreamRefAlt(std.tr1.OutputStreamRefAlt* a0) => throw Missing();
    public static void ReleasePiSystemHolderRefAltBase(std.tr1.PiSystemHolderRefAltBase* a0) => throw Missing();
    public static void ReleasePiSystemHolderRefBase(std.tr1.PiSystemHolderRefBase* a0) => throw Missing();
    public static void ReleaseReaderRef(std.tr1.ReaderRefHandle* a0) => throw Missing();
    public static void ReleaseReferenceCounted(std.tr1.ReferenceCounted* a0) => throw Missing();
    public static void ReleaseRefHolderBase(std.tr1.RefHolderBase* a0) => throw Missing();
    public static void ReleaseRowHandle(RowHandle* a0) => throw Missing();
    public static void ReleaseRowIterableSlot(std.tr1.RowIterableSlot* a0) => throw Missing();
    public static void ReleaseRowIterHandle(std.tr1.RowIterHandle* a0) => throw Missing();
    public static void ReleaseSharedBlock(std.tr1.SharedRowsetBlock* a0) => throw Missing();
    public static void ReleaseSharedPointer(std.tr1.SharedPointerBlock* a0) => throw Missing();
    public static void ReleaseSharedPointerBlock(std.tr1.SharedPointerBlock* a0) => throw Missing();
    public static void ReleaseSharedPointerRefBase(std.tr1.SharedPointerRefBase* a0) => throw Missing();
    public static void ReleaseSharedRefCounterImpl(std.tr1.SharedRefCounterImpl* a0) => throw Missing();
    public static void ResetDrEavIter(AfRdsa.GetDrEavIter* a0) => throw Missing();
    public static void ResetImplPtrHolder(std.tr1.ImplPtrHolder* a0, AfRdsa.GetDrEavIterImplClr* a1, std.tr1._Ref_count_base* a2) => throw Missing();
    public static void ResetSharedPointer(std.tr1.SharedPointerBlock* a0, void* a1, std.tr1._Ref_count_base* a2) => throw Missing();
    public static void ResetSharedRowset(std.tr1.SharedRowsetBlock* a0, CmnRowset.CmnRowset* a1, std.tr1._Ref_count_base* a2) => throw Missing();
    public static void SetFromDateTime(DataTypes.FileTime* a0, long a1, DataTypes.TickType a2) => *(long*)a0 = new DateTime(a1, DateTimeKind.Utc).ToFileTimeUtc();
    public static void SetReadArea(std.BufferPosition* a0, char* a1, char* a2, char* a3) => throw Missing();
    public static void SetWriteArea(std.BufferPosition* a0, char* a1, char* a2) => throw Missing();
    public static char* SysAllocString(char* a0) => (char*)Marshal.StringToBSTR(new string(a0));
    /// <summary>
    /// Builds a BSTR by hand from the HGlobal heap rather than the OLE automation allocator: a
    /// 4-byte length, the bytes, then two zero bytes. For a length of 5 it allocates 11 bytes and
    /// returns the address 4 bytes in.
    /// </summary>
    public static char* SysAllocStringByteLen(sbyte* a0, uint a1) { var p = (byte*)Marshal.AllocHGlobal((int)a1 + 6); *(uint*)p = a1; if (a0 != null) Buffer.MemoryCopy(a0, p + 4, a1, a1); p[a1 + 4] = 0; p[a1 + 5] = 0; return (char*)(p + 4); }
    public static uint SysStringByteLen(char* a0) => a0 == null ? 0 : *((uint*)a0 - 1);
    /// <summary>
    /// Only resets the type tag, whereas Win32 VariantClear first frees an owned string or array or
    /// releases an interface.
    /// </summary>
    public static int VariantClear(tagVARIANT* a0) { *(ushort*)a0 = 0; return 0; }
    /// <summary>
    /// Copies 16 raw bytes, whereas Win32 VariantCopy clears the destination and makes a deep copy,
    /// duplicating strings and adding references to interfaces.
    /// </summary>
    public static int VariantCopy(tagVARIANT* a0, tagVARIANT* a1) { Buffer.MemoryCopy(a1, a0, 16, 16); return 0; }
    public static void VariantInit(tagVARIANT* a0) => *(ushort*)a0 = 0;
    /// <summary>
    /// Code page 3 is replaced by Encoding.Default's code page. The flags and the default-character
    /// arguments are ignored and the used-default flag is never written, unlike Win32. A too-small
    /// buffer returns zero without setting a last error.
    /// </summary>
    public static int WideCharToMultiByte(uint a0, uint a1, char* a2, int a3, sbyte* a4, int a5, sbyte* a6, int* a7) { var e = Encoding.GetEncoding((int)a0 == 3 ? Encoding.Default.CodePage : (int)a0); int n = a3 < 0 ? lstrlenW(a2) + 1 : a3; int needed = e.GetByteCount(a2, n); if (a5 == 0) return needed; if (needed > a5) return 0; return e.GetBytes(a2, n, (byte*)a4, a5); }

    static Exception Missing([System.Runtime.CompilerServices.CallerMemberName] string name = null) =>
        new NotSupportedException("The native data-access engine is not present (" + name + ").");
}

public enum __enative_startup_state { __uninitialized, __initializing, __initialized }

namespace CrtImplementationDetails
{
    public class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }
        public ModuleLoadException(string message, Exception inner) : base(message, inner) { }
    }

    public class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception inner, Exception nested) : base(message, inner) { }
    }

    public class ModuleUninitializer
    {
        public static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        public void AddHandler(EventHandler handler)
        {
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }
}
