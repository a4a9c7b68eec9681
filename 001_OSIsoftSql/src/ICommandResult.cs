using System;
using System.Windows;
using System.Windows.Forms;
using System.Data;

namespace OSIsoft.Sql
{
	/// <summary>
	/// This interface provides the set of methods that an object that provides the results of a query
	/// must implement so that the results can be written to the output window(object).
	/// </summary>
	/// <seealso cref="IResultBuilder"/>
	public interface ICommandResult
	{
		/// <summary>
		/// Sets the schema of the dataset.
		/// </summary>
		/// <param name="schemaTable"></param>
        void SetDataSchema(DataTable schemaTable);

		/// <summary>
		/// Add a data record to the result set.
		/// </summary>
		/// <param name="dataRecord"></param>
		void AddDataRecord(IDataRecord dataRecord);

		/// <summary>
		/// Set exception.
		/// </summary>
		/// <param name="e"></param>
		void SetException(Exception e);

		/// <summary>
		/// Set number of rows affected.
		/// </summary>
		/// <param name="rowCount"></param>
		void SetAffectedRowCount(int rowCount);

		/// <summary>
		/// Prepares command result.
		/// </summary>
		void Prepare();
	}
}
