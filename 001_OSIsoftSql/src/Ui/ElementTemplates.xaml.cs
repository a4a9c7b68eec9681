/*
 * Wizard pane that lists the element templates of a catalog as checkable items and returns the ids
 * and names of those checked. Prepare reads the templates once from the database into the list
 * bound to the list box. Execute and the event handlers read check states from the generated
 * checkbox controls rather than from the data items, so only items with a realized container
 * count. The first selected item's state decides what Space does to a multi-selection, and IsValid
 * follows whether any box is checked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace OSIsoft.Sql.Ui
{
  /// <summary>
  /// Interaction logic for ElementTemplates.xaml
  /// </summary>
  public partial class ElementTemplates : WizardPaneBase
  {
    DbConnection connection;
    String catalog;

    public List<string> TemplateIds { get; private set; }
    public List<string> TemplateNames { get; private set; }

    /// <summary>
    /// Bound as ItemsSource in the constructor, so Prepare fills this same list instance.
    /// </summary>
    List<CheckedListItem> availableElementTemplates = new List<CheckedListItem>();

    public ElementTemplates(DbConnection connection, String catalog)
    {
      this.InitializeComponent();
      this.connection = connection;
      this.catalog = catalog;

      lbAvailableElementTemplates.ItemsSource = availableElementTemplates;
    }

    public override string GetCaption()
    {
      return "Element Templates";
    }

    public override bool Prepare()
    {
      try
      {
        // Loading happens only on the first call; later calls, or a missing connection, return
        // false without touching the list.
        if (connection != null && !isPrepared)
        {
          // Liste Element Templates
          using (DbCommand command = connection.CreateCommand())
          {
            command.CommandType = System.Data.CommandType.Text;
            // Closing brackets in the catalog are doubled so the name stays inside its [ ]
            // quoting: "a]b" becomes [a]]b].
            command.CommandText = string.Format("SELECT * FROM [{0}].[Asset].[ElementTemplate] ORDER BY NAME", (catalog ?? "").Replace("]", "]]"));

            using (DbDataReader reader = command.ExecuteReader())
            {
              availableElementTemplates.Clear();
              while (reader.Read())
              {
                // The first column is read as the template's Guid, so the query's column order
                // matters.
                availableElementTemplates.Add(new CheckedListItem()
                {
                  Id = reader.GetGuid(0),
                  Caption = reader["Name"].ToString(),
                  IsChecked = false
                }
                );
              }
            }
          }
          return true;
        }
        return false;
      }
      catch
      {
        return false;
      }
      finally
      {
        isPrepared = true;
      }
    }

    public override bool Execute()
    {
      // Fresh lists are built on every call, so going back and unchecking removes earlier picks.
      TemplateIds = new List<string>();
      TemplateNames = new List<string>();

      for (int i = 0; i < lbAvailableElementTemplates.Items.Count; i++)
      {
        ListBoxItem myListBoxItem = (ListBoxItem)(lbAvailableElementTemplates.ItemContainerGenerator.ContainerFromItem(lbAvailableElementTemplates.Items[i]));
        if (myListBoxItem != null)
        {
          CheckBox myControl = HelperClass.FindVisualChild<CheckBox>(myListBoxItem);
          if (myControl.IsChecked.Value)
          {
            TemplateIds.Add((lbAvailableElementTemplates.Items[i] as CheckedListItem).Id.ToString());
            TemplateNames.Add((lbAvailableElementTemplates.Items[i] as CheckedListItem).Caption.ToString());
          }
        }
      }
      return true;
    }

    private void lbAvailableElementTemplates_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      bool isFirstItem = true;
      bool bCheck = false;

      if(e.Key == Key.Space)
      {
        for (int i = 0; i < lbAvailableElementTemplates.Items.Count; i++)
        {
          ListBoxItem myListBoxItem = (ListBoxItem)(lbAvailableElementTemplates.ItemContainerGenerator.ContainerFromItem(lbAvailableElementTemplates.Items[i]));

          // The target state is the inverse of the first selected item's IsChecked in its data
          // item. For example, selecting a checked and an unchecked item and pressing Space
          // unchecks both.
          if(isFirstItem && myListBoxItem != null && myListBoxItem.IsSelected == true)
          {
            bCheck = !(lbAvailableElementTemplates.Items[i] as CheckedListItem).IsChecked;
            isFirstItem = false;
          }
          if(myListBoxItem != null && myListBoxItem.IsSelected == true)
          { 
            CheckBox myControl = HelperClass.FindVisualChild<CheckBox>(myListBoxItem);
            myControl.IsChecked = bCheck;
          }
        }
        // Marking the key handled keeps the list box's own Space handling from running.
        e.Handled = true;
      }
    }

    private void checkBox_Checked(object sender, RoutedEventArgs e)
    {
      for (int i = 0; i < lbAvailableElementTemplates.Items.Count; i++)
      {
        ListBoxItem myListBoxItem = (ListBoxItem)(lbAvailableElementTemplates.ItemContainerGenerator.ContainerFromItem(lbAvailableElementTemplates.Items[i]));
        if (myListBoxItem != null)
        {
          CheckBox myControl = HelperClass.FindVisualChild<CheckBox>(myListBoxItem);
          // Any one checked box is enough to make the pane valid; otherwise IsValid becomes false.
          if (myControl.IsChecked.Value == true)
          {
            IsValid = true;
            return;
          }
        }
      }

      IsValid = false;
    }
  }
}
