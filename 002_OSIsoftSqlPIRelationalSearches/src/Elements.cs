/*
 * Defines the "Elements" search, joining the hierarchy, element, template and category tables. The
 * path pattern on eh is the main parameter. Some parameters and output columns are given a list of
 * columns instead of one. Each list pairs columns that PISearchFactory declares equal:
 * eh.ElementID with e.ID, e.ElementTemplateID with et.ID, and the two Name columns. Either member
 * of a pair therefore yields the same value, whichever tables the join ends up using. Category
 * filtering reaches c through ec.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  public class Elements : PIJoinSearch
  {
    public static String DefaultName
    {
      get
      {
        return "Elements";
      }
    }

    public static String DefaultDescription
    {
      get
      {
        return "Searches the current element hierarchy for elements.";
      }
    }

    public Elements(SearchFactory searchFactory)
      : base(searchFactory, DefaultName, DefaultDescription)
    {
      // Fetched by alias from the factory, so PISearchFactory must have registered all five tables
      // before this runs; ec is reached only via relationships.
      Table eh = searchFactory.GetTable("eh");
      Table e = searchFactory.GetTable("e");
      Table et = searchFactory.GetTable("et");
      Table ec = searchFactory.GetTable("ec");
      Table c = searchFactory.GetTable("c");

      String wildcardComment = PIJoinSearch.GetWildcardComment();
      // Example pattern '\NuGreen\Little Rock\Extruding Process\%' matches that element and
      // everything below it, since '%' spans further path segments.
      this.mainParameter = new LikePatternParameter(this, "Path Pattern", "Describes sub-hierarchy to be searched." + Environment.NewLine + wildcardComment + @"Example: '\NuGreen\Little Rock\Extruding Process\%'" + Environment.NewLine, eh.GetColumn("Path"));
      this.AddParameter(this.mainParameter);
      // With 305 this gives an inclusive zero-based range on eh.Level; setting only one bound
      // leaves the other side open.
      this.AddParameter(new ComparisonParameter(this, "Minimum Level", "Constrains level of the elements to be returned. Zero-based.", eh.GetColumn("Level"), ComparisonParameter.ComparisonType.GreaterEqual));
      this.AddParameter(new ComparisonParameter(this, "Maximum Level", "Constrains level of the elements to be returned. Zero-based.", eh.GetColumn("Level"), ComparisonParameter.ComparisonType.LessEqual));
      // Name Pattern tests both Name columns, the same pair used for the Name output column below.
      List<TableColumn> namePatternParameterTableColumns = new List<TableColumn>();
      namePatternParameterTableColumns.Add(e.GetColumn("Name"));
      namePatternParameterTableColumns.Add(eh.GetColumn("Name"));
      this.AddParameter(new LikePatternParameter(this, "Name Pattern", wildcardComment, namePatternParameterTableColumns));
      this.AddParameter(new LikePatternParameter(this, "Description Pattern", wildcardComment, e.GetColumn("Description")));
      // Template filters by template name through et, while Template ID filters
      // e.ElementTemplateID directly and so needs no et row.
      this.AddParameter(new EnumParameter(this, "Template", "Constrains elements to be returned by the template they directly inherit from.", et.GetColumn("Name")));
      this.AddParameter(new EnumParameter(this, "Template ID", "Constrains elements to be returned by the template they directly inherit from.", e.GetColumn("ElementTemplateID")));
      // Type "Element" makes CategoryParameter add c.Type = N'Element', excluding attribute
      // categories.
      this.AddParameter(new CategoryParameter(this, "Category", "Constrains elements to be returned by the category/categories they are members of.", c.GetColumn("Name"), "Element"));

      // Each list below is one output column backed by related columns; ID is labelled explicitly,
      // the others pass an empty label.
      List<TableColumn> idColumns = new List<TableColumn>();
      idColumns.Add(eh.GetColumn("ElementID"));
      idColumns.Add(e.GetColumn("ID"));
      List<TableColumn> nameColumns = new List<TableColumn>();
      nameColumns.Add(eh.GetColumn("Name"));
      nameColumns.Add(e.GetColumn("Name"));
      List<TableColumn> etIDColumns = new List<TableColumn>();
      etIDColumns.Add(e.GetColumn("ElementTemplateID"));
      etIDColumns.Add(et.GetColumn("ID"));
      this.AddColumn(new SearchColumn(this, idColumns, "ID", false));
      this.AddColumn(new SearchColumn(this, eh.GetColumn("Path"), "", true));
      this.AddColumn(new SearchColumn(this, nameColumns, "", true));
      this.AddColumn(new SearchColumn(this, eh.GetColumn("Level"), "", false));
      this.AddColumn(new SearchColumn(this, e.GetColumn("Description"), "", false));
      this.AddColumn(new SearchColumn(this, e.GetColumn("Comment"), "", false));
      this.AddColumn(new SearchColumn(this, e.GetColumn("Revision"), "", false));
      this.AddColumn(new SearchColumn(this, e.GetColumn("HasChildren"), "", false));
      this.AddColumn(new SearchColumn(this, e.GetColumn("HasMultipleVersions"), "", false));
      this.AddColumn(new SearchColumn(this, etIDColumns, "", false));
      // Labelled ElementTemplateName so it is not confused with the element's own Name column.
      this.AddColumn(new SearchColumn(this, et.GetColumn("Name"), "ElementTemplateName", false));
    }
  }
}
