// Stand-in for WPF's PresentationFramework assembly, which Mono does not have, for the test run only.
// It lets Mono load a class whose field names a WPF control (019's SchemaExplorerToolWindow); it draws and runs nothing.
namespace System.Windows.Controls
{
    public class UserControl
    {
    }
}
