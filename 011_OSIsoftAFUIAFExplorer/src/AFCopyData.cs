using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using OSIsoft.AF;

namespace OSIsoft.AF.UI.AFExplorer
{
    /// <summary>
    /// The AFCopyData class is used to pass encoded command line data between a plug-in
    /// application and a running instance of the AF Explorer application.
    /// </summary>
    public class AFCopyData
    {
        // The AF Explorer's channel GUID
        private const string AFEXPLORER_CHANNELGUID = @"471E0478-01CD-490d-B7B4-258B3ECE4B49";
        // Name of the AF Explorer process executable
        private const string AFEXPLORER_PROCESSNAME = @"AFExplorer.exe";
        // Registry path to ACE key
        private const string AFEXPLORER_REGPATH = @"Software\PISystem\AF Client";
        // Registry key containing install path
        private const string AFEXPLORER_INSTALLKEY = @"CurrentInstallationPath";
        // Name of environment variable containing path to PIPC
        private const string PIPC_ENVIRONMENT_VARIABLE = "PIPCDir";
        // Directory immediately under PIPC for AF
        private const string AF_DIRECTORY = @"AF\";
        // Directory immediately under Program Files for PIPC
        private const string PIPC_DIRECTORY = @"PIPC\";

        // collection to contain stored handles when searching for AF Explorer
        private static List<IntPtr> _windowHandles;

        /// <summary>
        /// Creates an AF Explorer command line from the parameters passed in and sends it.
        /// </summary>
        /// <param name="database">
        ///     Database to open
        /// </param>
        /// <param name="navigator">
        ///     AF Explorer navigator to display (normally "Explorer")
        /// </param>
        /// <param name="path">
        ///     Path of the object to activate
        /// </param>
        /// <param name="selection">
        ///     Item to select on initialization
        /// </param>
        public static void SendData(AFDatabase database, string navigator, string path, string selection)
        {
            // Initialize string builder
            StringBuilder commandLine = new StringBuilder();

            if (database != null)
            {
                commandLine.AppendFormat("/System=\"{0}\" /Database=\"{1}\" ", 
                    database.PISystem.Name, database.Name);
            }

            // Add navigator selection
            if (!string.IsNullOrEmpty(navigator))
            {
                commandLine.AppendFormat("/Navigator=\"{0}\" ", navigator);
            }

            // Add path
            if (!string.IsNullOrEmpty(path))
            {
                commandLine.AppendFormat("/Path=\"{0}\" ", path);
            }

            // Add selection
            if (!string.IsNullOrEmpty(selection))
            {
                commandLine.AppendFormat("/Selection=\"{0}\"", selection);
            }

            SendData(GetAFExplorerChannelID(database != null ? database.PISystem.Name : null,
                    database != null ? database.Name : null),
                commandLine.ToString(), GetAFExplorerPath());
        }

