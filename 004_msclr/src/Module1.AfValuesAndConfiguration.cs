/*
 * Bridges native data structures and the AF SDK's managed objects. Native code holds AF values and
 * marshal contexts as integer GCHandle values in slots: AllocHandle or AllocMarshalContext creates
 * the handle, Set/Get helpers read or replace its target, and FreeHandle or FreeMarshalContext
 * releases it. The typed AF value helpers all read through ReadAfValue. Their failures go to
 * AfSDKCatchException, and they then return a neutral default. Configuration helpers walk and
 * extend an element tree under the "Configuration" database. Fixed-layout readers cover shared
 * pointers, vectors and COM VARIANTs, and small predicates test the native startup state.
 */
using System;
using System.Runtime.InteropServices;
using OSIsoft.AF.Asset;

internal partial class Module1
{
    /// <summary>
    /// Copies one 32-bit word from source into destination when destination is non-null; a null
    /// destination is a no-op. If the write throws, flag stays false and the finally passes the
    /// slot to delete before the exception continues outward.
    /// </summary>
    internal static unsafe void CopyConstructSlot(std.Allocator* allocator, uint* destination, uint* source)
    {
        uint* slot = destination;
        bool flag = false;
        try
        {
            if (destination == null)
            {
                flag = true;
            }
            else
            {
                *(int*)destination = *(int*)source;
                flag = true;
            }
        }
        finally
        {
            // flag becomes true on both normal paths, so delete runs only when the copy itself
            // raised an exception.
            if (!flag)
            {
                delete((void*)slot, (void*)destination);
            }
        }
    }

