/*
 * Adds a parameter naming the AF database. Its empty predicate keeps it out of WHERE, and
 * PIJoinSearch.GenerateDerivedTable reads its value as the catalog prefix instead.
 */
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  class DatabaseParameter : SearchParameter
  {
    public DatabaseParameter(Search search)
      : base(search, "Database", "AF Database", CommonType.WString, false, 1, true, null, false)
    {
    }

    public override string GeneratePredicate(TableColumn underlyingTableColumn)
    {
      return "";
    }
  }
}
