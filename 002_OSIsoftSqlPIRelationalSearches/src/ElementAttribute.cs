using System;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class ElementAttribute : Table
  {
    public ElementAttribute()
      : base("[Asset].[ElementAttribute]", "ea")
    {
      this.AddColumn(new TableColumn(this, "ID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "Path", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Name", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Level", CommonType.Int));
      this.AddColumn(new TableColumn(this, "Description", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "IsConfigurationItem", CommonType.Bool));
      this.AddColumn(new TableColumn(this, "ValueType", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "EnumerationSetID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "EnumerationSetName", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "DataReferencePlugInID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "ConfigString", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "DefaultUOMID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "ElementTemplateAttributeID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "ElementID", CommonType.UniqueIdentifier));
    }
  }
}
