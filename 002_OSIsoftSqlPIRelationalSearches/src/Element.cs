/*
 * Describes the [Asset].[Element] table, aliased e. PISearchFactory relates its ID to
 * ElementHierarchy, ElementCategory and ElementAttribute rows.
 */
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class Element : Table
  {
    public Element()
      : base("[Asset].[Element]", "e")
    {
      this.AddColumn(new TableColumn(this, "ID", CommonType.Guid));
      this.AddColumn(new TableColumn(this, "Name", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Description", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Comment", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Revision", CommonType.I8));
      this.AddColumn(new TableColumn(this, "HasChildren", CommonType.Bool));
      this.AddColumn(new TableColumn(this, "HasMultipleVersions", CommonType.Bool));
      // Joined to ElementTemplate.ID (one template to many elements). Elements filters on it as
      // "Template ID" and shows it paired with et.ID.
      this.AddColumn(new TableColumn(this, "ElementTemplateID", CommonType.Guid));
    }
  }
}
