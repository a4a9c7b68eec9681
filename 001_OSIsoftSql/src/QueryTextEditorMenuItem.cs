/*
 * Tool-strip menu item that raises its own Click event, carrying the connection and query assigned
 * to it, in place of the base event. On each click it builds a new Query from the stored catalog,
 * schema and object, so handlers never receive the item's own instance.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Windows.Forms;

namespace OSIsoft.Sql
{
    public class QueryTextEditorMenuItem : ToolStripMenuItem
    {
        private int groupIndex;
        private DbConnection connection;
        private Query query;

        public QueryTextEditorMenuItem()
        {
        }

        /// <summary>
        /// Hides the base Click. Handlers attached through a ToolStripMenuItem reference go to the
        /// base event, which the OnClick below does not raise.
        /// </summary>
        public new event QueryTextEditorClickEventHandler Click;      

        [DefaultValue(0)]
        public int GroupIndex
        {
            get
            {
                return groupIndex;
            }
            set
            {
                groupIndex = value;
            }
        }

        [DefaultValue(null)]
        internal DbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        [DefaultValue(null)]
        internal Query Query
        {
            get { return query; }
            set { query = value; }
        }

        /// <summary>
        /// Does nothing when no handler is attached, and never calls the base OnClick.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (Click != null)
            {
                Query tempQuery = null;
                if(query != null)
                {
                    // Only catalog, schema and object are carried over to the new Query.
                    tempQuery = new Query(query.Catalog, query.Schema, query.DbObject);
                }
                
                Click(this, new QueryTextEditorClickEventArgs(connection, tempQuery));
            }
        }
    }
}
