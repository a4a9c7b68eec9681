/*
 * Wraps a read-only results grid that restores its current cell after being hidden and shown
 * again, and whose context menu copies the selection with or without headers or selects
 * everything. Hiding the grid saves its current cell. Showing it only arms a flag, and the next
 * CurrentCellChanged puts the saved cell back and clears the flag.
 */
namespace OSIsoft.Sql.Ui
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Microsoft.Windows.Controls;

    /// <summary>
    /// Interaction logic for ResultDataGrid.xaml
    /// </summary>
    public partial class ResultDataGrid : UserControl
    {
        // CurrentCell flag
        private Microsoft.Windows.Controls.DataGridCellInfo cell;
        /// <summary>
        /// Set only when the grid becomes visible while a valid cell is saved; read and cleared in
        /// dataGrid1_CurrentCellChanged.
        /// </summary>
        private Boolean boolSetCurrentCell = false;

        public ResultDataGrid()
        {
            InitializeComponent();
            this.dataGrid1.IsVisibleChanged += new DependencyPropertyChangedEventHandler(dataGrid1_IsVisibleChanged);
            this.dataGrid1.CurrentCellChanged += new EventHandler<EventArgs>(dataGrid1_CurrentCellChanged);
        }

        private void dataGrid1_CurrentCellChanged(object sender, EventArgs e)
        {
            if (this.boolSetCurrentCell == true)
            {
                this.dataGrid1.CurrentCell = this.cell;
                this.boolSetCurrentCell = false;
            }
        }

        private void dataGrid1_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                this.cell = this.dataGrid1.CurrentCell;
            }
            else if(this.cell.IsValid == true)
            {
                this.boolSetCurrentCell = true;
            }
        }

        /// <summary>
        /// The copy mode is stored on the grid before the Copy command runs there, so it stays in
        /// force for later keyboard copies too.
        /// </summary>
        private void miCopy_Click(object sender, RoutedEventArgs e)
        {
            this.dataGrid1.ClipboardCopyMode = Microsoft.Windows.Controls.DataGridClipboardCopyMode.ExcludeHeader;
            ApplicationCommands.Copy.Execute(null, this.dataGrid1);
        }

        private void miCopyWithHeader_Click(object sender, RoutedEventArgs e)
        {
            this.dataGrid1.ClipboardCopyMode = Microsoft.Windows.Controls.DataGridClipboardCopyMode.IncludeHeader;
            ApplicationCommands.Copy.Execute(null, this.dataGrid1);
        }

        /// <summary>
        /// The wait cursor is shown only while the synchronous SelectAll runs.
        /// </summary>
        private void miSelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.dataGrid1.Cursor = Cursors.Wait;
            this.dataGrid1.SelectAll();
            this.dataGrid1.Cursor = Cursors.Arrow;
        }
    }
}
