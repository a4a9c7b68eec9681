/*
 * Holds what parameters and result columns share: the owning search, a name, a common type, and
 * the list of underlying table columns the part can be read from. The first underlying column
 * supplies the default name and the type. JoinSearch reads IsInvolved and the column list to
 * choose which tables to join.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Defines a part of a search, which may be defines in terms of underlying tables and columns.
    /// </summary>
    public abstract class SearchPart
    {
        protected List<TableColumn> underlyingTableColumns;

        /// <summary>
        /// Subclasses decide when the part needs its tables in the query; for parameters it is
        /// whether they are bound.
        /// </summary>
        internal abstract bool IsInvolved { get; }

        public Search Search
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public CommonType Type
        {
            get;
            private set;
        }

        public IEnumerable<TableColumn> UnderlyingTableColumns
        {
            get
            {
                return underlyingTableColumns;
            }
        }

        public SearchPart(Search search, string name, IEnumerable<TableColumn> underlyingTableColumns)
        {
            this.underlyingTableColumns = new List<TableColumn>(underlyingTableColumns);
            this.Search = search;
            // Only an empty string falls back to the first column's name, and null is kept as is.
            // An empty column list makes the [0] lookup throw ArgumentOutOfRangeException.
            this.Name = (name != "") ? name : this.underlyingTableColumns[0].Name;
            this.Type = this.underlyingTableColumns[0].Type;
        }

        public SearchPart(Search search, string name, TableColumn underlyingTableColumn)
        {
            this.Search = search;
            this.Name = (name != "") ? name : underlyingTableColumn.Name;
            this.Type = underlyingTableColumn.Type;
            this.underlyingTableColumns = new List<TableColumn>(1);
            underlyingTableColumns.Add(underlyingTableColumn);
        }

        /// <summary>
        /// Parts built this way have no underlying columns, so they never add tables or select
        /// items in JoinSearch.
        /// </summary>
        public SearchPart(Search search, string name, CommonType type)
        {
            this.Search = search;
            this.Name = name;
            this.Type = type;
            this.underlyingTableColumns = new List<TableColumn>();
        }

        /// <summary>
        /// Returns true when every column shares the first one's type, and also for an empty
        /// sequence.
        /// </summary>
        private bool CheckTableColumns(IEnumerable<TableColumn> tableColumns)
        {
            TableColumn firstOne = null;
            foreach (TableColumn tableColumn in tableColumns)
            {
                if (firstOne == null)
                {
                    firstOne = tableColumn;
                }
                else if (tableColumn.Type != firstOne.Type)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
