using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Search parameter type that allows the user to enter a pattern that is used when comparing 
    /// values for an input column, according to the SQL LIKE operator.
    /// </summary>
    /// <remarks>
    /// Multiple instances of this type can be used with one and the same input column. This
    /// will result in multiple values for that column, that will be ORed together in the search
    /// predicate.
    /// </remarks>
    public class LikePatternParameter : SearchParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LikePatternParameter"/> class using the specified 
        /// search, search parameter name, search parameter description, input columns for the created 
        /// search parameter, optionality of the search parameter, maximum number of (unique) values 
        /// the search party will accept, synchronization for the search parameter and related search
        /// parameter.
        /// </summary>
        /// <param name="search">
        /// The search to which the search parameter is to expose the specified input 
        /// columns to the user.
        /// </param>
        /// <param name="name">
        /// The name of the search parameter; this is the name that the user will have to use to 
        /// enter values for this search parameter.
        /// </param>
        /// <param name="description">
        /// A human-readable description of the search parameter that provides the user with some
        /// more information about the search parameter. Generally this description should contain
        /// enough information to convey the intended usage of the search parameter and the format 
        /// and/or type restrictions of any input values for the search parameter.
        /// </param>
        /// <param name="underlyingTableColumns">
        /// The full list of table columns, potentially of multiple tables, that the search will
        /// expose to the user through this (single) search parameter. In case multiple input columns
        /// are specified they need to have the same type, which that at the search parameter level
        /// results in one input column type.
        /// </param>
        /// <param name="isOptional">
        /// Specifies whether the search parameter is optional. Optional search parameters can be 
        /// used by the caller to allow the user to indirectly impact the search predicate. If the
        /// caller does not specify values for an optional search parameter the predicate will be 
        /// generated as if the search parameter was not provided.
        /// </param>
        /// <param name="maxValueCount">
        /// The maximum number of unique values that the search party will accept.
        /// </param>
        /// <param name="isSynchronized">
        /// Specifies whether the value set of the search parameter is to be automatically synchronized
        /// with the value set of the related search parameter, by means of for example, offering
        /// UI affordances that allow the search consumer to specify that synchronization needs to
        /// occur or by not allowing the user to specify a different value count than that of the 
        /// related search parameter.
        /// </param>
        /// <param name="relatedParameter">
        /// The related search parameter for which <paramref name="isSynchronized"/> can be set to
        /// <b>true</b>. It is expected that both search parameters are 
        /// optional (<paramref name="isOptional"/> = <b>true</b>).
        /// </param>
        /// <param name="canBeFlaggedAsMain"><b>true</b> if the search parameter can be flagged as
        /// 'main'; <b>false</b> otherwise.</param>
        public LikePatternParameter(Search search, string name, string description, 
            IEnumerable<TableColumn> underlyingTableColumns,
            bool isOptional = true, UInt32 maxValueCount = UInt32.MaxValue, bool isSynchronized = false, 
            SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, description, underlyingTableColumns, isOptional, maxValueCount, isSynchronized, relatedParameter, canBeFlaggedAsMain)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LikePatternParameter"/> class using the specified 
        /// search, search parameter name, search parameter description, input columns for the created 
        /// search parameter, optionality of the search parameter, maximum number of (unique) values 
        /// the search party will accept, synchronization for the search parameter and related search
        /// parameter.
        /// </summary>
        /// <param name="search">
        /// The search to which the search parameter is to expose the specified input 
        /// column to the user.
        /// </param>
        /// <param name="name">
        /// The name of the search parameter; this is the name that the user will have to use to 
        /// enter values for this search parameter.
        /// </param>
        /// <param name="description">
        /// A human-readable description of the search parameter that provides the user with some
        /// more information about the search parameter. Generally this description should contain
        /// enough information to convey the intended usage of the search parameter and the format 
        /// and/or type restrictions of any input values for the search parameter.
        /// </param>
        /// <param name="underlyingTableColumn">
        /// The table column, potentially of multiple tables, that the search will
        /// expose to the user through this search parameter.
        /// </param>
        /// <param name="isOptional">
        /// Specifies whether the search parameter is optional. Optional search parameters can be 
        /// used by the caller to allow the user to indirectly impact the search predicate. If the
        /// caller does not specify values for an optional search parameter the predicate will be 
        /// generated as if the search parameter was not provided.
        /// </param>
        /// <param name="maxValueCount">
        /// The maximum number of unique values that the search party will accept.
        /// </param>
        /// <param name="isSynchronized">
        /// Specifies whether the value set of the search parameter is to be automatically synchronized
        /// with the value set of the related search parameter, by means of for example, offering
        /// UI affordances that allow the search consumer to specify that synchronization needs to
        /// occur or by not allowing the user to specify a different value count than that of the 
        /// related search parameter.
        /// </param>
        /// <param name="relatedParameter">
        /// The related search parameter for which <paramref name="isSynchronized"/> can be set to
        /// <b>true</b>. It is expected that both search parameters are 
        /// optional (<paramref name="isOptional"/> = <b>true</b>).
        /// </param>
        /// <param name="canBeFlaggedAsMain"><b>true</b> if the search parameter can be flagged as
        /// 'main'; <b>false</b> otherwise.</param>
        public LikePatternParameter(Search search, string name, string description, TableColumn underlyingTableColumn,
            bool isOptional = true, UInt32 maxValueCount = UInt32.MaxValue, bool isSynchronized = false,
            SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, description, underlyingTableColumn, isOptional, maxValueCount, isSynchronized, relatedParameter, canBeFlaggedAsMain)
        {
        }

        public override string GeneratePredicate(TableColumn underlyingTableColumn)
        {
            StringBuilder txt = null;
            foreach (string value in values)
            {
                if (txt == null)
                {
                    txt = new StringBuilder();
                }
                else
                {
                    txt.AppendLine();
                    if (txt[0] != '(')
                    {
                        txt.Insert(0, "(");
                    }
                    txt.Append(" OR ");
                }

                // escape character ' with double '' (2 normal ' characters)
                string escapedValue = value == null ? null : value.Replace("'", "''");
                txt.AppendFormat("{0}.{1} LIKE N'{2}'", underlyingTableColumn.Table.Name, underlyingTableColumn.Name, escapedValue);
            }

            if (txt[0] == '(')
            {
                txt.Append(")");
            }

            return txt.ToString();
        }
    }
}
