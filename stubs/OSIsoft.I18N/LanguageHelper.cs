// Stand-in for OSIsoft.I18N.LanguageHelper and LangSelectionContainer: the UI language a user picks
// is kept under HKCU\Software\PISystem\I18N (value UILanguage); a language pack for it is the
// satellite-resource folder of that culture beside the program.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace OSIsoft.I18N
{
    public static partial class LanguageHelper
    {
        internal const string RegistryKey = @"Software\PISystem\I18N";

        /// <summary>The culture the user chose, or null.</summary>
        public static CultureInfo PreferredUICulture
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKey))
                {
                    string name = key == null ? null : key.GetValue("UILanguage") as string;
                    return string.IsNullOrEmpty(name) ? null : CultureInfo.GetCultureInfo(name);
                }
            }
            set
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKey))
                    key.SetValue("UILanguage", value == null ? "" : value.Name);
            }
        }

        /// <summary>The cultures whose resource folder stands beside the program.</summary>
        public static CultureInfo[] InstalledCultures
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                return CultureInfo.GetCultures(CultureTypes.AllCultures)
                    .Where(c => c.Name.Length > 0 && Directory.Exists(Path.Combine(dir, c.Name))).ToArray();
            }
        }

        public static void SetMyCurrentThreadUICulture()
        {
            CultureInfo culture = PreferredUICulture;
            if (culture != null)
                Thread.CurrentThread.CurrentUICulture = culture;
        }

        /// <summary>True when the user's chosen language has a resource folder beside the program.</summary>
        public static bool IsLanguagePackInstalledForApplication(string application)
        {
            CultureInfo culture = PreferredUICulture;
            return culture != null && InstalledCultures.Contains(culture);
        }
    }

    /// <summary>Lets the user choose the UI language among those installed.</summary>
    public partial class LangSelectionContainer : Form
    {
        private readonly ComboBox list = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public LangSelectionContainer()
        {
            Text = "Language Settings";
            ClientSize = new System.Drawing.Size(300, 80);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            list.Items.Add(CultureInfo.InvariantCulture);
            list.Items.AddRange(LanguageHelper.InstalledCultures);
            list.SelectedItem = LanguageHelper.PreferredUICulture ?? CultureInfo.InvariantCulture;
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        protected override void OnClosed(EventArgs e)
        {
            if (DialogResult == DialogResult.OK)
                LanguageHelper.PreferredUICulture = list.SelectedItem as CultureInfo;
            base.OnClosed(e);
        }
    }
}
