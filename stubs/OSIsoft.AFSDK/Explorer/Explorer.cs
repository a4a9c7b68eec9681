// Stand-in parts of the OSIsoft.AF library that only the desktop explorer (017) uses: connection
// state and change events, check-out state, check in and undo check out, query dates, lookups by
// ID, the default database and the change event arguments. Undo check out and refresh read the
// database again from the store (AFStore.cs) and move its contents into the object the program holds;
// undo check out first puts back the state last checked in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF
{
    public enum AFChangeAction
    {
        Add,
        Delete,
        Rename,
        Update,
        UndeleteDone,
    }

    public partial class AFChangedEventArgs : EventArgs
    {
        public AFChangedEventArgs(AFChangeAction action, Guid id)
        {
            Action = action;
            ID = id;
        }

        public AFChangeAction Action { get; private set; }
        public Guid ID { get; private set; }
    }

    public partial class PISConnectionInfo
    {
        private readonly PISystem system;

        internal PISConnectionInfo(PISystem system)
        {
            this.system = system;
        }

        public bool IsConnected { get { return system.IsConnected; } }
    }

    public partial class PISystems
    {
        public PISystem this[Guid id] { get { return this.FirstOrDefault(s => s.ID == id); } }

        /// <summary>The version of this library.</summary>
        public string Version { get { return typeof(PISystems).Assembly.GetName().Version.ToString(); } }
    }

    public partial class PISystem
    {
        public event EventHandler ConnectChanged;
        public event EventHandler<AFChangedEventArgs> Changed;

        public PISConnectionInfo ConnectionInfo { get { return new PISConnectionInfo(this); } }

        /// <summary>The version of the server: here, the library's own.</summary>
        public string ServerVersion { get { return typeof(PISystem).Assembly.GetName().Version.ToString(); } }

        /// <summary>True when the system or one of its databases is itself checked out.</summary>
        public bool HasItemsCheckedOutToMe
        {
            get { return IsCheckedOut || (databases != null && databases.Any(d => d.IsCheckedOut)); }
        }

        public void ApplyChanges()
        {
            Save();
        }

        public void CheckIn()
        {
            IsCheckedOut = false;
            foreach (AFDatabase db in Databases)
                db.IsCheckedOut = false;
            Save(true);
        }

        /// <summary>Discards the changes, applied ones too: the system is read again as last checked in.</summary>
        public void UndoCheckOut()
        {
            AFStore.UndoAppliedChanges(this);
            Reload();
        }

        /// <summary>Reads the system again from the store; the database objects held so far keep their identity.
        /// Changed tells of each database that is gone from the store or new in it.</summary>
        internal void Reload(AFDatabase only = null)
        {
            List<AFDatabase> held = databases == null ? new List<AFDatabase>() : databases.ToList();
            System.Xml.XmlDocument before = stored;
            AFStore.LoadSystem(this);
            foreach (AFDatabase added in databases.Where(d => !held.Any(h => h.ID == d.ID)).ToList())
                RaiseChanged(AFChangeAction.Add, added.ID);
            foreach (AFDatabase old in held)
            {
                AFDatabase fresh = databases[old.Name];
                if (only != null && old != only)
                {
                    // read again alone: the others stay as this program holds them and last read them
                    if (fresh != null)
                        databases.Remove(fresh);
                    databases.Add(old);
                    if (stored != null)
                        AFStore.PutDatabase(before, stored, old.ID.ToString());
                    continue;
                }
                if (fresh == null)
                {
                    old.IsDeleted = true;
                    RaiseChanged(AFChangeAction.Delete, old.ID);
                    continue;
                }
                old.TakeContentsOf(fresh);
                databases.Remove(fresh);
                databases.Add(old);
                old.IsCheckedOut = false;
            }
            IsCheckedOut = false;
        }

        internal void RaiseChanged(AFChangeAction action, Guid id)
        {
            if (Changed != null)
                Changed(this, new AFChangedEventArgs(action, id));
        }
    }

    internal static partial class AFStore
    {
        internal static string StoreFileOf(string systemName)
        {
            return SystemFile(systemName);
        }
    }

    public partial class AFDatabases
    {
        public AFDatabase this[Guid id] { get { return this.FirstOrDefault(d => d.ID == id); } }

        /// <summary>The first database of the system.</summary>
        public AFDatabase DefaultDatabase { get { return Count > 0 ? this[0] : null; } }
    }

    public partial class AFDatabase
    {
        public event EventHandler<AFChangedEventArgs> Changed;

        /// <summary>Set once the database is no longer in its PI system's store.</summary>
        public bool IsDeleted { get; internal set; }

        /// <summary>The time its PI system was last written to the store.</summary>
        public DateTime ModifyDate
        {
            get
            {
                return File.Exists(StoreFile) ? File.GetLastWriteTimeUtc(StoreFile) : DateTime.MinValue;
            }
        }

        private string StoreFile { get { return AFStore.StoreFileOf(PISystem == null ? Name : PISystem.Name); } }

        private IEnumerable<AFObject> CheckedOut()
        {
            var found = new List<AFObject>();
            AFXmlExport.ForEachObject(this, o => { if (o.IsCheckedOut) found.Add(o); });
            return found;
        }

        /// <summary>True while objects are checked out or changes are not yet checked in.</summary>
        public bool HasItemsCheckedOutToMe { get { return IsDirty || CheckedOut().Any() || (PISystem != null && AFStore.HasAppliedChanges(PISystem, this)); } }

        /// <summary>True when the database in memory differs from what this program last read from the store or wrote to it.</summary>
        public bool IsDirty
        {
            get { return PISystem != null && (PISystem.stored == null || !AFStore.SameDatabase(AFStore.Written(PISystem), PISystem.stored, ID.ToString())); }
        }

        public string[] GetCheckedOutPaths()
        {
            return CheckedOut().Select(o => o.GetPath()).ToArray();
        }

        /// <summary>Discards the database's changes, applied ones too: it is read again as last checked in; the other databases
        /// keep theirs. The store has one user, whose check-outs they all are, so force changes nothing.</summary>
        public void UndoCheckOut(bool force)
        {
            AFStore.UndoAppliedChanges(PISystem, this);
            Reload();
        }

        /// <summary>Reads the database again from the store, unless the user has objects of it checked out.</summary>
        public void Refresh()
        {
            if (!CheckedOut().Any())
                Reload();
        }

        private void Reload()
        {
            PISystem.Reload(this);
            if (Changed != null)
                Changed(this, new AFChangedEventArgs(AFChangeAction.Update, ID));
        }

        /// <summary>Takes over the contents of a copy read from the store; its collection objects stay the same.</summary>
        internal void TakeContentsOf(AFDatabase fresh)
        {
            foreach (var pair in AFXmlExport.Collections(this).Zip(AFXmlExport.Collections(fresh), Tuple.Create))
                pair.Item1.TakeItemsOf(pair.Item2);
        }
    }

    public abstract partial class AFNamedCollection<T>
    {
        void IAFCollection.TakeItemsOf(IAFCollection fresh)
        {
            items.Clear();
            foreach (T item in ((AFNamedCollection<T>)fresh).items)
            {
                items.Add(item);
                if (item.Parent == null || item.Parent is AFDatabase)
                    item.Parent = Owner;
            }
        }
    }

    internal partial interface IAFCollection
    {
        void TakeItemsOf(IAFCollection fresh);
    }

    public abstract partial class AFObject
    {
        /// <summary>Finds an object by a path relative to a database, or by a full path.</summary>
        public static AFObject FindObject(string path, AFDatabase database)
        {
            if (database == null || string.IsNullOrEmpty(path) || path.StartsWith(@"\\", StringComparison.Ordinal))
                return FindObject(path);
            return FindObject(database.GetPath() + (path.StartsWith(@"\", StringComparison.Ordinal) || path.StartsWith("|", StringComparison.Ordinal) ? "" : @"\") + path);
        }
    }

    /// <summary>One version of a versioned object.</summary>
    public partial class AFVersion
    {
        public AFVersion(AFObject owner, DateTime effectiveDate)
        {
            Owner = owner;
            EffectiveDate = effectiveDate;
        }

        public AFObject Owner { get; private set; }
        public DateTime EffectiveDate { get; private set; }
    }

    public partial interface IAFVersionable
    {
        AFVersion Version { get; }
    }
}

namespace OSIsoft.AF.Asset
{
    /// <summary>The store keeps one version of each element: the one last written.</summary>
    public partial class AFElement : IAFVersionable
    {
        public AFVersion Version { get { return new AFVersion(this, Database == null ? DateTime.MinValue : Database.ModifyDate); } }
    }
}
