// Stand-in for the AF server's storage: the file store that every program on this machine shares.
// The folder is named by the environment variable AF_STORE (default: AFStore under the user's home).
// PISystems.xml lists the PI systems and the PI servers (with their PI points); each PI system's
// databases are kept in "<name>.xml", in the same plain XML format that ImportXml/ExportXml use.
// While changes are applied but not checked in, "<name>.checkedin.xml" keeps the state last checked in
// (an empty system for a new store); undo check-out of one database puts back that database alone.
// A save merges what another program stored since this one read the file (objects matched by their IDs).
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

        /// <summary>The PI servers this process has reached for their points (PISDK's Server.Connected).</summary>
        internal static readonly HashSet<string> ConnectedServers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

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
            system.stored = Read(SystemFile(system.Name));
            if (system.stored == null)
                return;
            var import = new AFXmlImport(system, PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.AutoCheckIn | PIImportMode.CreateCategories, null) { Loading = true };
            import.Run(system, system.stored.DocumentElement);
        }

        private static string CheckedInFile(string name)
        {
            return Path.ChangeExtension(SystemFile(name), ".checkedin.xml");
        }

        private static XmlDocument Read(string file)
        {
            if (!File.Exists(file))
                return null;
            var doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        private static void Write(XmlDocument doc, string file)
        {
            using (XmlWriter w = XmlWriter.Create(file, new XmlWriterSettings { Indent = true }))
                doc.Save(w);
        }

        /// <summary>The system in memory as its file holds it.</summary>
        internal static XmlDocument Written(PISystem system)
        {
            var memory = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(memory))
                new AFXmlExport(system, AFXmlExport.StoreMode, null, null, null) { Saving = true }.Run(system, w);
            memory.Position = 0;
            var doc = new XmlDocument();
            doc.Load(memory);
            return doc;
        }

        /// <summary>Writes the system, keeping what other programs stored since this one read it. Applied changes keep
        /// the state last checked in apart; a check-in leaves there only the objects still checked out, as they were.</summary>
        public static void SaveSystem(PISystem system, bool checkIn)
        {
            string file = SystemFile(system.Name), checkedInFile = CheckedInFile(system.Name);
            XmlDocument written = Written(system), stored = Read(file), checkedIn = Read(checkedInFile), before = system.stored;
            system.stored = (XmlDocument)written.Clone();
            if (stored != null)
                Merge(before, written, stored);
            if (!checkIn && checkedIn == null)
            {
                // a new store was checked in empty
                checkedIn = stored ?? (XmlDocument)written.Clone();
                if (stored == null)
                    checkedIn.DocumentElement.IsEmpty = true;
            }
            else if (checkIn && checkedIn != null)
                checkedIn = CheckedInState(written, checkedIn);
            Write(written, file);
            if (checkedIn == null || checkedIn.OuterXml == written.OuterXml)
                File.Delete(checkedInFile);
            else
                Write(checkedIn, checkedInFile);
        }

        /// <summary>The object nodes of a stored system in document order, each keyed by the IDs from the root down.</summary>
        private static List<KeyValuePair<string, XmlElement>> Objects(XmlDocument doc)
        {
            var found = new List<KeyValuePair<string, XmlElement>>();
            if (doc != null)
                AddObjects(doc.DocumentElement, "", found);
            return found;
        }

        private static void AddObjects(XmlElement node, string key, List<KeyValuePair<string, XmlElement>> found)
        {
            foreach (XmlElement child in node.ChildNodes.OfType<XmlElement>().Where(AFXmlImport.IsObject))
            {
                string childKey = key + "/" + child.GetAttribute("ID");
                found.Add(new KeyValuePair<string, XmlElement>(childKey, child));
                AddObjects(child, childKey, found);
            }
        }

        private static Dictionary<string, XmlElement> ByKey(XmlDocument doc)
        {
            return Objects(doc).ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>An object's own settings: its XML attributes and the nodes that are no objects (values, rows).</summary>
        private static string Settings(XmlElement node)
        {
            return string.Concat(node.Attributes.Cast<XmlAttribute>().Select(a => a.OuterXml))
                + string.Concat(node.ChildNodes.OfType<XmlElement>().Where(c => !AFXmlImport.IsObject(c)).Select(c => c.OuterXml));
        }

        private static void CopySettings(XmlElement source, XmlElement node)
        {
            node.Attributes.RemoveAll();
            foreach (XmlAttribute a in source.Attributes)
                node.SetAttribute(a.Name, a.Value);
            foreach (XmlElement c in node.ChildNodes.OfType<XmlElement>().Where(c => !AFXmlImport.IsObject(c)).ToList())
                node.RemoveChild(c);
            foreach (XmlElement c in source.ChildNodes.OfType<XmlElement>().Where(c => !AFXmlImport.IsObject(c)).Reverse())
                node.PrependChild(node.OwnerDocument.ImportNode(c, true));
        }

        /// <summary>Puts into mine what another program stored (theirs) since this one read the store (before): the objects
        /// it added beside the same neighbours, and its changes and deletions of objects that mine left as they were.</summary>
        private static void Merge(XmlDocument before, XmlDocument mine, XmlDocument theirs)
        {
            Dictionary<string, XmlElement> was = ByKey(before), ours = ByKey(mine), other = ByKey(theirs);
            foreach (KeyValuePair<string, XmlElement> pair in Objects(theirs))
            {
                XmlElement old, now, parent, previous;
                was.TryGetValue(pair.Key, out old);
                if (ours.TryGetValue(pair.Key, out now))
                {
                    if (old != null && Settings(pair.Value) != Settings(old) && Settings(now) == Settings(old))
                        CopySettings(pair.Value, now);
                    continue;
                }
                // new in theirs, unless mine deleted it, dropped its parent or holds one of that name
                string parentKey = pair.Key.Substring(0, pair.Key.LastIndexOf('/'));
                parent = mine.DocumentElement;
                if (old != null || (parentKey.Length > 0 && !ours.TryGetValue(parentKey, out parent))
                    || parent.ChildNodes.OfType<XmlElement>().Any(c => c.Name == pair.Value.Name && string.Equals(c.GetAttribute("Name"), pair.Value.GetAttribute("Name"), StringComparison.OrdinalIgnoreCase)))
                    continue;
                XmlElement copy = mine.CreateElement(pair.Value.Name);
                CopySettings(pair.Value, copy);
                var neighbour = pair.Value.SelectSingleNode("preceding-sibling::*[@ID][1]") as XmlElement;
                if (neighbour != null && ours.TryGetValue(parentKey + "/" + neighbour.GetAttribute("ID"), out previous) && previous.ParentNode == parent)
                    parent.InsertAfter(copy, previous);
                else
                    parent.InsertBefore(copy, parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(AFXmlImport.IsObject));
                ours[pair.Key] = copy;
            }
            foreach (KeyValuePair<string, XmlElement> pair in was)
            {
                XmlElement now;
                if (!other.ContainsKey(pair.Key) && ours.TryGetValue(pair.Key, out now) && now.ParentNode != null && Settings(now) == Settings(pair.Value))
                    now.ParentNode.RemoveChild(now);
            }
        }

        /// <summary>The state checked in after a check-in: the one written, with each object still checked out as it was
        /// checked in, or left out when it is new.</summary>
        private static XmlDocument CheckedInState(XmlDocument written, XmlDocument checkedIn)
        {
            var state = (XmlDocument)written.Clone();
            Dictionary<string, XmlElement> was = ByKey(checkedIn);
            foreach (KeyValuePair<string, XmlElement> pair in Objects(state))
            {
                XmlElement old;
                if (pair.Value.GetAttribute("CheckedOut") != "true")
                    continue;
                if (was.TryGetValue(pair.Key, out old))
                    CopySettings(old, pair.Value);
                else
                    pair.Value.ParentNode.RemoveChild(pair.Value);
            }
            return state;
        }

        /// <summary>True while changes are applied to the database but not checked in.</summary>
        public static bool HasAppliedChanges(PISystem system, AFDatabase database)
        {
            XmlDocument checkedIn = Read(CheckedInFile(system.Name));
            return checkedIn != null && !SameDatabase(checkedIn, Read(SystemFile(system.Name)), database.ID.ToString());
        }

        /// <summary>Drops the changes applied since the last check-in: the store holds the checked-in state again,
        /// of the database alone when one is given (the others keep theirs).</summary>
        public static void UndoAppliedChanges(PISystem system, AFDatabase database = null)
        {
            string file = SystemFile(system.Name), checkedInFile = CheckedInFile(system.Name);
            XmlDocument checkedIn = Read(checkedInFile), stored = checkedIn;
            if (checkedIn == null)
                return;
            if (database != null)
            {
                stored = Read(file);
                PutDatabase(checkedIn, stored, database.ID.ToString());
            }
            Write(stored, file);
            if (DatabaseNodes(stored).Concat(DatabaseNodes(checkedIn)).All(n => SameDatabase(stored, checkedIn, n.GetAttribute("ID"))))
                File.Delete(checkedInFile);
        }

        private static IEnumerable<XmlElement> DatabaseNodes(XmlDocument doc)
        {
            return doc == null ? Enumerable.Empty<XmlElement>() : doc.DocumentElement.ChildNodes.OfType<XmlElement>().Where(n => n.Name == "AFDatabase");
        }

        private static XmlElement DatabaseNode(XmlDocument doc, string id)
        {
            return DatabaseNodes(doc).FirstOrDefault(n => n.GetAttribute("ID") == id);
        }

        internal static bool SameDatabase(XmlDocument a, XmlDocument b, string id)
        {
            XmlElement x = DatabaseNode(a, id), y = DatabaseNode(b, id);
            return x == null ? y == null : y != null && x.OuterXml == y.OuterXml;
        }

        /// <summary>Makes a database in one stored system as it is in another: replaced in place, added, or dropped.</summary>
        internal static void PutDatabase(XmlDocument from, XmlDocument into, string id)
        {
            XmlElement source = DatabaseNode(from, id), target = DatabaseNode(into, id);
            if (source != null && target != null)
                into.DocumentElement.ReplaceChild(into.ImportNode(source, true), target);
            else if (source != null)
                into.DocumentElement.AppendChild(into.ImportNode(source, true));
            else if (target != null)
                into.DocumentElement.RemoveChild(target);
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