        /// <summary>
        /// Returns the channel ID for the given system and database name.
        /// </summary>
        /// <param name="system">
        /// The name of the system.  For example: "PI Server"
        /// </param>
        /// <param name="database">
        /// The name of the database.
        /// </param>
        public static string GetAFExplorerChannelID(string system, string database)
        {
            if (!string.IsNullOrEmpty(system) && !string.IsNullOrEmpty(database))
            {
                return String.Concat(AFEXPLORER_CHANNELGUID, string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    @"\\{0}\{1}", system, database));
            }
            else if (!string.IsNullOrEmpty(system))
            {
                return String.Concat(AFEXPLORER_CHANNELGUID, string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    @"\\{0}", system));
            }
            else
            {
                return AFEXPLORER_CHANNELGUID;
            }
        }

        /// <summary>
        /// Returns the path to the AF Explorer application.
        /// </summary>
        internal static string GetAFExplorerPath()
        {
            string executablePath = AFEXPLORER_PROCESSNAME;
            if (!System.IO.File.Exists(executablePath))
            {
                // Get the install path from the registry if it exists
                using (RegistryKey afRegKey = Registry.LocalMachine.OpenSubKey(AFEXPLORER_REGPATH))
                {
                    if (afRegKey != null)
                    {
                        string installPath = afRegKey.GetValue(AFEXPLORER_INSTALLKEY) as string;

                        if (!string.IsNullOrEmpty(installPath))
                        {
                            executablePath = System.IO.Path.Combine(installPath, AFEXPLORER_PROCESSNAME);
                        }
                    }
                }
            }
            if (!System.IO.File.Exists(executablePath))
            {
                string pipcPath = Environment.GetEnvironmentVariable(PIPC_ENVIRONMENT_VARIABLE);
                if (!string.IsNullOrEmpty(pipcPath))
                {
                    executablePath = System.IO.Path.Combine(pipcPath, AF_DIRECTORY + AFEXPLORER_PROCESSNAME);
                }
            }
            if (!System.IO.File.Exists(executablePath))
            {
                string progFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                if (!string.IsNullOrEmpty(progFilesPath))
                {
                    executablePath = System.IO.Path.Combine(progFilesPath, PIPC_DIRECTORY + AF_DIRECTORY + AFEXPLORER_PROCESSNAME);
                }
            }
            return executablePath;
        }

        /// <summary>
        /// Associates channelString with the handle passed in.
        /// </summary>
        /// <param name="handle">
        /// The app handle to associate with channelString.
        /// </param>
        /// <param name="id">
        /// String to receive as associated property value.
        /// </param>
        public static void SetProperty(IntPtr handle, string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                Win32Helper.SetProp(handle, id, handle);
            }
        }

        /// <summary>
        /// Removes any property associated with the given string in the associated handle.
        /// </summary>
        /// <param name="handle">
        /// The handle with the property association to remove.
        /// </param>
        /// <param name="id">
        /// String associated with the app handle to remove from the property property.
        /// </param>
        public static void RemoveProperty(IntPtr handle, string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                try
                {
                    Win32Helper.RemoveProp(handle, id);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Sends a passed in command line to either the running instance of another app, or
        /// runs the app with the new command line.
        /// </summary>
        /// <param name="channelID">
        /// The application's channel ID, normally specified as follows
        ///     {471E0478-01CD-490d-B7B4-258B3ECE4B49}\System\Database
        /// This parameter cannot be null or an empty string.
        /// </param>
        /// <param name="commandLine">
        /// Command-line-style parameter specification for the target app.
        /// </param>
        /// <param name="path">
        /// Path and filename of the executable to use if the plug-in app is not already running.
        /// </param>
        public static void SendData(string channelID, string commandLine, string path)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            IntPtr lpData = IntPtr.Zero;
            try
            {
                formatter.Serialize(stream, commandLine);
                stream.Flush();
                int nChars = (int)stream.Length;
                if (nChars == 0)
                {
                    throw new ArgumentException("Command line not specified");
                }

                byte[] buffer = new byte[nChars];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(buffer, 0, nChars);

                lpData = Marshal.AllocCoTaskMem(nChars);
                Marshal.Copy(buffer, 0, lpData, nChars);

                _windowHandles = null;      // Be sure to clear any prior enumeration first
                if (Win32Helper.EnumWindows(WindowEnum, IntPtr.Zero) != 0)
                {
                    for (int i = 0; i < _windowHandles.Count; i++)
                    {
                        IntPtr handle = _windowHandles[i];
                        if (Win32Helper.GetProp(handle, channelID) != IntPtr.Zero)
                        {
                            COPYDATASTRUCT cds = new COPYDATASTRUCT();
                            cds.cbData = nChars;
                            cds.dwData = IntPtr.Zero;
                            cds.lpData = lpData;
                            Win32Helper.SendMessage(handle, Win32Helper.WM_COPYDATA, IntPtr.Zero, ref cds);
                            return;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(path))
                {
                    Process process = new Process();
                    process.StartInfo.FileName = path;
                    process.StartInfo.Arguments = commandLine;
                    process.Start();
                }
            }
            finally
            {
                stream.Close();
                if (lpData != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(lpData);
                }
            }
        }

        // Used in SendData to find instances of AF Explorer
        private static int WindowEnum(IntPtr hWnd, int lParam)
        {
            if (_windowHandles == null)
            {
                _windowHandles = new List<IntPtr>(528);
            }

            _windowHandles.Add(hWnd);
            return 1;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        internal delegate int EnumWindowsProc(IntPtr hwnd, int lParam);
    }
}
