/*
 * Declares an empty event-argument type whose only member is a parameterless constructor.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace OSIsoft.Sql
{
    public class OnChangeEventArgs
    {
        public OnChangeEventArgs()
        {
        }
    }
}
