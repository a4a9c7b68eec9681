/*
 * Tests drive Tutorial3.Form1 as a user would. FormAccess reaches the form's private dataset,
 * buttons and grids. Each test shows the form, fills its dataset with a small table and clicks
 * buttons. Then it reads what the grids are bound to.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;

namespace BackEnd.Tests.P006
{
    [Collection("WinForms")]
    public class Tutorial3Tests
    {
        [Fact]
        public void WriteLoadXmlAndShowChanges()
        {
            Directory.CreateDirectory("C:/temp");  // the form's fixed folder C:\temp, under MONO_IOMAP a "C:" folder in the working folder
            using (var form = new Tutorial3.Form1())
            {
                form.Show();
                // The table goes straight into the form's dataset, so Button5 has a row to write.
                DataTable table = ((DataSet)Get(form, "dsPI")).Tables.Add("Table1");
                table.Columns.Add("tag");
                table.Rows.Add("sinusoid");
                Click(form, "Button5");  // Write to XML
                Click(form, "Button6");  // Load from XML
                // After Button6 loads the file, DataGrid2 is bound to the loaded DataSet.
                var loaded = (DataSet)((DataGrid)Get(form, "DataGrid2")).DataSource;
                Assert.Equal("sinusoid", loaded.Tables["Table1"].Rows.Cast<DataRow>().Single()["tag"]);

                // Editing the loaded row should make it the only row that Button7 shows in
                // DataGrid3.
                loaded.Tables["Table1"].Rows[0]["tag"] = "sinusoidu";
                Click(form, "Button7");  // Show Changes
                var changes = (DataTable)((DataGrid)Get(form, "DataGrid3")).DataSource;
                Assert.Equal("sinusoidu", changes.Rows.Cast<DataRow>().Single()["tag"]);
            }
        }

        [Fact]
        public void ShowRelationTwiceKeepsOneRelation()
        {
            using (var form = new Tutorial3.Form1())
            {
                form.Show();
                var dataSet = (DataSet)Get(form, "dsPI");
                dataSet.Tables.Add("Table1").Columns.Add("Tag");
                dataSet.Tables.Add("Table2").Columns.Add("Tag");
                Click(form, "Button4");
                // A second click must not add another relation; only one named Snapshot Value
                // remains.
                Click(form, "Button4");
                Assert.Equal("Snapshot Value", dataSet.Relations.Cast<DataRelation>().Single().RelationName);
            }
        }
    }
}
