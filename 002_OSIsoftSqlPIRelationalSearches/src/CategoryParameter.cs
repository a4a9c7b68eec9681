/*
 * Narrows an EnumParameter on category names to one category type by putting a Type test in front
 * of the base predicate. Elements and ElementAttributes pass "Element" and "ElementAttribute".
 */
using System;
using System.Collections.Generic;
using System.Text;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class CategoryParameter : EnumParameter
  {
    /// <summary>
    /// Inserted as an N'' literal into the generated SQL; set once in either constructor.
    /// </summary>
    private string categoryType;

    public CategoryParameter(Search search, String name, String description, IEnumerable<TableColumn> underlyingTableColumns, String categoryType, SearchParameter relatedParameter = null)
      : base(search, name, description, underlyingTableColumns, true, UInt32.MaxValue, false, relatedParameter)
    {
      this.categoryType = categoryType;
    }

    public CategoryParameter(Search search, String name, String description, TableColumn underlyingTableColumn, String categoryType, SearchParameter relatedParameter = null)
      : base(search, name, description, underlyingTableColumn, true, UInt32.MaxValue, false, relatedParameter)
    {
      this.categoryType = categoryType;
    }

    /// <summary>
    /// The Type test uses the alias of the filtered column's table, so that table must have a Type
    /// column. For column c.Name with type "Element" the result is "c.Type = N'Element'", a line
    /// break, then "AND " followed by the base predicate.
    /// </summary>
    public override string GeneratePredicate(TableColumn underlyingTableColumn)
    {
      StringBuilder resultBuilder = new StringBuilder();
      resultBuilder.AppendFormat("{0}.Type = N'{1}'", underlyingTableColumn.Table.Name, categoryType);
      resultBuilder.AppendLine();
      resultBuilder.AppendFormat("AND {0}", base.GeneratePredicate(underlyingTableColumn));

      return resultBuilder.ToString();

    }
  }
}
