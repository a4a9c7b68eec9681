/*
 * Runs one command per worker against an OleDb connection. In SHARE mode the constructor reuses
 * the caller's connection. Otherwise it builds and opens a private copy whose log file name
 * carries the worker Index, so each worker gets its own log. Start clears CancelLoop and runs Run
 * on a new thread. The static mut is shared by all workers.
 */
using System.Data.OleDb;
using System.Threading;
using System;


public partial class CmdWorker
{
    private OleDbConnection _dbc;
    private modes _CnxMode;
    private modes _CmdMode;
    private string cmd;
    public int Index;
    public bool CancelLoop=false;
    public bool repeat = false;
    public readonly CmdResult Result = new CmdResult();
    /// <summary>
    /// One mutex shared by every worker instance.
    /// </summary>
    public static Mutex mut = new Mutex();
    public CmdWorker(OleDbConnection DBC, string TheCmd, int i, modes CnxMode, modes CmdMode)
    {
        cmd = TheCmd;
        Index = i;
        Result.Count = 0;
        repeat = false;

        _CnxMode = CnxMode;
        _CmdMode = CmdMode;
        if (_CnxMode != modes.SHARE)
        {
            string[] mp = DBC.ConnectionString.Split(Split.Separator);
            string s = "";
            foreach (String st in mp)
            {
                // The Index goes before the first dot after "log file", so "Log File=trace.txt"
                // with Index 3 becomes "Log File=trace3.txt". With no dot, the Index is appended
                // to the segment.
                int pos=st.ToLower().IndexOf("log file");
                if (pos >= 0)
                {
                    int posp = st.Substring(pos).IndexOf(".");
                    if (posp > 0)
                        s += st.Substring(0, pos + posp) + Index + st.Substring(pos + posp) + ";";
                    else
                        s += st + Index + ";";
                }
                else if (st.Length > 0)
                    s += st + ";";
            }
            _dbc = new OleDbConnection(s);
            _dbc.Open();
        }
        else
        {
            _dbc = DBC;
        }
    }
    public void Start()
    {
        CancelLoop = false;
        t = new Thread(new ThreadStart(this.Run));
        t.Start();
    }
    public static string MySub(string s, int max)
    {
        // Strings up to max characters are returned whole, and longer ones are cut to max.
        if (s.Length <= max)
            return s.ToString();
        else
            return s.Substring(0, max);
    }
}

class Split
{
	/// <summary>
	/// A single ';', used to split connection strings into key=value segments.
	/// </summary>
	public static readonly char[] Separator;
	static Split()
	{
		Separator = new char[1];
		Separator[0] = ';';
	}
}
