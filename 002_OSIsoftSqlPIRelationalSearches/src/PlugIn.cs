/*
 * Describes the [System].[AF].[PlugIn] table to the relational search layer: the constructor gives
 * the Table base the bracketed name and a short string, then registers nine typed columns.
 */
using OSIsoft.Sql.RelationalSearches;
using System;

namespace OSIsoft.Sql.PIRelationalSearches
{
	internal class PlugIn: Table
	{
		public PlugIn()
			: base("[System].[AF].[PlugIn]", "pi")
		{
			// Every column gets this table as its owner, so each column is tied to the instance
			// being built.
			AddColumn(new TableColumn(this, "ID", CommonType.Guid));
			AddColumn(new TableColumn(this, "Name", CommonType.String));
			AddColumn(new TableColumn(this, "Description", CommonType.String));
			AddColumn(new TableColumn(this, "AssemblyFileName", CommonType.String));
			AddColumn(new TableColumn(this, "AssemblyTime", CommonType.DateTime));
			AddColumn(new TableColumn(this, "CompatibilityVersion", CommonType.I2));
			AddColumn(new TableColumn(this, "Version", CommonType.String));
			AddColumn(new TableColumn(this, "Modified", CommonType.DateTime));
			AddColumn(new TableColumn(this, "ModifiedBy", CommonType.String));
		}
	}
}
