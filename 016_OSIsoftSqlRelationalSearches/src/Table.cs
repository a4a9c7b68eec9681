using System.Collections.Generic;
using System.Data.SqlTypes;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// The <see cref="Table"/> class is a logical wrapper around a table in a database. It holds
    /// table names and their database definitions, as well as a collection of table columns
    /// and their types.
    /// </summary>
    public abstract class Table
    {
        protected Dictionary<string, TableColumn> columns;
        public string Definition { get; private set; }
        public string Name { get; private set; }
        public IEnumerable<TableColumn> Columns
        {
            get
            {
                return columns.Values;
            }
        }

        public Table(string definition, string name)
        {
            Definition = definition;
            Name = name;

            columns = new Dictionary<string, TableColumn>();
        }

        protected void AddColumn(TableColumn column)
        {
            columns[column.Name] = column;
        }

        public TableColumn GetColumn(string name)
        {
            return columns[name];
        }
    }

}
