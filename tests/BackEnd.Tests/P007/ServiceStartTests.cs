/*
 * Tests run the server's Main inside this process. Run swaps Console.Out for a StringWriter and
 * Console.In for a reader over the given input. It restores both in finally, even if Main throws,
 * and returns everything Main wrote.
 */
using System;
using System.IO;
using DataAccessServer;
using Xunit;

namespace BackEnd.Tests.P007
{
    public class ServiceStartTests
    {
        static string Run(string input, params string[] args)
        {
            TextWriter output = Console.Out;
            TextReader keys = Console.In;
            StringWriter written = new StringWriter();
            Console.SetOut(written);
            Console.SetIn(new StringReader(input));
            try { OSIsoft.Program.Main(args); }
            finally { Console.SetOut(output); Console.SetIn(keys); }
            return written.ToString();
        }

        [Fact]
        public void HintsAndVersionSwitches()
        {
            Assert.Contains(" -c  : Run normally in a Console", Run("", "-?"));
            Assert.StartsWith("PI SQL Data Access Server 1.0", Run("", "-V"));
        }

        [Fact]
        public void ConsoleRunStopsOnEnterAndReleasesTheOleDbInitializer()
        {
            // Each OleDbInitializer adds one entry to NativeModule.Objects, and disposing it
            // removes that entry again.
            int before = NativeModule.Objects.Count;
            using (new OleDbInitializer())
                Assert.Equal(before + 1, NativeModule.Objects.Count);
            Assert.Equal(before, NativeModule.Objects.Count);

            // -c runs in the console. The "\n" input acts as the Enter key that stops it, and the
            // output must end with "stopped.". No native object may be left behind afterwards.
            Assert.EndsWith("stopped." + Environment.NewLine, Run("\n", "-c"));
            Assert.Equal(before, NativeModule.Objects.Count);
        }
    }
}
