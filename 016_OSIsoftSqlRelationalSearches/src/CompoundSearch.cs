using System;
using System.Collections.Generic;
using System.Text;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// This object can wrap multiple searches together to define a search.
    /// </summary>
    public class CompoundSearch : Search
    {
        protected const string tab = "   ";

        public static string DefaultName
        {
            get
            {
                return "Compound Search";
            }
        }

        public static string DefaultDescription
        {
            get
            {
                return "";
            }
        }

        protected List<Search> searches;

        public IList<Search> Searches
        {
            get
            {
                return searches.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns an enumeration of all of the searches used as part of this compound search.
        /// </summary>
        public IEnumerable<Search> InvolvedSearches
        {
            get
            {
                Dictionary<Search, HashSet<Search>> sourceSearchesForIndividualSearches = new Dictionary<Search, HashSet<Search>>();
                HashSet<Search> involvedSearches = new HashSet<Search>();
                involvedSearches.UnionWith(searches);
                foreach (Search search in searches)
                {
                    HashSet<Search> sourceSearches = GetSourceSearches(search);
                    sourceSearchesForIndividualSearches.Add(search, sourceSearches);
                    involvedSearches.UnionWith(sourceSearches);
                }
                HashSet<Search> alreadyDefinedSearches = null;
                foreach (Search search in Searches)
                {
                    if (alreadyDefinedSearches == null)
                    {
                        alreadyDefinedSearches = new HashSet<Search>();
                        alreadyDefinedSearches.Add(search);
                        alreadyDefinedSearches.UnionWith(sourceSearchesForIndividualSearches[search]);
                    }
                    else if (!alreadyDefinedSearches.Contains(search) && !sourceSearchesForIndividualSearches[search].Overlaps(alreadyDefinedSearches))
                    {
                        throw new Exception("Compound search is invalid due to a cross join among the contained searches.");
                    }
                    else
                    {
                        alreadyDefinedSearches.Add(search);
                        alreadyDefinedSearches.UnionWith(sourceSearchesForIndividualSearches[search]);
                    }
                }

                return involvedSearches;
            }
        }

        public CompoundSearch(IEnumerable<Search> searches) : base(null, DefaultName, DefaultDescription)
        {
            this.searches = new List<Search>(searches);

            // below line needed to ensure the exception in InvolvedSearches gets thrown
            IEnumerable<Search> tmpCompilerHack = InvolvedSearches;
        }

        /// <summary>
        /// Generates an SQL query that will execute this search once all parameters are bound.
        /// </summary>
        /// <returns>The SQL query for this search as a string.</returns>
        public override string GenerateSqlQuery()
        {
            StringBuilder query = new StringBuilder();
            if (searches.Count == 1 && GetSourceSearches(searches[0]).Count == 0)
            {
                query.Append(searches[0].GenerateSqlQueryInternal());
            }
            IList<Search> involvedSearches = SortInvolvedSearches();

            if (query.Length == 0)
            {
                query.AppendFormat("SELECT {1}{0}FROM{0}{2}", Environment.NewLine, GenerateSelectList(involvedSearches), GenerateFromClause(involvedSearches));
            }

            query.Append("OPTION (FORCE ORDER)" + Environment.NewLine);

            return query.ToString();
        }

        /// <summary>
        /// Returns all the searches that are linked to columns in the specified search via parameters that have been bound to columns rather than values.
        /// </summary>
        protected static HashSet<Search> GetSourceSearches(Search search)
        {
            return GetSourceSearches(search, new HashSet<Search>());
        }

        private static HashSet<Search> GetSourceSearches(Search search, HashSet<Search> path)
        {
            if (!path.Add(search))
            {
                throw new Exception("Compound search is invalid due to a dependency circle.");
            }
            HashSet<Search> sourceSearches = new HashSet<Search>();
            foreach (SearchParameter parameter in search.Parameters)
            {
                if (parameter.ColumnLink != null)
                {
                    sourceSearches.Add(parameter.ColumnLink.Search);
                    HashSet<Search> recursedSearches = GetSourceSearches(parameter.ColumnLink.Search, path);
                    if (recursedSearches.Contains(search))
                    {
                        throw new Exception("Compound search is invalid due to a dependency circle.");
                    }
                    sourceSearches.UnionWith(recursedSearches);
                }
            }
            path.Remove(search);
            return sourceSearches;
        }

        /// <summary>
        /// Returns an enumeration of all the searches work went into this compound search sorted such that searches appear before the searches that depend on them.
        /// </summary>
        protected IList<Search> SortInvolvedSearches()
        {
            List<Search> sortedList = new List<Search>();
            foreach (Search search in InvolvedSearches)
            {
                HashSet<Search> sourceSearchesForSearch = GetSourceSearches(search);
                int i = sortedList.Count - 1;
                for (; i >= 0; i--)
                {
                    if (sourceSearchesForSearch.Contains(sortedList[i]))
                    {
                        break;
                    }
                }
                sortedList.Insert(i + 1, search);
            }
            return sortedList.AsReadOnly();
        }

        /// <summary>
        /// Generates the SQL expression that will appear in the SELECT clause of the SQL statement that will execute this compound search.
        /// </summary>
        protected string GenerateSelectList(IList<Search> involvedSearches)
        {
            StringBuilder selectList = new StringBuilder();
            StringBuilder line = new StringBuilder();
            foreach (Search search in searches)
            {
                foreach (SearchColumn column in search.Columns)
                {
                    if (column.IsSelected)
                    {
                        if (line.Length > 0)
                        {
                            line.Append(",");
                            if (line.Length > 80)
                            {
                                selectList.Append(line);
                                selectList.AppendLine();
                                line.Clear();
                                line.Append("\t");
                            }
                            else
                            {
                                line.Append(" ");
                            }
                        }
                        line.AppendFormat("t{0}.{1}", involvedSearches.IndexOf(search) + 1, column.Name);
                    }
                }
            }
            selectList.Append(line);
            return selectList.ToString();
        }

        /// <summary>
        /// Generates the subquery tree that defines what work is programmed to go into this compound search, including how and in what order the subqueries are linked and executed.
        /// </summary>
        /// <returns>The FROM clause of a SQL statement as a string.</returns>
        protected string GenerateFromClause(IList<Search> involvedSearches)
        {
            StringBuilder fromClause = new StringBuilder();
            HashSet<SearchColumn> linkedColumns;
            for (int i = 0; i < involvedSearches.Count; i++)
            {
                if (i > 0)
                {
                    fromClause.AppendFormat("INNER JOIN{0}", Environment.NewLine);
                }
                linkedColumns = GetLinkedColumns(involvedSearches[i], involvedSearches);
                fromClause.AppendFormat("({0}{1}) t{2}{0}", Environment.NewLine, Indent(involvedSearches[i].GenerateSqlQueryInternal(linkedColumns), 1), i + 1);
                bool firstPredicate = true;
                foreach (SearchParameter parameter in involvedSearches[i].Parameters)
                {
                    if (parameter.ColumnLink != null)
                    {
                        if (firstPredicate)
                        {
                            fromClause.Append("ON ");
                            firstPredicate = false;
                        }
                        else
                        {
                            fromClause.Append(Environment.NewLine + "AND ");
                        }
                        try
                        {
                            fromClause.AppendFormat("t{0}.[{1} Parameter] = t{2}.[{3}]{4}", i + 1, parameter.Name, involvedSearches.IndexOf(parameter.ColumnLink.Search) + 1, parameter.ColumnLink.Name, Environment.NewLine);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            continue;
                        }
                    }
                }
            }
            return fromClause.ToString();
        }

        protected static HashSet<SearchColumn> GetLinkedColumns(Search search, IList<Search> involvedSearches)
        {
            HashSet<SearchColumn> columns = new HashSet<SearchColumn>();
            foreach (Search searchToCheck in involvedSearches)
            {
                if (searchToCheck != search)
                {
                    foreach (SearchParameter parameter in searchToCheck.Parameters)
                    {
                        if (parameter.ColumnLink != null && parameter.ColumnLink.Search == search)
                        {
                            columns.Add(parameter.ColumnLink);
                        }
                    }
                }
            }
            return columns;
        }

        /// <summary>
        /// Indents a multi-line string by a given number of tabs.
        /// </summary>
        /// <param name="text">The string to indent.</param>
        /// <param name="tabCount">The number of tabs to use for indenting.</param>
        /// <returns>The indented string.</returns>
        protected static string Indent(string text, int tabCount)
        {
            StringBuilder indentedText = new StringBuilder(text);
            if (text.Length > 0)
            {
                StringBuilder tabs = new StringBuilder();
                for (int i = 0; i < tabCount; i++)
                {
                    tabs.Append(tab);
                }
                indentedText.Insert(0, tabs);
                indentedText.Replace(Environment.NewLine, Environment.NewLine + tabs);
                indentedText.Replace(tabs + Environment.NewLine, Environment.NewLine);
                if (text.EndsWith(Environment.NewLine))
                {
                    indentedText.Remove(indentedText.Length - tabs.Length, tabs.Length);
                }
            }
            return indentedText.ToString();
        }

        /// <summary>
        /// Not used.
        /// </summary>
        internal override string GenerateSqlQueryInternal(HashSet<SearchColumn> linkedColumns)
        {
            return "";
        }
    }
}
