namespace PIAFBuilder
{
    /// <summary>
    /// The add-in and the host's application factory, set when the host loads the add-in.
    /// </summary>
    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Excel.ApplicationFactory Factory { get; set; }
    }
}
