/*
 * Shared constants for the schema explorer and query editor. The NI_ numbers are node indexes,
 * stored in NodeTag.Index and compared with tree nodes' ImageIndex. The NT_ strings are node
 * texts, the Transpose names and %-delimited strings are function names and pattern tokens, and
 * S_OK and S_False are the result codes of CommandExecutor.Execute. The remaining strings are pane
 * titles, tooltip and message texts and column names.
 */
using System;

namespace OSIsoft.Sql
{
    public class Constants
    {
        internal const int NI_ROOT = 0;
        internal const int NI_DATASOURCE = 1;
        internal const int NI_CONNECTEDSERVERS = 2;
        internal const int NI_DISCONNECTEDSERVERS = 3;
        internal const int NI_CLOSEDFOLDERS = 4;
        internal const int NI_OPENEDFOLDERS = 5;
        internal const int NI_TABLES = 6;
        /// <summary>
        /// NI_TVFTABLES and NI_CUSTOMTVFTABLES are both 8 and listed after NI_INVALIDVTFTABLES,
        /// which is 7. NodeSorter therefore treats two such nodes as equal in order, since it
        /// compares these values.
        /// </summary>
        internal const int NI_TVFTABLES = 8;
        internal const int NI_CUSTOMTVFTABLES = 8;
        internal const int NI_INVALIDVTFTABLES = 7;
        /// <summary>
        /// No constant here takes 9; the values resume at 10.
        /// </summary>
        internal const int NI_VIEWS = 10;
        internal const int NI_INVALIDVIEWS = 11;
        internal const int NI_COLUMNS = 12;
        internal const int NI_KEYS = 13;
        internal const int NI_BUILTINFUNCTIONS = 14;
        /// <summary>
        /// Shares 14 with NI_BUILTINFUNCTIONS, so image-index checks can't tell the two apart.
        /// </summary>
        internal const int NI_CUSTOMFUNCTIONS = 14;
        internal const int NI_INVALIDFUNCTIONS = 15;
        /// <summary>
        /// NI_PARAMETERS and NI_ARGUMENTS are both 17, so SchemaExplorerMenuItem's ImageIndex test
        /// treats parameter and argument nodes alike; no constant here takes 16.
        /// </summary>
        internal const int NI_PARAMETERS = 17;
        internal const int NI_ARGUMENTS = 17;
        internal const int NI_KEYSARGUMENTS = 18;

        /// <summary>
        /// Public, unlike the indexes above; NI_NONE is 0, the same value as NI_ROOT.
        /// </summary>
        public const int NI_AF = 21;
        public const int NI_PI = 22;
        public const int NI_NONE = 0;

        internal const string NT_DATAT = "DataT";
        internal const string NT_EVENTFRAMES = "EventFrame";
        internal const string NT_FUNCTIONS = "Functions";
        internal const string NT_TABLES = "Tables";
        internal const string NT_NUGREEN = "NuGreen";

        internal const string vTransposeSnapshotName = "vTransposeSnapshot";
        internal const string TransposeSnapshotName = "TransposeSnapshot";

        internal const string vTransposeInterpolatedName = "vTransposeInterpolateDiscrete";
        internal const string TransposeInterpolatedName = "TransposeInterpolateDiscrete";

        internal const string vTransposeInterpolateRangeName = "vTransposeInterpolateRange";
        internal const string TransposeInterpolateRangeName = "TransposeInterpolateRange";

        internal const string vTransposeArchiveName = "vTransposeArchive";
        internal const string TransposeArchiveName = "TransposeArchive";

        internal const string TransposeEventFrameSnapshotName = "TransposeEventFrameSnapshot";
        internal const string TransposeEventFrameInterpolateDiscreteName = "TransposeEventFrameInterpolateDiscrete";
        internal const string TransposeEventFrameInterpolateRangeName = "TransposeEventFrameInterpolateRange";
        internal const string TransposeEventFrameArchiveName = "TransposeEventFrameArchive";

        internal const string TransposeFuctionPattern = "%TransposeFunction%";
        internal const string ElementTemplatePattern = "%ElementTemplate%";
        internal const string EventFrameTemplatePattern = "%EventFrameTemplate%";

        /// <summary>
        /// The \r\n pairs set the tooltip's line breaks.
        /// </summary>
        internal const string FunctionTablesToolTip =
            "Function tables offer alternative syntax for calling table-valued functions (TVFs).\r\n" +
            "They are intended to be used from third party clients which don’t allow to execute \r\n" +
            "queries containing TVFs directly (e.g. SQL Server).";

        /// <summary>
        /// Public column-name strings, usable outside the assembly.
        /// </summary>
        public const string ElementID = "ElementID";
        public const string ElementVersionID = "ElementVersionID";
        public const string ElementAttributeID = "ElementAttributeID";
        public const string EventFrameID = "EventFrameID";
        public const string EventFrameAttributeID = "EventFrameAttributeID";
        public const string Time = "Time";
        public const string StartTime = "StartTime";
        public const string EndTime = "EndTime";
        public const string TimeStep = "TimeStep";

        internal const string AfDbSystem = "System";
        internal const string AfDbUnitOfMeasure = "UnitOfMeasure";

        /// <summary>
        /// Message shown when an execution is started while another is running.
        /// </summary>
        internal const string CONST_EXECUTION_IS_ALREADY_RUNNING =
            "Another execution is already performed! Please stop it first.";
        internal const int CONST_CONNECTION_TIMEOUT = 60;

        /// <summary>
        /// COM convention: 0 for success and 1 for a call that completed without success. Execute
        /// returns S_False both on cancellation and on errors.
        /// </summary>
        internal const short S_OK = 0;
        internal const short S_False = 1;

        /// <summary>
        /// Public pane titles.
        /// </summary>
        public const string toObjectExplorer = "Object Explorer";
        public const string toQueryTextEditor = "Query Editor";
        public const string toGridResults = "Grid Results";
        public const string toTextResults = "Text Results/Messages";

        /// <summary>
        /// Each string holds two names joined by one backslash, which is written as \\ in the
        /// literal.
        /// </summary>
        public const string ekQueryTextEditor = "PI SQL Query\\PI SQL Query";
        public const string ekQueryBuilder = "PI SQL Query\\PI SQL Query Builder";
    }
}
