/*
 * Describes the [Asset].[Category] table, aliased c. Its Type column lets CategoryParameter keep
 * element and attribute categories apart within one table.
 */
using System;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class Category : Table
  {
    public Category()
      : base("[Asset].[Category]", "c")
    {
      this.AddColumn(new TableColumn(this, "ID", CommonType.Guid));
      this.AddColumn(new TableColumn(this, "Name", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Description", CommonType.WString));
      // CategoryParameter's predicate tests this column, e.g. c.Type = N'Element'.
      this.AddColumn(new TableColumn(this, "Type", CommonType.WString));
    }
  }
}
