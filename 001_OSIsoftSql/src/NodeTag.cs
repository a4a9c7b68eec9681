/*
 * Data attached to each schema-explorer tree node: display text and underlying name, node type,
 * index, catalog type, the relational data source and connection, and a restrictions array. The
 * first three entries of that array are read as catalog, schema and object name. The two internal
 * constructors differ only in whether the field value is passed separately or copied from the
 * display text. Server comes from the connection's DataSource, and ToString returns the display
 * text.
 */
using System;
using System.Data.Common;

namespace OSIsoft.Sql
{
    public class NodeTag
    {
        internal int Index { get; set; }			//Index corresponds to image index
        internal String NodeText { get; set; }					//Node name as displayed
        internal String FieldValue { get; set; }					//Actual name of ADO.NET scheme
        internal String OverloadNo { get; set; }
        internal String ExtendedText { get; set; }					//Either a procedure is a function
        public NodeType NodeType { get; set; }
        /// <summary>
        /// Must not be null, since Catalog, Schema and DbObject read its Length; a shorter array
        /// just leaves the missing parts null.
        /// </summary>
        internal String[] Restrictions { get; set; }

        public IRelationalDataSource RelationalDataSource { get; set; }

        public String Server
        {
            get
            {
                // Null whenever no connection is set.
                if (connection != null)
                {
                    return connection.DataSource;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Set only inside the assembly, through the constructors.
        /// </summary>
        public string CatalogType { get; internal set; }

        public String Catalog
        {
            get
            {
                // Example: {"db","dbo"} gives Catalog "db", Schema "dbo" and DbObject null.
                if (Restrictions.Length > 0)
                { return Restrictions[0]; }
                else
                {
                    return null;
                }
            }
        }

        public String Schema
        {
            get
            {
                if (Restrictions.Length > 1)
                { return Restrictions[1]; }
                else
                {
                    return null;
                }
            }
        }

        public String DbObject
        {
            get
            {
                if (Restrictions.Length > 2)
                { return Restrictions[2]; }
                else
                {
                    return null;
                }
            }
        }

        private DbConnection connection;

        public DbConnection Connection
        {
            get
            {
                return connection;
            }
            set
            {
                connection = value;
            }
        }

        internal NodeTag(int index, string catalogType, String nodeText, IRelationalDataSource relationalDataSource, NodeType nodeType, String[] restrictions, DbConnection connection)
        {
          this.Index = index;
          this.CatalogType = catalogType;
          this.NodeText = nodeText;
          // Without a separate field value, the display text is also used as FieldValue.
          this.FieldValue = nodeText;
          this.RelationalDataSource = relationalDataSource;
          this.NodeType = nodeType;
          // The array is stored as passed, so the tag shares it with the caller;
          // SchemaExplorerMenuItem copies it before building a new tag.
          this.Restrictions = restrictions;
          this.connection = connection;
        }

        internal NodeTag(int index, string catalogType, String nodeText, String fieldValue, IRelationalDataSource relationalDataSource, NodeType nodeType, String[] restrictions,DbConnection connection)
        {
          this.Index = index;
          this.CatalogType = catalogType;
          this.NodeText = nodeText;
          this.FieldValue = fieldValue;
          this.RelationalDataSource = relationalDataSource;
          this.NodeType = nodeType;
          this.Restrictions = restrictions;
          this.connection = connection;
        }

        /// <summary>
        /// Lets a tag show its display text wherever it is formatted as a string.
        /// </summary>
        public override String ToString()
        {
            return NodeText;
        }
    }
}
