/*
 * Runs AFExport through the AFProgram fixture against a store into which WithPlant has imported
 * the Plant XML, and checks exit codes, printed output and the stored XML. Each test opens its own
 * fixture, and the checks read af.Output as the text of the latest run only. Round trips import an
 * export into a second database, Db2, and compare the two exports file against file.
 */
using BackEnd.Tests.P015;
using Xunit;

namespace BackEnd.Tests.P018
{
    public class AFExporterTests
    {
        /// <summary>
        /// Writes the Plant XML to a file and imports it into Db with /createupdatepi. The import's
        /// exit code is not checked here.
        /// </summary>
        private static AFProgram WithPlant()
        {
            var af = new AFProgram();
            af.Import(AFProgram.Db(), "/createupdatepi", "/file:" + af.WriteFile(AFProgram.Plant));
            return af;
        }

        /// <summary>
        /// Passes null as Run's second argument and returns the exit code. That code is 0 on
        /// success and -1 for the errors these tests cause.
        /// </summary>
        private static int Export(AFProgram af, params string[] args)
        {
            return af.Run("AFExport.exe", null, args);
        }

        [Fact]
        public void ExportImportedIntoANewDatabaseExportsTheSame()
        {
            using (AFProgram af = WithPlant())
            {
                string first = System.IO.Path.Combine(af.Store, "first.xml"), second = System.IO.Path.Combine(af.Store, "second.xml");
                Assert.Equal(0, Export(af, AFProgram.Db(), "/file:" + first));
                Assert.Contains(@"Exported \\", af.Output);
                // The first export is imported into the new Db2 with /create. With /silent the
                // second export prints nothing, and its file must equal the first once "Db" is
                // replaced by "Db2".
                Assert.Equal(0, af.Import(AFProgram.Db("2"), "/create", "/file:" + first));
                Assert.Equal(0, Export(af, AFProgram.Db("2"), "/file:" + second, "/silent"));
                Assert.Equal("", af.Output);
                Assert.Equal(System.IO.File.ReadAllText(first).Replace("\"Db\"", "\"Db2\""), System.IO.File.ReadAllText(second));
                // the values left out as the template's defaults and the template's categories came back
                Export(af, AFProgram.Db(), "/file:" + first, "/defaultvalues");
                Export(af, AFProgram.Db("2"), "/file:" + second, "/defaultvalues");
                Assert.Equal(System.IO.File.ReadAllText(first).Replace("\"Db\"", "\"Db2\""), System.IO.File.ReadAllText(second));
                // These XPath reads query the stored XML, not an export, so they show what the
                // import actually wrote for each database.
                Assert.Equal("1500", af.Stored("//AFDatabase[@Name='Db2']//AFElement[@Name='P2']/AFAttribute[@Name='Speed']/@Value"));
                Assert.Equal("Mechanical", af.Stored("//AFDatabase[@Name='Db']//AFElement[@Name='P1']/AFAttribute[@Name='Speed']/@Categories"));
            }
        }

        [Fact]
        public void ReferenceModesDecideWhatAnElementBringsAlong()
        {
            using (AFProgram af = WithPlant())
            {
                // For the element \Plant\P1, /allreferences includes the Pump template's
                // definition. The default names the template only in a Template attribute, and
                // /noreferences leaves out even that.
                Assert.Equal(0, Export(af, AFProgram.Db(@"\Plant\P1"), "/allreferences"));
                Assert.Contains("<AFElementTemplate Name=\"Pump\"", af.Output);
                Assert.Equal(0, Export(af, AFProgram.Db(@"\Plant\P1")));
                Assert.Contains("Template=\"Pump\"", af.Output);
                Assert.DoesNotContain("<AFElementTemplate", af.Output);
                Assert.Equal(0, Export(af, AFProgram.Db(@"\Plant\P1"), "/noreferences"));
                Assert.DoesNotContain("Template=", af.Output);
                // Giving both reference modes is refused with -1 and a message.
                Assert.Equal(-1, Export(af, AFProgram.Db(), "/allreferences", "/noreferences"));
                Assert.Contains("cannot be used together", af.Output);
            }
        }

