/*
 * Builds a single-value comparison predicate of the form table.column operator literal for a
 * search parameter. The base class is given a maximum value count of 1, and GeneratePredicate
 * reads only the first bound value. It turns that value into SQL text through FormatLiteral and
 * picks the operator through ComparisonTypeToString. JoinSearch's WHERE builder calls
 * GeneratePredicate once for each underlying column whose table takes part in the query.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Defines a search parameter that can have a comparison predicate defined over it.
    /// </summary>
    public class ComparisonParameter : SearchParameter
    {
        /// <summary>
        /// The four members map one-to-one to &lt;, &lt;=, &gt; and &gt;= in
        /// ComparisonTypeToString.
        /// </summary>
        public enum ComparisonType
        {
            Less,
            LessEqual,
            Greater,
            GreaterEqual
        }

        private ComparisonType comparisonType;

        public ComparisonParameter(Search search, string name, string description, IEnumerable<TableColumn> underlyingTableColumns, ComparisonType comparisonType, bool isOptional = true, bool isSynchronized = false, SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, description, underlyingTableColumns, isOptional, 1, isSynchronized, relatedParameter, canBeFlaggedAsMain)
        {
            this.comparisonType = comparisonType;
        }

        public ComparisonParameter(Search search, string name, string description, TableColumn underlyingTableColumn, ComparisonType comparisonType, bool isOptional = true, bool isSynchronized = false, SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, description, underlyingTableColumn, isOptional, 1, isSynchronized, relatedParameter, canBeFlaggedAsMain)
        {
            this.comparisonType = comparisonType;
        }

        public override string GeneratePredicate(TableColumn underlyingTableColumn)
        {
            StringBuilder sb = new StringBuilder();
            // The value is written into the SQL text as a literal. Example: column Start of table
            // Events with GreaterEqual and value 5 gives "Events.Start >= 5".
            sb.AppendFormat("{0}.{1} {2} {3}", underlyingTableColumn.Table.Name, underlyingTableColumn.Name, ComparisonTypeToString(comparisonType), FormatLiteral(values[0]));
            return sb.ToString();
        }

        /// <summary>
        /// A numeric value is written bare when its invariant-culture text parses back to a finite
        /// double, so 1.5 stays 1.5 whatever the current culture's decimal separator. NaN,
        /// infinities and every non-numeric value fall through to a Unicode string literal with
        /// single quotes doubled: "O'Brien" becomes N'O''Brien' and true becomes N'True'. Null
        /// becomes NULL.
        /// </summary>
        private static string FormatLiteral(object value)
        {
            if (value == null)
            {
                return "NULL";
            }
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal)
            {
                string number = Convert.ToString(value, CultureInfo.InvariantCulture);
                double parsed;
                if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed) && !double.IsNaN(parsed) && !double.IsInfinity(parsed))
                {
                    return number;
                }
            }
            return "N'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
        }

        /// <summary>
        /// An enum value outside the four members yields an empty operator string.
        /// </summary>
        private string ComparisonTypeToString(ComparisonType comparisonType)
        {
            switch (comparisonType)
            {
                case ComparisonType.Less:
                    return "<";
                case ComparisonType.LessEqual:
                    return "<=";
                case ComparisonType.Greater:
                    return ">";
                case ComparisonType.GreaterEqual:
                    return ">=";
                default:
                    return "";
            }
        }
    }
}
