/*
 * Turns a row item and its DataGrid into a 1-based row number as text. values[0] is the row item
 * and values[1] is the grid. The index comes from IndexOf plus one, so an item not in Items gives
 * -1 + 1, which is "0". Any exception, such as values[1] not being a DataGrid, is traced and gives
 * an empty string. Converting back is not supported.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Windows.Controls;
using System.Diagnostics;

/// <summary>
/// http://stackoverflow.com/questions/11323227/number-rows-in-wpf-datagrid
/// </summary>
namespace OSIsoft.Sql.Ui
{
	public class RowIndexConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

        /// <summary>
        /// This use to show index of DataGrid row starting from the First order
        /// </summary>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				int iRecIndex = (values[1] as Microsoft.Windows.Controls.DataGrid).Items.IndexOf(values[0] as object[]) + 1;
				return iRecIndex.ToString();
			}

			catch (Exception ex)
			{
                Trace.WriteLine(ex.Message);
				return "";
			}
        }

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
