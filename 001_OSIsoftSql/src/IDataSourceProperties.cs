using System.Collections.Generic;

namespace OSIsoft.Sql
{
    /// <summary>
    /// Gets and sets a list of key-value pairs that specify the settings of a IRelationalDataSource object.
    /// </summary>
    public interface IDataSourceProperties
    {
        /// <summary>
        /// Gets a list of key-value pairs that specify the settings of this IRelationalDataSource object.
        /// </summary>
        /// <returns>The list of key-value pairs that specify the settings of this IRelationalDataSource object.</returns>
        string GetConnectionProperties();

        /// <summary>
        /// Sets the list of key-value pairs that specify the settings of this IRelationalDataSource object.
        /// </summary>
        /// <param name="propertyList">The list of key-value pairs that specify the settings of this IRelationalDataSource object.</param>
        void SetConnectionProperties(Dictionary<string, string> propertyList);
    }
}
