using System.Windows.Forms;
using OSIsoft.AF.UnitsOfMeasure;
using Xunit;
using static BackEnd.Tests.P008.PlugInHost;

namespace BackEnd.Tests.P012
{
    [Collection("WinForms")]
    public class UOMPlugInTests
    {
        [Fact]
        public void NewUOMClassIsSavedWithItsCanonicalUnit()
        {
            using (var host = new P008.PlugInHost("UOM"))
            {
                Form designer = host.Select("UOM");
                Type("Length", "meter", "m");
                Press(designer, "btnNewUOMClass");
                UOMClass length = host.Db.PISystem.UOMDatabase.UOMClasses["Length"];
                Assert.Equal("m", length.CanonicalUOM.Abbreviation);
                host.Db.PISystem.UOMDatabase.Refresh();
                Assert.NotNull(host.Db.PISystem.UOMDatabase.UOMClasses["Length"]);
            }
        }
    }
}
