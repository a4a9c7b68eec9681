/*
 * Wizard pane where the user sets the table-valued function name or name pattern, and chooses
 * whether to create function tables and return values as VARIANT. Prepare fills the label and a
 * default name from TemplateNames and TransposeFunctions, which the caller sets beforehand.
 * Execute copies the entries into the read-only-outside properties, which are only valid after a
 * successful Execute.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
    public partial class EventFrameAdditionalOptions : WizardPaneBase
    {
        public List<string> TemplateNames { get; set; }
        public List<string> TransposeFunctions { get; set; }
        public string namePattern { get; private set; }
        public bool createTVFTables { get; private set; }
        public bool valuesAsVariant { get; private set; }

        public EventFrameAdditionalOptions()
        {
            InitializeComponent();
            TemplateNames = new List<string>();
            TransposeFunctions = new List<string>();
        }

        public override string GetCaption()
        {
            return "Function Names";
        }

        public override bool Prepare()
        {
            try
            {
                cbCreateFunctionTable.ToolTip = "Function tables offer alternative syntax for calling table-valued functions (TVFs).\r\nThey are intended to be used from third party clients which don’t allow to execute \r\nqueries containing TVFs directly (e.g. SQL Server).";
                // The label says "pattern" unless exactly one template and one transpose function
                // were chosen, since only then is the name fixed.
                lblTVFName.Content = string.Format("Table-valued function name{0}:", TemplateNames.Count == 1 && TransposeFunctions.Count == 1 ? "" : " pattern");
                // A fixed part is used where the list has one entry and a placeholder otherwise.
                // For example, functions ["Fn"] with templates ["A","B"] give
                // "Fn_%EventFrameTemplate%". This runs on every Prepare, so it replaces any name
                // the user typed before going back.
                tbTVFName.Text = string.Format("{0}_{1}", (TransposeFunctions.Count == 1 ? TransposeFunctions[0] : "%TransposeFunction%"), (TemplateNames.Count == 1 ? TemplateNames[0] : "%EventFrameTemplate%"));
                // With at least one entry in each list, a sum of 2 means one of each, and so a
                // single table.
                cbCreateFunctionTable.Content = string.Format("Create function table{0}", TemplateNames.Count + TransposeFunctions.Count == 2 ? "" : "s");

                // The checkbox defaults are set only on the first Prepare, so later visits keep
                // the user's choices.
                if (!isPrepared)
                {
                    cbCreateFunctionTable.IsChecked = true;
                    cbValuesAsVariant.IsChecked = false;
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally 
            {
                // Set in finally, so the pane counts as prepared even when Prepare failed.
                isPrepared = true;
            }
        }

        public override bool Execute()
        {
            try
            {
                // An empty name is reported in a message box, and Execute returns false so the
                // wizard stays on this pane.
                if (tbTVFName.Text == "")
                {
                    throw new Exception("No TVF Function name is defined!");
                }

                namePattern = tbTVFName.Text;
                createTVFTables = cbCreateFunctionTable.IsChecked == true;
                valuesAsVariant = cbValuesAsVariant.IsChecked == true;

                return true;
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }

        private void tbTVFName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the pane invalid while the name box is empty, matching the check in Execute.
            IsValid = tbTVFName.Text != "";
        }
    }
}
