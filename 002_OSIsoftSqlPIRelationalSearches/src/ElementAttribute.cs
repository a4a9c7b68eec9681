/*
 * Describes the [Asset].[ElementAttribute] table, aliased ea. The ElementAttributes search both
 * filters and shows its columns.
 */
using System;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class ElementAttribute : Table
  {
    public ElementAttribute()
      : base("[Asset].[ElementAttribute]", "ea")
    {
      this.AddColumn(new TableColumn(this, "ID", CommonType.Guid));
      // Matched by the "Path Pattern" LIKE parameter of ElementAttributes.
      this.AddColumn(new TableColumn(this, "Path", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Name", CommonType.WString));
      // Bounded from both sides by the "Minimum Level" and "Maximum Level" parameters; their
      // descriptions call it zero-based.
      this.AddColumn(new TableColumn(this, "Level", CommonType.I4));
      this.AddColumn(new TableColumn(this, "Description", CommonType.WString));
      this.AddColumn(new TableColumn(this, "IsConfigurationItem", CommonType.Bool));
      this.AddColumn(new TableColumn(this, "ValueType", CommonType.WString));
      this.AddColumn(new TableColumn(this, "EnumerationSetID", CommonType.Guid));
      this.AddColumn(new TableColumn(this, "EnumerationSetName", CommonType.WString));
      // Joined to the plug-in table's ID so the search can show the plug-in name as
      // DataReferencePlugInName.
      this.AddColumn(new TableColumn(this, "DataReferencePlugInID", CommonType.Guid));
      this.AddColumn(new TableColumn(this, "ConfigString", CommonType.WString));
      // Joined to the uom table's ID so the search can show DefaultUOMName.
      this.AddColumn(new TableColumn(this, "DefaultUOMID", CommonType.Guid));
      this.AddColumn(new TableColumn(this, "ElementTemplateAttributeID", CommonType.Guid));
      // Joined to Element.ID; ElementAttributes uses it as its main "Element ID" enum filter.
      this.AddColumn(new TableColumn(this, "ElementID", CommonType.Guid));
    }
  }
}
