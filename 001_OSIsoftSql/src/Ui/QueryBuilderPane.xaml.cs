/*
 * Hosts the designer canvas inside a scroll viewer and turns the canvas content into a database
 * command. The constructor finds the scroll viewer and canvas declared in markup. DeserializeXaml
 * can swap in a canvas loaded from saved markup. CreateCommand reads the query from the first
 * designer item on whichever canvas is current at the time.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OSIsoft.Sql.Ui;
using OSIsoft.Sql.RelationalSearches;
using OSIsoft.Sql.Ui.Detail;
using System.IO;
using System.Xml;
using System.Windows.Markup;

namespace OSIsoft.Sql.Ui
{
    public partial class QueryBuilderPane : UserControl, ICommandSource
    {
        private DesignerCanvas designerCanvas;
        private ScrollViewer scrollViewer;

        internal DesignerCanvas DesignerCanvasControl
        {
          get { return this.designerCanvas; }
        }

        public ScrollViewer ScrollViewer
        {
            get { return this.scrollViewer; }
        }
        public QueryBuilderPane()
        {
            InitializeComponent();
            
            // The canvas is read from the content of the Grid's first child. The markup must
            // therefore keep the ScrollViewer as the first child with a DesignerCanvas directly
            // inside it; otherwise designerCanvas stays null.
            foreach (var element in gQueryBuilderPane.Children)
            {
                if (element is ScrollViewer)
                {
                    //if any of children is ScrollViewer we choose it as the ScrollViewer
                    scrollViewer = element as ScrollViewer;
                    
                    //and ha the DesignerCanvas as his child
                    designerCanvas = (gQueryBuilderPane.Children[0] as ScrollViewer).Content as DesignerCanvas;
                }
            }
        }

        /// <summary>
        /// Needs the scroll viewer found by the constructor. The markup's root element must be a
        /// DesignerCanvas, or the cast throws InvalidCastException. The old canvas is replaced, not
        /// merged with the new one; its OnChange subscribers move to the new one.
        /// </summary>
        public void DeserializeXaml(string xamlString)
        {

            // Wrap the XAML in a stream

            StringReader stringReader = new StringReader(xamlString);

            // Create an XmlReader around our stream

            XmlReader reader = XmlReader.Create(stringReader);

            // Load the DesignerCanvas

           DesignerCanvas loadedCanvas = (DesignerCanvas)XamlReader.Load(reader);

            // The old canvas's change subscribers move to the loaded one

           designerCanvas.MoveSubscribersTo(loadedCanvas);
           designerCanvas = loadedCanvas;

            // Add it to the scroll viewer as content

            scrollViewer.Content = designerCanvas;

        }

        private void PrintLogicalTree(int depth, object obj)
        {
            if (!(obj is DependencyObject)) return;

            foreach (object child in LogicalTreeHelper.GetChildren(obj as DependencyObject))
            {
                PrintLogicalTree(depth + 1, child);
            }
        }

        private void PrintVisualTree(int depth, DependencyObject obj)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                PrintVisualTree(depth + 1, VisualTreeHelper.GetChild(obj, i));
            }
        }

        public IDbCommand CreateCommand(IDbConnection connection)
        {
            string queryText = "";
            // Only the first DesignerItem among the canvas children is used, and its content is
            // cast to QueryBuilderSearch. With no item, queryText stays empty.
            DesignerItem designerItem = (from item in DesignerCanvasControl.Children.OfType<object>()
                         where item is DesignerItem 
                         select item).FirstOrDefault() as DesignerItem;
            if (designerItem != null)
            {
                queryText = (designerItem.Content as QueryBuilderSearch).Search.GenerateSqlQuery();
            }

            // The command comes from the given connection, and the caller owns it and must dispose
            // it.
            IDbCommand command = connection.CreateCommand();
            command.CommandText = queryText ;
            return command;
        }

        public bool SelectCurrent()
        {
            throw new System.NotSupportedException();
        }
    }
}
