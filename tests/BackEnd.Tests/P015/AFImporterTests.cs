/*
 * Runs the AFImport and AFExport programs as separate processes through AFProgram, each test on
 * its own temporary store. It checks their exit codes, their output, and the XML the store keeps
 * for this machine's PI system. Switches are passed as a user types them, and a trailing minus
 * turns a switch off.
 */
using Xunit;

namespace BackEnd.Tests.P015
{
    public class AFImporterTests
    {
        /// <summary>
        /// XPath with {0} for the element name. The // before AFElement finds the element at any
        /// depth, such as P1 under Plant.
        /// </summary>
        private const string Element = "//AFDatabase[@Name='Db']//AFElement[@Name='{0}']";

        [Fact]
        public void ImportCreatesTheDatabaseWithTemplatesElementsAndPIPoints()
        {
            using (var af = new AFProgram())
            {
                // /create makes database Db and /createupdatepi makes the PI points named in
                // config strings; 0 means success.
                Assert.Equal(0, af.Import(AFProgram.Db(), "/create", "/createupdatepi", "/file:" + af.WriteFile(AFProgram.Plant)));
                // P1 keeps its own Speed of 1750, while P2 gets the template's 1500.
                Assert.Equal("1750", af.Stored(string.Format(Element, "P1") + "/AFAttribute[@Name='Speed']/@Value"));
                Assert.Equal("1500", af.Stored(string.Format(Element, "P2") + "/AFAttribute[@Name='Speed']/@Value"));
                Assert.Equal("Equipment", af.Stored("//AFDatabase[@Name='Db']/AFCategory/@Name"));
                // The Flow point from the template's config string is written to the store's PI
                // systems file.
                Assert.Contains("Pump.Flow", System.IO.File.ReadAllText(System.IO.Path.Combine(af.Store, "PISystems.xml")));
            }
        }

        [Fact]
        public void UpdateChangesExistingObjectsFromStdinAndUpdateOffRefusesThem()
        {
            using (var af = new AFProgram())
            {
                af.Import(AFProgram.Db(), "/createupdatepi", "/file:" + af.WriteFile(AFProgram.Plant));
                // There is no /file here: the edited Plant text goes in on standard input, and
                // /update changes P1's Speed from 1750 to 1800.
                Assert.Equal(0, af.Run("AFImport.exe", AFProgram.Plant.Replace("1750", "1800"), AFProgram.Db(), "/update"));
                Assert.Equal("1800", af.Stored(string.Format(Element, "P1") + "/AFAttribute[@Name='Speed']/@Value"));

                // With /update- an existing object is an error, and /continueonerror:no makes that
                // error end the run with -1.
                Assert.Equal(-1, af.Import(AFProgram.Db(), "/update-", "/continueonerror:no", "/file:" + af.WriteFile(AFProgram.Plant)));
                Assert.Contains("already exists", af.Output);
            }
        }

        [Fact]
        public void GenerateUniqueNamesAddsACopy()
        {
            using (var af = new AFProgram())
            {
                string file = af.WriteFile("<AF><AFElement Name='Plant' /></AF>");
                af.Import(AFProgram.Db(), "/file:" + file);
                // The second import of the same Plant is named Plant1 instead of failing.
                Assert.Equal(0, af.Import(AFProgram.Db(), "/generateuniquenames", "/file:" + file));
                Assert.NotNull(af.Stored(string.Format(Element, "Plant1")));
            }
        }

        [Fact]
        public void ContinueOnErrorSkipsTheFaultyObjectOrStops()
        {
            using (var af = new AFProgram())
            {
                string file = af.WriteFile("<AF><AFElement Name='E1' Template='Missing' /><AFElement Name='E2' /></AF>");
                // E1 fails on its missing template and E2 is imported, so the summary counts one
                // completed operation.
                Assert.Equal(0, af.Import(AFProgram.Db(), "/continueonerror:yes", "/summary", "/file:" + file));
                Assert.Contains("Operations completed: 1", af.Output);
                Assert.Contains("Element template 'Missing' not found", af.Output);
                Assert.Null(af.Stored(string.Format(Element, "E1")));
                Assert.NotNull(af.Stored(string.Format(Element, "E2")));

                // Imported under E2 with stopping on error, the run ends at E1 and adds no element
                // under E2.
                Assert.Equal(-1, af.Import(AFProgram.Db(@"\E2"), "/continueonerror:no", "/file:" + file));
                Assert.Null(af.Stored(string.Format(Element, "E2") + "/AFElement"));

                // a number too big for its type is a bad value of that attribute: the import goes on past it
                file = af.WriteFile("<AF><AFElement Name='E3'><AFAttribute Name='Count' Type='System.Int32' Value='99999999999' /></AFElement><AFElement Name='E4' /></AF>");
                Assert.Equal(0, af.Import(AFProgram.Db(), "/continueonerror:yes", "/file:" + file));
                // The error names the attribute by its path: database, element, then a bar before
                // the attribute.
                Assert.Contains(@"\Db\E3|Count", af.Output);
                // The bad attribute is left out, while E4 after it is still stored.
                Assert.Null(af.Stored(string.Format(Element, "E3") + "/AFAttribute"));
                Assert.NotNull(af.Stored(string.Format(Element, "E4")));
            }
        }

