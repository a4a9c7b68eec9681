/*
 * Builds searches from PISearchFactory, sets their parameters or links their columns, and checks
 * the SQL text each one generates; no query is run. CompoundSearch joins searches linked through
 * ColumnLink into one query of derived tables.
 */
using System.Data;
using System.Linq;
using OSIsoft.Sql.PIRelationalSearches;
using OSIsoft.Sql.RelationalSearches;
using Xunit;

namespace BackEnd.Tests.P016
{
    public class RelationalSearchTests
    {
        /// <summary>
        /// Every search here is in the Asset Database category. The Database parameter supplies the
        /// bracketed name, db, used in each table name.
        /// </summary>
        private static Search Create(SearchFactory factory, string name)
        {
            Search search = factory.CreateSearch("Asset Database", name);
            search.GetParameter("Database").Value = "db";
            return search;
        }

        [Fact]
        public void FactoryOffersTheTwoAssetSearches()
        {
            var factory = new PISearchFactory();
            Assert.Equal("Asset Database", factory.GetSearchCategories().Rows[0]["Name"]);
            var names = factory.GetSearches("Asset Database").Rows.Cast<DataRow>().Select(r => (string)r["Name"]);
            // The names are sorted before comparing, so the test does not depend on the order in
            // which the factory returns them.
            Assert.Equal(new[] { "Element Attributes", "Elements" }, names.OrderBy(n => n));
        }

        [Fact]
        public void ElementsSearchJoinsOnlyTheTablesItsParametersNeed()
        {
            Search elements = Create(new PISearchFactory(), "Elements");
            elements.GetParameter("Path Pattern").Value = @"\A\%";
            elements.GetParameter("Maximum Level").Value = 3;
            // The second value holds a quote, which the SQL must double.
            elements.GetParameter("Category").Values = new object[] { "x", "it's" };

            string sql = elements.GenerateSqlQuery();

            // The expected text is rewritten with the platform's newline so that it matches the
            // generated text.
            Assert.StartsWith("SELECT eh.Path, eh.Name\r\nFROM [db].[Asset].[ElementHierarchy] eh".Replace("\r\n", System.Environment.NewLine), sql);
            Assert.Contains(@"WHERE eh.Path LIKE N'\A\%'", sql);
            Assert.Contains("AND eh.Level <= 3", sql);
            Assert.Contains("INNER JOIN [db].[Asset].[Category] c ON c.ID = ec.CategoryID", sql);
            // Each category value becomes a Unicode literal: x gives N'x' and it's gives N'it''s'.
            Assert.Contains("AND c.Name IN (N'x', N'it''s')", sql);
            // No template parameter is set, so no template table is joined.
            Assert.DoesNotContain("ElementTemplate", sql);
        }

        [Fact]
        public void AttributesLinkedToElementsBecomeAJoinOfTwoDerivedTables()
        {
            var factory = new PISearchFactory();
            Search elements = Create(factory, "Elements");
            elements.GetParameter("Path Pattern").Value = @"\A\%";
            Search attributes = Create(factory, "Element Attributes");
            // Links the attributes' Element ID to the elements' ID column, which makes the
            // elements search a source for the attributes search.
            attributes.GetParameter("Element ID").ColumnLink = elements.GetColumn("ID");

            // Only attributes is passed; the linked elements search is drawn in, and each search
            // becomes a derived table, t1 and t2.
            string sql = new CompoundSearch(new[] { attributes }).GenerateSqlQuery();

            Assert.Contains("SELECT eh.ElementID ID, eh.Path, eh.Name", sql);
            Assert.Contains("ea.ElementID [Element ID Parameter]", sql);
            // The join follows the link: the attributes' parameter column matched to the elements'
            // ID.
            Assert.Contains("ON t2.[Element ID Parameter] = t1.[ID]", sql);
        }

        [Fact]
        public void SearchesLinkedThroughALaterOneJoinAndACircleIsRefused()
        {
            var factory = new PISearchFactory();
            Search elements = Create(factory, "Elements");
            Search attributes = Create(factory, "Element Attributes");
            Search named = Create(factory, "Elements");
            attributes.GetParameter("Element ID").ColumnLink = elements.GetColumn("ID");
            // The attributes search now depends on one search listed before it and one listed
            // after it.
            attributes.GetParameter("Name Pattern").ColumnLink = named.GetColumn("Name");

            string sql = new CompoundSearch(new[] { elements, attributes, named }).GenerateSqlQuery();

            // Both links become join conditions, whatever the position of the other search.
            Assert.Contains("[Element ID Parameter] = t", sql);
            Assert.Contains("[Name Pattern Parameter] = t", sql);

            // Elements now depends on attributes, which already depends on elements, forming a
            // circle.
            elements.GetParameter("Path Pattern").ColumnLink = attributes.GetColumn("Path");
            // Throws<Exception> requires that exact type, and the constructor refuses the circle.
            Assert.Contains("circle", Assert.Throws<System.Exception>(() => new CompoundSearch(new[] { attributes })).Message);
        }

        [Fact]
        public void PlugInAndUomTablesAreNamedInTheSystemCatalog()
        {
            Search attributes = Create(new PISearchFactory(), "Element Attributes");
            // Selecting these columns pulls in the tables that give their names.
            attributes.GetColumn("DataReferencePlugInName").IsSelected = true;
            attributes.GetColumn("DefaultUOMName").IsSelected = true;

            string sql = attributes.GenerateSqlQuery();

            // The plug-in and unit tables are read from the System database, not from db.
            Assert.Contains("INNER JOIN [System].[AF].[PlugIn] pi ON pi.ID = ea.DataReferencePlugInID", sql);
            Assert.Contains("INNER JOIN [System].[UnitOfMeasure].[UOM] uom ON uom.ID = ea.DefaultUOMID", sql);
            Assert.Contains("FROM [db].[Asset].[ElementAttribute] ea", sql);

            // without its own table the search still ends
            foreach (SearchColumn column in attributes.Columns)
                column.IsSelected = column.Name == "DefaultUOMName";
            // Runs on a task with a ten-second wait, so a generator that does not finish fails the
            // test instead of hanging it.
            var query = System.Threading.Tasks.Task.Run(() => attributes.GenerateSqlQuery());
            Assert.True(query.Wait(10000));
            Assert.StartsWith("SELECT uom.Name DefaultUOMName", query.Result);
        }
    }
}
