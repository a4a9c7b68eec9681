using OSIsoft.AF.Asset;

// The module's native half (C++ runtime and the data-access engine) stands in stubs/NativeModule.
internal partial class Module1 : NativeModule
{
    // Finds <catalog>\<schema> under the "Database Objects" definition element, adding each level when asked.
    internal static unsafe AFElement FindOrCreateSchemaElement(AfRdsa.PI_SYSTEM_HOLDER* piSystemHolder, AFElement definitionElement, char* pCatalogName, char* pSchemaName, bool createIfDoesntExist)
    {
        AFElement element = definitionElement;
        foreach (string name in new[] { new string(pCatalogName), new string(pSchemaName) })
        {
            AFElement child = element.Elements[name];
            if (child == null)
            {
                if (!createIfDoesntExist)
                {
                    return null;
                }
                child = element.Elements.Add(name);
                element.CheckIn();
            }
            element = child;
        }
        return element;
    }

    // Drops the changes checked out in the Configuration database after a failed write.
    internal static unsafe void UndoConfigurationChanges(AfRdsa.PI_SYSTEM_HOLDER* piSystemHolder)
    {
        ResolvePISystem((GCHandleSlot*)piSystemHolder).Databases["Configuration"].UndoCheckOut(false);
    }
}
