using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class Element : Table
  {
    public Element()
      : base("[Asset].[Element]", "e")
    {
      this.AddColumn(new TableColumn(this, "ID", CommonType.UniqueIdentifier));
      this.AddColumn(new TableColumn(this, "Name", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Description", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Comment", CommonType.VarWChar));
      this.AddColumn(new TableColumn(this, "Revision", CommonType.BigInt));
      this.AddColumn(new TableColumn(this, "HasChildren", CommonType.Bool));
      this.AddColumn(new TableColumn(this, "HasMultipleVersions", CommonType.Bool));
      this.AddColumn(new TableColumn(this, "ElementTemplateID", CommonType.UniqueIdentifier));
    }
  }
}
