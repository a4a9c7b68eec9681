/*
 * Wizard pane that lists the event frame templates of a catalog as checkboxes and collects the
 * ones the user checks. Prepare reads the templates once from the EventFrameTemplate table into
 * availableEventFrameTemplates, which the list box uses as its source. Execute builds TemplateIds
 * and TemplateNames from the checked items, for use by later panes. Space toggles all selected
 * rows together, and checkBox_Checked keeps IsValid true only while a box is checked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.Sql.Ui
{
    public partial class EventFrameTemplates : WizardPaneBase
    {
        public List<string> TemplateIds { get; private set; }
        public List<string> TemplateNames { get; private set; }
        /// <summary>
        /// Bound once in the constructor as ItemsSource. Prepare refills this same list in place
        /// instead of replacing it.
        /// </summary>
        private List<CheckedListItem> availableEventFrameTemplates = new List<CheckedListItem>();
        private DbConnection connection;
        private string catalog;

        public EventFrameTemplates(DbConnection connection, string catalog)
        {
            InitializeComponent();
            this.connection = connection;
            this.catalog = catalog;
            lbAvailableEventFrameTemplates.ItemsSource = availableEventFrameTemplates;
        }

        public override string GetCaption()
        {
            return "Event Frame Templates";
        }

        public override bool Prepare()
        {
            try
            {
                // Templates load only on the first Prepare with a connection. Any later call
                // returns false without reloading, and any exception also returns false.
                if (connection != null && !isPrepared)
                {
                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;
                        // The catalog name has "]" doubled so it stays inside its brackets. The
                        // rows are ordered by name for display.
                        cmd.CommandText = string.Format("SELECT * FROM [{0}].[EventFrame].[EventFrameTemplate] ORDER BY NAME", QuoteIdentifier(this.catalog));
                        using (DbDataReader dataReader = cmd.ExecuteReader())
                        {
                            availableEventFrameTemplates.Clear();

                            while (dataReader.Read())
                            {
                                availableEventFrameTemplates.Add(new CheckedListItem()
                                {
                                    Id = dataReader.GetGuid(0),
                                    Caption = dataReader["Name"].ToString(),
                                    IsChecked = false
                                });
                            }
                        }
                    }
                    return true;
                }
                else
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
            TemplateIds = new List<string>();
            TemplateNames = new List<string>();
            // The checked state is read from the visual checkbox in each row, not from the item's
            // IsChecked. A row whose container has not been generated gives null and is skipped.
            for (int i = 0; i < lbAvailableEventFrameTemplates.Items.Count; i++)
            {
                ListBoxItem item = lbAvailableEventFrameTemplates.ItemContainerGenerator.ContainerFromItem(lbAvailableEventFrameTemplates.Items[i]) as ListBoxItem;
                if (item != null)
                {
                    CheckBox checkbox = HelperClass.FindVisualChild<CheckBox>(item);
                    if (checkbox.IsChecked.Value)
                    {
                        // Ids and names are added together, so both lists keep the same order and
                        // length.
                        TemplateIds.Add((lbAvailableEventFrameTemplates.Items[i] as CheckedListItem).Id.ToString());
                        TemplateNames.Add((lbAvailableEventFrameTemplates.Items[i] as CheckedListItem).Caption.ToString());
                    }
                }
            }
            return true;
        }

        private void lbAvailableEventFrameTemplates_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // The first selected row decides the direction: its item's IsChecked is inverted
                // and applied to every selected row. For example, selecting a checked and an
                // unchecked row, with the checked one first, unchecks both.
                bool firstIteration = true;
                bool switchOn = false;
                for (int i = 0; i < lbAvailableEventFrameTemplates.Items.Count; i++)
                {
                    ListBoxItem item = lbAvailableEventFrameTemplates.ItemContainerGenerator.ContainerFromItem(lbAvailableEventFrameTemplates.Items[i]) as ListBoxItem;
                    if (item != null && item.IsSelected)
                    {
                        if (firstIteration)
                        {
                            switchOn = !(lbAvailableEventFrameTemplates.Items[i] as CheckedListItem).IsChecked;
                            firstIteration = false;
                        }
                        CheckBox checkbox = HelperClass.FindVisualChild<CheckBox>(item);
                        checkbox.IsChecked = switchOn;
                    }
                }
                // Marked handled so the list box does not also act on the Space key itself.
                e.Handled = true;
            }
        }

        private void checkBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Valid as soon as any generated row's checkbox is checked. If none is, including an
            // empty list, the pane becomes invalid.
            for (int i = 0; i < lbAvailableEventFrameTemplates.Items.Count; i++)
            {
                ListBoxItem item = lbAvailableEventFrameTemplates.ItemContainerGenerator.ContainerFromItem(lbAvailableEventFrameTemplates.Items[i]) as ListBoxItem;
                if (item != null)
                {
                    CheckBox checkbox = HelperClass.FindVisualChild<CheckBox>(item);
                    if (checkbox.IsChecked.Value)
                    {
                        IsValid = true;
                        return;
                    }
                }
            }
            IsValid = false;
        }

        private static string QuoteIdentifier(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }
    }
}
