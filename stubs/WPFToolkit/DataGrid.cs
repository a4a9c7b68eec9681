// Stand-in for the WPF Toolkit grid (Microsoft.Windows.Controls, assembly WPFToolkit), which no
// registry serves: the members the project calls, handing on to the framework's own WPF DataGrid.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]

namespace Microsoft.Windows.Controls
{
    public enum DataGridClipboardCopyMode
    {
        None = System.Windows.Controls.DataGridClipboardCopyMode.None,
        ExcludeHeader = System.Windows.Controls.DataGridClipboardCopyMode.ExcludeHeader,
        IncludeHeader = System.Windows.Controls.DataGridClipboardCopyMode.IncludeHeader
    }

    public class DataGrid : System.Windows.Controls.DataGrid
    {
        public new DataGridClipboardCopyMode ClipboardCopyMode
        {
            get { return (DataGridClipboardCopyMode)base.ClipboardCopyMode; }
            set { base.ClipboardCopyMode = (System.Windows.Controls.DataGridClipboardCopyMode)value; }
        }
    }

    public class DataGridTextColumn : System.Windows.Controls.DataGridTextColumn
    {
    }

    /// <summary>A cell of the grid; converts to and from the framework's cell.</summary>
    public struct DataGridCellInfo
    {
        private readonly System.Windows.Controls.DataGridCellInfo cell;

        public DataGridCellInfo(System.Windows.Controls.DataGridCellInfo cell)
        {
            this.cell = cell;
        }

        public bool IsValid
        {
            get { return cell.IsValid; }
        }

        public static implicit operator DataGridCellInfo(System.Windows.Controls.DataGridCellInfo cell)
        {
            return new DataGridCellInfo(cell);
        }

        public static implicit operator System.Windows.Controls.DataGridCellInfo(DataGridCellInfo cell)
        {
            return cell.cell;
        }
    }
}
