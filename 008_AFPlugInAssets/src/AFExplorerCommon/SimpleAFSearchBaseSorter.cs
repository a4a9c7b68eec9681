/*
 * Compares saved searches by name, ignoring case under the current culture; descending order
 * negates the result.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.UI;

namespace AFExplorerCommon
{
    /// <summary>
    /// Orders saved searches by name, ascending or descending.
    /// </summary>
    public class SimpleAFSearchBaseSorter : IComparer<AFSearchBase>
    {
        private readonly bool ascending;

        public SimpleAFSearchBaseSorter(bool ascending)
        {
            this.ascending = ascending;
        }

        public int Compare(AFSearchBase x, AFSearchBase y)
        {
            // A null search compares as a null name, which string.Compare places before every
            // non-null name.
            int result = string.Compare(x == null ? null : x.Name, y == null ? null : y.Name, StringComparison.CurrentCultureIgnoreCase);
            return ascending ? result : -result;
        }
    }
}
