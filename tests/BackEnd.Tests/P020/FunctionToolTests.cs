/*
 * Tests the PI function tool's form without its Init step: Tool builds it, FormAccess and
 * reflection reach its private fields and methods by name, and Answer closes its modal dialogs.
 * SetProviderTypes fills the data-type table that Init would have filled, and each test that shows
 * signatures or type names calls it first. The function catalog is read from
 * available_functions.xml in the working directory.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using pifunctiontool;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;

namespace BackEnd.Tests.P020
{
    [Collection("WinForms")]
    public class FunctionToolTests
    {
        // the tool as it starts, without Init: that opens the PIOLEDB provider, which Mono lacks
        static FormFunctionTool Tool()
        {
            // The handler is removed by building an equal delegate over the same instance and
            // method, so showing the form does not run Form1_Activate.
            var tool = new FormFunctionTool();
            tool.Activated -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), tool,
                typeof(FormFunctionTool).GetMethod("Form1_Activate", BindingFlags.NonPublic | BindingFlags.Instance));
            return tool;
        }

        // what FillDataTypes keeps of the provider's Provider_Types rowset
        static void SetProviderTypes(FormFunctionTool tool)
        {
            // Three type names, each paired with a DATA_TYPE code. Signatures below, such as
            // "Float64 ROUND2(Float64, [Int32])", are expected to use these names.
            var types = new DataTable("Types");
            types.Columns.Add("TYPE_NAME");
            types.Columns.Add("DATA_TYPE", typeof(int));
            types.Rows.Add("Int32", 3);
            types.Rows.Add("Float64", 5);
            types.Rows.Add("String", 130);
            var set = new DataSet();
            set.Tables.Add(types);
            // The table is stored into m_dsDataTypes by reflection, inside a DataSet as a table
            // named Types.
            typeof(FormFunctionTool).GetField("m_dsDataTypes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tool, set);
        }

        [Fact]
        public void LogTabSavesAndClears()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());  // the save dialog opens here next time: no images
            string path = Path.Combine(Directory.CreateDirectory(folder).FullName, "functions.log");
            using (var tool = Tool())
            {
                tool.Show();
                ((TabControl)Get(tool, "m_tabControl")).SelectedIndex = 2;  // the Log tab
                // Both entries are logged through the private Log method and must come back as the
                // file's two lines, in order.
                Call(tool, "Log", "Created ABS");
                Call(tool, "Log", "Dropped ROUND");
                // Answer is registered before the Save click opens the file dialog. The first
                // editable combo box takes the path, and the Save button confirms it.
                Answer(dialog =>
                {
                    dialog.Controls.OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    dialog.Controls.OfType<Button>().First(button => button.Text == "Save").PerformClick();
                });
                Click(tool, "m_btnSave");
                Assert.Equal(new[] { "Created ABS", "Dropped ROUND" }, File.ReadAllLines(path));

                // Clear must empty the log list box itself, not just the saved file.
                Click(tool, "m_btnClear");
                Assert.Empty(((ListBox)Get(tool, "m_lstLog")).Items);
            }
            // Removes the temporary folder and the saved log inside it.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NameDialogGivesTheViewNameOrNothing()
        {
            using (var tool = Tool())
            {
                SetProviderTypes(tool);
                var functions = new XmlDocument();
                functions.Load("available_functions.xml");
                // round2 holds the PARAMETER nodes of ROUND2, which is what GetFunctionName
                // receives.
                XmlNodeList round2 = functions.SelectNodes("/DATA/FUNCTION[@name='ROUND2']/PARAMETER");

                Answer(dialog =>
                {
                    // The dialog shows the signature built from those parameters with the provider
                    // type names, the optional Int32 in brackets, and proposes the function's own
                    // name as the view name.
                    Assert.Equal("Function: Float64 ROUND2(Float64, [Int32])", dialog.Controls["m_lblSignature"].Text);
                    Assert.Equal("ROUND2", dialog.Controls["m_txtName"].Text);
                    dialog.Controls["m_txtName"].Text = "round_view";
                    ((Button)dialog.Controls["m_btnOK"]).PerformClick();
                });
                // OK returns the edited name. Cancel, below, returns an empty string.
                Assert.Equal("round_view", Call(tool, "GetFunctionName", round2));

                Answer(dialog => ((Button)dialog.Controls["m_btnCancel"]).PerformClick());
                Assert.Equal("", Call(tool, "GetFunctionName", round2));
            }
        }

        [Fact]
        public void DuplicateDialogGivesTheChosenAction()
        {
            using (var tool = Tool())
            {
                Answer(dialog =>
                {
                    ((CheckBox)dialog.Controls["m_chkApplyToAll"]).Checked = true;
                    ((Button)dialog.Controls["m_btnOverwrite"]).PerformClick();
                });
                // Overwrite with Apply to all checked is expected to return 2 | 8, that is 10.
                // Skip alone returns 1 and Stop returns 4.
                Assert.Equal(2 | 8, Call(tool, "GetDuplicateNameAction", "ABS", "Float64", "Float64"));

                Answer(dialog => ((Button)dialog.Controls["m_btnSkip"]).PerformClick());
                Assert.Equal(1, Call(tool, "GetDuplicateNameAction", "ABS", "Float64", "Float64"));

                Answer(dialog => ((Button)dialog.Controls["m_btnStop"]).PerformClick());
                Assert.Equal(4, Call(tool, "GetDuplicateNameAction", "ABS", "Float64", "Float64"));
            }
        }

        [Fact]
        public void AvailableFunctionsListTheShippedCatalog()
        {
            using (var tool = Tool())
            {
                SetProviderTypes(tool);
                var list = (ListView)Get(tool, "m_listAvailableFunctions");
                // InitFunctionsList prepares the list before FillAvailableFunctions fills it from
                // the catalog.
                Call(tool, "InitFunctionsList", list);
                Call(tool, "FillAvailableFunctions");
                // Items are found by their Tag, the catalog name. ROUND2 is shown with the text
                // ROUND, followed by the result type and each parameter type, with optional ones
                // in brackets. ATAN2 keeps its own name.
                ListViewItem round2 = list.Items.Cast<ListViewItem>().Single(item => (string)item.Tag == "ROUND2");
                Assert.Equal(new[] { "ROUND", "Float64", "Float64", "[Int32]" }, round2.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text));
                Assert.Equal("ATAN2", list.Items.Cast<ListViewItem>().Single(item => (string)item.Tag == "ATAN2").Text);
            }
        }

        [Fact]
        public void ExistingFunctionsListTheViewsMadeByTheTool()
        {
            using (var tool = Tool())
            {
                SetProviderTypes(tool);
                var list = (ListView)Get(tool, "m_listExistingFunctions");
                Call(tool, "InitFunctionsList", list);
                Call(tool, "FillAvailableFunctions");
                // Two views are described: o'abs has a result column and an argument column, and
                // noresult has only an argument column.
                var columns = new DataTable();
                columns.Columns.Add("TABLE_NAME");
                columns.Columns.Add("COLUMN_NAME");
                columns.Columns.Add("DATA_TYPE");
                columns.Rows.Add("o'abs", "result", "5");
                columns.Rows.Add("o'abs", "arg1", "5");
                columns.Rows.Add("noresult", "arg1", "5");
                const string definition = "SELECT result, arg1 FROM \"pifunction\"..\"pifunction\" WHERE \"funcname\" = 'ABS'";

                // Only o'abs is expected in the list, so noresult, which lacks a result row, adds
                // nothing. The row shows the view name, then the result and argument types, both
                // Float64 from DATA_TYPE 5.
                Call(tool, "AddExistingFunctionListItem", "o'abs", definition, columns);
                Call(tool, "AddExistingFunctionListItem", "noresult", definition, columns);

                Assert.Equal(new[] { "o'abs", "Float64", "Float64" }, list.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text));
            }
        }
    }
}
