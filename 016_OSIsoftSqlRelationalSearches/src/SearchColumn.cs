using System.Collections.Generic;
using System.Data.SqlTypes;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// The <see cref="SearchColumn"/> class is a search part that shows a table column that consumers
    /// of a search can use to <b>select</b> while executing the search. The search class will
    /// generate output columns for all tables columns that all search 
    /// columns are associated with.
    /// </summary>
    public class SearchColumn : SearchPart
    {
        /// <summary>
        /// Gets or sets a value indicating whether this search part is selected or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if this search part is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get; set; }

        internal override bool IsInvolved
        {
            get
            {
                return IsSelected;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchColumn"/> class using the specified 
        /// search, underlying underlying table columns, user-friendlyname and selection availability.
        /// </summary>
        /// <param name="search">
        /// The search this search column is part of.
        /// </param>
        /// <param name="underlyingTableColumns">
        /// The full list of table columns, potentially of multiple tables, that the search part 
        /// encapsulates.
        /// </param>
        /// <param name="name">
        /// The name of the search column; if the empty string this value will defer to the name
        /// of <paramref name="underlyingTableColumns"/> at the first specified column in the
        /// enumeration.
        /// </param>
        /// <param name="isSelected">
        /// Specifies whether select columns are available to the consumer, provided
        /// the user of the search allows this.
        /// </param>
        public SearchColumn(Search search, IEnumerable<TableColumn> underlyingTableColumns, string name = "", bool isSelected = true)
            : base(search, name, underlyingTableColumns)
        {
            IsSelected = isSelected;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchColumn"/> class using the specified 
        /// search, underlying table column, user-friendlyname and selection availability.
        /// </summary>
        /// <param name="search">
        /// The search this search column is part of.
        /// </param>
        /// <param name="tableColumn">
        /// The table column that the search column wraps around.
        /// </param>
        /// <param name="name">
        /// The name of the search column; if the empty string the name will defer to the name
        /// of <paramref name="tableColumn"/>.
        /// </param>
        /// <param name="isSelected">
        /// Specifies whether the select columns are available to the consumer, provided
        /// the user of the search allows this.
        /// </param>
        public SearchColumn(Search search, TableColumn tableColumn, string name = "", bool isSelected = true)
            : base(search, name, tableColumn)
        {
            IsSelected = isSelected;
        }
    }
}
