/*
 * Describes the [System].[UnitOfMeasure].[UOM] table to the relational search layer: the
 * constructor gives the Table base the bracketed name and a short string, then registers fourteen
 * typed columns, each built with this table as its owner.
 */
using OSIsoft.Sql.RelationalSearches;
using System;

namespace OSIsoft.Sql.PIRelationalSearches
{
	internal class UOM: Table
	{
		public UOM()
			: base("[System].[UnitOfMeasure].[UOM]", "uom")
		{
			AddColumn(new TableColumn(this, "ID", CommonType.Guid));
			AddColumn(new TableColumn(this, "Name", CommonType.String));
			AddColumn(new TableColumn(this, "Abbreviation", CommonType.String));
			AddColumn(new TableColumn(this, "Description", CommonType.String));
			// The canonical and Ref factor and offset columns are declared R8, while the Ref
			// formula columns are strings.
			AddColumn(new TableColumn(this, "CanonicalFactor", CommonType.R8));
			AddColumn(new TableColumn(this, "CanonicalOffset", CommonType.R8));
			// RefUOMID and UOMClassID are declared Guid, the same type as ID.
			AddColumn(new TableColumn(this, "RefUOMID", CommonType.Guid));
			AddColumn(new TableColumn(this, "RefFactor", CommonType.R8));
			AddColumn(new TableColumn(this, "RefOffset", CommonType.R8));
			AddColumn(new TableColumn(this, "RefFormulaFrom", CommonType.String));
			AddColumn(new TableColumn(this, "RefFormulaTo", CommonType.String));
			AddColumn(new TableColumn(this, "UOMClassID", CommonType.Guid));
			AddColumn(new TableColumn(this, "Modified", CommonType.DateTime));
			AddColumn(new TableColumn(this, "ModifiedBy", CommonType.String));
		}
	}
}
