using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;

namespace BackEnd.Tests.P015
{
    /// <summary>Runs AFImport.exe or AFExport.exe the way a user does, against a fresh AF store.</summary>
    public sealed class AFProgram : IDisposable
    {
        public const string Plant = @"<AF>
  <AFElementTemplate Name='Pump' Categories='Equipment'>
    <AFAttributeTemplate Name='Speed' Type='System.Double' Value='1500' Categories='Mechanical' />
    <AFAttributeTemplate Name='Flow' Type='System.Double' DataReference='PI Point' ConfigString='Pump.Flow;ptclassname=classic' />
  </AFElementTemplate>
  <AFElement Name='Plant'>
    <AFElement Name='P1' Template='Pump'><AFAttribute Name='Speed' Type='System.Double' Value='1750' /></AFElement>
    <AFElement Name='P2' Template='Pump' />
  </AFElement>
  <AFEventFrame Name='Startup' StartTime='2026-01-01T08:00:00' EndTime='2026-01-01T09:00:00' />
</AF>";

        public readonly string Store = Path.Combine(Path.GetTempPath(), "afstore-" + Guid.NewGuid().ToString("N"));

        /// <summary>A fresh store, or the one another program of the test uses.</summary>
        public AFProgram(string store = null)
        {
            Store = store ?? Store;
        }

        /// <summary>The path of database Db (or of an object in it) on this machine's PI system.</summary>
        public static string Db(string rest = "")
        {
            return @"\\" + Environment.MachineName + @"\Db" + rest;
        }

        public string WriteFile(string xml)
        {
            Directory.CreateDirectory(Store);
            string file = Path.Combine(Store, Guid.NewGuid().ToString("N") + ".in.xml");
            File.WriteAllText(file, xml);
            return file;
        }

        /// <summary>Runs the program with its input and returns its exit code; Output holds what it wrote.</summary>
        public int Run(string exe, string stdin, params string[] args)
        {
            var info = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + " " + string.Join(" ", args.Select(Quote)))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["AF_STORE"] = Store;
            if (TimeZone != null)
                info.EnvironmentVariables["TZ"] = TimeZone;
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(stdin ?? "");
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                Output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return (sbyte)process.ExitCode; // -1 is 255 on Unix
            }
        }

        public string Output { get; private set; }

        /// <summary>The machine's time zone for the programs run (TZ), when not the test's own.</summary>
        public string TimeZone { get; set; }

        /// <summary>Mono splits the command line like a Unix shell, where single quotes keep backslashes.</summary>
        private static string Quote(string arg)
        {
            return Path.DirectorySeparatorChar == '/' ? "'" + arg + "'" : arg;
        }

        public int Import(params string[] args)
        {
            return Run("AFImport.exe", null, args);
        }

        /// <summary>Evaluates an XPath over this machine's PI system file in the store.</summary>
        public string Stored(string xpath)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(Store, Environment.MachineName + ".xml"));
            XmlNode node = doc.SelectSingleNode(xpath);
            return node == null ? null : node.Value ?? node.Name;
        }

        public void Dispose()
        {
            if (Directory.Exists(Store))
                Directory.Delete(Store, true);
        }
    }
}
