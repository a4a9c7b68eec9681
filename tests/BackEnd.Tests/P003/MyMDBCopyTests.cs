/*
 * Tests run the MyMDBCopy program inside this process through reflection. The program class is
 * looked up by name in the assembly that holds StatusForm. RunMain calls its Main with
 * command-line switches and returns the texts of the dialogs Main showed. Call invokes private
 * static helpers of the same class directly. The XML tests start from the modules.xml sample, or
 * from a changed copy of it. They read the written output back into a DataSet and check it.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace BackEnd.Tests.P003
{
    // runs MyMDBCopy's Main in this process; only jobs without a server (OLE DB objects crash Mono's finalizer)
    public class MyMDBCopyTests
    {
        /// <summary>
        /// Assembly.GetType returns null when no type has this full name, so every later GetMethod
        /// call would then fail with a NullReferenceException.
        /// </summary>
        static readonly Type Program = typeof(MyMDBCopy.StatusForm).Assembly.GetType("MyMDBCopy.MyMDBCopy");

        /// <summary>
        /// CallerFilePath fills in the path of this source file at the call site, so the sample is
        /// found relative to the test sources, not the build folder; callers must pass no argument.
        /// </summary>
        static string Sample([CallerFilePath] string here = "") =>
            Path.Combine(Path.GetDirectoryName(here), "../../../003_MyMDBCopy/modules.xml");

        // runs Main, closes each message box it shows and returns their texts
        static string RunMain(params string[] args)
        {
            // Gathers the strings of every dialog closed by the timer, one per line, so tests can
            // look for a message with Contains.
            var boxes = new StringBuilder();
            // A Windows Forms timer ticks through the message loop, which a modal dialog shown by
            // Main keeps running, so the handler can close that dialog while Main is still blocked
            // in it.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Only the first modal form found is handled on each tick; the break leaves the
                // loop before OpenForms, which Close changes, is enumerated further.
                foreach (Form f in Application.OpenForms)
                    if (f.Modal && !f.InvokeRequired)
                    {
                        // The box text is taken from every non-public string instance field of the
                        // dialog, so captions and other strings are appended too; the assertions
                        // only check that the expected text is contained.
                        foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                            if (fi.FieldType == typeof(string))
                                boxes.Append(fi.GetValue(f)).Append('\n');
                        f.Close();
                        break;
                    }
            };
            timer.Start();
            // Main(string[]) takes one parameter, so args is wrapped in an object array instead of
            // being spread into separate arguments; an exception from Main comes back as
            // TargetInvocationException.
            Program.GetMethod("Main").Invoke(null, new object[] { args });
            // Stopped after Main returns, so no later tick closes forms belonging to another test.
            timer.Stop();
            return boxes.ToString();
        }

        /// <summary>
        /// Looks up a non-public static method by name. The args array is passed as it is, so the
        /// value a ref parameter ends with is written back into that array, which the ReplacePath
        /// tests read.
        /// </summary>
        static object Call(string method, params object[] args) =>
            Program.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        [Fact]
        public void HelpShowsUsage()
        {
            Assert.Contains("-dmp1...N    destination module path(s)", RunMain("/?"));
        }

        [Fact]
        public void XmlToXmlSetsDestinationPaths()
        {
            string output = Path.GetTempFileName();
            // An empty result means no dialog was shown. The expected destpath shows that the
            // program adds a trailing backslash: \New\Path becomes \New\Path\.
            Assert.Equal("", RunMain("-ixml", Sample(), "-dmp1", @"\New\Path", "-exml", output));
            var written = new DataSet();
            written.ReadXml(output);
            Assert.Equal(@"\New\Path\", written.Tables["pathinfo"].Rows[0]["destpath"]);
            // The expected output keeps three pimoduleh rows.
            Assert.Equal(3, written.Tables["pimoduleh"].Rows.Count);
        }

        [Theory]
        [InlineData("-dmp2", "-dmp switches don't match with source paths read from the XML file")]
        [InlineData("-exml", "-exml switch is specified multiple times")]
        public void XmlArgumentErrorsAreReported(string option, string error)
        {
            // With -dmp2, a second destination path is given that the XML's source paths don't
            // match. With -exml, the switch appears twice: once with \X and once with the temp
            // file. Both errors must also bring up the usage text.
            string boxes = RunMain("-ixml", Sample(), option, @"\X", "-exml", Path.GetTempFileName());
            Assert.Contains(error, boxes);
            Assert.Contains("Usage:", boxes);
        }

        [Fact]
        public void AliasWithoutTagIsReportedAndKept()
        {
            var modules = new DataSet();
            modules.ReadXml(Sample());
            // The first alias loses its tag. The copy is written with its schema so the column
            // types survive when the program reads it back.
            modules.Tables["pialias"].Rows[0]["tag"] = DBNull.Value;
            string input = Path.GetTempFileName(), output = Path.GetTempFileName();
            modules.WriteXml(input, XmlWriteMode.WriteSchema);
            // The missing tag is reported for server PISRV1, yet the alias named Flow still
            // reaches the output file.
            Assert.Contains("(servers whose tags couldn't be accessed: PISRV1)", RunMain("-ixml", input, "-dmp1", @"\New", "-exml", output));
            Assert.Contains("<name>Flow</name>", File.ReadAllText(output));
        }

        // server read (-ss ... -exml / -ds): a module met again is a reference; what lies below a reference is dropped
        [Fact]
        public void ServerReadTurnsRepeatedModulesIntoReferences()
        {
            var modules = new DataSet();
            DataTable moduleH = modules.Tables.Add("pimoduleh");
            moduleH.Columns.Add("path");
            moduleH.Columns.Add("name");
            moduleH.Columns.Add("uid");
            // M at \A\ and M at \B\ share uid u1, and their Sub children share u2. The second M is
            // expected to become a reference. Sub below it is dropped, leaving two rows, and one
            // pimodulehref row points at \B\M.
            moduleH.Rows.Add(@"\A\", "M", "u1");
            moduleH.Rows.Add(@"\A\M\", "Sub", "u2");
            moduleH.Rows.Add(@"\B\", "M", "u1");
            moduleH.Rows.Add(@"\B\M\", "Sub", "u2");
            Call("AnalyzeModuleReferences", modules);
            Assert.Equal(2, moduleH.Rows.Count);
            DataRow reference = Assert.Single(modules.Tables["pimodulehref"].Select());
            Assert.Equal(@"\B\M", (string)reference["path"] + reference["name"]);
        }

        // server write (-ds): module paths under a source subtree move under its destination path
        [Fact]
        public void ServerWriteMovesPathsUnderDestination()
        {
            var modules = new DataSet();
            modules.ReadXml(Sample());
            DataTable pathInfo = modules.Tables["pathinfo"];
            pathInfo.Rows[0]["destpath"] = @"\New\";
            // The path is passed in an array because ReplacePath sets it through a ref parameter.
            // The expected result keeps the part of the path from Unit1 onwards and swaps
            // everything before it for the destpath \New\.
            object[] args = { @"\Plant\Area1\Unit1\Pump1", pathInfo };
            Call("ReplacePath", args);
            Assert.Equal(@"\New\Unit1\Pump1", args[0]);
        }

        // two source modules, one name a prefix of the other, the first copied under the second
        [Fact]
        public void ServerWriteMovesEachPathOnceUnderItsOwnModule()
        {
            var pathInfo = new DataTable("pathinfo");
            pathInfo.Columns.Add("srcpath");
            pathInfo.Columns.Add("srcname");
            pathInfo.Columns.Add("destpath");
            // Area1 is a prefix of Area10, and Area1's destination lies inside Area10.
            pathInfo.Rows.Add(@"\Plant\", "Area1", @"\Plant\Area10\");
            pathInfo.Rows.Add(@"\Plant\", "Area10", @"\Other\");
            // CheckSourcePathNames must accept this pair and return true.
            Assert.True((bool)Call("CheckSourcePathNames", pathInfo));
            object[] first = { @"\Plant\Area1\Pump", pathInfo }, second = { @"\Plant\Area10\Pump", pathInfo };
            Call("ReplacePath", first);
            Call("ReplacePath", second);
            // \Plant\Area1\Pump becomes \Plant\Area10\ + Area1 + \Pump. It isn't moved a second
            // time by the Area10 row, although the new path starts with \Plant\Area10.
            // \Plant\Area10\Pump isn't taken for an Area1 path either.
            Assert.Equal(@"\Plant\Area10\Area1\Pump", first[0]);
            Assert.Equal(@"\Other\Area10\Pump", second[0]);
        }
    }
}
