/*
 * Checks that an explorer plug-in, read by name from the first entry of a hosted explorer form's
 * plug-in list, finds the palette plug-in for AFDatabase but none for PISystem.
 */
using OSIsoft.AF;
using OSIsoft.AF.UI.AFExplorer;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;

namespace BackEnd.Tests.P011
{
    [Collection("WinForms")]
    public class PlugInServicesTests
    {
        [Fact]
        public void FindsThePaletteThatDisplaysAType()
        {
            using (var host = new P017.ExplorerHost())
            {
                AFExplorerPlugIn plugIn = ((AFExplorerPlugIn[])Get(host.Form, "plugins"))[0];
                AFPalettePlugIn palette = plugIn.GetPalettePlugIn(typeof(AFDatabase));
                Assert.NotNull(palette);
                Assert.Equal("Test Palette", palette.Name);
                // PISystem has no palette, so the lookup must come back null rather than fall back
                // to the palette found for AFDatabase.
                Assert.Null(plugIn.GetPalettePlugIn(typeof(PISystem)));
            }
        }
    }
}