        [Fact]
        public void AnAttributeGivenWithoutATypeTakesItsTemplatesType()
        {
            using (var af = new AFProgram())
            {
                // Frame and Poles are given without Type, and Poles gets the value 6.
                Assert.Equal(0, af.Import(AFProgram.Db(), "/file:" + af.WriteFile(@"<AF>
  <AFElementTemplate Name='Motor'>
    <AFAttributeTemplate Name='Frame' Type='System.String' Value='F400' />
    <AFAttributeTemplate Name='Poles' Type='System.Int32' />
  </AFElementTemplate>
  <AFElement Name='M1' Template='Motor'><AFAttribute Name='Frame' /><AFAttribute Name='Poles' Value='6' /></AFElement>
</AF>")));
                // Each attribute takes its template's type, String and Int32.
                Assert.Equal("System.String", af.Stored(string.Format(Element, "M1") + "/AFAttribute[@Name='Frame']/@Type"));
                Assert.Equal("System.Int32", af.Stored(string.Format(Element, "M1") + "/AFAttribute[@Name='Poles']/@Type"));
                // AFExport writes M1, and the value 6 is kept under the template's Int32 type.
                Assert.Equal(0, af.Run("AFExport.exe", null, AFProgram.Db(@"\M1")));
                Assert.Contains("Value=\"6\"", af.Output);
            }
        }

        [Fact]
        public void MissingCategoriesAndPIPointsAreErrorsUnlessCreatedOrUnchecked()
        {
            using (var af = new AFProgram())
            {
                string file = af.WriteFile(AFProgram.Plant);
                // With category creation off, the template's Equipment category becomes an error.
                Assert.Equal(-1, af.Import(AFProgram.Db(), "/createcategories-", "/createupdatepi", "/continueonerror:no", "/file:" + file));
                Assert.Contains("Category 'Equipment' not found", af.Output);
                // Without /createupdatepi the Flow point is missing, and the run ends with -1.
                Assert.Equal(-1, af.Import(AFProgram.Db(), "/continueonerror:no", "/file:" + file));
                Assert.Contains(@"PI point \\", af.Output);
                // /disableconfigstringvalidation lets the missing point pass, and /silent leaves
                // the output empty.
                Assert.Equal(0, af.Import(AFProgram.Db(), "/disableconfigstringvalidation", "/silent", "/file:" + file));
                Assert.Equal("", af.Output);
            }
        }

        [Fact]
        public void DotAndSystemPathsNameTheDefaultPISystem()
        {
            using (var af = new AFProgram())
            {
                // A dot as the system name means the default PI system, and /create makes Db in
                // it.
                Assert.Equal(0, af.Import(@"\\.\Db", "/create", "/file:" + af.WriteFile("<AF><AFElement Name='Plant' /></AF>")));
                Assert.NotNull(af.Stored(string.Format(Element, "Plant")));
                // %SYSTEM% names the same default system, so the export finds the element just
                // created.
                Assert.Equal(0, af.Run("AFExport.exe", null, @"\\%SYSTEM%\Db\Plant"));
                Assert.Contains("<AFElement Name=\"Plant\"", af.Output);
            }
        }

        [Fact]
        public void PathEndingInABarImportsIntoTheElementsAttributes()
        {
            using (var af = new AFProgram())
            {
                af.Import(AFProgram.Db(), "/file:" + af.WriteFile("<AF><AFElement Name='Plant' /></AF>"));
                // A path ending in a bar targets Plant's attributes, so the file holds bare
                // AFAttribute entries.
                Assert.Equal(0, af.Import(AFProgram.Db(@"\Plant|"), "/file:" + af.WriteFile("<AF><AFAttribute Name='Level' Type='System.Int32' Value='3' /></AF>")));
                Assert.Equal("3", af.Stored(string.Format(Element, "Plant") + "/AFAttribute[@Name='Level']/@Value"));
            }
        }

        [Fact]
        public void VersionPrintsAndMistakesGiveTheProgramsOwnError()
        {
            using (var af = new AFProgram())
            {
                Assert.Equal(0, af.Import("/version"));
                Assert.Contains("AFImport 1.0.0", af.Output);
                // /silent and /summary together are refused with the program's own message.
                Assert.Equal(-1, af.Import(AFProgram.Db(), "/silent", "/summary"));
                Assert.Contains("cannot be used together", af.Output);
                // No arguments at all also end the run with -1.
                Assert.Equal(-1, af.Import());
            }
        }
    }
}
