namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the method for responding to NodeTag events.
    /// </summary>
    /// <seealso cref="NodeTagEventArgs"/>
    public delegate void NodeTagEventHandler(object sender, NodeTagEventArgs e);
}
