/*
 * Wraps the shared editor base into a query designer: it exposes the designer and result panes
 * from the base class, holds an optional connection and relational data source, and passes events
 * on to its own subscribers. Both constructors end in Initialize, which aliases the panes,
 * prepares the dispatcher delegates and the one-second clock used by the executor part, and defers
 * canvas subscription until Loaded. Once loaded, every change on the designer canvas is raised
 * again as this control's OnChange, and a connection status notice is sent if a connection is
 * present. SerializeQueryBuilder blanks search values that are being edited and then writes the
 * canvas out as XAML text.
 */
using OSIsoft.Sql.Ui.Detail;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// The query builder UI component
    /// </summary>
    public partial class QueryBuilder : QueryEditorBaseClass<QueryBuilderPane, ResultPane>
    {
        #region Accesors / Mutators

        /// <summary>
        /// Gets the query builder pane control.
        /// </summary>
        /// <value>
        /// The query builder pane control.
        /// </value>
        public QueryBuilderPane QueryBuilderPane
        {
            get { return queryBuilderPane; }
        }

        /// <summary>
        /// Gets the result pane control.
        /// </summary>
        /// <value>
        /// The result pane control.
        /// </value>
        public ResultPane ResultPane
        {
            get { return resultPane; }
        }

        #endregion

        /// <summary>
        /// The query builder pane
        /// </summary>
        private QueryBuilderPane queryBuilderPane;

        /// <summary>
        /// The result pane
        /// </summary>
        private ResultPane resultPane;

        /// <summary>
        /// The connection
        /// </summary>
        private DbConnection connection = null;

        /// <summary>
        /// The relational data source
        /// </summary>
        private IRelationalDataSource relationalDataSource = null;

        #region Events

        /// <summary>
        /// "The OnChange event" - part of OnChange Event Implementation
        /// </summary>
        public event OnChangeEventHandler OnChange;
        
        /// <summary>
        /// Notifies the on change event.
        /// </summary>
        /// <param name="info">The event descriptor.</param>
        internal void NotifyOnChange(string info)
        {
            // Subscribers get a fresh OnChangeEventArgs each time, and the info string is not
            // passed on to them.
            if (OnChange != null)
            {
                OnChange(this, new OnChangeEventArgs());
            }
        }

        /// <summary>
        /// "The ConnectionStatusChanged event" - part of ConnectionStatusChanged Event Implementation
        /// </summary>
        public event ConnectionStatusChangedEventHandler ConnectionStatusChanged;

        /// <summary>
        /// Notifies the status changed event.
        /// </summary>
        /// <param name="info">The event descriptor.</param>
        private void NotifyConnectionStatusChanged(string info)
        {
            if (ConnectionStatusChanged != null)
            {
                // Empty strings replace the data source and source name when the connection or
                // relational source is null, so handlers never receive null for either value.
                ConnectionStatusChanged(this, new ConnectionStatusChangedEventArgs(ConnectionStatus, connection == null ? String.Empty : connection.DataSource, relationalDataSource == null ? String.Empty : relationalDataSource.GetName()));
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the connection and relational source null, so the Loaded handler raises no
        /// ConnectionStatusChanged for an instance built this way.
        /// </summary>
        public QueryBuilder()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryBuilder" /> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="relationalDataSource">The relational data source.</param>
        public QueryBuilder(DbConnection connection, IRelationalDataSource relationalDataSource)
        {
            // Either argument may be null; the status notification then reports an empty string
            // for the missing part.
            this.connection = connection;
            this.relationalDataSource = relationalDataSource;
            Initialize();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // Keeps this class's own references to the base class's editor and result panes; this
            // class's resultPane hides the base field of the same name, which is why the base
            // qualifier is needed here.
            queryBuilderPane = editorPane;
            resultPane = base.resultPane;

            // The delegates are built once and reused whenever work is marshalled back to the UI
            // thread through the Dispatcher.
            delegateThreadFinished = new DelegateThreadFinished(ThreadFinished);
            delegateSetElapsedTime = new DelegateSetElapsedTime(SetElapsedTime);

            // The Windows Forms timer ticks every 1000 ms and stays stopped until Execute starts
            // it; each tick adds one second to the elapsed-time display.
            Clock.Interval = 1000;
            Clock.Enabled = false;
            this.Clock.Tick += new System.EventHandler(this.Clock_Tick);
            this.Loaded += new RoutedEventHandler(QueryBuilder_Loaded);
        }
        #endregion

        #region Query Builder Loaded Posterior to All Properties Set in XAML


        /// <summary>
        /// Handles the Loaded event of the QueryBuilder object.  Necessary to handle events on subcontrols now
        /// that properties can be set via XAML after the constructor has run.
        /// Subscribes to the OnChange event of the DesignerCanvasControl and notifies the ConnectionStatusChanged of "initial conditions"
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void QueryBuilder_Loaded(object source, RoutedEventArgs e)
        {
            this.QueryBuilderPane.DesignerCanvasControl.OnChange -= new OnChangeEventHandler(DesignerCanvasControl_OnChange);
            this.QueryBuilderPane.DesignerCanvasControl.OnChange += new OnChangeEventHandler(DesignerCanvasControl_OnChange);
            // Status is announced only when the connection field is non-null at load time.
            if (connection != null)
            {
                NotifyConnectionStatusChanged("ConnectionStatus");
            }
        }

        /// <summary>
        /// Handles the OnChange event of the DesignerCanvasControl (subcontrol) .
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="OnChangeEventArgs"/> instance containing the event data.</param>
        private void DesignerCanvasControl_OnChange(object sender, OnChangeEventArgs e)
        {
            NotifyOnChange("OnChange");
        }
        #endregion

        #region Help Functions
        /// <summary>
        /// Serializes the query builder.
        /// </summary>
        /// <returns>A string representation of the the QueryBuilder object</returns>
        public string SerializeQueryBuilder()
        {

            // Reset inEdit criteria to false to save
            IEnumerable<object> DesignerItems = QueryBuilderPane.DesignerCanvasControl.Children.OfType<object>().Where(item => item is DesignerItem);
                    
            // Each DesignerItem's Content is expected to be a QueryBuilderSearch; only the first
            // adapter flagged inEdit in each item is blanked, so the value under edit is saved as
            // empty.
            foreach (DesignerItem DesignerItem in DesignerItems)
                {
                    SearchParameterAdapter ee = (DesignerItem.Content as QueryBuilderSearch).SearchParameterAdapterObservableCollection.Where(item => item.inEdit).FirstOrDefault();
                    if (ee != null)
                    {
                        ee.Value = ""; // Should substitute an empty value to save
                    }
                }

            // XamlWriter serializes the canvas together with its children, so the saved text
            // contains the blanked values.
            return System.Windows.Markup.XamlWriter.Save(this.QueryBuilderPane.DesignerCanvasControl);
        }
    #endregion
    }
}
