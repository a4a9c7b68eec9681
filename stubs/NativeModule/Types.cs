// Stand-in for the native half of the mixed-mode data-access module: the C++ library (std, std::tr1, ATL, COM)
// and the module's own native types that the managed glue names. Opaque unless the glue reads a field by name.
using System;
using System.Runtime.InteropServices;
#pragma warning disable CS0649

/// <summary>
/// Has no fields here, so its managed size is one byte, whereas a Windows VARIANT holds a 16-bit
/// type tag, reserved words and the value. The variant functions in NativeModule write through its
/// address as raw VARIANT memory.
/// </summary>
public struct tagVARIANT { }
public unsafe struct _GUID { public uint Data1; public ushort Data2; public ushort Data3; public fixed byte Data4[8]; }
public struct _variant_t { }
/// <summary>
/// Empty here, while the Visual C++ _bstr_t holds a pointer to a reference-counted Data_t that owns
/// the BSTR.
/// </summary>
public struct _bstr_t { public struct Data_t { } }
public struct HKEY__ { }
public struct IRecordInfo { }
public struct GCHandleSlot { public int _data; }
public struct GcObjectHandle { }
public struct GcHandleRef { }
public struct ComHandleSlot { }
public struct MarshalContextHandle { }
public struct EventHandlerHandle { public int _data; }
public struct ElementTimestampMapHandle { }
public struct ListHandle { }
public struct RowHandle { }
public struct RowRef { }
public struct IRow { }
public struct IRowIter { }
public struct IRowIterable { }
public struct RowIterableRef { }
public struct RowDictPair { }
public struct DictionaryKeyRef { }
public struct PairRef { }
public struct PairHandle { }
public struct PairSource { }
public struct BufferRef { }
public struct BufferBlock { }
/// <summary>
/// No fields here, whereas the Win32 CRITICAL_SECTION holds a debug-info pointer, lock and
/// recursion counts, the owning thread, a semaphore handle and a spin count.
/// </summary>
public struct _RTL_CRITICAL_SECTION { }
public struct anm { }
public struct OLEDB_INITIALIZER_CLR_SAFE { }


namespace Common_CPP_Wrappers
{
    public struct SharedMessageLogPtr { }
}

namespace AfRdsa
{
    public enum Identity { Database, Databases, Adjustment, Adjustments, Attribute, Attributes, AttributeTemplate, AttributeTemplates, EventFrame, EventFrames, Case, Cases, AnalysisCategory, AnalysisCategories, AttributeCategory, AttributeCategories, Connection, Connections, Element, Elements, ElementTemplate, ElementTemplates, Layer, Layers, Model, Models, Analysis, Analyses, AnalysisRulePlugIn, AnalysisRulePlugIns, DataReferencePlugIn, DataReferencePlugIns, TimeRulePlugIn, TimeRulePlugIns, Port, Ports, Result, Results, Table, Tables, Transfer, Transfers, UOM, UOMs, UOMClass, UOMClasses, ElementCategory, ElementCategories, ReferenceType, ReferenceTypes, EnumerationSet, EnumerationSets, UOMDatabase, PISystem, ReferenceTypeCategory, ReferenceTypeCategories, EnumerationValue, DeliveryChannelPlugIn, DeliveryChannelPlugIns, TableCategory, TableCategories, Contact, Notification, NotificationContent, NotificationContactTemplate, NotificationContact, NotificationCategory, NotificationCategories, NotificationTemplate, AnalysisTemplate, AnalysisTemplates, PIServer, Collective }
    public enum TypeCode { DBNull, Boolean, Char, SByte, Byte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Single, Double, Decimal, DateTime, String }
    public enum DrEavOnErrorBehavior { }
    public enum EavRetrievalType { }
}

namespace Data
{
    public enum CmnTypeId { SByte, Int16, Int32, Int64, Byte, UInt16, UInt32, UInt64, Single, Double, Boolean, String, DateTime, Guid, Blob, Char, Date, DataTable }
}

namespace DataTypes
{
    public enum TickType { Utc }
}

