/*
 * Offers the asset-database search category and registers its two search types, Elements and
 * ElementAttributes, under each type's DefaultName.
 */
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  public class AssetSearchCategory : SearchCategory
  {
    public AssetSearchCategory(SearchFactory searchFactory)
      : base(searchFactory, "Asset Database", "Contains searches covering the asset database.")
    {
      // Types are stored here rather than instances; both constructors look tables up through the
      // factory by alias.
      searchTypes[Elements.DefaultName] = typeof(Elements);
      searchTypes[ElementAttributes.DefaultName] = typeof(ElementAttributes);
    }
  }
}
