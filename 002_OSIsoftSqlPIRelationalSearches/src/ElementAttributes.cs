/*
 * Defines the "Element Attributes" search over ea, adding the plug-in and unit-of-measure tables
 * for display names. Because the PIJoinSearch base constructor runs first, the Database parameter
 * precedes every parameter added here. The category filter reaches ea only through the eac link
 * table, using the relationships PISearchFactory declares. Element ID is the main parameter; the
 * other parameters narrow by path, level range, name, description and category. The output columns
 * follow, and three of them come from joined tables.
 */
using System;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  public class ElementAttributes : PIJoinSearch
  {
    public static String DefaultName
    {
      get
      {
        return "Element Attributes";
      }
    }

    public static String DefaultDescription
    {
      get
      {
        return "Searches the current element hierarchy for element attributes.";
      }
    }

    public ElementAttributes(SearchFactory searchFactory)
      : base(searchFactory, DefaultName, DefaultDescription)
    {
      // Aliases must match the names the tables were registered under in PISearchFactory.
      Table ea = searchFactory.GetTable("ea");
      Table eac = searchFactory.GetTable("eac");
      Table c = searchFactory.GetTable("c");
      Table pi = searchFactory.GetTable("pi");
      Table uom = searchFactory.GetTable("uom");

      String wildcardComment = PIJoinSearch.GetWildcardComment();

      // Stored as mainParameter before being added, so the JoinSearch base can treat it separately
      // from the other filters.
      this.mainParameter = new EnumParameter(this, "Element ID", "Constrains element attributes to be returned by their element.", ea.GetColumn("ElementID"));
      this.AddParameter(this.mainParameter);

      this.AddParameter(new LikePatternParameter(this, @"Path Pattern", "Describes sub-hierarchy to be searched." + Environment.NewLine + wildcardComment + @"Example: '\Measurements\%'" + Environment.NewLine, ea.GetColumn("Path")));
      // Minimum (GreaterEqual) and Maximum (LessEqual) form an inclusive range: 1 and 2 return
      // levels 1 and 2.
      this.AddParameter(new ComparisonParameter(this, "Minimum Level", "Constrains level of the element attributes to be returned. Zero-based.", ea.GetColumn("Level"), ComparisonParameter.ComparisonType.GreaterEqual));
      this.AddParameter(new ComparisonParameter(this, "Maximum Level", "Constrains level of the element attributes to be returned. Zero-based.", ea.GetColumn("Level"), ComparisonParameter.ComparisonType.LessEqual));
      this.AddParameter(new LikePatternParameter(this, "Name Pattern", wildcardComment, ea.GetColumn("Name")));
      this.AddParameter(new LikePatternParameter(this, "Description Pattern", wildcardComment, ea.GetColumn("Description")));
      // Filters on c.Name and restricts c.Type to "ElementAttribute" so element categories with
      // the same name do not match.
      this.AddParameter(new CategoryParameter(this, "Category", "Constrains element attributes to be returned by the category/categories they are members of.", c.GetColumn("Name"), "ElementAttribute"));

      // An empty label string is passed for most columns; ID, DataReferencePlugInName and
      // DefaultUOMName get explicit labels.
      this.AddColumn(new SearchColumn(this, ea.GetColumn("ID"), "ID", false));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("Path"), "", true));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("Name"), "", true));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("Level"), "", false));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("Description"), "", true));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("IsConfigurationItem"), "", false));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("ValueType"), "", true));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("EnumerationSetName"), "", false));
      // Comes from the plug-in table through ea.DataReferencePlugInID, labelled so it is not
      // confused with ea.Name.
      this.AddColumn(new SearchColumn(this, pi.GetColumn("Name"), "DataReferencePlugInName", false));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("ConfigString"), "", false));
      this.AddColumn(new SearchColumn(this, uom.GetColumn("Name"), "DefaultUOMName", false));
      this.AddColumn(new SearchColumn(this, ea.GetColumn("ElementID"), "", false));
    }
  }
}
