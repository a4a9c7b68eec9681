namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the method for responding to QueryTextEditorClick events.
    /// </summary>
    /// <seealso cref="QueryTextEditorClickEventArgs"/>
    public delegate void QueryTextEditorClickEventHandler(object sender, QueryTextEditorClickEventArgs e);
}
