/*
 * Tests more ribbon commands, each on a fresh AddInHost. Dialogs are answered in advance with the
 * host's Columns and Yes helpers or with handlers that capture a caption or message, and results
 * are read from sheet cells, the import options or the error list dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using PIAFBuilder.Properties;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;
using static BackEnd.Tests.P013.AddInHost;

namespace BackEnd.Tests.P013
{
    /// <summary>The ribbon's other commands: headers, help, the import options, and a database deleted meanwhile.</summary>
    [Collection("WinForms")]
    public class CommandTests
    {
        [Fact]
        public void HeadersAreWrittenFromTheColumnDialogWithTheSelectionInColumnA()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // The answer is registered before the click because the column dialog opens during it.
            Answer(Columns);
            host.Ribbon.HeadersBtn.PerformClick();
            Assert.Equal(new[] { "Selected(x)", "Parent", "Name", "ObjectType" }, Enumerable.Range(1, 4).Select(c => host.Cell(1, c)));
            // The selection cell of row 2 gets an "x", while its Parent cell stays empty.
            Assert.Equal(new[] { "x", "" }, new[] { host.Cell(2, 1), host.Cell(2, 2) });
        }

        [Fact]
        public void SelectAllInTheColumnDialogChecksTheOptionalColumnsToo()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // one optional column checks the type's row already
            host.Fill(new[] { "Selected(x)", "Parent", "Name", "ObjectType", "Description" });
            // The question comes first; its handler queues the column dialog's answer before
            // clicking Yes, because that dialog opens only after the question is answered.
            Answer(question => { Answer(dialog => { Click(dialog, "selectAllBtn"); Columns(dialog); }); Yes(question); });
            host.Ribbon.HeadersBtn.PerformClick();
            // Ten header cells are searched because the position of the added column is not fixed.
            Assert.Contains("Categories", Enumerable.Range(1, 10).Select(c => host.Cell(1, c)));
        }

        [Fact]
        public void HelpReportsAMissingUserGuide()
        {
            var host = new AddInHost();
            string message = null;
            Answer(box => { message = (string)Get(box, "msgbox_text"); box.Close(); });
            host.Ribbon.HelpButton.PerformClick();
            Assert.EndsWith("PIAFBuilderUserGuide.chm", message);
        }

        [Fact]
        public void DataOptionsEnableTheTimeWhosePresetIsKeptAsItsAbbreviation()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            host.Ribbon.ImportReferencedDataCheckBox.Checked = true;
            // Checked is set first so that the click handler sees the new state.
            host.Ribbon.ImportReferencedDataCheckBox.PerformClick();
            host.Ribbon.timeContextCombo.PerformTextChanged(Resources.LABEL_ValuesAtYesterdayMidnight);
            Assert.True(host.AddIn.ImportOpts.ImportReferencedData && host.Ribbon.timeContextCombo.Enabled);
            Assert.Equal("y", host.AddIn.ImportOpts.ImportDataTimeContext);
        }

        [Fact]
        public void AnOperationOnADeletedDatabaseGivesItsMessage()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // Overwriting the store file with an empty AF root removes Plant behind the add-in's
            // back.
            File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("AF_STORE"), host.Db.PISystem.Name + ".xml"), "<AF />");
            string caption = null;
            Answer(box => { caption = box.Text; box.Controls.OfType<Button>().First(b => b.Text.Contains("No")).PerformClick(); });
            host.Ribbon.ExportBtn.PerformClick();
            Assert.Equal(Resources.LABEL_Export_Error, caption);
        }

        [Fact]
        public void ErrorsListsTheRowsTheLastExportCouldNotWrite()
        {
            var host = new AddInHost();
            host.SelectDatabase();
            // The parent NoSuchArea does not exist, so this row cannot be written.
            host.Fill(new[] { "Parent", "Name", "ObjectType" }, new[] { "NoSuchArea", "Pump9", "Element" });
            // the progress dialog asks whether to go on after the error: Yes keeps it for the list
            host.Run(host.Ribbon.ExportBtn, options => Click(options, "editOptionsOkBtn"), progress => Yes(Application.OpenForms.Cast<Form>().Last()));
            Assert.True(host.Ribbon.ErrorsBtn.Enabled);

            host.Ribbon.ErrorsBtn.PerformClick();
            // The list dialog stays open after the click, so it is found among the open forms.
            Form list = Application.OpenForms.OfType<PIAFBuilder.StringListDialog>().Single();
            try
            {
                Assert.Contains(Resources.LABEL_ExportToPIAF, list.Text);
                Assert.Contains("'Pump9' cannot be created", ((ListView)Get(list, "afListView")).Items[0].Text);
            }
            finally
            {
                // It is closed even on failure, so later WinForms tests do not find it open.
                list.Close();
            }
        }
    }
}
