using System.Data.SqlTypes;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Defines the possible cardinalities for a relationship between two tables.
    /// </summary>
    public enum TableRelationshipCardinality
    {
        OneToOne,
        OneToMany,
        OneToManyOptional
    }

    /// <summary>
    /// The <see cref="TableRelationship"/> class defines a relashionship with a given cardinality
    /// between two table columns.
    /// </summary>
    public class TableRelationship
    {
        /// <summary>
        /// Gets the table column that represents an instance in the primary key table.
        /// </summary>
        public TableColumn PrimaryKeyColumn { get; private set; }

        /// <summary>
        /// Gets the table column that represents (multiple) instances of belonging objects in 
        /// the foreign key table.
        /// </summary>
        public TableColumn ForeignKeyColumn { get; private set; }

        /// <summary>
        /// Gets the cardinality of the relationship between the represented instance and the 
        /// objects that belong to it.
        /// </summary>
        public TableRelationshipCardinality Cardinality { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableRelationship"/> class using the specified 
        /// primary key table column, foreign key table column and relationship cardinality.
        /// </summary>
        /// <param name="primaryKeyColumn">
        /// The table column that represents an instance in the primary key table.
        /// </param>
        /// <param name="foreignKeyColumn">
        /// The table column that represents (multiple) instances of belonging objects in 
        /// the foreign key table.
        /// </param>
        /// <param name="cardinality">
        /// The cardinality of the relationship between the represented instance and the 
        /// objects that belong to it.
        /// </param>
        public TableRelationship(TableColumn primaryKeyColumn, TableColumn foreignKeyColumn, TableRelationshipCardinality cardinality)
        {
            PrimaryKeyColumn = primaryKeyColumn;
            ForeignKeyColumn = foreignKeyColumn;
            Cardinality = cardinality;
        }
    }
}
