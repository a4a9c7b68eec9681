// Stand-in for the helpers of the OSIsoft.AF.UI library: DrawingHelper (message boxes and layout),
// UserSettings (registry names), AFHelper (administrator checks), AFHelp (help files) and AFMenu
// (menu texts).
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public static partial class UserSettings
    {
        /// <summary>The per-user registry key of the AF client programs.</summary>
        public const string AFCommonRegPath = @"Software\PISystem\AF Client";
        /// <summary>The explorer's per-user registry key.</summary>
        public const string AFExplorerRegistryKey = AFCommonRegPath + @"\AFExplorer";
        /// <summary>Name of the registry value and environment variable naming the plug-in folder.</summary>
        public const string PlugInPath = "PlugInPath";
    }

    public static partial class DrawingHelper
    {
        private static string Caption(string title)
        {
            return string.IsNullOrEmpty(title) ? Application.ProductName : title;
        }

        public static void ShowErrorMessage(IWin32Window owner, string title, string heading, string message)
        {
            MessageBox.Show(owner, string.IsNullOrEmpty(heading) ? message : heading + "\n\n" + message, Caption(title), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Shows an exception's message, and those of the exceptions inside it.</summary>
        public static void DisplayErrorMessage(IWin32Window owner, string title, string heading, Exception ex)
        {
            string message = ex.Message;
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
                message += "\n" + inner.Message;
            ShowErrorMessage(owner, title, heading, message);
        }

        public static DialogResult ShowQuestionMessage(IWin32Window owner, string title, string heading, string message)
        {
            return MessageBox.Show(owner, string.IsNullOrEmpty(heading) ? message : heading + "\n\n" + message, Caption(title), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult ShowRetryCancel(IWin32Window owner, string title, string heading, string message)
        {
            return MessageBox.Show(owner, string.IsNullOrEmpty(heading) ? message : heading + "\n\n" + message, Caption(title), MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
        }

        /// <summary>The control whose validation is pending: the focused control of the active form.</summary>
        public static Control GetValidationControl()
        {
            Form form = Form.ActiveForm;
            return form == null ? null : form.ActiveControl;
        }

        public static void RestoreValidationControl(Control control)
        {
            if (control != null && !control.IsDisposed && control.CanFocus)
                control.Focus();
        }

        /// <summary>The system's dialog font at the given font's size.</summary>
        public static Font GetDialogFont(Font font)
        {
            return new Font(SystemFonts.MessageBoxFont.FontFamily, font.Size, font.Style);
        }

        /// <summary>Moves a form whose caption lies off every screen back onto the nearest one.</summary>
        public static void EnsureCaptionVisible(Form form)
        {
            Rectangle caption = new Rectangle(form.Left, form.Top, form.Width, SystemInformation.CaptionHeight);
            foreach (Screen screen in Screen.AllScreens)
                if (screen.WorkingArea.IntersectsWith(caption))
                    return;
            Rectangle area = Screen.FromRectangle(form.Bounds).WorkingArea;
            form.Location = new Point(Math.Max(area.Left, Math.Min(form.Left, area.Right - form.Width)), Math.Max(area.Top, Math.Min(form.Top, area.Bottom - form.Height)));
        }

        /// <summary>Lays the visible controls out in one row, centred in the width.</summary>
        public static void CenterAndLayout(Control[] controls, int width, bool rightToLeft)
        {
            const int gap = 6;
            int total = -gap;
            foreach (Control c in controls)
                if (c.Visible)
                    total += c.Width + gap;
            int x = Math.Max(0, (width - total) / 2);
            for (int i = 0; i < controls.Length; i++)
            {
                Control c = controls[rightToLeft ? controls.Length - 1 - i : i];
                if (!c.Visible)
                    continue;
                c.Left = x;
                x += c.Width + gap;
            }
        }
    }

    public static partial class AFHelper
    {
        public static bool ApplicationIsInAdministratorMode()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>User Account Control does not exist on this platform, so no right is held back by it.</summary>
        public static bool CurrentUserWouldBeAnAdminButIsNotBecauseOfUAC(PISystem system)
        {
            return false;
        }
    }

    /// <summary>Opens the help files that lie beside the program.</summary>
    public static partial class AFHelp
    {
        public const string DefaultHelpFile = "PISystemExplorerUser.chm";

        public static void ShowHelpToc()
        {
            ShowHelpTopic(DefaultHelpFile, null);
        }

        /// <summary>Opens the topic of a help file; a missing file is reported to the user.</summary>
        public static void ShowHelpTopic(string helpFile, string topic)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, helpFile);
            if (!File.Exists(path))
                DrawingHelper.ShowErrorMessage(null, "Help", null, "Help file not found: " + path);
            else
                Help.ShowHelp(null, path, HelpNavigator.Topic, topic);
        }
    }

    public partial class AFMenu
    {
        public enum MenuCommand
        {
            ApplyChanges,
            CheckIn,
            UndoCheckOut,
            Refresh,
            Import,
            Export,
            NewUOMClass,
            NewUOM,
            EditSecurity,
            Properties,
        }

        /// <summary>The menu text of a command, without its '&amp;' marks when plain is true.</summary>
        public static string GetMenuText(MenuCommand command, bool plain)
        {
            string text;
            switch (command)
            {
                case MenuCommand.ApplyChanges: text = "&Apply Changes"; break;
                case MenuCommand.CheckIn: text = "Check &In"; break;
                case MenuCommand.UndoCheckOut: text = "&Undo Check Out"; break;
                case MenuCommand.Refresh: text = "&Refresh"; break;
                default: text = PlugInMenuText(command); break;
            }
            return plain ? text.Replace("&", "") : text;
        }
    }
}
