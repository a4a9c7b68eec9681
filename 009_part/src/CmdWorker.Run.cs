using System;
using System.Data.OleDb;
using System.Threading;

public partial class CmdWorker
{
    // the command that the workers share in SHARE command mode, made by the runner's start on the shared connection
    public static OleDbCommand SharedCommand;
    private Thread t;

    public void Join()
    {
        t.Join();
    }

    // thread body started by Start(): runs cmd on _dbc, once or until CancelLoop when repeat is set
    private void Run()
    {
        OleDbCommand command = null;
        do
        {
            string text;
            try
            {
                if (_CnxMode == modes.RECREATE)
                {
                    _dbc.Close();
                    _dbc.Open();
                }
                if (_CmdMode == modes.SHARE)
                    command = SharedCommand;
                else if (command == null || _CmdMode == modes.RECREATE)
                    command = new OleDbCommand(cmd, _dbc);
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    int rows = 0;
                    while (reader.Read())
                        rows++;
                    Result.rows = rows;
                    Result.cols = reader.FieldCount;
                }
                text = null;
            }
            catch (Exception e)
            {
                text = e.Message;
            }
            Result.Count++;
            Global.Counters[Index] = Result.Count;
            mut.WaitOne();
            Console.WriteLine(Index + ": " + MySub(cmd, 40) + " " + (text == null ? Result.ToString() : MySub(text, 80)));
            mut.ReleaseMutex();
        } while (repeat && !CancelLoop);
    }
}
