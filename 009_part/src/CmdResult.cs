/*
 * Holds a count with row and column figures, printed as (Count:rows/cols).
 */
using System;

public class CmdResult
{
	public int Count;
	public int rows;
	public int cols;
	public override string ToString()
	{
		return String.Format("({0}:{1}/{2})", this.Count, rows, cols);
	}
}
