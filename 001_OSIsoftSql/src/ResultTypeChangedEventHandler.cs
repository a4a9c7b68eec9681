namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the method for responding to ResultTypeChanged events.
    /// </summary>
    /// <param name="sender">Pointer to the object that sent the event.</param>
    /// <param name="e">A ResultTypeChangedEventArgs object, that includes the identification of the output type.</param>
    /// <seealso cref="ResultTypeChangedEventArgs"/>
    public delegate void ResultTypeChangedEventHandler(object sender, ResultTypeChangedEventArgs e);
}
