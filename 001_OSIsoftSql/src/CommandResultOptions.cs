/*
 * Holds the command timeout that CommandExecutor copies onto its command before running it.
 */
namespace OSIsoft.Sql
{
    public class CommandResultOptions
    {
        private int commandTimeout;

        public int CommandTimeout
        {
            get
            {
                return commandTimeout;
            }
            set
            {
                commandTimeout = value;
            }
        }
    }
}
