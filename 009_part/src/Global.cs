/*
 * Totals shared counters and checks whether every counter has reached a limit. A null array counts
 * as finished with a sum of zero.
 */
using System.Runtime.InteropServices;
using System.Data.OleDb;

class Global
{
	static Global()
	{
	}
	public static int[] Counters;
	public static int SumCounters()
	{
		if(Counters==null)
			return 0;
		int sum=0;
		foreach(int i in Counters)
			sum+=i;
		return sum;
	}
	/// <summary>
	/// The bool is marshalled as a single byte for unmanaged callers.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)] 
	public static bool Finished(int max)
	{
		if(Counters==null)
			return true;
		foreach(int i in Counters)
			if(i<max)
				return false;
		// Finished also needs a nonzero total, so an empty or all-zero array reports false.
		return SumCounters()>0;
	}
}