namespace CrtImplementationDetails
{
}
namespace ATL
{
    public struct CAtlException { }
    public struct CComBSTR { }
    public struct CComCriticalSection { }
    public struct CComVariant { }
    public struct CRegKey { }
    public struct ConvertedString { }
}
namespace AfRdsa
{
    public struct AfEnumerationValue { }
    public struct AfException { }
    public struct AfValue { }
    public struct AfValueIter { }
    public struct EaSdkObjectListHolder { public struct Item { } }
    public struct ElementSdkObjectDictionaryHolder { }
    public struct EvIds { }
    public struct GetDrEavIter { }
    public struct GetDrEavIterImplClr { }
    public struct PI_SYSTEM_HOLDER { }
    public struct less_effectiveness_range { }
}
namespace Base
{
    public struct Exception { }
}
namespace Collections
{
    public struct NodeListHolder { }
}
namespace Data
{
    public struct DataIterState { }
    public struct IRowIterable { }
}
namespace DataTypes
{
    public struct Binary { }
    public struct BinaryRecord { }
    public struct ColumnName { }
    public struct FileTime { }
    public struct ListNodeBase { }
    public struct Variant { }
}
namespace OSIsoft
{
    public struct QueryNative { }
}
namespace ObjectRequestBroker
{
    public struct MemoryStreamToOutputStreamAdapter { }
    public struct OrbChannelException { }
}
namespace Rdsa
{
    public struct IConnection { }
    public struct IDataReader { }
    public struct IResultReader { }
    public struct RdsaException { public struct RDSA_SOURCE_DETAILS { } }
}
namespace Rdsa.AdoNet
{
    public struct COLUMN_LAYOUT { }
}
namespace Rdsa.AdoNet.Private
{
    public struct SIMPLE_COLUMN { }
    public unsafe struct SIMPLE_SCHEMA { public SIMPLE_COLUMN* _First; public SIMPLE_COLUMN* _Last; public SIMPLE_COLUMN* _End; }
}
namespace Streams
{
    public struct FilteringInputStream { }
    public struct IInputStream { }
    public struct IOutputStream { }
    public struct NativeStreamBuffer { }
    public struct OutputStreamStdAdapter { }
}
namespace Utilities
{
    public struct FilteringStreamHolder { }
}
namespace std
{
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public unsafe struct StringBuffer { [FieldOffset(0)] public fixed char _Buf[8]; [FieldOffset(0)] public char* _Ptr; }
    public struct AdapterStreamBufferBase { }
    public struct Allocator { }
    public struct AllocatorRef { }
    public struct ArgumentTag { }
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    public unsafe struct BasicString { public StringBuffer _Bx; public uint _Mysize; public uint _Myres; }
    public struct BufferPosition { }
    public unsafe struct CharacterBuffer { public int _Mode; public char* _Seekhigh; }
    public struct ColumnAllocator { }
    public struct ColumnAllocator2 { }
    public unsafe struct ColumnBuffer { public Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Myfirst; public Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Mylast; public Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Myend; }
    public struct ColumnCursor { }
    public struct ColumnIterator { }
    public struct ColumnNameVector { }
    public struct ColumnVector { }
    public unsafe struct ColumnVector2 { public Rdsa.AdoNet.Private.SIMPLE_COLUMN* _First; public Rdsa.AdoNet.Private.SIMPLE_COLUMN* _Last; public Rdsa.AdoNet.Private.SIMPLE_COLUMN* _End; }
    public struct ColumnVectorHolder { }
    public struct ComparableValue { }
    public struct CopyTagBase { }
    public struct ElementAllocator { }
    public struct ElementAllocator2 { }
    public struct ElementPtr { }
    public struct EmptyBlock { }
    public struct HgBuffer { }
    public struct IntVector { }
    public struct IteratorRef { }
    public struct ListAllocator { }
    public struct NativeAllocator { }
    public struct NodeAllocator { }
    public struct NodeHandle { }
    public struct NodeRefHolder { }
    public struct RangeAllocator { }
    public struct StreamBufferBase { }
    public struct TreeBase { public struct _Node { } }
    public struct TreeContainer { }
    public struct TreeIterator { }
    public struct TreeNodeRef { }
    public struct VariantVector { }
    public struct VectorBuffer { }
    public struct VoidTag { }
    public struct _Bool_struct { }
    public struct _Container_base0 { }
    public struct _Container_base12 { }
    public struct _Exception_ptr { }
    public struct _Iterator_base0 { }
    public struct _Iterator_base12 { }
    public struct _Nonscalar_ptr_iterator_tag { }
    public struct _Scalar_ptr_iterator_tag { }
    public struct ahr { }
    public struct ahs { }
    public struct ahw { }
    public struct ahy { }
    public struct ahz { }
    public struct aim { }
    public struct ann { }
    public struct ano { }
    public struct anp { }
    public struct anq { }
    public struct anr { }
    public struct ant { }
    public struct anu { }
    public struct anv { }
    public struct anx { }
    public struct aoa { public struct _Node { } }
    public struct aob { }
    public struct aoc { }
    public struct aoe { }
    public struct aof { }
    public struct aog { }
    public struct ef { }
    public struct ej { }
    /// <summary>
    /// Empty here, unlike the C++ std::exception, which is polymorphic and reports a message
    /// through what().
    /// </summary>
    public struct exception { }
    public struct fp { }
    public struct ft { }
    public struct gp { }
    public struct gq { }
    public struct ios_base { public struct failure { } }
    public struct jl { }
    public struct ka { }
    public struct locale { }
    public struct logic_error { }
    public struct mc { }
    public struct mf { }
    public struct mr { }
    public struct oc { }
    public struct runtime_error { }
    public struct system_error { }
}
namespace std.tr1
{
    public struct ArgPack { }
    public struct ConstRefHolder { }
    public struct ElementPointer { }
    public unsafe struct EventHandlerRef { public EventHandlerHandle* _Ptr; public _Ref_count_base* _Rep; }
    public struct EventHandlerRefBase { }
    public struct HolderRef { }
    public struct HolderTarget { }
    public struct ImplHolder { }
    public struct ImplHolderBase { }
    public struct ImplPtrHolder { }
    public unsafe struct MemoryStreamAdapterRef { public ObjectRequestBroker.MemoryStreamToOutputStreamAdapter* _Ptr; public _Ref_count_base* _Rep; }
    public struct MemoryStreamAdapterRefBase { }
    public unsafe struct OutputStreamRef { public Streams.IOutputStream* _Ptr; public _Ref_count_base* _Rep; }
    public unsafe struct OutputStreamRefAlt { public Streams.IOutputStream* _Ptr; public _Ref_count_base* _Rep; }
    public struct PairNode { }
    public unsafe struct PiSystemHolderRef { public AfRdsa.PI_SYSTEM_HOLDER* _Ptr; public _Ref_count_base* _Rep; }
    public unsafe struct PiSystemHolderRefAlt { public AfRdsa.PI_SYSTEM_HOLDER* _Ptr; public _Ref_count_base* _Rep; }
    public struct PiSystemHolderRefAltBase { }
    public struct PiSystemHolderRefBase { }
    public unsafe struct ReaderListHandle { public Rdsa.IDataReader** _Ptr; public _Ref_count_base* _Rep; }
    public unsafe struct ReaderRefHandle { public Rdsa.IDataReader** _Ptr; public _Ref_count_base* _Rep; }
    public struct RefHolderBase { }
    public unsafe struct ReferenceCounted { public char* _Ptr; public _Ref_count_base* _Rep; }
    public struct ResultReaderPointer { }
    public struct RowIterHandle { }
    public struct RowIterRef { }
    public struct RowIterableRef { }
    public struct RowIterableSlot { }
    public struct SharedElementHolder { }
    public struct SharedHolder { }
    public struct SharedHolderBase { }
    public struct SharedHolderWrapper { }
    public unsafe struct SharedPointerBase { public char* _Ptr; public _Ref_count_base* _Rep; }
    public struct SharedPointerBlock { }
    public struct SharedPointerRef { }
    public struct SharedPointerRefBase { }
    public struct SharedRefCounter { }
    public struct SharedRefCounterImpl { }
    public struct SharedRefView { }
    public struct SharedRowsetBlock { }
    public struct SharedRowsetPointer { }
    public struct SharedStateHolder { }
    public struct SharedVariant { }
    public struct SharedVariantBase { }
    public struct VariantCell { }
    public struct VariantEntry { }
    public struct _Ignore { }
    public struct _Nil { }
    public struct _Ref_count_base { }
    public struct aeb { }
    public struct aht { }
    public struct ahu { }
    public struct ahv { }
    public struct aia { }
    public struct aic { }
    public struct aig { }
    public struct ana { }
    public struct anc { }
    public struct anf { }
    public struct anj { }
    public struct ans { }
    public struct aod { }
    public struct eg { }
    public struct eh { }
    public struct em { }
    public struct en { }
    public struct eo { }
    public struct gz { }
    public struct ml { }
    public struct nx { }
}

namespace msclr.interop.details
{
    public struct fu { }
    public struct ju { }
}

namespace CmnRowset
{
    public struct CmnRowset { }
}

namespace c
{
    public class CheckBoundaryValues { }
}
