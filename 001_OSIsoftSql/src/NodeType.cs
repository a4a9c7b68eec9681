using System;
using System.Windows.Forms;

namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the kinds of data that user can browse.
    /// </summary>
    [Flags]
    public enum NodeType : long
    {
        /// <summary>Host servers.</summary>
        Servers = 0x1,

        /// <summary>Connected or Disconected host servers.</summary>
        ServerType = 0x2,

        /// <summary>Host server in tree.</summary>
        Server = 0x4,

        /// <summary>Connecting host server.</summary>
        ConnectingServer = 0x8,

        /// <summary>Disconnecting host server.</summary>
        DisconnectingServer = 0x10,

        /// <summary>Databases or Data server.</summary>
        Catalogs = 0x20,

        /// <summary>Each Database or Data servers.</summary>
        Catalog = 0x40,

        /// <summary>Data objects group.</summary>
        Schemata = 0x80,

        /// <summary>Tables.</summary>
        Tables = 0x100,

        /// <summary>Table.</summary>
        Table = 0x200,

        /// <summary>Table functions.</summary>
        FunctionTables = 0x400,

        /// <summary>Parameterized view.</summary>
        TVFTable = 0x800,

        /// <summary>Parameterized PI Notification view.</summary>
        CustomTVFTable = 0x1000,

        /// <summary>Invalid parameterized view.</summary>
        InvalidTVFTable = 0x2000,

        /// <summary>Views.</summary>
        Views = 0x4000,

        /// <summary>A view.</summary>
        View = 0x8000,

        /// <summary>Functions.</summary>
        Functions = 0x10000,

        /// <summary>Built-in functions.</summary>
        BuiltInFunctions = 0x20000,

        /// <summary>Custom functions.</summary>
        CustomFunctions = 0x40000,

        /// <summary>A built-in function.</summary>
        BuiltInFunction = 0x80000,

        /// <summary>A custom function.</summary>
        CustomFunction = 0x1080000,

        /// <summary>Invalid function.</summary>
        InvalidFunction = 0x200000,

        /// <summary>Field list.</summary>
        Columns = 0x400000,

        /// <summary>Field.</summary>
        Column = 0x800000,

        /// <summary>Table function argument.</summary>
        TVFTableArgument = 0x1000000,

        /// <summary>Key of table function argument.</summary>
        TVFTableArgumentKey = 0x2000000,

        /// <summary>Keys.</summary>
        Keys = 0x4000000,

        /// <summary>Key.</summary>
        Key = 0x8000000,

        /// <summary>Parameters.</summary>
        Parameters = 0x10000000,

        /// <summary>Parameter.</summary>
        Parameter = 0x20000000,

        /// <summary>Procedure columns.</summary>
        ProcedureColumns = 0x40000000,

        /// <summary>Procedure column.</summary>
        ProcedureColumn = 0x80000000,

        /// <summary>Invalid view messages.</summary>
        InvalidView = 0x100000000,

        /// <summary>Dummy node.</summary>
        DummyNode = 0x200000000,

        /// <summary>Connected host server.</summary>
        ConnectedServer = 0x400000000,

        /// <summary>Disconnected host server.</summary>
        DisconnectedServer = 0x800000000
    }
}
