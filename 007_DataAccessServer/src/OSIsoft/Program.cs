/*
 * Entry point of the data access server. The help and version switches are answered before
 * anything is created. After that the service is built inside an OleDbInitializer scope and is
 * either handed to ServiceBase.Run or kept waiting in the console.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using DataAccessServer;

namespace OSIsoft
{
    static class Program
    {
        // No switch: run as a Windows service. -? hints, -v version, -c (or any other switch): run in the console.
        internal static void Main(string[] args)
        {
            if (Module1.FindArg(args, "-?"))
            {
                DASService.UsageHints();
                return;
            }
            if (Module1.FindArg(args, "-v"))
            {
                Console.WriteLine("PI SQL Data Access Server " + typeof(DASService).Assembly.GetName().Version);
                return;
            }
            using (new OleDbInitializer())
            using (DASService service = new DASService())
            {
                if (args.Length == 0)
                {
                    ServiceBase.Run(service);
                    return;
                }
                Console.WriteLine("PI SQL Data Access Server is running in the console; press Enter or Ctrl+C to stop.");
                ManualResetEvent stop = new ManualResetEvent(false);
                // Cancelling Ctrl+C keeps the process from ending at once, so Main returns
                // normally and both using blocks dispose their objects.
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                // A background thread, so its pending Console.Read cannot keep the process alive
                // once Ctrl+C ends the wait.
                new Thread(() => { Console.Read(); stop.Set(); }) { IsBackground = true }.Start();
                stop.WaitOne();
                Console.WriteLine("PI SQL Data Access Server stopped.");
            }
        }
    }
}
