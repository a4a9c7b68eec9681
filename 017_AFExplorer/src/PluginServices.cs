/*
 * Finds Explorer plug-ins in AFPlugIn*.dll files of a folder, checks each file's signature before
 * loading it, and records every public concrete AFExplorerPlugIn subclass so that it can be
 * created later. FindPlugins resets the static plugins and hiddenTypes lists, then verifies and
 * loads each file. It hands each assembly to ExamineAssembly, which fills both lists. Afterwards,
 * plug-ins named by an AFHidesAttribute are dropped. CreateInstance loads a recorded assembly
 * again, creates the type by name, and passes it the leftover hidden names, so it depends on
 * FindPlugins having run first. A file that fails verification can still load if its name and
 * SHA-256 checksum match an entry in the legacy list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using OSIsoft.AF;
using OSIsoft.AF.UI.AFExplorer;

namespace AFExplorer
{
    public static class PluginServices
    {
        /// <summary>
        /// This class only stores and returns this value; nothing here sets it.
        /// </summary>
        private static AFExplorerPlugIn activePlugIn;
        /// <summary>
        /// Rebuilt by each FindPlugins call, and null when no plug-in was found.
        /// </summary>
        private static List<AvailablePlugin> plugins;
        /// <summary>
        /// Holds class names collected from AFHidesAttribute. After FindPlugins it holds only the
        /// names that matched no found plug-in, or null if none remain.
        /// </summary>
        private static StringCollection hiddenTypes;

        /// <summary>
        /// Lists files accepted without a valid signature. Each entry pairs a file-name suffix with
        /// the 32-byte SHA-256 values that the file's contents may hash to.
        /// </summary>
        private static LegacyPlugInInfo[] trustedLegacyPlugIns = new LegacyPlugInInfo[]
        {
            new LegacyPlugInInfo("AFPlugInNotifications.dll", new List<byte[]>()
            {
                new byte[] {0x39, 0x34, 0xF6, 0xF2, 0xFA, 0xEE, 0xF3, 0x3E, 0x51, 0xD6, 0x8F, 0x3B, 0x9D, 0xA1, 0xC2, 0x66, 0xF8, 0xD1, 0x1E, 0xE4, 0x6A, 0xE6, 0xBA, 0x5A, 0x79, 0x78, 0x0F, 0x2F,0x07, 0x4A, 0xD1, 0xE4},
                new byte[] {0x5A, 0xC2, 0x00, 0x94, 0x2F, 0x79, 0x91, 0xF9, 0x16, 0x52, 0x43, 0xF0, 0x3C, 0x53, 0xCB, 0xE0, 0x90, 0x1C, 0x46, 0xDD, 0x28, 0x3E, 0xD9, 0xE0, 0xB9, 0x08, 0x2C, 0xC0, 0x14, 0xCF, 0x8E, 0x3B},
                new byte[] {0x6C, 0x83, 0x60, 0x5C, 0x36, 0xAC, 0xA8, 0x1E, 0xE9, 0x9D, 0x28, 0xC4, 0xEF, 0x54, 0x43, 0x93, 0x4A, 0x08, 0xF6, 0xBD, 0x53, 0xC8, 0xCD, 0x3D, 0x15, 0x60, 0x80, 0x00,0x46, 0xF2, 0x24, 0xF2},
                new byte[] {0xA4, 0xCA, 0xBD, 0xF8, 0x95, 0x79, 0x24, 0x9C, 0x90, 0x63, 0xE9, 0x8A, 0x7E, 0x50, 0xE6, 0xFE, 0x9B, 0x49, 0x2D, 0xC3, 0x2B, 0xED, 0xED, 0x77, 0x69, 0x51, 0x7E, 0x26,0x80, 0x94, 0x7C, 0xFC},
                new byte[] {0xB0, 0xF0, 0xF4, 0xE1, 0xC9, 0x9A, 0x1A, 0x01, 0x50, 0xB3, 0x50, 0xEE, 0x98, 0x35, 0x6B, 0xF9, 0x8F, 0x52, 0x96, 0x14, 0x9C, 0x5A, 0xCE, 0x44, 0x4F, 0x4F, 0x47, 0x1B,0x1A, 0x55, 0x49, 0xFA}
            }),
            new LegacyPlugInInfo("AFPlugInMyPI.dll", new List<byte[]>()
            {
                new byte[] {0x62, 0xEC, 0x57, 0x6D, 0x5D, 0xE7, 0x6C, 0x0E, 0xD3, 0xBE, 0x36, 0xB8, 0x24, 0xC1, 0x5D, 0x0B, 0xCC, 0x35, 0xFE, 0xB8, 0x72, 0xDD, 0x31, 0x21, 0x0F, 0x18, 0x05, 0x19,0xFD, 0x05, 0xC9, 0x3E},
                new byte[] {0x73, 0x2E, 0xB3, 0xDC, 0x90, 0x81, 0x92, 0x9B, 0x7A, 0x0C, 0x78, 0xE7, 0x75, 0xD5, 0x68, 0x47, 0x05, 0x70, 0x93, 0x62, 0xD6, 0x3F, 0x86, 0x11, 0x63, 0xE2, 0x43, 0xE6,0x0F, 0x18, 0xF3, 0x2A},
                new byte[] {0xB9, 0xB9, 0xDD, 0x36, 0xBF, 0x7F, 0x58, 0x4E, 0xD9, 0x17, 0xAB, 0x29, 0xF0, 0x4C, 0x50, 0xB2, 0xFA, 0xAC, 0x5E, 0x65, 0x12, 0xC3, 0x39, 0x61, 0x0C, 0xD8, 0xEE, 0xD7,0x4E, 0x19, 0xD7, 0xF3},
                new byte[] {0x37, 0xD2, 0x5E, 0x0C, 0xF9, 0x7E, 0x6F, 0x53, 0x96, 0x24, 0x36, 0x54, 0x61, 0x08, 0x5C, 0x2C, 0x45, 0x79, 0x22, 0x45, 0x8F, 0xA7, 0x81, 0xB4, 0x76, 0x47, 0x7D, 0xAD,0x5F, 0xB1, 0x25, 0x7F},
                new byte[] {0x9D, 0xEF, 0xBC, 0x21, 0xF5, 0x54, 0x53, 0xE0, 0xBB, 0x74, 0x90, 0x3E, 0xA8, 0xF6, 0xB0, 0xA0, 0x7F, 0xB9, 0x28, 0x22, 0x2A, 0x6D, 0x5B, 0x03, 0x44, 0x7B, 0x59, 0xFD,0x4B, 0xA7, 0x06, 0x79}
            }),
        };

        private struct LegacyPlugInInfo
        {
            public string FileName;
            public List<byte[]> CheckSums;


            public LegacyPlugInInfo(string fileName, List<byte[]> checkSums)
            {
                FileName = fileName;
                CheckSums = checkSums;
            }
        }

        /// <summary>
        /// Describes a found plug-in with enough detail for CreateInstance to load its assembly and
        /// create the type again.
        /// </summary>
        internal struct AvailablePlugin
        {
            public string AssemblyPath;
            public string ClassName;
            public string Version;
            public string PluginName;
            public Image PlugInImage;	// for use as a logo.
            /// <summary>
            /// Time from the start of the file's verification, or from the previous plug-in in the
            /// same assembly, until this entry was built.
            /// </summary>
            public TimeSpan AssemblyLoadTime;
        }

        /// <summary>
        /// Returns null rather than an empty list when no plug-in survives. Each file is handled in
        /// its own try block, so a failed check, load or type scan skips only that file. Such a
        /// failure is traced only when boolVerbose is set.
        /// </summary>
        internal static List<AvailablePlugin> FindPlugins(string strPath, bool boolVerbose)
        {
            plugins = new List<AvailablePlugin>();
            hiddenTypes = new StringCollection();

            int intIndex = 0;
			if (boolVerbose) { Trace.WriteLine("Searching local directory for .DLL files."); }
            // Only the folder itself is searched, not its subfolders. The order of the returned
            // entries decides which plug-in wins when two share a name.
            string[] fileList = Directory.GetFileSystemEntries(strPath, "AFPlugIn*.dll");
            intIndex = 0;
            Assembly objDLL;

            // The registry value PlugInVerifyLevel can set the level by enum name. A value that
            // does not parse leaves Valid in place.
            AFVerifySignatureLevel level = AFVerifySignatureLevel.Valid;
            string levelString = Program.GetRegistryString("PlugInVerifyLevel", null);
            if (string.IsNullOrEmpty(levelString) == false)
            {
                try
                {
                    level = (AFVerifySignatureLevel)Enum.Parse(typeof(AFVerifySignatureLevel), levelString);
                }
                catch{}
            }

            IList<string> trustedProviders = Program.GetTrustedProviders();

            intIndex = 0;
            while (intIndex < fileList.Length)
            {
                string thefile = fileList[intIndex];
                try
                {
                    DateTime startTime = DateTime.UtcNow;
                    if (boolVerbose)
                    {
                        Trace.WriteLine("Validating assembly " + thefile);
                    }
                    // A file that fails the check is accepted only through the legacy list.
                    // Otherwise the FileLoadException thrown below is caught, and the file is
                    // skipped.
                    if (AFSecurity.VerifySignature(fileList[intIndex], level, trustedProviders) == false)
                    {
                        bool found = false;
                        // Legacy plug-ins were not Authenticode signed, but we want to load them anyway.
                        // Because these are really old assemblies, we really shouldn't have to keep this list in sync with PI releases
                        foreach (LegacyPlugInInfo pInfo in trustedLegacyPlugIns)
                        {
                            // Only the first legacy entry whose name ends the path is examined.
                            // The break after the inner loop ends the search there, whether or not
                            // a checksum matched.
                            if (thefile.EndsWith(pInfo.FileName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Now compute the CheckSum and verify intigrity
                                byte[] checksum = GetChecksum(thefile);
                                foreach (byte[] knowChecksum in pInfo.CheckSums)
                                {
                                    // A candidate matches only if it has the same length and every
                                    // byte is equal. found drops back to false at the first
                                    // differing byte, so the next candidate is judged from
                                    // scratch.
                                    if (checksum.Length == knowChecksum.Length)
                                    {
                                        found = true;
                                        for (int byteCount = 0; byteCount < checksum.Length; byteCount++)
                                        {
                                            if (checksum[byteCount] != knowChecksum[byteCount])
                                            {
                                                found = false;
                                                break;
                                            }
                                        }
                                    }
                                    if (found)
                                    {
                                        break;
                                    }
                                }
                                break;
                            }
                        }

                        if (found == false)
                        {
                            throw new System.IO.FileLoadException(Properties.Resources.ERR_VerifySignatureFailed, thefile);
                        }
                    }
                    if (boolVerbose)
                    {
                        Trace.WriteLine("Loading assembly " + thefile);
                    }
                    objDLL = Assembly.LoadFrom(thefile);
                    if (boolVerbose)
                    {
                        Trace.WriteLine("Examining assembly " + thefile);
                    }
                    // startTime was taken before verification, so the first plug-in's load time
                    // includes signature checking and assembly loading.
                    ExamineAssembly(objDLL, startTime, boolVerbose);
                }
                catch (Exception)
                {
					if (boolVerbose) { Trace.WriteLine( "Error loading plug-in"+thefile); }
                }
                intIndex++;
            }

			if (boolVerbose) { Trace.WriteLine("Returning all plug-ins found to the host."); }

            // Each hidden name removes the first plug-in whose ClassName matches it, ignoring
            // case, and the name itself is removed as well. Stepping intIndex back keeps the
            // following name from being skipped after RemoveAt. Example: with {A, B} where only B
            // matches, B and its plug-in are removed and {A} remains.
            if (hiddenTypes.Count > 0)
            {
                for (intIndex = 0; intIndex < hiddenTypes.Count; intIndex++)
                {
                    string name = hiddenTypes[intIndex];
                    for (int i = 0; i < plugins.Count; i++)
                    {
                        if (String.Equals(name, plugins[i].ClassName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            plugins.RemoveAt(i);
                            hiddenTypes.RemoveAt(intIndex);
                            intIndex--;
                            break;
                        }
                    }
                }
            }
            // Empty results become null, so callers of FindPlugins, PlugIns and HiddenTypes must
            // handle null.
            if (plugins.Count <= 0) { plugins = null; }
            if (hiddenTypes.Count <= 0) { hiddenTypes = null; }
            return plugins;
        }

        /// <summary>
        /// Hashes the whole file contents with SHA-256, for comparison against the legacy list.
        /// </summary>
        private static byte[] GetChecksum(string fileName)
        {
            // Validate legacy plug-in
            using (var stream = File.OpenRead(fileName))
            {
                var sha = new SHA256Managed();
                return sha.ComputeHash(stream);
            }
        }

        /// <summary>
        /// Makes two checks on each type. Any concrete subclass of the Explorer, navigator or
        /// palette plug-in base adds the HidesType of its first AFHidesAttribute. Only public
        /// concrete AFExplorerPlugIn subclasses become entries. An exception from GetTypes reaches
        /// FindPlugins, and the whole file is skipped.
        /// </summary>
        private static void ExamineAssembly(Assembly objDLL, DateTime startTime, bool boolVerbose)
        {
            foreach (Type objType in objDLL.GetTypes())
            {
                if (objType.IsAbstract == false)
                {
                    if (objType.IsSubclassOf(typeof(AFExplorerPlugIn)) 
                        || objType.IsSubclassOf(typeof(AFNavigatorPlugIn))
                        || objType.IsSubclassOf(typeof(AFPalettePlugIn)))
                    {
                        object[] hideAttributes = objType.GetCustomAttributes(typeof(AFHidesAttribute), false);
                        if ((hideAttributes != null) && (hideAttributes.Length > 0))
                        {
                            AFHidesAttribute hideAttribute = (AFHidesAttribute)hideAttributes[0];
                            hiddenTypes.Add(hideAttribute.HidesType);
                        }
                    }
                }
                if (objType.IsPublic == true && objType.IsAbstract == false &&
                    objType.IsSubclassOf(typeof (AFExplorerPlugIn)))
                {
                    AvailablePlugin newPlugin = new AvailablePlugin();
                    newPlugin.AssemblyPath = objDLL.Location;
                    newPlugin.ClassName = objType.FullName;
                    AssemblyName name = objDLL.GetName();
                    Version version = name.Version;
                    // This is the assembly's version, so every plug-in type in the same file
                    // reports the same value.
                    newPlugin.Version = version.ToString();
					if (boolVerbose) { Trace.WriteLine("Found plug-in " + name.Name + " version " + version.ToString() + " type " + objType.FullName); }
                    try
                    {
                        // The first DescriptionAttribute declared on the type itself supplies the
                        // display name; without one, the short type name is used. That name is
                        // also the key for duplicate detection below, and it stays null if the
                        // lookup throws.
                        object[] attributes = objType.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        if ((attributes != null) && (attributes.Length > 0))
                        {
                            DescriptionAttribute dAttribute = (DescriptionAttribute)attributes[0];
                            newPlugin.PluginName = dAttribute.Description;
                        }
                        else
                        {
                            newPlugin.PluginName = objType.Name;
                        }
                    }
                    catch (Exception)
                    {
                        // squelch
                    }
                    try
                    {
                        // The bitmap lookup also searches base classes, since inherit is true. Any
                        // failure leaves PlugInImage null.
                        object[] attributes = objType.GetCustomAttributes(typeof(System.Drawing.ToolboxBitmapAttribute), true);
                        if ((attributes != null) && (attributes.Length > 0))
                        {
                            ToolboxBitmapAttribute bmpAttribute = attributes[0] as ToolboxBitmapAttribute;
                            if (bmpAttribute != null)
                            {
                                newPlugin.PlugInImage = bmpAttribute.GetImage(objType);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // squelch
                    }

                    // Measured from startTime, which is then reset. Two plug-ins in one file might
                    // record 40 ms for the first, including verification and loading, and 2 ms for
                    // the second.
                    newPlugin.AssemblyLoadTime = new TimeSpan(DateTime.UtcNow.Ticks - startTime.Ticks);
                    startTime = DateTime.UtcNow;

                    // A plug-in whose PluginName equals one already found, compared
                    // case-sensitively, is dropped. The earliest file in directory order therefore
                    // wins.
                    bool isdup = false;

                    foreach (AvailablePlugin existingPlugin in plugins)
                    {
                        isdup = existingPlugin.PluginName == newPlugin.PluginName;
                        if (isdup)
                        {
                            break;
                        }
                    }

                    if (!isdup)
                    {
                        plugins.Add(newPlugin);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null if the assembly cannot load, if the type cannot be created, or if it is not
        /// an AFExplorerPlugIn. The assembly is loaded from the stored path, so the file must still
        /// exist there. HiddenTypes is passed only when names remain after FindPlugins.
        /// </summary>
        internal static AFExplorerPlugIn CreateInstance(AvailablePlugin plugin)
        {
            Assembly objDLL;
            AFExplorerPlugIn objPlugIn = null;
            try
            {
                objDLL = Assembly.LoadFrom(plugin.AssemblyPath);
                objPlugIn = objDLL.CreateInstance(plugin.ClassName) as AFExplorerPlugIn;
                if ((hiddenTypes != null) && (objPlugIn != null))
                {
                    objPlugIn.HiddenTypes = hiddenTypes;
                }
            }
            catch (Exception)
            {
                // squelch
                return null;
            }
            return objPlugIn;
        }

        public static AFExplorerPlugIn ActivePlugIn
        {
            set { activePlugIn = value; }
            get { return activePlugIn; }
        }

        /// <summary>
        /// Both PlugIns and HiddenTypes reflect the most recent FindPlugins call, and either may be
        /// null.
        /// </summary>
        internal static List<AvailablePlugin> PlugIns { get { return plugins; } }

        public static StringCollection HiddenTypes
        {
            get { return hiddenTypes; }
        }
    }
}
