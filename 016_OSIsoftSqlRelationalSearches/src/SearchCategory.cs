/*
 * Groups search types under a named category, then lists them or creates one by name. Subclasses
 * fill searchTypes, whose key is the name that CreateSearch expects. GetSearches reads each type's
 * public static DefaultName and DefaultDescription by reflection. CreateSearch passes the shared
 * SearchFactory to the chosen type's constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace OSIsoft.Sql.RelationalSearches
{
    public abstract class SearchCategory
    {
        protected SearchFactory searchFactory;
        /// <summary>
        /// Maps a lookup key to a Search subclass. It starts empty, so GetSearches returns no rows
        /// and CreateSearch throws KeyNotFoundException until entries are added.
        /// </summary>
        protected Dictionary<string, Type> searchTypes;

        public string Name { get; private set; }
        public string Description { get; private set; }

        public SearchCategory(SearchFactory searchFactory, string name, string description)
        {
            this.searchFactory = searchFactory;
            Name = name;
            Description = description;

            searchTypes = new Dictionary<string, Type>();
        }

        public DataTable GetSearches()
        {
            DataTable dataTable = new DataTable("Searches");
            dataTable.Columns.Add("Name");
            dataTable.Columns.Add("Description");

            DataRow dataRow;
            foreach (var searchType in searchTypes)
            {
                dataRow = dataTable.NewRow();
                // The row name comes from the type's static property, not from the dictionary key,
                // so it need not match the key that CreateSearch is given.
                dataRow["Name"] = searchType.Value.InvokeMember("DefaultName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Static, null, null, null);
                dataRow["Description"] = searchType.Value.InvokeMember("DefaultDescription", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Static, null, null, null);
                dataTable.Rows.Add(dataRow);
            }

            return dataTable;
        }

        public Search CreateSearch(string name)
        {
            // The type needs a public constructor that takes a single SearchFactory, or Activator
            // throws MissingMethodException.
            return (Search)Activator.CreateInstance(searchTypes[name], new object[] { searchFactory });
        }

    }
}
