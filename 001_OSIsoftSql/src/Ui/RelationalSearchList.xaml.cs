/*
 * Builds a list of saved searches grouped by category and lets the user drag one out.
 * InitializeRelationalSearchList asks the SearchFactory for the categories and, for each one, its
 * searches. The rows become RelationalSearchInfo items, shown in an expanded Expander that holds a
 * two-column ListView. Mouse handlers on every ListView start a copy drag-and-drop whose payload
 * is a DragObject carrying the selected item serialized to XAML.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using OSIsoft.Sql.Ui.Detail;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.Ui
{
    public partial class RelationalSearchList : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set on any mouse press in a list and cleared once the left button is up. Only whether it
        /// is non-null is tested, so no minimum drag distance applies.
        /// </summary>
        private Point? dragStartPoint = null;

        /// <summary>
        /// Pack URI of the icon given to every search entry.
        /// </summary>
        public const String GRID_CHART = "pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/gridchart.png";

        public RelationalSearchList()
        {
            InitializeComponent();
        }

        public void InitializeRelationalSearchList(SearchFactory searchFactory)
        {
            // Clearing first means repeated calls rebuild the categories instead of adding them
            // twice.
            StackPanelBase.Children.Clear();
            System.Data.DataTable categories = searchFactory.GetSearchCategories();
            foreach (System.Data.DataRow category in categories.Rows)
            {                
                Expander expender = new Expander();
                // The first column of a category row is its name, which is also the key passed to
                // GetSearches.
                expender.Header = category[0].ToString();
                StackPanelBase.Children.Add(expender);

                System.Data.DataTable searches = searchFactory.GetSearches(category[0].ToString());

                List<RelationalSearchInfo> relationalSearches = AsRelastionalSearchInfoList(searches, category[0].ToString(), GRID_CHART);
                ListView lv2 = new ListView();

                lv2.ItemsSource = relationalSearches;
                lv2.Focusable = false;
                lv2.BorderBrush = null;
                // The item style centres content vertically and shows each search's Description as
                // its tooltip.
                var lvi = new Style(typeof(ListViewItem));

                lvi.Setters.Add(new Setter
                {
                    Property = ListViewItem.VerticalContentAlignmentProperty,
                    Value = VerticalAlignment.Center
                });

                lvi.Setters.Add(new Setter
                {
                    Property = ListViewItem.ToolTipProperty,
                    Value = new Binding("Description")
                });
                lv2.ItemContainerStyle = lvi;


                lv2.DataContext = relationalSearches;

                GridView gview = new GridView();
                lv2.PreviewMouseDown += new MouseButtonEventHandler(listView_PreviewMouseDown);
                lv2.MouseMove += new MouseEventHandler(listView_MouseMove);

                GridViewColumn gvc = new GridViewColumn();
                gvc.Header = "Name";
                lv2.FocusVisualStyle = null;
                gvc.DisplayMemberBinding = new Binding("Name");

                // Icon cell template: a StackPanel holding a 20 by 20 Image bound to SearchImage.
                DataTemplate ds = new DataTemplate();

                FrameworkElementFactory grid = new FrameworkElementFactory(typeof(StackPanel));
                ds.VisualTree = grid;

                FrameworkElementFactory insertImage = new FrameworkElementFactory(typeof(Image));
                insertImage.SetBinding(Image.SourceProperty, new Binding("SearchImage"));
                
                insertImage.SetValue(FrameworkElement.HeightProperty, (double)20);
                insertImage.SetValue(FrameworkElement.WidthProperty, (double)20);
                grid.AppendChild(insertImage);



                GridViewColumn gvc2 = new GridViewColumn();
                gvc2.Header = "Icon";
                gvc2.CellTemplate = ds;
                // The icon column is added before Name, so it appears leftmost.
                gview.Columns.Add(gvc2);

                gview.Columns.Add(gvc);

                var gvhs = new Style(typeof(GridViewColumnHeader));
                // Column headers are collapsed, so only the rows show.
                gvhs.Setters.Add(new Setter(GridViewColumnHeader.VisibilityProperty, Visibility.Collapsed));
                gview.ColumnHeaderContainerStyle = gvhs;

                lv2.View = gview;
                expender.Content = lv2;
                expender.IsExpanded = true;
                
            }
        }

        private void listView_MouseMove(object sender, MouseEventArgs e)
        {

            // Releasing the left button cancels the pending drag.
            if (e.LeftButton != MouseButtonState.Pressed) { dragStartPoint = null; }
            if (dragStartPoint != null)
            {
                // Get the ListView the drag started in
                ListView listView = sender as ListView;
                // Find the data behind the selected ListViewItem
                RelationalSearchInfo relationalSearch = listView == null ? null : listView.SelectedItem as RelationalSearchInfo;
                if (relationalSearch == null) { return; }
                // Initialize the drag & drop operation
                string xaml = System.Windows.Markup.XamlWriter.Save(relationalSearch);

                // The selected search travels as XAML text inside the DragObject. DoDragDrop
                // offers only a copy and returns when the drop ends.
                OSIsoft.Sql.Ui.Detail.DragObject dragObject = new OSIsoft.Sql.Ui.Detail.DragObject();
                
                dragObject.Xaml = xaml;
                DragDrop.DoDragDrop(this, dragObject, DragDropEffects.Copy);
                e.Handled = true;

            }
        }

        private void listView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing any mouse button inside a list arms the drag for the next move.
            dragStartPoint = e.GetPosition(this);
        }

        /// <summary>
        /// Maps each search row: column 0 gives Name and column 1 gives Description. Category and
        /// icon URI are the same for every entry, and SearchId is set to 1 for each.
        /// </summary>
        private List<RelationalSearchInfo> AsRelastionalSearchInfoList(System.Data.DataTable dataTable, String categoryName, String imageSource)
        {
            var resultList = new List<RelationalSearchInfo>();

            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                try
                {
                    resultList.Add(new RelationalSearchInfo
                    {
                        SearchId = 1,
                        CategoryName = categoryName,
                        Name = row[0].ToString(),
                        SearchImage = (ImageSource)new ImageSourceConverter().ConvertFrom(imageSource),
                        Description = row[1].ToString()
                    });
                }
                catch
                {
                    // If the image conversion throws, the entry is still added, with no icon.
                    resultList.Add(new RelationalSearchInfo
                    {
                        SearchId = 1,
                        CategoryName = categoryName,
                        Name = row[0].ToString(),
                        SearchImage = null,
                        Description = row[1].ToString()
                    });
                }
            }

            return resultList;
        }
    }
}
