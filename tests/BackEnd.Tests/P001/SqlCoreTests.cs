/*
 * Tests the AF and PI query stores read from XML files, the template handling of
 * PredefinedQueries, the printing of Query, CommandExecutor against an in-memory SQLite database,
 * the parsing of transpose definitions and the query-builder adapters. The file-based tests go
 * through LoadWith, which puts the XML a test needs where the loaders look for it, runs the loader
 * and then puts back whatever file was there before.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mono.Data.Sqlite;
using OSIsoft.Sql;
using OSIsoft.Sql.PIRelationalSearches;
using OSIsoft.Sql.RelationalSearches;
using OSIsoft.Sql.Ui;
using Xunit;

namespace BackEnd.Tests.P001
{
    public class SqlCoreTests
    {
        /// <summary>Writes a store file beside the (shadow-copied) assembly, where the loaders read it, and puts back what was there.</summary>
        internal static PredefinedQueries LoadWith(string fileName, string xml, Func<PredefinedQueries> load)
        {
            // The folder comes from the location of the assembly that holds Query.
            string path = Path.Combine(Path.GetDirectoryName(typeof(Query).Assembly.Location), fileName);
            // shipped holds any file already at the path; when it is null, the finally block only
            // deletes the test file.
            string shipped = File.Exists(path) ? File.ReadAllText(path) : null;
            File.WriteAllText(path, xml);
            try
            {
                return load();
            }
            finally
            {
                // The finally block runs even when load throws, so one test's XML never stays
                // behind for the next test.
                File.Delete(path);
                if (shipped != null)
                    File.WriteAllText(path, shipped);
            }
        }

        [Fact]
        public void StoredTemplatesLoadFromTheXmlFilesAndFillInCatalogAndSchema()
        {
            PredefinedQueries af = LoadWith("AFTableConstraints.xml",
                "<Root><Default><Catalog Type='AFDatabase'><Schema Name='Asset'><Tables><Table Name='Element'><Query Value='SELECT Name FROM [{Catalog}].[{Schema}].[Element]'/></Table></Tables></Schema></Catalog></Default>" +
                "<Custom><Server Name='af1'><Catalog Name='DB1'><Schema Name='Asset'><Tables><Table Name='Element'><Query Value='SELECT ID FROM [DB1].[Asset].[Element]'/></Table></Tables></Schema></Catalog></Server></Custom></Root>",
                () => new XmlAFPredefinedQueryStorage().Load());
            // Server af2 has no custom entry, so the Default template is used, with {Catalog} and
            // {Schema} filled from the request: DB2 and Asset give [DB2].[Asset].[Element].
            Assert.Equal("SELECT Name FROM [DB2].[Asset].[Element]", af.GetQuery("AFDatabase", "af2", "DB2", "Asset", "Element").ToString());
            // The custom entry for server af1 and catalog DB1 is chosen over the default, and its
            // text prints unchanged.
            Query custom = af.GetQuery("AFDatabase", "af1", "DB1", "Asset", "Element");
            Assert.False(custom.IsDefault);
            Assert.Equal("SELECT ID FROM [DB1].[Asset].[Element]", custom.ToString());

            PredefinedQueries pi = LoadWith("PITableConstraints.xml",
                "<Root><Default><Catalog Name='piarchive'><Schema Name='dbo'><Tables><Table Name='picomp2'><Query Value=\"SELECT * FROM [{Catalog}].[{Asset}].[picomp2] WHERE time > '*-1h'\"/></Table></Tables></Schema></Catalog></Default><Custom/></Root>",
                () => new XmlPIPredefinedQueryStorage().Load());
            // The PI template uses {Asset} for the schema, so piarchive and dbo give
            // [piarchive].[dbo].[picomp2], even though the catalog type is null.
            Assert.Equal("SELECT * FROM [piarchive].[dbo].[picomp2] WHERE time > '*-1h'", pi.GetQuery(null, "pi1", "piarchive", "dbo", "picomp2").ToString());
        }

        [Fact]
        public void LoadingThePIStoredTemplatesLeavesTheFileFree()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(Query).Assembly.Location), "PITableConstraints.xml");
            LoadWith("PITableConstraints.xml", "<Root><Default/><Custom/></Root>", () =>
            {
                PredefinedQueries loaded = new XmlPIPredefinedQueryStorage().Load();
                // Opening the file with FileShare.None throws an IOException if any handle to it
                // is still open, so the test fails if Load kept the file open.
                File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                return loaded;
            });
        }

        [Fact]
        public void PredefinedQueriesSetGetAndRemoveTemplatesAndCustomQueries()
        {
            var queries = new PredefinedQueries();
            // CatalogType "" matches the catalog type "" passed to GetQuery below; the template
            // fills {Catalog} and {Asset} in the same way the stored files do.
            queries.SetQuery("pi1", new Query("piarchive", "dbo", "pipoint", "SELECT tag FROM [{Catalog}].[{Asset}].[pipoint]", true) { CatalogType = "" });
            Assert.True(queries.IsDirty);
            Assert.Equal("SELECT tag FROM [piarchive].[dbo].[pipoint]", queries.GetQuery("", "pi1", "piarchive", "dbo", "pipoint").ToString());

            // A Query made with false is a separate entry for the same table, and GetQuery returns
            // it before the template; Stmt gives its raw text.
            queries.SetQuery("pi1", new Query("piarchive", "dbo", "pipoint", "SELECT 1", false));
            Assert.Equal("SELECT 1", queries.GetQuery("", "pi1", "piarchive", "dbo", "pipoint").Stmt);
            Assert.True(queries.RemoveQuery("pi1", new Query("piarchive", "dbo", "pipoint", "", false)));

            // Once both stored entries are gone, GetQuery falls back to a built-in SELECT * over
            // the requested names, and a second removal finds nothing and returns false.
            Assert.True(queries.RemoveQuery("pi1", new Query("piarchive", "dbo", "pipoint", "", true) { CatalogType = "" }));
            Assert.Equal("SELECT *\r\nFROM [piarchive].[dbo].[pipoint]", queries.GetQuery("", "pi1", "piarchive", "dbo", "pipoint").ToString());
            Assert.False(queries.RemoveQuery("pi1", new Query("piarchive", "dbo", "pipoint", "", true) { CatalogType = "" }));
        }

        [Fact]
        public void TemplateWhoseNamesArePlaceholdersPrintsWithoutHanging()
        {
            var template = new Query("{Catalog}", "{Schema}", "Element", "SELECT * FROM [{Catalog}].[{Schema}].[Element]");
            // Running ToString on a task with a 5000 ms Wait turns a call that never returns into
            // a failed assertion instead of a stuck test run.
            Task<string> text = Task.Run(() => template.ToString());
            Assert.True(text.Wait(5000));
            // Placeholder names are printed as they are, so the text comes back unchanged.
            Assert.Equal("SELECT * FROM [{Catalog}].[{Schema}].[Element]", text.Result);
        }

        private class RecordedResult : ICommandResult
        {
            public DataTable Schema;
            public List<object[]> Rows = new List<object[]>();
            public Exception Error;
            /// <summary>
            /// Starting at -2 means the assertion on 2 fails if SetAffectedRowCount is never
            /// called.
            /// </summary>
            public int AffectedRows = -2;

            public void SetDataSchema(DataTable schemaTable) { Schema = schemaTable; }
            /// <summary>
            /// The values are copied into a new array for each record, so every row is kept after
            /// the call returns.
            /// </summary>
            public void AddDataRecord(IDataRecord dataRecord) { var values = new object[dataRecord.FieldCount]; dataRecord.GetValues(values); Rows.Add(values); }
            public void SetException(Exception e) { Error = e; }
            public void SetAffectedRowCount(int rowCount) { AffectedRows = rowCount; }
            public void Prepare() { }
        }

        [Fact]
        public void CommandExecutorStreamsRowsIntoTheResultAndReportsErrors()
        {
            // An in-memory SQLite database lives only while its connection is open, so the table
            // is created and queried on this one connection.
            using (var connection = new SqliteConnection("Data Source=:memory:"))
            {
                connection.Open();
                using (IDbCommand create = connection.CreateCommand())
                {
                    create.CommandText = "CREATE TABLE tag (name TEXT, value REAL); INSERT INTO tag VALUES ('sinusoid', 1.5); INSERT INTO tag VALUES ('cdt158', 2.5);";
                    create.ExecuteNonQuery();
                }

                var result = new RecordedResult();
                int callbacks = 0;
                IDbCommand select = connection.CreateCommand();
                select.CommandText = "SELECT name, value FROM tag ORDER BY name";
                int rowCount;
                Exception ex;
                // Execute returns 0 when the command succeeds. Both rows are streamed, the
                // callback runs once, and ORDER BY name puts 'cdt158' before 'sinusoid'.
                Assert.Equal(0, new CommandExecutor(select, new CommandResultOptions { CommandTimeout = 30 }, result, r => callbacks++).Execute(out rowCount, out ex));
                Assert.Null(ex);
                Assert.Equal(2, rowCount);
                Assert.Equal(1, callbacks);
                // The schema table has one row per selected column, in select order, with the name
                // under "ColumnName".
                Assert.Equal(new[] { "name", "value" }, result.Schema.Rows.Cast<DataRow>().Select(row => (string)row["ColumnName"]));
                Assert.Equal("cdt158", result.Rows[0][0]);
                Assert.Equal(2, result.AffectedRows);

                var failed = new RecordedResult();
                IDbCommand bad = connection.CreateCommand();
                bad.CommandText = "SELECT * FROM missing";
                // The missing table makes Execute return 1, and the same exception object is both
                // returned and passed to SetException.
                Assert.Equal(1, new CommandExecutor(bad, new CommandResultOptions(), failed, r => { }).Execute(out rowCount, out ex));
                Assert.Same(ex, failed.Error);
            }
        }

        [Fact]
        public void TransposeDefinitionsParseFromTheirSchemaStrings()
        {
            // The definition is a parenthesised list of Key=Value pairs separated by commas. Path
            // keeps its '|', and Subtree=1 and Variant=0 come back as the strings "True" and
            // "False".
            TransposeFunctionDefinition function = TransposeFunctionDefinition.DecodeFromStringDefinition(
                "(Catalog=NuGreen,Schema=DataT,Template=TransposeSnapshot,ElementTemplate=Boiler,Path=Flow|Rate,Subtree=1,Variant=0)");
            Assert.Equal("TransposeSnapshot", function.TvfTemplateName);
            Assert.Equal("Boiler", function.ElementTemplateName);
            Assert.Equal("Flow|Rate", function.ElementAttributePath);
            Assert.Equal("True", function.IncludeElementAttributeSubtree);
            Assert.Equal("False", function.AllColumnsAsVariant);

            TransposeFunctionTableDefinition table = TransposeFunctionTableDefinition.DecodeFromStringDefinition("(Catalog=NuGreen,Schema=DataT,Function=ft_Boiler)");
            Assert.Equal("ft_Boiler", table.TvfName);
            // A string without the parenthesised form gives null rather than an exception.
            Assert.Null(TransposeFunctionTableDefinition.DecodeFromStringDefinition("no definition"));
        }

        [Fact]
        public void QueryBuilderAdaptersFeedTheSearchThatGeneratesTheSql()
        {
            Search search = new PISearchFactory().CreateSearch("Asset Database", "Elements");
            // The adapter takes its Type from the search parameter, so setting "2" converts the
            // value to the int 2, and the "Value" indexer returns null because there is no error.
            var level = new SearchParameterAdapter { Name = "Maximum Level", Type = search.GetParameter("Maximum Level").Type };
            level.Value = "2";
            Assert.Null(level["Value"]);
            Assert.IsType<int>(level.Value);
            // The adapter's values and the column's selection are copied back into the search by
            // hand before the SQL is generated.
            search.GetParameter(level.Name).Values = level.Values;
            search.GetParameter("Database").Value = "NuGreen";

            SearchColumnAdapter column = new SearchColumnAdapter(search.Columns.First(c => !c.IsSelected));
            column.IsSelected = true;
            search.Columns.First(c => c.Name == column.Name).IsSelected = column.IsSelected;

            string sql = search.GenerateSqlQuery();
            Assert.Contains("<= 2", sql);
            Assert.Contains("[NuGreen]", sql);
            Assert.Contains(column.Name, sql);

            // Text that cannot convert to the parameter's Type leaves an error message under
            // "Value" instead of throwing.
            level.Value = "two";
            Assert.Equal("Value cannot be converted to System.Int32", level["Value"]);
        }
    }
}
