using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class ElementHierarchy : Table
  {
    public ElementHierarchy()
      : base("[Asset].[ElementHierarchy]", "eh")
    {
      this.AddColumn(new TableColumn(this, "ElementID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "Path", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Name", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Level", CommonType.Int));
    }
  }
}
