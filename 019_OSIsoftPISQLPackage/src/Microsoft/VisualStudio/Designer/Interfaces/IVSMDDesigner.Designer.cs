namespace Microsoft.VisualStudio.Designer.Interfaces
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("7494682A-37A0-11D2-A273-00C04F8EF4FF")]
    [TypeIdentifier()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVSMDDesigner
    {
        Guid CommandGuid { get; }

        object View
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }
    }
}
