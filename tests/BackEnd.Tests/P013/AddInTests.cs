/*
 * Exercises the spreadsheet add-in's ribbon commands, each test on a fresh AddInHost with its own
 * Plant store. A typical test picks the database, fills sheet cells from A1, clicks a ribbon
 * button with its dialogs answered in advance through Run, then checks sheet cells or reopens the
 * store through a new PISystems. Reading through a new PISystems instead of host.Db separates what
 * was saved to the store from in-memory edits. Two tests write past row 25000 to cover rows beyond
 * the first 25000-row page.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using PIAFBuilder;
using PIAFBuilder.Properties;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;

namespace BackEnd.Tests.P013
{
    [Collection("WinForms")]
    public class AddInTests
    {
        [Fact]
        public void SelectDatabaseNamesItAndEnablesTheCommands()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            Assert.Contains("Plant", host.Ribbon.DatabaseLabel.Label);
            Assert.True(host.Ribbon.ExportBtn.Enabled);
        }

        [Fact]
        public void ADroppedConnectionClearsTheSelectedDatabase()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // The ribbon's private db field is read by name; it must be null once the connection
            // drops.
            host.Db.PISystem.Disconnect();
            Assert.Null(Get(host.Ribbon, "db"));
        }

        [Fact]
        public void ImportAllElementsWritesARowPerElementUnderTheElementsColumns()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // Columns accepts the column dialog with the columns it offers, and Run closes the
            // progress dialog afterwards.
            host.Run(host.Ribbon.ImportAllElementsBtn, AddInHost.Columns);
            Assert.Equal(new[] { "Selected(x)", "Parent", "Name", "ObjectType", "Description", "Template", "Categories" }, Enumerable.Range(1, 7).Select(c => host.Cell(1, c)));
            // Pump1's row has Area1 as its parent, the element's type, and its template Pump, with
            // empty selection and description cells.
            Assert.Equal(new[] { "", "Area1", "Pump1", "Element", "", "Pump" }, Enumerable.Range(1, 6).Select(c => host.Cell(3, c)));
        }

        [Fact]
        public void AnEditedRowIsExportedAndRefreshedFromTheStore()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // A header row and one data row that gives Pump1 a new description.
            host.Fill(new[] { "Parent", "Name", "ObjectType", "Description" }, new[] { "Area1", "Pump1", "Element", "Edited" });
            host.Run(host.Ribbon.ExportBtn, options => Click(options, "editOptionsOkBtn"));
            // The store file is named after the PI system, and the export is checked in that
            // file's raw XML.
            Assert.Contains("Description=\"Edited\"", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("AF_STORE"), host.Db.PISystem.Name + ".xml")));

            // A separate PISystems changes the store behind the add-in; Refresh must bring the
            // change into row 2, column 4 (Description).
            AFDatabase db = new PISystems().DefaultPISystem.Databases["Plant"];
            db.Elements["Area1"].Elements["Pump1"].Description = "Changed in the store";
            db.ApplyChanges();
            host.Run(host.Ribbon.RefreshBtn);
            Assert.Equal("Changed in the store", host.Cell(2, 4));
        }

        [Fact]
        public void SelectAllMarksEveryRowAndDeselectAllClearsThem()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // Two data rows whose selection cells start out empty.
            host.Fill(new[] { "Selected(x)", "Parent", "Name" }, new[] { "", "", "Area1" }, new[] { "", "Area1", "Pump1" });
            host.Ribbon.SelectAllBtn.PerformClick();
            Assert.Equal(new[] { "x", "x" }, new[] { host.Cell(2, 1), host.Cell(3, 1) });
            host.Ribbon.DeselectAllBtn.PerformClick();
            Assert.Equal(new[] { "", "" }, new[] { host.Cell(2, 1), host.Cell(3, 1) });
        }

        // the used rows past the first 25000-row page, counted from row 1 and from the row below the last written one
        [Fact]
        public void UsedRowsAreCountedAcrossPagesFromTheStartRow()
        {
            var host = new AddInHost();
            for (int row = 1; row <= 25010; row++)
                host.Sheet.Cells[row, 1] = "x";
            // Counting from row 1 with an end of 25020 gives 25010, so the count carries on across
            // the page boundary and stops at the last used row.
            Assert.Equal(25010, ThisAddIn.GetUsedRowCount(host.Sheet, 1, 25020, 1));
            // Starting at 25001 with MaxRow as the end counts only rows 25001 to 25010, which is
            // 10.
            Assert.Equal(10, ThisAddIn.GetUsedRowCount(host.Sheet, 25001, ThisAddIn.MaxRow, 1));
        }

        [Fact]
        public void ResetToTemplateMarksTheSelectedValueCells()
        {
            var host = new AddInHost();
            host.Fill(new[] { "Name", "AttributeValue" }, new[] { "Flow", "12" });
            // The selection covers the Name and value cells, but only the AttributeValue cell
            // takes the reset command text, and Name stays Flow.
            host.Sheet.get_Range("A2", "B2").Select();
            host.Ribbon.ResetToTemplateBtn.PerformClick();
            Assert.Equal(new[] { "Flow", NonTranslatable.TEXT_ResetToTemplateCommand }, new[] { host.Cell(2, 1), host.Cell(2, 2) });
        }

        [Fact]
        public void AnOperationWhileACellIsEditedIsRefused()
        {
            var host = new AddInHost();
            // With EditMode set, the application reports that a cell is being edited.
            host.Application.EditMode = true;
            string caption = null;
            Answer(f => { caption = f.Text; f.Close(); });
            host.Ribbon.ExportBtn.PerformClick();
            Assert.Equal(Resources.LABEL_Cell_Being_Edited, caption);
        }

        [Fact]
        public void AboutShowsTheLastDuration()
        {
            var host = new AddInHost();
            string text = null;
            Answer(f => { text = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)); f.Close(); });
            host.Ribbon.AboutButton.PerformClick();
            // A fresh host has run no timed operation, so the dialog is expected to show 0 ms.
            Assert.Contains("0 ms", text);
        }
    
        [Fact]
        public void DeleteRemovesTheSelectedRowsObjectsFromTheStore()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // Deletion must be enabled in the export options, and Yes answers the confirmation.
            host.AddIn.ExportOpts.EnableDeletion = true;
            host.Fill(new[] { "Selected(x)", "Parent", "Name", "ObjectType" }, new[] { "x", "Area1", "Pump1", "Element" });
            host.Run(host.Ribbon.DeleteBtn, AddInHost.Yes);
            // The check goes through a new PISystems, so Pump1 must be gone from the store itself.
            Assert.Null(new PISystems().DefaultPISystem.Databases["Plant"].Elements["Area1"].Elements["Pump1"]);
        }

        // the first row of the second 25000-row page is a data row like the others
        [Fact]
        public void AnUnselectedRowOpeningALaterPageIsNotDeleted()
        {
            var host = new AddInHost();
            // Area2 is saved before the database is picked, so the add-in sees it.
            host.Db.Elements.Add("Area2");
            host.Db.ApplyChanges();
            host.SelectDatabase();
            host.AddIn.ExportOpts.EnableDeletion = true;
            host.Fill(new[] { "Selected(x)", "Parent", "Name", "ObjectType" });
            // Rows 2 to 25000 are given the Name "Unlisted" with empty selection cells, which
            // fills the first page.
            for (int row = 2; row <= 25000; row++)
                host.Sheet.Cells[row, 3] = "Unlisted";
            // Fill writes nothing for the 25000 empty arrays, so the two rows land on 25001
            // (unselected Pump1) and 25002 (selected Area2).
            host.Fill(Enumerable.Repeat(new string[0], 25000).Concat(new[] { new[] { "", "Area1", "Pump1", "Element" }, new[] { "x", "", "Area2", "Element" } }).ToArray());
            host.Run(host.Ribbon.DeleteBtn, AddInHost.Yes);
            AFDatabase db = new PISystems().DefaultPISystem.Databases["Plant"];
            Assert.Null(db.Elements["Area2"]);
            // Only the selected Area2 row is deleted; Pump1, opening the second page, stays.
            Assert.NotNull(db.Elements["Area1"].Elements["Pump1"]);
        }

        [Fact]
        public void SettingsAreKeptUnderTheUsersKey()
        {
            var host = new AddInHost();
            host.Ribbon.timeContextCombo.PerformTextChanged(Resources.LABEL_ValuesAtYesterdayMidnight);
            // The settings dialog's shading check box is ticked and OK is clicked.
            Answer(f => { ((CheckBox)Get(f, "ShadeNACellsCheckBox")).Checked = true; Click(f, "btnOK"); });
            host.Ribbon.SettingsBtn.PerformClick();
            Assert.True(host.AddIn.ImportOpts.ShadeNonApplicableCells);
            host.SelectDatabase();
            // a ribbon loaded again and new import settings read back what was saved
            var ribbon = (PIAFBuilderRibbon)host.AddIn.Load().Single();
            ribbon.PerformLoad();
            Assert.Contains("Plant", ribbon.DatabaseLabel.Label);
            // A new ImportSettings reads the registry key, where the yesterday-midnight preset is
            // kept as its abbreviation "y".
            var loaded = new ImportSettings(NonTranslatable.LABEL_ExcelImportOptionsRegKey);
            Assert.True(loaded.ShadeNonApplicableCells);
            Assert.Equal("y", loaded.ImportDataTimeContext);
        }

        [Fact]
        public void AnExportLeavesWhatEmptyCellsDoNotSayAndCreatesTheMissingCategoriesAndPIPoints()
        {
            var host = new AddInHost();
            host.Db.Elements["Area1"].Elements["Pump1"].Description = "Main pump";
            host.Db.ApplyChanges();
            host.SelectDatabase();
            // a selection column outside column A selects nothing
            host.Fill(new[] { "Parent", "Name", "ObjectType", "Description", "Categories", "AttributeDataReference", "AttributeConfigString", "Selected(x)" },
                new[] { "Area1", "Pump1", "Element", "", "Rotating" }, new[] { "Area1\\Pump1", "Flow", "Attribute", "", "", "PI Point", "Pump1.Flow" });
            // Both creation options are ticked so the missing Rotating category and the Pump1.Flow
            // point are created instead of failing the rows.
            host.Run(host.Ribbon.ExportBtn, options =>
            {
                ((CheckBox)Get(options, "AutomaticallyCreateCategoriesCheckBox")).Checked = true;
                ((CheckBox)Get(options, "EditOrCreatePITagsCheckBox")).Checked = true;
                Click(options, "editOptionsOkBtn");
            });
            AFElement pump = new PISystems().DefaultPISystem.Databases["Plant"].Elements["Area1"].Elements["Pump1"];
            // The empty Description cell leaves "Main pump" in place, while the Rotating category
            // is created and assigned.
            Assert.Equal(new[] { "Main pump", "Rotating" }, new[] { pump.Description, pump.Categories.Single().Name });
            // The new point is looked for in PISystems.xml, not in the database's file.
            Assert.Contains("Pump1.Flow", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("AF_STORE"), "PISystems.xml")));
        }

        [Fact]
        public void ARowReportedAsAnErrorChangesNothingAndTheCategoriesCellListsAllTheCategories()
        {
            var host = new AddInHost();
            AFElement pump = host.Db.Elements["Area1"].Elements["Pump1"];
            pump.Categories.Add(host.Db.ElementCategories["Equipment"]);
            // Pump1 starts out with two categories, Equipment and Rotating.
            pump.Categories.Add(host.Db.ElementCategories.Add("Rotating"));
            host.Db.ApplyChanges();
            host.SelectDatabase();
            // The Tank1 row names an unknown category, and the attribute row references the point
            // Missing.Flow.
            host.Fill(new[] { "Parent", "Name", "ObjectType", "Description", "Categories", "AttributeDataReference", "AttributeConfigString" },
                new[] { "Area1", "Pump1", "Element", "", "Equipment" }, new[] { "", "Tank1", "Element", "Big tank", "Nonexistent" },
                new[] { "Area1\\Pump1", "Flow", "Attribute", "Changed", "", "PI Point", "Missing.Flow" });
            // No goes on without asking again
            host.Run(host.Ribbon.ExportBtn, options => Click(options, "editOptionsOkBtn"),
                progress => Application.OpenForms.Cast<Form>().Last().Controls.OfType<Button>().First(b => b.Text.Contains("No")).PerformClick());
            AFDatabase db = new PISystems().DefaultPISystem.Databases["Plant"];
            AFElement stored = db.Elements["Area1"].Elements["Pump1"];
            // The Categories cell lists the full set, so Rotating, which is absent from it, is
            // removed.
            Assert.Equal("Equipment", stored.Categories.Single().Name);
            Assert.Null(db.Elements["Tank1"]);
            // The attribute row is refused as a whole: its Description "Changed" is not written,
            // and its config string stays empty.
            Assert.Equal(new[] { "", "" }, new[] { stored.Attributes["Flow"].Description, stored.Attributes["Flow"].ConfigString });
        }
    }
}
