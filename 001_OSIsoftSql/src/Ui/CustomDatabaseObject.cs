/*
 * Holds the plain data for one exported custom database object. CustomDatabaseObject carries its
 * type, catalog, schema and name, and Parameters carries the inputs whose meaning depends on that
 * type. Each Parameters constructor fills only one group of properties and leaves the others null.
 * The export pane copies tree nodes into these objects and serializes them with XmlSerializer,
 * which writes their public read-write properties.
 */
using System.ComponentModel;
using System;

namespace OSIsoft.Sql.Ui
{
    public class Parameters
    {
        internal Parameters() { }
        /// <summary>
        /// Used for views: the SQL export writes Definition as the query text after AS.
        /// </summary>
        internal Parameters(String definition)
        {
            Definition = definition;
        }

        /// <summary>
        /// Used for transpose function tables: the export writes these three values as the
        /// [catalog].[schema].[function] that the table is created from.
        /// </summary>
        internal Parameters(String catalogName,
            String schemaName,
            String transposeFunctionName)
        {
            CatalogName = catalogName;
            SchemaName = schemaName;
            TransposeFunctionName = transposeFunctionName;
        }
        /// <summary>
        /// Used for transpose functions: the bracketed function name is TransposeFunctionType,
        /// ElementTemplate and AttributePath are quoted, and the last two values are written
        /// unquoted.
        /// </summary>
        internal Parameters(String catalogName,
            String schemaName,
            String transposeFunctionType,
            String elementTemplate,
            String attributePath,
            String includeSubtree,
            String valuesAsVariant)
        {
            CatalogName = catalogName;
            SchemaName = schemaName;
            TransposeFunctionType = transposeFunctionType;
            ElementTemplate = elementTemplate;
            AttributePath = attributePath;
            IncludeSubtree = includeSubtree;
            ValuesAsVariant = valuesAsVariant;
        }

        public String Definition { get; set; }
        public String CatalogName { get; set; }
        public String SchemaName { get; set; }
        public String TransposeFunctionName { get; set; }
        public String TransposeFunctionType { get; set; }
        public String ElementTemplate { get; set; }
        public String AttributePath { get; set; }
        /// <summary>
        /// This is a string rather than a bool, and the SQL export writes its text unquoted among
        /// the function arguments.
        /// </summary>
        public String IncludeSubtree { get; set; }
        public String ValuesAsVariant { get; set; }
    }

    /// <summary>
    /// Object Type: one of View, Transpose Function, Transpose Function Table.
    /// Catalog: catalog name.
    /// Schema: schema name, might be empty for default schemas (DataT, MetaData).
    /// Name: name of the custom database object.
    /// Parameters: a collection of strings for all input parameters depending on object type.
    /// </summary>
    public class CustomDatabaseObject : INotifyPropertyChanged
    {
        internal CustomDatabaseObject() { }

        public String ObjectType { get; set; }
        public String Catalog { get; set; }
        public String Schema { get; set; }
        public String Name { get; set; }
        /// <summary>
        /// On export this is copied by reference from the tree node, not cloned.
        /// </summary>
        public Parameters Parameters { get; set; }

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
