/*
 * Offers eight fixed transpose function names as checkbox rows in a wizard pane and gathers the
 * checked ones. Prepare fills the list only once, so coming back to the pane keeps the user's
 * choices. The checkbox handler sets IsValid when at least one box is checked, which the wizard
 * uses to enable Next. Execute reads the CheckBox inside each generated ListBoxItem and copies the
 * checked captions into TransposeFunctions. The Space key toggles all selected rows together.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaction logic for ElementTransposeFunctions.xaml
    /// </summary>
    public partial class ElementTransposeFunctions : WizardPaneBase
    {
        public List<string> TransposeFunctions { get; private set; }

        public ElementTransposeFunctions()
            : base()
        {
            InitializeComponent();
        }

        #region WizardPaneBase
        public override string GetCaption()
        {
            return "Transpose Functions";
        }
        public override bool Prepare()
        {
            try
            {
                // Fills the list only on the first call. Later calls keep the existing items and
                // their check state.
                if (!isPrepared)
                {
                    this.lbAvailableTransposeFunctions.Items.Clear();
                    this.lbAvailableTransposeFunctions.Items.Add(new CheckedListItem(){ Caption = "TransposeSnapshot", IsChecked = false});
                    this.lbAvailableTransposeFunctions.Items.Add(new CheckedListItem(){ Caption = "TransposeInterpolateDiscrete", IsChecked = false});
                    this.lbAvailableTransposeFunctions.Items.Add(new CheckedListItem(){ Caption = "TransposeInterpolateRange", IsChecked = false});
                    this.lbAvailableTransposeFunctions.Items.Add(new CheckedListItem(){ Caption = "TransposeArchive", IsChecked = false});

                    this.lbAvailableTransposeFunctions.Items.Add(new CheckedListItem(){ Caption = "vTransposeSnapshot", IsChecked = false});
                    this.lbAvailableTransposeFunctions.Items.Add(new CheckedListItem(){ Caption = "vTransposeInterpolateDiscrete", IsChecked = false});
                    this.lbAvailableTransposeFunctions.Items.Add(new CheckedListItem(){ Caption = "vTransposeInterpolateRange", IsChecked = false});
                    this.lbAvailableTransposeFunctions.Items.Add(new CheckedListItem(){ Caption = "vTransposeArchive", IsChecked = false});
                }
                return true;
            }
            catch
            { 
                return false;
            }
            finally
            {
                // Runs even when filling threw, so a failed fill is not tried again.
                isPrepared = true;
            }
        }

        public override bool Execute()
        {
            // Copy the list for access in other places
            TransposeFunctions = new List<string>();

            ListBoxItem container;
            CheckBox cb;
            for (int i = 0; i < this.lbAvailableTransposeFunctions.Items.Count; i++)
            {
                // Reads the state from the CheckBox in the generated container, not from
                // CheckedListItem.IsChecked. Items without a generated container give null and are
                // skipped.
                container = lbAvailableTransposeFunctions.ItemContainerGenerator.ContainerFromItem(lbAvailableTransposeFunctions.Items[i]) as ListBoxItem;
                if (container != null)
                {
                    cb = HelperClass.FindVisualChild<CheckBox>(container);

                    if (cb.IsChecked.Value)
                    {
                        TransposeFunctions.Add((lbAvailableTransposeFunctions.Items[i] as CheckedListItem).Caption.ToString());
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Recomputes IsValid across all generated checkboxes: true as soon as one is checked,
        /// false when none is.
        /// </summary>
        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.lbAvailableTransposeFunctions.Items.Count; i++)
            {
                var lbi = lbAvailableTransposeFunctions.ItemContainerGenerator.ContainerFromItem(lbAvailableTransposeFunctions.Items[i]) as ListBoxItem;
                if (lbi != null)
                {
                    var cb = HelperClass.FindVisualChild<CheckBox>(lbi);

                    if (cb.IsChecked.Value)
                    {
                        IsValid = true;
                        return;
                    }
                }
            }
            IsValid = false;
        }

        /// <summary>
        /// The first selected row decides the new state, which is the opposite of its
        /// CheckedListItem.IsChecked. Every selected row's CheckBox is then set to that state. For
        /// example, if the first selected row is unchecked and the second is checked, both become
        /// checked.
        /// </summary>
        private void lbAvailableTransposeFunctions_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                bool initializeCheckState = true, checkState = false;
                for (int i = 0; i < this.lbAvailableTransposeFunctions.Items.Count; i++)
                {
                    var lbi = lbAvailableTransposeFunctions.ItemContainerGenerator.ContainerFromItem(lbAvailableTransposeFunctions.Items[i]) as ListBoxItem;
                    if (lbi != null)
                    {
                        if (lbi.IsSelected)
                        {
                            if (initializeCheckState)
                            {
                                checkState = !(lbAvailableTransposeFunctions.Items[i] as CheckedListItem).IsChecked;
                                // Flips the flag so only the first selected row sets checkState.
                                initializeCheckState = !initializeCheckState;
                            }
                            var cb = HelperClass.FindVisualChild<CheckBox>(lbi);
                            cb.IsChecked = checkState;
                        }
                    }

                }
                // Marks the key as handled so the ListBox does not also process Space.
                e.Handled = true;
            }
        }
    }
}
