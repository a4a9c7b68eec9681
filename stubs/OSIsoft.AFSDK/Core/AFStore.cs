// Stand-in for the AF server's storage: the file store that every program on this machine shares.
// The folder is named by the environment variable AF_STORE (default: AFStore under the user's home).
// PISystems.xml lists the PI systems and the PI servers (with their PI points); each PI system's
// databases are kept in "<name>.xml", in the same plain XML format that ImportXml/ExportXml use.
// While changes are applied but not checked in, "<name>.checkedin.xml" keeps the state last checked in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace OSIsoft.AF
{
    internal static partial class AFStore
    {
        private static readonly Dictionary<string, PISystem> loadedSystems = new Dictionary<string, PISystem>(StringComparer.OrdinalIgnoreCase);

        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("AF_STORE");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "AFStore");
                Directory.CreateDirectory(folder);
                return Path.GetFullPath(folder);
            }
        }

        private static string IndexFile { get { return Path.Combine(Folder, "PISystems.xml"); } }

        /// <summary>Reads the list of PI systems and PI servers; a new store holds one of each, named after this machine.</summary>
        public static StoreIndex LoadIndex()
        {
            var index = new StoreIndex();
            if (!File.Exists(IndexFile))
            {
                index.Systems.Add(Environment.MachineName);
                index.DefaultSystem = Environment.MachineName;
                index.Servers.Add(new StoreServer { Name = Environment.MachineName, ConnectString = "", ServerType = "PI3" });
                index.DefaultServer = Environment.MachineName;
                SaveIndex(index);
                return index;
            }
            var doc = new XmlDocument();
            doc.Load(IndexFile);
            XmlElement root = doc.DocumentElement;
            index.DefaultSystem = root.GetAttribute("DefaultPISystem");
            index.DefaultServer = root.GetAttribute("DefaultPIServer");
            foreach (XmlElement node in root.SelectNodes("PISystem"))
                index.Systems.Add(node.GetAttribute("Name"));
            foreach (XmlElement node in root.SelectNodes("PIServer"))
            {
                var server = new StoreServer { Name = node.GetAttribute("Name"), ConnectString = node.GetAttribute("ConnectString"), ServerType = node.GetAttribute("ServerType") };
                foreach (XmlElement point in node.SelectNodes("PIPoint"))
                    server.Points.Add(point.GetAttribute("Name"));
                index.Servers.Add(server);
            }
            return index;
        }

        public static void SaveIndex(StoreIndex index)
        {
            using (XmlWriter w = XmlWriter.Create(IndexFile, new XmlWriterSettings { Indent = true }))
            {
                w.WriteStartElement("AFStore");
                w.WriteAttributeString("DefaultPISystem", index.DefaultSystem ?? "");
                w.WriteAttributeString("DefaultPIServer", index.DefaultServer ?? "");
                foreach (string name in index.Systems)
                {
                    w.WriteStartElement("PISystem");
                    w.WriteAttributeString("Name", name);
                    w.WriteEndElement();
                }
                foreach (StoreServer server in index.Servers)
                {
                    w.WriteStartElement("PIServer");
                    w.WriteAttributeString("Name", server.Name);
                    w.WriteAttributeString("ConnectString", server.ConnectString ?? "");
                    w.WriteAttributeString("ServerType", server.ServerType ?? "");
                    foreach (string point in server.Points)
                    {
                        w.WriteStartElement("PIPoint");
                        w.WriteAttributeString("Name", point);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        /// <summary>The one PISystem object of this process for a name in the current store.</summary>
        public static PISystem GetSystem(string name)
        {
            string key = Path.Combine(Folder, name);
            PISystem system;
            if (!loadedSystems.TryGetValue(key, out system))
            {
                system = new PISystem(name);
                loadedSystems[key] = system;
            }
            return system;
        }

        private static string SystemFile(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return Path.Combine(Folder, name + ".xml");
        }

        /// <summary>Replaces the system's databases by those stored in its file.</summary>
        public static void LoadSystem(PISystem system)
        {
            system.databases = new AFDatabases(system);
            string file = SystemFile(system.Name);
            if (!File.Exists(file))
                return;
            var doc = new XmlDocument();
            doc.Load(file);
            var import = new AFXmlImport(system, PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.AutoCheckIn | PIImportMode.CreateCategories, null) { Loading = true };
            import.Run(system, doc.DocumentElement);
        }

        private static string CheckedInFile(string name)
        {
            return Path.ChangeExtension(SystemFile(name), ".checkedin.xml");
        }

        /// <summary>Writes the system. Applied changes keep the state checked in before them apart until checkIn.</summary>
        public static void SaveSystem(PISystem system, bool checkIn)
        {
            string file = SystemFile(system.Name), checkedIn = CheckedInFile(system.Name);
            if (!checkIn && File.Exists(file) && !File.Exists(checkedIn))
                File.Copy(file, checkedIn);
            using (XmlWriter w = XmlWriter.Create(file, new XmlWriterSettings { Indent = true }))
            {
                var export = new AFXmlExport(system, AFXmlExport.StoreMode, null, null, null) { Saving = true };
                export.Run(system, w);
            }
            if (checkIn || (File.Exists(checkedIn) && File.ReadAllBytes(checkedIn).SequenceEqual(File.ReadAllBytes(file))))
                File.Delete(checkedIn);
        }

        /// <summary>True while changes are applied to the system but not checked in.</summary>
        public static bool HasAppliedChanges(PISystem system)
        {
            return File.Exists(CheckedInFile(system.Name));
        }

        /// <summary>Drops the changes applied since the last check-in: the store holds the checked-in state again.</summary>
        public static void UndoAppliedChanges(PISystem system)
        {
            string checkedIn = CheckedInFile(system.Name);
            if (File.Exists(checkedIn))
            {
                File.Copy(checkedIn, SystemFile(system.Name), true);
                File.Delete(checkedIn);
            }
        }

        public static void DeleteSystem(string name)
        {
            File.Delete(SystemFile(name));
            File.Delete(CheckedInFile(name));
            loadedSystems.Remove(Path.Combine(Folder, name));
        }
    }

    internal partial class StoreIndex
    {
        public List<string> Systems = new List<string>();
        public string DefaultSystem;
        public List<StoreServer> Servers = new List<StoreServer>();
        public string DefaultServer;

        public StoreServer FindServer(string name)
        {
            return Servers.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    internal partial class StoreServer
    {
        public string Name;
        public string ConnectString;
        public string ServerType;
        public List<string> Points = new List<string>();
    }
}
