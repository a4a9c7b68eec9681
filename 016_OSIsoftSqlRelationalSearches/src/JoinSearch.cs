/*
 * Turns one search into a single SELECT over tables of the same database. GenerateSqlQueryInternal
 * first collects the tables that bound parameters and involved columns need (GetInvolvedTables).
 * It then builds the FROM clause by walking table relationships out from the main parameter's
 * table, and the WHERE clause from parameters bound to values. The select list holds selected
 * columns, columns other searches link to, and parameters linked to other searches' columns. The
 * main parameter must be set, and the search factory supplies the relationships. The "[Name
 * Parameter]" aliases written here are the names CompoundSearch joins on.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Represents a search that generates its results by joining tables that are stored in the same database. This is the most common type of search.
    /// </summary>
    public class JoinSearch : Search
    {
        public JoinSearch(SearchFactory searchFactory, string name, string description) : base(searchFactory, name, description)
        {

        }

        /// <summary>
        /// linkedColumns may be null when the search is built on its own. The WHERE line is left
        /// out when no value-bound parameter touches an involved table.
        /// </summary>
        internal override string GenerateSqlQueryInternal(HashSet<SearchColumn> linkedColumns)
        {
            StringBuilder sb = new StringBuilder();
            HashSet<Table> involvedTables = GetInvolvedTables();
            sb.AppendFormat("SELECT {1}{0}FROM {2}{0}", Environment.NewLine, GenerateSelectList(linkedColumns, involvedTables), GenerateFromClause(involvedTables));
            string whereCondition = GenerateWhereCondition(involvedTables);
            if (whereCondition.Length > 0)
            {
                sb.AppendFormat("WHERE {0}{1}", whereCondition, Environment.NewLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Picks tables in two passes. Pass 0 adds the table of every involved part with exactly
        /// one underlying column. Pass 1 looks at parts with several columns: if any of them lies
        /// in a table already chosen, including tables chosen earlier in the same pass, nothing new
        /// is added; otherwise the first column's table is added. Example: a parameter over A.Id
        /// and B.Id adds nothing when B was picked in pass 0, and adds A when neither was. Parts
        /// with no underlying columns add nothing.
        /// </summary>
        protected HashSet<Table> GetInvolvedTables()
        {
            HashSet<Table> tables = new HashSet<Table>();
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (SearchPart part in allSearchParts)
                {
                    if (part.IsInvolved)
                    {
                        Table mainTable = null;
                        foreach (TableColumn tableColumn in part.UnderlyingTableColumns)
                        {
                            if (mainTable == null)
                            {
                                mainTable = tableColumn.Table;
                            }
                            else if (pass == 0)
                            {
                                if (mainTable == null)
                                {
                                    continue;
                                }
                                mainTable = null;
                                break;
                            }
                            else if (tables.Contains(tableColumn.Table))
                            {
                                mainTable = null;
                                break;
                            }
                        }
                        if (mainTable != null)
                        {
                            tables.Add(mainTable);
                        }
                    }
                }
            }

            return tables;
        }

        /// <summary>
        /// Emits the joins breadth-first from the main table. Each round extends the tail of every
        /// open chain by each relationship the search factory reports for that table. startedTables
        /// lets a table be reached by at most one chain, the first one found with the fewest hops.
        /// When a chain reaches a needed table, every not-yet-joined table along it is joined and a
        /// fresh chain starts at that table. Tables that no relationship path reaches are left out
        /// of the FROM clause.
        /// </summary>
        protected string GenerateFromClause(IEnumerable<Table> involvedTables)
        {
            HashSet<Table> tablesToJoin = new HashSet<Table>(involvedTables);
            StringBuilder fromClause = new StringBuilder();

            // make sure the outermost table becomes the main table of the output of this search
            // this is important for chaining multiple searches together
            HashSet<Table> startedTables = new HashSet<Table>();
            HashSet<Table> joinedTables = new HashSet<Table>();
            List<List<TableChainNode>> multipleTableChains = new List<List<TableChainNode>>();
            // Only the first of the main parameter's underlying columns whose table is involved
            // becomes the start. If none is involved, no chain exists and the FROM clause stays
            // empty.
            foreach (TableColumn tableColumn in mainParameter.UnderlyingTableColumns)
            {
                if (tablesToJoin.Contains(tableColumn.Table))
                {
                    fromClause.Append(GenerateDerivedTable(tableColumn.Table));
                    startedTables.Add(tableColumn.Table);
                    joinedTables.Add(tableColumn.Table);
                    List<TableChainNode> tableChain = new List<TableChainNode>();
                    tableChain.Add(new TableChainNode(tableColumn.Table, null));
                    multipleTableChains.Add(tableChain);
                    tablesToJoin.Remove(tableColumn.Table);
                    break;
                }
            }

            // Keep building paths away from the main table until you've reached all the tables in join list
            List<List<TableChainNode>> newMultipleTableChains = new List<List<TableChainNode>>();

            // Stops once every needed table is joined, or once a round produced no chain to
            // extend.
            while (tablesToJoin.Count > 0 && multipleTableChains.Count > 0)
            {
                foreach (List<TableChainNode> tableChain in multipleTableChains)
                {
                    // Take the tail of each path and try adding each relationship to the end
                    TableChainNode tableChainEnd = tableChain[tableChain.Count - 1];
                    foreach (TableRelationship tableRelationship in searchFactory.GetTableRelationships(tableChainEnd.Table))
                    {
                        Table addTable = tableRelationship.PrimaryKeyColumn.Table;
                        // The far end of a relationship is whichever of its two key tables is not
                        // the current tail.
                        if (addTable == tableChainEnd.Table)
                        {
                            addTable = tableRelationship.ForeignKeyColumn.Table;
                        }
                        if (!startedTables.Contains(addTable))
                        {
                            List<TableChainNode> newTableChain = new List<TableChainNode>(tableChain);
                            newTableChain.Add(new TableChainNode(addTable, tableRelationship));
                            if (tablesToJoin.Contains(addTable))
                            {
                                // now that we've arrived at a table that actually needs to be joined, make a join statement
                                TableChainNode oneToManyOptionalTable = null;
                                // Index 0 is the chain start and is already joined, so joining
                                // begins at 1. Each node's relationship links it to the node
                                // before it.
                                for (int i = 1; i < newTableChain.Count; i++)
                                {
                                    TableChainNode curTableChain = newTableChain[i];

                                    // The tablesToJoin test comes first: the last node is always a
                                    // needed table, so newTableChain[i + 1] is read only for inner
                                    // nodes. An inner table is skipped when it is not needed and
                                    // is the primary-key side of both its incoming and outgoing
                                    // one-to-many relationships. In that case both neighbours hold
                                    // foreign keys to its key.
                                    if (!tablesToJoin.Contains(curTableChain.Table)
                                        && curTableChain.TableRelationship.PrimaryKeyColumn.Table == curTableChain.Table
                                        && curTableChain.TableRelationship.Cardinality == TableRelationshipCardinality.OneToMany
                                        && newTableChain[i + 1].TableRelationship.PrimaryKeyColumn.Table == curTableChain.Table
                                        && newTableChain[i + 1].TableRelationship.Cardinality == TableRelationshipCardinality.OneToMany)
                                    {
                                        // in this case, don't join along a one to many relationship in the direction of increasing cardinality unless this table needs to be joined eventually
                                        // instead, save it to join on next time, when we know for sure that we need at least one item of the many
                                        oneToManyOptionalTable = curTableChain;
                                    }
                                    else
                                    {
                                        TableColumn primaryColumn = curTableChain.TableRelationship.PrimaryKeyColumn;
                                        TableColumn foreignColumn = curTableChain.TableRelationship.ForeignKeyColumn;
                                        // A table already joined through an earlier chain is not
                                        // joined twice, but the skipped-table marker is still
                                        // reset below.
                                        if (!joinedTables.Contains(curTableChain.Table))
                                        {
                                            fromClause.Append(Environment.NewLine);
                                            // When the table being added is the primary-key side
                                            // of a OneToManyOptional relationship, a LEFT OUTER
                                            // JOIN keeps already-joined rows that have no match.
                                            // All other joins are INNER JOINs.
                                            if (curTableChain.TableRelationship.Cardinality == TableRelationshipCardinality.OneToManyOptional
                                                && curTableChain.Table == primaryColumn.Table)
                                            {
                                                fromClause.Append("LEFT OUTER JOIN");
                                            }
                                            else
                                            {
                                                fromClause.Append("INNER JOIN");
                                            }
                                            fromClause.AppendFormat(" {0} ON ", GenerateDerivedTable(curTableChain.Table));
                                            if (curTableChain.Table == foreignColumn.Table)
                                            {
                                                primaryColumn = curTableChain.TableRelationship.PrimaryKeyColumn;
                                                // After a skipped table, both foreign keys point at
                                                // its primary key, so they are equated directly.
                                                // Example: in chain A, B, C where A.BId and C.BId
                                                // both reference B.Id and B is not needed, the code
                                                // writes C.BId = A.BId and leaves B out.
                                                if (oneToManyOptionalTable != null)
                                                {
                                                    // we skipped a table relationship previously; join to it now
                                                    primaryColumn = oneToManyOptionalTable.TableRelationship.ForeignKeyColumn;
                                                }
                                                fromClause.AppendFormat("{0}.{1} = {2}.{3}", foreignColumn.Table.Name, foreignColumn.Name, primaryColumn.Table.Name, primaryColumn.Name);
                                            }
                                            else
                                            {
                                                // Here the new table holds the primary key, so the
                                                // condition reads newTable.PK = previousTable.FK.
                                                fromClause.AppendFormat("{0}.{1} = {2}.{3}", primaryColumn.Table.Name, primaryColumn.Name, foreignColumn.Table.Name, foreignColumn.Name);
                                            }
                                            joinedTables.Add(curTableChain.Table);
                                        }
                                        oneToManyOptionalTable = null;
                                    }
                                }
                                // start a new chain for the next iteration
                                List<TableChainNode> chainForNextIteration = new List<TableChainNode>();
                                chainForNextIteration.Add(new TableChainNode(addTable, null));
                                newMultipleTableChains.Add(chainForNextIteration);
                                tablesToJoin.Remove(addTable);
                            }
                            else
                            {
                                // A table that is not needed keeps its extended chain, so the walk
                                // can pass through it next round.
                                newMultipleTableChains.Add(newTableChain);
                            }
                            // Marking the table as started keeps every other chain from reaching
                            // it again, which also stops cycles in the relationship graph.
                            startedTables.Add(addTable);
                        }
                    }
                }

                multipleTableChains = newMultipleTableChains;
                newMultipleTableChains = new List<List<TableChainNode>>();
            }

            return fromClause.ToString();
        }

        /// <summary>
        /// Adds one predicate for each value-bound parameter and each of its underlying columns
        /// whose table is involved, joined with AND on separate lines. A parameter spanning two
        /// involved tables therefore constrains both. Parameters linked to another search's column
        /// are skipped here; CompoundSearch turns them into ON conditions. Returns an empty string
        /// when nothing qualifies.
        /// </summary>
        protected string GenerateWhereCondition(IEnumerable<Table> involvedTables)
        {
            HashSet<Table> hashedTables = new HashSet<Table>(involvedTables);
            StringBuilder sb = null;
            foreach (SearchParameter parameter in parameters)
            {
                if (parameter.IsBound && parameter.ColumnLink == null)
                {
                    foreach (TableColumn underlyingTableColumn in parameter.UnderlyingTableColumns)
                    {
                        if (hashedTables.Contains(underlyingTableColumn.Table))
                        {
                            if (sb == null)
                            {
                                sb = new StringBuilder();
                            }
                            else
                            {
                                sb.AppendFormat("{0}AND ", Environment.NewLine);
                            }
                            sb.Append(parameter.GeneratePredicate(underlyingTableColumn));
                        }
                    }
                }
            }
            if (sb != null)
            {
                return sb.ToString();
            }
            return "";
        }

        /// <summary>
        /// Lists columns that are selected or that other searches link to, then every column-linked
        /// parameter. Items are comma separated. Once a line passes 80 characters, it ends after
        /// the comma and the next item starts on a tab-indented line.
        /// </summary>
        protected string GenerateSelectList(HashSet<SearchColumn> linkedColumns, IEnumerable<Table> involvedTables)
        {
            HashSet<Table> hashedTables = new HashSet<Table>(involvedTables);
            StringBuilder selectList = new StringBuilder();
            StringBuilder line = new StringBuilder();
            foreach (SearchColumn column in columns)
            {
                if (column.IsSelected || (linkedColumns != null && linkedColumns.Contains(column)))
                {
                    if (line.Length > 0)
                    {
                        line.Append(",");
                        if (line.Length > 80)
                        {
                            selectList.Append(line);
                            selectList.AppendLine();
                            line.Clear();
                            line.Append("\t");
                        }
                        else
                        {
                            line.Append(" ");
                        }
                    }
                    line.Append(GenerateSelectItem(column, hashedTables));
                }
            }
            selectList.Append(line);
            bool firstParam = true;
            // Column-linked parameters are exposed under "[Name Parameter]" aliases, the names
            // CompoundSearch uses in its ON conditions. The first one starts a new tab-indented
            // line when columns precede it.
            foreach (SearchParameter parameter in parameters)
            {
                if (parameter.ColumnLink != null)
                {
                    if (selectList.Length > 0)
                    {
                        selectList.Append(",");
                    }
                    if (firstParam)
                    {
                        if (selectList.Length > 0)
                        {
                            selectList.AppendFormat("{0}{1}", Environment.NewLine, "\t");
                        }
                        firstParam = false;
                    }
                    else
                    {
                        selectList.Append(" ");
                    }
                    selectList.Append(GenerateSelectItem(parameter, hashedTables));
                }
            }
            if (selectList.Length > 0)
            {
                return selectList.ToString();
            }
            // if there are no results needed from this search, just return a constant so that multiple searches can still be chained
            return "1";
        }

        /// <summary>
        /// Uses the first underlying column whose table is involved. A column gets an alias only
        /// when the part's name differs from the table column's name, as in Events.Start Begin. A
        /// parameter always gets the " [Name Parameter]" alias. Returns an empty string when no
        /// underlying table is involved.
        /// </summary>
        protected string GenerateSelectItem(SearchPart part, HashSet<Table> involvedTables)
        {
            StringBuilder part0 = new StringBuilder();
            foreach (TableColumn tableColumn in part.UnderlyingTableColumns)
            {
                if (involvedTables.Contains(tableColumn.Table))
                {
                    part0.AppendFormat("{0}.{1}", tableColumn.Table.Name, tableColumn.Name);
                    if (part is SearchColumn)
                    {
                        if (tableColumn.Name != part.Name)
                        {
                            part0.AppendFormat(" {0}", part.Name);
                        }
                    }
                    else
                    {
                        part0.AppendFormat(" [{0} Parameter]", part.Name);
                    }
                    break;
                }
            }
            return part0.ToString();
        }

        /// <summary>
        /// Generates a derived table (a subquery) from the specified table. If none are defined, just returns the definition of the expression.
        /// </summary>
        /// <param name="table">The table whose derived table definition to obtain.</param>
        /// <returns>The derived table definition as a string.</returns>
        protected virtual string GenerateDerivedTable(Table table)
        {
            // The table's definition is followed by its name, which acts as the alias that all ON,
            // WHERE and SELECT references use.
            return table.Definition + " " + table.Name;
        }

        /// <summary>
        /// One step of a relationship path: the table reached and the relationship used to reach it
        /// from the previous node. The relationship is null for a chain's first node.
        /// </summary>
        protected class TableChainNode
        {
            public Table Table
            {
                get;
                set;
            }

            public TableRelationship TableRelationship
            {
                get;
                set;
            }

            public TableChainNode(Table table, TableRelationship tableRelationship)
            {
                this.Table = table;
                this.TableRelationship = tableRelationship;
            }
        }
    }
}
