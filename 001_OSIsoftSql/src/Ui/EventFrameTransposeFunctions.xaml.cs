/*
 * Provides the wizard pane where the user checks any of four event frame transpose functions in a
 * checkbox list. Prepare fills the list once per pane instance. Execute then gathers the captions
 * of the checked rows into TransposeFunctions, where the wizard reads them after Next. The
 * checkbox handler keeps IsValid true only while a realized row is checked, and Space toggles all
 * selected rows to one shared state. Check state is read from the CheckBox inside each generated
 * ListBoxItem, so rows without a generated container are not seen.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaktionslogik für EventFrameTransposeFunctions.xaml
    /// </summary>
    public partial class EventFrameTransposeFunctions : WizardPaneBase
    {
        /// <summary>
        /// Stays null until Execute runs, and each Execute replaces it with a new list.
        /// </summary>
        public List<string> TransposeFunctions { get; private set; }

        public EventFrameTransposeFunctions()
        {
            InitializeComponent();
        }

        public override string GetCaption()
        {
            return "Transpose Functions";
        }

        public override bool Prepare()
        {
            try
            {
                // The flag keeps a later Prepare call from rebuilding the items, so checks made
                // earlier survive.
                if (!this.isPrepared)
                {
                    lbAvailableTransposeFunctions.Items.Clear();

                    lbAvailableTransposeFunctions.Items.Add(new CheckedListItem { Caption = "TransposeEventFrameSnapshot", IsChecked = false});
                    lbAvailableTransposeFunctions.Items.Add(new CheckedListItem { Caption = "TransposeEventFrameInterpolateDiscrete", IsChecked = false});
                    lbAvailableTransposeFunctions.Items.Add(new CheckedListItem { Caption = "TransposeEventFrameInterpolateRange", IsChecked = false});
                    lbAvailableTransposeFunctions.Items.Add(new CheckedListItem { Caption = "TransposeEventFrameArchive", IsChecked = false});
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Set in finally, so a fill that threw still counts as prepared and is not
                // retried.
                this.isPrepared = true;
            }
        }

        public override bool Execute()
        {
            TransposeFunctions = new List<string>();

            for (int i = 0; i < lbAvailableTransposeFunctions.Items.Count; i++)
            {
                // ContainerFromItem returns null for items that have no generated container yet;
                // such rows are skipped and never collected.
                ListBoxItem myListBoxItem = (ListBoxItem)(lbAvailableTransposeFunctions.ItemContainerGenerator.ContainerFromItem(lbAvailableTransposeFunctions.Items[i]));

                if (myListBoxItem != null)
                {
                    CheckBox myCheckBox = HelperClass.FindVisualChild<CheckBox>(myListBoxItem);

                    if (myCheckBox.IsChecked.Value)
                    {
                        // The caption, not the CheckBox, supplies the function name passed on to
                        // the wizard.
                        TransposeFunctions.Add((lbAvailableTransposeFunctions.Items[i] as CheckedListItem).Caption.ToString());
                    }
                }
            }

            return true;
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            // Validity is recomputed by scanning all rows rather than reading the sender, so the
            // result does not depend on which box raised the event. The scan stops at the first
            // checked row.
            for (int i = 0; i < lbAvailableTransposeFunctions.Items.Count; i++)
            {
                ListBoxItem myListBoxItem = (ListBoxItem)(lbAvailableTransposeFunctions.ItemContainerGenerator.ContainerFromItem(lbAvailableTransposeFunctions.Items[i]));

                if (myListBoxItem != null)
                {
                    CheckBox myCheckBox = HelperClass.FindVisualChild<CheckBox>(myListBoxItem);

                    if (myCheckBox.IsChecked.Value)
                    {
                        IsValid = true;
                        return;
                    }
                }
            }

            IsValid = false;
        }


        private void lbAvailableTransposeFunctions_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space gives every selected row the same new state: the inverse of the first selected
            // row's model IsChecked. For example, selected rows [unchecked, checked] both become
            // checked.
            if (e.Key == Key.Space)
            {
                bool firstitem = true;
                bool newCheckedState = false;

                for (int i = 0; i < lbAvailableTransposeFunctions.Items.Count; i++)
                {
                    ListBoxItem myListBoxItem = (ListBoxItem)(lbAvailableTransposeFunctions.ItemContainerGenerator.ContainerFromItem(lbAvailableTransposeFunctions.Items[i]));

                    if (myListBoxItem != null)
                    {
                        if (myListBoxItem.IsSelected)
                        {
                            if (firstitem)
                            {
                                // The first selected row's state is taken from the CheckedListItem
                                // model, while the rows themselves are changed through their
                                // visual CheckBox.
                                newCheckedState = !(lbAvailableTransposeFunctions.Items[i] as CheckedListItem).IsChecked;
                                firstitem = false;
                            }

                            CheckBox myCheckBox = HelperClass.FindVisualChild<CheckBox>(myListBoxItem);

                            myCheckBox.IsChecked = newCheckedState;
                        }
                    }
                }

                // Marking the key as handled stops the list box's own Space handling from running
                // after this toggle.
                e.Handled = true;
            }
        }
    }
}
