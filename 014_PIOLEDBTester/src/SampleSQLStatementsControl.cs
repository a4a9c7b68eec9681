/*
 * Browses sample SQL statements read from SampleStatements.txt in the application folder, with
 * categories in one list box and the chosen category's statements in another. The file is parsed
 * each time the control becomes visible, and both lists are emptied when it is hidden. Selecting a
 * category fills the statement list and selects its first entry; selecting a statement shows its
 * description and sets Stmt, which raises SQLStmtChanged for the host. The next and previous
 * buttons step through statements, crossing into adjacent categories and wrapping at either end.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.ComponentModel;

namespace PIOLEDBTester
{
    public partial class SampleSQLStatementsControl : UserControl
    {
        private String stmt;

        #region Event Notification for ModelState Changed
        public event PropertyChangedEventHandler SQLStmtChanged;

        /// <summary>
        /// call in every ModelStat sensitive
        /// code (e.g. setter of value property)
        /// </summary>
        private void NotifySQLStmtChanged(string info)
        {
            if (SQLStmtChanged != null)
                SQLStmtChanged(this,
                    new PropertyChangedEventArgs(info));
        }
        #endregion

        public String Stmt
        {
            get { return stmt; }
            private set
            {
                // Only a different value raises SQLStmtChanged, and the new text is passed as the
                // event's property name.
                if (value != stmt)
                {
                    stmt = value;
                    if (SQLStmtChanged != null)
                        NotifySQLStmtChanged(stmt);
                }
            }
        }

        public SampleSQLStatementsControl()
        {
            InitializeComponent();
        }

        private void groupBoxSampleSQLStatements_Resize(object sender, EventArgs e)
        {
            try
            {
                // Splits the width into two equal lists, using the category list's left offset as
                // the margin at both sides and between them; at width 480 with Left 10 each list
                // is (480-30)/2 = 225 wide and the statement list starts at 480-225-10 = 245.
                this.listBoxSampleStmtCategories.Width = (this.groupBoxSampleSQLStatements.Width -
                    this.listBoxSampleStmtCategories.Left * 3) / 2;
                this.listBoxSampleStmts.Width = this.listBoxSampleStmtCategories.Width;
                this.listBoxSampleStmts.Left = this.groupBoxSampleSQLStatements.Width -
                    this.listBoxSampleStmts.Width - this.listBoxSampleStmtCategories.Left;
                this.listBoxSampleStmts.Height = this.listBoxSampleStmtCategories.Height;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void SampleSQLStatementsControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.DesignMode) return;
            try
            {
                if (this.Visible)
                {
                    // File layout: a category name line, then statements; each statement is one or
                    // more lines ended by a line that is exactly "{", followed by description
                    // lines ended by a line that is exactly "}". Blank lines end a category, and
                    // the next non-blank line names the next one.
                    StreamReader input = new StreamReader(Application.StartupPath + "\\SampleStatements.txt");
                    SQLStmtCategory category = new SQLStmtCategory();
                    SQLStmt stmt = new SQLStmt();

                    while (!input.EndOfStream)
                    {
                        String line = input.ReadLine();

                        // A blank line, or the first line while the category has no name, starts a
                        // category: blank lines are skipped, the finished category is kept only if
                        // it holds statements, and the next line becomes the new name.
                        if (line == "" || category.Name == null)
                        {
                            while (line == "")
                                line = input.ReadLine();
                            if (category.Stmts.Count > 0)
                            {
                                this.listBoxSampleStmtCategories.Items.Add(category);
                                category = new SQLStmtCategory();
                            }
                            category.Name = line;
                        }
                        else
                        {
                            // Any other line opens a statement; lines are joined with CRLF until
                            // "{", so multi-line SQL keeps its line breaks in the editor.
                            stmt.Stmt = line;
                            while (!input.EndOfStream)
                            {
                                line = input.ReadLine();
                                if (line == "{")
                                    break;
                                stmt.Stmt += "\r\n" + line;
                            }
                            while (!input.EndOfStream)
                            {
                                line = input.ReadLine();
                                if (line == "}")
                                    break;
                                // Description is null until its first line arrives, so that line
                                // is stored without a leading CRLF.
                                stmt.Description += stmt.Description == null ? line : "\r\n" + line;
                            }
                            category.Stmts.Add(stmt);
                            // A new SQLStmt is needed for each entry because the category list
                            // holds a reference to the one just added.
                            stmt = new SQLStmt();
                        }
                    }
                    input.Close();
                    // The category still open at end of file is added here.
                    if (category.Stmts.Count > 0)
                        this.listBoxSampleStmtCategories.Items.Add(category);
                    // Selecting the first category runs its SelectedIndexChanged handler, which
                    // fills the statement list and in turn selects and publishes the first
                    // statement.
                    if (this.listBoxSampleStmtCategories.Items.Count > 0)
                        this.listBoxSampleStmtCategories.SelectedIndex = 0;
                }
                else
                {
                    // Emptying the lists on hide lets the next show reload the file without
                    // duplicate entries.
                    this.listBoxSampleStmtCategories.Items.Clear();
                    this.listBoxSampleStmts.Items.Clear();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void listBoxSampleStmtCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SQLStmtCategory category = this.listBoxSampleStmtCategories.Items[this.listBoxSampleStmtCategories.SelectedIndex] as SQLStmtCategory;

                this.listBoxSampleStmts.Items.Clear();
                foreach (SQLStmt stmt in category.Stmts)
                {
                    this.listBoxSampleStmts.Items.Add(stmt);
                }
                if (this.listBoxSampleStmts.Items.Count > 0)
                    this.listBoxSampleStmts.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void listBoxSampleStmts_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SQLStmt sqlstmt = this.listBoxSampleStmts.Items[this.listBoxSampleStmts.SelectedIndex] as SQLStmt;

                this.textBoxDescription.Text = sqlstmt.Description;
                this.Stmt = sqlstmt.Stmt;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonSelectNextStatement_Click(object sender, EventArgs e)
        {
            try
            {
                // At the last statement, moving to the next category, or from the last category
                // back to the first, lets the category handler select that category's first
                // statement.
                if (this.listBoxSampleStmts.SelectedIndex == this.listBoxSampleStmts.Items.Count - 1)
                {
                    if (this.listBoxSampleStmtCategories.SelectedIndex == this.listBoxSampleStmtCategories.Items.Count - 1)
                        this.listBoxSampleStmtCategories.SelectedIndex = 0;
                    else
                        this.listBoxSampleStmtCategories.SelectedIndex += 1;
                }
                else
                    this.listBoxSampleStmts.SelectedIndex += 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonSelectPreviousStatement_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.listBoxSampleStmts.SelectedIndex == 0)
                {
                    if (this.listBoxSampleStmtCategories.SelectedIndex == 0)
                        this.listBoxSampleStmtCategories.SelectedIndex = this.listBoxSampleStmtCategories.Items.Count - 1;
                    else
                        this.listBoxSampleStmtCategories.SelectedIndex -= 1;
                    // Runs after the category change has refilled the statement list, so it picks
                    // the last statement of the newly chosen category.
                    this.listBoxSampleStmts.SelectedIndex = this.listBoxSampleStmts.Items.Count - 1;
                }
                else
                    this.listBoxSampleStmts.SelectedIndex -= 1;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void listBoxSampleStmts_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when the list has no items, and only the background is drawn then.
            if (e.Index < 0) return;
            Brush paintBrush = Brushes.Black;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                paintBrush = Brushes.White;
            // Draws the flattened one-line statement, in white when the item is selected and black
            // otherwise.
            e.Graphics.DrawString((listBoxSampleStmts.Items[e.Index] as SQLStmt).GetFormattedStmt(), e.Font,
                paintBrush, e.Bounds, StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }

    }
}
