/*
 * Tests call Module1's static members directly: its type maps and schema columns, then methods
 * that take raw pointers as a native caller would pass them. For those methods, a PISystem is held
 * by a GCHandle. The handle's value sits in a local whose address is passed as the
 * PI_SYSTEM_HOLDER pointer. Each AF test first points the AF_STORE environment variable at its own
 * store directory.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using OSIsoft.AF;
using BackEnd.Tests.P015;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using Xunit;

namespace BackEnd.Tests.P004
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, never in parallel with each other.
    /// </summary>
    [Collection("WinForms")]
    public class Module1Tests
    {
        [Fact]
        public void TypeMapsAndSchemaTableColumns()
        {
            Assert.Equal(typeof(AFElement), Module1.GetManagedType(AfRdsa.Identity.Element, false));
            // With the array flag set, the same identity or type code maps to an array of the
            // single type.
            Assert.Equal(typeof(AFDatabases[]), Module1.GetManagedType(AfRdsa.Identity.Databases, true));
            Assert.Equal(typeof(int[]), Module1.GetSystemType(AfRdsa.TypeCode.Int32, true));
            Assert.Equal(typeof(int), Module1.ToNetType(Module1.ToCmnTypeId(typeof(int))));
            // ulong maps to a common type id that converts back to decimal. decimal itself has no
            // id, and the call must throw exactly System.Exception.
            Assert.Equal(typeof(decimal), Module1.ToNetType(Module1.ToCmnTypeId(typeof(ulong))));
            Assert.Throws<Exception>(() => Module1.ToCmnTypeId(typeof(decimal)));

            DataTable schema = new DataTable();
            Module1.AddSchemaTableColumns(schema);
            // AddSchemaTableColumns adds 18 columns, and the DataType column holds Type objects.
            Assert.Equal(18, schema.Columns.Count);
            Assert.Equal(typeof(Type), schema.Columns["DataType"].DataType);
        }

        [Fact]
        public unsafe void WriteDatabaseObjectStoresTheViewDefinitionInAF()
        {
            // A new GUID gives each run an empty store directory.
            Environment.SetEnvironmentVariable("AF_STORE", Path.Combine(Path.GetTempPath(), "P004-" + Guid.NewGuid()));
            PISystem system = new PISystems().Add("P004");
            system.Databases.Add("Configuration").Elements.Add("OSIsoft");
            GCHandle handle = GCHandle.Alloc(system);
            int slot = (int)GCHandle.ToIntPtr(handle);
            long noColumns = 0;
            Exception second = null;
            // fixed pins the strings so their character pointers stay valid during both calls.
            fixed (char* catalog = "Plant", schema = "dbo", name = "Flows", definition = "SELECT 1")
            {
                Module1.WriteDatabaseObject((AfRdsa.PI_SYSTEM_HOLDER*)&slot, catalog, schema, name, definition, (std.ColumnNameVector*)&noColumns, true);
                // Refresh reloads the system, so the lookup below sees what WriteDatabaseObject
                // stored.
                system.Refresh();
                // The view is expected at Configuration\OSIsoft\PI SQL\Database Objects, then
                // catalog, schema and name.
                AFElement view = system.Databases["Configuration"].Elements["OSIsoft"].Elements["PI SQL"]
                    .Elements["Database Objects"].Elements["Plant"].Elements["dbo"].Elements["Flows"];
                Assert.Equal("SELECT 1", view.ExtendedProperties["Definition"]);
                Assert.Equal(2, view.ExtendedProperties["DatabaseObjectType"]);
                // A second write of the same object must fail. A plain try/catch is used because a
                // lambda for Assert.Throws can't use the fixed pointer locals.
                try { Module1.WriteDatabaseObject((AfRdsa.PI_SYSTEM_HOLDER*)&slot, catalog, schema, name, definition, (std.ColumnNameVector*)&noColumns, true); }
                catch (Exception e) { second = e; }
            }
            // The handle is freed only after both calls. If the second write didn't throw, second
            // stays null and the assertion fails on its Message.
            handle.Free();
            Assert.Contains("already stored", second.Message);
        }

        [Fact]
        public void AttributeValuesReadAreTheImportedOnes()
        {
            using (var af = new AFProgram())
            {
                // The environment variable points at the store that AFProgram imports into.
                Environment.SetEnvironmentVariable("AF_STORE", af.Store);
                af.Import(AFProgram.Db(), "/file:" + af.WriteFile("<AF><AFElement Name='Plant'><AFAttribute Name='Level' Type='System.Int32' Value='3' /></AFElement></AF>"));
                var range = new AFTimeRange();
                // A default AFTimeRange is passed by ref together with a count of 1; the only
                // value read must be the imported 3.
                AFValues values = Module1.GetAttributeValues((AFAttribute)AFObject.FindObject(AFProgram.Db(@"\Plant|Level")), ref range, 1);
                Assert.Equal(3, Assert.Single(values).Value);
            }
        }

        [Fact]
        public unsafe void UndoConfigurationChangesLeavesTheOtherDatabasesCheckOuts()
        {
            using (var af = new AFProgram())
            {
                Environment.SetEnvironmentVariable("AF_STORE", af.Store);
                string system = @"\\" + Environment.MachineName;
                // /autocheckin- leaves both imported databases checked out, so the undo has
                // pending changes to take back.
                af.Import(system + @"\Configuration", "/autocheckin-", "/file:" + af.WriteFile("<AF><AFElement Name='Draft1' /></AF>"));
                af.Import(system + @"\Other", "/autocheckin-", "/file:" + af.WriteFile("<AF><AFElement Name='Draft2' /></AF>"));
                PISystem piSystem = new PISystems().DefaultPISystem;
                GCHandle handle = GCHandle.Alloc(piSystem);
                int slot = (int)GCHandle.ToIntPtr(handle);
                Module1.UndoConfigurationChanges((AfRdsa.PI_SYSTEM_HOLDER*)&slot);
                handle.Free();
                // the first import made the store: its database goes with the undo, the other one keeps its check-out
                piSystem.Refresh();
                Assert.Null(piSystem.Databases["Configuration"]);
                // The Configuration database is gone after the undo, while Draft2 in Other stays
                // checked out.
                Assert.True(piSystem.Databases["Other"].Elements["Draft2"].IsCheckedOut);
            }
        }
    }
}
