// Stand-in for OSIsoft.AF.PISystems and OSIsoft.AF.PISystem: the PI systems known to the AF stand-in's
// store (AFStore.cs). A PISystem loads its databases from the store when first used.
using System;
using System.Net;

namespace OSIsoft.AF
{
    /// <summary>The PI systems listed in the store, loaded on creation and on Refresh.</summary>
    public partial class PISystems : AFNamedCollection<PISystem>
    {
        private string defaultName;

        public PISystems() : base(null)
        {
            Refresh();
        }

        public PISystem DefaultPISystem
        {
            get { return this[defaultName ?? ""] ?? (Count > 0 ? this[0] : null); }
        }

        /// <summary>Names the calling program; the stand-in has no per-application settings.</summary>
        public void SetApplicationIdentity(string applicationId)
        {
        }

        public void Refresh()
        {
            StoreIndex index = AFStore.LoadIndex();
            Clear();
            foreach (string name in index.Systems)
                base.Add(AFStore.GetSystem(name));
            defaultName = index.DefaultSystem;
        }

        internal override PISystem CreateItem(string name)
        {
            return AFStore.GetSystem(name);
        }

        /// <summary>Adds a PI system to the store; the first one becomes the default.</summary>
        public override PISystem Add(string name)
        {
            PISystem system = base.Add(name);
            StoreIndex index = AFStore.LoadIndex();
            if (!index.Systems.Contains(system.Name))
                index.Systems.Add(system.Name);
            if (string.IsNullOrEmpty(index.DefaultSystem))
                index.DefaultSystem = defaultName = system.Name;
            AFStore.SaveIndex(index);
            return system;
        }

        /// <summary>Removes a PI system and its databases from the store.</summary>
        public override bool Remove(string name)
        {
            PISystem system = this[name];
            if (system == null || !base.Remove(system))
                return false;
            StoreIndex index = AFStore.LoadIndex();
            index.Systems.RemoveAll(n => string.Equals(n, system.Name, StringComparison.OrdinalIgnoreCase));
            if (string.Equals(index.DefaultSystem, system.Name, StringComparison.OrdinalIgnoreCase))
                index.DefaultSystem = defaultName = index.Systems.Count > 0 ? index.Systems[0] : "";
            AFStore.SaveIndex(index);
            AFStore.DeleteSystem(system.Name);
            return true;
        }
    }

    /// <summary>An AF server of the store, holding databases.</summary>
    public partial class PISystem : AFObject
    {
        internal AFDatabases databases;

        /// <summary>The store's file as this process last read or wrote it (null when there was none).</summary>
        internal System.Xml.XmlDocument stored;

        internal PISystem(string name)
        {
            Name = name;
            EventsEnabled = true;
            ConfigStringValidationEnabled = true;
        }

        public override string GetPath()
        {
            return @"\\" + Name;
        }

        public AFDatabases Databases
        {
            get
            {
                if (databases == null)
                    AFStore.LoadSystem(this);
                return databases;
            }
        }

        public bool IsConnected { get; private set; }

        /// <summary>The store has no accounts: every credential is taken.</summary>
        public void Connect(NetworkCredential credential)
        {
            SetConnected(true);
        }

        public void Connect(bool autoPrompt, object owner)
        {
            SetConnected(true);
        }

        public void Disconnect()
        {
            SetConnected(false);
        }

        private void SetConnected(bool connected)
        {
            if (IsConnected == connected)
                return;
            IsConnected = connected;
            if (ConnectChanged != null)
                ConnectChanged(this, EventArgs.Empty);
        }

        public bool EventsEnabled { get; set; }

        /// <summary>When on, an import checks that a PI point data reference names a known PI server and point.</summary>
        public bool ConfigStringValidationEnabled { get; set; }

        /// <summary>Reads the databases from the store again; the database objects held so far keep their identity.</summary>
        public void Refresh()
        {
            Reload();
        }

        /// <summary>Writes the system to the store: applied, or checked in.</summary>
        internal void Save(bool checkIn = false)
        {
            AFStore.SaveSystem(this, checkIn);
        }

        internal override AFObject FindChild(string childName, char separator)
        {
            return separator == '\\' ? Databases[childName] : null;
        }
    }
}
