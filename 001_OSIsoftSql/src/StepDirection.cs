namespace OSIsoft.Sql
{
    /// <summary>
    /// Step directions in query list.
    /// </summary>
    internal enum StepDirection
    {
        /// <summary>Backward direction.</summary>
        sdBack,

        /// <summary>Forward direction.</summary>
        sdNext
    }
}
