/*
 * Holds one query's target object and statement text, and renders the final SQL through ToString.
 * A statement passed to a constructor is kept as given; only the three-name constructor builds a
 * default SELECT * statement. ToString fills the {Catalog}, {Schema} and {Asset} placeholders from
 * the stored catalog and schema. When Stmt is empty, ToString rebuilds the default statement.
 */
using System;

namespace OSIsoft.Sql
{
    public class Query
    {
		private string catalogType;
		public string CatalogType		
		{
			get { return catalogType; } 
			set { catalogType = value; } 
		}

        private string catalog;
        public string Catalog
        {
            get { return catalog; }
            set { catalog = value; }
        }

        private string schema;
        public string Schema
        {
            get { return schema; }
            set { schema = value; }
        }

        private string dbObject;
        public string DbObject
        {
            get { return dbObject; }
            set { dbObject = value; }
        }

        private string stmt;
        public string Stmt
        {
            get { return stmt; }
            set { stmt = value; }

        }

		private bool isDefault = true;
 		public bool IsDefault
		{
			get { return isDefault; }
			set { isDefault = value; }
		}

		public Query(string catalog, string schema, string dbObject)
        {
            this.catalog = catalog;
            this.schema = schema;
            this.dbObject = dbObject;
            // An empty or null schema leaves the middle part blank. For example, catalog "PI",
            // schema null and object "T" give FROM [PI]..[T], while schema "dbo" gives FROM
            // [PI].[dbo].[T].
            this.Stmt = string.Format("SELECT *\r\nFROM [{0}].{1}.[{2}]", catalog, schema == "" || schema == null ? "" : "[" + schema + "]", dbObject);
        }

		public Query(string catalog, string schema, string dbObject, string stmt)
		{
			this.catalog = catalog;
			this.schema = schema;
			this.dbObject = dbObject;
			this.stmt = stmt;
		}

		public Query(string catalog, string schema, string dbObject, string stmt, bool isDefault)
		{
			this.catalog = catalog;
			this.schema = schema;
			this.dbObject = dbObject;
			this.stmt = stmt;
			this.isDefault = isDefault;
		}
		#region Private Methods

		private string ReplacePlaceholders(string command)
		{
			if (command.Contains("{Catalog}") || command.Contains("{Asset}") || command.Contains("{Schema}"))
				command = command.Replace("{Catalog}", this.Catalog).Replace("{Asset}", this.Schema).Replace("{Schema}", this.Schema);
			return command;
		}

		private string ReplaceWhiteSpaces(string value)
		{
			// Repeats until no double space is left, so a run of four spaces shrinks to two and
			// then to one over two passes.
			while (value.Contains("  "))
				value = value.Replace("  ", " ");
			return value;
		}

		#endregion

		public override string ToString()
        {
            string command;
            if (this.Stmt == "")
            {
                // Unlike the constructor path, this rebuilt default statement also collapses
                // repeated spaces.
                command = ReplaceWhiteSpaces(ReplacePlaceholders("SELECT *\r\n" + string.Format("FROM [{0}].{1}.[{2}]", catalog, schema == "" || schema == null ? "" : "[" + schema + "]", dbObject)));
            }
            else
            {
                command = ReplacePlaceholders(this.Stmt);
            }

            return command;
        }
    }
}
