/*
 * Describes the [Asset].[ElementHierarchy] table, aliased eh. It gives each element a Path, Name
 * and Level, joined one-to-one to Element.ID.
 */
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class ElementHierarchy : Table
  {
    public ElementHierarchy()
      : base("[Asset].[ElementHierarchy]", "eh")
    {
      this.AddColumn(new TableColumn(this, "ElementID", CommonType.Guid));
      this.AddColumn(new TableColumn(this, "Path", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Name", CommonType.WString));
      this.AddColumn(new TableColumn(this, "Level", CommonType.I4));
    }
  }
}
