/*
 * Reads the connection string, SQL text, thread and run counts and the two modes from the
 * arguments, then opens one OLE DB connection that every CmdWorker receives. In SHARE command mode
 * a single command is built here for all workers to reuse. Main starts the workers, polls
 * Global.Finished every 100 ms, then sets CancelLoop on each, joins them and prints each Result
 * and the counter total.
 */
using System;
using System.Data.OleDb;
using System.Threading;

// start of the OLE DB command runner: runs one SQL command on N worker threads
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("Usage: CmdWorker <connection string> <sql> [threads] [runs] [connection mode] [command mode]");
            Console.WriteLine("       modes: SHARE, PRIVATE or RECREATE");
            return 1;
        }
        // Missing counts default to 1 and missing modes to SHARE; modes parse ignoring case.
        int threads = args.Length > 2 ? int.Parse(args[2]) : 1;
        int runs = args.Length > 3 ? int.Parse(args[3]) : 1;
        modes cnxMode = args.Length > 4 ? (modes)Enum.Parse(typeof(modes), args[4], true) : modes.SHARE;
        modes cmdMode = args.Length > 5 ? (modes)Enum.Parse(typeof(modes), args[5], true) : modes.SHARE;

        Global.Counters = new int[threads];
        CmdWorker[] workers = new CmdWorker[threads];
        try
        {
            OleDbConnection dbc = new OleDbConnection(args[0]);
            dbc.Open();
            if (cmdMode == modes.SHARE)
                CmdWorker.SharedCommand = new OleDbCommand(args[1], dbc);
            for (int i = 0; i < threads; i++)
            {
                workers[i] = new CmdWorker(dbc, args[1], i, cnxMode, cmdMode);
                // With one run, each worker executes once and leaves its loop.
                workers[i].repeat = runs > 1;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Cannot connect: " + e.Message);
            return 2;
        }

        foreach (CmdWorker worker in workers)
            worker.Start();
        while (!Global.Finished(runs))
            Thread.Sleep(100);
        foreach (CmdWorker worker in workers)
            worker.CancelLoop = true;
        foreach (CmdWorker worker in workers)
            worker.Join();

        for (int i = 0; i < threads; i++)
            Console.WriteLine(i + ": " + workers[i].Result);
        Console.WriteLine("Total: " + Global.SumCounters());
        return 0;
    }
}
