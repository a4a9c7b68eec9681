using System;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace BackEnd.Tests.P004
{
    public class Module1Tests
    {
        [Fact]
        public void TypeMapsAndSchemaTableColumns()
        {
            Assert.Equal(typeof(AFElement), Module1.GetManagedType(AfRdsa.Identity.Element, false));
            Assert.Equal(typeof(AFDatabases[]), Module1.GetManagedType(AfRdsa.Identity.Databases, true));
            Assert.Equal(typeof(int[]), Module1.GetSystemType(AfRdsa.TypeCode.Int32, true));
            Assert.Equal(typeof(int), Module1.ToNetType(Module1.ToCmnTypeId(typeof(int))));
            Assert.Equal(typeof(decimal), Module1.ToNetType(Module1.ToCmnTypeId(typeof(ulong))));
            Assert.Throws<Exception>(() => Module1.ToCmnTypeId(typeof(decimal)));

            DataTable schema = new DataTable();
            Module1.AddSchemaTableColumns(schema);
            Assert.Equal(18, schema.Columns.Count);
            Assert.Equal(typeof(Type), schema.Columns["DataType"].DataType);
        }

        [Fact]
        public unsafe void WriteDatabaseObjectStoresTheViewDefinitionInAF()
        {
            Environment.SetEnvironmentVariable("AF_STORE", Path.Combine(Path.GetTempPath(), "P004-" + Guid.NewGuid()));
            PISystem system = new PISystems().Add("P004");
            system.Databases.Add("Configuration").Elements.Add("OSIsoft");
            GCHandle handle = GCHandle.Alloc(system);
            int slot = (int)GCHandle.ToIntPtr(handle);
            long noColumns = 0;
            Exception second = null;
            fixed (char* catalog = "Plant", schema = "dbo", name = "Flows", definition = "SELECT 1")
            {
                Module1.WriteDatabaseObject((AfRdsa.PI_SYSTEM_HOLDER*)&slot, catalog, schema, name, definition, (std.ColumnNameVector*)&noColumns, true);
                AFElement view = system.Databases["Configuration"].Elements["OSIsoft"].Elements["PI SQL"]
                    .Elements["Database Objects"].Elements["Plant"].Elements["dbo"].Elements["Flows"];
                Assert.Equal("SELECT 1", view.ExtendedProperties["Definition"]);
                Assert.Equal(2, view.ExtendedProperties["DatabaseObjectType"]);
                try { Module1.WriteDatabaseObject((AfRdsa.PI_SYSTEM_HOLDER*)&slot, catalog, schema, name, definition, (std.ColumnNameVector*)&noColumns, true); }
                catch (Exception e) { second = e; }
            }
            handle.Free();
            Assert.Contains("already stored", second.Message);
        }
    }
}
