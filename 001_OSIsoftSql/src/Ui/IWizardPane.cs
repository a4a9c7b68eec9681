namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Defines a single pane of a wizard.
    /// </summary>
    public interface IWizardPane
    {
        /// <summary>
        /// Returns the caption of the pane.
        /// </summary>
        string GetCaption();

        /// <summary>
        /// Prepares the pane before it is shown.
        /// </summary>
        bool Prepare();

        /// <summary>
        /// Executes the action of the pane.
        /// </summary>
        bool Execute();
    }
}
