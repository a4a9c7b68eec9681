/*
 * Declares three enumerations for string search modes, builder operations and worksheet overwrite
 * modes.
 */
namespace PIAFBuilder
{
    /// <summary>
    /// Each value is a distinct power of two, so each sits in its own bit.
    /// </summary>
    internal enum StringSearchType
    {
        Matches = 1,
        StartsWith = 2,
        Contains = 4,
        EndsWith = 8,
        ExactMatch = 16
    }

    /// <summary>
    /// Values after None are distinct powers of two; None is zero and sets no bit.
    /// </summary>
    internal enum BuilderOperation
    {
        None = 0,
        Browse = 1,
        Find = 2,
        Delete = 4,
        Export = 8,
        Import = 16,
        GenerateHeaders = 32,
        Connect = 64,
        Refresh = 128,
        SelectAllRows = 256,
        DeselectAllRows = 512,
        ResetToTemplate = 1024
    }
    /// <summary>
    /// With no access modifier this enum is internal by default, and its values run 1 to 3 rather
    /// than powers of two.
    /// </summary>
    enum WorksheetOverwriteOptions
    {
        OverwriteAddEmptyCellBoundary = 1,
        ClearToEmptyCellBoundary = 2,
        ClearWorksheet = 3
    }
}
