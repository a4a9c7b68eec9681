/*
 * Checks the AF and PI server registries, the PI connection dialog and the import of sample
 * elements, with each test running against its own store folder. The constructor points AF_STORE
 * at a new temporary folder, and Dispose clears the variable and deletes the folder. xUnit makes a
 * new instance of the class for each test, so every test starts from a fresh store. The element
 * tests reach the non-public OSIsoft.Sql.Ui.Element through reflection and call its createElements
 * with XML built in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.Sql;
using OSIsoft.Sql.Ui;
using Xunit;

namespace BackEnd.Tests.P001
{
    /// <summary>
    /// Tests of one xUnit collection run one after another; these open real WinForms dialogs and
    /// set a process-wide environment variable.
    /// </summary>
    [Collection("WinForms")]
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the Guid as 32 hex digits without hyphens, so each test instance
        /// gets a folder name of its own.
        /// </summary>
        private readonly string store = Path.Combine(Path.GetTempPath(), "P001Store" + Guid.NewGuid().ToString("N"));

        public ServerTests()
        {
            // Environment variables are process-wide, so this stays valid only because tests never
            // run in parallel.
            Environment.SetEnvironmentVariable("AF_STORE", store);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("AF_STORE", null);
            // The recursive flag deletes the folder together with everything the test's store
            // wrote into it.
            Directory.Delete(store, true);
        }

        [Fact]
        public void RegistriesListAddAndRemoveServersOfTheirDataSource()
        {
            // Both data sources go through the same steps against the same test store. Trace: the
            // registry starts with one default server; adding "plant2" appends it after that one;
            // removing the first leaves only "plant2", which then becomes the default.
            foreach (IRelationalDataSource dataSource in new IRelationalDataSource[] { new AfDatasource(), new PiDatasource() })
            {
                IServerRegistry registry = dataSource.GetServerRegistry();
                string first = registry.GetDefault();
                Assert.Equal(new[] { first }, registry.Get());
                registry.Add("plant2");
                Assert.Equal(new[] { first, "plant2" }, registry.Get());
                registry.Remove(first);
                Assert.Equal(new[] { "plant2" }, registry.Get());
                Assert.Equal("plant2", registry.GetDefault());
            }
        }

        [Fact]
        public void PIConnectionDialogBuildsTheConnectionStringFromItsFields()
        {
            // The server added here is what the dialog's server box is expected to show first (see
            // the assertion on shownServer).
            var piDatasource = new PiDatasource();
            piDatasource.GetServerRegistry().Add("plant2");
            string shownServer = null;
            // This is the WinForms Timer, so Tick runs on the UI thread while the modal dialog
            // pumps messages inside CreateConnectionString; the test drives the dialog from there.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.OfType<PIConnectionDialog>().FirstOrDefault();
                // The first ticks can come before the dialog is open; the timer is stopped only
                // once the dialog is found, so the fields are filled exactly once.
                if (dialog == null)
                    return;
                timer.Stop();
                // The controls are picked by type and order in the dialog's Controls collection:
                // the first combo box, the first check box and the first two text boxes.
                ComboBox server = dialog.Controls.OfType<ComboBox>().First();
                shownServer = server.Text;
                server.Text = "typed-server";
                dialog.Controls.OfType<CheckBox>().First().Checked = false;
                TextBox[] login = dialog.Controls.OfType<TextBox>().ToArray();
                login[0].Text = "piadmin";
                // The semicolon in the password is there to show that the connection string quotes
                // it, as Password="a;b".
                login[1].Text = "a;b";
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();

            // This call blocks until the accept button closes the dialog, and then returns the
            // string built from the edited fields.
            string connectionString = piDatasource.CreateConnectionString(null, null);

            Assert.Equal("plant2", shownServer);
            // The typed name replaces "plant2" as Data Source, and the login fields give the User
            // ID and the quoted Password.
            Assert.StartsWith("Provider=PIOLEDB;Data Source=typed-server;Connect Timeout=60;User ID=piadmin;Password=\"a;b\";", connectionString);
            Assert.Contains("Support PI Wildcards = True;", connectionString);
        }

        [Fact]
        public void SampleElementsKeepTheirValuesInTheAttributesType()
        {
            // Every test has a fresh store, so the "NuGreen" database can be added here without
            // clashing with another test.
            OSIsoft.AF.AFDatabase db = new OSIsoft.AF.PISystems().DefaultPISystem.Databases.Add("NuGreen");
            // Element is looked up by name in the assembly that holds Simulation, so a non-public
            // type can be reached.
            Type element = typeof(Simulation).Assembly.GetType("OSIsoft.Sql.Ui.Element");
            Action<string, string> create = (name, value) =>
            {
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml(string.Format("<AFElement><Name>{0}</Name><Description/><DefaultAttribute/><Comment/><EffectiveDate/><ObsoleteDate/><AFAttribute><Name>Rate</Name>"
                    + "<Description/><IsConfigurationItem/><DefaultUOM/><Type>Single</Type><TypeQualifier/><Value>{1}</Value><DataReference/></AFAttribute></AFElement>", name, value));
                // The same five values serve as both the constructor arguments and the
                // createElements arguments: the XML element, the database, its PI system, null and
                // the parent element.
                object[] args = { doc.DocumentElement, db, db.PISystem, null, null };
                element.GetMethod("createElements").Invoke(Activator.CreateInstance(element, args), args);
            };
            create("Pump", "2.5");
            // Reflection wraps the exception thrown by createElements in a
            // TargetInvocationException. The inner FormatException shows that "hello" is rejected
            // for an attribute of Type Single.
            var refused = Assert.Throws<System.Reflection.TargetInvocationException>(() => create("Fan", "hello"));
            Assert.IsType<FormatException>(refused.InnerException);
            // Refresh reads the store again, so the assertion below sees what was saved rather
            // than what is held in memory.
            db.PISystem.Refresh();
            // The value is compared as 2.5f because the attribute's Type is Single; the refused
            // "Fan" is not checked here.
            Assert.Equal(2.5f, db.Elements["Pump"].Attributes["Rate"].GetValue().Value);
        }

        [Fact]
        public void SampleElementsKeepTheirDefaultAttributeTypeAndParent()
        {
            OSIsoft.AF.AFDatabase db = new OSIsoft.AF.PISystems().DefaultPISystem.Databases.Add("NuGreen");
            Type element = typeof(Simulation).Assembly.GetType("OSIsoft.Sql.Ui.Element");
            Func<string, OSIsoft.AF.Asset.AFElement, OSIsoft.AF.Asset.AFElement> create = (name, parent) =>
            {
                var doc = new System.Xml.XmlDocument();
                // DefaultAttribute names the Rate attribute, and Type Double makes the stored
                // value the double 2.5.
                doc.LoadXml(string.Format("<AFElement><Name>{0}</Name><Description/><DefaultAttribute>Rate</DefaultAttribute><Comment/><EffectiveDate/><ObsoleteDate/><AFAttribute><Name>Rate</Name>"
                    + "<Description/><IsConfigurationItem/><DefaultUOM/><Type>Double</Type><TypeQualifier/><Value>2.5</Value><DataReference/></AFAttribute><AFElement/></AFElement>", name));
                object[] args = { doc.DocumentElement, db, db.PISystem, null, parent };
                return (OSIsoft.AF.Asset.AFElement)element.GetMethod("createElements").Invoke(Activator.CreateInstance(element, args), args);
            };
            OSIsoft.AF.Asset.AFElement pump = create("Pump", null);
            // "Plant" is created at the top level first, and a second element named "Pump" is then
            // created under it.
            OSIsoft.AF.Asset.AFElement child = create("Pump", create("Plant", null));
            Assert.Equal("Rate", pump.DefaultAttribute.Name);
            Assert.Equal(2.5, pump.Attributes["Rate"].GetValue().Value);
            Assert.Equal("Plant", child.Parent.Name);
        }
    }
}
