using BackEnd.Tests.P017;
using Xunit;

namespace BackEnd.Tests.P015
{
    [Collection("WinForms")]
    public class SharedStoreTests
    {
        [Fact]
        public void ExplorerApplyKeepsWhatAnImportStoredMeanwhile()
        {
            using (var host = new ExplorerHost())
            using (var af = new AFProgram(host.Store))
            {
                Assert.Equal(0, af.Import(AFProgram.Db(), "/file:" + af.WriteFile("<AF><AFElement Name='Imported' /></AF>")));
                host.Db.Elements.Add("Fan");
                host.Click("btnApplyChanges");
                Assert.NotNull(af.Stored("//AFDatabase[@Name='Db']/AFElement[@Name='Imported']"));
                Assert.NotNull(af.Stored("//AFDatabase[@Name='Db']/AFElement[@Name='Fan']"));
            }
        }
    }
}
