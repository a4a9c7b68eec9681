/*
 * Holds two lookup tables of SQL query text. Templates are keyed by catalog type or catalog plus
 * schema and object; custom queries are keyed by server, catalog, schema and object. GetQuery and
 * GetQueryTemplate look in the custom table first, then the templates, and finally build a plain
 * Query for the object. SetQuery and RemoveQuery pick the table by the query's IsDefault flag.
 * They set IsDirty whenever an entry is added, replaced or removed, so a storage class can tell
 * whether anything changed. Template keys drop the catalog whenever a non-empty catalog type is
 * given.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.Sql
{
    public class PredefinedQueries
    {
        /// <summary>
        /// Filled by the XML storage loader; keyed so that one template can serve every catalog of
        /// a given type.
        /// </summary>
        internal Dictionary<QueryTemplateKeys, Query> QueryTemplates = new Dictionary<QueryTemplateKeys, Query>();
        internal Dictionary<CustomQueryKeys, Query> CustomQueries = new Dictionary<CustomQueryKeys, Query>();

        private string catalogType;
        public string Server { get; set; }
        public string CatalogType { get { return catalogType; } set { catalogType = value; } }

        private string catalog;
        public string Catalog { get { return catalog; } set { catalog = value; } }

        private string schema;
        public string Schema { get { return schema; } set { schema = value; } }

        private string dbObject;
        public string DbObject { get { return dbObject; } set { dbObject = value; } }

        /// <summary>
        /// Only ever set to true inside this class; clearing it is left to callers through the
        /// setter.
        /// </summary>
        private bool isDirty;
        public bool IsDirty { get { return isDirty; } set { isDirty = value; } }

        public PredefinedQueries()
        {
        }

        /// <summary>
        /// Throws when dbObject is null. Catalog type plays no part in the custom lookup. A custom
        /// hit is copied into a new Query carrying the caller's names, the stored text and false as
        /// its last argument. Otherwise the result of GetDefaultQuery is returned.
        /// </summary>
        public Query GetQuery(string catalogType, string server, string catalog, string schema, string dbObject)
        {
            if (dbObject == null)
                throw new Exception("dbObject is null! Cannot create the query");
             
            if (CustomQueries.ContainsKey(new CustomQueryKeys(server, catalog, schema, dbObject)))
            {
                var query = CustomQueries[new CustomQueryKeys(server, catalog, schema, dbObject)];
                var q = new Query(catalog, schema, dbObject, query.Stmt, false);

                return q;
            }
            else
            {
                var query = GetDefaultQuery(catalogType, catalog, schema, dbObject);
                return query;
            }
        }

        /// <summary>
        /// With catalogType "AFDatabase", catalog "Db1", schema "s" and object "t", the key is
        /// (AFDatabase, null, s, t), so any catalog of that type matches. With a null or empty
        /// catalogType, the key keeps "Db1". When no template is found, a Query built only from the
        /// names is returned.
        /// </summary>
        public Query GetDefaultQuery(string catalogType, string catalog, string schema, string dbObject)
        {

            //Template used for AF decoupled
            if (QueryTemplates.ContainsKey(new QueryTemplateKeys(catalogType, !string.IsNullOrEmpty(catalogType) ? null : catalog, schema, dbObject)))
            {
                var query = QueryTemplates[new QueryTemplateKeys(catalogType, !string.IsNullOrEmpty(catalogType) ? null : catalog, schema, dbObject)];
                var q = new Query(catalog, schema, dbObject, query.Stmt);
                return q;
            }
         
            return new Query(catalog, schema, dbObject);
        }

        /// <summary>
        /// isGenerated stays false when either table supplies the query and becomes true only on
        /// the final fallback. Every returned Query carries the given catalog type.
        /// </summary>
        public Query GetQueryTemplate(string server, string catalogType, string catalog, string schema, string dbObject, out bool isGenerated)
        {
            isGenerated = false;

            if (dbObject == null)
                throw new Exception("dbObject is null! Cannot create the query");

            if (CustomQueries.ContainsKey(new CustomQueryKeys(server, catalog, schema, dbObject)))
            {
                var query = CustomQueries[new CustomQueryKeys(server, catalog, schema, dbObject)];
                return new Query(catalog, schema, dbObject, query.Stmt, false){ CatalogType = catalogType };
            }
            else
            {
                //Template used for AF decoupled
                if (QueryTemplates.ContainsKey(new QueryTemplateKeys(catalogType, !string.IsNullOrEmpty(catalogType) ? null : catalog, schema, dbObject)))
                {
                    var query = QueryTemplates[new QueryTemplateKeys(catalogType, !string.IsNullOrEmpty(catalogType) ? null : catalog, schema, dbObject)];
                    return new Query(catalog, schema, dbObject, query.Stmt){CatalogType = catalogType};
                }
              
            }
            isGenerated = true;
            // The fallback text comes from an inner Query whose catalog is the real name when
            // catalogType is null and "{Catalog}" otherwise; an empty catalogType also yields
            // "{Catalog}".
            return  new Query(catalog, schema, dbObject, new Query(catalogType == null ? catalog : "{Catalog}", schema, dbObject).Stmt){CatalogType = catalogType};
        }

        /// <summary>
        /// A default query is stored as a template, with a null catalog or schema replaced by
        /// "{Catalog}" or "{Schema}". Any other query is stored under a server-qualified custom
        /// key. In both cases IsDirty is set only for a new key or changed text, so saving
        /// identical text leaves it untouched.
        /// </summary>
        public void SetQuery(string server, Query query)
        {
            if (query.IsDefault)
            {

                QueryTemplateKeys key = new QueryTemplateKeys(query.CatalogType, !string.IsNullOrEmpty(query.CatalogType) ? null : query.Catalog, query.Schema, query.DbObject);
                if (QueryTemplates.ContainsKey(key))
                {
                    if (QueryTemplates[key].Stmt != query.Stmt)
                    {
                        QueryTemplates[key] = new Query(query.Catalog == null? "{Catalog}":query.Catalog, query.Schema == null? "{Schema}":query.Schema, query.DbObject, query.Stmt, true);
                        isDirty = true;
                    }
                }
                else
                {
                    QueryTemplates.Add(key, new Query(query.Catalog == null ? "{Catalog}" : query.Catalog, query.Schema == null ? "{Schema}" : query.Schema, query.DbObject, query.Stmt, true));
                    isDirty = true;
                }
            }
            else
            {
                CustomQueryKeys key = new CustomQueryKeys(server, query.Catalog, query.Schema, query.DbObject);
                if (CustomQueries.ContainsKey(key))
                {
                    if (CustomQueries[key].Stmt != query.Stmt)
                    {
                        CustomQueries[key] = new Query(query.Catalog, query.Schema, query.DbObject, query.Stmt, false);
                        isDirty = true;
                    }
                }
                else
                {
                    CustomQueries.Add(key, new Query(query.Catalog, query.Schema, query.DbObject, query.Stmt, false));
                    isDirty = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when an entry was actually removed, and then also sets IsDirty. The
        /// template key is built with the same catalog-dropping rule used for lookup.
        /// </summary>
        public bool RemoveQuery(string server, Query query)
        {
            var removed = false;
            if (!query.IsDefault)
            {
                var key = new CustomQueryKeys(server, query.Catalog, query.Schema, query.DbObject);
                if (CustomQueries.ContainsKey(key) && CustomQueries.Remove(key))
                {
                    removed = true;
                    isDirty = true;
                }
            }
            else
            {
                var key = new QueryTemplateKeys(query.CatalogType, !string.IsNullOrEmpty(query.CatalogType) ? null : query.Catalog, query.Schema, query.DbObject);
                if (QueryTemplates.Remove(key))
                {
                    removed = true;
                    isDirty = true;
                }
            }

            return removed;
        }


    }
}
