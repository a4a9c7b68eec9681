using System.Data;
using System.Windows.Forms;

namespace OSIsoft.Sql
{
    /// <summary>
    /// A source of parameterised commands.
    /// </summary>
    public interface ICommandSource
    {
        /// <summary>Creates a new parameterised command, that is ready
        /// to be bound to a result pane.</summary>
        /// <remarks>
        /// The caller is responsible for the disposal of the command instance.
        /// </remarks>
        IDbCommand CreateCommand(IDbConnection connection);

        /// <summary>Called by the result pane to select the current
        /// command.</summary>
        bool SelectCurrent();
    }
}
