/*
 * Code-behind for a WPF query editor pane that combines a syntax-highlighted text editor with a
 * context menu and keyboard shortcuts. The constructor loads an embedded highlighting definition
 * and configures the editor. CreateCommand builds an IDbCommand from the selection, or from the
 * whole text when nothing is selected. Menu clicks and keys pass connect, execute, cancel,
 * result-type and timeout requests to the shared queryEditorBase, and each time the menu opens its
 * items are enabled or shown according to that object's ConnectionStatus and connection state.
 * Ctrl+M selects the block of non-blank lines around the caret, Ctrl+R selects that block and
 * executes it, and Ctrl+minus toggles "--" line comments.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml;
using OSIsoft.Sql;
using OSIsoft.Sql.Ui;
using SyntaxHighlightEdit.Document;
using SyntaxHighlightEdit.Highlighting;
using SyntaxHighlightEdit.Highlighting.Xshd;
using SyntaxHighlightEdit.Indentation;
using MenuItem = System.Windows.Controls.MenuItem;
using Separator = System.Windows.Controls.Separator;

namespace OSIsoft.Sql.Ui
{
	/// <summary>
	/// Interaction logic for queryEditorPane.xaml
	/// </summary>
	public partial class QueryEditorPane: UserControl, ICommandSource
	{
		/// <summary>
		/// Shared controller that handles connection, execution, result-type and timeout requests;
		/// most handlers here use it without a null check, so it has to be assigned before the menu
		/// or shortcuts are used.
		/// </summary>
		internal QueryEditorBase queryEditorBase;

		public SyntaxHighlightEdit.TextEditor RtbQuery
		{
			get { return wpfQuery; }


		}
		public QueryEditorPane()
		{
			XmlReader reader;
			IHighlightingDefinition customHighlighting;
			// The definition is read from a resource in the assembly that declares
			// QueryEditorBase, not necessarily this control's assembly; a missing resource throws
			// instead of leaving the editor unhighlighted.
			using (System.IO.Stream s =
				 typeof(QueryEditorBase).Assembly.GetManifestResourceStream("OSIsoft.Sql.OSIsoft.Sql.CustomHighlighting.xshd"))
			{
				if (s == null)
				{
					throw new InvalidOperationException("Could not find embedded resource");
				}
				using (reader = new XmlTextReader(s))
				{
					customHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
				}
			}
			// Registered with a null extension list, so it is looked up by name only; each
			// construction of a pane registers it again under the same name.
			HighlightingManager.Instance.RegisterHighlighting("Custom Highlighting", null, customHighlighting);

			// InitializeComponent creates wpfQuery from the XAML, so the editor settings below
			// must come after it.
			this.InitializeComponent();

			wpfQuery.TextArea.IndentationStrategy = new DefaultIndentationStrategy();
			wpfQuery.SyntaxHighlighting = customHighlighting;
			// Lets the last line be scrolled up toward the top of the view instead of stopping at
			// the bottom edge.
			wpfQuery.Options.AllowScrollBelowDocument = true;
		}

		#region ICommandSource Members

		public IDbCommand CreateCommand(IDbConnection connection)
		{
			string cmd = "";
			// A selection narrows the command, e.g. selecting only "SELECT 1" in a buffer of two
			// statements sends just that text; HighlightCurrentStatement relies on this to run one
			// block.
			if (wpfQuery.SelectionLength == 0)
			{
				cmd = wpfQuery.Text;
			}
			else
			{
				cmd = wpfQuery.SelectedText;
			}
			// The command comes from the caller's connection and is returned to the caller without
			// being executed.
			IDbCommand idbCom = connection.CreateCommand();
			idbCom.CommandText = cmd;
			return idbCom;
		}

		#endregion

		#region ICommandSource Members

		public bool SelectCurrent()
		{
			throw new System.NotSupportedException();
		}

		#endregion

		private void miCut_Click(object sender, RoutedEventArgs e)
		{
			wpfQuery.Cut();
		}

		private void miCopy_Click(object sender, RoutedEventArgs e)
		{
			wpfQuery.Copy();
		}

		private void miPaste_Click(object sender, RoutedEventArgs e)
		{
			wpfQuery.Paste();
		}

		private void miSelectAll_Click(object sender, RoutedEventArgs e)
		{
			wpfQuery.SelectAll();
		}

		private void miConnectToAFServer_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.Connect(new AfDatasource());
		}

		private void miConnectToPIServer_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.Connect(new PiDatasource());
		}

		/// <summary>
		/// Reconnect makes the same Connect call with a new data source object; ContextMenu_Opened
		/// decides whether the Connect or Reconnect pair is visible.
		/// </summary>
		private void miReconnectToAFServer_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.Connect(new AfDatasource());
		}

		private void miReconnectToPIServer_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.Connect(new PiDatasource());
		}

		private void miExecute_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.Execute();
		}

		private void miCancel_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.CancelExecution();
		}

		private void miResultToText_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.SetResultType(OutputType.otText);
		}

		private void miResultToGrid_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.SetResultType(OutputType.otGrid);
		}

		private void miResultToFile_Click(object sender, RoutedEventArgs e)
		{
			queryEditorBase.SetResultType(OutputType.otFile);
		}

		/// <summary>
		/// Preset timeout items keep their seconds in Tag. The loop checks only the clicked item
		/// and skips non-MenuItem children such as separators.
		/// </summary>
		private void miCommandTimeout_Click(object sender, RoutedEventArgs e)
		{
			// uncheck all menu items except the one clicked
			for (int i = 0; i < miCommandTimeoutGroup.Items.Count; i++)
			{
				if (miCommandTimeoutGroup.Items[i] is MenuItem)
				{
					( (MenuItem)miCommandTimeoutGroup.Items[i] ).IsChecked = ( sender as MenuItem == miCommandTimeoutGroup.Items[i] );
				}
			}

			miCommandTimeoutCustom.IsChecked = false;
			// The preset is copied to the custom item's Tag so the custom dialog opens pre-filled
			// with the last chosen value.
			miCommandTimeoutCustom.Tag = Convert.ToInt32(((MenuItem)sender).Tag);
			queryEditorBase.SetCommandTimeout(Convert.ToInt32(((MenuItem)sender).Tag));
		}

		private void miCustomCommandTimeout_Click(object sender, RoutedEventArgs e)
		{
			WPFCommandTimeoutDlg commandTimeoutDialog = new WPFCommandTimeoutDlg();
			commandTimeoutDialog.ShowInTaskbar = false;

			// A Tag of -1 means no custom or preset value has been chosen yet, so the dialog shows
			// the default timeout instead.
			if (Convert.ToInt32(miCommandTimeoutCustom.Tag) == -1)
			{ 
				// display the default timeout value for the default case
				commandTimeoutDialog.textBox1.Text = queryEditorBase.defaultCommandTimeout.ToString();
			}
			else
			{
				commandTimeoutDialog.textBox1.Text = miCommandTimeoutCustom.Tag.ToString();
			}

			// ShowDialog returns a nullable bool; only true applies the change, so a closed or
			// cancelled dialog leaves the checks and timeout unchanged.
			if (commandTimeoutDialog.ShowDialog() == true)
			{
				// uncheck all menu items except the one clicked
				for (int i = 0; i < miCommandTimeoutGroup.Items.Count; i++)
				{
					if (miCommandTimeoutGroup.Items[i] is MenuItem)
					{
						( (MenuItem)miCommandTimeoutGroup.Items[i] ).IsChecked = false;
					}
				}

				miCommandTimeoutCustom.IsChecked = true;
				// Convert.ToInt32 will throw an exception if we're given steaming garbage.
				miCommandTimeoutCustom.Tag = Convert.ToInt32(commandTimeoutDialog.textBox1.Text);
				queryEditorBase.SetCommandTimeout(Convert.ToInt32(((MenuItem)sender).Tag));
			}
		}

		private void miCommentUncomment_Click(object sender, RoutedEventArgs e)
		{
			SetComment();
		}

		private void ContextMenu_Closed(object sender, RoutedEventArgs e)
		{
			// Walks backward so that removing an item does not shift the indexes still to be
			// visited; the loop stops at index 1, so index 0 is never examined. Items and
			// separators tagged with a ConnectionWrapper are the ones AddOpenConnections created,
			// so the list is rebuilt on every opening.
			for (int i = miConnection.Items.Count - 1; i > 0; i--)
			{
				if (miConnection.Items[i] is Control && ( (Control) miConnection.Items[i] ).Tag is ConnectionWrapper)
				{
					miConnection.Items.Remove(miConnection.Items[i]);
				}
			}
			seOpenConnections.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Adds one menu item per open connection, labelled with its DataSource and tagged with its
		/// wrapper, and returns Visible if at least one was added. A separator is inserted whenever
		/// the data source object differs from that of the previous open connection; e.g. PI, PI
		/// (same object), AF gives a single separator before AF.
		/// </summary>
		private Visibility AddOpenConnections()
		{
			IRelationalDataSource tmpRelationalDataSource = null;
			Visibility visibility = Visibility.Collapsed;
			if (queryEditorBase == null || queryEditorBase.ConnectionList == null)
			{
				return visibility;
			}

			foreach (ConnectionWrapper everConnection in queryEditorBase.ConnectionList)
			{
				if (everConnection.Connection != null 
					&& everConnection.Connection.State == ConnectionState.Open)
				{
					seOpenConnections.Visibility = Visibility.Visible;
					
					// Create the menu item
					MenuItem menuItem = new MenuItem();
					menuItem.Header = everConnection.Connection.DataSource;
					menuItem.Tag = everConnection;
					menuItem.Click += menuItem_Click;
					
					if (tmpRelationalDataSource == null) // first time in switch
					{
						tmpRelationalDataSource = everConnection.RelationalDataSource;
					}
					else if (tmpRelationalDataSource != everConnection.RelationalDataSource) //crossing from one type of database to another
					{
						tmpRelationalDataSource = everConnection.RelationalDataSource;
						Separator menuSeparator = new Separator();
						menuSeparator.Tag = everConnection;
						miConnection.Items.Add(menuSeparator);
					}

					if (everConnection.RelationalDataSource is PiDatasource)
					{
						menuItem.Icon = new AutoGreyableImage { Source = new BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/PI.ico")) };
					}
					else
					{
						menuItem.Icon = new AutoGreyableImage { Source = new BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/AF.ico")) };
					}
					
					miConnection.Items.Add(menuItem);

					// Switching connections is blocked while a query executes or loads its data.
					menuItem.IsEnabled = !(queryEditorBase.ConnectionStatus == ConnectionStatus.csExecution)
						&& !(queryEditorBase.ConnectionStatus == ConnectionStatus.csLoadingData);

					visibility = Visibility.Visible;
				}
			}
			return visibility;
		}

		private void menuItem_Click(object sender, RoutedEventArgs e)
		{
			// The clicked item's Tag carries the ConnectionWrapper, which becomes the editor's
			// active connection.
			if (sender is MenuItem && ((MenuItem)sender).Tag is ConnectionWrapper)
				{
					queryEditorBase.SetConnectionWrapper((ConnectionWrapper)((MenuItem)sender).Tag);
				}
		}

		private void SetVisibility(MenuItem menuItem, bool isVisible)
		{
			if (isVisible)
			{
				menuItem.Visibility = Visibility.Visible;
			}
			else
			{
				menuItem.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Keeps the three result-type check marks mutually exclusive; any other OutputType leaves
		/// them as they are.
		/// </summary>
		internal void QueryEditorBaseClass_ResultTypeChanged(object sender,
															ResultTypeChangedEventArgs e)
		{
			switch (e.ResultType)
			{
				case OutputType.otFile:
					miResultToFile.IsChecked = true;
					miResultToGrid.IsChecked = false;
					miResultToText.IsChecked = false;
					break;
				case OutputType.otGrid:
					miResultToFile.IsChecked = false;
					miResultToGrid.IsChecked = true;
					miResultToText.IsChecked = false;
					break;
				case OutputType.otText:
					miResultToFile.IsChecked = false;
					miResultToGrid.IsChecked = false;
					miResultToText.IsChecked = true;
					break;
			}
		}

		private void wpfQuery_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Every text change marks the query dirty, including edits made by the comment
			// toggles.
			queryEditorBase.IsDirty = true;
		}

		/// <summary>
		/// Allow Custom Keystrokes 
		/// Ctrl + R = Execute Query
		/// Ctrl + M = Highlight the current statement based on caret location
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void wpfQuery_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Modifiers are compared with ==, so Ctrl+Shift+M or Ctrl+Alt+M do not match.
			if (e.Key == Key.M
				&& (e.KeyboardDevice.Modifiers == ModifierKeys.Control))
			{
				HighlightCurrentStatement();
				e.Handled = true;
			}

			if (e.Key == Key.R
				&& (e.KeyboardDevice.Modifiers == ModifierKeys.Control))
			{
				// While the connection is busy or in an unknown state, Ctrl+R is swallowed without
				// doing anything, so the key also never reaches the editor.
				if (queryEditorBase.ConnectionStatus == ConnectionStatus.csExecution ||
					queryEditorBase.ConnectionStatus == ConnectionStatus.csLoadingData ||
					queryEditorBase.ConnectionStatus == ConnectionStatus.csConnecting ||
					queryEditorBase.ConnectionStatus == ConnectionStatus.csRestoring ||
					queryEditorBase.ConnectionStatus == ConnectionStatus.csUnknown)
				{
					e.Handled = true;
					return;
				}
				// Selecting the block first means CreateCommand sends only the statement around
				// the caret.
				HighlightCurrentStatement();
				queryEditorBase.Execute();
				e.Handled = true;
			}

			// Subtract is the numeric keypad minus and OemMinus is the main keyboard minus; both
			// toggle comments.
			if (e.Key == Key.Subtract
				&& (e.KeyboardDevice.Modifiers == ModifierKeys.Control))
			{
				SetComment();
				e.Handled = true;
			}

			if (e.Key == Key.OemMinus
				&& (e.KeyboardDevice.Modifiers == ModifierKeys.Control))
			{
				SetComment();
				e.Handled = true;
			}

		}

		private void SetComment()
		{
			// TestComments is true if any non-blank line in range lacks a leading "--", and then
			// every line is commented; e.g. lines "--a" and "b" become "----a" and "--b". Only
			// when all non-blank lines already start with "--" is one level removed.
			if (TestComments())
			{
				CommentText();
			}
			else
			{
				UncommentText();
			}
		}

		/// <summary>
		/// Highlight text based on cursor position in the query editor.  
		/// </summary>
		private void HighlightCurrentStatement()
		{
			DocumentLine line = wpfQuery.Document.GetLineByOffset(wpfQuery.CaretOffset);
			if (line.Length > 0)
			{
				// 'Walk' backward to an empty line
				while (line.PreviousLine != null
					&& wpfQuery.Document.GetText(line.PreviousLine.Offset, line.PreviousLine.Length).Trim().Length > 0)
				{
					line = line.PreviousLine;
				}
				DocumentLine topLine = line;

				line = wpfQuery.Document.GetLineByOffset(wpfQuery.CaretOffset);

				// 'Walk' forward to an empty line
				while (line.NextLine != null
					&& wpfQuery.Document.GetText(line.NextLine.Offset, line.NextLine.Length).Trim().Length > 0)
				{
					line = line.NextLine;
				}
				DocumentLine bottomLine = line;

				// Highlight text in query editor
				wpfQuery.SelectionStart = topLine.Offset;
				wpfQuery.SelectionLength = bottomLine.EndOffset - topLine.Offset;
			}
		}

		//This method does not check the entire selection block. It just sees if there is 1 line that is not commented but it does not affect the uncommented lines.
		private bool TestComments()
		{
			bool ret = false;

			int missing = 0;

			// do we have a selection?
			if (wpfQuery.SelectionLength > 0)
			{
				// A selection ending just after a line break ends at the start of the next line;
				// taking one off the end offset keeps that next line out of the range. With no
				// selection the end equals the start and only the caret line is checked.
				missing = 1;
			}

			// get our starting line
			DocumentLine startLine = wpfQuery.Document.GetLineByOffset(wpfQuery.SelectionStart);

			// get our ending line
			DocumentLine lastLine = wpfQuery.Document.GetLineByOffset(wpfQuery.SelectionStart + wpfQuery.SelectionLength - missing);

			// process each line
			for (int i = startLine.LineNumber; i <= lastLine.LineNumber; i++)
			{
				// check it we're commenting
				string temp = wpfQuery.Text.Substring(wpfQuery.Document.GetLineByNumber(i).Offset,
						wpfQuery.Document.GetLineByNumber(i).EndOffset +
						 wpfQuery.Document.GetLineByNumber(i).DelimiterLength - wpfQuery.Document.GetLineByNumber(i).Offset);

				// The line text includes its delimiter, which Trim removes; a line counts as
				// commented only when "--" is its first non-whitespace text.
				if ((temp.Trim().Length > 0) && (temp.Trim().IndexOf("--") != 0))
				{
					ret = true;
					break;
				}
			}

			return ret;
		}

		private void CommentText()
		{
			int curPos = wpfQuery.SelectionStart;

			int delimiters = 0;

			// do we need to skip the last character (when it's a \n?)
			int missing = 0;

			// do we have a selection?
			if (wpfQuery.SelectionLength == 0)
			{
				// no, so get our current line
				DocumentLine currentline = wpfQuery.Document.GetLineByOffset(curPos);

				// skip blank lines
				if (wpfQuery.Text.Substring(currentline.Offset,
						currentline.TotalLength).Trim() != "")
				{
					// The marker goes at column 0, before any indentation, and lines that are
					// blank or whitespace-only are left untouched.
					wpfQuery.Document.Insert(currentline.Offset, "--");
				}
			}
			else
			{
				// yes, we do
				// we found one, so we have to be one character closer
				missing = 1;

				// get our starting line
				DocumentLine startLine = wpfQuery.Document.GetLineByOffset(wpfQuery.SelectionStart);

				// get our ending line
				DocumentLine lastLine = wpfQuery.Document.GetLineByOffset(wpfQuery.SelectionStart + wpfQuery.SelectionLength - missing);

				// Inserting "--" adds no lines, so line numbers stay valid across iterations; each
				// line is fetched again after the previous insert shifted the offsets.
				wpfQuery.Document.BeginUpdate();

				// process each line
				for (int i = startLine.LineNumber; i <= lastLine.LineNumber; i++)
				{
					// skip blank lines
					if (wpfQuery.Text.Substring(wpfQuery.Document.GetLineByNumber(i).Offset,
						   wpfQuery.Document.GetLineByNumber(i).TotalLength).Trim() != "")
					{

						wpfQuery.Document.Insert(wpfQuery.Document.GetLineByNumber(i).Offset, "--");
					}
					delimiters += wpfQuery.Document.GetLineByNumber(i).TotalLength;
				}

				wpfQuery.Document.EndUpdate();
			}
		}

		private void UncommentText()
		{
			int curPos = wpfQuery.SelectionStart;

			int delimiters = 0;

			// do we need to skip the last character (when it's a \n?)
			int missing = 0;

			// do we have a selection?
			if (wpfQuery.SelectionLength == 0)
			{
				// no, so get our current line
				DocumentLine currentline = wpfQuery.Document.GetLineByOffset(curPos);

				// Reached through SetComment only when the caret line is blank or starts with "--"
				// after whitespace, so IndexOf finds that leading marker; e.g. "  --x" loses the
				// two characters at offset 2.
				if (wpfQuery.Text.Substring(currentline.Offset,
						currentline.TotalLength).Trim() != "")
				{
					wpfQuery.Document.Remove(currentline.Offset + wpfQuery.Text.Substring(currentline.Offset,
								currentline.TotalLength).IndexOf("--"), 2);
				}
			}
			else
			{
				// yes, we do
				// we found one, so we have to be one character closer
				missing = 1;

				// get our starting line
				DocumentLine startLine = wpfQuery.Document.GetLineByOffset(wpfQuery.SelectionStart);

				// get our ending line
				DocumentLine lastLine = wpfQuery.Document.GetLineByOffset(wpfQuery.SelectionStart + wpfQuery.SelectionLength - missing);

				wpfQuery.Document.BeginUpdate();

				// process each line
				for (int i = startLine.LineNumber; i <= lastLine.LineNumber; i++)
				{
					// check if we're uncommenting
					string temp = wpfQuery.Text.Substring(wpfQuery.Document.GetLineByNumber(i).Offset,
							 wpfQuery.Document.GetLineByNumber(i).TotalLength);
					// Only one marker is removed per line, so "----a" becomes "--a"; each toggle
					// removes one level of commenting.
					if (temp.Trim().StartsWith("--"))
					{
						wpfQuery.Document.Remove(wpfQuery.Document.GetLineByNumber(i).Offset + temp.IndexOf("--"), 2);
					}

					delimiters += wpfQuery.Document.GetLineByNumber(i).TotalLength;
				}

				wpfQuery.Document.EndUpdate();
			}
		}

		private void ContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			// Pluralizes the default label, e.g. 1 gives "1 second (default)" and 30 gives "30
			// seconds (default)".
			miCommandTimeoutDefault.Header = string.Format("{0} second{1} (default)",
												queryEditorBase.defaultCommandTimeout,
												( queryEditorBase.defaultCommandTimeout == 1 ? "" : "s" ));
			// With CutCopyWholeLine on, Cut and Copy stay enabled without a selection because the
			// editor then works on the current line.
			miCopy.IsEnabled = wpfQuery.SelectionLength > 0 || wpfQuery.Options.CutCopyWholeLine;
			miCut.IsEnabled = wpfQuery.SelectionLength > 0 || wpfQuery.Options.CutCopyWholeLine;
			//paste can always be called
			miSelectAll.IsEnabled = true;
			// Connecting is offered only from the initial state or after a failed attempt;
			// reconnecting only once a connection has finished an operation.
			miConnectToPIServer.IsEnabled = miConnectToAFServer.IsEnabled = queryEditorBase.ConnectionStatus == ConnectionStatus.csInitial ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csConnectingFailed;
			miReconnectToPIServer.IsEnabled = miReconnectToAFServer.IsEnabled = (queryEditorBase.ConnectionStatus == ConnectionStatus.csCancelled ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csConnected ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csSuccessful ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csUnsuccessful);

			// Visibility comes from the connection's State, not ConnectionStatus: Connect shows
			// when Closed or Broken and Reconnect otherwise, so only one pair is visible at a
			// time, with the PI item mirroring the AF item.
			SetVisibility(miConnectToAFServer, queryEditorBase.Connection.State == ConnectionState.Closed ||
												queryEditorBase.Connection.State == ConnectionState.Broken);
			miConnectToPIServer.Visibility = miConnectToAFServer.Visibility;

			SetVisibility(miReconnectToAFServer, queryEditorBase.Connection.State != ConnectionState.Closed &&
												queryEditorBase.Connection.State != ConnectionState.Broken);
			miReconnectToPIServer.Visibility = miReconnectToAFServer.Visibility;

			// Result type may also be changed while disconnected, which Execute below does not
			// allow.
			miResultToFile.IsEnabled = miResultToGrid.IsEnabled = miResultToText.IsEnabled = (queryEditorBase.ConnectionStatus == ConnectionStatus.csCancelled ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csConnected ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csSuccessful ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csUnsuccessful || queryEditorBase.ConnectionStatus == ConnectionStatus.csDisconnected);
			miExecute.IsEnabled = (queryEditorBase.ConnectionStatus == ConnectionStatus.csCancelled ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csConnected ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csSuccessful ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csUnsuccessful);
			miCancel.IsEnabled = (queryEditorBase.ConnectionStatus == ConnectionStatus.csExecution ||
												queryEditorBase.ConnectionStatus == ConnectionStatus.csLoadingData);

			// The open connections are appended after the status updates and removed again in
			// ContextMenu_Closed.
			AddOpenConnections();
		}

		private void OpenSubMenu(object sender, MouseEventArgs e)
		{
			// Opens a submenu when the mouse event fires, but only for items that have children.
			if (( sender as MenuItem ).HasItems)
			{
				( sender as MenuItem ).IsSubmenuOpen = true;
			}
		}

		private void MenuItem_Loaded(object sender, RoutedEventArgs e)
		{
			// Sets the check marks from the current ResultType when the item loads, using the same
			// mapping as QueryEditorBaseClass_ResultTypeChanged.
			switch (queryEditorBase.ResultType)
			{
				case OutputType.otFile:
					miResultToFile.IsChecked = true;
					miResultToGrid.IsChecked = false;
					miResultToText.IsChecked = false;
					break;
				case OutputType.otGrid:
					miResultToFile.IsChecked = false;
					miResultToGrid.IsChecked = true;
					miResultToText.IsChecked = false;
					break;
				case OutputType.otText:
					miResultToFile.IsChecked = false;
					miResultToGrid.IsChecked = false;
					miResultToText.IsChecked = true;
					break;
			}
		}
	}
}
