using System.Windows.Forms;

namespace OSIsoft.Sql
{
    /// <summary>
    /// Intended to load and save <see cref="PredefinedQueries"/> from/to XML file.
    /// </summary>
    public interface IPredefinedQueryStorage
    {
        /// <summary>
        /// Loads and returns <see cref="PredefinedQueries"/> from XML file.
        /// </summary>
        /// <returns>
        /// Returns a PredefinedQueries that holds query texts loaded from XML file.
        /// </returns>
        PredefinedQueries Load();

        /// <summary>
        /// Saves <see cref="PredefinedQueries"/> to an XML file.
        /// </summary>
        void Save();
    }
}
