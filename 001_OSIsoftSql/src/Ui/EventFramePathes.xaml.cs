/*
 * Wizard pane where the user picks exactly one attribute path for the chosen event frame
 * templates. Prepare asks TemplatePathQueries.GetPath for the paths found under TemplateIds, which
 * the caller sets first, lists them, and preselects the root path "\" if present. Execute and the
 * selection handler both require exactly one selected path. The selection is read from the list
 * box afterwards by other code, since this pane stores no result of its own.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
    public partial class EventFramePathes : WizardPaneBase
    {
        public string[] TemplateIds { get; set; }
        private DbConnection connection;
        private string catalog;

        public EventFramePathes(DbConnection connection, string catalog, string schema)
        {
            InitializeComponent();
            this.connection = connection;
            this.catalog = catalog;
        }

        public override string GetCaption()
        {
            return "Atttribute Path";
        }

        public override bool Prepare()
        {
            try
            {
                // Without a connection, Prepare returns false and nothing is loaded.
                if (connection != null)
                {
                    // The Include subtree checkbox is cleared only on the first Prepare. Later
                    // visits keep the user's choice, while the path list is reloaded each time.
                    if (!isPrepared)
                    {
                        cbIncludeSubtree.IsChecked = false;
                    }
                    HashSet<string> foundTemplatePathes = TemplatePathQueries.GetPath(connection, catalog, "EventFrame", "EventFrame", TemplateIds);
                    // Clearing first keeps paths from a previous visit, possibly for other
                    // templates, out of the list.
                    lbAttributePath.Items.Clear();
                    foreach (string foundTemplatePath in foundTemplatePathes)
                    {
                        lbAttributePath.Items.Add(foundTemplatePath);
                    }
                    if (lbAttributePath.Items.Count > 0)
                    {
                        // IndexOf returns -1 when "\" is not listed, and selecting index -1 leaves
                        // nothing selected, so the pane stays invalid until the user picks a path.
                        int rootPathIndex = lbAttributePath.Items.IndexOf("\\");
                        lbAttributePath.SelectedIndex = rootPathIndex;
                    }

                    return true;
                }
                else
                    return false;
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            finally
            {
                isPrepared = true;
            }
        }

        public override bool Execute()
        {
            try
            {
                // Both cases show a message box and return false, keeping the wizard on this pane.
                if (lbAttributePath.SelectedItems.Count == 0)
                {
                    throw new Exception("No Element Template Attribute is selected!");
                }
                
                if (lbAttributePath.SelectedItems.Count > 1)
                {
                    throw new Exception("Select just one Element Template Attribute!");
                }

                return true;
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }

        private void lbElementTemplateAttribute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Next step is allowed only with exactly one selected path.
            IsValid = (lbAttributePath.SelectedItems.Count == 1);
        }
    }
}
