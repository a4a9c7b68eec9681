using System.Diagnostics;
using Xunit;

namespace BackEnd.Tests.P009
{
    public class CmdWorkerTests
    {
        // the runner in its own process: OLE DB objects crash Mono's finalizer
        [Fact]
        public void RunnerReportsFailureToConnect()
        {
            var start = new ProcessStartInfo("mono", "\"" + typeof(CmdWorker).Assembly.Location + "\" \"Provider=PIOLEDB;Data Source=localhost\" \"SELECT 1\" 2 3 PRIVATE")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process runner = Process.Start(start))
            {
                string output = runner.StandardOutput.ReadToEnd();
                runner.WaitForExit();
                Assert.StartsWith("Cannot connect: ", output);
            }
        }

        // the runner waits until every worker has run its count, one that has not run yet included
        [Fact]
        public void FinishedWaitsForEveryWorker()
        {
            System.Type global = typeof(CmdWorker).Assembly.GetType("Global");
            bool Finished(params int[] counters)
            {
                global.GetField("Counters").SetValue(null, counters);
                return (bool)global.GetMethod("Finished").Invoke(null, new object[] { 5 });
            }
            Assert.False(Finished(0, 0));
            Assert.False(Finished(0, 3, 5));
            Assert.False(Finished(0, 5, 6));
            Assert.True(Finished(5, 6));
        }
    }
}
