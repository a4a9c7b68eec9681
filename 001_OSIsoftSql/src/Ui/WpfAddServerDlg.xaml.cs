/*
 * Shows a WPF dialog that registers the typed server name with the injected registry and, on
 * success, exposes that name through ServerName and closes with a true result; a failure shows an
 * error box and leaves the dialog open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.Sql.Ui
{
  /// <summary>
  /// Interaction logic for WpfAddServerDlg.xaml
  /// </summary>
  public partial class WpfAddServerDlg : Window
  {
    private string serverName;

    public string ServerName
    {
      get { return serverName; }
      set { serverName = value; }
    }

    private IServerRegistry serverRegistry;

    public WpfAddServerDlg(IServerRegistry serverRegistry)
    {
      InitializeComponent();
      this.serverRegistry = serverRegistry;
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        this.Cursor = Cursors.Wait;
        // Add runs first, so if it throws, neither ServerName nor DialogResult is set.
        this.serverRegistry.Add(tbNewSystem.Text);
        this.ServerName = tbNewSystem.Text;
        this.DialogResult = true;
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(this, ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
      }
      finally
      {
        // Runs on success and failure alike, so the wait cursor never stays on.
        this.Cursor = null;
      }
    }

    private void tbNewSystem_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Whitespace-only text still enables OK; only empty text disables it.
      btnOK.IsEnabled = !string.IsNullOrEmpty(tbNewSystem.Text);
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      Keyboard.Focus(tbNewSystem);
    }
  }
}