        [Fact]
        public void FlatExportImportsBackIntoTheHierarchy()
        {
            using (AFProgram af = WithPlant())
            {
                // \Elements[] with /flat lists elements unnested, each naming its parent in a
                // Parent attribute. The byte order mark is trimmed before the output is written
                // back as an import file.
                Assert.Equal(0, Export(af, AFProgram.Db(@"\Elements[]"), "/flat", "/allreferences"));
                Assert.Contains("Parent=\"Plant\"", af.Output);
                Assert.Equal(0, af.Import(AFProgram.Db("2"), "/create", "/file:" + af.WriteFile(af.Output.TrimStart('\uFEFF'))));
                // P2 must end up under Plant in Db2, which shows that the import rebuilt the
                // hierarchy from the Parent attributes.
                Assert.NotNull(af.Stored("//AFDatabase[@Name='Db2']/AFElement[@Name='Plant']/AFElement[@Name='P2']"));
            }
        }

        [Fact]
        public void UniqueIDsAndTimeRangeShapeTheExport()
        {
            using (AFProgram af = WithPlant())
            {
                // A range from a fixed 2026 start to today with /uniqueids includes ID attributes
                // and event frames. Starting at yesterday without /uniqueids includes neither.
                Export(af, AFProgram.Db(), "/uniqueids", "/starttime:2026-01-01T08:30:00", "/endtime:today");
                Assert.Contains(" ID=\"", af.Output);
                Assert.Contains("<AFEventFrame", af.Output);
                Export(af, AFProgram.Db(), "/starttime:yesterday");
                Assert.DoesNotContain(" ID=\"", af.Output);
                Assert.DoesNotContain("<AFEventFrame", af.Output);

                // on a machine west of UTC, today starts at its own midnight: a frame that ended an hour before it is left out
                af.TimeZone = "America/New_York";
                var zone = System.TimeZoneInfo.FindSystemTimeZoneById(af.TimeZone);
                // Midnight is taken from the current date in the fixture's zone, not the
                // machine's, so the expected times do not depend on where the test runs.
                System.DateTime midnight = System.TimeZoneInfo.ConvertTime(System.DateTime.UtcNow, zone).Date;
                string utc = "yyyy-MM-ddTHH:mm:ssZ";
                // Late runs from two hours to one hour before that local midnight, converted to
                // UTC. With New York at UTC-5, midnight is 05:00Z, so Late covers 03:00Z to
                // 04:00Z. It therefore ends before today starts and before today ends, so
                // /starttime:today must drop it and /endtime:today must keep it.
                af.Import(AFProgram.Db(), "/file:" + af.WriteFile(string.Format("<AF><AFEventFrame Name='Late' StartTime='{0}' EndTime='{1}' /></AF>",
                    System.TimeZoneInfo.ConvertTimeToUtc(midnight.AddHours(-2), zone).ToString(utc), System.TimeZoneInfo.ConvertTimeToUtc(midnight.AddHours(-1), zone).ToString(utc))));
                Export(af, AFProgram.Db(), "/starttime:today");
                Assert.DoesNotContain("Late", af.Output);
                Export(af, AFProgram.Db(), "/endtime:today");
                Assert.Contains("Late", af.Output);
            }
        }

        [Fact]
        public void PathsNameAPropertyOrGiveTheProgramsOwnError()
        {
            using (AFProgram af = WithPlant())
            {
                // A path ending in Attributes\ exports P1's attributes without the element itself.
                Assert.Equal(0, Export(af, AFProgram.Db(@"\Plant\P1\Attributes\")));
                Assert.Contains("<AFAttribute Name=\"Flow\"", af.Output);
                Assert.DoesNotContain("<AFElement", af.Output);
                // A path with no database part gives -1 and the program's own "No object found"
                // message. /version prints the name and version and returns 0.
                Assert.Equal(-1, Export(af, @"Elements\"));
                Assert.Contains(@"No object found at 'Elements\'", af.Output);
                Assert.Equal(0, Export(af, "/version"));
                Assert.Contains("AFExport 1.0.0", af.Output);
            }
        }
    }
}
