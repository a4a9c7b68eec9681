using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui.Detail
{
    /// <summary>
    /// Defines the arrow symbol of the line connector.
    /// </summary>
    public enum ArrowSymbol
    {
        /// <summary>No arrow symbol.</summary>
        None,

        /// <summary>Arrow symbol.</summary>
        Arrow,

        /// <summary>Diamond symbol.</summary>
        Diamond
    }

    /// <summary>
    /// Defines the connection orientation of the line connector.
    /// </summary>
    public enum ConnectorOrientation
    {
        /// <summary>No orientation.</summary>
        None,

        /// <summary>Left orientation.</summary>
        Left,

        /// <summary>Top orientation.</summary>
        Top,

        /// <summary>Right orientation.</summary>
        Right,

        /// <summary>Bottom orientation.</summary>
        Bottom
    }
}
