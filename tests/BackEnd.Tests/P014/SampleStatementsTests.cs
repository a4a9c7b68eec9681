/*
 * Opens the PIOLEDB tester's main form and walks its sample statement list with the next and
 * previous buttons, checking the category and the statement shown after each step.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PIOLEDBTester;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;

namespace BackEnd.Tests.P014
{
    [Collection("WinForms")]
    public class SampleStatementsTests
    {
        [Fact]
        public void BrowseSampleStatementsAcrossCategories()
        {
            // the control reads the file beside the running program, here the test host
            string beside = Path.Combine(Application.StartupPath, "SampleStatements.txt");
            // Records whether the test put the file there, so that finally deletes only a file the
            // test made and leaves one that was already present.
            bool copied = !File.Exists(beside);
            if (copied)
                File.Copy("SampleStatements.txt", beside);
            try
            {
                using (var form = new MainForm())
                {
                    // the start opens the PIOLEDB provider, which Mono lacks
                    form.Shown -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form,
                        typeof(MainForm).GetMethod("formPIOLEDBTester_Shown", BindingFlags.NonPublic | BindingFlags.Instance));
                    form.Show();
                    var sql = (SQLStatementControl)Get(form, "sqlStatementControl");
                    var samples = (SampleSQLStatementsControl)Get(form, "sampleSQLStatementsControl");
                    var categories = (ListBox)Get(samples, "listBoxSampleStmtCategories");
                    var editor = (TextBox)Get(sql, "textBoxSQLStatement");

                    Click(sql, "buttonSampleStatements");
                    Assert.True(samples.Visible);
                    // The sample file yields three categories.
                    Assert.Equal(3, categories.Items.Count);
                    // Opening the list loads the first category's first statement, with its lines
                    // joined by CRLF.
                    Assert.Equal("SELECT tag, pointtype, engunits\r\nFROM pipoint..classic\r\nWHERE tag LIKE 'sinusoid%'", sql.Stmt);
                    Assert.StartsWith("Lists the points", ((TextBox)Get(samples, "textBoxDescription")).Text);

                    Click(samples, "buttonSelectNextStatement");
                    Click(samples, "buttonSelectNextStatement");  // past the category's last statement
                    // Two clicks leave the first category, so that category holds two statements.
                    Assert.Equal("Archive Data", categories.SelectedItem.ToString());
                    Assert.StartsWith("SELECT tag, time, value\r\nFROM piarchive..picomp2", sql.Stmt);

                    Click(samples, "buttonSelectPreviousStatement");  // back to the previous category's last one
                    // This is checked on the text box itself: the first category's last statement.
                    Assert.Equal("SELECT COUNT(*) FROM pipoint..classic", editor.Text);
                    Click(samples, "buttonSelectPreviousStatement");
                    Click(samples, "buttonSelectPreviousStatement");  // from the first one round to the last
                    // Function Views is therefore the last category, and the wrap lands on its
                    // last statement.
                    Assert.Equal("Function Views", categories.SelectedItem.ToString());
                    Assert.StartsWith("SELECT h.name, p.value", sql.Stmt);
                }
            }
            finally
            {
                if (copied)
                    File.Delete(beside);
            }
        }
    }
}
