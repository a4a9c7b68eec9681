/*
 * Each test builds an AddInHost, adds what it needs to the host's database, selects that database,
 * then presses a ribbon button through host.Run. The handlers passed to Run answer, in turn, the
 * dialogs the button opens: usually a search answered by Choose, then the column dialog answered
 * by Columns. Afterwards the sheet is read back with Column, by header, or with Cell, by row and
 * column. In every test that adds objects to the store, it adds them before SelectDatabase.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;
using static BackEnd.Tests.P013.AddInHost;

namespace BackEnd.Tests.P013
{
    /// <summary>The import commands: objects of the store written into the sheet, one row each.</summary>
    [Collection("WinForms")]
    public class ImportTests
    {
        [Fact]
        public void CategoriesOfOneKindAreImported()
        {
            var host = new AddInHost();
            host.Db.AttributeCategories.Add("Process");
            host.Db.ApplyChanges();
            host.SelectDatabase();
            host.Run(host.Ribbon.ImportAttributeCategoriesBtn, Columns);
            // Only the added category is expected, because this button lists attribute categories
            // and no other kind.
            Assert.Equal(new[] { "Process" }, host.Column("Name"));
        }

        [Fact]
        public void AllCategoriesAreImportedUnderTheCategoriesColumns()
        {
            var host = new AddInHost();
            host.Db.AttributeCategories.Add("Process");
            host.Db.ApplyChanges();
            host.SelectDatabase();
            host.Run(host.Ribbon.ImportAllCategoriesBtn, Columns);
            // Row 1 holds the headers. Column 6 is expected to be empty, so this layout ends after
            // five columns.
            Assert.Equal(new[] { "Selected(x)", "Parent", "Name", "ObjectType", "Description", "" }, Enumerable.Range(1, 6).Select(c => host.Cell(1, c)));
            // Both kinds come in one run: the added attribute category and an element category
            // that the host's database already holds.
            Assert.Equal(new[] { "AttributeCategory", "ElementCategory" }, host.Column("ObjectType"));
        }

        [Fact]
        public void TemplatesFoundAreHandedToTheColumnDialog()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            int templates = 0;
            // The handler reads the private templates list that the column dialog was handed, then
            // answers the dialog with Columns, so the count is what the search passed on.
            host.Run(host.Ribbon.FindTemplatesBtn, Choose("Pump"), dialog => { templates = ((IAFList)Get(dialog, "templates")).Count; Columns(dialog); });
            // Choose("Pump") matches a single template.
            Assert.Equal(1, templates);
            Assert.Equal(new[] { "Pump" }, host.Column("Name"));
        }

        [Fact]
        public void ARefreshRewritesTheSelectedRowsInPlaceAndAnObjectIsListedOnce()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            host.Run(host.Ribbon.FindElementsBtn, Choose("Area1", "Pump1"), Columns);
            Assert.Equal(new[] { "Area1", "Pump1" }, host.Column("Name"));
            // Marks every row, so the refresh acts on all of them.
            host.Ribbon.SelectAllBtn.PerformClick();
            host.Run(host.Ribbon.RefreshBtn);
            // The refresh writes over the same rows rather than appending them: there are still
            // two names, in the same order.
            Assert.Equal(new[] { "Area1", "Pump1" }, host.Column("Name"));
            // The selection marks survive the rewrite.
            Assert.Equal(new[] { "x", "x" }, host.Column("Selected(x)"));
        }

        [Fact]
        public void ReferencedValuesFollowTheDataOptionsAndTheTime()
        {
            var host = new AddInHost();
            host.Db.PISystem.UOMDatabase.UOMClasses.Add("Length", "meter", "m");
            // AllowCreate makes the element, and CreateUpdatePIPoint makes the PI point named in
            // the config string.
            host.Db.PISystem.ImportXml(host.Db, PIImportMode.AllowCreate | PIImportMode.CreateUpdatePIPoint, XmlReader.Create(new StringReader(
                "<AF><AFElement Name='Tank'><AFAttribute Name='Level' Type='System.Double' Value='3' UOM='meter' DataReference='PI Point' ConfigString='Tank.Level;ReadOnly=True' /></AFElement></AF>")), null);
            host.SelectDatabase();
            // With prompting off, the later runs write over the sheet without asking. Full config
            // strings are shown first.
            host.AddIn.ImportOpts.PromptForOverwrite = host.AddIn.ImportOpts.ShowSimplifiedConfigStrings = false;
            // SingleOrDefault lets the value column be empty and then gives null, while the config
            // string column must hold exactly one cell.
            Func<string[]> cells = () => new[] { host.Column("AttributeValue").SingleOrDefault(), host.Column("AttributeConfigString").Single() };
            host.Run(host.Ribbon.FindElementAttributesBtn, Choose("Level"), Columns);
            // Referenced data is off, so no value is read from the point and the whole config
            // string shows.
            Assert.Equal(new[] { null, "Tank.Level;ReadOnly=True" }, cells());

            host.AddIn.ImportOpts.ShowSimplifiedConfigStrings = host.AddIn.ImportOpts.AppendUOMsToValues = true;
            host.Ribbon.ImportReferencedDataCheckBox.Checked = true;
            // Checked is set first and the click raised after it, so the click's handler sees the
            // box as checked.
            host.Ribbon.ImportReferencedDataCheckBox.PerformClick();
            host.Run(host.Ribbon.FindElementAttributesBtn, Choose("Level"), Columns);
            // The point's value is now read and its unit symbol appended, so 3 and m give "3 m".
            // The simplified string drops ";ReadOnly=True".
            Assert.Equal(new[] { "3 m", "Tank.Level" }, cells());

            // Moves the time context a day ahead through the combo's text change.
            host.Ribbon.timeContextCombo.PerformTextChanged(DateTime.Now.AddDays(1).ToString());
            host.Run(host.Ribbon.FindElementAttributesBtn, Choose("Level"), Columns);
            // At that time no value comes back, while the config string stays simplified.
            Assert.Equal(new[] { null, "Tank.Level" }, cells());
        }

        [Fact]
        public void ReferenceTypesAreImported()
        {
            var host = new AddInHost();
            host.Db.ReferenceTypes.Add("Feeds");
            host.Db.ApplyChanges();
            host.SelectDatabase();
            host.Run(host.Ribbon.ImportReferenceTypesBtn, Columns);
            // Reference types come in through their own button, one row per type.
            Assert.Equal(new[] { "Feeds" }, host.Column("Name"));
        }

        [Fact]
        public void UnitsOfMeasureAreImportedWithTheirClasses()
        {
            var host = new AddInHost();
            host.Db.PISystem.UOMDatabase.UOMClasses.Add("Length", "meter", "m");
            host.SelectDatabase();
            host.Run(host.Ribbon.ImportUOMDBBtn, Columns);
            // The rows run database, class, unit: the UOMDatabase row comes first, then the Length
            // class added here, then its meter unit.
            Assert.Equal(new[] { "UOMDatabase", "Length", "meter" }, host.Column("Name"));
        }

        [Fact]
        public void AttributesFoundAreImportedUnderTheirElement()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            host.Run(host.Ribbon.FindElementAttributesBtn, Choose("Flow"), Columns);
            // Parent holds the element's path below the database and Name holds the attribute.
            Assert.Equal(new[] { "Area1\\Pump1", "Flow" }, new[] { host.Column("Parent").Single(), host.Column("Name").Single() });
        }

        [Fact]
        public void ModelsAreStoredAndImportedAsModels()
        {
            var host = new AddInHost();
            // An AFModel goes into the Elements collection like any element.
            host.Db.Elements.Add(new AFModel("Line1"));
            host.Db.ApplyChanges();
            host.SelectDatabase();
            host.Run(host.Ribbon.ImportAllModelsBtn, Columns);
            // It is still listed with ObjectType Model rather than as a plain element.
            Assert.Equal(new[] { "Line1", "Model" }, new[] { host.Column("Name").Single(), host.Column("ObjectType").Single() });
        }

        [Fact]
        public void TransfersComeFromASavedSearch()
        {
            var host = new AddInHost();
            host.Db.EventFrames.Add(new AFEventFrame("Batch1"));
            // The event frame and the transfer share EventFrames, so the search has to tell them
            // apart.
            host.Db.EventFrames.Add(new AFTransfer("Move1"));
            host.Db.ApplyChanges();
            // Registers the collection name for transfer searches before a collection is made
            // under that name.
            UserSettings.AddSearchCollectionName("Transfer Searches", AFIdentity.TransferSearches);
            var search = new AFTransferSearch(host.Db, false) { Name = "Moves" };
            new AFTransferSearches("Transfer Searches", host.Db).Add(search);
            // Saves the search so that the dialog can list it.
            search.PersistCriteria();
            host.SelectDatabase();
            host.Run(host.Ribbon.PersistedTransferSearchesBtn, dialog =>
            {
                var searches = (AFViewControl)Get(dialog, "searchesViewControl");
                // Selects the first listed search by putting its item's Tag into AFSelection.
                searches.AFSelection = searches.AFListView.Items[0].Tag;
                // The search runs before OK is pressed, so the dialog has results to hand on.
                Click(dialog, "executeSearchBtn");
                Click(dialog, "btnOK");
            }, Columns);
            // Only the transfer is imported; Batch1, a plain event frame, is not.
            Assert.Equal(new[] { "Move1" }, host.Column("Name"));
        }
    }
}
