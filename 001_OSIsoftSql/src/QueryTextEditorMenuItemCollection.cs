/*
 * Typed list of QueryTextEditorMenuItem built on CollectionBase: the indexer, Add, IndexOf,
 * Insert, Remove and Contains forward to the inner list with the item type in their signatures.
 * OnValidate rejects any object whose exact runtime type is not QueryTextEditorMenuItem.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.Sql
{
    public class QueryTextEditorMenuItemCollection : System.Collections.CollectionBase
    {
        public QueryTextEditorMenuItemCollection()
            : base()
        {
        }

        public QueryTextEditorMenuItem this[int index]
        {
            get { return ((QueryTextEditorMenuItem)(List[index])); }
            set { List[index] = value; }
        }

        public int Add(QueryTextEditorMenuItem value)
        {
            // Returns the new item's index; CollectionBase runs OnValidate first, so an object of
            // the wrong type never enters the list.
            return (List.Add(value));
        }

        public int IndexOf(QueryTextEditorMenuItem value)
        {
            return (List.IndexOf(value));
        }

        public void Insert(int index, QueryTextEditorMenuItem value)
        {
            List.Insert(index, value);
        }

        public void Remove(QueryTextEditorMenuItem value)
        {
            // CollectionBase throws ArgumentException when the item is not in the list.
            List.Remove(value);
        }

        public bool Contains(QueryTextEditorMenuItem value)
        {
            return (List.Contains(value));
        }

        protected override void OnValidate(Object value)
        {
            // Exact type match: a subclass is rejected too, and a null value throws
            // NullReferenceException from GetType rather than ArgumentException.
            if (value.GetType() != typeof(QueryTextEditorMenuItem))
            {
                throw new ArgumentException("value must be of type QueryTextEditorMenuItem.", "value");
            }
        }
    }
}
