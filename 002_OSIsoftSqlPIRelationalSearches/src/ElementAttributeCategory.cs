/*
 * Describes the [Asset].[ElementAttributeCategory] link table, aliased eac, which joins attribute
 * IDs to category IDs.
 */
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class ElementAttributeCategory : Table
  {
    public ElementAttributeCategory()
      : base("[Asset].[ElementAttributeCategory]", "eac")
    {
      this.AddColumn(new TableColumn(this, "ElementAttributeID", CommonType.Guid));
      this.AddColumn(new TableColumn(this, "CategoryID", CommonType.Guid));
    }
  }
}
