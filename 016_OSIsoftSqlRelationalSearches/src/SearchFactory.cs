/*
 * Holds a catalog of tables, search categories and the relationships between tables, and passes
 * category and search requests on to the named SearchCategory. Subclasses fill the three protected
 * dictionaries, which start empty. Lookups by name index the dictionary directly and throw
 * KeyNotFoundException for unknown names. AddTableRelationship files each relationship under both
 * its primary key table and its foreign key table, so GetTableRelationships finds it from either
 * end.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace OSIsoft.Sql.RelationalSearches
{
    public abstract class SearchFactory
    {
        protected Dictionary<string, Table> tables;
        protected Dictionary<string, SearchCategory> searchCategories;
        protected Dictionary<Table, List<TableRelationship>> tableRelationships;

        public SearchFactory()
        {
            tables = new Dictionary<string, Table>();
            searchCategories = new Dictionary<string, SearchCategory>();
            tableRelationships = new Dictionary<Table, List<TableRelationship>>();
        }

        public DataTable GetSearchCategories()
        {
            DataTable dataTable = new DataTable("SearchCategories");
            dataTable.Columns.Add("Name", typeof(String));
            dataTable.Columns.Add("Description", typeof(String));

            DataRow dataRow;
            // The row name is the dictionary key, unlike SearchCategory.GetSearches, which uses
            // each search type's DefaultName.
            foreach (var searchCategory in searchCategories)
            {
                dataRow = dataTable.NewRow();
                dataRow["Name"] = searchCategory.Key;
                dataRow["Description"] = searchCategory.Value.Description;
                dataTable.Rows.Add(dataRow);
            }

            return dataTable;
        }

        public DataTable GetSearches(string categoryName)
        {
            return searchCategories[categoryName].GetSearches();
        }

        public Search CreateSearch(string categoryName, string name)
        {
            return searchCategories[categoryName].CreateSearch(name);
        }

        public Table GetTable(string name)
        {
            return tables[name];
        }

        protected void AddTableRelationship(TableRelationship tableRelationship)
        {
            List<TableRelationship> tableRelationshipsForTable;
            if (!tableRelationships.TryGetValue(tableRelationship.PrimaryKeyColumn.Table, out tableRelationshipsForTable))
            {
                tableRelationshipsForTable = new List<TableRelationship>();
                tableRelationships.Add(tableRelationship.PrimaryKeyColumn.Table, tableRelationshipsForTable);
            }
            tableRelationshipsForTable.Add(tableRelationship);

            // The same list variable is reused for the foreign key table. If both columns belong
            // to one table, the relationship is added twice to that table's list.
            if (!tableRelationships.TryGetValue(tableRelationship.ForeignKeyColumn.Table, out tableRelationshipsForTable))
            {
                tableRelationshipsForTable = new List<TableRelationship>();
                tableRelationships.Add(tableRelationship.ForeignKeyColumn.Table, tableRelationshipsForTable);
            }
            tableRelationshipsForTable.Add(tableRelationship);
        }

        public IEnumerable<TableRelationship> GetTableRelationships(Table table)
        {
            List<TableRelationship> tableRelationshipsForTable;
            if (tableRelationships.TryGetValue(table, out tableRelationshipsForTable))
            {
                return tableRelationshipsForTable;
            }

            // Returns null, not an empty sequence, for a table with no recorded relationships, so
            // callers must check the result before enumerating it.
            return null;
        }

    }
}
