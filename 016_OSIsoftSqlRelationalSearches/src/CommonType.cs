/*
 * Enumerates the value types a TableColumn can carry, each member pinned to an explicit integer
 * from 0 to 17, so its number does not depend on declaration order.
 */
using System;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Basic types defined in OLEDB.
    /// </summary>
    public enum CommonType
    {
        I1 = 0,
        I2 = 1,
        I4 = 2,
        I8 = 3,
        Ui1 = 4,
        Ui2 = 5,
        Ui4 = 6,
        Ui8 = 7,
        R4 = 8,
        R8 = 9,
        Bool = 10,
        String = 11,
        WString = 12,
        DateTime = 13,
        Time = 14,
        Guid = 15,
        Variant = 16,
        Binary = 17,
    }
}
