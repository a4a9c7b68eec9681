// Stand-in parts of the OSIsoft.AF library that only the spreadsheet add-in (013) uses: CSV columns
// and the CSV export and import of a PI system, run on the AF stand-in's model. A row is one object:
// its selection mark, parent's path, name, object type (AFIdentity name), description, template (or
// base template), categories and, for attributes, value, data reference and config string. Rows are
// matched by parent path and name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF
{
    /// <summary>
    /// This stub's PISystemFeatures has only EventFrames, while the AF SDK enum lists many more
    /// server features.
    /// </summary>
    public enum PISystemFeatures { EventFrames }

    public class StringList : List<string>
    {
    }

    /// <summary>A column of the CSV import and export: its header and the object type it belongs to.</summary>
    public class AFCsvColumn
    {
        public AFCsvColumn(bool required, string abbreviation, string name, string description, Type objType, Type valueType)
        {
            IsRequired = required;
            ShortName = string.IsNullOrEmpty(abbreviation) ? name : abbreviation;
            Name = name ?? "";
            Description = description;
            ObjType = objType;
            DataType = valueType;
        }

        public bool IsRequired { get; private set; }
        public string ShortName { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public Type ObjType { get; private set; }
        public Type DataType { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as AFCsvColumn;
            return other != null && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Name.ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class AFCsvColumns : List<AFCsvColumn>
    {
        public AFCsvColumns()
        {
            ExtraTypes = new List<Type>();
        }

        public AFCsvColumns(IEnumerable<AFCsvColumn> columns) : this()
        {
            AddRange(columns);
        }

        /// <summary>The column of that header, or null.</summary>
        public AFCsvColumn this[string name]
        {
            get { return this.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        /// <summary>Object types beside the main one whose rows the export also writes.</summary>
        public IList<Type> ExtraTypes { get; private set; }

        /// <summary>The object types of the columns, in order, as a new list.</summary>
        public IList<Type> Types
        {
            get { return this.Select(c => c.ObjType).Concat(ExtraTypes).Where(t => t != null).Distinct().ToList(); }
        }

        public IList<string> Headers
        {
            get { return this.Select(c => c.Name).ToList(); }
        }

        /// <summary>The columns of that type: a column of all objects when it applies to the type, else a column of the type or of one it derives from.</summary>
        public AFCsvColumns FindCsvColumnsByType(Type type)
        {
            return new AFCsvColumns(this.Where(c => c.ObjType == typeof(AFObject) ? AFCsv.Applies(c.Name, type) : type != null && c.ObjType.IsAssignableFrom(type)));
        }

        public AFCsvColumns FindCsvColumnsByIdentity(AFIdentity identity)
        {
            return FindCsvColumnsByType(AFCsv.TypeOf(identity));
        }

        public AFCsvColumns GetRequiredCsvColumns()
        {
            return new AFCsvColumns(this.Where(c => c.IsRequired));
        }
    }

    /// <summary>The stand-in's CSV columns and the rows of its objects.</summary>
    internal static class AFCsv
    {
        public const string Selected = "Selected(x)", Parent = "Parent", Name = "Name", ObjectType = "ObjectType", NewName = "NewName",
            Description = "Description", Template = "Template", BaseTemplate = "BaseTemplate", Categories = "Categories", UniqueID = "UniqueID",
            Value = "AttributeValue", DataReference = "AttributeDataReference", ConfigString = "AttributeConfigString", ResetToTemplate = "<Reset to template>";

        private static readonly Type[] Any = { typeof(AFObject) }, Valued = { typeof(AFAttribute), typeof(AFAttributeTemplate) };

        /// <summary>The columns in order, each with the object types it applies to; the first four are required.</summary>
        private static readonly KeyValuePair<string, Type[]>[] columns =
        {
            Column(Selected, Any), Column(Parent, Any), Column(Name, Any), Column(ObjectType, Any),
            Column(NewName, Any), Column(Description, Any), Column(UniqueID, Any),
            Column(Template, typeof(AFBaseElement)), Column(BaseTemplate, typeof(AFElementTemplate)),
            Column(Categories, typeof(AFBaseElement), typeof(AFElementTemplate), typeof(AFAttribute), typeof(AFAttributeTemplate)),
            Column(Value, Valued), Column(DataReference, Valued), Column(ConfigString, Valued),
        };

        private static KeyValuePair<string, Type[]> Column(string name, params Type[] types)
        {
            return new KeyValuePair<string, Type[]>(name, types);
        }

        /// <summary>Whether a column applies to objects of a type; a column the stand-in does not know applies to all.</summary>
        public static bool Applies(string column, Type type)
        {
            return columns.Where(c => c.Key == column).Select(c => c.Value.Any(t => t.IsAssignableFrom(type ?? typeof(AFObject)))).DefaultIfEmpty(true).First();
        }

        private static readonly Dictionary<AFIdentity, Type> types = new Dictionary<AFIdentity, Type>
        {
            { AFIdentity.Element, typeof(AFElement) }, { AFIdentity.Attribute, typeof(AFAttribute) },
            { AFIdentity.ElementTemplate, typeof(AFElementTemplate) }, { AFIdentity.AttributeTemplate, typeof(AFAttributeTemplate) },
            { AFIdentity.Category, typeof(AFCategory) }, { AFIdentity.EnumerationSet, typeof(AFEnumerationSet) },
            { AFIdentity.ReferenceType, typeof(AFReferenceType) }, { AFIdentity.EventFrame, typeof(AFEventFrame) },
            { AFIdentity.Transfer, typeof(AFTransfer) }, { AFIdentity.Model, typeof(AFModel) }, { AFIdentity.Table, typeof(AFTable) },
            { AFIdentity.UnitsOfMeasure, typeof(UOMDatabase) }, { AFIdentity.UOMClass, typeof(UOMClass) }, { AFIdentity.UOM, typeof(UnitsOfMeasure.UOM) },
        };

        /// <summary>The database's category lists, by kind.</summary>
        public static Dictionary<AFIdentity, AFCategories> CategoryLists(AFDatabase database)
        {
            return new Dictionary<AFIdentity, AFCategories>
            {
                { AFIdentity.ElementCategory, database.ElementCategories }, { AFIdentity.AttributeCategory, database.AttributeCategories },
                { AFIdentity.AnalysisCategory, database.AnalysisCategories }, { AFIdentity.ReferenceTypeCategory, database.ReferenceTypeCategories },
                { AFIdentity.TableCategory, database.TableCategories },
            };
        }

        public static Type TypeOf(AFIdentity identity)
        {
            Type type;
            return types.TryGetValue(identity, out type) ? type : typeof(AFObject);
        }

        public static AFIdentity IdentityOf(AFObject obj)
        {
            if (obj is AFCategory && obj.Database != null)
                return CategoryLists(obj.Database).Where(p => p.Value.Contains((AFCategory)obj)).Select(p => p.Key).DefaultIfEmpty(AFIdentity.Category).First();
            foreach (var pair in types.Reverse())
                if (pair.Value.IsInstanceOfType(obj))
                    return pair.Key;
            return AFIdentity.None;
        }

        /// <summary>The columns that apply to a type, as columns of that type (of all objects for AFObject);
        /// the selection column comes first, so that it stays in column A.</summary>
        public static AFCsvColumns Columns(Type type)
        {
            type = type ?? typeof(AFObject);
            return new AFCsvColumns(columns.Where(c => Applies(c.Key, type)).Select(c =>
                new AFCsvColumn(Array.IndexOf(columns, c) < 4, "", c.Key, c.Key, type, c.Key == Value ? typeof(object) : typeof(string))));
        }

        /// <summary>The object's value in a column, or null when the column does not apply to it. A value
        /// read through a data reference is written with IncludeReferenced only, as of the time: the store
        /// keeps one value an attribute, which exists up to now. General leaves out the config string's
        /// options; AppendUOMs adds the unit to a value.</summary>
        public static string Cell(AFObject obj, string column, PIExportMode mode, object time)
        {
            var element = obj as AFBaseElement;
            var attribute = obj as AFAttribute;
            var attributeTemplate = obj as AFAttributeTemplate;
            var template = obj as AFElementTemplate;
            AFCategories categories = AFXmlExport.CategoriesOf(obj);
            string dataReference = attribute != null ? attribute.DataReferenceName : attributeTemplate != null ? attributeTemplate.DataReferenceName : null;
            string config = attribute != null ? attribute.ConfigString : attributeTemplate != null ? attributeTemplate.ConfigString : null;
            switch (column)
            {
                case Parent: return obj.Parent == null || obj.Parent is AFDatabase || obj.Parent is UOMDatabase ? "" : obj.Database == null ? obj.Parent.Name : obj.Parent.GetPath().Substring(obj.Database.GetPath().Length + 1);
                case Name: return obj.Name;
                case ObjectType: return IdentityOf(obj).ToString();
                case NewName: return "";
                case Description: return obj.Description;
                case UniqueID: return obj.ID.ToString();
                case Template: return element == null ? null : element.Template == null ? "" : element.Template.Name;
                case BaseTemplate: return template == null ? null : template.BaseTemplate == null ? "" : template.BaseTemplate.Name;
                case Categories: return categories == null ? null : string.Join(";", categories.Select(c => c.Name));
                case Value: return attribute != null ? ValueText(attribute, mode, time) : attributeTemplate == null ? null : Text(attributeTemplate.StoredValue, attributeTemplate.DefaultUOM, mode);
                case DataReference: return dataReference;
                case ConfigString: return config == null || (mode & PIExportMode.General) == 0 ? config : config.Split(';')[0];
                default:
                    if (column.StartsWith("|", StringComparison.Ordinal) && element != null)
                    {
                        AFAttribute transposed = element.Attributes[column.Substring(1)];
                        return transposed == null ? null : ValueText(transposed, mode, time);
                    }
                    return column == Selected ? "" : null;
            }
        }

        private static string ValueText(AFAttribute attribute, PIExportMode mode, object time)
        {
            if (attribute.DataReferenceName.Length > 0 && ((mode & PIExportMode.IncludeReferenced) == 0 || (time is AFTime && (AFTime)time > AFTime.Now)))
                return "";
            return Text(attribute.StoredValue, attribute.DefaultUOM, mode);
        }

        private static string Text(object value, UnitsOfMeasure.UOM uom, PIExportMode mode)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return (mode & PIExportMode.AppendUOMs) != 0 && uom != null && text.Length > 0 ? text + " " + uom.Abbreviation : text;
        }

        public static string Quote(string value, string separator)
        {
            return value.Contains(separator) || value.Contains("\"") || value.Contains("\n") ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }

        /// <summary>Splits a CSV line on the separator, with double-quoted fields.</summary>
        public static List<string> Split(string line, string separator)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (quoted)
                {
                    if (line[i] == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                    else if (line[i] == '"') quoted = false;
                    else field.Append(line[i]);
                }
                else if (line[i] == '"') quoted = true;
                else if (string.CompareOrdinal(line, i, separator, 0, separator.Length) == 0) { fields.Add(field.ToString()); field.Clear(); i += separator.Length - 1; }
                else field.Append(line[i]);
            }
            fields.Add(field.ToString());
            return fields;
        }
    }

    public partial class AFProgressEventArgs
    {
        /// <summary>The CSV line (the sheet row) the event is about; 1 is the header line.</summary>
        public int CurrentLineNumber { get; internal set; }

        /// <summary>The column (1-based) an error is about.</summary>
        public int CurrentPosition { get; internal set; }

        /// <summary>On export: {string[] values, TypeCode[] codes, int[] empty cells}.</summary>
        public object Tag { get; internal set; }

        public AFIdentity Identity { get; internal set; }
    }

    public partial class PISystem
    {
        public bool Supports(PISystemFeatures feature)
        {
            // This stub reports every feature as supported, whatever is asked, while AF SDK's
            // PISystem.Supports answers by what the connected server offers.
            return true;
        }

        public void Connect()
        {
            Connect(true, null);
        }

        public AFCsvColumns GetCsvColumns(Type type)
        {
            return AFCsv.Columns(type);
        }

        public AFCsvColumns GetCsvColumns(Type type, IList<Type> extraTypes)
        {
            AFCsvColumns columns = AFCsv.Columns(type);
            foreach (Type extra in extraTypes)
                columns.AddRange(AFCsv.Columns(extra).Where(c => !columns.Contains(c)));
            return columns;
        }

        private static bool Report(EventHandler<AFProgressEventArgs> handler, AFProgressEventArgs e)
        {
            if (handler != null)
                handler(null, e);
            return !e.Cancel;
        }

        /// <summary>Writes the objects of source (an object, a collection, or a CSV file whose rows name
        /// them) as CSV rows under the headers, raising one event per line and a Done event. An object
        /// is written once; the rows of a CSV file keep their lines and selection marks, and a row that
        /// is not selected (a lone separator) is left as it is.</summary>
        public void ExportCsv(object source, IList<Type> types, IList<string> headers, PIExportMode mode, CultureInfo culture,
            string path, object timeContext, object extra, EventHandler<AFProgressEventArgs> handler)
        {
            string separator = culture.TextInfo.ListSeparator;
            var rows = new List<Tuple<int, AFObject, string>>();    // sheet line, object, selection mark
            if (source is string)
            {
                string[] lines = File.ReadAllLines((string)source);
                List<string> head = AFCsv.Split(lines[0], separator);
                AFDatabase database = null;
                for (int i = 1; i < lines.Length; i++)
                {
                    List<string> row = AFCsv.Split(lines[i], separator);
                    Func<string, string> get = h => head.IndexOf(h) >= 0 && head.IndexOf(h) < row.Count ? row[head.IndexOf(h)] : "";
                    if (i == 1)
                    {
                        // the database line: its PI system as parent, its name, and the Database type
                        PISystem system = new PISystems()[get(AFCsv.Parent)];
                        database = system == null ? null : system.Databases[get(AFCsv.Name)];
                    }
                    else if (lines[i] != separator)
                        rows.Add(Tuple.Create(i, database == null ? null : FindRowObject(database, get(AFCsv.Parent), get(AFCsv.Name), get(AFCsv.ObjectType)), get(AFCsv.Selected)));
                }
                if (headers == null || headers.Count == 0)
                    headers = head;
            }
            else
            {
                var objects = source is AFObject ? new List<AFObject> { (AFObject)source } : ((System.Collections.IEnumerable)source).OfType<AFObject>().ToList();
                bool hierarchy = (mode & PIExportMode.IncludeHierarchy) != 0;
                if (hierarchy || (types != null && types.Contains(typeof(AFAttribute))))
                    objects = objects.SelectMany(o => Walk(o, hierarchy, types)).ToList();
                rows.AddRange(objects.Distinct().Select((o, i) => Tuple.Create(i + 2, o, "")));
            }
            if (headers == null || headers.Count == 0)
                headers = AFCsv.Columns(typeof(AFObject)).Headers;

            using (var writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                writer.WriteLine(string.Join(separator, headers.Select(h => AFCsv.Quote(h, separator))));
                if (!Report(handler, new AFProgressEventArgs(AFProgressStatus.InProgress, 0, string.Join(separator, headers), true)
                    { CurrentLineNumber = 1, Tag = new object[] { headers.ToArray(), headers.Select(h => TypeCode.String).ToArray(), new int[0] } }))
                    return;
                int done = 0;
                foreach (var row in rows)
                {
                    AFObject obj = row.Item2;
                    AFProgressEventArgs e;
                    if (obj == null)
                        e = new AFProgressEventArgs(AFProgressStatus.Error, ++done, "Line " + row.Item1 + ": the object was not found.", true) { CurrentLineNumber = row.Item1, CurrentPosition = 1 };
                    else
                    {
                        string[] values = headers.Select(h => h == AFCsv.Selected ? row.Item3 : AFCsv.Cell(obj, h, mode, timeContext)).ToArray();
                        int[] empty = Enumerable.Range(0, values.Length).Where(i => values[i] == null).ToArray();
                        string[] cells = values.Select(v => v ?? "").ToArray();
                        writer.WriteLine(string.Join(separator, cells.Select(v => AFCsv.Quote(v, separator))));
                        e = new AFProgressEventArgs(AFProgressStatus.InProgress, ++done, obj.GetPath(), true)
                        {
                            CurrentLineNumber = row.Item1,
                            Identity = AFCsv.IdentityOf(obj),
                            Tag = new object[] { cells, cells.Select(v => TypeCode.String).ToArray(), empty },
                        };
                    }
                    if (!Report(handler, e))
                        return;
                }
            }
            Report(handler, new AFProgressEventArgs(AFProgressStatus.Done, rows.Count, "Done", false));
        }

        private static IEnumerable<AFObject> Walk(AFObject obj, bool hierarchy, IList<Type> types)
        {
            yield return obj;
            IEnumerable<AFObject> units = obj is UOMDatabase ? ((UOMDatabase)obj).UOMClasses : obj is UOMClass ? ((UOMClass)obj).UOMs : null;
            foreach (AFObject unit in hierarchy && units != null ? units : Enumerable.Empty<AFObject>())
                foreach (AFObject o in Walk(unit, true, types))
                    yield return o;
            var element = obj as AFBaseElement;
            if (element == null)
                yield break;
            if (types == null || types.Contains(typeof(AFAttribute)))
                foreach (AFAttribute attribute in element.Attributes)
                    yield return attribute;
            if (hierarchy && obj is AFElement)
                foreach (AFElement child in ((AFElement)obj).Elements)
                    foreach (AFObject o in Walk(child, true, types))
                        yield return o;
        }

        /// <summary>The object a row names: by its parent's path (relative to the database) and its name.</summary>
        internal static AFObject FindRowObject(AFDatabase database, string parent, string name, string identity)
        {
            AFIdentity kind;
            Enum.TryParse(identity, true, out kind);
            AFCategories categories;
            if (AFCsv.CategoryLists(database).TryGetValue(kind, out categories))
                return categories[name];
            switch (kind)
            {
                case AFIdentity.ElementTemplate: return database.ElementTemplates[name];
                case AFIdentity.UOMClass: return database.PISystem.UOMDatabase.UOMClasses[name];
                case AFIdentity.UOM: return database.PISystem.UOMDatabase.UOMs[name];
                case AFIdentity.Category: return (AFObject)database.ElementCategories[name] ?? database.AttributeCategories[name];
                case AFIdentity.EnumerationSet: return database.EnumerationSets[name];
                case AFIdentity.ReferenceType: return database.ReferenceTypes[name];
            }
            AFObject owner = string.IsNullOrEmpty(parent) ? database : FindObject(database.GetPath() + "\\" + parent);
            if (owner is AFBaseElement && kind == AFIdentity.Attribute)
                return ((AFBaseElement)owner).Attributes[name];
            if (owner is AFAttribute)
                return ((AFAttribute)owner).Attributes[name];
            if (owner is AFElement)
                return ((AFElement)owner).Elements[name];
            return owner is AFDatabase ? (AFObject)database.Elements[name] ?? database.EventFrames[name] : null;
        }

        /// <summary>Applies the rows of a CSV file to a database: with Delete, removes the rows' objects;
        /// otherwise creates (AllowCreate) or updates (AllowUpdate) them, creating missing categories
        /// (AddMissingCategories) and PI points (CreateOrUpdatePIPoints) as the XML import does. A row
        /// that is not selected (a lone separator) is skipped, and an empty cell leaves what is stored.</summary>
        public void ImportCsv(AFDatabase database, PIImportMode mode, CultureInfo culture, string path, EventHandler<AFProgressEventArgs> handler)
        {
            string separator = culture.TextInfo.ListSeparator;
            string[] lines = File.ReadAllLines(path);
            List<string> head = AFCsv.Split(lines.Length > 0 ? lines[0] : "", separator);
            var points = new AFXmlImport(this, mode, handler);
            int done = 0;
            for (int i = 1; i < lines.Length; i++)
            {
                List<string> row = AFCsv.Split(lines[i], separator);
                Func<string, string> get = h => head.IndexOf(h) >= 0 && head.IndexOf(h) < row.Count ? row[head.IndexOf(h)] : "";
                if (lines[i] == separator)
                    continue;
                string error = null;
                try
                {
                    error = ImportRow(database, mode, head, get, points);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                var e = new AFProgressEventArgs(error == null ? AFProgressStatus.InProgress : AFProgressStatus.Error, ++done,
                    error == null ? get(AFCsv.Name) : "Line " + (i + 1) + ": " + error, true) { CurrentLineNumber = i + 1, CurrentPosition = error == null ? 0 : 1 };
                if (!Report(handler, e))
                    return;
            }
            Report(handler, new AFProgressEventArgs(AFProgressStatus.Done, done, "Done", false));
        }

        private static string ImportRow(AFDatabase database, PIImportMode mode, List<string> head, Func<string, string> get, AFXmlImport points)
        {
            string name = get(AFCsv.Name), type = get(AFCsv.ObjectType);
            AFObject obj = FindRowObject(database, get(AFCsv.Parent), name, type);
            if ((mode & PIImportMode.Delete) != 0)
            {
                if (obj == null)
                    return "'" + name + "' was not found.";
                ((IAFCollection)Owner(obj)).RemoveObject(obj);
                return null;
            }
            bool created = obj == null;
            if (created)
            {
                if ((mode & PIImportMode.AllowCreate) == 0)
                    return "'" + name + "' does not exist.";
                obj = Create(database, get(AFCsv.Parent), name, type);
                if (obj == null)
                    return "'" + name + "' cannot be created here.";
            }
            else if ((mode & PIImportMode.AllowUpdate) == 0)
                return "'" + name + "' already exists.";
            Func<string, bool> has = h => get(h).Length > 0;
            // the categories and the PI point are checked before the first change, so that a row reported as an error changes nothing
            AFCategories categories = AFXmlExport.CategoriesOf(obj);
            AFCategories defined = obj is AFAttribute || obj is AFAttributeTemplate ? database.AttributeCategories : database.ElementCategories;
            string[] listed = categories != null && has(AFCsv.Categories) ? get(AFCsv.Categories).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            string missing = (mode & PIImportMode.AddMissingCategories) != 0 ? null : listed.FirstOrDefault(c => defined[c] == null);
            var attribute = obj as AFAttribute;
            bool reset = get(AFCsv.DataReference) == AFCsv.ResetToTemplate;
            string dataReference = attribute == null ? null : !has(AFCsv.DataReference) ? attribute.DataReferenceName
                : !reset ? get(AFCsv.DataReference) : attribute.Template == null ? "" : attribute.Template.DataReferenceName;
            // a config string as General showed it (without its options) leaves the stored one as it is
            bool newConfig = attribute != null && (reset || (has(AFCsv.ConfigString) && get(AFCsv.ConfigString) != attribute.ConfigString.Split(';')[0]));
            string config = attribute == null ? null : !newConfig ? attribute.ConfigString
                : !reset ? get(AFCsv.ConfigString) : attribute.Template == null ? "" : attribute.Template.ConfigString;
            string error = missing != null ? "Category '" + missing + "' not found." : attribute == null ? null : points.PIPointError(dataReference, config);
            if (error != null)
            {
                if (created)
                    ((IAFCollection)Owner(obj)).RemoveObject(obj);
                return error;
            }
            if (has(AFCsv.Description))
                obj.Description = get(AFCsv.Description);
            var element = obj as AFBaseElement;
            if (element != null && has(AFCsv.Template))
                element.Template = database.ElementTemplates[get(AFCsv.Template)];
            if (obj is AFElementTemplate && has(AFCsv.BaseTemplate))
                ((AFElementTemplate)obj).BaseTemplate = database.ElementTemplates[get(AFCsv.BaseTemplate)];
            // the cell lists all of the object's categories
            if (listed.Length > 0)
                categories.Clear();
            foreach (string category in listed.Where(c => !categories.Contains(c)))
                categories.Add(defined[category] ?? defined.Add(category));
            if (element != null)
                foreach (string header in head.Where(h => h.StartsWith("|", StringComparison.Ordinal) && get(h).Length > 0))
                    SetValue(element.Attributes[header.Substring(1)] ?? element.Attributes.Add(header.Substring(1)), get(header));
            if (attribute != null)
            {
                attribute.DataReferenceName = dataReference;
                attribute.ConfigString = config;
                if (has(AFCsv.Value))
                    SetValue(attribute, get(AFCsv.Value));
            }
            if (has(AFCsv.NewName))
                obj.Name = get(AFCsv.NewName);
            return null;
        }

        /// <summary>Sets a value from its cell: the template's value on reset, else a number or text (without the attribute's unit, which AppendUOMs adds).</summary>
        private static void SetValue(AFAttribute attribute, string text)
        {
            if (text == AFCsv.ResetToTemplate)
            {
                attribute.StoredValue = attribute.Template == null ? null : attribute.Template.StoredValue;
                return;
            }
            if (attribute.DefaultUOM != null && text.EndsWith(" " + attribute.DefaultUOM.Abbreviation, StringComparison.Ordinal))
                text = text.Substring(0, text.Length - attribute.DefaultUOM.Abbreviation.Length - 1);
            double number;
            attribute.StoredValue = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : text;
        }

        private static object Owner(AFObject obj)
        {
            if (obj is AFAttribute)
                return obj.Parent is AFAttribute ? ((AFAttribute)obj.Parent).Attributes : ((AFBaseElement)obj.Parent).Attributes;
            if (obj is AFElementTemplate)
                return obj.Database.ElementTemplates;
            if (obj is AFEnumerationSet)
                return obj.Database.EnumerationSets;
            if (obj is AFReferenceType)
                return obj.Database.ReferenceTypes;
            if (obj is AFCategory)
                return obj.Parent is AFDatabase ? AFCsv.CategoryLists(obj.Database)[AFCsv.IdentityOf(obj)] : null;
            if (obj is AFEventFrame)
                return obj.Parent is AFEventFrame ? ((AFEventFrame)obj.Parent).EventFrames : obj.Database.EventFrames;
            return obj.Parent is AFElement ? ((AFElement)obj.Parent).Elements : obj.Database.Elements;
        }

        private static AFObject Create(AFDatabase database, string parent, string name, string identity)
        {
            AFIdentity kind;
            Enum.TryParse(identity, true, out kind);
            AFObject owner = string.IsNullOrEmpty(parent) ? database : FindObject(database.GetPath() + "\\" + parent);
            AFCategories categories;
            if (AFCsv.CategoryLists(database).TryGetValue(kind == AFIdentity.Category ? AFIdentity.ElementCategory : kind, out categories))
                return categories.Add(name);
            switch (kind)
            {
                case AFIdentity.ElementTemplate: return database.ElementTemplates.Add(name);
                case AFIdentity.ReferenceType: return database.ReferenceTypes.Add(name);
                case AFIdentity.EnumerationSet: return database.EnumerationSets.Add(name);
                case AFIdentity.Attribute: return owner is AFBaseElement ? ((AFBaseElement)owner).Attributes.Add(name) : null;
                case AFIdentity.EventFrame: return owner == database ? database.EventFrames.Add(name) : null;
                case AFIdentity.None:
                case AFIdentity.Element: return owner is AFElement ? ((AFElement)owner).Elements.Add(name) : owner == database ? database.Elements.Add(name) : null;
                default: return null;
            }
        }
    }

    internal partial class AFXmlImport
    {
        /// <summary>The XML import's PI point check for a data reference and config string that the CSV import is to write: null, or the error.</summary>
        internal string PIPointError(string dataReference, string configString)
        {
            try
            {
                CheckPIPoint(dataReference, configString);
            }
            catch (ImportError e)
            {
                return e.Message;
            }
            if (index != null)
                AFStore.SaveIndex(index);
            return null;
        }
    }
}

namespace OSIsoft.AF.Support { internal static class NamespaceHolder { } }
