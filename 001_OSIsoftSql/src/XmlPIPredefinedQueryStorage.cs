/*
 * Loads predefined and custom query templates from PITableConstraints.xml, in the assembly's
 * folder, into a PredefinedQueries collection. Load parses the file, finds the Root element and
 * walks its Default and Custom sections. It builds one Query per table element and adds it under a
 * key made from the catalog, schema and table, plus either the catalog type or the server. Save
 * reads the collection that Load creates, so Load must run before Save.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Xml;

namespace OSIsoft.Sql
{
	public class XmlPIPredefinedQueryStorage : IPredefinedQueryStorage
	{
		PredefinedQueries predefinedQueries;
		#region IPredefinedQueryStorage Members

		public PredefinedQueries Load()
		{
			try
			{
				predefinedQueries = new PredefinedQueries();
				XmlDocument xmlDocument = new XmlDocument();
				XmlTextReader xmlTextReader = new XmlTextReader(Path.GetDirectoryName(Assembly.GetAssembly(this.GetType()).Location) + "\\PITableConstraints.xml");
				try
				{
					// With no resolver set, the reader does not fetch external resources that the
					// file refers to.
					xmlTextReader.XmlResolver = null;
					xmlTextReader.Read();
					xmlDocument.Load(xmlTextReader);
				}
				finally
				{
					xmlTextReader.Close();
				}

				XmlNode rootXmlNode = GetRootXmlNode(xmlDocument);
				LoadDefault(GetXmlNode(rootXmlNode, "Default"));
				LoadCustom(GetXmlNode(rootXmlNode, "Custom"));
				return predefinedQueries;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public void Save()
		{
			if (predefinedQueries.IsDirty)
			{
				MessageBox.Show("Save");
			}
		}

		#endregion

		private XmlNode GetRootXmlNode(XmlDocument xmlDocument)
		{
			foreach (XmlNode xmlNode in xmlDocument.ChildNodes)
			if (xmlNode.Name == "Root")
			return xmlNode;

			return null;
		}

		private XmlNode GetXmlNode(XmlNode xmlParentNode, string nodeName)
		{
			foreach (XmlNode xmlNode in xmlParentNode.ChildNodes)
			if (xmlNode.Name == nodeName)
			return xmlNode;

			return null;
		}

		private string GetXmlNodeValue(XmlNode xmlParentNode, string nodeName, string attributeName)
		{
			foreach (XmlNode xmlNode in xmlParentNode.ChildNodes)
			if (xmlNode.Name == nodeName && xmlNode.Attributes.Count > 0 && xmlNode.Attributes[attributeName].Value != null)
			return xmlNode.Attributes[attributeName].Value;

			return "";
		}

		private void LoadDefault(XmlNode xmlNode)
		{
			foreach (XmlNode xmlCatalogNode in xmlNode.ChildNodes)
			LoadDefaultSchema(xmlCatalogNode);
		}

		private void LoadDefaultSchema(XmlNode xmlCatalogNode)
		{
			foreach (XmlNode xmlSchemaNode in xmlCatalogNode.ChildNodes)
			if (xmlCatalogNode.Attributes[0].Name == "Type")
			LoadDefaultTables(xmlCatalogNode.Attributes[0].Value, null, xmlSchemaNode);
			else
			LoadDefaultTables(null, xmlCatalogNode.Attributes[0].Value, xmlSchemaNode);
		}

		private void LoadDefaultTables(string catalogType, string catalog, XmlNode xmlSchemaNode)
		{
			XmlNode tablesXmlNode = GetXmlNode(xmlSchemaNode, "Tables");
			XmlNode viewsXmlNode = GetXmlNode(xmlSchemaNode, "Views");

			foreach (XmlNode xmlNode in tablesXmlNode.ChildNodes)
			LoadDefaultTable(catalogType, catalog, xmlSchemaNode.Attributes["Name"].Value, xmlNode);
		}

		private void LoadDefaultTable(string catalogType, string catalog, string schema, XmlNode xmlTableNode)
		{
			string tableName = xmlTableNode.Attributes["Name"].Value;
			QueryTemplateKeys queryTemplateKeys = new QueryTemplateKeys(catalogType, catalog, schema, tableName);
			// A missing catalog or schema becomes the literal text {Catalog} or {Schema} in the
			// Query.
			Query query = new Query(catalog == null ? "{Catalog}" : catalog, schema == null ? "{Schema}" : schema, tableName, GetXmlNodeValue(xmlTableNode, "Query", "Value"));
			predefinedQueries.QueryTemplates.Add(queryTemplateKeys, query);
		}

		private void LoadCustom(XmlNode xmlNode)
		{
			// Custom entries nest as server, catalog, schema, Tables and table, and each level's
			// Name attribute feeds the key.
			foreach (XmlNode xmlServerNode in xmlNode.ChildNodes)
			LoadCustomServer(xmlServerNode);
		}

		private void LoadCustomServer(XmlNode xmlServerNode)
		{
			foreach (XmlNode xmlCatalogNode in xmlServerNode.ChildNodes)
			LoadCustomCatalog(xmlServerNode.Attributes["Name"].Value, xmlCatalogNode);
		}

		private void LoadCustomCatalog(string server, XmlNode xmlCatalogNode)
		{
			foreach (XmlNode xmlSchemaNode in xmlCatalogNode.ChildNodes)
			LoadCustomSchema(server, xmlCatalogNode.Attributes["Name"].Value, xmlSchemaNode);
		}

		private void LoadCustomSchema(string server, string catalog, XmlNode xmlSchemaNode)
		{
			XmlNode tablesXmlNode = GetXmlNode(xmlSchemaNode, "Tables");
			XmlNode viewsXmlNode = GetXmlNode(xmlSchemaNode, "Views");

			foreach (XmlNode xmlNode in tablesXmlNode.ChildNodes)
			LoadCustomTable(server, catalog, xmlSchemaNode.Attributes["Name"].Value, xmlNode);
		}

		private void LoadCustomTable(string server, string catalog, string schema, XmlNode xmlTableNode)
		{
			string tableName = xmlTableNode.Attributes["Name"].Value;
			CustomQueryKeys customQueryKeys = new CustomQueryKeys(server, catalog, schema, tableName);
			// Custom queries are marked as not default, while the default templates keep IsDefault
			// set to true.
			Query query = new Query(catalog, schema, tableName, GetXmlNodeValue(xmlTableNode, "Query", "Value"), false);
			predefinedQueries.CustomQueries.Add(customQueryKeys, query);
		}
	}
}
