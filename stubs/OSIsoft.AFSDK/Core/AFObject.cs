// Stand-in for OSIsoft.AF.AFObject and the named collections of the OSIsoft.AF library:
// plain in-memory objects of the AF stand-in's model (see AFStore.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF
{
    /// <summary>Base of every object of the model: a name, a unique ID and the object that holds it.</summary>
    public abstract partial class AFObject
    {
        private string name = "";

        protected AFObject()
        {
            ID = Guid.NewGuid();
            Description = "";
        }

        public virtual string Name
        {
            get { return name; }
            set { name = value ?? ""; }
        }

        public string Description { get; set; }

        public Guid ID { get; internal set; }

        /// <summary>The object whose collection holds this one.</summary>
        public AFObject Parent { get; internal set; }

        public virtual PISystem PISystem { get { return this as PISystem ?? (Parent == null ? null : Parent.PISystem); } }

        public virtual AFDatabase Database { get { return Parent == null ? null : Parent.Database; } }

        /// <summary>True while the object holds imported changes that are not checked in.</summary>
        public bool IsCheckedOut { get; internal set; }

        /// <summary>'|' for attributes, '\' for everything else.</summary>
        internal virtual char PathSeparator { get { return '\\'; } }

        public virtual string GetPath()
        {
            return (Parent == null ? "" : Parent.GetPath()) + PathSeparator + Name;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>The child named in a path segment: an element after '\', an attribute after '|'.</summary>
        internal virtual AFObject FindChild(string childName, char separator)
        {
            return null;
        }

        /// <summary>Finds an object by its path, e.g. \\System\Database\Element\Child|Attribute|Child.
        /// A path that does not start with \\ (or starts with \\.\ or \\%SYSTEM%\) is taken on the default PI system.</summary>
        public static AFObject FindObject(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            AFObject current;
            string rest;
            if (path.StartsWith(@"\\", StringComparison.Ordinal))
            {
                rest = path.Substring(2);
                int end = rest.IndexOfAny(new[] { '\\', '|' });
                string systemName = end < 0 ? rest : rest.Substring(0, end);
                rest = end < 0 ? "" : rest.Substring(end);
                // \\.\ and \\%SYSTEM%\ stand for the default PI system
                PISystems systems = new PISystems();
                current = systemName == "." || string.Equals(systemName, "%SYSTEM%", StringComparison.OrdinalIgnoreCase) ? systems.DefaultPISystem : systems[systemName];
            }
            else
            {
                current = new PISystems().DefaultPISystem;
                rest = path.StartsWith(@"\", StringComparison.Ordinal) || path.StartsWith("|", StringComparison.Ordinal) ? path : @"\" + path;
            }
            int pos = 0;
            while (current != null && pos < rest.Length)
            {
                char separator = rest[pos];
                int next = rest.IndexOfAny(new[] { '\\', '|' }, pos + 1);
                string segment = next < 0 ? rest.Substring(pos + 1) : rest.Substring(pos + 1, next - pos - 1);
                pos = next < 0 ? rest.Length : next;
                if (segment.Length == 0)
                    continue;
                current = current.FindChild(segment, separator);
            }
            return current;
        }
    }

    /// <summary>What the XML import needs from any collection of the model, whatever its item type.</summary>
    internal partial interface IAFCollection
    {
        AFObject Owner { get; }
        Type ItemType { get; }
        IEnumerable<AFObject> Objects { get; }
        AFObject Find(string name);
        AFObject CreateAndAdd(string name);
        void RemoveObject(AFObject item);
    }

    /// <summary>A list of model objects with unique names (compared ignoring case), owned by one object.</summary>
    public abstract partial class AFNamedCollection<T> : IEnumerable<T>, IAFCollection where T : AFObject
    {
        private readonly List<T> items = new List<T>();

        protected AFNamedCollection(AFObject owner, bool references = false)
        {
            Owner = owner;
            References = references;
        }

        public AFObject Owner { get; private set; }

        /// <summary>True for a list of items owned elsewhere: adding or removing one leaves its Parent alone.</summary>
        protected bool References { get; private set; }

        public int Count { get { return items.Count; } }

        public T this[int index] { get { return items[index]; } }

        /// <summary>The item of that name, or null.</summary>
        public T this[string name]
        {
            get { return items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        internal abstract T CreateItem(string name);

        public virtual T Add(string name)
        {
            T item = CreateItem(name);
            Add(item);
            return item;
        }

        public virtual void Add(T item)
        {
            if (string.IsNullOrEmpty(item.Name))
                throw new ArgumentException("An object needs a name.");
            if (Contains(item.Name))
                throw new InvalidOperationException(string.Format("'{0}' already exists in {1}.", item.Name, Owner == null ? "the list" : Owner.GetPath()));
            items.Add(item);
            if (!References)
                item.Parent = Owner;
        }

        public virtual bool Remove(string name)
        {
            T item = this[name];
            return item != null && Remove(item);
        }

        public virtual bool Remove(T item)
        {
            if (!items.Remove(item))
                return false;
            if (!References)
                item.Parent = null;
            return true;
        }

        public void Clear()
        {
            foreach (T item in items.ToList())
                Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        Type IAFCollection.ItemType { get { return typeof(T); } }
        IEnumerable<AFObject> IAFCollection.Objects { get { return items.Cast<AFObject>(); } }
        AFObject IAFCollection.Find(string name) { return this[name]; }
        AFObject IAFCollection.CreateAndAdd(string name) { return Add(name); }
        void IAFCollection.RemoveObject(AFObject item) { Remove((T)item); }
    }
}
