/*
 * Wizard pane that lists the attribute paths found for the element templates chosen earlier; the
 * user must select exactly one. The wizard sets TemplateIds before Prepare, which passes them with
 * the catalog to TemplatePathQueries.GetPath and refills the list each time. Execute rejects zero
 * or several selections.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
  /// <summary>
  /// Interaction logic for ElementPathes.xaml
  /// </summary>
  public partial class ElementPathes : WizardPaneBase
  {
    DbConnection connection;
    String catalog;
    public string[] TemplateIds { get; set; }

    public ElementPathes(DbConnection connection, string catalog, string schema)
    {
      this.InitializeComponent();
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
        if (connection != null)
        {
          // The subtree checkbox is cleared only on the first Prepare, since isPrepared is set in
          // the finally block.
          if (!isPrepared)
          {
            cbIncludeSubtree.IsChecked = false;
          }

          HashSet<string> paths = TemplatePathQueries.GetPath(connection, catalog, "Asset", "Element", TemplateIds);

          lbAttributePath.Items.Clear();
          foreach (var path in paths)
          {
            lbAttributePath.Items.Add(path);
          }

          if (lbAttributePath.Items.Count > 0)
          {
            // Preselects the root path "\\" when it is present. Otherwise IndexOf returns -1,
            // which leaves nothing selected.
            int index = lbAttributePath.Items.IndexOf("\\");
            lbAttributePath.SelectedIndex = index;
          }
          return true;
        }
        else
        {
          // Without a connection nothing is loaded and Prepare reports false.
          return false;
        }
      }
      catch (Exception e)
      {
        MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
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
      catch (Exception e)
      {
        MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        return false;
      }
    }

    private void lbElementTemplateAttribute_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // IsValid holds only while exactly one path is selected.
      IsValid = (lbAttributePath.SelectedItems.Count == 1) ? true : false;
    }
  }
}
