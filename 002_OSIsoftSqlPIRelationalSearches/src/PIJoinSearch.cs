/*
 * Gives every PI search an AF database parameter and uses its value to prefix each table reference
 * in the generated FROM clause.
 */
using System;
using System.Collections.Generic;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  public class PIJoinSearch : JoinSearch
  {
    SearchParameter databaseParameter;

    public PIJoinSearch(SearchFactory searchFactory, String name, String description)
      : base(searchFactory, name, description)
    {
      // Runs in the base constructor, so Database is the first parameter of every derived search.
      databaseParameter = new DatabaseParameter(this);
      this.AddParameter(databaseParameter);
    }

    /// <summary>
    /// Shared description text for LIKE pattern parameters, matching SQL Server LIKE wildcards.
    /// </summary>
    public static string GetWildcardComment()
    {
      return @"Wildcards: '_' for any single character, '%' for any string of zero or more characters";
    }

    /// <summary>
    /// Reads the first Database value and doubles ']' for bracket quoting. For database "My]DB" and
    /// table e this gives "[My]]DB].[Asset].[Element] e".
    /// </summary>
    protected override String GenerateDerivedTable(Table table)
    {
      List<object> databases = new List<object>(databaseParameter.Values);
      String database = (String)databases[0];
      if (database != null)
        database = database.Replace("]", "]]");

      // tables of the System catalog are named in full already
      string catalog = table.Definition.StartsWith("[System].") ? "" : "[" + database + "].";
      string derivedTable = catalog + table.Definition + " " + table.Name;
      return derivedTable;
    }
  }
}
