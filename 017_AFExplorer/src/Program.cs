/*
 * Starts the desktop explorer: Main reads command-line flags through ReadCommandLineArgs, shows a
 * help box and returns if asked, applies the installed UI language, then fills any system,
 * database and view names the command line left empty from the per-user registry key. It then
 * picks a PISystem, offering to add one when none exists, and searches for plug-ins in a folder
 * taken from the registry, the environment or the executable's folder. Last, it either shows the
 * database connection dialog or opens the main form with no database. The registry helpers all
 * work under UserSettings.AFExplorerRegistryKey in the current user hive and swallow every
 * failure, handing back the caller's default instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace AFExplorer
{
    static class Program
    {
        /// <summary>
        /// Passed to both PluginServices.FindPlugins calls; nothing in this class ever changes it
        /// from true.
        /// </summary>
        private static Boolean verbose = true;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must run before any form or message box is created, because
            // SetCompatibleTextRenderingDefault throws once the first window exists; that is why
            // they come before the help box.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Boolean bLoadDatabase = true;
            String strPISystem = "";
            String strDatabase = "";
            String strNavigator = "";
            String strPath = "";
            String strSelection = "";
            String strView = "";
            Boolean showHelp = false;
            // cmdLine is true when at least one argument matched a known flag, and it later
            // decides whether the connection dialog checks for elevation.
            Boolean cmdLine = ReadCommandLineArgs(out bLoadDatabase, out strPISystem, out strDatabase, out strNavigator, out strPath, out strSelection, out strView, out showHelp);

            // The help path returns before any registry read, server connection or language
            // change, so its text is looked up under the thread's starting UI culture.
            if (showHelp)
            {
                Assembly ThisAssembly = System.Reflection.Assembly.GetExecutingAssembly();

                AssemblyProductVersionAttribute ver = System.Attribute.GetCustomAttribute(ThisAssembly, typeof(AssemblyProductVersionAttribute)) as AssemblyProductVersionAttribute;

                StringBuilder sb = new StringBuilder();
                if (ver != null && !String.IsNullOrEmpty(ver.ProductVersion))
                    sb.AppendFormat(CultureInfo.CurrentCulture, Properties.Resources.LABEL_PISystemExplorer, ver.ProductVersion);

                AssemblyFileVersionAttribute version = System.Attribute.GetCustomAttribute(ThisAssembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                if (version != null)
                {
                    sb.AppendFormat(" ({0})\r\n", version.Version);
                }
                else
                {
                    AssemblyName assemblyName = ThisAssembly.GetName();
                    sb.AppendFormat(" ({0})\r\n", assemblyName.Version);
                }

                AssemblyCopyrightAttribute copyright = ThisAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true)[0] as AssemblyCopyrightAttribute;
                if (copyright != null)
                    sb.AppendLine(copyright.Copyright);

                sb.AppendLine();
                sb.AppendLine("    /System=<system>");
                sb.AppendLine("    /Database=<database>");
                sb.AppendLine("    /Navigator=<navigator>");

                MessageBox.Show(sb.ToString(), Properties.Resources.TITLE_Help, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Multilanguage support for PI System Explorer
            bool languagePackInstalled = false;
            // Use non-English, if specified in registry entry what is the preferred UI language
            if (UILanguageHelper.IsLanguagePackInstalledForPSE())
            {
                // Passed to the main form; the culture is switched here, before every later
                // resource lookup and dialog.
                languagePackInstalled = true;
                UILanguageHelper.SetMyCurrentThreadUICulture();
            }

            // The registry can only turn loading off: after /noloaddb the LoadDatabase value is
            // never read, otherwise a stored false overrides the default true.
            if (bLoadDatabase == true)
            {
                bLoadDatabase = GetRegistryBool("LoadDatabase", bLoadDatabase);
            }
            try
            {
                // Create database object from registry
                AFDatabase database = null;

                // The collection is built before the registry read so that a stored system name
                // can be checked against it.
                PISystems piSystems = new PISystems();
                piSystems.SetApplicationIdentity("YOUR-APPLICATION-ID");

                // OpenSubKey returns null when the key has never been written, and then every name
                // keeps its command-line value.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserSettings.AFExplorerRegistryKey))
                {
                    if (key != null)
                    {
                        if (String.IsNullOrEmpty(strPISystem))
                        {
                            // A stored system that is not in the collection becomes null, which
                            // also keeps the stored database from being read in the next step; "as
                            // String" gives null for a non-string value such as a DWORD.
                            strPISystem = key.GetValue("PISystem", "") as String;
                            if (!String.IsNullOrEmpty(strPISystem) && !piSystems.Contains(strPISystem))   // PISystem may not in collection
                                strPISystem = null;
                        }

                        // A null system means the stored one was rejected, so its database is not
                        // paired with another system; an empty system name still lets the stored
                        // database be read.
                        if (strPISystem != null && String.IsNullOrEmpty(strDatabase))
                        {
                            strDatabase = key.GetValue("AFDatabase", "") as String;
                        }

                        if (String.IsNullOrEmpty(strView))
                        {
                            strView = key.GetValue("AFView", "") as String;
                        }
                    }
                }

                // Get PI system that is based on the parameter inputs
                PISystem piSystem = piSystems[strPISystem];
                // When the lookup gives no system, the collection's default system is used
                // instead.
                if (piSystems != null && piSystem == null)
                    piSystem = piSystems.DefaultPISystem;

                // Still having none means there is no default either, so the user is offered the
                // chance to add one.
                if (piSystem == null)   // PI system is still nil
                {
                    // User does not choose which PI System when starting up AFExplorer.
                    // Ask user if he wants to add PI system 
                    DialogResult result = DrawingHelper.ShowQuestionMessage(null, Properties.Resources.TITLE_Error, null, Properties.Resources.MSG_NoPISystemsDefined);
                    if (result == DialogResult.Yes)
                        piSystem = AFOperations.NewPISystem(null, piSystems, "", true);

                    // Declining, or adding nothing, leaves an empty collection and Main returns
                    // without opening any window; otherwise the added system or, failing that, the
                    // first system in the collection is used.
                    if (piSystems.Count == 0)
                        return; // Cannot proceed without a PISystem defined -- exit

                    // If there is no system selected from AddPISystem, take first from collection
                    if (piSystem == null)
                        piSystem = piSystems[0];
                }

                // Before loading plug-ins
                // 1. Need to check PlugInPath registry entry
                // 2. Need to check PlugInPath environment variable
                // 3. Need to check whether PlugInPath is a valid directory. Show error
                // 4. If PlugInPath is valid, but there are no plug-ins there, load from the executable 

                // Find plug-ins in the User's directory
                // First check the registry
                String plugInDir = GetRegistryString(UserSettings.PlugInPath, "");

                // Then check the environment variable
                if (String.IsNullOrEmpty(plugInDir))
                    plugInDir = Environment.GetEnvironmentVariable(UserSettings.PlugInPath);

                // If PlugInPath has been extracted from registry or environment, show error if it is not the valid directory.
                // If PlugInPath is an invalid directory, show error and use the directory where AFExplorer was started as PlugInDir.
                // Also keep track of these events using entered (because plugInDir cannot be used for it - it takes on different values)
                bool entered = !(String.IsNullOrEmpty(plugInDir));
                
                // With no configured folder, the executable's folder is searched and entered stays
                // false, so no second search follows.
                if (!entered)
                    plugInDir = Path.GetDirectoryName(Application.ExecutablePath);  // Must assign something before later call to Directory.Exists()
                else if (!Directory.Exists(plugInDir))
                {
                    // The configured folder does not exist: the error is shown, the search falls
                    // back to the executable's folder, and entered is cleared because a retry
                    // would search that same folder again.
                    String strMsg = String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_InvalidPlugInDirectory, plugInDir);
                    DrawingHelper.ShowErrorMessage(null, Properties.Resources.CAPTION_InvalidDirectory, null, strMsg);
                    entered = false;
                    plugInDir = Path.GetDirectoryName(Application.ExecutablePath);  // Must assign something before later call to Directory.Exists()
                }

                // The result is checked below for both null and empty.
                List<PluginServices.AvailablePlugin> availablePlugins = PluginServices.FindPlugins(plugInDir, verbose);
                // If PlugInPath was entered but no plug-ins were found there, try directory where AFExplorer.exe is
                if (entered)
                {
                    // A configured folder that exists but yields no plug-ins gets one retry in the
                    // executable's folder.
                    if (availablePlugins == null || availablePlugins.Count == 0)
                    {
                        plugInDir = Path.GetDirectoryName(Application.ExecutablePath);
                        availablePlugins = PluginServices.FindPlugins(plugInDir, verbose);
                    }
                }
                // Then see if anything was found
                if (availablePlugins == null || availablePlugins.Count == 0)
                {
                    // Having no plug-ins is reported but does not stop startup, which goes on to
                    // the dialog or the main form.
                    DrawingHelper.ShowErrorMessage(null, Properties.Resources.CAPTION_NoPlugInsFound, null, Properties.Resources.ERR_NoPlugInsToLoad);
                }

                // Show prompt for selecting database
                if (bLoadDatabase)
                {
                    // The dialog receives the names, not the resolved piSystem; the system name
                    // may be empty or null here.
                    ConnectDatabaseDialog dlg = new ConnectDatabaseDialog(strPISystem, strDatabase);
                    // The elevation check is requested only when no recognized command-line flag
                    // was given.
                    dlg.CheckForUACElevation = !cmdLine;
                    // If the dialog is not confirmed, no form opens; the dialog is disposed below
                    // and Main returns.
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        if (bLoadDatabase)
                            database = dlg.Database;

                        // Navigator, path and selection come only from the command line; with no
                        // such flags they are empty strings.
                        frmAFExplorer form = new frmAFExplorer(database, strNavigator, strPath, strSelection, false, languagePackInstalled);
                        form.Show();
                        // The dialog is disposed and set to null before the message loop starts,
                        // so the check after this block does not dispose it a second time.
                        dlg.Dispose();
                        dlg = null;
                        // Run without a form keeps the message loop alive until Application.Exit
                        // or ExitThread is called; closing the form alone does not end it.
                        System.Windows.Forms.Application.Run();
                    }
                    if (dlg != null)
                    {
                        dlg.Dispose();
                    }
                }
                else if (!bLoadDatabase)
                {
                    // With loading off, the form opens with no database, and Main disposes it once
                    // the loop ends.
                    frmAFExplorer form = new frmAFExplorer(null, strNavigator, strPath, strSelection, false, languagePackInstalled);
                    form.Show();
                    Application.Run();
                    form.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Check for internal exception
                if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;

                // By this point a TargetInvocationException has been replaced by its inner
                // exception, so the message names the fault raised inside the reflected call
                // rather than the wrapper; the application is then asked to exit.
                DrawingHelper.ShowErrorMessage(null, Properties.Resources.TITLE_Error, null, ex.Message);
                Application.Exit();
            }
        }

        /// <summary>
        /// Walks Environment.GetCommandLineArgs and returns true when any argument matched a known
        /// flag; unknown arguments are skipped. Flags match by case-insensitive prefix once leading
        /// slashes and dashes are removed, the value is whatever follows the first '=', and a
        /// repeated flag overwrites the earlier one, so "/System=A /System=B" gives B.
        /// </summary>
        static Boolean ReadCommandLineArgs(out Boolean bLoadDatabase, out String strPISystem, out String strDatabase, out String strNavigator, out String strPath, out String strSelection, out String strView, out Boolean showHelp)
        {
            // Initialize maximal number of output variables
            Boolean processed = false;
            // Every out value gets its default first, so the caller sees empty strings, loading on
            // and help off for anything not supplied.
            bLoadDatabase = true;
            strPISystem = "";
            strDatabase = "";
            strNavigator = "";
            strPath = "";
            strSelection = "";
            strView = "";
            showHelp = false;               // Support for command line help flag

            String[] arrArgs = Environment.GetCommandLineArgs();
            // Index 0 holds the program's own path, so parsing starts at 1.
            for (int iArgCount = 1; iArgCount < arrArgs.Length; iArgCount++)
            {
                String strArg = arrArgs[iArgCount];
                // All leading '/' and '-' characters are removed, then surrounding whitespace:
                // "--System=Srv1 " becomes "System=Srv1".
                String flag = strArg.TrimStart('/', '-').Trim();
                // The two no-load flags must match in full, unlike the others, which match by
                // prefix.
                if (String.Equals(flag, "noloaddatabase", StringComparison.CurrentCultureIgnoreCase) ||
                    String.Equals(flag, "noloaddb", StringComparison.CurrentCultureIgnoreCase) 
                    )
                {
                    processed = true;
                    bLoadDatabase = false;
                }
                else if (flag.StartsWith("SYSTEM", StringComparison.CurrentCultureIgnoreCase) )
                {
                    // Because this is a prefix match, "SystemName=X" is also taken as the system
                    // flag; without '=' the flag still counts as processed but keeps its empty
                    // value.
                    processed = true;
                    // Only the first '=' splits the text, so "System=A=B" gives "A=B".
                    Int32 offset = flag.IndexOf('=');
                    if (offset >= 0)
                    {
                        // System specified via command line
                        strPISystem = flag.Substring(offset + 1);
                    }
                }
                else if (flag.StartsWith("DATABASE", StringComparison.CurrentCultureIgnoreCase))
                {
                    processed = true;
                    // "Database" with no '=' leaves the name empty, so Main later takes the stored
                    // database from the registry.
                    Int32 offset = flag.IndexOf('=');
                    if (offset >= 0)
                    {
                        // Database specified via command line
                        strDatabase = flag.Substring(offset + 1);
                    }
                }
                else if (flag.StartsWith("NAVIGATOR", StringComparison.CurrentCultureIgnoreCase))
                {
                    processed = true;
                    Int32 offset = flag.IndexOf('=');
                    if (offset >= 0)
                    {
                        // Navigator specified via command line
                        strNavigator = flag.Substring(offset + 1);
                    }
                }
                else if (flag.StartsWith("PATH", StringComparison.CurrentCultureIgnoreCase))
                {
                    processed = true;
                    Int32 offset = flag.IndexOf('=');
                    if (offset >= 0)
                    {
                        // Path specified via command line
                        strPath = flag.Substring(offset + 1);
                    }
                }
                else if (flag.StartsWith("SELECTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    processed = true;
                    Int32 offset = flag.IndexOf('=');
                    if (offset >= 0)
                    {
                        // Selection specified via command line
                        strSelection = flag.Substring(offset + 1);
                    }
                }
                else if (flag.StartsWith("VIEW", StringComparison.CurrentCultureIgnoreCase))
                {
                    processed = true;
                    Int32 offset = flag.IndexOf('=');
                    if (offset >= 0)
                    {
                        // View specified via command line
                        strView = flag.Substring(offset + 1);
                    }
                }
                // Support for command line help flag
                else if (flag.StartsWith("?", StringComparison.CurrentCultureIgnoreCase) || flag.StartsWith("H", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Checked last, so any argument that reaches this test and begins with '?' or
                    // 'H', such as "/help" or "-h", turns help on.
                    processed = true;
                    showHelp = true;
                }
            }   // for iArgCount close

            return processed;
        } // method ReadCommandLineArgs close

        /// <summary>
        /// Returns a list whose first entry is fixed, followed by the value names (not their data)
        /// under the "Trusted Providers" subkey; if the subkey is missing or reading fails, only
        /// the fixed entry comes back.
        /// </summary>
        internal static IList<String> GetTrustedProviders()
        {
            var list = new List<string> { "O=\"OSIsoft, LLC\"" };
            try
            {
                string key = UserSettings.AFExplorerRegistryKey + "\\" + "Trusted Providers";
                using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(key))
                {
                    if (subKey != null)
                    {
                        list.AddRange(subKey.GetValueNames());
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        // Helper methods for processing string, boolean and integer values in registry, and with default value argument.

        #region Helper methods for registry strings
        internal static Boolean SetRegistryString(String name, String entry)
        {
            // An empty name returns false without touching the registry.
            if (String.IsNullOrEmpty(name))
                return false;

            Boolean fWriteSucceeded = false;
            try
            {
                // CreateSubKey opens the key or creates it on first save; the result is true only
                // when SetValue returned without throwing, so a null entry, which makes SetValue
                // throw, gives false.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserSettings.AFExplorerRegistryKey))
                {
                    key.SetValue(name, entry);
                    fWriteSucceeded = true;
                }
            }
            catch (Exception)
            {
            }
            return fWriteSucceeded;
        }

        /// <summary>
        /// Returns the stored value turned into text with the invariant culture, so a DWORD 5 comes
        /// back as "5"; an empty name, a missing key or value, or any exception returns
        /// defaultEntry unchanged.
        /// </summary>
        internal static String GetRegistryString(String name, String defaultEntry)
        {
            if (String.IsNullOrEmpty(name))
                return defaultEntry;

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserSettings.AFExplorerRegistryKey))
                {
                    if (key != null)
                    {
                        defaultEntry = Convert.ToString(key.GetValue(name, defaultEntry), CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {
            }
            return defaultEntry;
        }
        #endregion

        #region Helper methods for registry bools
        /// <summary>
        /// Convert.ToBoolean accepts "True"/"False" text and numbers (nonzero is true); text such
        /// as "1" throws, and because defaultEntry is reassigned only after a conversion succeeds,
        /// the catch returns the caller's default.
        /// </summary>
        internal static Boolean GetRegistryBool(String name, Boolean defaultEntry)
        {
            if (String.IsNullOrEmpty(name))
                return defaultEntry;

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserSettings.AFExplorerRegistryKey))
                {
                    if (key != null)
                    {
                        defaultEntry = Convert.ToBoolean(key.GetValue(name, defaultEntry), CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {
            }
            return defaultEntry;
        }
        #endregion

        #region Helper methods for registry integers
        /// <summary>
        /// Reads name from the subkey given by key beneath the application key; a missing subkey or
        /// value gives defaultValue, and so does a value that fails to convert, such as the text
        /// "abc".
        /// </summary>
        static internal Int32 GetRegistryInt(String key, String name, Int32 defaultValue)
        {
            try
            {
                Int32 iResult = defaultValue;
                String strFullKeyName = UserSettings.AFExplorerRegistryKey + "\\" + key;
                using (RegistryKey rkRegistryKeyHandle = Registry.CurrentUser.OpenSubKey(strFullKeyName))
                {
                    if (rkRegistryKeyHandle != null)
                    {
                        iResult = Convert.ToInt32(rkRegistryKeyHandle.GetValue(name, defaultValue), CultureInfo.InvariantCulture);
                    }

                    return iResult;
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }

        } // GetRegistryInt close

        /// <summary>
        /// Writes entry as a DWORD under the subkey, creating the subkey if needed; an empty key or
        /// name returns without writing, and failures are swallowed with no result, so callers
        /// cannot tell whether the write happened.
        /// </summary>
        static internal void SetRegistryInt(String key, String name, Int32 entry)
        {
            if (String.IsNullOrEmpty(key) || String.IsNullOrEmpty(name))
                return;

            try
            {
                String strFullKeyName = UserSettings.AFExplorerRegistryKey + "\\" + key;
                using (RegistryKey rkRegistryKeyHandle = Registry.CurrentUser.CreateSubKey(strFullKeyName))
                {
                    rkRegistryKeyHandle.SetValue(name, entry);
                }
            }
            catch (Exception)
            {
            }
        } // SetRegistryInt close
        #endregion

    }
}
