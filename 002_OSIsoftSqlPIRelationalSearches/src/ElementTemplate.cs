/*
 * Describes the [Asset].[ElementTemplate] table, aliased et. Elements uses its Name for the
 * "Template" filter and for the ElementTemplateName output.
 */
using System;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class ElementTemplate : Table
  {
    public ElementTemplate()
      : base("[Asset].[ElementTemplate]", "et")
    {
      this.AddColumn(new TableColumn(this, "ID", CommonType.Guid));
      // Not used by the searches in this program.
      this.AddColumn(new TableColumn(this, "InheritancePath", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Name", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Level", CommonType.I4));
      this.AddColumn(new TableColumn(this, "Description", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Type", CommonType.WString));
      this.AddColumn(new TableColumn(this, "InstanceType", CommonType.WString));
      this.AddColumn(new TableColumn(this, "AllowElementToExtend", CommonType.Bool));
    }
  }
}
