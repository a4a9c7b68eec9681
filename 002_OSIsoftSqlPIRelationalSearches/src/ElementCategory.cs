/*
 * Describes the [Asset].[ElementCategory] link table, aliased ec, which joins element IDs to
 * category IDs.
 */
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class ElementCategory : Table
  {
    public ElementCategory()
      : base("[Asset].[ElementCategory]", "ec")
    {
      this.AddColumn(new TableColumn(this, "ElementID", CommonType.Guid));
      this.AddColumn(new TableColumn(this, "CategoryID", CommonType.Guid));
    }
  }
}
