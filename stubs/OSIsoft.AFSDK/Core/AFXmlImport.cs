// Stand-in for the XML import of the OSIsoft.AF library: reads the stand-in's own format (see AFXml.cs)
// into the model, honouring PIImportMode, and reports each operation and error to the caller's handler.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF
{
    internal partial class AFXmlImport
    {
        /// <summary>Reading the store's own file: no checks, no events, the check-out state kept.</summary>
        public bool Loading;
        private readonly PISystem system;
        private readonly PIImportMode mode;
        private readonly EventHandler<AFProgressEventArgs> handler;
        private readonly List<AFObject> touched = new List<AFObject>();
        private int operations;
        private bool cancelNext;
        private StoreIndex index;

        public AFXmlImport(PISystem system, PIImportMode mode, EventHandler<AFProgressEventArgs> handler)
        {
            this.system = system;
            this.mode = mode;
            this.handler = handler;
        }

        private bool Has(PIImportMode flag)
        {
            return (mode & flag) != 0;
        }

        private sealed class ImportError : Exception
        {
            public ImportError(string message) : base(message) { }
        }

        public void Run(object target, XmlElement root)
        {
            foreach (XmlElement node in root.ChildNodes.OfType<XmlElement>())
                Import(target, node);
            if (Loading)
                return;
            foreach (AFObject o in touched)
                o.IsCheckedOut = !Has(PIImportMode.AutoCheckIn);
            system.Save(Has(PIImportMode.AutoCheckIn));
            if (index != null)
                AFStore.SaveIndex(index);
        }

        /// <summary>Imports one node into the target; an error goes to the handler, which may stop the import.</summary>
        private void Import(object target, XmlElement node)
        {
            if (cancelNext)
                throw new OperationCanceledException();
            try
            {
                ImportNode(target, node);
            }
            catch (ImportError e)
            {
                if (Loading || handler == null)
                    throw new InvalidOperationException(e.Message);
                var args = new AFProgressEventArgs(AFProgressStatus.Error, operations, e.Message, true);
                handler(system, args);
                cancelNext = args.CancelNext;
                if (args.Cancel)
                    throw new OperationCanceledException(e.Message);
            }
        }

        private void ImportNode(object target, XmlElement node)
        {
            IAFCollection collection = CollectionFor(target, node);
            string name = node.GetAttribute("Name");
            AFObject existing = null;
            Guid id = Guid.Empty;
            if (node.HasAttribute("ID") && !Has(PIImportMode.PasteOperation))
            {
                id = new Guid(node.GetAttribute("ID"));
                existing = collection.Objects.FirstOrDefault(o => o.ID == id);
            }
            if (existing == null)
                existing = collection.Find(name);
            // a database node imported into a database fills that database
            if (collection.ItemType == typeof(AFDatabase) && target is AFDatabase)
                existing = (AFObject)target;

            AFObject obj;
            string action;
            if (existing != null && !(Has(PIImportMode.GenerateUniqueNames) && Has(PIImportMode.AllowCreate) && existing != target))
            {
                if (!Has(PIImportMode.AllowUpdate) && !Loading && existing != target)
                    throw new ImportError(string.Format("'{0}' already exists and updates are not allowed.", existing.GetPath()));
                obj = existing;
                if (obj != target)
                    obj.Name = name;
                action = "Updated";
            }
            else
            {
                if (!Has(PIImportMode.AllowCreate))
                    throw new ImportError(string.Format("'{0}' does not exist in {1} and creation is not allowed.", name, collection.Owner.GetPath()));
                string unique = name;
                for (int i = 1; collection.Find(unique) != null; i++)
                    unique = name + i.ToString(CultureInfo.InvariantCulture);
                obj = collection.CreateAndAdd(unique, node.Name);
                if (id != Guid.Empty && existing == null)
                    obj.ID = id;
                action = "Created";
            }
            try
            {
                ReadProperties(obj, node);
            }
            catch (ImportError)
            {
                if (action == "Created")
                    collection.RemoveObject(obj);
                throw;
            }
            if (node.HasAttribute("Description"))
                obj.Description = node.GetAttribute("Description");
            if (Loading)
                obj.IsCheckedOut = node.GetAttribute("CheckedOut") == "true";
            else
                touched.Add(obj);
            Progress(action + " " + obj.GetPath());

            foreach (XmlElement child in node.ChildNodes.OfType<XmlElement>())
                if (IsObject(child))
                    Import(obj, child);
            var element = obj as AFBaseElement;
            if (element != null)
            {
                element.AddTemplateAttributes();
                // the attributes that the template added refer to PI points too
                AFXmlExport.ForEachObject(element, o =>
                {
                    var attribute = o as AFAttribute;
                    if (attribute != null && !touched.Contains(attribute))
                        CheckPIPoint(attribute.DataReferenceName, attribute.ConfigString);
                });
            }
        }

        /// <summary>True for a node that is an object of the model, false for one of its values or rows.</summary>
        internal static bool IsObject(XmlElement node)
        {
            return node.Name.StartsWith("AF", StringComparison.Ordinal) && node.Name != "AFEnumerationValue";
        }

        private void Progress(string message)
        {
            operations++;
            if (handler != null && !Loading)
                handler(system, new AFProgressEventArgs(AFProgressStatus.InProgress, operations, message, false));
        }

        /// <summary>The collection a node goes to: the target's own, one of its database's, or one named by a flat export's Parent path.</summary>
        private IAFCollection CollectionFor(object target, XmlElement node)
        {
            var targetCollection = target as IAFCollection;
            AFObject owner = targetCollection != null ? targetCollection.Owner : (AFObject)target;
            if (node.HasAttribute("Parent"))
            {
                foreach (string segment in node.GetAttribute("Parent").Split('\\'))
                {
                    AFObject parent = owner.FindChild(segment, '\\');
                    if (parent == null)
                        throw new ImportError(string.Format("'{0}' not found below {1}.", node.GetAttribute("Parent"), owner.GetPath()));
                    owner = parent;
                }
                targetCollection = null;
            }
            if (targetCollection != null && targetCollection.ItemType.Name == node.Name)
                return targetCollection;
            AFDatabase db = owner.Database;
            IAFCollection found = null;
            switch (node.Name)
            {
                case "AFDatabase":
                    found = owner is PISystem ? ((PISystem)owner).Databases : owner is AFDatabase ? owner.PISystem.Databases : null;
                    break;
                case "AFCategory":
                    found = db == null ? null : AFXmlExport.CategoriesOfKind(db, node.GetAttribute("Kind"));
                    break;
                case "AFEnumerationSet":
                    found = db == null ? null : db.EnumerationSets;
                    break;
                case "AFTable":
                    found = db == null ? null : db.Tables;
                    break;
                case "AFElementTemplate":
                    found = db == null ? null : db.ElementTemplates;
                    break;
                default:
                    found = AFXmlExport.Collections(owner).FirstOrDefault(c => c.Holds(node.Name) && !(c is AFCategories));
                    break;
            }
            if (found == null)
                throw new ImportError(string.Format("A {0} cannot be imported into {1}.", node.Name, owner.GetPath()));
            return found;
        }

        private void ReadProperties(AFObject obj, XmlElement node)
        {
            AFDatabase db = obj.Database;
            var element = obj as AFBaseElement;
            if (element != null && node.HasAttribute("Template"))
                element.Template = FindTemplate(db, node.GetAttribute("Template"));
            var template = obj as AFElementTemplate;
            if (template != null && node.HasAttribute("BaseTemplate"))
                template.BaseTemplate = FindTemplate(db, node.GetAttribute("BaseTemplate"));
            if (template != null && node.HasAttribute("InstanceType"))
                template.InstanceType = typeof(AFObject).Assembly.GetType(node.GetAttribute("InstanceType"));
            if (node.HasAttribute("Categories"))
            {
                bool attributeCategory = obj is AFAttribute || obj is AFAttributeTemplate;
                AFCategories categories = AFXmlExport.CategoriesOf(obj);
                foreach (string name in node.GetAttribute("Categories").Split(';'))
                {
                    AFCategories defined = attributeCategory ? db.AttributeCategories : db.ElementCategories;
                    AFCategory category = defined[name];
                    if (category == null)
                    {
                        if (!Has(PIImportMode.CreateCategories))
                            throw new ImportError(string.Format("Category '{0}' not found in {1}.", name, db.GetPath()));
                        category = defined.Add(name);
                        Progress("Created " + category.GetPath());
                    }
                    if (!categories.Contains(category.Name))
                        categories.Add(category);
                }
            }
            var eventFrame = obj as AFEventFrame;
            if (eventFrame != null)
            {
                eventFrame.StartTime = DateTime.Parse(node.GetAttribute("StartTime"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                eventFrame.EndTime = DateTime.Parse(node.GetAttribute("EndTime"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            var attribute = obj as AFAttribute;
            if (attribute != null)
            {
                AFAttributeTemplate fromTemplate = TemplateOf(attribute);
                attribute.Type = ReadType(node, fromTemplate == null ? attribute.Type : fromTemplate.Type);
                if (node.HasAttribute("Value"))
                    attribute.StoredValue = ReadValue(node.GetAttribute("Value"), attribute.Type, obj);
                attribute.DataReferenceName = node.GetAttribute("DataReference");
                attribute.ConfigString = node.GetAttribute("ConfigString");
                if (node.HasAttribute("UOM"))
                    attribute.DefaultUOM = system.UOMDatabase.UOMs[node.GetAttribute("UOM")];
                CheckPIPoint(attribute.DataReferenceName, attribute.ConfigString);
            }
            var attributeTemplate = obj as AFAttributeTemplate;
            if (attributeTemplate != null)
            {
                attributeTemplate.Type = ReadType(node, attributeTemplate.Type);
                attributeTemplate.StoredValue = node.HasAttribute("Value") ? ReadValue(node.GetAttribute("Value"), attributeTemplate.Type, obj) : null;
                attributeTemplate.DataReferenceName = node.GetAttribute("DataReference");
                attributeTemplate.ConfigString = node.GetAttribute("ConfigString");
            }
            var set = obj as AFEnumerationSet;
            if (set != null)
            {
                set.Clear();
                foreach (XmlElement value in node.SelectNodes("AFEnumerationValue"))
                    set.Add(value.GetAttribute("Name"), int.Parse(value.GetAttribute("Value"), CultureInfo.InvariantCulture));
            }
            var table = obj as AFTable;
            if (table != null)
                table.Table = ReadTable(table, node);
            var assetElement = obj as AFElement;
            if (assetElement != null)
                foreach (XmlElement property in node.SelectNodes("ExtendedProperty"))
                {
                    Type type = Type.GetType(property.GetAttribute("Type"), true);
                    var items = property.SelectNodes("Value").OfType<XmlElement>().ToList();
                    Array list = type.IsArray ? Array.CreateInstance(type.GetElementType(), items.Count) : null;
                    for (int i = 0; list != null && i < items.Count; i++)
                        list.SetValue(ReadValue(items[i].InnerText, type.GetElementType(), obj), i);
                    assetElement.ExtendedProperties[property.GetAttribute("Name")] = list ?? ReadValue(property.GetAttribute("Value"), type, obj);
                }
        }

        private AFElementTemplate FindTemplate(AFDatabase db, string name)
        {
            AFElementTemplate template = db.ElementTemplates[name];
            if (template == null)
                throw new ImportError(string.Format("Element template '{0}' not found in {1}.", name, db.GetPath()));
            return template;
        }

        private static Type ReadType(XmlElement node, Type current)
        {
            return node.HasAttribute("Type") ? Type.GetType(node.GetAttribute("Type"), true) : current;
        }

        /// <summary>The template an attribute is made from: its own, or the one of its name in its element's templates.</summary>
        private static AFAttributeTemplate TemplateOf(AFAttribute attribute)
        {
            var element = attribute.Parent as AFBaseElement;
            for (AFElementTemplate t = element == null ? null : element.Template; attribute.Template == null && t != null; t = t.BaseTemplate)
                if (t.AttributeTemplates.Contains(attribute.Name))
                    return t.AttributeTemplates[attribute.Name];
            return attribute.Template;
        }

        /// <summary>Reads a value of the type; a bad one is an error that names the object it is for.</summary>
        private static object ReadValue(string text, Type type, AFObject owner)
        {
            try
            {
                return ConvertValue(text, type, owner);
            }
            catch (FormatException e)
            {
                throw new ImportError(e.Message);
            }
        }

        /// <summary>A value as the type holds it; one that does not convert to it, or does not fit, is refused with the object's path.</summary>
        internal static object ConvertValue(object value, Type type, AFObject owner)
        {
            if (type == null || type == typeof(object) || value == null)
                return value;
            try
            {
                if (type == typeof(DateTime) && value is string)
                    return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw new FormatException(string.Format("{0}: '{1}' is not a valid {2}.", owner.GetPath(), value, type.Name));
            }
        }

        private static DataTable ReadTable(AFTable owner, XmlElement node)
        {
            var table = new DataTable(owner.Name);
            foreach (XmlElement column in node.SelectNodes("Column"))
                table.Columns.Add(column.GetAttribute("Name"), Type.GetType(column.GetAttribute("Type"), true));
            foreach (XmlElement row in node.SelectNodes("Row"))
            {
                var values = row.SelectNodes("Value").OfType<XmlElement>().ToList();
                DataRow dataRow = table.NewRow();
                for (int i = 0; i < values.Count && i < table.Columns.Count; i++)
                    dataRow[i] = values[i].GetAttribute("Null") == "true" ? DBNull.Value : ReadValue(values[i].InnerText, table.Columns[i].DataType, owner);
                table.Rows.Add(dataRow);
            }
            return table;
        }

        /// <summary>A PI point data reference (\\server\tag;options, or tag on the default PI server) must name a known
        /// server, and a point that exists or, with CreateUpdatePIPoint, is created.</summary>
        private void CheckPIPoint(string dataReference, string configString)
        {
            if (Loading || dataReference != "PI Point" || string.IsNullOrEmpty(configString))
                return;
            string reference = configString.Split(';')[0];
            // The server and its points come from the index that AFStore loads, not from a PI Data
            // Archive as in the AF SDK. A point created under CreateUpdatePIPoint is only added to
            // that index's list, and Run saves the index once the whole import has finished.
            if (index == null)
                index = AFStore.LoadIndex();
            string serverName = index.DefaultServer;
            if (reference.StartsWith(@"\\", StringComparison.Ordinal))
            {
                int slash = reference.IndexOf('\\', 2);
                serverName = slash < 0 ? reference.Substring(2) : reference.Substring(2, slash - 2);
                reference = slash < 0 ? "" : reference.Substring(slash + 1);
            }
            StoreServer server = index.FindServer(serverName);
            if (server == null)
            {
                if (system.ConfigStringValidationEnabled)
                    throw new ImportError(string.Format("PI server '{0}' not found.", serverName));
                return;
            }
            AFStore.ConnectedServers.Add(server.Name);
            if (server.Points.Contains(reference, StringComparer.OrdinalIgnoreCase))
                return;
            if (Has(PIImportMode.CreateUpdatePIPoint))
            {
                server.Points.Add(reference);
                Progress(string.Format(@"Created PI point \\{0}\{1}", server.Name, reference));
            }
            else if (system.ConfigStringValidationEnabled)
                throw new ImportError(string.Format(@"PI point \\{0}\{1} not found.", server.Name, reference));
        }
    }
}
