namespace OSIsoft.Sql.Ui.Detail
{
    /// <summary>
    /// Defines an item that can be selected.
    /// </summary>
    public interface ISelectable
    {
        /// <summary>
        /// Gets or sets a value that indicates whether the item is selected.
        /// </summary>
        bool IsSelected { get; set; }
    }
}
