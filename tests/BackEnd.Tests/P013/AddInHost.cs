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
            Registry.CurrentUser.DeleteSubKeyTree(UserSettings.AFUICommonRegPath, false);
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

        /// <summary>Clicks a ribbon button whose operation shows a dialog (answered by then) and the progress dialog (closed when done).</summary>
        public void Run(RibbonButton button, Action<Form> then = null)
        {
            Action closeProgress = () => Answer(p => Click(p, "btnCancel"));
            if (then == null)
                closeProgress();
            else
                Answer(f => { then(f); closeProgress(); });
            button.PerformClick();
        }
    }
}
