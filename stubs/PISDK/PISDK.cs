// Stand-in for the PI SDK COM library (PISDK, PISDKCommon): the list of PI servers and their PI points
// that the AF stand-in's store keeps (stubs/OSIsoft.AFSDK/Core/AFStore.cs). No COM is involved.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;

namespace PISDK
{
    public partial interface PISDK
    {
        Servers Servers { get; }
        void Refresh(object what);
    }

    public partial class PISDKClass : PISDK
    {
        private Servers servers;

        public Servers Servers
        {
            get { return servers ?? (servers = new Servers()); }
        }

        /// <summary>Reads the server list from the store again.</summary>
        public void Refresh(object what)
        {
            Servers.Load();
        }
    }

    /// <summary>The PI servers known to the store.</summary>
    public partial class Servers : IEnumerable
    {
        private List<Server> list = new List<Server>();
        private string defaultName;

        internal Servers()
        {
            Load();
        }

        internal void Load()
        {
            StoreIndex index = AFStore.LoadIndex();
            list = index.Servers.Select(s => new Server(s)).ToList();
            defaultName = index.DefaultServer;
        }

        public int Count { get { return list.Count; } }

        public Server DefaultServer
        {
            get { return Find(defaultName) ?? list.FirstOrDefault(); }
        }

        private Server Find(string name)
        {
            return list.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Adds a server to the store; makeDefault (or an empty list) makes it the default server.</summary>
        public Server Add(string name, string connectString, string serverType, bool makeDefault)
        {
            StoreIndex index = AFStore.LoadIndex();
            if (index.FindServer(name) != null)
                throw new InvalidOperationException(string.Format("PI server '{0}' is already in the list.", name));
            index.Servers.Add(new StoreServer { Name = name, ConnectString = connectString, ServerType = serverType });
            if (makeDefault || string.IsNullOrEmpty(index.DefaultServer))
                index.DefaultServer = name;
            AFStore.SaveIndex(index);
            Load();
            return Find(name);
        }

        public void Remove(string name)
        {
            StoreIndex index = AFStore.LoadIndex();
            StoreServer server = index.FindServer(name);
            if (server == null)
                throw new ArgumentException(string.Format("PI server '{0}' is not in the list.", name));
            index.Servers.Remove(server);
            if (string.Equals(index.DefaultServer, server.Name, StringComparison.OrdinalIgnoreCase))
                index.DefaultServer = index.Servers.Count > 0 ? index.Servers[0].Name : "";
            AFStore.SaveIndex(index);
            Load();
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public partial class Server
    {
        internal Server(StoreServer entry)
        {
            Name = entry.Name;
            PIPoints = new PIPoints();
        }

        public string Name { get; private set; }

        /// <summary>True once this process has reached the server for its points (an AF import checking PI point references).</summary>
        public bool Connected { get { return AFStore.ConnectedServers.Contains(Name); } }

        public PIPoints PIPoints { get; private set; }
    }

    /// <summary>A server's points. The AF import reads them from the store; the PI SDK stand-in holds none, so SlimFast has nothing to free.</summary>
    public partial class PIPoints : PISDKCommon.ISlimFast
    {
        public void SlimFast(int level)
        {
        }
    }
}

namespace PISDKCommon
{
    public partial interface ISlimFast
    {
        void SlimFast(int level);
    }
}
