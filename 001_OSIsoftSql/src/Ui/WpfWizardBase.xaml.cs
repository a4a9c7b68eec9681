/*
 * Hosts a series of wizard panes. WizardPanes keeps the pane list and the current index, and
 * gridLeftPane keeps one caption TextBlock per pane in the same order, with the current one in
 * bold. Next calls Execute on the current pane and, only if it returns true, moves forward, calls
 * Prepare on the new pane and shows it. Back only switches panes, without calling Prepare or
 * Execute. On the last pane, Execute runs the pane's work and hides the navigation buttons. Done
 * appears when the last pane reports IsExecuted.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.Sql.Ui;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaction logic for WpfWizardBase.xaml
    /// </summary>
    public partial class WpfWizardBase : Window
    {
        /// <summary>
        /// Its indexes match the children of gridLeftPane: pane i and caption i have the same
        /// position.
        /// </summary>
        internal WizardPanes wizardPanes;
        /// <summary>
        /// Set when Execute is clicked and cleared only if the pane's Execute returns false. While
        /// it is true, Back, Cancel and Execute stay hidden.
        /// </summary>
        private bool isProcessed;

        public WpfWizardBase()
        {
            InitializeComponent();
            wizardPanes = new WizardPanes(this);
        }

        protected virtual void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            // An empty wizard has PaneIndex -1, so GetCurrent would fail. Returning here avoids
            // that.
            if (wizardPanes.Count == 0)
            {
                return;
            }
            WizardPaneBase wizardPane = wizardPanes.GetCurrent();
            if (wizardPane.Execute())
            {
                wizardPane = wizardPanes.SetNext();
                // Prepare runs on every forward visit, so a pane can reload its data from the
                // earlier panes' results.
                wizardPane.Prepare();
                gridWizardPaneContainer.Children.Clear();
                gridWizardPaneContainer.Children.Add(wizardPane);
                SetButtonVisibility();
            }
        }
 
        protected virtual void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            if (wizardPanes.Count == 0)
            {
                return;
            }
            // Stops SetPrevious from moving the index below 0.
            if (wizardPanes.PaneIndex > 0)
            {
                gridWizardPaneContainer.Children.Clear();
                gridWizardPaneContainer.Children.Add(wizardPanes.SetPrevious());
                SetButtonVisibility();
            }
        }

        protected virtual void buttonExecute_Click(object sender, RoutedEventArgs e)
        {
            if (wizardPanes.Count == 0)
            {
                return;
            }
            // Set before Execute because a pane may start background work and return true at once,
            // and the buttons should already be hidden by then.
            isProcessed = true;
            SetButtonVisibility();
            WizardPaneBase wizardPane = wizardPanes.GetCurrent();
            if (!wizardPane.Execute())
            {
                isProcessed = false;
                SetButtonVisibility();
            }
        }

        protected virtual void buttonDone_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        protected void SetButtonVisibility()
        {
            // Next shows on every pane but the last and is enabled by the current pane's IsValid.
            // Execute shows only on the last pane until it has been processed. For example, with 3
            // panes at index 2, Next is hidden and Execute is visible.
            buttonNext.Visibility = SetVisibility(0 < wizardPanes.Count && wizardPanes.PaneIndex < wizardPanes.Count - 1);
            buttonNext.IsEnabled = wizardPanes.Count > 0 && wizardPanes.GetCurrent().IsValid;
            buttonBack.Visibility = SetVisibility(wizardPanes.PaneIndex > 0 && wizardPanes.PaneIndex > 0 && !isProcessed);
            buttonCancel.Visibility = SetVisibility(!isProcessed);
            buttonExecute.Visibility = SetVisibility(wizardPanes.Count > 0 && wizardPanes.PaneIndex == wizardPanes.Count - 1 && !isProcessed);
            // Resets every caption to normal weight and then bolds the one at PaneIndex. This
            // relies on caption i being pane i.
            foreach (FrameworkElement element in gridLeftPane.Children)
            {
                if (element is TextBlock)
                {
                    (element as TextBlock).SetValue(TextBlock.FontWeightProperty, FontWeights.Normal);
                }
            }
            if (wizardPanes.PaneIndex >= 0)
            {
                (gridLeftPane.Children[wizardPanes.PaneIndex] as TextBlock).SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            }
        }

        private Visibility SetVisibility(bool visible)
        {
            if (visible)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the first button state once the window's Done button has loaded.
        /// </summary>
        private void buttonDone_Loaded(object sender, RoutedEventArgs e)
        {
            SetButtonVisibility();
        }

        /// <summary>
        /// Subscribes to the pane's events, adds the pane and a caption row, and puts the caption
        /// in the row that matches its child index. Only the first pane added is shown and prepared
        /// at once. Later panes wait for Next.
        /// </summary>
        internal void AddWizardPane(WizardPaneBase item)
        {
            item.IsValidChanged += new RoutedEventHandler(WizardPane_IsValidChanged);
            item.IsExecutedChanged += new RoutedEventHandler(WizardPane_IsExecutedChanged);
            wizardPanes.Add(item);
            gridLeftPane.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            gridLeftPane.Children.Add(new TextBlock()
            {
                TextWrapping = TextWrapping.Wrap, 
                Text = item.GetCaption(), 
                Margin = new Thickness(0, 0, 0, 7.0)
            });
            int newItemIndex = gridLeftPane.Children.Count - 1;
            Grid.SetRow(gridLeftPane.Children[newItemIndex] as TextBlock, newItemIndex);

            if (wizardPanes.Count == 1)
            {
                gridWizardPaneContainer.Children.Add(item);
                item.Prepare();
            }
        }

        /// <summary>
        /// Removes the caption at the pane's own index. A pane not in the list is ignored.
        /// </summary>
        internal void RemoveWizardPane(WizardPaneBase item)
        {
            int itemIndex = -1;
            if ((itemIndex = wizardPanes.IndexOf(item)) > -1)
            {
                gridLeftPane.Children.RemoveAt(itemIndex);
                wizardPanes.Remove(item);
            }
        }

        /// <summary>
        /// Keeps Next enabled only while the pane that raised the event is valid.
        /// </summary>
        private void WizardPane_IsValidChanged(object sender, RoutedEventArgs e)
        {
            if (e.Source is WizardPaneBase)
            {
                buttonNext.IsEnabled = (e.Source as WizardPaneBase).IsValid;
            }
        }

        private void WizardPane_IsExecutedChanged(object sender, RoutedEventArgs e)
        {
            // Only the last pane controls whether Done is shown.
            if (e.Source is WizardPaneBase && (e.Source as WizardPaneBase) == wizardPanes.GetLast())
            {
                buttonDone.Visibility = SetVisibility((e.Source as WizardPaneBase).IsExecuted);
            }
        }

        /// <summary>
        /// Holds the ordered panes and the current index. The index is -1 while the list is empty
        /// and becomes 0 when the first pane is added.
        /// </summary>
        public class WizardPanes
        {
            internal IList<WizardPaneBase> wizardPaneList = new List<WizardPaneBase>();
            private int paneIndex = -1;

            public WizardPanes(Control parent)
            {
                this.parent = parent;
            }
            internal Control parent;
            public int Count
            {
                get
                {
                    return wizardPaneList.Count;
                }
            }
 
            internal void Add(WizardPaneBase item)
            {
                wizardPaneList.Add(item);
                if (wizardPaneList.Count == 1)
                {
                    paneIndex = 0;
                }
            }
            
            public void Clear()
            {
                wizardPaneList.Clear();
                paneIndex = -1;
            }

            internal bool Contains(WizardPaneBase item)
            {
                return wizardPaneList.Contains(item);
            }

            internal int IndexOf(WizardPaneBase item)
            {
                return wizardPaneList.IndexOf(item);
            }

            internal void Insert(int index, WizardPaneBase item)
            {
                wizardPaneList.Insert(index, item);
                if (wizardPaneList.Count == 1)
                {
                    paneIndex = 0;
                }
            }

            /// <summary>
            /// Moves the index down when the removed pane came before the current one, so the same
            /// pane stays current, then clamps the index to the last pane. For example, with 4
            /// panes at index 3, removing index 1 leaves index 2.
            /// </summary>
            internal void Remove(WizardPaneBase item)
            {
                int index = wizardPaneList.IndexOf(item);
                wizardPaneList.Remove(item);
                if (index > -1 && index < paneIndex)
                {
                    paneIndex--;
                }
                if (paneIndex > wizardPaneList.Count - 1)
                {
                    paneIndex = wizardPaneList.Count - 1;
                }
            }

            /// <summary>
            /// Same index rules as Remove, but by position. A bad index makes the list throw
            /// ArgumentOutOfRangeException before the index changes.
            /// </summary>
            public void RemoveAt(int index)
            {
                wizardPaneList.RemoveAt(index);
                if (index < paneIndex)
                {
                    paneIndex--;
                }
                if (paneIndex > wizardPaneList.Count - 1)
                {
                    paneIndex = wizardPaneList.Count - 1;
                }
            }

            public int PaneIndex
            {
                get
                {
                    return paneIndex;
                }
            }

            internal WizardPaneBase Get(int index)
            {
                return wizardPaneList[index];
            }
            internal WizardPaneBase GetCurrent()
            {
                return wizardPaneList[paneIndex];
            }
            internal WizardPaneBase GetFirst()
            {
                return wizardPaneList[0];
            }
            internal WizardPaneBase GetPrevious()
            {
                return wizardPaneList[paneIndex - 1];
            }
            internal WizardPaneBase GetNext()
            {
                return wizardPaneList[paneIndex + 1];
            }
            internal WizardPaneBase GetLast()
            {
                return wizardPaneList[wizardPaneList.Count - 1];
            }
            
            /// <summary>
            /// The Set methods assign the index and return that pane in one step. Only the list's
            /// own bounds check guards the index.
            /// </summary>
            internal WizardPaneBase Set(int index)
            {
                return wizardPaneList[paneIndex = index];
            }
            internal WizardPaneBase SetFirst()
            {
                return wizardPaneList[paneIndex = 0];
            }
            internal WizardPaneBase SetPrevious()
            {
                return wizardPaneList[paneIndex = paneIndex - 1];
            }
            internal WizardPaneBase SetNext()
            {
                return wizardPaneList[paneIndex = paneIndex + 1];
            }
            internal WizardPaneBase SetLast()
            {
                return wizardPaneList[paneIndex = wizardPaneList.Count - 1];
            }

        }
    }

    /// <summary>
    /// A wizard variant whose Next handler is empty, so Next does not move between panes. Done
    /// closes the window with DialogResult true.
    /// </summary>
    internal class EventFrameGeneratorWizard : WpfWizardBase
    {
        public EventFrameGeneratorWizard()
            : base()
        {
            this.Title = "Sample Event Frame Generator";
        }

        #region WpfWizardBase
        protected override void buttonNext_Click(object sender, RoutedEventArgs e)
        {
        }
        protected override void buttonDone_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        #endregion

    }
}
