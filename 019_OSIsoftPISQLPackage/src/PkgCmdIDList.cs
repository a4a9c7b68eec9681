/*
 * Defines the numeric command identifiers as unsigned integer constants in one static class, so
 * each value is written once and used by name.
 */
namespace OSIsoft.PISQLPackage
{
    /// <summary>
    /// The class is static with no access modifier, so it is internal to the assembly and cannot be
    /// instantiated.
    /// </summary>
    static class PkgCmdIDList
    {
        /// <summary>
        /// These are compile-time constants, so each number is substituted wherever it is used.
        /// </summary>
        public const uint cmdidSchemaExplorer = 0x101,
                          cmdidQueryEditor = 0x102,
                          cmdidRelationalSearchesExplorer = 0x103,
                          cmdidQueryBuilder = 0x104,
                          cmdidConnectToAF = 0x113,
                          cmdidConnectToPI = 0x114,
                          cmdidReconnectToAF = 0x115,
                          cmdidReconnectToPI = 0x116,
                          cmdidExecute = 0x121,
                          cmdidExecuteTest = 0x1121,
                          cmdidCancelExecution = 0x122,
                          cmdidResultToText = 0x133,
                          cmdidResultToGrid = 0x134,
                          cmdidResultToFile = 0x135,
                          cmdidOpenHelpFile = 0x171,
                          cmdidOpenCompendium = 0x181;
    }
}
