/*
 * Exercises parts of the PISQL package outside the IDE: the constructor's stored-query loading,
 * the menu command states, the editor factory's view mapping, the query options control, and two
 * query builders of the schema explorer tool window. Types whose base classes need the IDE are
 * created with FormatterServices.GetUninitializedObject, which runs no constructor at all, and
 * their non-public members are reached by reflection.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using OSIsoft.PISQLPackage;
using OSIsoft.Sql;
using Xunit;

namespace BackEnd.Tests.P019
{
    public class PackageTests
    {
        [Fact]
        public void ConstructorLoadsTheStoredQueriesOfBothDataSources()
        {
            // The stored queries lie beside the assembly that reads them, which the runner may shadow-copy.
            string dir = Path.GetDirectoryName(typeof(XmlAFPredefinedQueryStorage).Assembly.Location);
            // Each constraints file missing beside the assembly is copied from the test's base
            // directory. A file already there is left unchanged.
            foreach (string file in new[] { "AFTableConstraints.xml", "PITableConstraints.xml" })
            {
                if (!File.Exists(Path.Combine(dir, file)))
                {
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, file));
                }
            }
            PISQLPackagePackage package = null;
            // The package is assigned inside the lambda so the checks below can read it after
            // LoadWith returns. The XML gives a single Element query for the Asset schema of
            // AFDatabase catalogs.
            P001.SqlCoreTests.LoadWith("AFTableConstraints.xml",
                "<Root><Default><Catalog Type='AFDatabase'><Schema Name='Asset'><Tables><Table Name='Element'><Query Value='SELECT Name FROM [{Catalog}].[{Schema}].[Element]'/></Table></Tables></Schema></Catalog></Default><Custom/></Root>",
                () => (package = new PISQLPackagePackage()).afPredefinedQueries);

            // Each data source's entry in DataSourcePredefineQueries must be the very object held
            // in the matching field, not a copy.
            Assert.Same(package.afPredefinedQueries, package.DataSourcePredefineQueries[package.afDatasource]);
            Assert.Same(package.piPredefinedQueries, package.DataSourcePredefineQueries[package.piDatasource]);
            // {Catalog} and {Schema} are replaced by db and Asset, which gives SELECT Name FROM
            // [db].[Asset].[Element]. The server name srv appears nowhere in the result.
            Assert.Equal("SELECT Name FROM [db].[Asset].[Element]", package.afPredefinedQueries.GetQuery("AFDatabase", "srv", "db", "Asset", "Element").ToString());
            Assert.IsType<OSIsoft.Sql.PIRelationalSearches.PISearchFactory>(package.searchFactory);
        }

        [Fact]
        public void CommandsFollowTheEditorsConnectionState()
        {
            PISQLPackagePackage package = new PISQLPackagePackage();
            // Nine commands with IDs 0 to 8 under Guid.Empty and no handler are put into the
            // package's menu fields so that their states can be read back.
            MenuCommand[] menus = new MenuCommand[9];
            for (int i = 0; i < menus.Length; i++)
            {
                menus[i] = new MenuCommand(null, new CommandID(Guid.Empty, i));
            }
            package.menuConnectToAF = menus[0]; package.menuConnectToPI = menus[1];
            package.menuReconnectToAF = menus[2]; package.menuReconnectToPI = menus[3];
            package.menuExecute = menus[4]; package.menuCancelExecution = menus[5];
            package.menuResultToText = menus[6]; package.menuResultToGrid = menus[7]; package.menuResultToFile = menus[8];

            package.SetDynamicCommand(true);
            // SetDynamicCommand(true) is expected to show and enable Connect to AF, keep Execute
            // disabled and keep Reconnect to AF hidden.
            Assert.True(package.menuConnectToAF.Visible && package.menuConnectToAF.Enabled);
            Assert.False(package.menuExecute.Enabled || package.menuReconnectToAF.Visible);

            package.SetDynamicCommand(ConnectionStatus.csExecution);
            // During execution Cancel is enabled, while Execute, Result to Text and Reconnect to
            // PI are disabled.
            Assert.True(package.menuCancelExecution.Enabled);
            Assert.False(package.menuExecute.Enabled || package.menuResultToText.Enabled || package.menuReconnectToPI.Enabled);

            // Success, failure and cancellation must all give the same state: Execute, Reconnect
            // to AF and Result to File enabled, Reconnect to AF visible, Cancel disabled and
            // Connect to PI hidden.
            foreach (ConnectionStatus finished in new[] { ConnectionStatus.csSuccessful, ConnectionStatus.csUnsuccessful, ConnectionStatus.csCancelled })
            {
                package.SetDynamicCommand(finished);
                Assert.True(package.menuExecute.Enabled && package.menuReconnectToAF.Enabled && package.menuReconnectToAF.Visible && package.menuResultToFile.Enabled);
                Assert.False(package.menuCancelExecution.Enabled || package.menuConnectToPI.Visible);
            }

            package.SetDynamicCommand(false);
            // SetDynamicCommand(false) disables Execute, Result to Grid and Reconnect to AF again.
            Assert.False(package.menuExecute.Enabled || package.menuResultToGrid.Enabled || package.menuReconnectToAF.Enabled);

            package.HighlightResultType(OutputType.otText);
            // Highlighting the text output checks only Result to Text and unchecks grid and file.
            Assert.True(package.menuResultToText.Checked);
            Assert.False(package.menuResultToGrid.Checked || package.menuResultToFile.Checked);
        }

        [Fact]
        public void NewFilesOpenInTheRegisteredLogicalView()
        {
            // New Query and the other new windows ask the editor for the view that the package registers.
            Guid registered = ((Microsoft.VisualStudio.Shell.ProvideEditorLogicalViewAttribute)Attribute.GetCustomAttribute(typeof(PISQLPackagePackage), typeof(Microsoft.VisualStudio.Shell.ProvideEditorLogicalViewAttribute))).LogicalView;
            // LOGVIEWID_Code is a view the factory is expected not to map, so the mapping returns
            // nonzero for it, while 0, S_OK, is returned for the registered view.
            Guid code = Microsoft.VisualStudio.VSConstants.LOGVIEWID_Code;
            string physicalView;

            Assert.Equal(0, new EditorFactory(null).MapLogicalView(ref registered, out physicalView));
            Assert.NotEqual(0, new EditorFactory(null).MapLogicalView(ref code, out physicalView));
        }

        [Fact]
        public void QueryOptionsPageWritesTheChosenValuesBack()
        {
            // The IDE's dialog page base needs the IDE's threads: the page's own fields are enough here.
            QueryOptions options = (QueryOptions)FormatterServices.GetUninitializedObject(typeof(QueryOptions));
            // The control is expected to write into options as soon as a value changes, because no
            // OK or apply step runs before the checks.
            QueryOptionsControl control = new QueryOptionsControl(options);
            // The two private fields are looked up by name. A renamed field would make GetField
            // return null and the casts below fail.
            FieldInfo timeout = typeof(QueryOptionsControl).GetField("nudCommandTimeout", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo destination = typeof(QueryOptionsControl).GetField("cbDefaultDestination", BindingFlags.NonPublic | BindingFlags.Instance);

            ((System.Windows.Forms.NumericUpDown)timeout.GetValue(control)).Value = 30;
            ((System.Windows.Forms.ComboBox)destination.GetValue(control)).SelectedIndex = 2;

            // A timeout of 30 reads back as CommandTimeout 30, and destination index 2 reads back
            // as OutputType 2.
            Assert.Equal(30, options.CommandTimeout);
            Assert.Equal(2, options.OutputType);
        }

        /// <summary>
        /// Invokes a non-public instance method by name on an uninitialized tool window and returns
        /// its result. Reflection wraps any exception the method throws in a
        /// TargetInvocationException.
        /// </summary>
        private static object CallToolWindow(string method, params object[] args)
        {
            // The tool window's base needs the IDE: its query builders use none of its state.
            object window = FormatterServices.GetUninitializedObject(typeof(SchemaExplorerToolWindow));
            return typeof(SchemaExplorerToolWindow).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, args);
        }

        [Fact]
        public void FunctionQueryAppliesTheFunctionToElementsOrEventFrames()
        {
            // For a custom function over elements, the columns become arguments in the order
            // given, each prefixed by its source alias: eh.ElementID, then t.Time.
            Query elements = (Query)CallToolWindow("GetFunctionQuery", new Query("DB1", "dbo", "Levels", ""), new[] { "ElementID", "Time" }, NodeType.CustomFunction, null);
            Assert.Contains("CROSS APPLY [DB1].[dbo].[Levels](eh.ElementID, t.Time) tc", elements.Stmt);

            // For a table-valued table over event frames with an empty schema, the table is
            // written [DB1]..[Batches] and joined on EventFrameID. The name Bob's has its quote
            // doubled to Bob''s in the WHERE filter.
            Query frames = (Query)CallToolWindow("GetFunctionQuery", new Query("DB1", "", "Batches", ""), new[] { "EventFrameID" }, NodeType.CustomTVFTable, "Bob's");
            Assert.Contains("WHERE Name = 'Bob''s'", frames.Stmt);
            Assert.Contains("INNER JOIN [DB1]..[Batches] tc ON\r\n\ttc.EventFrameID = ef.ID", frames.Stmt);
        }

        [Fact]
        public void AlterViewListsTheViewsColumnsInBrackets()
        {
            // The array is cast to object so Invoke's params takes it as one argument, not as the
            // argument list. Two columns give "(", then each bracketed name on its own
            // tab-indented line with commas between, then ")". An empty array gives an empty
            // string.
            string columns = (string)CallToolWindow("GetColumnsInBrackets", (object)new[] { "Name", "Value" });
            Assert.StartsWith("(", columns);
            Assert.EndsWith("\t[Name],\r\n\t[Value]\r\n)\r\n", columns);
            Assert.Equal("", (string)CallToolWindow("GetColumnsInBrackets", (object)new string[0]));
        }
    }
}
