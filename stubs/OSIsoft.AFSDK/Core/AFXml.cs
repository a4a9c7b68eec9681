// Stand-in for the XML import and export of the OSIsoft.AF library (PISystem.ImportXml/ExportXml,
// PIImportMode, PIExportMode, AFProgressEventArgs). The XML is the stand-in's own plain format, also
// used for the store's files: <AF> holding <AFDatabase>, <AFCategory>, <AFEnumerationSet>, <AFTable>,
// <AFElementTemplate>/<AFAttributeTemplate>, <AFElement>/<AFAttribute> and <AFEventFrame> nodes.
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
    /// <summary>
    /// Defines the import and export flags and progress reports, and writes model objects as plain
    /// XML for both ExportXml and the store's saving. An AFXmlExport writes an AF root named after
    /// the PI system. When the root being exported is not a database, the categories, enumeration
    /// sets and templates the exported objects refer to come first, as IncludeCategoriesAndTypes
    /// and AllReferences ask. Each object is then written with its settings and its owned
    /// collections, in the order Collections gives. Within a collection, templates are sorted by
    /// the length of their base chain, so a base comes before the templates built on it. Event
    /// frames wholly outside the start and end times are skipped. Flat mode, which saving ignores,
    /// moves child elements and event frames out of their parent and tags each with its parent's
    /// path.
    /// </summary>
    [Flags]
    public enum PIImportMode
    {
        AllowCreate = 1,
        AllowUpdate = 2,
        AutoCheckIn = 4,
        CreateCategories = 8,
        CreateUpdatePIPoint = 16,
        GenerateUniqueNames = 32,
        PasteOperation = 64,
        Add = 128, Delete = 256, AllowEdit = AllowUpdate, CreateOrUpdatePIPoints = CreateUpdatePIPoint, AddMissingCategories = CreateCategories, CreateIfNotExist = AllowCreate, EditIfExists = AllowUpdate, CreateAndEditIfExists = AllowCreate | AllowUpdate,
    }

    [Flags]
    public enum PIExportMode
    {
        AllReferences = 1,
        NoReferences = 2,
        DefaultValues = 4,
        IncludeCategoriesAndTypes = 8,
        NoUniqueID = 16,
        IncludeSecurity = 32,
        SimplifiedConfigStrings = 64,
        Flat = 128,
        General = 256, IncludeHierarchy = 512, IncludeReferenced = 1024, IncludeTransposed = 2048, AppendUOMs = 4096,
    }

    public enum AFProgressStatus
    {
        InProgress,
        Error,
        Done, Paused, Warning,
    }

    /// <summary>Reported after each object an import or export handles, and on each error.</summary>
    public partial class AFProgressEventArgs : EventArgs
    {
        private readonly string message;

        public AFProgressEventArgs(AFProgressStatus status, int operationsCompleted, string message, bool canContinue)
        {
            Status = status;
            OperationsCompleted = operationsCompleted;
            this.message = message;
            CanContinue = canContinue;
        }

        public AFProgressStatus Status { get; private set; }
        public int OperationsCompleted { get; private set; }
        public bool CanContinue { get; private set; }

        /// <summary>Set by a handler to stop at this error.</summary>
        public bool Cancel { get; set; }

        /// <summary>Set by a handler to stop before the next operation.</summary>
        public bool CancelNext { get; set; }

        public override string ToString()
        {
            return message;
        }
    }

    public partial class PISystem
    {
        /// <summary>Imports the stand-in's XML into a PI system, a database, an object or one of its collections.</summary>
        public void ImportXml(object container, PIImportMode mode, XmlReader reader, EventHandler<AFProgressEventArgs> handler)
        {
            var doc = new XmlDocument();
            doc.Load(reader);
            new AFXmlImport(this, mode, handler).Run(container ?? this, doc.DocumentElement);
        }

        /// <summary>Exports an object or a collection; startTime and endTime (empty: open) limit the event frames.</summary>
        public void ExportXml(object obj, PIExportMode mode, XmlWriter writer, string startTime, string endTime, EventHandler<AFProgressEventArgs> handler)
        {
            new AFXmlExport(this, mode, AFXmlExport.ParseTime(startTime), AFXmlExport.ParseTime(endTime), handler).Run(obj ?? this, writer);
            writer.Flush();
        }
    }

    internal partial class AFXmlExport
    {
        internal const PIExportMode StoreMode = PIExportMode.DefaultValues | PIExportMode.IncludeCategoriesAndTypes;

        public bool Saving;
        private readonly PISystem system;
        private readonly PIExportMode mode;
        private readonly DateTime? start, end;
        private readonly EventHandler<AFProgressEventArgs> handler;
        private int operations;
        private XmlWriter w;

        public AFXmlExport(PISystem system, PIExportMode mode, DateTime? start, DateTime? end, EventHandler<AFProgressEventArgs> handler)
        {
            this.system = system;
            this.mode = mode;
            this.start = start;
            this.end = end;
            this.handler = handler;
        }

        private bool Has(PIExportMode flag)
        {
            return (mode & flag) != 0;
        }

        /// <summary>Reads a PI time string (see AFTime) as UTC; empty is open.</summary>
        internal static DateTime? ParseTime(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? (DateTime?)null : new OSIsoft.AF.Time.AFTime(text).UtcTime;
        }

        internal static string Format(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is double || value is float)
                return string.Format(CultureInfo.InvariantCulture, "{0:R}", value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Calls action on an object and on every object it holds.</summary>
        internal static void ForEachObject(AFObject obj, Action<AFObject> action)
        {
            action(obj);
            foreach (IAFCollection collection in Collections(obj))
                foreach (AFObject child in collection.Objects.ToList())
                    ForEachObject(child, action);
        }

        /// <summary>The collections an object owns, in the order they are written (what is referred to comes first).</summary>
        internal static IEnumerable<IAFCollection> Collections(AFObject obj)
        {
            var system = obj as PISystem;
            if (system != null)
                yield return system.Databases;
            var db = obj as AFDatabase;
            if (db != null)
            {
                yield return db.ElementCategories;
                yield return db.AttributeCategories;
                yield return db.AnalysisCategories;
                yield return db.ReferenceTypeCategories;
                yield return db.TableCategories;
                yield return db.EnumerationSets;
                yield return db.Tables;
                yield return db.ElementTemplates;
                yield return db.ReferenceTypes;
                yield return db.Elements;
                yield return db.EventFrames;
            }
            var template = obj as AFElementTemplate;
            if (template != null)
                yield return template.AttributeTemplates;
            var attributeTemplate = obj as AFAttributeTemplate;
            if (attributeTemplate != null)
                yield return attributeTemplate.AttributeTemplates;
            var baseElement = obj as AFBaseElement;
            if (baseElement != null)
                yield return baseElement.Attributes;
            var attribute = obj as AFAttribute;
            if (attribute != null)
                yield return attribute.Attributes;
            var element = obj as AFElement;
            if (element != null)
                yield return element.Elements;
            var eventFrame = obj as AFEventFrame;
            if (eventFrame != null)
                yield return eventFrame.EventFrames;
        }

        public void Run(object target, XmlWriter writer)
        {
            w = writer;
            var collection = target as IAFCollection;
            List<AFObject> roots = collection != null ? collection.Objects.ToList() : new List<AFObject> { (AFObject)target };
            w.WriteStartElement("AF");
            w.WriteAttributeString("PISystem", system.Name);
            AFDatabase db = roots.Select(r => r.Database).FirstOrDefault(d => d != null);
            if (db != null && !(target is AFDatabase))
            {
                // what the exported objects refer to, defined ahead of them
                var written = new HashSet<AFObject>();
                if (Has(PIExportMode.IncludeCategoriesAndTypes))
                    foreach (AFObject o in db.ElementCategories.Concat<AFObject>(db.AttributeCategories).Concat(db.EnumerationSets))
                        WriteReference(o, written);
                if (Has(PIExportMode.AllReferences))
                    foreach (AFObject root in roots)
                        ForEachObject(root, o => WriteReferences(o, written));
            }
            foreach (AFObject root in roots)
                WriteObject(root, null);
            w.WriteEndElement();
        }

        private void WriteReferences(AFObject o, HashSet<AFObject> written)
        {
            var element = o as AFBaseElement;
            if (element != null)
                for (AFElementTemplate t = element.Template; t != null; t = t.BaseTemplate)
                    WriteReferences(t, written);
            foreach (AFCategory category in CategoriesOf(o) ?? Enumerable.Empty<AFCategory>())
                WriteReference(category, written);
            var template = o as AFElementTemplate;
            if (template != null)
            {
                if (template.BaseTemplate != null)
                    WriteReferences(template.BaseTemplate, written);
                ForEachObject(template, a => { if (a != template) WriteReferences(a, written); });
                WriteReference(template, written);
            }
        }

        private void WriteReference(AFObject o, HashSet<AFObject> written)
        {
            if (written.Add(o))
                WriteObject(o, null);
        }

        /// <summary>A database's category list of the kind the store names (element categories when none).</summary>
        internal static AFCategories CategoriesOfKind(AFDatabase db, string kind)
        {
            AFIdentity identity;
            AFCategories categories;
            return Enum.TryParse(kind + "Category", out identity) && AFCsv.CategoryLists(db).TryGetValue(identity, out categories) ? categories : db.ElementCategories;
        }

        internal static AFCategories CategoriesOf(AFObject o)
        {
            if (o is AFBaseElement) return ((AFBaseElement)o).Categories;
            if (o is AFAttribute) return ((AFAttribute)o).Categories;
            if (o is AFElementTemplate) return ((AFElementTemplate)o).Categories;
            if (o is AFAttributeTemplate) return ((AFAttributeTemplate)o).Categories;
            return null;
        }

        /// <summary>How many base templates a template has, so that a base is written (and read back) first.</summary>
        private static int BaseDepth(AFObject o)
        {
            int depth = 0;
            var template = o as AFElementTemplate;
            for (AFElementTemplate t = template == null ? null : template.BaseTemplate; t != null; t = t.BaseTemplate)
                depth++;
            return depth;
        }

        internal static string Tag(AFObject o)
        {
            return o is PISystem ? "PISystem" : o.GetType().Name;
        }

        /// <summary>Writes an object with what it holds; flatParent is the path of its parent below the export root when flat.</summary>
        private void WriteObject(AFObject o, string flatParent)
        {
            var eventFrame = o as AFEventFrame;
            if (eventFrame != null && ((start.HasValue && new OSIsoft.AF.Time.AFTime(eventFrame.EndTime).UtcTime < start.Value) || (end.HasValue && new OSIsoft.AF.Time.AFTime(eventFrame.StartTime).UtcTime > end.Value)))
                return;
            bool flat = Has(PIExportMode.Flat) && !Saving;
            var later = new List<AFObject>();
            if (!(o is PISystem))
            {
                w.WriteStartElement(Tag(o));
                w.WriteAttributeString("Name", o.Name);
                if (!Has(PIExportMode.NoUniqueID))
                    w.WriteAttributeString("ID", o.ID.ToString());
                if (o.Description.Length > 0)
                    w.WriteAttributeString("Description", o.Description);
                if (flatParent != null)
                    w.WriteAttributeString("Parent", flatParent);
                if (Saving && o.IsCheckedOut)
                    w.WriteAttributeString("CheckedOut", "true");
                WriteProperties(o);
            }
            foreach (IAFCollection collection in Collections(o))
                foreach (AFObject child in collection.Objects.OrderBy(BaseDepth))
                {
                    if (flat && (child is AFElement || child is AFEventFrame) && !(o is AFDatabase))
                        later.Add(child);
                    else
                        WriteObject(child, null);
                }
            if (!(o is PISystem))
                w.WriteEndElement();
            operations++;
            if (handler != null)
                handler(system, new AFProgressEventArgs(AFProgressStatus.InProgress, operations, "Exported " + o.GetPath(), false));
            string path = flatParent == null ? o.Name : flatParent + @"\" + o.Name;
            foreach (AFObject child in later)
                WriteObject(child, path);
        }

        private void WriteProperties(AFObject o)
        {
            var category = o as AFCategory;
            string kind = category == null || !(category.Parent is AFDatabase) ? null
                : new[] { "Attribute", "Analysis", "ReferenceType", "Table" }.FirstOrDefault(k => CategoriesOfKind((AFDatabase)category.Parent, k).Contains(category));
            if (kind != null)
                w.WriteAttributeString("Kind", kind);
            AFCategories categories = CategoriesOf(o);
            if (categories != null && categories.Count > 0 && !Has(PIExportMode.NoReferences))
                w.WriteAttributeString("Categories", string.Join(";", categories.Select(c => c.Name)));
            var element = o as AFBaseElement;
            if (element != null && element.Template != null && !Has(PIExportMode.NoReferences))
                w.WriteAttributeString("Template", element.Template.Name);
            var template = o as AFElementTemplate;
            if (template != null && template.BaseTemplate != null)
                w.WriteAttributeString("BaseTemplate", template.BaseTemplate.Name);
            if (template != null && template.InstanceType != typeof(AFElement))
                w.WriteAttributeString("InstanceType", template.InstanceType.FullName);
            var eventFrame = o as AFEventFrame;
            if (eventFrame != null)
            {
                w.WriteAttributeString("StartTime", Format(eventFrame.StartTime));
                w.WriteAttributeString("EndTime", Format(eventFrame.EndTime));
            }
            var attribute = o as AFAttribute;
            if (attribute != null)
            {
                object templateValue = attribute.Template == null ? null : attribute.Template.StoredValue;
                bool writeValue = attribute.Template == null || Has(PIExportMode.DefaultValues) || !Equals(attribute.StoredValue, templateValue);
                WriteValue(attribute.Type, writeValue ? attribute.StoredValue : null, attribute.DataReferenceName, attribute.ConfigString);
                if (attribute.DefaultUOM != null)
                    w.WriteAttributeString("UOM", attribute.DefaultUOM.Name);
            }
            var attributeTemplate = o as AFAttributeTemplate;
            if (attributeTemplate != null)
                WriteValue(attributeTemplate.Type, attributeTemplate.StoredValue, attributeTemplate.DataReferenceName, attributeTemplate.ConfigString);
            var set = o as AFEnumerationSet;
            if (set != null)
                foreach (AFEnumerationValue value in set)
                {
                    w.WriteStartElement("AFEnumerationValue");
                    w.WriteAttributeString("Name", value.Name);
                    w.WriteAttributeString("Value", Format(value.Value));
                    w.WriteEndElement();
                }
            var table = o as AFTable;
            if (table != null)
                WriteTable(table.Table);
            var assetElement = o as AFElement;
            if (assetElement != null)
                foreach (KeyValuePair<string, object> property in assetElement.ExtendedProperties)
                {
                    // a list keeps one Value node for each item
                    w.WriteStartElement("ExtendedProperty");
                    w.WriteAttributeString("Name", property.Key);
                    w.WriteAttributeString("Type", property.Value.GetType().FullName);
                    if (property.Value is Array)
                        foreach (object item in (Array)property.Value)
                            w.WriteElementString("Value", Format(item));
                    else
                        w.WriteAttributeString("Value", Format(property.Value));
                    w.WriteEndElement();
                }
        }

        private void WriteValue(Type type, object value, string dataReference, string configString)
        {
            w.WriteAttributeString("Type", (type ?? typeof(object)).FullName);
            if (value != null)
                w.WriteAttributeString("Value", Format(value));
            if (!string.IsNullOrEmpty(dataReference))
                w.WriteAttributeString("DataReference", dataReference);
            if (!string.IsNullOrEmpty(configString))
            {
                // the simplified form leaves out the options after the first ';'
                if (Has(PIExportMode.SimplifiedConfigStrings) && configString.Contains(";"))
                    configString = configString.Substring(0, configString.IndexOf(';'));
                w.WriteAttributeString("ConfigString", configString);
            }
        }

        private void WriteTable(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
            {
                w.WriteStartElement("Column");
                w.WriteAttributeString("Name", column.ColumnName);
                w.WriteAttributeString("Type", column.DataType.FullName);
                w.WriteEndElement();
            }
            foreach (DataRow row in table.Rows)
            {
                w.WriteStartElement("Row");
                foreach (object value in row.ItemArray)
                {
                    w.WriteStartElement("Value");
                    if (value == DBNull.Value)
                        w.WriteAttributeString("Null", "true");
                    else
                        w.WriteString(Format(value));
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }
    }
}
