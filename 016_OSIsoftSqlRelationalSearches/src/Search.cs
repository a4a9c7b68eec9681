using System;
using System.Collections.Generic;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Represents an individual search, which can be executed to retrieve relevant results.
    /// </summary>
    public abstract class Search
    {
        protected SearchFactory searchFactory;
        protected List<SearchParameter> parameters;
        protected Dictionary<String, SearchParameter> parameterDictionary;
        protected SearchParameter mainParameter;
        protected List<SearchColumn> columns;
        protected Dictionary<String, SearchColumn> columnDictionary;
        protected List<SearchPart> allSearchParts;

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public IEnumerable<SearchParameter> Parameters
        {
            get
            {
                return parameters;
            }
        }

        public SearchParameter MainParameter
        {
            get
            {
                return mainParameter;
            }
            set
            {
                this.mainParameter = value;
            }
        }

        public IEnumerable<SearchColumn> Columns
        {
            get
            {
                return columns;
            }
        }

        public Search(SearchFactory searchFactory, string name, string description)
        {
            this.searchFactory = searchFactory;
            this.Name = name;
            this.Description = description;
            parameters = new List<SearchParameter>();
            parameterDictionary = new Dictionary<String, SearchParameter>();
            columns = new List<SearchColumn>();
            columnDictionary = new Dictionary<String, SearchColumn>();
            allSearchParts = new List<SearchPart>();
        }

        public SearchParameter GetParameter(string name)
        {
            SearchParameter parameter;
            if (parameterDictionary.TryGetValue(name, out parameter))
            {
                return parameter;
            }
            return null;
        }

        public SearchColumn GetColumn(string name)
        {
            SearchColumn column;
            if (columnDictionary.TryGetValue(name, out column))
            {
                return column;
            }
            return null;
        }

        /// <summary>
        /// Returns a list of all the parameters in this search that are not bound by the user.
        /// </summary>
        /// <returns>
        /// An enumeration of all the parameters in this search that have not been bound to values by the user.
        /// </returns>
        public IEnumerable<SearchParameter> GetUnboundParameters()
        {
            List<SearchParameter> unboundParameters = new List<SearchParameter>();
            foreach (SearchParameter parameter in parameters)
            {
                if (!parameter.IsBound)
                {
                    SearchParameter relatedParameter = parameter.RelatedParameter;
                    while (relatedParameter != parameter)
                    {
                        if (relatedParameter.IsBound)
                        {
                            break;
                        }
                        relatedParameter = relatedParameter.RelatedParameter;
                    }
                    if (relatedParameter == parameter)
                    {
                        unboundParameters.Add(parameter);
                    }
                }
            }
            return unboundParameters;
        }

        /// <summary>
        /// Generates an SQL query that will execute this search once all parameters are bound.
        /// </summary>
        /// <returns>The SQL query for this search as a string.</returns>
        public virtual string GenerateSqlQuery()
        {
            List<Search> searches = new List<Search>();
            searches.Add(this);
            CompoundSearch compoundSearch = new CompoundSearch(searches);
            return compoundSearch.GenerateSqlQuery();
        }

        /// <summary>
        /// Generates an SQL query that will create a view object in a database that will contain the results of the same search as GenerateSqlQuery.
        /// </summary>
        /// <returns>The SQL query as a string.</returns>
        public string GenerateSqlCreateView()
        {
            return "";
        }

        /// <summary>
        /// Generates an SQL query that will create a table-valued function object in a database that will parameterize this search by the given external parameters.
        /// </summary>
        /// <param name="externalParameters">The parameters that will be passed in.</param>
        /// <returns>The SQL query as a string.</returns>
        public string GenerateSqlCreateFunction(IEnumerable<SearchParameter> externalParameters)
        {
            return "";
        }

        /// <summary>
        /// Generates the internal SQL query that would execute this search.
        /// </summary>
        /// <param name="linkedColumns"> A list of columns from search made available for use as linked parameters in other searches. </param>
        /// <returns>The SQL of the internal query. The result must be a non-scalar table definition.</returns>
        internal abstract string GenerateSqlQueryInternal(HashSet<SearchColumn> linkedColumns = null);

        protected void AddParameter(SearchParameter parameter)
        {
            parameters.Add(parameter);
            parameterDictionary[parameter.Name] = parameter;
            allSearchParts.Add(parameter);
        }

        protected void AddColumn(SearchColumn column)
        {
            columns.Add(column);
            columnDictionary[column.Name] = column;
            allSearchParts.Add(column);
        }
    }
}
