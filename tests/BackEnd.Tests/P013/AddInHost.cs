using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using PIAFBuilder;
using static BackEnd.Tests.P006.FormAccess;
using Excel = Microsoft.Office.Interop.Excel;

namespace BackEnd.Tests.P013
{
    /// <summary>A fresh store holding \\System\Plant (Area1\Pump1 of template Pump, with Flow), and the
    /// add-in loaded as the host loads it, on an application with one empty sheet.</summary>
    sealed class AddInHost : IServiceProvider, IHostItemProvider
    {
        public readonly Excel.Application Application = new Excel.Application();
        public readonly AFDatabase Db;
        public readonly ThisAddIn AddIn;
        public readonly PIAFBuilderRibbon Ribbon;

        public AddInHost()
        {
            string store = Path.Combine(Path.GetTempPath(), "p013-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("AF_STORE", store);
            using (RegistryKey settings = Registry.CurrentUser.OpenSubKey(UserSettings.AFUICommonRegPath))
                foreach (string name in settings == null ? new string[0] : settings.GetSubKeyNames())
                    UserSettings.DeleteKey(name);
            Db = new PISystems().DefaultPISystem.Databases.Add("Plant");
            AFElementTemplate pump = Db.ElementTemplates.Add("Pump");
            pump.AttributeTemplates.Add("Flow");
            Db.ElementCategories.Add("Equipment");
            AFElement element = Db.Elements.Add("Area1").Elements.Add("Pump1");
            element.Template = pump;
            element.Attributes.Add("Flow");
            Db.ApplyChanges();

            AddIn = new ThisAddIn(new Microsoft.Office.Tools.Excel.ApplicationFactory(), this);
            Ribbon = (PIAFBuilderRibbon)AddIn.Load().Single();
            Ribbon.PerformLoad();
        }

        public object GetService(Type serviceType) { return this; }
        public object GetHostObject(Type primaryType, string primaryCookie) { return Application; }

        public Excel.Worksheet Sheet { get { return (Excel.Worksheet)Application.ActiveSheet; } }

        public string Cell(int row, int column) { return Convert.ToString((object)Sheet.Cells[row, column].Value); }

        /// <summary>Writes rows of cells from A1.</summary>
        public void Fill(params string[][] rows)
        {
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    Sheet.Cells[r + 1, c + 1] = rows[r][c];
        }

        /// <summary>Picks the store's database in the add-in's database picker.</summary>
        public void SelectDatabase()
        {
            Answer(f => { f.Controls.OfType<ListBox>().Single().SelectedIndex = 0; ((Button)f.AcceptButton).PerformClick(); });
            Ribbon.selectDatabaseBtn.PerformClick();
        }

        /// <summary>Clicks a ribbon button whose operation shows dialogs (answered in turn) and the progress dialog (closed when done).</summary>
        public void Run(RibbonButton button, params Action<Form>[] answers)
        {
            Action next = () => Answer(p => Click(p, "btnCancel"));
            foreach (Action<Form> answer in Enumerable.Reverse(answers))
            {
                Action then = next;
                next = () => Answer(f => { answer(f); then(); });
            }
            next();
            button.PerformClick();
        }

        /// <summary>Answers the column dialog with its offered columns, or a question with Yes.</summary>
        public static void Columns(Form dialog) { Click(dialog, "colSelectOKBtn"); }

        public static void Yes(Form box) { box.Controls.OfType<Button>().First(b => b.Text.Contains("Yes")).PerformClick(); }

        /// <summary>Chooses, in a stand-in picker, the objects of those names.</summary>
        public static Action<Form> Choose(params string[] names)
        {
            return picker =>
            {
                ListBox list = picker.Controls.OfType<ListBox>().Single();
                for (int i = 0; i < list.Items.Count; i++)
                    list.SetSelected(i, names.Any(n => list.GetItemText(list.Items[i]).EndsWith(n)));
                ((Button)picker.AcceptButton).PerformClick();
            };
        }

        /// <summary>The non-empty cells below a header of row 1.</summary>
        public string[] Column(string header)
        {
            int rows = Sheet.UsedRange.Rows.Count, column = Enumerable.Range(1, Sheet.UsedRange.Columns.Count).First(c => Cell(1, c) == header);
            return Enumerable.Range(2, rows - 1).Select(r => Cell(r, column)).Where(v => v.Length > 0).ToArray();
        }
    }
}
