namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the header style in the result area.
    /// </summary>    
    public enum TabItemHeaderStyle
    {
        /// <summary>Message.</summary>
        hsMessages,

        /// <summary>Results.</summary>
        hsResults,
    }
}
