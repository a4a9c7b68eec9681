/*
 * Maps AfRdsa.Identity values to the AF SDK types that represent them. It also supplies low-level
 * helpers that manage native slots shared with unmanaged code. GetManagedType picks a scalar or
 * array Type for each identity and falls back to object. The list and map helpers keep a managed
 * object reachable through a GCHandle whose value is stored as a 32-bit int in the first word of a
 * native slot; a slot must get a handle from AllocListHandle before a target is set, and
 * FreeListHandle releases it. The row, iterator and iterable helpers treat a slot as two 4-byte
 * words, an interface pointer at offset 0 and a reference-count block at offset 4, and initialize,
 * move, swap or read them in place, while the pair helpers store addresses and assign through
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using Data;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using std.tr1;

internal partial class Module1
{
    /// <summary>
    /// Returns the AF SDK type for an identity: the element type when isArray is false, and its
    /// one-dimensional array type when true. For example, Element with isArray true gives
    /// typeof(AFElement[]). Each case returns at once, so only identities without a case reach the
    /// object fallback at the end. The MarshalAs attribute makes isArray travel as a one-byte value
    /// in interop calls.
    /// </summary>
    internal static Type GetManagedType(AfRdsa.Identity identity, [MarshalAs(UnmanagedType.U1)] bool isArray)
    {
        // Identities are matched by value. An integer outside the named members, or a member with
        // no case here, raises no error; it yields object or object[].
        switch (identity)
        {
            // Every case has the same shape: a local gets the scalar or array type and is
            // returned. An identity added without a case of this shape gets object, with no
            // warning.
            case AfRdsa.Identity.Database:
                Type type1;
                if (isArray)
                {
                    type1 = typeof(AFDatabase[]);
                }
                else
                {
                    type1 = typeof(AFDatabase);
                }
                return type1;

            // Plural identities map to the SDK collection class, not to an array of the singular
            // type. Databases gives AFDatabases, and with isArray true AFDatabases[], an array of
            // collections.
            case AfRdsa.Identity.Databases:
                Type type2;
                if (isArray)
                {
                    type2 = typeof(AFDatabases[]);
                }
                else
                {
                    type2 = typeof(AFDatabases);
                }
                return type2;

            // Adjustment, Case, Analysis, Result, AnalysisTemplate and their plurals are written
            // with the full OSIsoft.AF.Analysis namespace, because that namespace is not imported
            // above.
            case AfRdsa.Identity.Adjustment:
                Type type3;
                if (isArray)
                {
                    type3 = typeof(OSIsoft.AF.Analysis.AFAdjustment[]);
                }
                else
                {
                    type3 = typeof(OSIsoft.AF.Analysis.AFAdjustment);
                }
                return type3;

            case AfRdsa.Identity.Adjustments:
                Type type4;
                if (isArray)
                {
                    type4 = typeof(OSIsoft.AF.Analysis.AFAdjustments[]);
                }
                else
                {
                    type4 = typeof(OSIsoft.AF.Analysis.AFAdjustments);
                }
                return type4;

            case AfRdsa.Identity.Attribute:
                Type type5;
                if (isArray)
                {
                    type5 = typeof(AFAttribute[]);
                }
                else
                {
                    type5 = typeof(AFAttribute);
                }
                return type5;

            case AfRdsa.Identity.Attributes:
                Type type6;
                if (isArray)
                {
                    type6 = typeof(AFAttributes[]);
                }
                else
                {
                    type6 = typeof(AFAttributes);
                }
                return type6;

            case AfRdsa.Identity.AttributeTemplate:
                Type type7;
                if (isArray)
                {
                    type7 = typeof(AFAttributeTemplate[]);
                }
                else
                {
                    type7 = typeof(AFAttributeTemplate);
                }
                return type7;

            case AfRdsa.Identity.AttributeTemplates:
                Type type8;
                if (isArray)
                {
                    type8 = typeof(AFAttributeTemplates[]);
                }
                else
                {
                    type8 = typeof(AFAttributeTemplates);
                }
                return type8;

            case AfRdsa.Identity.EventFrame:
                Type type9;
                if (isArray)
                {
                    type9 = typeof(AFEventFrame[]);
                }
                else
                {
                    type9 = typeof(AFEventFrame);
                }
                return type9;

            case AfRdsa.Identity.EventFrames:
                Type type10;
                if (isArray)
                {
                    type10 = typeof(AFEventFrames[]);
                }
                else
                {
                    type10 = typeof(AFEventFrames);
                }
                return type10;

            case AfRdsa.Identity.Case:
                Type type11;
                if (isArray)
                {
                    type11 = typeof(OSIsoft.AF.Analysis.AFCase[]);
                }
                else
                {
                    type11 = typeof(OSIsoft.AF.Analysis.AFCase);
                }
                return type11;

            case AfRdsa.Identity.Cases:
                Type type12;
                if (isArray)
                {
                    type12 = typeof(OSIsoft.AF.Analysis.AFCases[]);
                }
                else
                {
                    type12 = typeof(OSIsoft.AF.Analysis.AFCases);
                }
                return type12;

            // Several identities share one type. AnalysisCategory, AttributeCategory,
            // ElementCategory, ReferenceTypeCategory, TableCategory and NotificationCategory all
            // yield AFCategory, and their plurals AFCategories. The returned Type alone therefore
            // cannot tell which kind of category was asked for.
            case AfRdsa.Identity.AnalysisCategory:
                Type type13;
                if (isArray)
                {
                    type13 = typeof(AFCategory[]);
                }
                else
                {
                    type13 = typeof(AFCategory);
                }
                return type13;

            case AfRdsa.Identity.AnalysisCategories:
                Type type14;
                if (isArray)
                {
                    type14 = typeof(AFCategories[]);
                }
                else
                {
                    type14 = typeof(AFCategories);
                }
                return type14;

            case AfRdsa.Identity.AttributeCategory:
                Type type15;
                if (isArray)
                {
                    type15 = typeof(AFCategory[]);
                }
                else
                {
                    type15 = typeof(AFCategory);
                }
                return type15;

            case AfRdsa.Identity.AttributeCategories:
                Type type16;
                if (isArray)
                {
                    type16 = typeof(AFCategories[]);
                }
                else
                {
                    type16 = typeof(AFCategories);
                }
                return type16;

            // Connection, Layer, Model and Port, with their plurals, resolve to types in
            // OSIsoft.AF.Modeling, written out in full.
            case AfRdsa.Identity.Connection:
                Type type17;
                if (isArray)
                {
                    type17 = typeof(OSIsoft.AF.Modeling.AFConnection[]);
                }
                else
                {
                    type17 = typeof(OSIsoft.AF.Modeling.AFConnection);
                }
                return type17;

            case AfRdsa.Identity.Connections:
                Type type18;
                if (isArray)
                {
                    type18 = typeof(OSIsoft.AF.Modeling.AFConnections[]);
                }
                else
                {
                    type18 = typeof(OSIsoft.AF.Modeling.AFConnections);
                }
                return type18;

            case AfRdsa.Identity.Element:
                Type type19;
                if (isArray)
                {
                    type19 = typeof(AFElement[]);
                }
                else
                {
                    type19 = typeof(AFElement);
                }
                return type19;

            case AfRdsa.Identity.Elements:
                Type type20;
                if (isArray)
                {
                    type20 = typeof(AFElements[]);
                }
                else
                {
                    type20 = typeof(AFElements);
                }
                return type20;

            case AfRdsa.Identity.ElementTemplate:
                Type type21;
                if (isArray)
                {
                    type21 = typeof(AFElementTemplate[]);
                }
                else
                {
                    type21 = typeof(AFElementTemplate);
                }
                return type21;

            case AfRdsa.Identity.ElementTemplates:
                Type type22;
                if (isArray)
                {
                    type22 = typeof(AFElementTemplates[]);
                }
                else
                {
                    type22 = typeof(AFElementTemplates);
                }
                return type22;

            case AfRdsa.Identity.Layer:
                Type type23;
                if (isArray)
                {
                    type23 = typeof(OSIsoft.AF.Modeling.AFLayer[]);
                }
                else
                {
                    type23 = typeof(OSIsoft.AF.Modeling.AFLayer);
                }
                return type23;

            case AfRdsa.Identity.Layers:
                Type type24;
                if (isArray)
                {
                    type24 = typeof(OSIsoft.AF.Modeling.AFLayers[]);
                }
                else
                {
                    type24 = typeof(OSIsoft.AF.Modeling.AFLayers);
                }
                return type24;

            case AfRdsa.Identity.Model:
                Type type25;
                if (isArray)
                {
                    type25 = typeof(OSIsoft.AF.Modeling.AFModel[]);
                }
                else
                {
                    type25 = typeof(OSIsoft.AF.Modeling.AFModel);
                }
                return type25;

            case AfRdsa.Identity.Models:
                Type type26;
                if (isArray)
                {
                    type26 = typeof(OSIsoft.AF.Modeling.AFModels[]);
                }
                else
                {
                    type26 = typeof(OSIsoft.AF.Modeling.AFModels);
                }
                return type26;

            case AfRdsa.Identity.Analysis:
                Type type27;
                if (isArray)
                {
                    type27 = typeof(OSIsoft.AF.Analysis.AFAnalysis[]);
                }
                else
                {
                    type27 = typeof(OSIsoft.AF.Analysis.AFAnalysis);
                }
                return type27;

            case AfRdsa.Identity.Analyses:
                Type type28;
                if (isArray)
                {
                    type28 = typeof(OSIsoft.AF.Analysis.AFAnalyses[]);
                }
                else
                {
                    type28 = typeof(OSIsoft.AF.Analysis.AFAnalyses);
                }
                return type28;

            // The analysis rule, data reference, time rule and delivery channel plug-in identities
            // all collapse to AFPlugIn and AFPlugIns, so callers cannot tell plug-in kinds apart
            // by type.
            case AfRdsa.Identity.AnalysisRulePlugIn:
                Type type29;
                if (isArray)
                {
                    type29 = typeof(AFPlugIn[]);
                }
                else
                {
                    type29 = typeof(AFPlugIn);
                }
                return type29;

            case AfRdsa.Identity.AnalysisRulePlugIns:
                Type type30;
                if (isArray)
                {
                    type30 = typeof(AFPlugIns[]);
                }
                else
                {
                    type30 = typeof(AFPlugIns);
                }
                return type30;

            case AfRdsa.Identity.DataReferencePlugIn:
                Type type31;
                if (isArray)
                {
                    type31 = typeof(AFPlugIn[]);
                }
                else
                {
                    type31 = typeof(AFPlugIn);
                }
                return type31;

            case AfRdsa.Identity.DataReferencePlugIns:
                Type type32;
                if (isArray)
                {
                    type32 = typeof(AFPlugIns[]);
                }
                else
                {
                    type32 = typeof(AFPlugIns);
                }
                return type32;

            case AfRdsa.Identity.TimeRulePlugIn:
                Type type33;
                if (isArray)
                {
                    type33 = typeof(AFPlugIn[]);
                }
                else
                {
                    type33 = typeof(AFPlugIn);
                }
                return type33;

            case AfRdsa.Identity.TimeRulePlugIns:
                Type type34;
                if (isArray)
                {
                    type34 = typeof(AFPlugIns[]);
                }
                else
                {
                    type34 = typeof(AFPlugIns);
                }
                return type34;

            case AfRdsa.Identity.Port:
                Type type35;
                if (isArray)
                {
                    type35 = typeof(OSIsoft.AF.Modeling.AFPort[]);
                }
                else
                {
                    type35 = typeof(OSIsoft.AF.Modeling.AFPort);
                }
                return type35;

            case AfRdsa.Identity.Ports:
                Type type36;
                if (isArray)
                {
                    type36 = typeof(OSIsoft.AF.Modeling.AFPorts[]);
                }
                else
                {
                    type36 = typeof(OSIsoft.AF.Modeling.AFPorts);
                }
                return type36;

            case AfRdsa.Identity.Result:
                Type type37;
                if (isArray)
                {
                    type37 = typeof(OSIsoft.AF.Analysis.AFResult[]);
                }
                else
                {
                    type37 = typeof(OSIsoft.AF.Analysis.AFResult);
                }
                return type37;

            case AfRdsa.Identity.Results:
                Type type38;
                if (isArray)
                {
                    type38 = typeof(OSIsoft.AF.Analysis.AFResults[]);
                }
                else
                {
                    type38 = typeof(OSIsoft.AF.Analysis.AFResults);
                }
                return type38;

            case AfRdsa.Identity.Table:
                Type type39;
                if (isArray)
                {
                    type39 = typeof(AFTable[]);
                }
                else
                {
                    type39 = typeof(AFTable);
                }
                return type39;

            case AfRdsa.Identity.Tables:
                Type type40;
                if (isArray)
                {
                    type40 = typeof(AFTables[]);
                }
                else
                {
                    type40 = typeof(AFTables);
                }
                return type40;

            case AfRdsa.Identity.Transfer:
                Type type41;
                if (isArray)
                {
                    type41 = typeof(AFTransfer[]);
                }
                else
                {
                    type41 = typeof(AFTransfer);
                }
                return type41;

            case AfRdsa.Identity.Transfers:
                Type type42;
                if (isArray)
                {
                    type42 = typeof(AFTransfers[]);
                }
                else
                {
                    type42 = typeof(AFTransfers);
                }
                return type42;

            // Units-of-measure identities resolve into OSIsoft.AF.UnitsOfMeasure; UOMDatabase,
            // further down, has only a singular case.
            case AfRdsa.Identity.UOM:
                Type type43;
                if (isArray)
                {
                    type43 = typeof(OSIsoft.AF.UnitsOfMeasure.UOM[]);
                }
                else
                {
                    type43 = typeof(OSIsoft.AF.UnitsOfMeasure.UOM);
                }
                return type43;

            case AfRdsa.Identity.UOMs:
                Type type44;
                if (isArray)
                {
                    type44 = typeof(OSIsoft.AF.UnitsOfMeasure.UOMs[]);
                }
                else
                {
                    type44 = typeof(OSIsoft.AF.UnitsOfMeasure.UOMs);
                }
                return type44;

            case AfRdsa.Identity.UOMClass:
                Type type45;
                if (isArray)
                {
                    type45 = typeof(OSIsoft.AF.UnitsOfMeasure.UOMClass[]);
                }
                else
                {
                    type45 = typeof(OSIsoft.AF.UnitsOfMeasure.UOMClass);
                }
                return type45;

            case AfRdsa.Identity.UOMClasses:
                Type type46;
                if (isArray)
                {
                    type46 = typeof(OSIsoft.AF.UnitsOfMeasure.UOMClasses[]);
                }
                else
                {
                    type46 = typeof(OSIsoft.AF.UnitsOfMeasure.UOMClasses);
                }
                return type46;

            case AfRdsa.Identity.ElementCategory:
                Type type47;
                if (isArray)
                {
                    type47 = typeof(AFCategory[]);
                }
                else
                {
                    type47 = typeof(AFCategory);
                }
                return type47;

            case AfRdsa.Identity.ElementCategories:
                Type type48;
                if (isArray)
                {
                    type48 = typeof(AFCategories[]);
                }
                else
                {
                    type48 = typeof(AFCategories);
                }
                return type48;

            case AfRdsa.Identity.ReferenceType:
                Type type49;
                if (isArray)
                {
                    type49 = typeof(AFReferenceType[]);
                }
                else
                {
                    type49 = typeof(AFReferenceType);
                }
                return type49;

            case AfRdsa.Identity.ReferenceTypes:
                Type type50;
                if (isArray)
                {
                    type50 = typeof(AFReferenceTypes[]);
                }
                else
                {
                    type50 = typeof(AFReferenceTypes);
                }
                return type50;

            case AfRdsa.Identity.EnumerationSet:
                Type type51;
                if (isArray)
                {
                    type51 = typeof(AFEnumerationSet[]);
                }
                else
                {
                    type51 = typeof(AFEnumerationSet);
                }
                return type51;

            case AfRdsa.Identity.EnumerationSets:
                Type type52;
                if (isArray)
                {
                    type52 = typeof(AFEnumerationSets[]);
                }
                else
                {
                    type52 = typeof(AFEnumerationSets);
                }
                return type52;

            case AfRdsa.Identity.UOMDatabase:
                Type type53;
                if (isArray)
                {
                    type53 = typeof(OSIsoft.AF.UnitsOfMeasure.UOMDatabase[]);
                }
                else
                {
                    type53 = typeof(OSIsoft.AF.UnitsOfMeasure.UOMDatabase);
                }
                return type53;

            // PISystem maps to the top-level system type. PIServer, further down, maps to the
            // distinct OSIsoft.AF.PI.PIServer type.
            case AfRdsa.Identity.PISystem:
                Type type54;
                if (isArray)
                {
                    type54 = typeof(PISystem[]);
                }
                else
                {
                    type54 = typeof(PISystem);
                }
                return type54;

            case AfRdsa.Identity.ReferenceTypeCategory:
                Type type55;
                if (isArray)
                {
                    type55 = typeof(AFCategory[]);
                }
                else
                {
                    type55 = typeof(AFCategory);
                }
                return type55;

            case AfRdsa.Identity.ReferenceTypeCategories:
                Type type56;
                if (isArray)
                {
                    type56 = typeof(AFCategories[]);
                }
                else
                {
                    type56 = typeof(AFCategories);
                }
                return type56;

            // EnumerationValue, Contact, the notification identities, UOMDatabase, PISystem,
            // PIServer and Collective have only a singular case in this switch.
            case AfRdsa.Identity.EnumerationValue:
                Type type57;
                if (isArray)
                {
                    type57 = typeof(AFEnumerationValue[]);
                }
                else
                {
                    type57 = typeof(AFEnumerationValue);
                }
                return type57;

            case AfRdsa.Identity.DeliveryChannelPlugIn:
                Type type58;
                if (isArray)
                {
                    type58 = typeof(AFPlugIn[]);
                }
                else
                {
                    type58 = typeof(AFPlugIn);
                }
                return type58;

            case AfRdsa.Identity.DeliveryChannelPlugIns:
                Type type59;
                if (isArray)
                {
                    type59 = typeof(AFPlugIns[]);
                }
                else
                {
                    type59 = typeof(AFPlugIns);
                }
                return type59;

            case AfRdsa.Identity.TableCategory:
                Type type60;
                if (isArray)
                {
                    type60 = typeof(AFCategory[]);
                }
                else
                {
                    type60 = typeof(AFCategory);
                }
                return type60;

            case AfRdsa.Identity.TableCategories:
                Type type61;
                if (isArray)
                {
                    type61 = typeof(AFCategories[]);
                }
                else
                {
                    type61 = typeof(AFCategories);
                }
                return type61;

            case AfRdsa.Identity.Contact:
                Type type62;
                if (isArray)
                {
                    type62 = typeof(AFContact[]);
                }
                else
                {
                    type62 = typeof(AFContact);
                }
                return type62;

            // Notification, its content, contact, contact template and template identities resolve
            // to types in OSIsoft.AF.Notification.
            case AfRdsa.Identity.Notification:
                Type type63;
                if (isArray)
                {
                    type63 = typeof(OSIsoft.AF.Notification.AFNotification[]);
                }
                else
                {
                    type63 = typeof(OSIsoft.AF.Notification.AFNotification);
                }
                return type63;

            case AfRdsa.Identity.NotificationContent:
                Type type64;
                if (isArray)
                {
                    type64 = typeof(OSIsoft.AF.Notification.AFNotificationContent[]);
                }
                else
                {
                    type64 = typeof(OSIsoft.AF.Notification.AFNotificationContent);
                }
                return type64;

            case AfRdsa.Identity.NotificationContactTemplate:
                Type type65;
                if (isArray)
                {
                    type65 = typeof(OSIsoft.AF.Notification.AFNotificationContactTemplate[]);
                }
                else
                {
                    type65 = typeof(OSIsoft.AF.Notification.AFNotificationContactTemplate);
                }
                return type65;

            case AfRdsa.Identity.NotificationContact:
                Type type66;
                if (isArray)
                {
                    type66 = typeof(OSIsoft.AF.Notification.AFNotificationContact[]);
                }
                else
                {
                    type66 = typeof(OSIsoft.AF.Notification.AFNotificationContact);
                }
                return type66;

            case AfRdsa.Identity.NotificationCategory:
                Type type67;
                if (isArray)
                {
                    type67 = typeof(AFCategory[]);
                }
                else
                {
                    type67 = typeof(AFCategory);
                }
                return type67;

            case AfRdsa.Identity.NotificationCategories:
                Type type68;
                if (isArray)
                {
                    type68 = typeof(AFCategories[]);
                }
                else
                {
                    type68 = typeof(AFCategories);
                }
                return type68;

            case AfRdsa.Identity.NotificationTemplate:
                Type type69;
                if (isArray)
                {
                    type69 = typeof(OSIsoft.AF.Notification.AFNotificationTemplate[]);
                }
                else
                {
                    type69 = typeof(OSIsoft.AF.Notification.AFNotificationTemplate);
                }
                return type69;

            case AfRdsa.Identity.AnalysisTemplate:
                Type type70;
                if (isArray)
                {
                    type70 = typeof(OSIsoft.AF.Analysis.AFAnalysisTemplate[]);
                }
                else
                {
                    type70 = typeof(OSIsoft.AF.Analysis.AFAnalysisTemplate);
                }
                return type70;

            case AfRdsa.Identity.AnalysisTemplates:
                Type type71;
                if (isArray)
                {
                    type71 = typeof(OSIsoft.AF.Analysis.AFAnalysisTemplates[]);
                }
                else
                {
                    type71 = typeof(OSIsoft.AF.Analysis.AFAnalysisTemplates);
                }
                return type71;

            case AfRdsa.Identity.PIServer:
                Type type72;
                if (isArray)
                {
                    type72 = typeof(OSIsoft.AF.PI.PIServer[]);
                }
                else
                {
                    type72 = typeof(OSIsoft.AF.PI.PIServer);
                }
                return type72;

            // Collective is the last mapped identity; control leaves the switch only for unmatched
            // values.
            case AfRdsa.Identity.Collective:
                Type type73;
                if (isArray)
                {
                    type73 = typeof(OSIsoft.AF.Collective.AFCollective[]);
                }
                else
                {
                    type73 = typeof(OSIsoft.AF.Collective.AFCollective);
                }
                return type73;
        }
        // The fallback still honours isArray and returns object[] rather than object, so
        // Type.IsArray of the result always matches the flag.
        Type type74;
        if (isArray)
        {
            type74 = typeof(object[]);
        }
        else
        {
            type74 = typeof(object);
        }
        return type74;
    }

    /// <summary>
    /// Releases the buffer block that sits 4 bytes into a Binary value and leaves the first 4 bytes
    /// untouched. The fixed offset depends on that layout.
    /// </summary>
    internal static unsafe void ResetBinaryPayload(DataTypes.Binary* e)
    {
        ReleaseBufferBlock((BufferBlock*)((byte*)e + 4));
    }

    /// <summary>
    /// Same release as ResetBinaryPayload, but for a BufferRef whose buffer block starts at offset
    /// 0, so the pointer passes through unchanged.
    /// </summary>
    internal static unsafe void ResetBinaryBuffer(BufferRef* e)
    {
        ReleaseBufferBlock((BufferBlock*)e);
    }

    /// <summary>
    /// Prepares a list holder in place by giving its first word a new GCHandle with no target, and
    /// returns the same pointer for chaining. AssignListHolder and SetListTarget read that handle,
    /// so this must run first; a zero word fails in the GCHandle conversion.
    /// </summary>
    internal static unsafe AfRdsa.EaSdkObjectListHolder* InitListHolder(AfRdsa.EaSdkObjectListHolder* e)
    {
        AllocListHandle((ListHandle*)e);
        return e;
    }

    /// <summary>
    /// Copy-assignment for list holders. It looks up the list behind other and points e's existing
    /// handle at it. No handle is allocated or freed, so e must already own one, and e's previous
    /// target stops being referenced through that handle.
    /// </summary>
    internal static unsafe AfRdsa.EaSdkObjectListHolder* AssignListHolder(AfRdsa.EaSdkObjectListHolder* e, AfRdsa.EaSdkObjectListHolder* other)
    {
        List<AfRdsa.EaSdkObjectListHolder.Item> list = GetObjectList((ListHandle*)other);
        // The handle value is stored as a 32-bit int, so it is widened back into an IntPtr before
        // the cast to GCHandle.
        IntPtr intPtr = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)intPtr;
        gchandle.Target = list;
        return e;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and writes its value into the first 4 bytes
    /// of the slot. The int cast keeps only 32 bits, so the scheme needs handle values that fit in
    /// 32 bits, as in a 32-bit process. Returns the slot for chaining.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ListHandle* AllocListHandle(ListHandle* e)
    {
        // GCHandle.Alloc(null) is valid and creates a handle whose Target can be set later. The
        // handle stays allocated until FreeListHandle releases it.
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)e = (int)((void*)value);
        return e;
    }

    /// <summary>
    /// Frees the handle stored in the slot, then writes zero so the slot no longer names a live
    /// handle. A second call on the same slot converts zero back to a GCHandle, which that
    /// conversion rejects with an exception, so free each allocated handle exactly once.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeListHandle(ListHandle* e)
    {
        // Rebuilds the GCHandle from the stored 32-bit value before freeing it.
        IntPtr intPtr = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)intPtr;
        gchandle.Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// Replaces the target of the slot's existing handle with t, which may be null. While it is the
    /// target, the list stays reachable through the handle and the garbage collector keeps it
    /// alive.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ListHandle* SetListTarget(ListHandle* e, List<AfRdsa.EaSdkObjectListHolder.Item> t)
    {
        // The handle is reused, not reallocated; only its Target changes.
        IntPtr intPtr = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)intPtr;
        gchandle.Target = t;
        return e;
    }

    /// <summary>
    /// Overload that takes its target from another slot. The list that GetObjectList returns for r
    /// becomes e's target, through e's existing handle.
    /// </summary>
    internal static unsafe ListHandle* SetListTarget(ListHandle* e, ListHandle* r)
    {
        List<AfRdsa.EaSdkObjectListHolder.Item> list = GetObjectList(r);
        IntPtr intPtr = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)intPtr;
        gchandle.Target = list;
        return e;
    }

    /// <summary>
    /// Reinterprets the key reference as an element dictionary holder at the same address and
    /// releases it. The cast relies on the holder starting at offset 0 of the DictionaryKeyRef.
    /// </summary>
    internal static unsafe void ResetDictionaryHolder(DictionaryKeyRef* e)
    {
        ReleaseDictionaryHolder((AfRdsa.ElementSdkObjectDictionaryHolder*)e);
    }

    /// <summary>
    /// Move-construction for a row reference. Both words of e are zeroed first, so the swap gives e
    /// the row pointer and count block of _Right and leaves _Right empty. Example: with _Right =
    /// {row A, block C}, after the call e = {A, C} and _Right = {0, 0}. No reference count is
    /// touched, because ownership is handed over, not copied.
    /// </summary>
    internal static unsafe RowRef* MoveRowRef(RowRef* e, RowRef* _Right)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        // The equality test skips the exchange when both arguments address the same slot.
        if (e != _Right)
        {
            // Offset 4 holds the reference-count block pointer. It is swapped alongside the row
            // pointer at offset 0 so the two halves always move together.
            _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
            *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
            *(_Ref_count_base**)((byte*)_Right + 4) = left;
            IRow* left2 = *(IRow**)e;
            *(IRow**)e = *(IRow**)_Right;
            *(IRow**)_Right = left2;
        }
        return e;
    }

    /// <summary>
    /// Releases the row reference through ReleaseRowHandle, which relies on RowRef and RowHandle
    /// sharing one layout.
    /// </summary>
    internal static unsafe void DestroyRowRef(RowRef* e)
    {
        ReleaseRowHandle((RowHandle*)e);
    }

    /// <summary>
    /// Reads the raw row pointer at offset 0 without changing the reference count. The result is
    /// borrowed and valid only while the RowRef still owns the row.
    /// </summary>
    internal static unsafe IRow* GetRowPointer(RowRef* e)
    {
        return *(IRow**)e;
    }

    /// <summary>
    /// Default construction: zeroing both words gives an empty iterable reference, with no object
    /// and no count block, that the move and swap helpers can later fill.
    /// </summary>
    internal static unsafe RowIterableRef* InitRowIterable(RowIterableRef* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    /// <summary>
    /// Destruction goes through ReleaseRowIterableSlot, treating the reference as a RowIterableSlot
    /// at the same address.
    /// </summary>
    internal static unsafe void DestroyRowIterable(RowIterableRef* e)
    {
        ReleaseRowIterableSlot((RowIterableSlot*)e);
    }

    /// <summary>
    /// Borrowed read of the iterable pointer. It is null for a slot set up by InitRowIterable and
    /// not yet filled.
    /// </summary>
    internal static unsafe IRowIterable* GetRowIterable(RowIterableRef* e)
    {
        return *(IRowIterable**)e;
    }

    /// <summary>
    /// Recovers the dictionary kept alive by the handle in the slot's first word. A null target
    /// returns null, a target of another type throws InvalidCastException, and a zero word fails in
    /// the GCHandle conversion. Each long key maps to a pair of an element and a DateTime.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Dictionary<long, Tuple<AFBaseElement, DateTime>> GetElementTimestampMap(ElementTimestampMapHandle* e)
    {
        // Same 32-bit handle encoding as the list slots, so this map handle is also widened back
        // into an IntPtr before the cast.
        IntPtr intPtr = new IntPtr(*(int*)e);
        GCHandle gchandle = (GCHandle)intPtr;
        return (Dictionary<long, Tuple<AFBaseElement, DateTime>>)gchandle.Target;
    }

    /// <summary>
    /// Same zero-then-swap move as MoveRowRef, for iterator references: e takes the iterator and
    /// count block of _Right, and _Right is left zeroed.
    /// </summary>
    internal static unsafe RowIterRef* MoveRowIter(RowIterRef* e, RowIterRef* _Right)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        // Guard against exchanging a slot with itself.
        if (e != _Right)
        {
            _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
            *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
            *(_Ref_count_base**)((byte*)_Right + 4) = left;
            IRowIter* left2 = *(IRowIter**)e;
            *(IRowIter**)e = *(IRowIter**)_Right;
            *(IRowIter**)_Right = left2;
        }
        return e;
    }

    /// <summary>
    /// Releases through ReleaseRowIterHandle, reinterpreting the RowIterRef as a RowIterHandle at
    /// the same address.
    /// </summary>
    internal static unsafe void DestroyRowIter(RowIterRef* e)
    {
        ReleaseRowIterHandle((RowIterHandle*)e);
    }

    /// <summary>
    /// Returns the iterator pointer at offset 0 without any change of ownership or count.
    /// </summary>
    internal static unsafe IRowIter* GetRowIter(RowIterRef* e)
    {
        return *(IRowIter**)e;
    }

    /// <summary>
    /// Move-construction for RowHandle, with the same two-word layout and zero-then-swap order as
    /// MoveRowRef.
    /// </summary>
    internal static unsafe RowHandle* MoveRowHandle(RowHandle* e, RowHandle* _Right)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        if (e != _Right)
        {
            _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
            *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
            *(_Ref_count_base**)((byte*)_Right + 4) = left;
            IRow* left2 = *(IRow**)e;
            *(IRow**)e = *(IRow**)_Right;
            *(IRow**)_Right = left2;
        }
        return e;
    }

    /// <summary>
    /// Borrowed access to the row in a RowHandle; GetRowPointer reads the same word of a RowRef.
    /// </summary>
    internal static unsafe IRow* GetRow(RowHandle* e)
    {
        return *(IRow**)e;
    }

    /// <summary>
    /// Initializes an iterable slot to the empty two-zero state, like InitRowIterable does for an
    /// iterable reference.
    /// </summary>
    internal static unsafe RowIterableSlot* InitRowIterableSlot(RowIterableSlot* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    /// <summary>
    /// Reads the iterable pointer from a slot without affecting its count.
    /// </summary>
    internal static unsafe IRowIterable* GetIterable(RowIterableSlot* e)
    {
        return *(IRowIterable**)e;
    }

    /// <summary>
    /// Move-construction for RowIterHandle. Zeroing e first ensures the source ends empty after the
    /// swap.
    /// </summary>
    internal static unsafe RowIterHandle* MoveRowIterRef(RowIterHandle* e, RowIterHandle* _Right)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        if (e != _Right)
        {
            _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
            *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
            *(_Ref_count_base**)((byte*)_Right + 4) = left;
            IRowIter* left2 = *(IRowIter**)e;
            *(IRowIter**)e = *(IRowIter**)_Right;
            *(IRowIter**)_Right = left2;
        }
        return e;
    }

    /// <summary>
    /// Borrowed iterator pointer from a RowIterHandle.
    /// </summary>
    internal static unsafe IRowIter* GetRowIterRef(RowIterHandle* e)
    {
        return *(IRowIter**)e;
    }

    /// <summary>
    /// Exchanges the full contents of two row handles, both the row pointer and the count block, so
    /// each handle keeps a matching pair. Unlike the move helpers, neither side is cleared first,
    /// and no count changes.
    /// </summary>
    internal static unsafe void SwapRowHandles(RowHandle* e, RowHandle* _Right)
    {
        if (e != _Right)
        {
            _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
            *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
            *(_Ref_count_base**)((byte*)_Right + 4) = left;
            IRow* left2 = *(IRow**)e;
            *(IRow**)e = *(IRow**)_Right;
            *(IRow**)_Right = left2;
        }
    }

    /// <summary>
    /// Same guarded two-word exchange, for iterator handles.
    /// </summary>
    internal static unsafe void SwapRowIterHandles(RowIterHandle* e, RowIterHandle* _Right)
    {
        if (e != _Right)
        {
            _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
            *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
            *(_Ref_count_base**)((byte*)_Right + 4) = left;
            IRowIter* left2 = *(IRowIter**)e;
            *(IRowIter**)e = *(IRowIter**)_Right;
            *(IRowIter**)_Right = left2;
        }
    }

    /// <summary>
    /// Unguarded form of SwapRowHandles. Passing the same handle twice leaves it unchanged, because
    /// each word is read into a temporary and written back to the same place.
    /// </summary>
    internal static unsafe void SwapRows(RowHandle* e, RowHandle* _Right)
    {
        _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
        *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
        *(_Ref_count_base**)((byte*)_Right + 4) = left;
        IRow* left2 = *(IRow**)e;
        *(IRow**)e = *(IRow**)_Right;
        *(IRow**)_Right = left2;
    }

    /// <summary>
    /// Unguarded iterator-handle swap; equal arguments leave the handle unchanged for the same
    /// reason.
    /// </summary>
    internal static unsafe void SwapRowIters(RowIterHandle* e, RowIterHandle* _Right)
    {
        _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
        *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
        *(_Ref_count_base**)((byte*)_Right + 4) = left;
        IRowIter* left2 = *(IRowIter**)e;
        *(IRowIter**)e = *(IRowIter**)_Right;
        *(IRowIter**)_Right = left2;
    }

    /// <summary>
    /// Builds a pair of addresses, not of values: offset 0 stores where an iterable reference
    /// lives, offset 4 where a dictionary holder lives. Both objects must outlive the pair, because
    /// AssignPair later writes through these addresses.
    /// </summary>
    internal static unsafe RowDictPair* MakePairRowDict(RowDictPair* e, RowIterableRef* _Ax0, AfRdsa.ElementSdkObjectDictionaryHolder* _Ax1)
    {
        *(RowIterableRef**)e = _Ax0;
        *(AfRdsa.ElementSdkObjectDictionaryHolder**)((byte*)e + 4) = _Ax1;
        return e;
    }

    /// <summary>
    /// Assigns through the addresses held in e instead of replacing them. The source is read as
    /// values: the iterable at offset 0 and the dictionary holder at offset 8, just past the two
    /// 4-byte words of the iterable. Example: if e was built from variables it and dict, afterwards
    /// it and dict hold the parts of _Right, and e still points at them.
    /// </summary>
    internal static unsafe RowDictPair* AssignPair(RowDictPair* e, PairSource* _Right)
    {
        // The iterable is assigned before the holder, so if AssignDictionaryHolder throws, the
        // target iterable has already changed.
        AssignIterable(*(RowIterableRef**)e, (RowIterableRef*)_Right);
        AssignDictionaryHolder(*(AfRdsa.ElementSdkObjectDictionaryHolder**)((byte*)e + 4), (AfRdsa.ElementSdkObjectDictionaryHolder*)((byte*)_Right + 8));
        return e;
    }

    /// <summary>
    /// Returns its argument unchanged; the address handed back is the one passed in, with no copy
    /// and no change of ownership.
    /// </summary>
    internal static unsafe RowRef* ForwardRowRef(RowRef* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Identity forward for an iterator reference.
    /// </summary>
    internal static unsafe RowIterRef* ForwardRowIter(RowIterRef* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Identity forward for a row handle.
    /// </summary>
    internal static unsafe RowHandle* ForwardRowHandle(RowHandle* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Identity forward for an iterator handle.
    /// </summary>
    internal static unsafe RowIterHandle* ForwardRowIterRef(RowIterHandle* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Exchanges two raw row pointers through a temporary; no count block is involved.
    /// </summary>
    internal static unsafe void SwapRowPointers(IRow** _Left, IRow** _Right)
    {
        IRow* left = *_Left;
        *_Left = *_Right;
        *_Right = left;
    }

    /// <summary>
    /// Same three-step exchange for raw iterator pointers.
    /// </summary>
    internal static unsafe void SwapRowIterPointers(IRowIter** _Left, IRowIter** _Right)
    {
        IRowIter* left = *_Left;
        *_Left = *_Right;
        *_Right = left;
    }

    /// <summary>
    /// Stores the same two addresses as MakePairRowDict, and copies neither the iterable nor the
    /// holder.
    /// </summary>
    internal static unsafe RowDictPair* MakePairRowDictCopy(RowDictPair* e, RowIterableRef* _Fx0, AfRdsa.ElementSdkObjectDictionaryHolder* _Fx1)
    {
        *(RowIterableRef**)e = _Fx0;
        *(AfRdsa.ElementSdkObjectDictionaryHolder**)((byte*)e + 4) = _Fx1;
        return e;
    }

    /// <summary>
    /// Identity forward for a pair reference.
    /// </summary>
    internal static unsafe PairRef* ForwardRowPairRef(PairRef* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same write-through assignment as AssignPair, with a PairHandle target and a PairRef source.
    /// The first word of e addresses the target iterable and the second the target holder; the
    /// source iterable starts at offset 0 and its holder at offset 8.
    /// </summary>
    internal static unsafe PairHandle* AssignPairRef(PairHandle* e, PairRef* _Right)
    {
        AssignIterable(*(RowIterableRef**)e, (RowIterableRef*)_Right);
        AssignDictionaryHolder(*(AfRdsa.ElementSdkObjectDictionaryHolder**)((byte*)e + 4), (AfRdsa.ElementSdkObjectDictionaryHolder*)((byte*)_Right + 8));
        return e;
    }

    /// <summary>
    /// Returns the pointer-to-pointer unchanged.
    /// </summary>
    internal static unsafe IRow** ForwardRowPointer(IRow** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns the iterator pointer-to-pointer unchanged.
    /// </summary>
    internal static unsafe IRowIter** ForwardRowIterPointer(IRowIter** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Identity forward for an iterable reference.
    /// </summary>
    internal static unsafe RowIterableRef* ForwardRowIterableRef(RowIterableRef* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Identity forward for a dictionary holder address.
    /// </summary>
    internal static unsafe AfRdsa.ElementSdkObjectDictionaryHolder* ForwardHolderRef(AfRdsa.ElementSdkObjectDictionaryHolder* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Identity forward, same as ForwardRowIterableRef.
    /// </summary>
    internal static unsafe RowIterableRef* ForwardIterableHandle(RowIterableRef* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies _Sx into _Tx through AssignIterable; the destination comes first, in the order
    /// AssignIterable takes.
    /// </summary>
    internal static unsafe void CopyIterable(RowIterableRef* _Tx, RowIterableRef* _Sx)
    {
        AssignIterable(_Tx, _Sx);
    }

    /// <summary>
    /// Identity forward for a dictionary key reference.
    /// </summary>
    internal static unsafe DictionaryKeyRef* ForwardKeyRef(DictionaryKeyRef* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Writes through the holder address stored in the first word of e, assigning the holder found
    /// at the start of _Right. e keeps pointing at the same holder afterwards.
    /// </summary>
    internal static unsafe HolderRef* AssignHolderRef(HolderRef* e, DictionaryKeyRef* _Right)
    {
        AssignDictionaryHolder(*(AfRdsa.ElementSdkObjectDictionaryHolder**)e, (AfRdsa.ElementSdkObjectDictionaryHolder*)_Right);
        return e;
    }

    /// <summary>
    /// Move-construction for an iterable reference. e is cleared and then exchanged with _Right, so
    /// e takes the iterable and count block, and _Right ends in the empty two-zero state that
    /// InitRowIterable produces.
    /// </summary>
    internal static unsafe RowIterableRef* MoveRowIterable(RowIterableRef* e, RowIterableRef* _Right)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        // Skips the exchange when both arguments address the same slot.
        if (e != _Right)
        {
            _Ref_count_base* left = *(_Ref_count_base**)((byte*)e + 4);
            *(_Ref_count_base**)((byte*)e + 4) = *(_Ref_count_base**)((byte*)_Right + 4);
            *(_Ref_count_base**)((byte*)_Right + 4) = left;
            IRowIterable* left2 = *(IRowIterable**)e;
            *(IRowIterable**)e = *(IRowIterable**)_Right;
            *(IRowIterable**)_Right = left2;
        }
        return e;
    }
}