    /// <summary>
    /// Same behaviour as CopyConstructSlot: one word copied into a non-null destination, delete on
    /// the slot only if that write throws.
    /// </summary>
    internal static unsafe void CopyAssignSlot(std.Allocator* allocator, uint* destination, uint* source)
    {
        uint* slot;
        void* memory = (void*)destination;
        slot = destination;
        bool flag = false;
        try
        {
            if (destination == null)
            {
                flag = true;
            }
            else
            {
                *(int*)destination = *(int*)source;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)slot, memory);
            }
        }
    }

    internal static unsafe uint* CopyRange(std.RangeAllocator* allocator, uint* first, uint* last, uint* destination)
    {
        // Byte count is the pointer distance rounded down to whole 4-byte elements, e.g. first
        // 0x100 and last 0x10C give 3 elements, 12 bytes; memmove allows the source and
        // destination ranges to overlap.
        uint num = (uint)(((((int)last) - ((int)first)) >> 2) * 4);
        // Returns one past the last written element, i.e. destination plus the copied byte count.
        return (uint*)((byte*)memmove((void*)destination, (void*)first, num) + num);
    }

    /// <summary>
    /// Empty body: the elements are plain unsigned integers, so nothing is released for the range.
    /// </summary>
    internal static unsafe void DestroyRange(uint* first, uint* last, std.Allocator* allocator)
    {
    }

    /// <summary>
    /// Writes *value into *pointer unless pointer is null, with delete on the slot only if that
    /// write throws.
    /// </summary>
    internal static unsafe void ConstructPointerSlot(std.Allocator* allocator, uint* pointer, uint* value)
    {
        uint* slot;
        void* memory = (void*)pointer;
        slot = pointer;
        bool flag = false;
        try
        {
            if (pointer == null)
            {
                flag = true;
            }
            else
            {
                *(int*)pointer = *(int*)value;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)slot, memory);
            }
        }
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe uint* Identity(uint* argument)
    {
        return argument;
    }

    /// <summary>
    /// Same copy-one-word pattern as the other slot helpers; a null pointer leaves memory
    /// untouched.
    /// </summary>
    internal static unsafe void AssignPointerSlot(std.Allocator* allocator, uint* pointer, uint* value)
    {
        uint* slot = pointer;
        bool flag = false;
        try
        {
            if (pointer == null)
            {
                flag = true;
            }
            else
            {
                *(int*)pointer = *(int*)value;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)slot, (void*)pointer);
            }
        }
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe uint* Unwrap(uint* argument)
    {
        return argument;
    }

    internal static unsafe uint* CopyRangeToDest(uint* first, uint* last, uint* destination, std.Allocator* allocator)
    {
        // Same whole-element byte count as CopyRange; the allocator argument is not read.
        uint num = (uint)(((((int)last) - ((int)first)) >> 2) * 4);
        return (uint*)((byte*)memmove((void*)destination, (void*)first, num) + num);
    }

    /// <summary>
    /// Ignores both pointers; the returned tag carries no data beyond its type.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag DefaultIteratorTag(uint* first, uint* last)
    {
        return new std._Scalar_ptr_iterator_tag();
    }

    /// <summary>
    /// Tagged form of DestroyRange; also does nothing.
    /// </summary>
    internal static unsafe void DestroyRange(uint* first, uint* last, std.Allocator* allocator, std._Scalar_ptr_iterator_tag tag)
    {
    }

    /// <summary>
    /// Allocator-free variant of the slot copy: one word copied into a non-null pointer, delete on
    /// the slot only if that write throws.
    /// </summary>
    internal static unsafe void AssignSlotValue(uint* pointer, uint* value)
    {
        uint* slot;
        void* memory = (void*)pointer;
        slot = pointer;
        bool flag = false;
        try
        {
            if (pointer == null)
            {
                flag = true;
            }
            else
            {
                *(int*)pointer = *(int*)value;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)slot, memory);
            }
        }
    }

    /// <summary>
    /// Always returns null whatever iterator is passed.
    /// </summary>
    internal static unsafe uint* NullPointer(uint* iterator)
    {
        return null;
    }

    /// <summary>
    /// Same memmove copy as the other range copies; the extra pointer and the tag are not read.
    /// </summary>
    internal static unsafe uint* CopyRangeToDest(uint* first, uint* last, uint* destination, std.Allocator* allocator, uint* unused, std._Scalar_ptr_iterator_tag tag)
    {
        uint num = (uint)(((((int)last) - ((int)first)) >> 2) * 4);
        return (uint*)((byte*)memmove((void*)destination, (void*)first, num) + num);
    }

    /// <summary>
    /// Gives the AfValue slot a fresh GCHandle with no target; a later StoreAfValue or
    /// SetHandleTarget supplies the AFValue.
    /// </summary>
    internal static unsafe AfRdsa.AfValue* AllocateHandleSlot(AfRdsa.AfValue* value)
    {
        AllocHandle((GCHandleSlot*)value);
        return value;
    }

    /// <summary>
    /// Points value's existing handle at the object other's handle refers to, so both slots then
    /// reach the same AFValue through separate handles; value must already hold an allocated
    /// handle.
    /// </summary>
    internal static unsafe AfRdsa.AfValue* StoreAfValue(AfRdsa.AfValue* value, AfRdsa.AfValue* other)
    {
        AFValue source = GetHandleTarget((GCHandleSlot*)other);
        GCHandle handle = (GCHandle)new IntPtr(*(int*)value);
        handle.Target = source;
        return value;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasAfValue(AfRdsa.AfValue* value)
    {
        // False when the slot's handle currently has no target, e.g. right after AllocHandle.
        return GetHandleTarget((GCHandleSlot*)value) != null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasValue(AfRdsa.AfValue* value)
    {
        // Looks at the AFValue's Value payload, not at whether the handle holds an AFValue.
        return ReadAfValue((GCHandleSlot*)value).Value != null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasException(AfRdsa.AfValue* value)
    {
        // The null test comes first so the type check below never runs on a missing payload.
        if (ReadAfValue((GCHandleSlot*)value).Value == null)
        {
            return false;
        }
        // True when the payload is an exception object, so a failed value can be told apart from
        // real data.
        return ReadAfValue((GCHandleSlot*)value).Value is Exception;
    }

    /// <summary>
    /// Widens any built-in integral payload to long, with bool mapped to 1 or 0; any other payload
    /// type gives 0.
    /// </summary>
    internal static unsafe long GetInt64Value(AfRdsa.AfValue* value)
    {
        long num;
        Type type;
        Exception exception1 = null;
        try
        {
            object data = ReadAfValue((GCHandleSlot*)value).Value;
            // A null payload makes GetType throw; the catch below routes that to
            // AfSDKCatchException.
            type = data.GetType();
            if (type == typeof(bool))
            {
                num = (bool)data ? 1L : 0L;
            }
            else if (type == typeof(int))
            {
                num = (int)data;
            }
            else if (type == typeof(uint))
            {
                num = (uint)data;
            }
            else if (type == typeof(sbyte))
            {
                num = (sbyte)data;
            }
            else if (type == typeof(byte))
            {
                num = (byte)data;
            }
            else if (type == typeof(short))
            {
                num = (short)data;
            }
            else if (type == typeof(ushort))
            {
                num = (ushort)data;
            }
            else if (type == typeof(long))
            {
                num = (long)data;
            }
            else if (type == typeof(ulong))
            {
                // Reinterprets the bits, so values above long.MaxValue wrap negative, e.g.
                // ulong.MaxValue becomes -1.
                num = (long)(ulong)data;
            }
            else
            {
                num = 0L;
            }
            return num;
        }
        catch (Exception exception2)
        {
            exception1 = exception2;
        }
        // Runs only after an exception; the method then returns 0 if this handler returns.
        AfSDKCatchException(exception1);
        return 0L;
    }

    /// <summary>
    /// Gives float or double payloads as double, other types as 0.0; a null payload goes through
    /// the catch.
    /// </summary>
    internal static unsafe double GetDoubleValue(AfRdsa.AfValue* value)
    {
        double num;
        Type type;
        Exception exception1 = null;
        try
        {
            object data = ReadAfValue((GCHandleSlot*)value).Value;
            type = data.GetType();
            if (type == typeof(float))
            {
                num = (float)data;
            }
            else if (type == typeof(double))
            {
                num = (double)data;
            }
            else
            {
                num = 0.0;
            }
            return num;
        }
        catch (Exception exception2)
        {
            exception1 = exception2;
        }
        AfSDKCatchException(exception1);
        return 0.0;
    }

    /// <summary>
    /// Recognises the same nine integral types that GetInt64Value converts, so a true result means
    /// that conversion does not fall through to 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsIntegralValue(AfRdsa.AfValue* value)
    {
        Type type;
        Exception exception1 = null;
        try
        {
            type = ReadAfValue((GCHandleSlot*)value).Value.GetType();
            return type == typeof(bool) || type == typeof(int) || type == typeof(uint)
                || type == typeof(sbyte) || type == typeof(byte) || type == typeof(short)
                || type == typeof(ushort) || type == typeof(long) || type == typeof(ulong);
        }
        catch (Exception exception2)
        {
            exception1 = exception2;
        }
        AfSDKCatchException(exception1);
        return false;
    }

    /// <summary>
    /// Matches exactly the two types GetDoubleValue converts.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFloatingValue(AfRdsa.AfValue* value)
    {
        Type type;
        Exception exception1 = null;
        try
        {
            type = ReadAfValue((GCHandleSlot*)value).Value.GetType();
            return type == typeof(float) || type == typeof(double);
        }
        catch (Exception exception2)
        {
            exception1 = exception2;
        }
        AfSDKCatchException(exception1);
        return false;
    }

    /// <summary>
    /// Treats AFAttribute and AFEnumerationValue payloads as text along with string.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStringLike(AfRdsa.AfValue* value)
    {
        Type type;
        Exception exception1 = null;
        try
        {
            type = ReadAfValue((GCHandleSlot*)value).Value.GetType();
            return type == typeof(string) || type == typeof(AFAttribute) || type == typeof(AFEnumerationValue);
        }
        catch (Exception exception2)
        {
            exception1 = exception2;
        }
        AfSDKCatchException(exception1);
        return false;
    }

    /// <summary>
    /// Guid counts as an object reference, as does any AFObject subclass except the two types
    /// IsStringLike already claims; IsSubclassOf is false for AFObject itself.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsObjectReference(AfRdsa.AfValue* value)
    {
        Type type;
        bool num;
        Exception exception1 = null;
        try
        {
            type = ReadAfValue((GCHandleSlot*)value).Value.GetType();
            if (type == typeof(Guid))
            {
                num = true;
            }
            else
            {
                // Excluding AFAttribute and AFEnumerationValue keeps this predicate and
                // IsStringLike from both returning true for the same payload.
                num = type.IsSubclassOf(typeof(OSIsoft.AF.AFObject))
                    && type != typeof(AFAttribute)
                    && type != typeof(AFEnumerationValue);
            }
            return num;
        }
        catch (Exception exception2)
        {
            exception1 = exception2;
        }
        AfSDKCatchException(exception1);
        return false;
    }

    /// <summary>
    /// Accepts both the framework DateTime and the AF time type as time payloads.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTimeValue(AfRdsa.AfValue* value)
    {
        Type type;
        Exception exception1 = null;
        try
        {
            type = ReadAfValue((GCHandleSlot*)value).Value.GetType();
            return type == typeof(DateTime) || type == typeof(OSIsoft.AF.Time.AFTime);
        }
        catch (Exception exception2)
        {
            exception1 = exception2;
        }
        AfSDKCatchException(exception1);
        return false;
    }

    /// <summary>
    /// Fills ftDateTime from the AFValue's timestamp, not its payload, and returns the same
    /// pointer; on failure returns null after AfSDKCatchException.
    /// </summary>
    internal static unsafe DataTypes.FileTime* GetFileTime(AfRdsa.AfValue* value, DataTypes.FileTime* ftDateTime)
    {
        Exception exception1 = null;
        try
        {
            OSIsoft.AF.Time.AFTime timestamp = ReadAfValue((GCHandleSlot*)value).Timestamp;
            DateTime utcTime = timestamp.UtcTime;
            // Uses UtcTime ticks and marks them Utc, so the result does not depend on the local
            // time zone.
            SetFromDateTime(ftDateTime, utcTime.Ticks, DataTypes.TickType.Utc);
            return ftDateTime;
        }
        catch (Exception exception2)
        {
            exception1 = exception2;
        }
        AfSDKCatchException(exception1);
        return null;
    }

    /// <summary>
    /// Returns the value's Status enum as its integer value, or 0 after a caught failure.
    /// </summary>
    internal static unsafe int GetStatus(AfRdsa.AfValue* value)
    {
        Exception exception = null;
        try
        {
            return (int)ReadAfValue((GCHandleSlot*)value).Status;
        }
        catch (Exception exception1)
        {
            exception = exception1;
        }
        AfSDKCatchException(exception);
        return 0;
    }

    /// <summary>
    /// Reads the AFValue's IsGood flag, or returns false after a caught failure.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsGoodQuality(AfRdsa.AfValue* value)
    {
        Exception exception = null;
        try
        {
            return ReadAfValue((GCHandleSlot*)value).IsGood;
        }
        catch (Exception exception1)
        {
            exception = exception1;
        }
        AfSDKCatchException(exception);
        return false;
    }

    /// <summary>
    /// Reads the AFValue's Annotated flag, or returns false after a caught failure.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAnnotated(AfRdsa.AfValue* value)
    {
        Exception exception = null;
        try
        {
            return ReadAfValue((GCHandleSlot*)value).Annotated;
        }
        catch (Exception exception1)
        {
            exception = exception1;
        }
        AfSDKCatchException(exception);
        return false;
    }

    /// <summary>
    /// Reads the AFValue's Questionable flag, or returns false after a caught failure.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsQuestionable(AfRdsa.AfValue* value)
    {
        Exception exception = null;
        try
        {
            return ReadAfValue((GCHandleSlot*)value).Questionable;
        }
        catch (Exception exception1)
        {
            exception = exception1;
        }
        AfSDKCatchException(exception);
        return false;
    }

    /// <summary>
    /// Reads the AFValue's Substituted flag, or returns false after a caught failure.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSubstituted(AfRdsa.AfValue* value)
    {
        Exception exception = null;
        try
        {
            return ReadAfValue((GCHandleSlot*)value).Substituted;
        }
        catch (Exception exception1)
        {
            exception = exception1;
        }
        AfSDKCatchException(exception);
        return false;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its integer value in the first
    /// word of slot; FreeHandle must be called later to release it.
    /// </summary>
    [System.Security.SecuritySafeCritical, System.Diagnostics.DebuggerStepThrough]
    internal static unsafe GCHandleSlot* AllocHandle(GCHandleSlot* slot)
    {
        // The handle is narrowed to a 32-bit int to fit the slot, and every reader below rebuilds
        // the GCHandle from that int.
        IntPtr num = (IntPtr)GCHandle.Alloc(null);
        *(int*)slot = (int)num.ToPointer();
        return slot;
    }

    [System.Security.SecurityCritical, System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeHandle(GCHandleSlot* slot)
    {
        // Frees the handle, then zeroes the slot so the stale handle value is not kept.
        GCHandle handle = (GCHandle)new IntPtr(*(int*)slot);
        handle.Free();
        *(int*)slot = 0;
    }

    /// <summary>
    /// Replaces the target of the handle already in slot; no new handle is allocated.
    /// </summary>
    [System.Security.SecurityCritical, System.Diagnostics.DebuggerStepThrough]
    internal static unsafe GCHandleSlot* SetHandleTarget(GCHandleSlot* slot, AFValue target)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)slot);
        handle.Target = target;
        return slot;
    }

    /// <summary>
    /// Copies other's target into slot's handle, so both handles then refer to the same AFValue.
    /// </summary>
    internal static unsafe GCHandleSlot* SetHandleTarget(GCHandleSlot* slot, GCHandleSlot* other)
    {
        AFValue target = GetHandleTarget(other);
        GCHandle handle = (GCHandle)new IntPtr(*(int*)slot);
        handle.Target = target;
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe AFValue GetHandleTarget(GCHandleSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)slot);
        return (AFValue)handle.Target;
    }

    /// <summary>
    /// Performs the same handle lookup as GetHandleTarget; the cast throws if the target is not an
    /// AFValue.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe AFValue ReadAfValue(GCHandleSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)slot);
        return (AFValue)handle.Target;
    }

    /// <summary>
    /// Takes the stored interface pointer out of the slot and zeroes the slot, so the caller now
    /// holds the only copy.
    /// </summary>
    internal static unsafe IRecordInfo* ReleaseRecordInfo(ComHandleSlot* slot)
    {
        int pointer = *(int*)slot;
        *(int*)slot = 0;
        return (IRecordInfo*)pointer;
    }

    /// <summary>
    /// Returns the stored pointer and leaves the slot unchanged.
    /// </summary>
    internal static unsafe IRecordInfo* PeekRecordInfo(ComHandleSlot* slot)
    {
        return (IRecordInfo*)(*(int*)slot);
    }

    /// <summary>
    /// Same read as PeekRecordInfo, but a zero slot is reported through _com_issue_error instead of
    /// being returned.
    /// </summary>
    internal static unsafe IRecordInfo* CheckRecordInfo(ComHandleSlot* slot)
    {
        uint pointer = (uint)(*(int*)slot);
        if (pointer == 0u)
        {
            _com_issue_error(unchecked((int)0x80004003));
        }
        return (IRecordInfo*)pointer;
    }

    /// <summary>
    /// Returns the child named definitionName under a "PI SQL" element, creating "PI SQL" and then
    /// the child when either is missing. Each new element is checked in on its parent immediately.
    /// </summary>
    internal static unsafe AFElement GetOrCreateDefinitionElement(AfRdsa.PI_SYSTEM_HOLDER* piSystemHolder, string definitionName)
    {
        AFElement sqlElement, definitionElement;
        // Looks up the fixed vendor element under the "Configuration" database with no creation
        // step, unlike the two levels below.
        AFElement vendorElement = ResolvePISystem((GCHandleSlot*)piSystemHolder).Databases["Configuration"].Elements["OSIsoft"];
        sqlElement = vendorElement.Elements["PI SQL"];
        if (sqlElement == null)
        {
            sqlElement = vendorElement.Elements.Add("PI SQL");
            vendorElement.CheckIn();
        }
        // Name lookup returns null when absent, which is what triggers the Add below.
        definitionElement = sqlElement.Elements[definitionName];
        if (definitionElement == null)
        {
            definitionElement = sqlElement.Elements.Add(definitionName);
            sqlElement.CheckIn();
        }
        return definitionElement;
    }

    /// <summary>
    /// Resolves catalog and schema under the "Database Objects" definition element, then finds the
    /// named object element under that schema. Returns null when the schema is missing and creation
    /// is off, or when the object is missing and createIfDoesntExist is false.
    /// </summary>
    internal static unsafe AFElement FindOrCreateObjectElement(AfRdsa.PI_SYSTEM_HOLDER* piSystemHolder, char* pCatalogName, char* pSchemaName, char* pName, [MarshalAs(UnmanagedType.U1)] bool createIfDoesntExist, [MarshalAs(UnmanagedType.U1)] bool throwIfExists)
    {
        AFElement objectElement;
        // createIfDoesntExist is passed on, so a missing schema is created only when the object
        // may be created.
        AFElement schemaElement = FindOrCreateSchemaElement(piSystemHolder, GetOrCreateDefinitionElement(piSystemHolder, "Database Objects"), pCatalogName, pSchemaName, createIfDoesntExist);
        if (schemaElement == null)
        {
            return null;
        }
        string name = new string(pName);
        objectElement = schemaElement.Elements[name];
        // An existing element with throwIfExists set aborts before any change is made.
        if (objectElement != null && throwIfExists)
        {
            throw new Exception(string.Concat(string.Concat("The definition of '", name), "' is already stored in the configuration database."));
        }
        // Reached with a null element only when it does not exist; it is added and the schema
        // element checked in.
        if (objectElement == null && createIfDoesntExist)
        {
            objectElement = schemaElement.Elements.Add(name);
            schemaElement.CheckIn();
        }
        return objectElement;
    }

    /// <summary>
    /// Reloads the "Configuration" database; any failure is passed to AfSDKCatchException.
    /// </summary>
    internal static unsafe void RefreshConfiguration(AfRdsa.PI_SYSTEM_HOLDER* piSystemHolder)
    {
        Exception exception = null;
        try
        {
            ResolvePISystem((GCHandleSlot*)piSystemHolder).Databases["Configuration"].Refresh();
        }
        catch (Exception exception1)
        {
            exception = exception1;
        }
        if (exception != null)
        {
            AfSDKCatchException(exception);
        }
    }

    /// <summary>
    /// Stores a 64-bit signed value in a VARIANT under type tag 20. When the tag differs,
    /// VariantClear first releases whatever the variant held. A failing HRESULT (negative) is
    /// raised through _com_issue_error before the tag is changed.
    /// </summary>
    internal static unsafe _variant_t* AssignVariant(_variant_t* variant, long i8Src)
    {
        // If the variant already carries tag 20 the clear is skipped and only the 8-byte payload
        // at offset 8 is overwritten.
        if (*(ushort*)variant != 20)
        {
            int num = VariantClear((tagVARIANT*)variant);
            if (num < 0)
            {
                _com_issue_error(num);
            }
            *(short*)variant = 20;
        }
        *(long*)((byte*)variant + 8) = i8Src;
        return variant;
    }

    /// <summary>
    /// Unsigned counterpart using tag 21; the ulong bits are written unchanged through a long
    /// store, so ulong.MaxValue lands as all-ones bits.
    /// </summary>
    internal static unsafe _variant_t* AssignVariant(_variant_t* variant, ulong ui8Src)
    {
        if (*(ushort*)variant != 21)
        {
            int num = VariantClear((tagVARIANT*)variant);
            if (num < 0)
            {
                _com_issue_error(num);
            }
            *(short*)variant = 21;
        }
        *(long*)((byte*)variant + 8) = (long)ui8Src;
        return variant;
    }

    /// <summary>
    /// Releases the shared block held by pointer through ReleaseSharedBlock.
    /// </summary>
    internal static unsafe void DestroySharedPointer(std.tr1.SharedElementHolder* pointer)
    {
        ReleaseSharedBlock((std.tr1.SharedRowsetBlock*)pointer);
    }

    /// <summary>
    /// Builds a two-word shared pointer from other: object address at offset 0, control block at
    /// offset 4. The result starts empty and takes a reference only if other has a control block
    /// whose count IncrementReferenceIfNonZero can raise. An already expired source therefore
    /// yields an empty pointer instead of reviving the object.
    /// </summary>
    internal static unsafe std.tr1.ElementPointer* CopySharedPointer(std.tr1.ElementPointer* pointer, std.tr1.ElementPointer* other)
    {
        *(int*)pointer = 0;
        *(int*)((byte*)pointer + 4) = 0;
        std.tr1._Ref_count_base* refCount = (std.tr1._Ref_count_base*)(*(int*)((byte*)other + 4));
        void* target = (void*)(*(int*)other);
        // The null test prevents incrementing through a missing control block; ResetSharedPointer
        // installs the target only after the increment succeeds.
        if (refCount != null && IncrementReferenceIfNonZero(refCount))
        {
            ResetSharedPointer((std.tr1.SharedPointerBlock*)pointer, target, refCount);
        }
        return pointer;
    }

    /// <summary>
    /// Same empty-then-share copy as CopySharedPointer, for a pointer to a rowset.
    /// </summary>
    internal static unsafe std.tr1.SharedRowsetPointer* CopySharedRowset(std.tr1.SharedRowsetPointer* pointer, std.tr1.SharedRowsetPointer* other)
    {
        *(int*)pointer = 0;
        *(int*)((byte*)pointer + 4) = 0;
        std.tr1._Ref_count_base* refCount = (std.tr1._Ref_count_base*)(*(int*)((byte*)other + 4));
        CmnRowset.CmnRowset* rowset = (CmnRowset.CmnRowset*)(*(int*)other);
        if (refCount != null && IncrementReferenceIfNonZero(refCount))
        {
            ResetSharedRowset((std.tr1.SharedRowsetBlock*)pointer, rowset, refCount);
        }
        return pointer;
    }

    /// <summary>
    /// Releases the rowset's shared block through ReleaseSharedBlock.
    /// </summary>
    internal static unsafe void DestroySharedRowsetBlock(std.tr1.SharedRowsetPointer* pointer)
    {
        ReleaseSharedBlock((std.tr1.SharedRowsetBlock*)pointer);
    }

    /// <summary>
    /// Pins the marshal context behind a normal GCHandle whose integer value goes into slot;
    /// FreeMarshalContext releases it.
    /// </summary>
    internal static unsafe MarshalContextHandle* AllocMarshalContext(MarshalContextHandle* slot, msclr.interop.marshal_context context)
    {
        IntPtr num = (IntPtr)GCHandle.Alloc(context);
        *(int*)slot = (int)num.ToPointer();
        return slot;
    }

    /// <summary>
    /// Allocates a second handle to the same context object, so the copy and the source each own a
    /// handle and each must be freed.
    /// </summary>
    internal static unsafe MarshalContextHandle* CopyMarshalContext(MarshalContextHandle* slot, MarshalContextHandle* other)
    {
        GCHandle source = (GCHandle)new IntPtr(*(int*)other);
        IntPtr num = (IntPtr)GCHandle.Alloc(source.Target);
        *(int*)slot = (int)num.ToPointer();
        return slot;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough, System.Security.SecurityCritical]
    internal static unsafe void FreeMarshalContext(MarshalContextHandle* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)slot);
        handle.Free();
        *(int*)slot = 0;
    }

    /// <summary>
    /// Returns the context object the slot's handle refers to.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe msclr.interop.marshal_context GetMarshalContext(MarshalContextHandle* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)slot);
        return (msclr.interop.marshal_context)handle.Target;
    }

    /// <summary>
    /// Sets both words, object address and control block, to zero, giving an empty shared pointer.
    /// </summary>
    internal static unsafe std.tr1.SharedPointerBlock* InitSharedPointerBlock(std.tr1.SharedPointerBlock* block)
    {
        *(int*)block = 0;
        *(int*)((byte*)block + 4) = 0;
        return block;
    }

    /// <summary>
    /// Zeroes both words of a rowset shared block, the same as InitSharedPointerBlock.
    /// </summary>
    internal static unsafe std.tr1.SharedRowsetBlock* InitSharedRowsetBlock(std.tr1.SharedRowsetBlock* block)
    {
        *(int*)block = 0;
        *(int*)((byte*)block + 4) = 0;
        return block;
    }

    /// <summary>
    /// Same share-if-alive logic as CopySharedPointer, but block is not cleared first. If other is
    /// empty or expired, block keeps its previous contents.
    /// </summary>
    internal static unsafe void AssignSharedPointer(std.tr1.SharedPointerBlock* block, std.tr1.SharedPointerBlock* other)
    {
        std.tr1._Ref_count_base* refCount = (std.tr1._Ref_count_base*)(*(int*)((byte*)other + 4));
        void* target = (void*)(*(int*)other);
        if (refCount != null && IncrementReferenceIfNonZero(refCount))
        {
            ResetSharedPointer(block, target, refCount);
        }
    }

    /// <summary>
    /// Rowset form of AssignSharedPointer, with the same rule that block is left as it was when the
    /// increment fails.
    /// </summary>
    internal static unsafe void AssignSharedRowset(std.tr1.SharedRowsetBlock* block, std.tr1.SharedRowsetBlock* other)
    {
        std.tr1._Ref_count_base* refCount = (std.tr1._Ref_count_base*)(*(int*)((byte*)other + 4));
        CmnRowset.CmnRowset* rowset = (CmnRowset.CmnRowset*)(*(int*)other);
        if (refCount != null && IncrementReferenceIfNonZero(refCount))
        {
            ResetSharedRowset(block, rowset, refCount);
        }
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe std.tr1.SharedRowsetPointer* ForwardRowset(std.tr1.SharedRowsetPointer* argument)
    {
        return argument;
    }

    /// <summary>
    /// The vector keeps its begin pointer at offset 0 and its end pointer at offset 4; entries are
    /// 16 bytes, so e.g. a 64-byte span gives 4.
    /// </summary>
    internal static unsafe uint VariantVectorSize(std.VariantVector* vector)
    {
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) >> 4);
    }

    /// <summary>
    /// No bounds check: position must be below VariantVectorSize, e.g. position 2 is 32 bytes past
    /// begin.
    /// </summary>
    internal static unsafe std.tr1.VariantEntry* VariantVectorAt(std.VariantVector* vector, uint position)
    {
        return (std.tr1.VariantEntry*)((int)(position * 16u) + *(int*)vector);
    }

    /// <summary>
    /// Returns the entry's start, where the integer key sits.
    /// </summary>
    internal static unsafe int* EntryKey(std.tr1.VariantEntry* tuple)
    {
        return (int*)tuple;
    }

    /// <summary>
    /// The variant follows the 4-byte integer key directly, at offset 4.
    /// </summary>
    internal static unsafe DataTypes.Variant* EntryValue(std.tr1.VariantEntry* tuple)
    {
        return (DataTypes.Variant*)((byte*)tuple + 4);
    }

    /// <summary>
    /// Returns the node's start, where the integer key sits.
    /// </summary>
    internal static unsafe int* NodeKey(std.tr1.PairNode* node)
    {
        return (int*)node;
    }

    /// <summary>
    /// Uses the same key-then-variant layout as EntryValue.
    /// </summary>
    internal static unsafe DataTypes.Variant* NodeValue(std.tr1.PairNode* node)
    {
        return (DataTypes.Variant*)((byte*)node + 4);
    }

    /// <summary>
    /// Returns the cell's own address, since the variant starts at offset 0.
    /// </summary>
    internal static unsafe DataTypes.Variant* CellValue(std.tr1.VariantCell* node)
    {
        return (DataTypes.Variant*)node;
    }

    /// <summary>
    /// Same begin/end layout as VariantVectorSize with 4-byte elements, e.g. a 20-byte span gives
    /// 5.
    /// </summary>
    internal static unsafe uint IntVectorSize(std.IntVector* vector)
    {
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) >> 2);
    }

    /// <summary>
    /// Unchecked indexing: position must be below IntVectorSize.
    /// </summary>
    internal static unsafe int* IntVectorAt(std.IntVector* vector, uint position)
    {
        return (int*)((int)(position * 4u) + *(int*)vector);
    }

    /// <summary>
    /// Saves a database object definition on its element, creating the element if needed. Writes a
    /// type marker, column names and definition text to ExtendedProperties, then checks the element
    /// in. Any failure first undoes pending configuration changes and then goes to
    /// AfSDKCatchException.
    /// </summary>
    internal static unsafe void WriteDatabaseObject(AfRdsa.PI_SYSTEM_HOLDER* piSystemHolder, char* pCatalogName, char* pSchemaName, char* pName, char* pDefinition, std.ColumnNameVector* columnNames, [MarshalAs(UnmanagedType.U1)] bool throwIfExists)
    {
        AFElement element;
        uint index, first;
        Exception exception = null;
        try
        {
            element = FindOrCreateObjectElement(piSystemHolder, pCatalogName, pSchemaName, pName, true, throwIfExists);
            // Stores the value 2 under this key on every write.
            element.ExtendedProperties["DatabaseObjectType"] = 2;
            first = (uint)(*(int*)columnNames);
            uint last = (uint)(*(int*)((byte*)columnNames + 4));
            if (first != last)
            {
                // Column name entries are 12 bytes each, so a 36-byte span allocates 3 names.
                string[] names = new string[(int)(last - first) / 12];
                index = 0u;
                while (true)
                {
                    // Begin is read again on each pass and the bound recomputed, matching the size
                    // used to allocate names.
                    first = (uint)(*(int*)columnNames);
                    if (index >= (uint)((*(int*)((byte*)columnNames + 4) - (int)first) / 12))
                    {
                        break;
                    }
                    DataTypes.ColumnName* column = (DataTypes.ColumnName*)(index * 12u + first);
                    names[(int)index] = new string(GetColumnNameText(column));
                    index = index + 1u;
                }
                // An empty column list removes any previous "ColumnNames" entry instead of storing
                // an empty array, so a rewrite never leaves old names behind.
                element.ExtendedProperties["ColumnNames"] = names;
            }
            else if (element.ExtendedProperties.ContainsKey("ColumnNames"))
            {
                element.ExtendedProperties.Remove("ColumnNames");
            }
            element.ExtendedProperties["Definition"] = new string(pDefinition);
            element.CheckIn();
        }
        catch (Exception exception1)
        {
            // The undo runs before the handler so a partly written element is not left pending in
            // the configuration database.
            UndoConfigurationChanges(piSystemHolder);
            exception = exception1;
        }
        if (exception != null)
        {
            AfSDKCatchException(exception);
        }
    }

    /// <summary>
    /// Counts 12-byte column name entries between begin and end.
    /// </summary>
    internal static unsafe uint ColumnNameCount(std.ColumnNameVector* vector)
    {
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 12);
    }

    /// <summary>
    /// Empty exactly when the begin and end pointers are equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsColumnNameListEmpty(std.ColumnNameVector* vector)
    {
        return *(int*)vector == *(int*)((byte*)vector + 4);
    }

    /// <summary>
    /// Unchecked indexing into the 12-byte entries; position must be below ColumnNameCount.
    /// </summary>
    internal static unsafe DataTypes.ColumnName* ColumnNameAt(std.ColumnNameVector* vector, uint position)
    {
        return (DataTypes.ColumnName*)((int)(position * 12u) + *(int*)vector);
    }

    /// <summary>
    /// uint.MaxValue marks that no DllMain reason has been recorded.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainReasonSet()
    {
        return __native_dllmain_reason != uint.MaxValue;
    }

    /// <summary>
    /// 1 is the process-attach reason.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessAttach()
    {
        return __native_dllmain_reason == 1u;
    }

    /// <summary>
    /// 0 is the process-detach reason.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessDetach()
    {
        return __native_dllmain_reason == 0u;
    }

    /// <summary>
    /// As with the DllMain reason, uint.MaxValue means unset.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsVcclritReasonSet()
    {
        return __native_vcclrit_reason != uint.MaxValue;
    }

    /// <summary>
    /// True when the DllMain reason is unset, when a vcclrit reason is set, or when the DllMain
    /// reason is neither attach nor detach. For example, reason 1 with no vcclrit reason gives
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldSkipInitialization()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        // Only the attach (1) and detach (0) reasons let initialization go ahead.
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// Reports a second failure raised while handling a load failure, keeping both exceptions on
    /// the thrown object.
    /// </summary>
    internal static void ThrowNestedHandlerException(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Throws a module load exception with the message only.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Throws a module load exception that wraps innerException.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to the module uninitializer's list.
    /// </summary>
    internal static void RegisterUninitializer(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Reads the native GUID layout field by field: a 4-byte value at 0, 2-byte values at 4 and 6,
    /// then the bytes at offsets 8 through 15 in order.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Guid ToGuid(_GUID* guid)
    {
        return new Guid((uint)(*(int*)guid), *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
    }

    /// <summary>
    /// The cookie argument is not read; the method always returns 0.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True while native initialization is pending and not done, or while managed initialization is
    /// pending, not done, and the native startup state is still uninitialized.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsStartupPending()
    {
        return (IsNativeInitializationPending() && !nativeInitialized)
            || (IsManagedInitializationPending() && !managedInitialized && __native_startup_state == __enative_startup_state.__uninitialized);
    }
}
