using System.Windows;

namespace OSIsoft.Sql.Ui
{
  /// <summary>
  /// A skeleton connection dialog in WPF
  /// </summary>
  public partial class WpfConnectionDialogBase : System.Windows.Window
  {
    public WpfConnectionDialogBase()
    {
      InitializeComponent();

    }
  }
}
