using System.Windows.Forms;

namespace OSIsoft.Sql
{
    /// <summary>
    /// Handles the list of server names.
    /// </summary>
    public interface IServerRegistry
    {
        /// <summary>
        /// Adds a server name to the server registry.
        /// </summary>
        /// <param name="serverName">The server name that needs to be added.</param>
        void Add(string serverName);

        /// <summary>
        /// Removes a server name from the server registry.
        /// </summary>
        /// <param name="serverName">The server name that needs to be removed.</param>
        void Remove(string serverName);

        /// <summary>
        /// Returns the sever registry base on OLE DB PI.
        /// </summary>
        /// <returns>All the servers names in the list.</returns>
        string[] Get();

        /// <summary>
        /// Returns the default server registry in the server registry based on OLE DB PI.
        /// </summary>
        /// <returns>The default server registry.</returns>
        string GetDefault();
    }
}
