/*
 * Lets a user drag a search header's outer container around a canvas and rename the header in
 * place. An invisible Thumb turns drag offsets into canvas moves and opens a hidden TextBox on
 * double-click. The TextBox copies its text back into the TextBlock on Enter or on losing focus,
 * while Escape hides it without copying.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace OSIsoft.Sql.Ui
{
    public partial class QueryBuilderSearchHeader : UserControl
    {

        public QueryBuilderSearchHeader()
        {
            InitializeComponent();
        }
        

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moves the element three parents up (Grid, then UserControl, then its parent) by
            // adding each drag delta to its Canvas position; for example, Left 40 with
            // HorizontalChange 5 becomes 45.
            Canvas.SetLeft(((this.Parent as Grid).Parent as UserControl).Parent as UIElement, Canvas.GetLeft(((this.Parent as Grid).Parent as UserControl).Parent as UIElement) + e.HorizontalChange);
            Canvas.SetTop(((this.Parent as Grid).Parent as UserControl).Parent as UIElement, Canvas.GetTop(((this.Parent as Grid).Parent as UserControl).Parent as UIElement) + e.VerticalChange);
        }

        private void Thumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Seeds the editor with the current name and selects all of it, so typing replaces the
            // old name.
            textBox.Text = textBlock.Text;
            textBox.Visibility = Visibility.Visible;
            textBox.Focus();
            textBox.SelectAll();
        }

        /// <summary>
        /// Commits only while the editor is still open; Enter and Escape hide it first, so the
        /// focus loss that follows copies nothing more.
        /// </summary>
        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textBox.Visibility == Visibility.Visible) // avoids altering name after escape
            {
                textBlock.Text = textBox.Text;
                textBox.Visibility = Visibility.Hidden;
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                textBlock.Text = textBox.Text;
                textBox.Visibility = Visibility.Hidden;
            }

            else if(e.Key == Key.Escape)
            {
                // Hides the editor without copying, so the TextBlock keeps its old name and the
                // later LostFocus finds the box hidden.
                textBox.Visibility = Visibility.Hidden;
            }
        }
    }
}
