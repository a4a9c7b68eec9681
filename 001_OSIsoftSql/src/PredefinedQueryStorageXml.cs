/*
 * Defines the two key types used by PredefinedQueries and an XML loader that fills its tables.
 * Load reads AFTableConstraints.xml from the assembly's folder, finds the Root element, and walks
 * its Default and Custom sections. Default entries become templates keyed by catalog type or
 * catalog; Custom entries become custom queries keyed by server, catalog, schema and table. Both
 * key types compare their four strings field by field and hash a backslash-joined string built
 * from them. The loaded PredefinedQueries instance is kept in a field that Save reads.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
namespace OSIsoft.Sql
{
    /// <summary>
    /// Key for query templates; PredefinedQueries passes a null Catalog whenever CatalogType is
    /// non-empty.
    /// </summary>
    public class QueryTemplateKeys
    {
        public string CatalogType { get { return catalogType; } set { catalogType = value; } }

        /// <summary>
        /// The only constructor assigns this field, so the initial "AFDatabase" is always replaced.
        /// </summary>
        private string catalogType = "AFDatabase";
        public string Catalog { get { return catalog; } set { catalog = value; } }
        private string catalog;

        public string Schema { get { return schema; } set { schema = value; } }
        private string schema;

        public string DbObject { get { return dbObject; } set { dbObject = value; } }
        private string dbObject;

        public QueryTemplateKeys(string catalogType, string catalog, string schema, string dbObject)
        {
            this.catalogType = catalogType;
            this.catalog = catalog;
            this.schema = schema;
            this.dbObject = dbObject;
        }

        /// <summary>
        /// Each clause accepts two nulls or equal strings; since string equality already treats two
        /// nulls as equal, this amounts to ordinal equality of all four fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If the reference is null return false
            if (obj == null || GetType() != obj.GetType())
                return false;

            // then cast and perform necessary operations
            if (ReferenceEquals(obj, null) && ReferenceEquals(this, null))
            {
                // Both are null
                return true;
            }

            QueryTemplateKeys queryTemplateKeys = obj as QueryTemplateKeys;

            if ((CatalogType == null && queryTemplateKeys.CatalogType == null || CatalogType == queryTemplateKeys.CatalogType) &&
               (Catalog == null && queryTemplateKeys.Catalog == null || Catalog == queryTemplateKeys.Catalog) &&
               (Schema == null && queryTemplateKeys.Schema == null || Schema == queryTemplateKeys.Schema) &&
               (DbObject == null && queryTemplateKeys.DbObject == null || DbObject == queryTemplateKeys.DbObject))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With CatalogType "AFDatabase", schema "s" and object "t", the hashed text is
        /// "\AFDatabase\\s\t", and Catalog is ignored. With CatalogType null and Catalog "Db1", it
        /// is "\\Db1\s\t". Casting through ulong and back to int keeps the original hash value.
        /// </summary>
        public override int GetHashCode()
        {
            ulong key = (ulong)(@"\" + (CatalogType == null ? @"\" + Catalog : CatalogType + @"\") + @"\" + Schema + @"\" + DbObject).GetHashCode();

            return (int)key;
        }
    }

    /// <summary>
    /// Key for custom queries, scoped to one server as well as catalog, schema and object.
    /// </summary>
    public class CustomQueryKeys
    {
        public string Server { get { return server; } set { server = value; } }
        private string server;

        public string Catalog { get { return catalog; } set { catalog = value; } }
        private string catalog;

        public string Schema { get { return schema; } set { schema = value; } }
        private string schema;

        public string DbObject { get { return dbObject; } set { dbObject = value; } }
        private string dbObject;

        public CustomQueryKeys(string server, string catalog, string schema, string dbObject)
        {
            this.catalog = catalog;
            this.server = server;
            this.schema = schema;
            this.dbObject = dbObject;
        }

        public override bool Equals(object obj)
        {
            // If the reference is null return false
            if (obj == null || GetType() != obj.GetType())
                return false;

            // then cast and perform necessary operations
            if (ReferenceEquals(obj, null) && ReferenceEquals(this, null))
            {
                // Both are null
                return true;
            }

            CustomQueryKeys customQueryKey = obj as CustomQueryKeys;

            if ((Server == null && customQueryKey.Server == null || Server == customQueryKey.Server) &&
               (Catalog == null && customQueryKey.Catalog == null || Catalog == customQueryKey.Catalog) &&
               (Schema == null && customQueryKey.Schema == null || Schema == customQueryKey.Schema) &&
               (DbObject == null && customQueryKey.DbObject == null || DbObject == customQueryKey.DbObject))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For ("srv", "Db1", "s", "t") the hashed text is "\srv\Db1\s\t"; null parts contribute
        /// nothing between their separators.
        /// </summary>
        public override int GetHashCode()
        {
            ulong key = (ulong)(@"\" + Server  + @"\" + Catalog + @"\" + Schema + @"\" + DbObject).GetHashCode();

            return (int)key;
        }
    }

    /// <summary>
    /// Reads query definitions from XML into a PredefinedQueries instance that it keeps for Save.
    /// </summary>
    public class XmlAFPredefinedQueryStorage : IPredefinedQueryStorage
    {
        private PredefinedQueries predefinedQueries;
        #region IPredefinedQueryStorage Members
        /// <summary>
        /// Each call creates a new PredefinedQueries and replaces the stored one. Expected layout:
        /// Root &gt; Default &gt; catalog node &gt; schema node (Name) &gt; Tables &gt; table
        /// (Name) &gt; Query (Value), and Root &gt; Custom &gt; server (Name) &gt; catalog (Name)
        /// &gt; schema (Name) &gt; Tables &gt; table (Name) &gt; Query (Value). Any failure,
        /// including a missing file, reaches the caller as an exception.
        /// </summary>
        public PredefinedQueries Load()
        {
            try
            {
                predefinedQueries = new PredefinedQueries();
                XmlDocument xmlDocument = new XmlDocument();
                using (XmlTextReader textReader = new XmlTextReader(Path.GetDirectoryName(Assembly.GetAssembly(GetType()).Location) + @"\AFTableConstraints.xml"))
                {
                    // With no resolver, the reader does not fetch external resources referenced by
                    // the file.
                    textReader.XmlResolver = null;
                    textReader.Read();
                    xmlDocument.Load(textReader);
                }

                XmlNode xmlNodeRoot = GetRootXmlNode(xmlDocument);

                LoadDefault(GetXmlNode(xmlNodeRoot, "Default"));
                LoadCustom(GetXmlNode(xmlNodeRoot, "Custom"));

                return predefinedQueries;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Depends on Load having run first, since the field is only assigned there; a clean
        /// instance does nothing.
        /// </summary>
        public void Save()
        {
            if (predefinedQueries.IsDirty)
            {
                MessageBox.Show("Save");
            }
               
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Only top-level nodes named exactly "Root" are considered; the first match wins, and null
        /// is returned when there is none.
        /// </summary>
        private XmlNode GetRootXmlNode(XmlDocument xmlDocument)
        {
            foreach(XmlNode xmlNode in xmlDocument.ChildNodes)
            {
                if(xmlNode.Name == "Root")
                {
                    return xmlNode;
                }
            }
            return null;
        }

        private XmlNode GetXmlNode(XmlNode xmlParentNode, string nodeName)
        {
            foreach(XmlNode xmlNode in xmlParentNode.ChildNodes)
            {
                if (xmlNode.Name == nodeName)
                {
                    return xmlNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the attribute from the first child with the given name that has any attributes.
        /// When nothing matches, it returns an empty string, so a table without a Query node gets
        /// empty text.
        /// </summary>
        private string GetXmlNodeValue(XmlNode xmlParentNode, string nodeName, string attributeName)
        {
            foreach (XmlNode xmlNode in xmlParentNode.ChildNodes)
            {
                if (xmlNode.Name == nodeName)
                {
                    if (xmlNode.Attributes.Count > 0)
                    {
                        if (xmlNode.Attributes[attributeName].Value != null)
                            return xmlNode.Attributes[attributeName].Value;
                    }
                }
            }
            return "";
        }

        private void LoadDefault(XmlNode xmlNode)
        {
            foreach (XmlNode xmlCatalogNode in xmlNode.ChildNodes)
            {
                LoadDefaultSchema(xmlCatalogNode);
            }
        }

        /// <summary>
        /// Each catalog node is classified by its first attribute. If that attribute is named
        /// "Type", its value becomes the catalog type and the catalog is null; otherwise its value
        /// is the catalog name. For example, a node with Type="AFDatabase" produces templates keyed
        /// (AFDatabase, null, schema, table).
        /// </summary>
        private void LoadDefaultSchema(XmlNode xmlCatalogNode)
        {

            foreach (XmlNode xmlSchemaNode in xmlCatalogNode.ChildNodes)
            {

                if (xmlCatalogNode.Attributes[0].Name == "Type") //catalogType
                    LoadDefaultTables(xmlCatalogNode.Attributes[0].Value, null, xmlSchemaNode);
                else
                    LoadDefaultTables(null, xmlCatalogNode.Attributes[0].Value, xmlSchemaNode);
            }
        }

        /// <summary>
        /// Only the Tables child is walked; each table is keyed under this schema node's Name
        /// attribute.
        /// </summary>
        private void LoadDefaultTables(string catalogType, string catalog, XmlNode xmlSchemaNode)
        {
            XmlNode xmlTablesNode = GetXmlNode(xmlSchemaNode, "Tables");
            XmlNode xmlViewssNode = GetXmlNode(xmlSchemaNode, "Views");

            foreach (XmlNode xmlTableNode in xmlTablesNode.ChildNodes)
            {
                LoadDefaultTable(catalogType, catalog, xmlSchemaNode.Attributes["Name"].Value, xmlTableNode);
            }
        }

        /// <summary>
        /// The Query gets "{Catalog}" or "{Schema}" placeholders for null parts while the key keeps
        /// the nulls. Dictionary.Add throws on a repeated key, which aborts Load.
        /// </summary>
        private void LoadDefaultTable(string catalogType, string catalog, string schema, XmlNode xmlTableNode)
        {
            Query query = new Query(catalog == null ? "{Catalog}" : catalog, schema == null ? "{Schema}" : schema, xmlTableNode.Attributes["Name"].Value, GetXmlNodeValue(xmlTableNode, "Query", "Value"));
            predefinedQueries.QueryTemplates.Add(new QueryTemplateKeys(catalogType, catalog, schema, xmlTableNode.Attributes["Name"].Value), query);
        }

        private void LoadCustom(XmlNode xmlNode)
        {
            foreach (XmlNode xmlServerNode in xmlNode.ChildNodes)
            {
                LoadCustomServer(xmlServerNode);
            }
        }

        private void LoadCustomServer(XmlNode xmlServerNode)
        {
            foreach (XmlNode xmlCatalogNode in xmlServerNode.ChildNodes)
            {
                LoadCustomCatalog(xmlServerNode.Attributes["Name"].Value, xmlCatalogNode);
            }
        }

        private void LoadCustomCatalog(string server, XmlNode xmlCatalogNode)
        {

            foreach (XmlNode xmlSchemaNode in xmlCatalogNode.ChildNodes)
            {
                LoadCustomSchema(server, xmlCatalogNode.Attributes["Name"].Value, xmlSchemaNode);
            }
        }

        private void LoadCustomSchema(string server, string catalog, XmlNode xmlSchemaNode)
        {
            XmlNode xmlTablesNode = GetXmlNode(xmlSchemaNode, "Tables");
            XmlNode xmlViewssNode = GetXmlNode(xmlSchemaNode, "Views");

            foreach (XmlNode xmlTableNode in xmlTablesNode.ChildNodes)
            {
                LoadCustomTable(server, catalog, xmlSchemaNode.Attributes["Name"].Value, xmlTableNode);
            }
        }

        /// <summary>
        /// Custom queries keep the real names and false as their last argument; a repeated
        /// server/catalog/schema/table combination makes Dictionary.Add throw.
        /// </summary>
        private void LoadCustomTable(string server, string catalog, string schema, XmlNode xmlTableNode)
        {
            Query query = new Query(catalog, schema, xmlTableNode.Attributes["Name"].Value, GetXmlNodeValue(xmlTableNode, "Query", "Value"), false);
            predefinedQueries.CustomQueries.Add(new CustomQueryKeys(server, catalog, schema, xmlTableNode.Attributes["Name"].Value), query);
        }

        #endregion
    }
}
