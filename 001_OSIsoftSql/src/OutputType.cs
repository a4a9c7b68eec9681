using System.Windows.Forms;

namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines the output types in the result area.
    /// </summary>
    /// <seealso cref="ResultTypeChangedEventArgs"/>
    public enum OutputType
    {
        /// <summary>The data of query result are shown in a grid.</summary>
        otGrid,

        /// <summary>The data of query result are shown in a text control.</summary>
        otText,

        /// <summary>The data of query result are saved as the local file.</summary>
        otFile
    }
}
