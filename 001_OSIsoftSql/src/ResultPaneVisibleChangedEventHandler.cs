namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the method for responding to ResultPaneVisibleChanged events.
    /// </summary>
    /// <param name="sender">Pointer to the object that sent the event.</param>
    /// <param name="e">A ResultPaneVisibleChangedEventArgs object, indicating visibility of the result pane.</param>
    /// <seealso cref="ResultPaneVisibleChangedEventArgs"/>
    public delegate void ResultPaneVisibleChangedEventHandler(object sender, ResultPaneVisibleChangedEventArgs e);
}
