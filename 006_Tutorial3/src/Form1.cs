/*
 * Runs SQL queries through an OLE DB provider, loads the results into a shared DataSet, links the
 * two result tables, and round-trips the data through an XML file so that edits can be written
 * back. The Connect handler only builds the connection object, and the two Fill handlers then use
 * it to load Table1 and Table2 into dsPI. Show Relation links the tables on their Tag columns and
 * binds the set to the first grid, and Write to XML saves the set together with its schema. Load
 * from XML reads that file into a separate DataSet shown in the second grid. Show Changes lists
 * that set's Table1 edits, and Apply Changes sends them back through a command builder.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

namespace Tutorial3
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox _strPassword;

		internal virtual System.Windows.Forms.TextBox strPassword
		{
			get
			{
				return _strPassword;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_strPassword = value;
			}
		}

		private System.Windows.Forms.Button _Button5;

		internal virtual System.Windows.Forms.Button Button5
		{
			get
			{
				return _Button5;
			}
			// InitializeComponent assigns each button through this property, so the setter is
			// where the Click handler gets wired. Detaching from the old button first stops a
			// replaced button from still running Button5_Click.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Button5 != null)
					_Button5.Click -= new EventHandler(Button5_Click);
				_Button5 = value;
				if (_Button5 != null)
					_Button5.Click += new EventHandler(Button5_Click);
			}
		}

		private System.Windows.Forms.TextBox _strUser;

		internal virtual System.Windows.Forms.TextBox strUser
		{
			get
			{
				return _strUser;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_strUser = value;
			}
		}

		private System.Windows.Forms.DataGrid _DataGrid1;

		internal virtual System.Windows.Forms.DataGrid DataGrid1
		{
			get
			{
				return _DataGrid1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DataGrid1 = value;
			}
		}

		private System.Windows.Forms.Button _Button3;

		internal virtual System.Windows.Forms.Button Button3
		{
			get
			{
				return _Button3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Button3 != null)
					_Button3.Click -= new EventHandler(Button3_Click);
				_Button3 = value;
				if (_Button3 != null)
					_Button3.Click += new EventHandler(Button3_Click);
			}
		}

		private System.Windows.Forms.TextBox _TextBox5;

		internal virtual System.Windows.Forms.TextBox TextBox5
		{
			get
			{
				return _TextBox5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TextBox5 = value;
			}
		}

		private System.Windows.Forms.Button _Button2;

		internal virtual System.Windows.Forms.Button Button2
		{
			get
			{
				return _Button2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Button2 != null)
					_Button2.Click -= new EventHandler(Button2_Click);
				_Button2 = value;
				if (_Button2 != null)
					_Button2.Click += new EventHandler(Button2_Click);
			}
		}

		private System.Windows.Forms.TextBox _TextBox4;

		internal virtual System.Windows.Forms.TextBox TextBox4
		{
			get
			{
				return _TextBox4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TextBox4 = value;
			}
		}

		private System.Windows.Forms.Button _Button1;

		internal virtual System.Windows.Forms.Button Button1
		{
			get
			{
				return _Button1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Button1 != null)
					_Button1.Click -= new EventHandler(Button1_Click);
				_Button1 = value;
				if (_Button1 != null)
					_Button1.Click += new EventHandler(Button1_Click);
			}
		}

		private System.Windows.Forms.Label _Label3;

		internal virtual System.Windows.Forms.Label Label3
		{
			get
			{
				return _Label3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label3 = value;
			}
		}

		private System.Windows.Forms.Label _Label2;

		internal virtual System.Windows.Forms.Label Label2
		{
			get
			{
				return _Label2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label2 = value;
			}
		}

		private System.Windows.Forms.Label _Label1;

		internal virtual System.Windows.Forms.Label Label1
		{
			get
			{
				return _Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}

		private System.Windows.Forms.TextBox _strServer;

		internal virtual System.Windows.Forms.TextBox strServer
		{
			get
			{
				return _strServer;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_strServer = value;
			}
		}

		private System.Windows.Forms.Button _Button8;

		internal virtual System.Windows.Forms.Button Button8
		{
			get
			{
				return _Button8;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Button8 != null)
					_Button8.Click -= new EventHandler(Button8_Click);
				_Button8 = value;
				if (_Button8 != null)
					_Button8.Click += new EventHandler(Button8_Click);
			}
		}

		private System.Windows.Forms.DataGrid _DataGrid3;

		internal virtual System.Windows.Forms.DataGrid DataGrid3
		{
			get
			{
				return _DataGrid3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DataGrid3 = value;
			}
		}

		private System.Windows.Forms.DataGrid _DataGrid2;

		internal virtual System.Windows.Forms.DataGrid DataGrid2
		{
			get
			{
				return _DataGrid2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DataGrid2 = value;
			}
		}

		private System.Windows.Forms.Button _Button6;

		internal virtual System.Windows.Forms.Button Button6
		{
			get
			{
				return _Button6;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Button6 != null)
					_Button6.Click -= new EventHandler(Button6_Click);
				_Button6 = value;
				if (_Button6 != null)
					_Button6.Click += new EventHandler(Button6_Click);
			}
		}

		private System.Windows.Forms.Button _Button4;

		internal virtual System.Windows.Forms.Button Button4
		{
			get
			{
				return _Button4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Button4 != null)
					_Button4.Click -= new EventHandler(Button4_Click);
				_Button4 = value;
				if (_Button4 != null)
					_Button4.Click += new EventHandler(Button4_Click);
			}
		}

		private System.Windows.Forms.Button _Button7;

		internal virtual System.Windows.Forms.Button Button7
		{
			get
			{
				return _Button7;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_Button7 != null)
					_Button7.Click -= new EventHandler(Button7_Click);
				_Button7 = value;
				if (_Button7 != null)
					_Button7.Click += new EventHandler(Button7_Click);
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		// -------------------------------------------------------------------------------
		// To connect to the PI OLEDB Provider we are going to need 2 OleDBDataAdapters 
		// and a dataset. We'll also need a connect capability for the OLEDB dAta Adapter.
		// It's possible that we could share one data adapter, but it's safer to keep
		// two data adapters, since the SQL query could change the dataset structure
		// -------------------------------------------------------------------------------
		System.Data.OleDb.OleDbConnection OleDbConPI;
		/// <summary>
		/// Each Fill click replaces these adapters with new ones built from the current query text,
		/// so they hold no state across clicks.
		/// </summary>
		System.Data.OleDb.OleDbDataAdapter daPI1;
		System.Data.OleDb.OleDbDataAdapter daPI2;
		/// <summary>
		/// Shared by the Fill, relation and XML-write handlers; each table keeps its rows from
		/// earlier clicks until it is refilled.
		/// </summary>
		System.Data.DataSet dsPI = new System.Data.DataSet();

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for clipboard, drag-and-drop and common
		/// dialogs.
		/// </summary>
		[STAThread]
		public static void Main() 
		{
			Application.Run(new Form1());
		}

		public Form1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.strServer = new System.Windows.Forms.TextBox();
			this.strUser = new System.Windows.Forms.TextBox();
			this.strPassword = new System.Windows.Forms.TextBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Button1 = new System.Windows.Forms.Button();
			this.TextBox4 = new System.Windows.Forms.TextBox();
			this.Button2 = new System.Windows.Forms.Button();
			this.TextBox5 = new System.Windows.Forms.TextBox();
			this.Button3 = new System.Windows.Forms.Button();
			this.DataGrid1 = new System.Windows.Forms.DataGrid();
			this.Button4 = new System.Windows.Forms.Button();
			this.Button5 = new System.Windows.Forms.Button();
			this.DataGrid2 = new System.Windows.Forms.DataGrid();
			this.Button6 = new System.Windows.Forms.Button();
			this.Button7 = new System.Windows.Forms.Button();
			this.DataGrid3 = new System.Windows.Forms.DataGrid();
			this.Button8 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.DataGrid1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataGrid2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataGrid3)).BeginInit();
			this.SuspendLayout();
			// 
			// strServer
			// 
			this.strServer.Location = new System.Drawing.Point(19, 55);
			this.strServer.Name = "strServer";
			this.strServer.Size = new System.Drawing.Size(135, 22);
			this.strServer.TabIndex = 0;
			this.strServer.Text = "localhost";
			// 
			// strUser
			// 
			this.strUser.Location = new System.Drawing.Point(173, 55);
			this.strUser.Name = "strUser";
			this.strUser.Size = new System.Drawing.Size(134, 22);
			this.strUser.TabIndex = 1;
			this.strUser.Text = "piadmin";
			// 
			// strPassword
			// 
			this.strPassword.Location = new System.Drawing.Point(326, 55);
			this.strPassword.Name = "strPassword";
			this.strPassword.Size = new System.Drawing.Size(135, 22);
			this.strPassword.TabIndex = 2;
			this.strPassword.Text = "";
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(19, 18);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(135, 28);
			this.Label1.TabIndex = 3;
			this.Label1.Text = "PI Server";
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(173, 18);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(134, 28);
			this.Label2.TabIndex = 4;
			this.Label2.Text = "User Name";
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(326, 18);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(135, 28);
			this.Label3.TabIndex = 5;
			this.Label3.Text = "Password";
			// 
			// Button1
			// 
			this.Button1.Location = new System.Drawing.Point(499, 55);
			this.Button1.Name = "Button1";
			this.Button1.Size = new System.Drawing.Size(163, 28);
			this.Button1.TabIndex = 6;
			this.Button1.Text = "Connect";
			// 
			// TextBox4
			// 
			this.TextBox4.Location = new System.Drawing.Point(19, 102);
			this.TextBox4.Name = "TextBox4";
			this.TextBox4.Size = new System.Drawing.Size(837, 22);
			this.TextBox4.TabIndex = 7;
			this.TextBox4.Text = "select tag, descriptor from classic where tag like \'sinus%\'";
			// 
			// Button2
			// 
			this.Button2.Location = new System.Drawing.Point(19, 138);
			this.Button2.Name = "Button2";
			this.Button2.Size = new System.Drawing.Size(163, 28);
			this.Button2.TabIndex = 8;
			this.Button2.Text = "Fill DS1";
			// 
			// TextBox5
			// 
			this.TextBox5.Location = new System.Drawing.Point(16, 184);
			this.TextBox5.Name = "TextBox5";
			this.TextBox5.Size = new System.Drawing.Size(837, 22);
			this.TextBox5.TabIndex = 9;
			this.TextBox5.Text = "select tag, time, value from pisnapshot where value IS NOT NULL and tag like \'si" +
				"nus%\'";
			// 
			// Button3
			// 
			this.Button3.Location = new System.Drawing.Point(19, 216);
			this.Button3.Name = "Button3";
			this.Button3.Size = new System.Drawing.Size(163, 28);
			this.Button3.TabIndex = 10;
			this.Button3.Text = "Fill DS2";
			// 
			// DataGrid1
			// 
			this.DataGrid1.DataMember = "";
			this.DataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.DataGrid1.Location = new System.Drawing.Point(19, 256);
			this.DataGrid1.Name = "DataGrid1";
			this.DataGrid1.Size = new System.Drawing.Size(837, 160);
			this.DataGrid1.TabIndex = 11;
			// 
			// Button4
			// 
			this.Button4.Location = new System.Drawing.Point(19, 425);
			this.Button4.Name = "Button4";
			this.Button4.Size = new System.Drawing.Size(173, 37);
			this.Button4.TabIndex = 12;
			this.Button4.Text = "Show Relation";
			// 
			// Button5
			// 
			this.Button5.Location = new System.Drawing.Point(211, 425);
			this.Button5.Name = "Button5";
			this.Button5.Size = new System.Drawing.Size(202, 37);
			this.Button5.TabIndex = 13;
			this.Button5.Text = "Write to XML";
			// 
			// DataGrid2
			// 
			this.DataGrid2.DataMember = "";
			this.DataGrid2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.DataGrid2.Location = new System.Drawing.Point(16, 480);
			this.DataGrid2.Name = "DataGrid2";
			this.DataGrid2.Size = new System.Drawing.Size(837, 160);
			this.DataGrid2.TabIndex = 14;
			// 
			// Button6
			// 
			this.Button6.Location = new System.Drawing.Point(16, 648);
			this.Button6.Name = "Button6";
			this.Button6.Size = new System.Drawing.Size(173, 37);
			this.Button6.TabIndex = 15;
			this.Button6.Text = "Load from XML";
			// 
			// Button7
			// 
			this.Button7.Location = new System.Drawing.Point(208, 648);
			this.Button7.Name = "Button7";
			this.Button7.Size = new System.Drawing.Size(202, 37);
			this.Button7.TabIndex = 16;
			this.Button7.Text = "Show Changes (Table1)";
			// 
			// DataGrid3
			// 
			this.DataGrid3.DataMember = "";
			this.DataGrid3.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.DataGrid3.Location = new System.Drawing.Point(16, 704);
			this.DataGrid3.Name = "DataGrid3";
			this.DataGrid3.Size = new System.Drawing.Size(837, 160);
			this.DataGrid3.TabIndex = 17;
			// 
			// Button8
			// 
			this.Button8.Location = new System.Drawing.Point(16, 872);
			this.Button8.Name = "Button8";
			this.Button8.Size = new System.Drawing.Size(202, 37);
			this.Button8.TabIndex = 18;
			this.Button8.Text = "Apply Changes (Table1)";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(872, 948);
			this.Controls.Add(this.Button8);
			this.Controls.Add(this.DataGrid3);
			this.Controls.Add(this.Button7);
			this.Controls.Add(this.Button6);
			this.Controls.Add(this.DataGrid2);
			this.Controls.Add(this.Button5);
			this.Controls.Add(this.Button4);
			this.Controls.Add(this.DataGrid1);
			this.Controls.Add(this.Button3);
			this.Controls.Add(this.TextBox5);
			this.Controls.Add(this.TextBox4);
			this.Controls.Add(this.strPassword);
			this.Controls.Add(this.strUser);
			this.Controls.Add(this.strServer);
			this.Controls.Add(this.Button2);
			this.Controls.Add(this.Button1);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Name = "Form1";
			this.Text = "Form1";
			((System.ComponentModel.ISupportInitialize)(this.DataGrid1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataGrid2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataGrid3)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		// -------------------------------------------------------------------------------
		// The connect button creates the OleDBConnection object. NOTICE: The connection
		// string includes the log file location. This is where the provider will log
		// additional information about the connection and failures
		// -------------------------------------------------------------------------------
		private void Button1_Click(object sender, System.EventArgs e)
		{
			OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder();
			csb.Provider = "PIOLEDB";
			csb.DataSource = strServer.Text;
			csb["User ID"] = strUser.Text;
			csb["Password"] = strPassword.Text;
			csb["Log File"] = "c:\\temp\\Tutorial3.log";
			// Creating the connection does not open it. Fill opens a closed connection and closes
			// it again afterwards, so the server is first contacted on a Fill click. Both Fill
			// handlers need this click first, because they pass OleDbConPI to their adapters.
			OleDbConPI = new System.Data.OleDb.OleDbConnection(csb.ConnectionString);
		}

		// -------------------------------------------------------------------------------
		// Fill the first datased using the SQL query from the text box
		// -------------------------------------------------------------------------------
		private void Button2_Click(object sender, System.EventArgs e)
		{
			daPI1 = new System.Data.OleDb.OleDbDataAdapter (TextBox4.Text, OleDbConPI);
			// On the first click Table1 does not exist yet, so no key is set and Fill creates the
			// table. On later clicks the Tag key lets Fill update matching rows instead of
			// appending them. For example, refilling with three tags keeps three rows instead of
			// growing to six.
			if (dsPI.Tables["Table1"] != null && dsPI.Tables["Table1"].Columns["Tag"] != null)
				dsPI.Tables["Table1"].PrimaryKey = new DataColumn[] { dsPI.Tables["Table1"].Columns["Tag"] };
			daPI1.Fill(dsPI, "Table1");
		}

		// -------------------------------------------------------------------------------
		// Fill the second datase using the SQL query from the text box
		// -------------------------------------------------------------------------------
		private void Button3_Click(object sender, System.EventArgs e)
		{
			daPI2 = new System.Data.OleDb.OleDbDataAdapter(TextBox5.Text, OleDbConPI);
			// Table2 has no primary key, so each extra click appends a second copy of every row.
			daPI2.Fill(dsPI, "Table2");
		}

		// -------------------------------------------------------------------------------
		// Both datasets are filled in. So create a data relation and  bind the data
		// grid on the dataset. Notice that the relation is set to work on tag column of
		// both data tables. The datagrid knows how to handle "one to (possibly) many"
		// relationship, and displays second table as child table of the first table
		// -------------------------------------------------------------------------------
		private void Button4_Click(object sender, System.EventArgs e)
		{
			DataColumn dc1, dc2;
		
			dc1 = dsPI.Tables["Table1"].Columns["Tag"];
			dc2 = dsPI.Tables["Table2"].Columns["Tag"];
			// Adding the same relation name twice would throw, so a repeated click reuses the
			// relation created by the first one.
			if (!dsPI.Relations.Contains("Snapshot Value"))
			{
				// By default the relation also adds a unique constraint on Table1.Tag and a
				// foreign key on Table2.Tag. Both tables must already be filled, and a Table2 tag
				// with no matching Table1 row makes Add throw.
				DataRelation dr = new DataRelation("Snapshot Value", dc1, dc2);
				dsPI.Relations.Add(dr);
			}

			// Bound to the whole DataSet, the grid first lists its tables; from each Table1 row it
			// can follow the relation to that tag's Table2 rows.
			DataGrid1.DataSource = dsPI;
		}

		// -------------------------------------------------------------------------------
		// Write the contents of the dataset with relation to XML file
		// -------------------------------------------------------------------------------
		private void Button5_Click(object sender, System.EventArgs e)
		{
			// Writing the schema inline keeps the column types, the key and the relation. Button6
			// relies on this to rebuild the same tables from the file alone.
			dsPI.WriteXml("C:\\temp\\DataSet.xml", XmlWriteMode.WriteSchema);
		}

		// -------------------------------------------------------------------------------
		// Read the contents of the dataset with relation from XML file. Note, reading 
		// the file will change the AcceptChanges statud of the dataset, so we need to 
		// clear it. 
		// -------------------------------------------------------------------------------
		private void Button6_Click(object sender, System.EventArgs e)
		{
			DataSet dsPIX = new System.Data.DataSet();

			dsPIX.ReadXml("C:\\temp\\DataSet.xml");
			// ReadXml marks every loaded row as Added. AcceptChanges sets them to Unchanged, so
			// that GetChanges and Update in Button7 and Button8 see only edits made afterwards in
			// DataGrid2.
			dsPIX.AcceptChanges();
			DataGrid2.DataSource = dsPIX;
		}
		
		private void Button7_Click(object sender, System.EventArgs e)
		{
			// The cast needs Button6 to have run first, since only that handler sets DataGrid2's
			// source.
			DataSet temp = (DataSet) DataGrid2.DataSource;
			// GetChanges returns a new table holding only rows added, modified or deleted since
			// the AcceptChanges in Button6. It returns null when there are none, which leaves
			// DataGrid3 empty.
			DataTable ds = temp.Tables["Table1"].GetChanges();

			DataGrid3.DataSource = ds;
		}

		private void Button8_Click(object sender, System.EventArgs e)
		{
			OleDbCommandBuilder cbPI;
			// A new adapter with the same select text as Table1's fill, so the command builder
			// derives commands for the same columns.
			OleDbDataAdapter daPI = new OleDbDataAdapter (TextBox4.Text, OleDbConPI);

			// The builder supplies INSERT, UPDATE and DELETE commands from the select's metadata
			// when Update runs. UPDATE and DELETE need the query to return a key column.
			cbPI = new OleDbCommandBuilder(daPI);
			DataSet temp = (DataSet) DataGrid2.DataSource;
			// Update runs one command per changed Table1 row in the XML-loaded set, not in dsPI.
			// With the default settings each row that succeeds is accepted and becomes Unchanged,
			// so a second click sends nothing for those rows.
			daPI.Update(temp, "Table1"); 
		}
	}
}
