/*
 * Provides a Windows Forms tool that creates and drops views in the pifunction catalog over an OLE
 * DB connection, with one view per function described in XML. On first activation, Init opens the
 * connection, loads the provider's type list and three XML documents, fills the
 * available-functions list from one of them, and lists the existing views by reading their stored
 * definitions. The create actions build a CREATE VIEW per function: the column expressions come
 * from lookups in the new-function-table XML, and a WHERE clause selects the function by name. The
 * drop action issues DROP VIEW. Every action shares one connection and one reusable command,
 * appends to the log list and drives the progress bar and the wait cursor through SetProgress.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Xml;
using System.IO;
using System.Threading;

namespace pifunctiontool
{
	/// <summary>
	/// Main form of the function catalog manager.
	/// </summary>
	public class FormFunctionTool : System.Windows.Forms.Form
	{
		/// <summary>
		/// Text searched for in each stored view definition. The quoted function name is expected
		/// to follow it, and AddExistingFunctionListItem parses that name.
		/// </summary>
		private const string		FUNCTION_VIEW_STRING = @"""pifunction""..""pifunction"" WHERE ""funcname"" = ";
		private const string		AVAILABLE_FUNCTIONS_XML = @"available_functions.xml";
		private const string		NEW_FUNCTION_TABLE_XML = @"new_function_table.xml";
		private const string		OLD_FUNCTIONS_XML = @"old_functions.xml";
		private const string		ARGUMENTS_TABLE = @"Arguments";
		private const string		TYPES_TABLE = @"Types";
		private System.Windows.Forms.ListView			m_listAvailableFunctions;
		private System.Windows.Forms.Button				m_btnCreateNew;
		private System.Windows.Forms.Button				m_btnCreateAllNew;
		private System.Windows.Forms.Button				m_btnCreateAllOld;
		private System.Windows.Forms.ListView			m_listExistingFunctions;
		private System.Windows.Forms.Button				m_btnRefreshExisting;
		private OleDbConnection		m_oleDbConnection;
		private OleDbCommand		m_oleDbCommand;
		private XmlDocument			m_xmlAvailableFunctions;
		private XmlDocument			m_xmlNewFunctionTable;
		private XmlDocument			m_xmlOldFunctions;
		private DataSet				m_dsDataTypes;
		private System.Windows.Forms.TabPage            tabPage1;
		private System.Windows.Forms.TabPage			tabPage2;
		private FormFunctionName	m_formFunctionName;
		private FormDuplicateName	m_formDuplicateName;
		private System.Windows.Forms.TabPage			tabPage3;
		private System.Windows.Forms.Button				m_btnSave;
		private System.Windows.Forms.Button				m_btnClear;
		private System.Windows.Forms.Button				m_btnDelete;
		private System.Windows.Forms.ListBox			m_lstLog;
		private System.Windows.Forms.TabControl			m_tabControl;
		private System.Windows.Forms.ProgressBar		m_progressBar;
		/// <summary>
		/// Last value passed to SetProgress, kept so the bar and cursor are only touched when the
		/// percentage changes.
		/// </summary>
		private int				m_iProgress;
		/// <summary>
		/// Set by Init on its first run, so later Activated events don't reconnect or refill the
		/// lists.
		/// </summary>
		private bool			m_bInitialized;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormFunctionTool()
		{
			//
			// Required for Windows Form Designer support
			//
			m_bInitialized = false;
			m_iProgress = 0;
			m_formFunctionName = new FormFunctionName();
			m_formDuplicateName  = new FormDuplicateName();
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The command and connection are created lazily in Init, so they may still be null if
			// the form closes before activation.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
				if(m_oleDbCommand != null)
					m_oleDbCommand.Dispose();
				if(m_oleDbConnection != null)
					m_oleDbConnection.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		  System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormFunctionTool));
         this.m_btnCreateNew = new System.Windows.Forms.Button();
         this.m_btnCreateAllNew = new System.Windows.Forms.Button();
         this.m_listAvailableFunctions = new System.Windows.Forms.ListView();
         this.m_listExistingFunctions = new System.Windows.Forms.ListView();
         this.m_btnRefreshExisting = new System.Windows.Forms.Button();
         this.m_btnCreateAllOld = new System.Windows.Forms.Button();
         this.m_tabControl = new System.Windows.Forms.TabControl();
         this.tabPage1 = new System.Windows.Forms.TabPage();
         this.tabPage2 = new System.Windows.Forms.TabPage();
         this.m_btnDelete = new System.Windows.Forms.Button();
         this.tabPage3 = new System.Windows.Forms.TabPage();
         this.m_lstLog = new System.Windows.Forms.ListBox();
         this.m_btnClear = new System.Windows.Forms.Button();
         this.m_btnSave = new System.Windows.Forms.Button();
         this.m_progressBar = new System.Windows.Forms.ProgressBar();
         this.m_tabControl.SuspendLayout();
         this.tabPage1.SuspendLayout();
         this.tabPage2.SuspendLayout();
         this.tabPage3.SuspendLayout();
         this.SuspendLayout();
         // 
         // m_btnCreateNew
         // 
         this.m_btnCreateNew.Location = new System.Drawing.Point(408, 480);
         this.m_btnCreateNew.Name = "m_btnCreateNew";
         this.m_btnCreateNew.Size = new System.Drawing.Size(104, 24);
         this.m_btnCreateNew.TabIndex = 4;
         this.m_btnCreateNew.Text = "Create Selected";
         this.m_btnCreateNew.Click += new System.EventHandler(this.m_btnCreateNew_Click);
         // 
         // m_btnCreateAllNew
         // 
         this.m_btnCreateAllNew.Location = new System.Drawing.Point(176, 480);
         this.m_btnCreateAllNew.Name = "m_btnCreateAllNew";
         this.m_btnCreateAllNew.Size = new System.Drawing.Size(112, 24);
         this.m_btnCreateAllNew.TabIndex = 3;
         this.m_btnCreateAllNew.Text = "Create All Available";
         this.m_btnCreateAllNew.Click += new System.EventHandler(this.m_btnCreateAllNew_Click);
         // 
         // m_listAvailableFunctions
         // 
         this.m_listAvailableFunctions.Location = new System.Drawing.Point(8, 8);
         this.m_listAvailableFunctions.Name = "m_listAvailableFunctions";
         this.m_listAvailableFunctions.Size = new System.Drawing.Size(504, 464);
         this.m_listAvailableFunctions.TabIndex = 1;
         // 
         // m_listExistingFunctions
         // 
         this.m_listExistingFunctions.Location = new System.Drawing.Point(8, 8);
         this.m_listExistingFunctions.Name = "m_listExistingFunctions";
         this.m_listExistingFunctions.Size = new System.Drawing.Size(504, 464);
         this.m_listExistingFunctions.TabIndex = 1;
         // 
         // m_btnRefreshExisting
         // 
         this.m_btnRefreshExisting.Location = new System.Drawing.Point(424, 480);
         this.m_btnRefreshExisting.Name = "m_btnRefreshExisting";
         this.m_btnRefreshExisting.Size = new System.Drawing.Size(88, 24);
         this.m_btnRefreshExisting.TabIndex = 3;
         this.m_btnRefreshExisting.Text = "Refresh";
         this.m_btnRefreshExisting.Click += new System.EventHandler(this.m_btnRefreshExisting_Click);
         // 
         // m_btnCreateAllOld
         // 
         this.m_btnCreateAllOld.Location = new System.Drawing.Point(8, 480);
         this.m_btnCreateAllOld.Name = "m_btnCreateAllOld";
         this.m_btnCreateAllOld.Size = new System.Drawing.Size(160, 24);
         this.m_btnCreateAllOld.TabIndex = 2;
         this.m_btnCreateAllOld.Text = "Create All ver 2.0 Compatible";
         this.m_btnCreateAllOld.Click += new System.EventHandler(this.m_btnCreateAllOld_Click);
         // 
         // m_tabControl
         // 
         this.m_tabControl.Controls.Add(this.tabPage1);
         this.m_tabControl.Controls.Add(this.tabPage2);
         this.m_tabControl.Controls.Add(this.tabPage3);
         this.m_tabControl.Location = new System.Drawing.Point(8, 8);
         this.m_tabControl.Name = "m_tabControl";
         this.m_tabControl.SelectedIndex = 0;
         this.m_tabControl.Size = new System.Drawing.Size(528, 536);
         this.m_tabControl.TabIndex = 16;
         this.m_tabControl.SelectedIndexChanged += new System.EventHandler(this.m_tabControl_SelectedIndexChanged);
         // 
         // tabPage1
         // 
         this.tabPage1.Controls.Add(this.m_listAvailableFunctions);
         this.tabPage1.Controls.Add(this.m_btnCreateNew);
         this.tabPage1.Controls.Add(this.m_btnCreateAllNew);
         this.tabPage1.Controls.Add(this.m_btnCreateAllOld);
         this.tabPage1.Location = new System.Drawing.Point(4, 22);
         this.tabPage1.Name = "tabPage1";
         this.tabPage1.Size = new System.Drawing.Size(520, 510);
         this.tabPage1.TabIndex = 0;
         this.tabPage1.Text = "Available Function Views";
         // 
         // tabPage2
         // 
         this.tabPage2.Controls.Add(this.m_btnDelete);
         this.tabPage2.Controls.Add(this.m_listExistingFunctions);
         this.tabPage2.Controls.Add(this.m_btnRefreshExisting);
         this.tabPage2.Location = new System.Drawing.Point(4, 22);
         this.tabPage2.Name = "tabPage2";
         this.tabPage2.Size = new System.Drawing.Size(520, 510);
         this.tabPage2.TabIndex = 1;
         this.tabPage2.Text = "Existing Function Views";
         // 
         // m_btnDelete
         // 
         this.m_btnDelete.Location = new System.Drawing.Point(312, 480);
         this.m_btnDelete.Name = "m_btnDelete";
         this.m_btnDelete.Size = new System.Drawing.Size(104, 24);
         this.m_btnDelete.TabIndex = 2;
         this.m_btnDelete.Text = "Drop Selected";
         this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
         // 
         // tabPage3
         // 
         this.tabPage3.Controls.Add(this.m_lstLog);
         this.tabPage3.Controls.Add(this.m_btnClear);
         this.tabPage3.Controls.Add(this.m_btnSave);
         this.tabPage3.Location = new System.Drawing.Point(4, 22);
         this.tabPage3.Name = "tabPage3";
         this.tabPage3.Size = new System.Drawing.Size(520, 510);
         this.tabPage3.TabIndex = 2;
         this.tabPage3.Text = "Log";
         // 
         // m_lstLog
         // 
         this.m_lstLog.Location = new System.Drawing.Point(8, 8);
         this.m_lstLog.Name = "m_lstLog";
         this.m_lstLog.Size = new System.Drawing.Size(504, 459);
         this.m_lstLog.TabIndex = 1;
         // 
         // m_btnClear
         // 
         this.m_btnClear.Location = new System.Drawing.Point(328, 480);
         this.m_btnClear.Name = "m_btnClear";
         this.m_btnClear.Size = new System.Drawing.Size(88, 24);
         this.m_btnClear.TabIndex = 2;
         this.m_btnClear.Text = "Clear All";
         this.m_btnClear.Click += new System.EventHandler(this.m_btnClear_Click);
         // 
         // m_btnSave
         // 
         this.m_btnSave.Location = new System.Drawing.Point(424, 480);
         this.m_btnSave.Name = "m_btnSave";
         this.m_btnSave.Size = new System.Drawing.Size(88, 24);
         this.m_btnSave.TabIndex = 3;
         this.m_btnSave.Text = "Save";
         this.m_btnSave.Click += new System.EventHandler(this.m_btnSave_Click);
         // 
         // m_progressBar
         // 
         this.m_progressBar.Location = new System.Drawing.Point(8, 552);
         this.m_progressBar.Name = "m_progressBar";
         this.m_progressBar.Size = new System.Drawing.Size(528, 16);
         this.m_progressBar.TabIndex = 17;
         // 
         // FormFunctionTool
         // 
         this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
         this.ClientSize = new System.Drawing.Size(544, 573);
         this.Controls.Add(this.m_progressBar);
         this.Controls.Add(this.m_tabControl);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.Name = "FormFunctionTool";
         this.Text = "pifunction Catalog Manager";
         this.Activated += new System.EventHandler(this.Form1_Activate);
         this.m_tabControl.ResumeLayout(false);
         this.tabPage1.ResumeLayout(false);
         this.tabPage2.ResumeLayout(false);
         this.tabPage3.ResumeLayout(false);
         this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The form does its real setup in Init, on its first Activated event, not in the
			// constructor.
			Application.Run(new FormFunctionTool());
		}

		// Init the dialog
		private void Init()
		{
			 // Redraws the form before the connection prompt and the slow loading steps below
			 // block the UI thread.
			 Refresh();					// make sure the form is redrawn
			if(m_bInitialized)			// do not init twice
				return;
			// Set before the try, so a failed setup is not retried on the next activation; the
			// catch disposes the form instead.
			m_bInitialized = true;
			try
			{					
				m_oleDbConnection = new OleDbConnection("Provider=PIOLEDB;Prompt=1;");
				m_oleDbConnection.Open();
				m_oleDbCommand = m_oleDbConnection.CreateCommand();
				// The order matters. FillDataTypes must run before anything calls
				// GetDataTypeString, InitFunctionsList must add columns before items are filled
				// in, and RefreshExistingFunctions matches views against m_xmlAvailableFunctions,
				// so that document must load first.
				FillDataTypes();
				FillNewFunctionTable();
				FillOldFunctions();
				InitFunctionsList(m_listAvailableFunctions);
				FillAvailableFunctions();
				InitFunctionsList(m_listExistingFunctions);
				RefreshExistingFunctions();
			} catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Error");
				Dispose();
			}
		}

		/// <summary>
		/// Adds the seven fixed columns, so items can hold a result and at most five argument
		/// types.
		/// </summary>
		private void InitFunctionsList(ListView lw)
		{
			lw.View = View.Details;
			lw.FullRowSelect = true;
			AddListViewHeader(lw, "Name", 100);
			// This overload leaves the width at the ColumnHeader default.
			AddListViewHeader(lw, "Result");
			AddListViewHeader(lw, "Arg1", 64);
			AddListViewHeader(lw, "Arg2", 64);
			AddListViewHeader(lw, "Arg3", 64);
			AddListViewHeader(lw, "Arg4", 64);
			AddListViewHeader(lw, "Arg5", 64);
		}

		private void AddListViewHeader(ListView lw, string strName, int iWidth)
		{
			ColumnHeader column;
			column = new ColumnHeader();
			column.Text = strName;
			column.Width = iWidth;
			lw.Columns.Add(column);
		}

		private void AddListViewHeader(ListView lw, string strName)
		{
			ColumnHeader column;
			column = new ColumnHeader();
			column.Text = strName;
			lw.Columns.Add(column);
		}

		private string GetDataTypeString(string strDataType)
		{
			// After FillDataTypes removes columns, the Types table keeps only TYPE_NAME and
			// DATA_TYPE, so item 0 is the type name. The code is spliced into the filter unquoted,
			// so it must be a numeric code; an unknown code yields an empty string.
			DataRow[] rows = m_dsDataTypes.Tables[TYPES_TABLE].Select("DATA_TYPE = " + strDataType);
			if(rows.Length > 0)
				return rows[0].ItemArray.GetValue(0).ToString();
			return "";
		}

		// load the new_function_table.xml
		private void FillNewFunctionTable()
		{
			m_xmlNewFunctionTable = new XmlDocument();
			m_xmlNewFunctionTable.Load (NEW_FUNCTION_TABLE_XML);
		}

		// load the old_functions.xml
		private void FillOldFunctions()
		{
			m_xmlOldFunctions = new XmlDocument();
			m_xmlOldFunctions.Load (OLD_FUNCTIONS_XML);
		}

		// Fills the data set with the list of OLEDB data types
		private void FillDataTypes()
		{
			// The two-element restriction array is all nulls, so every provider type is returned.
			DataTable tbl = m_oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object [2]);
			tbl.TableName = TYPES_TABLE;

			// remove unwanted columns
			tbl.Columns.Remove("COLUMN_SIZE");
			tbl.Columns.Remove("LITERAL_PREFIX");
			tbl.Columns.Remove("LITERAL_SUFFIX");
			tbl.Columns.Remove("CREATE_PARAMS");
			tbl.Columns.Remove("IS_NULLABLE");
			tbl.Columns.Remove("CASE_SENSITIVE");
			tbl.Columns.Remove("SEARCHABLE");
			tbl.Columns.Remove("UNSIGNED_ATTRIBUTE");
			tbl.Columns.Remove("FIXED_PREC_SCALE");
			tbl.Columns.Remove("AUTO_UNIQUE_VALUE");
			tbl.Columns.Remove("LOCAL_TYPE_NAME");
			tbl.Columns.Remove("MINIMUM_SCALE");
			tbl.Columns.Remove("MAXIMUM_SCALE");
			tbl.Columns.Remove("GUID");
			tbl.Columns.Remove("TYPELIB");
			tbl.Columns.Remove("VERSION");
			tbl.Columns.Remove("IS_LONG");
			tbl.Columns.Remove("BEST_MATCH");
			tbl.Columns.Remove("IS_FIXEDLENGTH");
			// The table is wrapped in a DataSet so that GetDataTypeString can find it by the
			// TYPES_TABLE name.
			m_dsDataTypes = new DataSet();
			m_dsDataTypes.Tables.Add (tbl);
		}

		// load the XML file and fill the avalable functions list
		private void FillAvailableFunctions()
		{
			m_xmlAvailableFunctions = new XmlDocument();
			m_xmlAvailableFunctions.Load (AVAILABLE_FUNCTIONS_XML);
			XmlNodeList functionList = m_xmlAvailableFunctions.SelectNodes("/DATA/FUNCTION");
			int		iCount = functionList.Count;
			int		iCurProgress = 0;
			foreach(XmlNode function in functionList)
			{
				ListViewItem item = new ListViewItem();
				string	strFunctionName = function.Attributes.GetNamedItem("name").Value;
				// The list shows the name that CreateFunction will actually query, while Tag keeps
				// the full XML name so that CreateNewFunctionFromList can find the node again.
				item.Text = GetCompatibleFunctionName(strFunctionName);
				item.Tag = strFunctionName;

				// Two passes put the result type in the first subitem and the arguments after it
				// in XML order, whatever position "result" has among the PARAMETER nodes.
				XmlNodeList parameterList = function.SelectNodes ("PARAMETER");
				// first the result
				foreach (XmlNode parameter in parameterList)
				{
					string strParamName = parameter.Attributes.GetNamedItem("name").Value;
					if(strParamName.ToLower() == "result")
					{
						string strDataTypeName = GetDataTypeString(parameter.Attributes.GetNamedItem("type").Value);
						item.SubItems.Add (strDataTypeName);
						break;
					}
				}
				// then the parameters
				foreach (XmlNode parameter in parameterList)
				{
					string strParamName = parameter.Attributes.GetNamedItem("name").Value;
					if(strParamName.ToLower() != "result")
					{
						string strDataTypeName = GetDataTypeString(parameter.Attributes.GetNamedItem("type").Value);
						string strNotNullable = parameter.Attributes.GetNamedItem("nullable").Value;
						// A nullable attribute with any value other than "0" shows the type in
						// square brackets. The same convention is used in
						// AddExistingFunctionListItem, CreateAllFunctions and GetFunctionName.
						if(strNotNullable != "0")
							strDataTypeName = "[" + strDataTypeName + "]";
						item.SubItems.Add (strDataTypeName);
					}
				}
				m_listAvailableFunctions.Items.Add (item);
				iCurProgress++;
				// The multiplication comes before the integer division so that small ratios don't
				// truncate to 0. For example, 3 of 7 gives 300/7 = 42.
				SetProgress(100 * iCurProgress / iCount);
			}
			SetProgress(100);

		}

		// get the name of the function which would be really created
		private string GetCompatibleFunctionName(string strName)
		{
			// check some special functions which can't be really renamed
			string strTemp;
			// Names starting with ATN2 or ATAN2 return just that prefix, so the trailing digit is
			// not stripped. For example, "ATAN2" stays "ATAN2".
			if(strName.Length >= 4)
			{
				strTemp = strName.Substring(0, 4);
				if(strTemp == "ATN2")
					return strTemp;
			}
			if(strName.Length >= 5)
			{
				strTemp = strName.Substring(0, 5);
				if(strTemp == "ATAN2")
					return strTemp;
			}

			// some functions can have duplicate names with different record name
			// snapXXX -> snap
			// averageXXX -> average
			// countXXX -> count
			// max2, min2, sum2, avg2, mod2, table2
			int iLength = 1;
			// Grows a suffix from the right until it no longer parses as a base-10 integer. For
			// "max2", "2" parses but "x2" does not, so iLength ends at 2 and is decremented to 1,
			// and the result is "max". If every character is a digit, Substring eventually gets a
			// negative start and throws, which ends the loop in the same way.
			while(true)
			{
				strTemp = strName.Substring(strName.Length - iLength, iLength);
				try 
				{
					Convert.ToInt32(strTemp, 10);
				} catch(Exception)
				{
					break;
				}
				iLength++;
			}
			iLength--;
			if(iLength > 0)
				strName = strName.Substring(0, strName.Length - iLength);
			return strName;
		}

		// load all the created functions
		private void RefreshExistingFunctions()
		{
			// Reads each view's name and stored Definition property from the module tables under
			// the pifunction Views path, sorted by name. The reader stays open while the schema
			// calls below use the same connection.
			m_oleDbCommand.CommandText = @"SELECT h.name, p.value FROM pimodule..pimoduleh h, pimodule..piproperty p WHERE h.path = '\%OSI\SQL\Catalogs\pifunction\Views\' AND p.name = 'Definition' AND p.moduleuid = h.uid ORDER BY h.name";
			OleDbDataReader reader = m_oleDbCommand.ExecuteReader();
			try
			{

			// After these removals the Arguments table keeps TABLE_NAME, COLUMN_NAME and
			// DATA_TYPE, in that order. AddExistingFunctionListItem relies on this when it reads
			// items 1 and 2.
			DataTable tblSchemaColumns = m_oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object [4] {"pifunction", null, null, null});
			tblSchemaColumns.TableName = ARGUMENTS_TABLE;
			tblSchemaColumns.Columns.Remove("TABLE_CATALOG");
			tblSchemaColumns.Columns.Remove("TABLE_SCHEMA");
			tblSchemaColumns.Columns.Remove("COLUMN_GUID");
			tblSchemaColumns.Columns.Remove("COLUMN_PROPID");
			tblSchemaColumns.Columns.Remove("ORDINAL_POSITION");
			tblSchemaColumns.Columns.Remove("COLUMN_HASDEFAULT");
			tblSchemaColumns.Columns.Remove("COLUMN_DEFAULT");
			tblSchemaColumns.Columns.Remove("COLUMN_FLAGS");
			tblSchemaColumns.Columns.Remove("IS_NULLABLE");
			tblSchemaColumns.Columns.Remove("TYPE_GUID");
			tblSchemaColumns.Columns.Remove("CHARACTER_MAXIMUM_LENGTH");
			tblSchemaColumns.Columns.Remove("CHARACTER_OCTET_LENGTH");
			tblSchemaColumns.Columns.Remove("NUMERIC_PRECISION");
			tblSchemaColumns.Columns.Remove("NUMERIC_SCALE");
			tblSchemaColumns.Columns.Remove("DATETIME_PRECISION");
			tblSchemaColumns.Columns.Remove("CHARACTER_SET_CATALOG");
			tblSchemaColumns.Columns.Remove("CHARACTER_SET_SCHEMA");
			tblSchemaColumns.Columns.Remove("CHARACTER_SET_NAME");
			tblSchemaColumns.Columns.Remove("COLLATION_CATALOG");
			tblSchemaColumns.Columns.Remove("COLLATION_SCHEMA");
			tblSchemaColumns.Columns.Remove("COLLATION_NAME");
			tblSchemaColumns.Columns.Remove("DOMAIN_CATALOG");
			tblSchemaColumns.Columns.Remove("DOMAIN_SCHEMA");
			tblSchemaColumns.Columns.Remove("DOMAIN_NAME");
			tblSchemaColumns.Columns.Remove("DESCRIPTION");

			m_listExistingFunctions.Items.Clear();
			DataTable tblSchemaViews = m_oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Views, new object [4] {"pifunction", null, null, null});
			// The progress total is the view count from the schema, while the loop advances once
			// per row the reader returns.
			int iCount = tblSchemaViews.Rows.Count;
			int	iCurProgress = 0;
			while(reader.Read())
			{
				AddExistingFunctionListItem(reader.GetString(0), reader.GetValue(1).ToString(), tblSchemaColumns);
				iCurProgress++;
				SetProgress(100 * iCurProgress / iCount);
			}
			} finally
			{
				// The reader is closed in finally so the shared command and connection can be used
				// again even when parsing a row throws.
				reader.Close();
			}
			SetProgress(100);
		}

		// add a new item to the list of existing functions
		private void AddExistingFunctionListItem(string strViewName, string strViewDefinition, DataTable tblSchemaColumns)
		{
			// find where the pifunction query begins
			int iPos = strViewDefinition.IndexOf(FUNCTION_VIEW_STRING);
			// IndexOf returns -1 when the text is absent. Any match in the first six characters is
			// also rejected, so such views are left out of the list.
			if(iPos < 6)			// not created by pifunctiontool
				return;
			iPos += FUNCTION_VIEW_STRING.Length;
			// parse the query and get the function name
			string strFunctionName = GetOriginalFunctionName(strViewDefinition.Substring(iPos, strViewDefinition.Length - iPos));
			if(strFunctionName.Length == 0)
				return;
			// get the schema info for this view
			ListViewItem item = new ListViewItem();
			item.Text = strViewName;
			// Single quotes in the view name are doubled so the DataTable filter literal stays
			// intact.
			DataRow[] rows = tblSchemaColumns.Select("TABLE_NAME = '" + item.Text.Replace("'", "''") + "'");
			if(rows == null)
				return;
			// first get the result
			foreach(DataRow row in rows)
			{
				string strParamName = row.ItemArray.GetValue(1).ToString();
				if(strParamName.ToLower() == "result")
				{
					string strDataTypeName = GetDataTypeString(row.ItemArray.GetValue(2).ToString());
					item.SubItems.Add (strDataTypeName);
					break;
				}
			}
			// Only the name text is present, meaning the view has no "result" column, so it is not
			// listed.
			if(item.SubItems.Count == 1)
				return;
			// now the parameters
			string[]	flColNames = new string[5];
			string[]	flColTypes = new string[5];
			int			i = 0;
			foreach(DataRow row in rows)
			{
				string strParamName = row.ItemArray.GetValue(1).ToString();
				if(strParamName.ToLower() != "result")
				{
					flColNames[i] = GetDataTypeString(row.ItemArray.GetValue(2).ToString());
					flColTypes[i] = row.ItemArray.GetValue(2).ToString();
					i++;
				}
			}
			// now we have to find a function from available
			// functions with the same parameters and the same order
			XmlNodeList functionList = m_xmlAvailableFunctions.SelectNodes(@"/DATA/FUNCTION[substring(@name, 1, " + strFunctionName.Length + ") = '" + strFunctionName + "']");
			foreach(XmlNode function in functionList)
			{
				XmlNodeList parameterList = function.SelectNodes ("PARAMETER");
				// The XML entry must have exactly one PARAMETER per argument column plus one for
				// the result.
				if(parameterList.Count != i + 1)			// there always should be a result
					continue;
				int iColCount = 0;
				foreach (XmlNode parameter in parameterList)
				{
					if(parameter.Attributes.GetNamedItem("name").Value != "result")
					{
						if(parameter.Attributes.GetNamedItem("type").Value != flColTypes[iColCount])
							break;
						iColCount++;
					}
				}
				// iColCount reaches i only if no type comparison broke out early, meaning every
				// argument type matched in order.
				if(iColCount == i)			// we have a match
				{
					iColCount = 0;
					foreach (XmlNode parameter in parameterList)
					{
						if(parameter.Attributes.GetNamedItem("name").Value != "result")
						{
							string strNotNullable = parameter.Attributes.GetNamedItem("nullable").Value;
							if(strNotNullable != "0")
								flColNames[iColCount] = "[" + flColNames[iColCount] + "]";
							iColCount++;
						}
					}
					break;
				}
			}
			// Unused slots stay null and are skipped, so the item gets as many Arg subitems as the
			// view has arguments.
			foreach(string strName in flColNames)
				if(strName != null)
					item.SubItems.Add(strName);
			m_listExistingFunctions.Items.Add (item);
		}

		private string GetOriginalFunctionName(string strFunctionString)
		{
			// Splitting on single quotes puts the first quoted token at index 1. For example, "
			// 'SNAP' AND x" gives "", "SNAP", " AND x". Without at least two quotes, the result is
			// an empty string.
			string[] flNames = strFunctionString.Split(@"'".ToCharArray());
			if(flNames.Length > 2)
				return flNames[1];
			return "";
		}

		private void CreateAllFunctions(XmlDocument xmlFunctions)
		{
			XmlNodeList functionList = xmlFunctions.SelectNodes("/DATA/FUNCTION");
			// Once the user asks to stop being asked, bDefaultOverride goes false and each later
			// duplicate reuses the bOverride and bSkip values from the last dialog.
			bool		bDefaultOverride = true;
			bool		bOverride = false;
			bool		bSkip = false;
			int			iCount = functionList.Count;
			int			iCurProgress = 0;
			int			iCreatedCount = 0;
			try
			{
				foreach(XmlNode function in functionList)
				{
					string strFunctionName = function.Attributes.GetNamedItem("name").Value;
					// New names are created without asking. Only names that already exist as views
					// reach the dialog.
					if(! FunctionExists(strFunctionName))
					{
						CreateFunction (strFunctionName, function.SelectNodes("PARAMETER"), false);
						iCreatedCount++;
					} else				// the function already exists
					{
						if(bDefaultOverride)
						{
							// get the signature of the function
							XmlNodeList nodeList = function.SelectNodes("PARAMETER");
							bOverride = false;
							bSkip = false;
							string strResult = "";
							string strArguments = "";
							foreach (XmlNode node in nodeList)
							{
								string strName = node.Attributes.GetNamedItem("name").Value;
								if(strName.ToLower() == "result")
								{
									strResult = GetDataTypeString(node.Attributes.GetNamedItem("type").Value);
									continue;
								}
								if(strArguments.Length > 0)
									strArguments += ", ";
								bool bNotNullable = node.Attributes.GetNamedItem("nullable").Value != "0";
								if(bNotNullable)
									strArguments += "[";
								strArguments += GetDataTypeString(node.Attributes.GetNamedItem("type").Value);
								if(bNotNullable)
									strArguments += "]";
							}
							// The dialog result is read as bit flags: 8 stops further prompts, 2
							// overwrites, 1 skips, and 4 cancels the whole run before the current
							// function is counted.
							int iButton = GetDuplicateNameAction(strFunctionName, strResult, strArguments);
							if((iButton & 8) != 0)
								bDefaultOverride = false;
							if((iButton & 2) != 0)
								bOverride = true;
							if((iButton & 1) != 0)
								bSkip = true;
							if((iButton & 4) != 0)
								break;
						}
						if(! bSkip)
						{
							CreateFunction (strFunctionName, function.SelectNodes("PARAMETER"), bOverride);
							iCreatedCount++;
						} else
							Log("Skipped " + strFunctionName);
					}
					iCurProgress++;
					SetProgress(100 * iCurProgress / iCount);
				}
			} catch(Exception)
			{
			}
			if(iCreatedCount > 0)
				RefreshExistingFunctions();
			// The skipped count is every function processed minus those created, so it includes
			// duplicates the user chose to skip.
			MessageBox.Show(iCreatedCount + " function view(s) created, " + (iCurProgress - iCreatedCount) + " function view(s) skipped.");
		}

		private int		GetDuplicateNameAction(string strName, string strResult, string strArguments)
		{
			// The shared dialog instance is reused for every duplicate and reconfigured before
			// each ShowDialog.
			m_formDuplicateName.SetParams(strName, strResult, strArguments);
			m_formDuplicateName.ShowDialog();
			return m_formDuplicateName.GetResult();
		}

		private void CreateFunction(string strName, XmlNodeList nodeList, bool bOverwrite)
		{
			// Double quotes in the view name are doubled so the quoted identifier stays intact.
			string strSQL = @"CREATE VIEW pifunction.." + @"""" + strName.Replace(@"""", @"""""") + @""" AS SELECT ";
			string strParamClause = "";
			int iParCount = 0;
			foreach(XmlNode parameter in nodeList)
			{
				if(strParamClause.Length == 0)
				{
					// The WHERE clause uses the name of the parent FUNCTION node after
					// GetCompatibleFunctionName strips it. For example, "max2" queries funcname
					// 'MAX' once uppercased below.
					strParamClause = parameter.ParentNode.Attributes.GetNamedItem("name").Value;
					strParamClause = GetCompatibleFunctionName(strParamClause);
				}
				string strParamname = parameter.Attributes.GetNamedItem("name").Value;
				string strType = parameter.Attributes.GetNamedItem("type").Value;
				// Each select-list expression is looked up by parameter name and type code in the
				// new-function-table XML, and the parameter name becomes the column alias. A
				// "result" parameter therefore looks under /DATA/result.
				XmlNode typeNode = m_xmlNewFunctionTable.SelectSingleNode("/DATA/" + strParamname + "/PARAMETER[@type='" + strType + "']");
				if(iParCount > 0)
					strSQL += ", ";
				strSQL += typeNode.Attributes.GetNamedItem("name").Value + " " + strParamname;
				iParCount++;
			}
			try 
			{
				// The existing view is dropped first because CREATE VIEW fails while the name is
				// still taken.
				if(bOverwrite)
					DropFunction(strName);
				ExecuteNonQuery (strSQL + " FROM pifunction..pifunction WHERE funcname = '" + strParamClause.ToUpper().Replace("'", "''") + "'");
				Log("Created " + strName);
			} catch(Exception ex)
			{
				MessageBox.Show("Error Creating " + strName + " - " + ex.Message, "Error");
				Log("Error Creating " + strName + " - " + ex.Message);
				// The "Reported" flag tells CreateNewFunctionFromList not to show and log the same
				// error a second time.
				ex.Data["Reported"] = true;
				throw ex;
			}
		}

		// creates a new function from a xml node
		private bool CreateNewFunction(XmlNodeList nodeList)
		{
			// get the function name
			string strFunctionName = "";
			bool bOverwrite = false;
			// Keeps asking for a name until it is new or the user agrees to overwrite. Declining
			// the overwrite reopens the name dialog, and an empty name cancels with false.
			while(true)
			{
				strFunctionName = GetFunctionName(nodeList);
				if(strFunctionName.Length == 0)
					return false;
				// check if the function already exists
				if(FunctionExists(strFunctionName))
				{
					if(! ConfirmOverwrite())
						continue;
					bOverwrite = true;
				}
				break;
			}
			CreateFunction(strFunctionName, nodeList, bOverwrite);
			return true;
		}

		// creates new functions from the list selection
		private void CreateNewFunctionFromList()
		{
			int iCount = m_listAvailableFunctions.SelectedItems.Count;
			int iCurProgress = 0;
			try
			{
				foreach (ListViewItem item in m_listAvailableFunctions.SelectedItems)
				{
					// Tag holds the full XML name, not the displayed compatible name, so the XPath
					// finds the exact FUNCTION node.
					string strFunctionNode = item.Tag.ToString();
					
					XmlNodeList nodeList = m_xmlAvailableFunctions.SelectNodes("/DATA/FUNCTION[@name='" + strFunctionNode + "']/PARAMETER");
					// A false return means the user cancelled the name dialog, which stops the
					// remaining selections.
					if(! CreateNewFunction(nodeList))
						break;
					iCurProgress++;
					SetProgress(100 * iCurProgress / iCount);
				}
			}catch(Exception ex)
			{
				if(!ex.Data.Contains("Reported"))
				{
					Log(ex.Message);
					MessageBox.Show(ex.Message, "Error");
				}
			}
			// iCurProgress counts the views created before a cancel or error, so the list is
			// refreshed and the count is reported only for what actually ran.
			if(iCurProgress > 0)
				RefreshExistingFunctions();
			MessageBox.Show("Created " + iCurProgress + " function view(s).");
		}

		// deletes the selected functions
		private void DeleteFunctionFromList()
		{
			int iCurProgress = 0;
			int iCount = m_listExistingFunctions.SelectedItems.Count;
			foreach (ListViewItem item in m_listExistingFunctions.SelectedItems)
			{
				// The item text is the view name as listed by RefreshExistingFunctions. Errors are
				// not caught here, so a failing drop skips the refresh and the summary.
				DropFunction(item.Text);
				iCurProgress++;
				SetProgress(100 * iCurProgress / iCount);
			}
			RefreshExistingFunctions();
			MessageBox.Show("Dropped " + iCurProgress + " function view(s).");
		}

		// gets the function name from the user
		private string GetFunctionName(XmlNodeList nodeList)
		{

			string strName = "";
			string strResult = "";
			string strArguments = "";
			foreach (XmlNode parameter in nodeList)
			{
				// get the function name
				if(strName.Length == 0)
					strName = parameter.ParentNode.Attributes.GetNamedItem("name").Value;

				// get the type name
				string strTypeName = parameter.Attributes.GetNamedItem("name").Value;
				string strDataTypeName = GetDataTypeString(parameter.Attributes.GetNamedItem("type").Value);
				if(strTypeName.ToLower() == "result")
				{
					strResult = strDataTypeName;
					continue;
				}
				if(strArguments.Length > 0)
					strArguments += ", ";
				bool bNotNullable = parameter.Attributes.GetNamedItem("nullable").Value != "0";
				if(bNotNullable)
					strArguments += "[";
				strArguments += strDataTypeName;
				if(bNotNullable)
					strArguments += "]";
				
			}

			// ask for a name
			m_formFunctionName.SetParams(strName, strResult, strArguments);
			m_formFunctionName.ShowDialog();

			return m_formFunctionName.GetName();
		}

		// checks if the function exists as a view
		private bool FunctionExists(string strName)
		{
			// The pifunction table's own name always counts as taken, so no view can be created
			// with it.
			if(strName == "pifunction")
				return true;
			// The restrictions limit the Views schema to the pifunction catalog and this exact
			// table name.
			DataTable tbl = m_oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Views, new object [4] {"pifunction", null, strName, null});
			return (tbl.Rows.Count > 0);
		}

		// ask if the user wants to overwrite an existing view
		private bool ConfirmOverwrite()
		{
			DialogResult result = MessageBox.Show("A function view with this name already exists. Overwrite?", "Duplicit Function View", MessageBoxButtons.YesNo);
			return result == DialogResult.Yes;
		}

		// drops the view
		private void DropFunction(string strName)
		{
			ExecuteNonQuery (@"DROP VIEW pifunction.." + @"""" + strName.Replace(@"""", @"""""") + @"""");
			Log("Dropped " + strName);
		}

		/// <summary>
		/// Every statement goes through the single shared command, so this must not run while a
		/// reader from RefreshExistingFunctions is open on it.
		/// </summary>
		private void ExecuteNonQuery(string strSQL)
		{
			m_oleDbCommand.CommandText = strSQL;
			m_oleDbCommand.ExecuteNonQuery();
		}

		// writes the text to the log list box
		private void Log(string strText)
		{
			m_lstLog.Items.Add (strText);
		}

		// sets the progress bar value
		private void SetProgress(int i)
		{
			// The work runs on the UI thread, so the bar and cursor only change when the
			// percentage moves. Reaching 100 restores the default cursor and empties the bar for
			// the next operation.
			if(m_iProgress != i)
			{
				m_iProgress = i;
				m_progressBar.Value = i;
				if(i < 100)
				{
					Cursor = Cursors.WaitCursor;
				}
				else
				{
					Cursor = Cursors.Default;
					m_progressBar.Value = 0;
				}
			}
			// Gives up the rest of the time slice between steps of the long-running loops.
			Thread.Sleep(0);
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Activated fires each time the window regains focus, and Init's flag makes only the first
		/// call do anything.
		/// </summary>
		private void Form1_Activate(object sender, System.EventArgs e)
		{
			Init();
		}

		private void m_btnRefreshExisting_Click(object sender, System.EventArgs e)
		{
			RefreshExistingFunctions();
		}

		/// <summary>
		/// Reloads the existing-views list in the same way as the Refresh button.
		/// </summary>
		private void m_chkShowAllExistingViews_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshExistingFunctions();
		}

		private void m_btnCreateAllOld_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show("Create all ver. 2.0 compatible functions?", "Create Functions", MessageBoxButtons.YesNo);
			if(result != DialogResult.Yes)
				return;
			// Uses the same bulk path as Create All Available but reads the functions from the
			// document loaded by FillOldFunctions.
			CreateAllFunctions(m_xmlOldFunctions);
		}

		private void m_btnCreateNew_Click(object sender, System.EventArgs e)
		{
			CreateNewFunctionFromList();
		}

		private void m_btnCreateAllNew_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show("Create all available functions?", "Create Functions", MessageBoxButtons.YesNo);
			if(result != DialogResult.Yes)
				return;
			CreateAllFunctions(m_xmlAvailableFunctions);
		}

		private void m_btnClear_Click(object sender, System.EventArgs e)
		{
			m_lstLog.Items.Clear();
		}

		private void m_btnSave_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dlgSave = new SaveFileDialog();
			dlgSave.DefaultExt = "log";
			dlgSave.ShowDialog();
			// FileName stays empty when the dialog is cancelled, so nothing is written. Otherwise
			// any existing file is overwritten, not appended to.
			if(dlgSave.FileName.Length > 0)			
			{
				StreamWriter wrt = new StreamWriter(dlgSave.FileName, false);
				foreach(string strText in m_lstLog.Items)
				{
					wrt.WriteLine(strText);
				}
				wrt.Close();
			}
		}

		private void m_btnDelete_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show("Delete selected function view(s)?", "Delete", MessageBoxButtons.YesNo);
			if(result != DialogResult.Yes)
				return;
			DeleteFunctionFromList();
		}

		private void m_tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 2 is the Log tab. Selecting the last entry scrolls the newest message into
			// view.
			if(m_tabControl.SelectedIndex == 2 && m_lstLog.Items.Count > 0)
			{
				m_lstLog.SelectedIndex = m_lstLog.Items.Count - 1;
			}
		}

	}
}
