using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// A node of the schema explorer tree: shows an image beside its text and carries the server,
    /// catalog, connection and schema restrictions that the node stands for.
    /// </summary>
    public class ImageTreeViewItem : TreeViewItem
    {
        private readonly Image image = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 3, 0) };
        private readonly TextBlock textBlock = new TextBlock();
        private Uri imageUrl;

        public ImageTreeViewItem()
        {
            StackPanel stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            stackPanel.Children.Add(image);
            stackPanel.Children.Add(textBlock);
            Header = stackPanel;
        }

        /// <summary>The text shown; it may hold a count or a state after the name.</summary>
        public string Text
        {
            get { return textBlock.Text; }
            set { textBlock.Text = value; }
        }

        /// <summary>The name of the object itself.</summary>
        public string RawText { get; set; }

        public string ServerName { get; set; }

        public string CatalogType { get; set; }

        public DbConnection Connection { get; set; }

        public NodeType NodeType { get; set; }

        public string[] Restrictions { get; set; }

        public IRelationalDataSource RelationalDataSource { get; set; }

        /// <summary>The pack URI of the image shown beside the text.</summary>
        public Uri ImageUrl
        {
            get { return imageUrl; }
            set
            {
                imageUrl = value;
                image.Source = value == null ? null : new BitmapImage(value);
            }
        }
    }
}
