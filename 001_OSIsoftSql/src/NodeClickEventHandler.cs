namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the method for responding to NodeClick events.
    /// </summary>
    /// <seealso cref="NodeClickEventArgs"/>
    public delegate void NodeClickEventHandler(object sender, NodeClickEventArgs e);
}
