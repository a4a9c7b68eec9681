using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace OSIsoft.Sql.Ui
{
    class TemplatePathQueries
    {
        //Global variables. They will be used in order to store and get data between recursive calls
        private static Dictionary<Guid, HashSet<string>> tRootAttributes = new Dictionary<Guid, HashSet<string>>();
        private static Dictionary<Guid, HashSet<string>> tAttributePaths = new Dictionary<Guid, HashSet<string>>();

        /// <summary>
        /// Cleans global variables, retrieve all paths and filters them.
        /// </summary>
        /// <param name="connection">An open SQL connection</param>
        /// <param name="catalog">Catalog name</param>
        /// <param name="schema">Schema name</param>
        /// <param name="elementType">Element or ElementTemplate</param>
        /// <param name="templateIds">List of template ids</param>
        /// <returns>Common paths of given templates.</returns>
        internal static HashSet<string> GetPath(DbConnection connection, string catalog, string schema, string elementType, string[] templateIds)
        {
            tRootAttributes.Clear();
            tAttributePaths.Clear();

            ArrayList templateIDlist = new ArrayList();

            //Wouldn't like to have a syntax error...
            if (templateIds.Length == 0)
            {
                return new HashSet<string>();
            }

            foreach (string templateId in templateIds)
            {
                templateIDlist.Add(templateId);
            }

            GetPaths(templateIDlist, templateIDlist, connection, catalog, schema, elementType);

            HashSet<string> result = new HashSet<string>();

            bool flag = true;
            if (tAttributePaths.Count < templateIDlist.Count)
            {
                result.Add(@"\");

                flag = false;
            }

            foreach (var row in tAttributePaths)
            {
                if (flag)
                {
                    result = row.Value;
                    flag = false;
                    continue;
                }

                result.IntersectWith(row.Value);
            }

            return result;
        }

        /// <summary>
        /// This method structures a string SQL query and get the information from SQL database.
        /// Then this implementation adds the information into two different HashSets (tRootAttributes and tAttributePaths).
        /// </summary>
        /// <param name="templateIds">A list of current template ids.</param>
        /// <param name="thisOrBaseTemplateID">A list of ThisOrBaseTemplate ids that are on the same position with respect to the template ids.</param>
        /// <param name="connection">An open SQL connection</param>
        /// <param name="catalog">Catalog name</param>
        /// <param name="schema">Schema name</param>
        /// <param name="elementType">Element or ElementTemplate</param>
        private static void GetPaths(ArrayList templateIds, ArrayList thisOrBaseTemplateID, DbConnection connection, string catalog, string schema, string elementType)
        {
            var tmptRootAttributes = new Dictionary<Guid, HashSet<string>>();
            var tmpAttributePaths = new Dictionary<Guid, HashSet<string>>();

            var lastTemplateID = Guid.Empty;

            //To indicate next baseIds and TemplateIds
            var nextIds = new ArrayList();
            var nextBaseIds = new ArrayList();

            var command = connection.CreateCommand();
            DbDataReader reader = null;
            try
            {
                command.CommandType = CommandType.Text;

                command.CommandText = string.Format(
            @"SELECT t.TemplateID, ta.Path,
SUBSTR(IF Path = '\' THEN CAST(NULL AS string) ELSE Path, 2, 1) RootParentName,
   ta.Name
FROM
(
" + IDsToSQLString(templateIds, thisOrBaseTemplateID) + @"
) t
INNER JOIN [{0}].[{1}].[{2}TemplateAttribute] ta
ON ta.{2}TemplateID = t.ThisOrBaseTemplateID
ORDER BY t.TemplateID
OPTION (FORCE ORDER)
", EscapeName(catalog), EscapeName(schema), elementType);

                reader = command.ExecuteReader();

                while (reader.Read())
                {
                    //If address is empty than it is a root attribute then saves the attribute name in root parent name, otherwise,
                    //takes the root parent name.
                    string rootParentName = (reader["RootParentName"].ToString() == "") ? reader["Name"].ToString() : reader["RootParentName"].ToString();
                    string path = reader["Path"].ToString();
                    var templateId = (Guid)reader["TemplateID"];

                    //Checks if new templateId exists in hash table.
                    //If exists use them, otherwise clear buffer, create a new entry and add values.
                    if (tmptRootAttributes.ContainsKey(templateId))
                    {
                        tmptRootAttributes[templateId].Add(rootParentName);

                        //HashSets was added in order to improve performance for creating a list of paths using the following exception:
                        //The intersection of root paths is nothing but the rootParentName itself PLUS all the paths for the attributes
                        //where its path and its parent path are NOT root attributes.
                        if (!tRootAttributes.ContainsKey(templateId) || !tRootAttributes[templateId].Contains(rootParentName))
                        {
                            if (tmpAttributePaths.ContainsKey(templateId))
                            {
                                tmpAttributePaths[templateId].Add(path);
                            }
                            else
                            {
                                tmpAttributePaths.Add(templateId, new HashSet<string>() { path });
                            }
                        }
                    }
                    else
                    {
                        ClearBuffer(tmptRootAttributes, tmpAttributePaths, lastTemplateID);

                        tmptRootAttributes.Add(templateId, new HashSet<string>() { rootParentName });

                        //Add path in attribute Paths just if the rootParentName is not the same as name.
                        //Note that: if rootParentName is not the same as name, it means that the Path does not correspond
                        //to a root Attribute, and then the attribute is added to the list.
                        if (!tRootAttributes.ContainsKey(templateId) || !tRootAttributes[templateId].Contains(rootParentName))
                        {
                            tmpAttributePaths.Add(templateId, new HashSet<string>() { path });
                        }

                        lastTemplateID = templateId;
                    }
                }
                //We need to clear the last buffer because the loop would not get into the else end of the loop
                //and therefore the last buffer was not cleaned.
                ClearBuffer(tmptRootAttributes, tmpAttributePaths, lastTemplateID);

                reader.Close();

                //In order to improve the performance this query command was changed.
                ///Now we obtain all possible elementTemplate's "from" thisOrbase on RELATION. (NULL values will be added if there are no base elementtemplates).
                ///@TempID (this template) - @BaseID (base template)
                ///CARB00 - NULL
                ///CARB01 - CARB00
                ///CARB02 - CARB01
                ///CARB03 - CARB01
                ///CARB04 - CARB02
                ///CARB05 - CARB02
                ///CARB06 - CARB04
                ///CARI00 - NULL
                ///CARI01 - CARI00
                ///CARI02 - CARI00
                ///CARI03 - CARI00
                ///CARI04 - CARI02
                command.CommandText = string.Format(
@"SELECT t1.TemplateID, t.Base{2}TemplateID
FROM
(
" + IDsToSQLString(templateIds, thisOrBaseTemplateID) + @"
) t1
INNER JOIN [{0}].[{1}].[{2}Template] t
ON t.ID = t1.ThisOrBaseTemplateID
ORDER BY t1.TemplateID
OPTION (FORCE ORDER)
", EscapeName(catalog), EscapeName(schema), elementType);

                reader = command.ExecuteReader();

                while (reader.Read())
                {
                    if (reader[string.Format("Base{0}TemplateID", elementType)] != DBNull.Value)
                    {
                        nextIds.Add((Guid)reader["TemplateID"]);
                        nextBaseIds.Add((Guid)reader[string.Format("Base{0}TemplateID", elementType)]);
                    }
                }

                reader.Close();
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                command.Dispose();
            }

            //If next level exists run method again.
            if (nextBaseIds.Count > 0)
            {
                GetPaths(nextIds, nextBaseIds, connection, catalog, schema, elementType);
            }
        }

        /// <summary>
        /// Copies the buffers that are filled with information in the iteration to the static dictionaries "tAttributePaths" and "tRootAttributes".
        /// </summary>
        /// <param name="tmptRootAttributes">Buffer of root attribute names.</param>
        /// <param name="tmpAttributePaths">Buffer of attribute paths.</param>
        /// <param name="lastTemplateID">Template id the buffers belong to.</param>
        private static void ClearBuffer(Dictionary<Guid, HashSet<string>> tmptRootAttributes, Dictionary<Guid, HashSet<string>> tmpAttributePaths, Guid lastTemplateID)
        {
            if (tmptRootAttributes.Count != 0)
            {
                if (!tRootAttributes.ContainsKey(lastTemplateID))
                {
                    tRootAttributes.Add(lastTemplateID, new HashSet<string>());
                }

                tRootAttributes[lastTemplateID].UnionWith(tmptRootAttributes[lastTemplateID]);
                tmptRootAttributes.Clear();
            }

            if (tmpAttributePaths.Count != 0)
            {
                if (!tAttributePaths.ContainsKey(lastTemplateID))
                {
                    tAttributePaths.Add(lastTemplateID, new HashSet<string>());
                }

                tAttributePaths[lastTemplateID].UnionWith(tmpAttributePaths[lastTemplateID]);
                tmpAttributePaths.Clear();
            }
        }

        /// <summary>
        /// Converts a list of id'd into a sql string.
        /// </summary>
        /// <param name="TemplateIds">A list of current template ids.</param>
        /// <param name="thisOrBaseTemplateID">A list of ThisOrBaseTemplate ids that are on the same position with respect to the template ids.</param>
        /// <returns>SQL text selecting the id pairs.</returns>
        private static string IDsToSQLString(ArrayList TemplateIds, ArrayList thisOrBaseTemplateID)
        {
            string query = "";

            if (TemplateIds.Count > 0)
            {
                for (int i = 0; i < TemplateIds.Count; i++)
                {
                    if (i == 0)
                    {
                        query = "	SELECT CAST('" + EscapeLiteral(TemplateIds[i]) + "' AS Guid) TemplateID, \r\n		CAST('" + EscapeLiteral(thisOrBaseTemplateID[i]) + "' AS Guid) ThisOrBaseTemplateID";
                    }
                    else
                    {
                        query += "\r\n	UNION ALL\r\n	SELECT CAST('" + EscapeLiteral(TemplateIds[i]) + "' AS Guid) TemplateID, \r\n		CAST('" + EscapeLiteral(thisOrBaseTemplateID[i]) + "' AS Guid) ThisOrBaseTemplateID";
                    }
                }
            }

            return query;
        }

        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        private static string EscapeName(object value)
        {
            return Convert.ToString(value).Replace("]", "]]");
        }
    }
}
