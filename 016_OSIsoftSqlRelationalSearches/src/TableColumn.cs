using System;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// The <see cref="TableColumn"/> class is a logical wrapper around a table column in a database 
    /// table. It holds names and definitions of the column.
    /// </summary>
    public class TableColumn
    {
        /// <summary>
        /// Gets the <c>Table</c> this table column belongs to.
        /// </summary>
        public Table Table { get; private set; }
        public string Expression { get; private set; }
        public CommonType Type { get; private set; }
        public string Name { get; private set; }

        public TableColumn(Table table, string expression, CommonType type, string name)
        {
            this.Table = table;
            this.Expression = expression;
            this.Type = type;
            this.Name = name;
        }

        public TableColumn(Table table, string columnExpression, CommonType type)
            : this(table, columnExpression, type, columnExpression)
        {
        }
    }
}
