/*
 * Builds an equality or membership predicate for a parameter that may hold many values, up to
 * UInt32.MaxValue by default. One bound value gives table.column = literal, and several give
 * table.column IN (a, b, ...). String-typed parameters are always quoted as Unicode literals.
 * Other types go through FormatLiteral, which keeps finite numbers bare and quotes everything
 * else.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Defines a search parameter that can have an equality predicate defined over it. This parameter may be used multiple times in the same search.
    /// </summary>
    public class EnumParameter : SearchParameter
    {
        public EnumParameter(Search search, string name, string description, IEnumerable<TableColumn> underlyingTableColumns, bool isOptional = true, uint maxValueCount = UInt32.MaxValue, bool isSynchronized = false, SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, description, underlyingTableColumns, isOptional, maxValueCount, isSynchronized, relatedParameter, canBeFlaggedAsMain)
        {
        }

        public EnumParameter(Search search, string name, string description, TableColumn underlyingTableColumn, bool isOptional = true, uint maxValueCount = UInt32.MaxValue, bool isSynchronized = false, SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, description, underlyingTableColumn, isOptional, maxValueCount, isSynchronized, relatedParameter, canBeFlaggedAsMain)
        {
        }

        public override string GeneratePredicate(TableColumn underlyingTableColumn)
        {
            StringBuilder sb = null;
            // The builder is created on the first value, so the column prefix and the "=" or "IN
            // (" opener are written only once. Later values only add a comma separator. Example:
            // values 3 and 7 on Tags.Id give Tags.Id IN (3, 7).
            foreach (object value in values)
            {
                if (sb == null)
                {
                    sb = new StringBuilder();
                    sb.AppendFormat("{0}.{1}", underlyingTableColumn.Table.Name, underlyingTableColumn.Name);
                    if (values.Count == 1)
                    {
                        sb.Append(" = ");
                    }
                    else
                    {
                        sb.Append(" IN (");
                    }
                }
                else
                {
                    sb.Append(", ");
                }
                // For string parameters a null value becomes the empty literal N'' rather than
                // NULL, and embedded single quotes are doubled.
                if (Type == CommonType.String)
                {
                    sb.AppendFormat("N'{0}'", ((string)value ?? "").Replace("'", "''"));
                }
                else
                {
                    sb.Append(FormatLiteral(value));
                }
            }
            // Closes the parenthesis that was opened only when more than one value was bound.
            if (values.Count > 1)
            {
                sb.Append(")");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Finite numbers in invariant culture are written bare, and null becomes NULL. NaN,
        /// infinities and non-numeric values become N'...' literals with single quotes doubled, so
        /// "it's" gives N'it''s'.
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
    }
}
