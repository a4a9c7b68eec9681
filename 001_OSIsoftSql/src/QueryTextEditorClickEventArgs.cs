/*
 * Event data for a query-editor menu click, carrying the item's connection and a Query. The Query
 * is a fresh copy built by QueryTextEditorMenuItem, and either value may be null.
 */
using System;
using System.Data.Common;

namespace OSIsoft.Sql
{
    public class QueryTextEditorClickEventArgs : EventArgs
    {
        private DbConnection connection;
        private Query query;
       
        public System.Data.Common.DbConnection Connection
        {
            get { return connection; }
        }
       
        public Query Query
        {
            get { return query; }
        }

        public QueryTextEditorClickEventArgs(DbConnection connection, Query query)
        {
            this.connection = connection;
            this.query = query;
        }
    }
}
