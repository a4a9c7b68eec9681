/*
 * Typed list of SchemaExplorerMenuItem built on CollectionBase. Its members forward to the inner
 * list with the item type in their signatures, and OnValidate allows only objects whose exact type
 * is SchemaExplorerMenuItem.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.Sql
{
    public class SchemaExplorerMenuItemCollection : System.Collections.CollectionBase
    {
        public SchemaExplorerMenuItemCollection()
            : base()
        {
        }

        public SchemaExplorerMenuItem this[int index]
        {
            get { return ((SchemaExplorerMenuItem)(List[index])); }
            set { List[index] = value; }
        }

        public int Add(SchemaExplorerMenuItem value)
        {
            // Returns the index the item was added at, after OnValidate has accepted it.
            return (List.Add(value));
        }

        public int IndexOf(SchemaExplorerMenuItem value)
        {
            return (List.IndexOf(value));
        }

        public void Insert(int index, SchemaExplorerMenuItem value)
        {
            List.Insert(index, value);
        }

        public void Remove(SchemaExplorerMenuItem value)
        {
            // CollectionBase throws ArgumentException if the item is absent.
            List.Remove(value);
        }

        public bool Contains(SchemaExplorerMenuItem value)
        {
            return (List.Contains(value));
        }

        protected override void OnValidate(Object value)
        {
            // Subclasses are rejected as well, and null fails with NullReferenceException from
            // GetType.
            if (value.GetType() != typeof(SchemaExplorerMenuItem))
            {
                throw new ArgumentException("value must be of type SchemaExplorerMenuItem.", "value");
            }
        }
    }
}
