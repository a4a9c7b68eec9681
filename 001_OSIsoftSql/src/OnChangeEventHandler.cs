namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the method for responding to OnChange events.
    /// </summary>
    /// <param name="sender">Pointer to the object that sent the event.</param>
    /// <param name="e">An OnChangeEventArgs object that contains information such as whether marked text is modified or not.</param>
    /// <seealso cref="OnChangeEventArgs"/>
    public delegate void OnChangeEventHandler(object sender, OnChangeEventArgs e);
}
