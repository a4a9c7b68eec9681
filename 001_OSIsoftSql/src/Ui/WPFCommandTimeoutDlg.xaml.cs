/*
 * Keeps a timeout text box and a scroll bar holding the same whole number of seconds. Typing is
 * limited to digits, and the arrow and page keys step the number. Each control's change handler
 * writes into the other, with guards that stop an update bouncing back or refilling a box the user
 * has just cleared. OK and Cancel only set DialogResult and leave the entered value in the text
 * box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaction logic for WPFCommandTimeoutDlg.xaml
    /// </summary>

    public partial class WPFCommandTimeoutDlg : Window
    {
        public WPFCommandTimeoutDlg()
        {
            InitializeComponent();
            DataObject.AddPastingHandler(this.textBox1, textBox1_Pasting);
        }

        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            string text = e.DataObject.GetData(DataFormats.Text) as string;
            if (string.IsNullOrEmpty(text))
            {
                e.CancelCommand();
                return;
            }
            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                {
                    e.CancelCommand();
                    return;
                }
            }
        }

        /// <summary>
        /// Setting DialogResult on a window shown with ShowDialog closes it and returns this value
        /// from ShowDialog.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Up adds one and Down subtracts one, never going below zero; an empty box counts as zero,
        /// so Up gives "1" and Down gives "0". The whole text is then selected so the next digit
        /// typed replaces it, and Handled stops the key from moving the caret.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            if (e.Key == Key.Up)
            {
                if (this.textBox1.Text == "")
                {
                    this.textBox1.Text = "1";
                }
                else
                {
                    this.textBox1.Text = (Convert.ToInt32(this.textBox1.Text) + 1).ToString();
                }
                this.textBox1.SelectAll();
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                if (this.textBox1.Text == "")
                {
                    this.textBox1.Text = "0";
                }
                else if (Convert.ToInt32(this.textBox1.Text) > 0)
                {
                    this.textBox1.Text = (Convert.ToInt32(this.textBox1.Text) - 1).ToString();
                }
                else
                {
                    this.textBox1.Text = "0";
                }
                this.textBox1.SelectAll();
                e.Handled = true;
            }

            // Page keys step by ten, again never below zero: 25 becomes 15, while 10 or 7 become 0
            // because only values above ten are reduced.
            if (e.Key == Key.PageUp)
            {
                if (this.textBox1.Text == "")
                {
                    this.textBox1.Text = "10";
                }
                else
                {
                    this.textBox1.Text = (Convert.ToInt32(this.textBox1.Text) + 10).ToString();
                }
                this.textBox1.SelectAll();
                e.Handled = true;
            }
            else if (e.Key == Key.PageDown)
            {
                if (this.textBox1.Text == "")
                {
                    this.textBox1.Text = "0";
                }
                else if (Convert.ToInt32(this.textBox1.Text) > 10)
                {
                    this.textBox1.Text = (Convert.ToInt32(this.textBox1.Text) - 10).ToString();
                }
                else
                {
                    this.textBox1.Text = "0";
                }
                this.textBox1.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each typed chunk gets through only if it parses as an Int32, so letters and a lone sign
        /// character never reach the text.
        /// </summary>
        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Int32 n;
            bool isNumeric = Int32.TryParse(e.Text, out n);

            if (isNumeric)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Editing uses left alignment instead of the right alignment set in XAML.
        /// </summary>
        private void textBox1_GotFocus(object sender, RoutedEventArgs e)
        {
            this.textBox1.TextAlignment = TextAlignment.Left;
            this.textBox1.SelectAll();
            e.Handled = true;
        }

        /// <summary>
        /// An empty box becomes "0" only when focus leaves, so the user can clear it while typing.
        /// </summary>
        private void textBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.textBox1.Text == "")
            {
                this.textBox1.Text = "0";
            }
        }

        /// <summary>
        /// Clearing the box sets the scroll bar to zero, and skipping the zero-and-empty case keeps
        /// that from writing "0" back mid-edit; the inner comparison writes only when the numbers
        /// differ, which ends the round trip with TextChanged.
        /// </summary>
        private void scrollBar1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.scrollBar1.Value != 0 || this.textBox1.Text != "")
            {
                if (this.textBox1.Text == "" || Convert.ToInt32(this.textBox1.Text) != this.scrollBar1.Value)
                {
                    this.textBox1.Text = Math.Round(this.scrollBar1.Value).ToString();
                }
            }            
        }

        /// <summary>
        /// The null check covers TextChanged firing while InitializeComponent applies Text="0",
        /// before scrollBar1 has been created.
        /// </summary>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.scrollBar1 != null && this.textBox1 != null)
            {
                if (this.textBox1.Text != "")
                {
                    this.scrollBar1.Value = Convert.ToInt32(this.textBox1.Text);
                }
                else
                {
                    this.scrollBar1.Value = 0;
                }
            }
        }
    }
}
