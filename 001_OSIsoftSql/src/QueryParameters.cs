/*
 * Holds the separate parts of a SELECT statement (selection list, TOP limit, FROM, WHERE, join and
 * ORDER BY) alongside a whole-statement text. Every property setter turns null into an empty
 * string. The seven-argument and one-argument constructors store their values exactly as passed,
 * so a null given there stays null.
 */
namespace OSIsoft.Sql
{
	public class QueryParameters
	{
		/// <summary>
		/// The selection list starts as "*" and every other part starts empty.
		/// </summary>
		private string selectList = "*";
		private string topConstraint = "";
		private string fromClause = "";
		private string whereClause = "";
		private string joinClause = "";
		private string orderByClause = "";
		private string stmt = "";

		public string Stmt
		{
			set
			{
				if (value == null)
					value = "";
				stmt = value;
			}
			get { return stmt; }
		}

		public string SelectList
		{
			set
			{
				if (value == null)
					value = "";
				selectList = value;
			}
			get { return selectList; }
		}

		public string TopConstraint
		{
			set
			{
				if (value == null)
					value = "";
				topConstraint = value;
			}
			get { return topConstraint; }
		}

		public string FromClause
		{
			set
			{
				if (value == null)
					value = "";
				fromClause = value;
			}
			get { return fromClause; }
		}

		public string WhereClause
		{
			set
			{
				if (value == null)
					value = "";
				whereClause = value;
			}
			get { return whereClause; }
		}

		public string JoinClause
		{
			set
			{
				if (value == null)
					value = "";
				joinClause = value;
			}
			// The getter adds a leading space, so an empty join clause reads back as a single
			// space.
			get { return " " + joinClause; }
		}

		public string OrderByClause
		{
			set
			{
				if (value == null)
					value = "";
				orderByClause = value;
			}
			get { return orderByClause; }
		}

		public QueryParameters()
		{
		}

		public QueryParameters(string stmt, string selectList, string topConstraint, string fromClause, string whereClause, string joinClause, string orderByClause)
		{
			this.stmt = stmt;
			this.selectList = selectList;
			this.topConstraint = topConstraint;
			this.fromClause = fromClause;
			this.whereClause = whereClause;
			this.joinClause = joinClause;
			this.orderByClause = orderByClause;
		}

		public QueryParameters(string stmt)
        {
            // Only the statement is set here; the clause fields keep their defaults.
            this.stmt = stmt;
        }
	}
}
