using System.Linq;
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
            Assert.Equal(new[] { "Process" }, host.Column("Name"));
        }

        [Fact]
        public void ReferenceTypesAreImported()
        {
            var host = new AddInHost();
            host.Db.ReferenceTypes.Add("Feeds");
            host.Db.ApplyChanges();
            host.SelectDatabase();
            host.Run(host.Ribbon.ImportReferenceTypesBtn, Columns);
            Assert.Equal(new[] { "Feeds" }, host.Column("Name"));
        }

        [Fact]
        public void UnitsOfMeasureAreImportedWithTheirClasses()
        {
            var host = new AddInHost();
            host.Db.PISystem.UOMDatabase.UOMClasses.Add("Length", "meter", "m");
            host.SelectDatabase();
            host.Run(host.Ribbon.ImportUOMDBBtn, Columns);
            Assert.Equal(new[] { "UOMDatabase", "Length", "meter" }, host.Column("Name"));
        }

        [Fact]
        public void AttributesFoundAreImportedUnderTheirElement()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            host.Run(host.Ribbon.FindElementAttributesBtn, Choose("Flow"), Columns);
            Assert.Equal(new[] { "Area1\\Pump1", "Flow" }, new[] { host.Column("Parent").Single(), host.Column("Name").Single() });
        }

        [Fact]
        public void ModelsAreStoredAndImportedAsModels()
        {
            var host = new AddInHost();
            host.Db.Elements.Add(new AFModel("Line1"));
            host.Db.ApplyChanges();
            host.SelectDatabase();
            host.Run(host.Ribbon.ImportAllModelsBtn, Columns);
            Assert.Equal(new[] { "Line1", "Model" }, new[] { host.Column("Name").Single(), host.Column("ObjectType").Single() });
        }

        [Fact]
        public void TransfersComeFromASavedSearch()
        {
            var host = new AddInHost();
            host.Db.EventFrames.Add(new AFEventFrame("Batch1"));
            host.Db.EventFrames.Add(new AFTransfer("Move1"));
            host.Db.ApplyChanges();
            UserSettings.AddSearchCollectionName("Transfer Searches", AFIdentity.TransferSearches);
            var search = new AFTransferSearch(host.Db, false) { Name = "Moves" };
            new AFTransferSearches("Transfer Searches", host.Db).Add(search);
            search.PersistCriteria();
            host.SelectDatabase();
            host.Run(host.Ribbon.PersistedTransferSearchesBtn, dialog =>
            {
                var searches = (AFViewControl)Get(dialog, "searchesViewControl");
                searches.AFSelection = searches.AFListView.Items[0].Tag;
                Click(dialog, "executeSearchBtn");
                Click(dialog, "btnOK");
            }, Columns);
            Assert.Equal(new[] { "Move1" }, host.Column("Name"));
        }
    }
}
