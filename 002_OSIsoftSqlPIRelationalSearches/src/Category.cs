using System;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class Category : Table
  {
    public Category()
      : base("[Asset].[Category]", "c")
    {
      this.AddColumn(new TableColumn(this, "ID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "Name", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Description", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Type", CommonType.VarWChar));
    }
  }
}
