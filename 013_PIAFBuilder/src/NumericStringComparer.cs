using System;
using System.Collections.Generic;
using System.Globalization;

namespace PIAFBuilder
{
    /// <summary>
    /// Orders numbered names ("1", "2", ..., "10") by their value; names that are not numbers
    /// come after them, in ordinal order.
    /// </summary>
    internal class NumericStringComparer<T> : IComparer<T>
    {
        public int Compare(T x, T y)
        {
            string xs = Convert.ToString(x, CultureInfo.InvariantCulture), ys = Convert.ToString(y, CultureInfo.InvariantCulture);
            long xn, yn;
            bool xIsNumber = long.TryParse(xs, NumberStyles.Integer, CultureInfo.InvariantCulture, out xn);
            bool yIsNumber = long.TryParse(ys, NumberStyles.Integer, CultureInfo.InvariantCulture, out yn);
            if (xIsNumber && yIsNumber)
                return xn.CompareTo(yn);
            if (xIsNumber != yIsNumber)
                return xIsNumber ? -1 : 1;
            return string.CompareOrdinal(xs, ys);
        }
    }
}
