using System;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class ElementTemplate : Table
  {
    public ElementTemplate()
      : base("[Asset].[ElementTemplate]", "et")
    {
      this.AddColumn(new TableColumn(this, "ID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "InheritancePath", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Name", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Level", CommonType.Int));
      this.AddColumn(new TableColumn(this, "Description", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Type", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "InstanceType", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "AllowElementToExtend", CommonType.Bool));
    }
  }
}
