/*
 * Hosts a searchable query block on a designer canvas, showing a search's input parameters and
 * selectable output columns in two collapsible grids. Adapter collections feed the grids, and
 * their PropertyChanged handlers copy user edits back into the underlying Search and notify the
 * canvas. A block is built either from a Search, which fills the adapters immediately, or by
 * deserialization, where the Initialized handler pushes restored adapter values into the Search
 * and the Loaded handler recreates connections. Loaded also measures the header rows, caps the
 * grid rows and sizes the DesignerItem; from then on the expander and SizeChanged handlers share
 * manualRecalculation and the WasExpanded flags to keep row heights and item height in step.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

using OSIsoft.Sql.Ui.Detail;
using OSIsoft.Sql.PIRelationalSearches;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaction logic for QueryBuilderSearch.xaml
    /// </summary>
    public partial class QueryBuilderSearch : UserControl
    {
        /// <summary>
        /// Pixel height of one grid row; every height calculation below counts rows in multiples of
        /// this value.
        /// </summary>
        const int rowHeight = 16;

        /// <summary>
        /// Sum of the three fixed header row heights, measured once in the Loaded handler; it is
        /// zero until then.
        /// </summary>
        private double totalHeaderHeight;
        /// <summary>
        /// Parameter and column counts cached from the grids in the Loaded handler and used by the
        /// resize and proportion calculations.
        /// </summary>
        private int parameterCount;
        private int columnCount;
        /// <summary>
        /// Set by the matching Expanded handler so that the next resize of the DesignerItem gives
        /// the remaining space to the row that was just opened; cleared after that resize uses it.
        /// </summary>
        private bool inputParameterWasExpanded = false;
        private bool selectListWasExpanded = false;
        private DesignerItem designerItem;
        /// <summary>
        /// True while an expander handler is changing the DesignerItem's height, so the SizeChanged
        /// that this causes is ignored instead of recomputing the rows again.
        /// </summary>
        private bool manualRecalculation = false;

        /// <summary>
        /// True for instances made by the parameterless constructor; the Loaded handler then
        /// rebuilds connections, reruns the sizing once and clears it.
        /// </summary>
        internal bool isDeserialized;

        private Search search;

        private RowDefinition headerRow;
        private RowDefinition inputParametersHeaderRow;
        private RowDefinition inputParametersRow;
        private RowDefinition selectListHeaderRow;
        private RowDefinition selectListRow;
        private Expander expInputParameters;
        private Expander expSelectList;
        private DataGrid dgInputParameters;
        private DataGrid dgSelectList;
        private string searchCategoryName;
        private string searchName;
        private DesignerCanvas parentDesignerCanvas;
        private ObservableCollection<ConnectionAdapter> connectionAdapterObservableCollection;
        private ObservableCollection<SearchColumnAdapter> searchColumnAdapterObservableCollection;
        private ObservableCollection<SearchParameterAdapter> searchParameterAdapterObservableCollection;

        internal Search Search
        {
            get { return search; }
            set
            {
                if (search != value)
                {
                    search = value;
                }
            }
        }

        /// <summary>
        /// Setting this, or SearchName, creates the Search once both names are known and no Search
        /// exists, so the two may be assigned in either order. Unlike SearchName, an exception from
        /// CreateSearch here reaches the caller.
        /// </summary>
        public string SearchCategoryName
        {
            get { return searchCategoryName; }
            set
            {
                searchCategoryName = value;

                if (search == null && searchName != null && searchCategoryName != null)
                {
                    PISearchFactory factory = new PISearchFactory();
                    Search = factory.CreateSearch(searchCategoryName, searchName);
                }
            }
        }

        public string SearchName
        {
            get { return searchName; }
            set
            {
                searchName = value;

                // A failed CreateSearch is only traced, which leaves Search null.
                if (Search == null && searchName != null && searchCategoryName != null)
                {
                    PISearchFactory factory = new PISearchFactory();
                    try
                    {
                        Search = factory.CreateSearch(searchCategoryName, searchName);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }
                }
            }
        }

        public DesignerCanvas ParentDesignerCanvas
        {
            get
            {
                // Falls back to the canvas holding the parent DesignerItem; a cast fails with a
                // NullReferenceException if the control is not inside a DesignerItem on a
                // DesignerCanvas.
                if (parentDesignerCanvas == null)
                    return (this.Parent as DesignerItem).Parent as DesignerCanvas;
                else
                    return parentDesignerCanvas;
            }
        }

        /// <summary>
        /// Saved links from this block's connectors to other items, read back by the Loaded handler
        /// to recreate Connection objects.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ObservableCollection<ConnectionAdapter> ConnectionAdapterObservableCollection
        {
            get { return connectionAdapterObservableCollection; }
            set { connectionAdapterObservableCollection = value; }
        }
        public ObservableCollection<SearchColumnAdapter> SearchColumnAdapterObservableCollection
        {
            get { return searchColumnAdapterObservableCollection; }
            set { searchColumnAdapterObservableCollection = value; }
        }

        public ObservableCollection<SearchParameterAdapter> SearchParameterAdapterObservableCollection
        {
            get { return searchParameterAdapterObservableCollection; }
            set { searchParameterAdapterObservableCollection = value; }
        }

        /// <summary>
        /// Used when the control is restored: the collections start empty and are filled before the
        /// Initialized and Loaded handlers run, which then push their values into the Search.
        /// </summary>
        public QueryBuilderSearch()
        {
            connectionAdapterObservableCollection = new ObservableCollection<ConnectionAdapter>();
            searchParameterAdapterObservableCollection = new ObservableCollection<SearchParameterAdapter>();
            searchColumnAdapterObservableCollection = new ObservableCollection<SearchColumnAdapter>();

            isDeserialized = true;

            this.Initialized += new EventHandler(QueryBuilderSearch_Initialized);
            this.Loaded += new RoutedEventHandler(QueryBuilderSearch_Loaded);
        }

        /// <summary>
        /// Builds a block for a live search: grids are located, one adapter is made per search
        /// column and per parameter, and the grids are bound to the adapters.
        /// </summary>
        public QueryBuilderSearch(Search search)
        {
            connectionAdapterObservableCollection = new ObservableCollection<ConnectionAdapter>();
            searchParameterAdapterObservableCollection = new ObservableCollection<SearchParameterAdapter>();
            searchColumnAdapterObservableCollection = new ObservableCollection<SearchColumnAdapter>();

            InitializeComponent();

            isDeserialized = false;

            InitializeQueryBuilderSearchControls();

            this.Initialized += new EventHandler(QueryBuilderSearch_Initialized);
            this.Loaded += new RoutedEventHandler(QueryBuilderSearch_Loaded);

            Search = search;
            // The field is set directly, so the SearchName setter and its factory call are
            // bypassed.
            searchName = search.Name;

            // bind our user interface columns (SearchColumnAdapters) to the underlying SearchColumns.
            // this is a little confusing since user interface objects are usually just a reflection
            // of the values of the underlying object, but i guess we want to maintain data-centricity.

            foreach (SearchColumn sc in search.Columns)
            {
                SearchColumnAdapter item;

                searchColumnAdapterObservableCollection.Add(item = new SearchColumnAdapter(sc));

                // now we need our handler for when our user interface object properties change value.
                // we need to bubble up those changes to the underlying SearchColumn values.

                item.PropertyChanged += new PropertyChangedEventHandler(searchColumnAdapter_PropertyChanged);
            }

            // ... and according to the same design pattern, we must do the same for our collection of parameters

            foreach (SearchParameter sp in search.Parameters)
            {
                SearchParameterAdapter item;

                // Only the name and type are copied; parameter values start in the adapter's own
                // defaults and reach the Search through the handler below.
                searchParameterAdapterObservableCollection.Add(item = new SearchParameterAdapter()
                {
                    Name = sp.Name,
                    Type = sp.Type,
                });

                // make sure our underlying SearchParameter values are updated when our user interface controls change values.
                // in this case, the user interface control is a parameter input cell in the DataGrid embedded in the
                // QueryBuilderSearch.

                item.PropertyChanged += new PropertyChangedEventHandler(searchParameterAdapter_PropertyChanged);
            }

            InitializeGrids();
        }

        /// <summary>
        /// Copies a column adapter's selection back to the Search column with the same name; with
        /// duplicate names only the first match is updated, and a name with no match makes q null
        /// and throws.
        /// </summary>
        void searchColumnAdapter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ParentDesignerCanvas.NotifyOnChange("OnChange");

            var q = search.Columns.Where(item => item.Name == (sender as SearchColumnAdapter).Name).FirstOrDefault();

            q.IsSelected = (sender as SearchColumnAdapter).IsSelected;
        }

        /// <summary>
        /// Copies the edited parameter values into the Search parameter found by the adapter's
        /// name, after notifying the canvas that the design changed.
        /// </summary>
        void searchParameterAdapter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ParentDesignerCanvas.NotifyOnChange("OnChange");
            search.GetParameter((sender as SearchParameterAdapter).Name).Values = (sender as SearchParameterAdapter).Values;
        }

        /// <summary>
        /// Relies on the XAML layout: the root Grid has rows 0 to 4 for header, parameter header,
        /// parameter grid, column header and column grid, and children 1 to 4 are the two expander
        /// and grid pairs. A different layout leaves these fields null through the as casts.
        /// </summary>
        private void InitializeQueryBuilderSearchControls()
        {
            // initialize our convenience header variables with actual children of this user control.
          
            headerRow = (this.Content as Grid).RowDefinitions[0];
            inputParametersHeaderRow = (this.Content as Grid).RowDefinitions[1];
            inputParametersRow = (this.Content as Grid).RowDefinitions[2];
            selectListHeaderRow = (this.Content as Grid).RowDefinitions[3];
            selectListRow = (this.Content as Grid).RowDefinitions[4];

            expInputParameters = (this.Content as Grid).Children[1] as Expander;
            dgInputParameters = (this.Content as Grid).Children[2] as DataGrid;
            expSelectList = (this.Content as Grid).Children[3] as Expander;
            dgSelectList = (this.Content as Grid).Children[4] as DataGrid;
        }

        /// <summary>
        /// Rebuilds both grids' columns by hand: a read-only name column and an editable value
        /// column for parameters, and a read-only name column and a check box for columns, each
        /// half the width by star sizing.
        /// </summary>
        private void InitializeGrids()
        {
            // initialize datagrid for user input
            // linq select a column for the template and another for the binding

            dgInputParameters.RowHeight = rowHeight;
            dgInputParameters.AutoGenerateColumns = false;
            dgInputParameters.Columns.Clear();
            dgInputParameters.Columns.Add(new DataGridTextColumn() { Binding = new Binding { Path = new PropertyPath("Name") }, IsReadOnly = true, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            // The value column writes back on every keystroke, so the parameter adapter's
            // PropertyChanged, and from it the Search, is updated while the user types.
            dgInputParameters.Columns.Add(new DataGridTextColumn()
            {
                Binding = new Binding { Path = new PropertyPath("Value"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ValidatesOnExceptions = true, Mode = BindingMode.TwoWay },Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                EditingElementStyle = (dgInputParameters.Resources["errorStyle"] as Style)
            });

            // With ValidationStep.UpdatedValue the rule runs after the source is updated and
            // receives the BindingExpression, which CellDataInfoValidationRule needs to query the
            // adapter's IDataErrorInfo.
            CellDataInfoValidationRule cellDataInfoValidationRule = new CellDataInfoValidationRule();
            cellDataInfoValidationRule.ValidationStep = ValidationStep.UpdatedValue;
            ((dgInputParameters.Columns[1] as DataGridTextColumn).Binding as Binding).ValidationRules.Add(cellDataInfoValidationRule);

            dgSelectList.RowHeight = rowHeight;
            dgSelectList.AutoGenerateColumns = false;
            dgSelectList.Columns.Clear();
            dgSelectList.Columns.Add(new DataGridTextColumn() { Binding = new Binding { Path = new PropertyPath("Name") }, IsReadOnly = true, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            dgSelectList.Columns.Add(new DataGridCheckBoxColumn() { Binding = new Binding { Path = new PropertyPath("IsSelected") }, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
    
            dgInputParameters.ItemsSource = searchParameterAdapterObservableCollection;
            dgSelectList.ItemsSource = searchColumnAdapterObservableCollection;

            dgSelectList.Items.Refresh();
            dgInputParameters.Items.Refresh();
        }

       
        /// <summary>
        /// Runs for restored instances: it locates the controls, then pushes restored adapter
        /// values into the Search before the grids are shown.
        /// </summary>
        void QueryBuilderSearch_Initialized(object sender, EventArgs e)
        {
            InitializeQueryBuilderSearchControls();

            // make sure our collection of SearchParameterAdapters gets pushed down
            // to our underlying Search object before the user has a chance to see them
            // or change them

            foreach (SearchParameterAdapter item in searchParameterAdapterObservableCollection)
            {
                // A parameter with no restored values leaves the Search parameter's values
                // unchanged.
                if (item.Values.Count > 0)
                    Search.GetParameter(item.Name).Values = item.Values;
                item.PropertyChanged += new PropertyChangedEventHandler(searchParameterAdapter_PropertyChanged);
            }

            foreach (SearchColumnAdapter item in searchColumnAdapterObservableCollection)
            {
                Search.GetColumn(item.Name).IsSelected = item.IsSelected;
                item.PropertyChanged += new PropertyChangedEventHandler(searchColumnAdapter_PropertyChanged);
            }

            // reinitialize datagrid for user input 

            dgInputParameters.Items.Clear();
            dgSelectList.Items.Clear();
            InitializeGrids();
        }


        /// <summary>
        /// Hooks the four expander events; each sets the opened or closed row, then recomputes the
        /// DesignerItem's maximum and actual height under manualRecalculation.
        /// </summary>
        void ExpanderHandlings()
        {
            // set-up default expander behavior 

            expSelectList.Collapsed += (s, e) =>
            {
                manualRecalculation = true;

                selectListRow.Height = new GridLength(0);

                designerItem.MaxHeight = CalculateTotalMaxHeight();
                designerItem.Height = CalculateTotalHeight(inputParametersRow.ActualHeight, selectListRow.ActualHeight);

                manualRecalculation = false;
            };

            expSelectList.Expanded += (s, e) =>
            {
                manualRecalculation = true;
                selectListWasExpanded = true;

                // A row that is opened takes a height from CalculateSelectListHeight; the row's
                // ActualHeight is not refreshed until the next layout pass, so the height passed
                // on is the new Value unless the row is star sized.
                selectListRow.Height = CalculateSelectListHeight();

                designerItem.MaxHeight = CalculateTotalMaxHeight();
                designerItem.Height = CalculateTotalHeight(inputParametersRow.Height.IsStar ? inputParametersRow.ActualHeight : inputParametersRow.Height.Value, selectListRow.Height.IsStar ? selectListRow.ActualHeight : selectListRow.Height.Value);

                manualRecalculation = false;
            };


            expInputParameters.Collapsed += (s, e) =>
            {
                manualRecalculation = true;

                inputParametersRow.Height = new GridLength(0);

                designerItem.MaxHeight = CalculateTotalMaxHeight();
                designerItem.Height = CalculateTotalHeight(inputParametersRow.ActualHeight, selectListRow.ActualHeight);

                manualRecalculation = false;
            };
            expInputParameters.Expanded += (s, e) =>
            {
                manualRecalculation = true;
                inputParameterWasExpanded = true;

                inputParametersRow.Height = CalculateInputParametersHeight();

                designerItem.MaxHeight = CalculateTotalMaxHeight();
                designerItem.Height = CalculateTotalHeight(inputParametersRow.Height.IsStar ? inputParametersRow.ActualHeight : inputParametersRow.Height.Value, selectListRow.Height.IsStar ? selectListRow.ActualHeight : selectListRow.Height.Value);

                manualRecalculation = false;
            };
        }

        /// <summary>
        /// Tallest the DesignerItem may grow: headers plus a full row for every item in each open
        /// grid, plus 2 per open grid for borders. For example, headers of 60 with 3 parameters and
        /// 5 columns both open give 60 + 48 + 80 + 4 = 192.
        /// </summary>
        private double CalculateTotalMaxHeight()
        {
            if (expSelectList.IsExpanded && expInputParameters.IsExpanded)
                return totalHeaderHeight + rowHeight * dgInputParameters.Items.Count + rowHeight * dgSelectList.Items.Count + 2 * 2; // plus two for borders on dgSelectList and dgInutParameters
            else if (expInputParameters.IsExpanded)
                return totalHeaderHeight + rowHeight * dgInputParameters.Items.Count + 2;
            else if (expSelectList.IsExpanded)
                return totalHeaderHeight + rowHeight * dgSelectList.Items.Count + 2;
            else
                return totalHeaderHeight + 2;
        }

        /// <summary>
        /// Same shape as CalculateTotalMaxHeight but uses the given row heights; a closed grid
        /// contributes nothing, so its stale height does not matter.
        /// </summary>
        private double CalculateTotalHeight(double inputParametersRowHeight, double selectListRowHeight)
        {
            if (expSelectList.IsExpanded && expInputParameters.IsExpanded)
                return totalHeaderHeight + inputParametersRowHeight + selectListRowHeight + 2 * 2; // plus two for borders on dgSelectList and dgInutParameters
            else if (expInputParameters.IsExpanded)
                return totalHeaderHeight + inputParametersRowHeight + 2;
            else if (expSelectList.IsExpanded)
                return totalHeaderHeight + selectListRowHeight + 2;
            else
                return totalHeaderHeight + 2;
        }

        /// <summary>
        /// With parameters open, the column list takes the same share of its full height that the
        /// parameter row currently shows of its own. For example, a parameter row of 48 over 4
        /// parameters is 75 percent, and 8 columns give 128 * 0.75 = 96. When both the height and
        /// the count are zero the share is NaN and is treated as zero; otherwise the list shows at
        /// most 6 rows.
        /// </summary>
        private GridLength CalculateSelectListHeight()
        {
            if (expInputParameters.IsExpanded)
            {
                double percent = 100 * inputParametersRow.ActualHeight / (rowHeight * dgInputParameters.Items.Count);

                double result = columnCount * rowHeight;
                double percent1 = double.IsNaN(percent) ? 0 : percent;
                return new GridLength(result * percent1 / 100);

            }
            else
            {
                return new GridLength(rowHeight * Math.Min(dgSelectList.Items.Count, 6));
            }
        }

        /// <summary>
        /// Mirror of CalculateSelectListHeight: the parameter row takes the share the column row
        /// currently shows, or at most 6 rows when the column list is closed.
        /// </summary>
        private GridLength CalculateInputParametersHeight()
        {
            if (expSelectList.IsExpanded)
            {
                double percent = 100 * selectListRow.ActualHeight / (rowHeight * dgSelectList.Items.Count);

                double result = parameterCount * rowHeight;
                double percent1 = double.IsNaN(percent) ? 0 : percent;

                double IRHeight = result * percent1 / 100;
                return new GridLength(IRHeight);
            }
            else
            {
                return new GridLength(rowHeight * Math.Min(dgInputParameters.Items.Count, 6));
            }
        }

        private void DesignerItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DesignerItem_SizeChanged(e.NewSize.Height, e.NewSize.Width);
        }

        // dynamically size each of the rows fill up all of the available space, but never go past their maximum.

        private void DesignerItem_SizeChanged(double height, double width)
        {
            if (manualRecalculation)
                return;

            // when the DesignerItem is resized, we'll want to adjust the size of the QueryBuilderSearch accordingly

            this.Height = height;
            this.Width = width;

            if (expInputParameters.IsExpanded && expSelectList.IsExpanded)
            {
                if (columnCount == 0)
                    selectListRow.Height = new GridLength(0);

                // Right after an expander opened, that row takes all space left after the headers
                // and the other row, never below zero; only one of the two flags is honoured and
                // cleared per resize.
                if (inputParameterWasExpanded || selectListWasExpanded)
                {
                    if (inputParameterWasExpanded)
                    {
                        if (parameterCount == 0)
                        {
                            inputParametersRow.Height = new GridLength(0);
                        }
                        else
                        {
                            inputParametersRow.Height = new GridLength(Math.Max(0, this.Height - totalHeaderHeight - selectListRow.Height.Value));
                        }
                        inputParameterWasExpanded = false;
                    }
                    else
                    {
                        if (columnCount == 0)
                        {
                            selectListRow.Height = new GridLength(0);
                        }
                        else
                        {
                            selectListRow.Height = new GridLength(Math.Max(0, this.Height - totalHeaderHeight - inputParametersRow.Height.Value));
                        }
                        selectListWasExpanded = false;
                    }
                }
                else
                {
                    // proportional to number of rows in each

                    if (columnCount == 0)
                    {

                        selectListRow.Height = new GridLength(0);
                    }
                    else
                    {
                        selectListRow.Height = new GridLength(Math.Min(Math.Max(0, height - totalHeaderHeight) * columnCount / (columnCount + parameterCount) + 2, columnCount * rowHeight + 2)); // plus two for listview border
                    }

                    if (parameterCount == 0)
                    {
                        inputParametersRow.Height = new GridLength(0);
                    }
                    else
                    {
                        inputParametersRow.Height = new GridLength(Math.Max(0, this.Height - totalHeaderHeight - selectListRow.Height.Value));
                    }
                }
            }
            else if (expInputParameters.IsExpanded)
            {
                // With one grid open, that grid takes everything left after the headers and the
                // other row's stored height; an empty grid collapses to zero.
                if (parameterCount == 0)
                {
                    inputParametersRow.Height = new GridLength(0);
                }
                else
                {
                    inputParametersRow.Height = new GridLength(Math.Max(0, this.Height - totalHeaderHeight - selectListRow.Height.Value));
                }
            }
            else if (expSelectList.IsExpanded)
            {
                if (columnCount == 0)
                {
                    selectListRow.Height = new GridLength(0);
                }
                else
                {
                    selectListRow.Height = new GridLength(Math.Max(0, this.Height - totalHeaderHeight - inputParametersRow.Height.Value));
                }
            }
            else
            {
                selectListRow.Height = new GridLength(0);
                inputParametersRow.Height = new GridLength(0);
            }
        }





        /// <summary>
        /// Recursively visits every logical child below obj, going one level deeper per call;
        /// objects that are not DependencyObjects stop the walk.
        /// </summary>
        void PrintLogicalTree(int depth, object obj)
        {
            if (!(obj is DependencyObject))
                return;

            foreach (object child in LogicalTreeHelper.GetChildren((DependencyObject)obj))
                PrintLogicalTree(depth + 1, child);
        }

        /// <summary>
        /// Recursively visits every visual child below obj, one level deeper per call.
        /// </summary>
        void PrintVisualTree(int depth, DependencyObject obj)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                PrintVisualTree(depth + 1, VisualTreeHelper.GetChild(obj, i));
        }

        /// <summary>
        /// First throws InvalidOperationException when the item has no connector with that
        /// orientation.
        /// </summary>
        Connector GetConnector(DesignerItem designerItem, ConnectorOrientation orientation)
        {
            return designerItem.Connectors.Where(item => item.Orientation == orientation).First();
        }

        /// <summary>
        /// Finds the canvas item with the given Guid; First throws InvalidOperationException when
        /// none matches.
        /// </summary>
        DesignerItem GetDesignerItem(Guid guid)
        {
            return ParentDesignerCanvas.Children.OfType<object>().Where(item => item is DesignerItem && (item as DesignerItem).DesignerItemGuid == guid).First() as DesignerItem;
        }

        /// <summary>
        /// Runs once the control sits inside its DesignerItem. Connections are rebuilt first, then
        /// row heights and maxima, then the DesignerItem is sized, and only then are the expander
        /// and SizeChanged handlers hooked, so the initial sizing cannot trigger them. Any
        /// exception ends the setup and is only traced.
        /// </summary>
        void QueryBuilderSearch_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                designerItem = this.Parent as DesignerItem;

                designerItem.IsSelected = false;

                // create the connections between this designeritem and all of the designeritems that it is connected to

                if (isDeserialized && ConnectionAdapterObservableCollection.Count > 0)
                {
                    foreach (ConnectionAdapter connectionAdapter in ConnectionAdapterObservableCollection)
                    {
                        try
                        {
                            Connector sourceConnector = GetConnector(this.Parent as DesignerItem, connectionAdapter.SourceConnectorOrientation);
                            DesignerItem sinkDesignerItem = GetDesignerItem(connectionAdapter.SinkDesignerItemGuid);
                            Connector sinkConnector = GetConnector(sinkDesignerItem, connectionAdapter.SinkConnectorOrientation);

                            ParentDesignerCanvas.Children.Add(new Connection(sourceConnector, sinkConnector));
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex.Message);
                        }
                    }
                }

                // finish setting up the collective rows heights for the inputparameter and selectlist expanders

                inputParametersRow.Height = new GridLength(dgInputParameters.Items.Count == 0 ? 0 : dgInputParameters.RowHeight * Math.Min(dgInputParameters.Items.Count, 6) + 2); // 2 is for listview border
                selectListRow.Height = new GridLength(dgSelectList.Items.Count == 0 ? 0 : dgSelectList.RowHeight * Math.Min(dgSelectList.Items.Count, 6) + 2); // 2 is for listview border

                // The header rows are read from their fixed heights, since their ActualHeight may
                // not yet be set.
                totalHeaderHeight = headerRow.Height.Value + inputParametersHeaderRow.Height.Value + selectListHeaderRow.Height.Value;

                parameterCount = dgInputParameters.Items.Count;
                columnCount = dgSelectList.Items.Count;

                // A row may never grow beyond all of its items plus the border; an empty grid is
                // pinned to zero height.
                selectListRow.MaxHeight = columnCount == 0 ? 0 : (columnCount * rowHeight + 2); // 2 is for listview border
                inputParametersRow.MaxHeight = parameterCount == 0 ? 0 : (parameterCount * rowHeight + 2); // 2 is for listview border

                // initialize the designeritem to its maximum header

                designerItem.MaxHeight = totalHeaderHeight + dgInputParameters.RowHeight * dgInputParameters.Items.Count + dgSelectList.RowHeight * dgSelectList.Items.Count + 2 * 3; // plus three for borders on datagrids and edges
                designerItem.Height = CalculateTotalHeight(inputParametersRow.ActualHeight, selectListRow.ActualHeight);

                ExpanderHandlings();

                designerItem.SizeChanged += new SizeChangedEventHandler(DesignerItem_SizeChanged);

                // Mouse presses on the item are routed to the canvas handlers, which must exist on
                // the DesignerItem's parent canvas.
                designerItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(((designerItem.Parent as DesignerCanvas)).newItem_PreviewMouseLeftButtonDown);
                designerItem.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(((designerItem.Parent as DesignerCanvas)).newItem_PreviewMouseLeftButtonUp);

                // A restored block gets one resize pass with its current size so the rows fill the
                // item; clearing the flag keeps later Loaded events from repeating it.
                if (isDeserialized)
                {
                    DesignerItem_SizeChanged(designerItem.Height, designerItem.Width);
                    isDeserialized = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("{0}", ex.Message));
            }
        }
    }





    /// <summary>
    /// Walks a visual tree, checking every local binding against its validation rules. Only
    /// TextBlock elements are checked; a failing rule marks the binding invalid with a fixed error
    /// text, and the result is false if any element anywhere below fails.
    /// </summary>
    public static class Validator
    {
        public static bool IsValid(DependencyObject parent)
        {
            // Validate all the bindings on the parent
            bool valid = true;

            LocalValueEnumerator localValues = parent.GetLocalValueEnumerator();

            while (localValues.MoveNext())
            {
                LocalValueEntry entry = localValues.Current;

                if (BindingOperations.IsDataBound(parent, entry.Property))
                {
                    Binding binding = BindingOperations.GetBinding(parent, entry.Property);

                    foreach (ValidationRule rule in binding.ValidationRules)
                    {
                        if (parent is TextBlock && !rule.Validate((parent as TextBlock).GetBindingExpression(entry.Property), System.Globalization.CultureInfo.CurrentCulture).IsValid)
                        {
                            ValidationError ve = new ValidationError(new CellDataInfoValidationRule(), (parent as TextBlock).GetBindingExpression(entry.Property));
                            ve.ErrorContent = "This is not a valid e-mail address";
                            Validation.MarkInvalid((parent as TextBlock).GetBindingExpression(entry.Property), ve);

                            valid = false;
                        }
                    }
                }
            }

            // Validate all the bindings on the children
            for (int i = 0; i != VisualTreeHelper.GetChildrenCount(parent); ++i)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (!IsValid(child)) { valid = false; }
            }

            return valid;
        }
    }

    /// <summary>
    /// Lets IDataErrorInfo on the bound item decide validity: the binding's path names the
    /// property, and a non-empty error string from the item's indexer fails with that string. It
    /// expects the BindingExpression that ValidationStep.UpdatedValue supplies, and a null
    /// expression or an item without IDataErrorInfo throws.
    /// </summary>
    public class CellDataInfoValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            BindingExpression expression = value as BindingExpression;

            IDataErrorInfo info = expression.DataItem as IDataErrorInfo;
            string name = expression.ParentBinding.Path.Path;
            string error = info[name];

            if (!string.IsNullOrEmpty(error))
                return new ValidationResult(false, error);

            return ValidationResult.ValidResult;
        }
    }
}
