/*
 * Shows a query's output in one of three modes, chosen by OutputType: a data grid, padded plain
 * text, or a file written in comma-separated or column-padded form. The ICommandResult methods are
 * the entry points; they run the work through this control's Dispatcher, mostly via the delegate
 * fields, so the UI is only touched on its own thread. A run goes through Prepare, then
 * SetDataSchema for the column header, AddDataRecord for each row, and SetAffectedRowCount or
 * SetException to finish. The file modes collect output in the shared StringBuilder or the export
 * list and write it to disk when the row count arrives. The nested tab items hold the rows and
 * render them.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using OSIsoft.Sql.Ui;
using SyntaxHighlightEdit.Document;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaction logic for ResultPane.xaml
    /// </summary>
    public partial class ResultPane : UserControl, ICommandResult
    {
        /// <summary>
        /// Messages tab; in text mode it also holds the formatted result rows and the column
        /// widths.
        /// </summary>
        internal TextTabItem textTabItem;
        internal GridTabItem gridTabItem;
        /// <summary>
        /// Selects grid, text or file output; every switch in the class branches on this value.
        /// </summary>
        private OutputType resultType;
        /// <summary>
        /// Holds Object[] rows for the padded text file: the header names, the dash row, then the
        /// data. They are written out only at the end, once every column width is known.
        /// </summary>
        private ArrayList exportToFileList = new ArrayList();
        /// <summary>
        /// Delegates bound to the private handlers, so the interface methods can pass them to
        /// Dispatcher.Invoke and BeginInvoke.
        /// </summary>
        internal DelegateSetException delegateSetException;
        internal DelegateSetDataSchema delegateSetDataSchema;
        internal DelegateAddDataRecord delegateAddDataRecord;
        internal DelegateSetAffectedRowCount delegateSetAffectedRowCount;
        internal DelegatePrepare delegatePrepare;
        private DelegateRefreshData delegateRefreshData;
        internal DelegateHideGridTabItem delegateHideGridTabItem;
        /// <summary>
        /// Shared output buffer. It holds the CSV text, the padded text file, or the block of text
        /// rows about to be appended to the Messages editor, depending on the mode.
        /// </summary>
        StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Path chosen in SaveResultIntoFile; its extension picks CSV or padded text for the file
        /// mode.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Widest value seen per column in padded text file mode, starting at each header name's
        /// length.
        /// </summary>
        private int[] exportToFileColumnWidths;
        private DelegateAddText delegateAddText;
        
        public OutputType ResultType
        {
            get { return this.resultType; }
            set
            {
                this.resultType = value;
            }
        }

        public ResultPane()
        {
            InitializeComponent();
            this.Initialize();
        }

        public ResultPane(OutputType resultType)
        {
            InitializeComponent();
            this.resultType = resultType;
            this.Initialize();
        }

        /// <summary>
        /// Both tabs are created here but not placed; PrepareTabItems decides which ones appear in
        /// the tab control.
        /// </summary>
        private void Initialize()
        {
            this.gridTabItem = new GridTabItem(TabItemHeaderStyle.hsResults);
            this.textTabItem = new TextTabItem(TabItemHeaderStyle.hsMessages);

            this.delegateSetException = new DelegateSetException(this.SetException);
            this.delegateSetDataSchema = new DelegateSetDataSchema(this.SetDataSchema);
            this.delegateAddDataRecord = new DelegateAddDataRecord(this.AddDataRecord);
            this.delegateSetAffectedRowCount = new DelegateSetAffectedRowCount(this.SetAffectedRowCount);
            // Prepare maps to Clear, which only empties the tabs; it does not add or remove them.
            this.delegatePrepare = new DelegatePrepare(this.Clear);

            this.delegateRefreshData= new DelegateRefreshData(this.RefreshData);
            this.delegateHideGridTabItem= new DelegateHideGridTabItem(this.HideGridTabItem);
        }

        /// <summary>
        /// Returns true only when the user confirms the dialog. fileName is set even on cancel, so
        /// the caller must check the result before using file output.
        /// </summary>
        internal bool SaveResultIntoFile(string defaultLocation)
        {
            SaveFileDialog dlgResult = new SaveFileDialog();
            // The WinForms dialog needs an IWin32Window owner, so the WPF window handle is wrapped
            // to make the dialog modal to this window.
            System.Windows.Interop.HwndSource source = (PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource);
            IWin32Window win32Window = new OldWindow((IntPtr)source.Handle);
            dlgResult.Filter = "Comma delimited (*.csv)|*.csv|Text (*.txt)|*.txt";
            // FilterIndex is 1-based, so CSV is selected first.
            dlgResult.FilterIndex = 1;
            dlgResult.RestoreDirectory = true;
            if (!string.IsNullOrEmpty(defaultLocation) && Directory.Exists(defaultLocation))
            {
                dlgResult.InitialDirectory = defaultLocation;
            }
            DialogResult dr = dlgResult.ShowDialog(win32Window);
            fileName = dlgResult.FileName;
            return dr == DialogResult.OK;
        }

        /// <summary>
        /// Runs on the UI thread through delegateSetException. It clears every tab, removes the
        /// grid, and shows the message in red on the Messages tab.
        /// </summary>
        private void SetException(Exception e)
        {
            try
            {
                // This provider error code is mapped to a plain cancellation message in place of
                // the provider's text.
                if (e is OleDbException && (e as OleDbException).ErrorCode == unchecked((int)0x80040E4E))
                {
                    e = new Exception("Query was cancelled by user.");
                }
                // Walks backwards because items are removed during the loop; a forward index would
                // skip the item that slides into the removed slot.
                for (var i = this.tcResultpane.Items.Count-1; i >= 0;  i--)
                {
                    (tcResultpane.Items[i] as TabItemBase).Clear();
                    if (tcResultpane.Items[i] is GridTabItem)
                    {
                        tcResultpane.Items.Remove(tcResultpane.Items[i]);
                    }
                }
                this.textTabItem.AddError(e.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread. It builds the header for the current mode from the schema table,
        /// where each row describes one result column.
        /// </summary>
        private void SetDataSchema(DataTable schemaTable)
        {
            try
            {
                switch (this.ResultType)
                {
                    case OutputType.otGrid:
                        this.gridTabItem.SetHeader(schemaTable);
                        break;
                    case OutputType.otText:
                        this.textTabItem.SetHeader(schemaTable);
                        break;
                    case OutputType.otFile:
                        try
                        {
                            // The extension check is an exact, case-sensitive string compare, so
                            // only a lower-case ".csv" selects comma output; any other extension
                            // gives the padded text format.
                            if (Path.GetExtension(fileName) == ".csv")
                            {
                                for (int i = 0; i < schemaTable.Rows.Count; i++)
                                {
                                    // Column names are joined with commas, with CRLF after the
                                    // last one. For columns Id and Name this gives "Id,Name\r\n".
                                    sb.Append(schemaTable.Rows[i]["ColumnName"]).Append(i < schemaTable.Rows.Count - 1 ? "," : "\r\n");
                                }
                            }
                            else
                            {
                                // Starts the export list with a header row and a dash row of equal
                                // length. The widths start at the header lengths, so "Name" begins
                                // at width 4 with dashes "----".
                                exportToFileList.Clear();
                                var headerValues = new Object[schemaTable.Rows.Count];
                                var headerDashValue = new Object[schemaTable.Rows.Count];
                                exportToFileColumnWidths = new int[schemaTable.Rows.Count];
                                for (int i = 0; i < schemaTable.Rows.Count; i++)
                                {
                                    headerValues[i] = schemaTable.Rows[i]["ColumnName"];
                                    exportToFileColumnWidths[i] = Convert.ToString(schemaTable.Rows[i]["ColumnName"]).Length;
                                    headerDashValue[i] = new String('-', exportToFileColumnWidths[i]);
                                }
                                exportToFileList.Add(headerValues);
                                exportToFileList.Add(headerDashValue);
                            }
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine(e.Message);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread for grid rows. In text mode it hands the row to
        /// TextTabItem.AddData, which does its own block output.
        /// </summary>
        private void AddDataRecord(Object[] data)
        {
            try
            {
                switch (this.ResultType)
                {
                    case OutputType.otGrid:
                        this.gridTabItem.rowList.Add(data);
                        // Refreshes asynchronously every 5000 rows, so the grid shows progress
                        // without a redraw per row.
                        if (this.gridTabItem.rowList.Count % 5000 == 0)
                        {
                            Dispatcher.BeginInvoke(this.delegateRefreshData);
                        }
                        break;
                    case OutputType.otText:
                        this.textTabItem.AddData(data);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Stores the count for GetRowCount, then writes the summary message. -1 is treated as a
        /// command that returns no row count.
        /// </summary>
        internal void SetAffectedRowCount(int rowCount)
        {
            textTabItem.RowCount = rowCount;

            if (rowCount == -1)
            {
                textTabItem.SetMessage("Command completed succesfully");
                return;
            }
            switch (this.ResultType)
            {
                case OutputType.otGrid:
                    textTabItem.SetMessage(string.Format("({0} row(s) affected)", rowCount));
                    break;
                case OutputType.otFile:
                    textTabItem.SetMessage(string.Format("({0} row(s) affected)", rowCount));
                    break;
                // Text mode writes no message here; FillData appends its own "(n row(s) affected)"
                // line to the text output.
                case OutputType.otText:
                    break;
            }
        }

        /// <summary>
        /// The grid's ItemsSource is a plain ArrayList, which raises no change notifications, so
        /// new rows only appear after the default collection view is refreshed.
        /// </summary>
        public void RefreshData()
        {
            switch (this.ResultType)
            {
                case OutputType.otGrid:
                    if (this.gridTabItem.resultDataGrid.dataGrid1.ItemsSource != null)
                    {
                        CollectionViewSource.GetDefaultView(this.gridTabItem.resultDataGrid.dataGrid1.ItemsSource).Refresh();

                    }
                    break;
                case OutputType.otText:
                    break;
                case OutputType.otFile:
                    break;
            }
        }

        public int GetRowCount()
        {
            return this.textTabItem.RowCount;
        }

        internal void Clear()
        {
            foreach (TabItemBase item in this.tcResultpane.Items)
            {
                item.Clear();
            }
        }

        /// <summary>
        /// Lays out the tabs for the current mode before a run. Grid mode shows Results first and
        /// selects it; the text and file modes show only Messages.
        /// </summary>
        internal void PrepareTabItems()
        {
            this.Clear();
            switch (this.resultType)
            {
                case OutputType.otGrid:
                    if (!this.tcResultpane.Items.Contains(this.gridTabItem))
                    {
                        // Inserted at position 0 so Results comes before Messages.
                        this.tcResultpane.Items.Insert(0, this.gridTabItem);
                    }
                    if (tcResultpane.Items.Contains(textTabItem) == false)
                    {
                        this.tcResultpane.Items.Add(textTabItem);
                    }
                    this.tcResultpane.SelectedItem = this.gridTabItem;
                    break;
                case OutputType.otText:
                    if (this.tcResultpane.Items.Contains(this.gridTabItem))
                    {
                        this.tcResultpane.Items.Remove(this.gridTabItem);
                    }
                    if (!this.tcResultpane.Items.Contains(textTabItem))
                    {
                        this.tcResultpane.Items.Add(textTabItem);
                    }
                    break;
                case OutputType.otFile:
                    if (this.tcResultpane.Items.Contains(this.gridTabItem))
                    {
                        this.tcResultpane.Items.Remove(this.gridTabItem);
                    }
                    if (!this.tcResultpane.Items.Contains(textTabItem))
                    {
                        this.tcResultpane.Items.Add(textTabItem);
                    }
                    // Resets the file buffers so output from an earlier run does not carry into
                    // the new file.
                    this.textTabItem.Clear();
                    this.exportToFileList.Clear();
                    this.sb.Clear();
                    break;
            }
        }

        internal void HideGridTabItem()
        {
            if (this.tcResultpane.Items.Contains(this.gridTabItem))
            {
                this.tcResultpane.Items.Remove(this.gridTabItem);
            }
        }

        /// <summary>
        /// Produces the final file text. CSV rows were already built in sb, while the padded format
        /// is built here from the export list and the final column widths.
        /// </summary>
        StringBuilder GetResultSet()
        {
            if (Path.GetExtension(fileName) == ".csv")
            {
                return sb;
            }
            else
            {
                //Write first the header letter than write every data row.
                for (int i = 0; i < exportToFileList.Count; i++)
                {
                    for (int j = 0; j < exportToFileColumnWidths.Length; j++)
                    {
                        sb.Append(Convert.ToString((exportToFileList[i] as Object[])[j]));
                        //Add space in text file to make the display prettier in plain text file
                        sb.Append(new String(' ', exportToFileColumnWidths[j] - Convert.ToString((exportToFileList[i] as Object[])[j]).Length));
                        // Columns are separated by one space, and each row ends with CRLF.
                        sb.Append(j < exportToFileColumnWidths.Length - 1 ? " " : "\r\n");
                    }
                }
                return sb;
            }
        }

        /// <summary>
        /// Quotes a field only when it contains a comma, quote, CR or LF, and doubles inner quotes:
        /// He said "hi" becomes "He said ""hi""". Other values are returned as they are.
        /// </summary>
        private static string CsvField(string value)
        {
            if (value != null && value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }

        /// <summary>
        /// Flushes the text rows that did not fill a whole block, then appends the row count. It is
        /// called once the rows stop arriving.
        /// </summary>
        public void FillData()
        {
            sb.Clear();
            // Starts at the first row after the last full block. With 12345 entries and a block
            // size of 5000 it writes entries 10000 to 12344; with fewer than 5000 it starts at 0,
            // header included.
            for (int i = textTabItem.rowList.Count - textTabItem.rowList.Count % textTabItem.BlockSize;
                 i < textTabItem.rowList.Count; i++)
            {
                sb.Append(textTabItem.GetData(textTabItem.rowList[i] as Object[], i) + "\r\n");
            }

            //Print out the number of records.
            sb.Append(string.Format("\r\n\r\n({0} row(s) affected)", textTabItem.rowList.Count - 2));
            this.delegateAddText = this.textTabItem.AddDataAsync;
            try
            {
                // Invoke is synchronous, so the text is appended before sb can be reused.
                this.Dispatcher.Invoke(delegateAddText, sb);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #region ICommandResult Members

        void ICommandResult.SetDataSchema(DataTable schemaTable)
        {
            // File mode keeps sb, because PrepareTabItems already cleared it and the CSV header is
            // about to be appended to it.
            if (this.ResultType != OutputType.otFile)
            {
                //clean output for every query execution.
                sb.Clear();
            }
            
            this.Dispatcher.Invoke(this.delegateSetDataSchema, schemaTable);
        }

        /// <summary>
        /// Called for each row read. It copies the current values into a new array so every stored
        /// row keeps its own values after the reader moves on.
        /// </summary>
        void ICommandResult.AddDataRecord(IDataRecord dataRecord)
        {
            Object[] data = new Object[dataRecord.FieldCount];
            dataRecord.GetValues(data);
            try
            {
                switch (this.ResultType)
                {
                    case OutputType.otGrid:
                        this.Dispatcher.Invoke(this.delegateAddDataRecord, new Object[] { data });
                        // One extra asynchronous refresh at exactly 1000 rows makes the first
                        // results appear early. The private handler refreshes again at every 5000.
                        if (this.gridTabItem.rowList.Count == 1000)
                        {
                            Dispatcher.BeginInvoke(this.delegateRefreshData);
                        }
                        break;
                    // Text mode works here on the calling thread and sends only the editor updates
                    // to the Dispatcher. Widths grow to the longest value seen, and every
                    // BlockSize entries a formatted block is appended.
                    case OutputType.otText:
                        this.textTabItem.rowList.Add(data);
                        Int32[] columnWidthsDelta = new Int32[this.textTabItem.ColumnWidths.Length];
                        bool doReformat = false;
                        for (int i = 0; i < data.Length; i++)
                        {
                            if (this.textTabItem.ColumnWidths[i] < Convert.ToString(data[i]).Length)
                            {
                                // Text already in the editor needs re-padding only once at least
                                // one block has been appended, which is when the entry count has
                                // reached BlockSize.
                                doReformat = this.textTabItem.rowList.Count / this.textTabItem.BlockSize > 0;
                                // The delta records how much a column widened, for example from 6
                                // to 9 gives 3. ReformatText uses it to shift text that is already
                                // shown.
                                columnWidthsDelta[i] = Convert.ToString(data[i]).Length - this.textTabItem.ColumnWidths[i];
                                this.textTabItem.ColumnWidths[i] = Convert.ToString(data[i]).Length;
                            }
                            else
                            {
                                columnWidthsDelta[i] = 0;
                            }
                        }

                        if (doReformat)
                        {
                            this.textTabItem.delegateReformatText = this.textTabItem.ReformatText;
                            try
                            {
                                this.Dispatcher.Invoke(
                                    this.textTabItem.delegateReformatText, new Object[] {
                                                                                            this.textTabItem.rowList.Count,
                                                                                            columnWidthsDelta
                                                                                        });
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }

                        // At each multiple of BlockSize, such as 5000, entries Count-5000 to
                        // Count-1 are formatted. The first block includes the header and dash
                        // entries at 0 and 1.
                        if (this.textTabItem.rowList.Count % this.textTabItem.BlockSize == 0)
                        {
                            this.sb.Clear();
                            for (int i = this.textTabItem.rowList.Count - textTabItem.BlockSize;
                                  i < this.textTabItem.rowList.Count; i++)
                            {
                                this.sb.Append(this.textTabItem.GetData(this.textTabItem.rowList[i] as Object[], i) + "\r\n");
                            }
                            this.delegateAddText = this.textTabItem.AddDataAsync;
                            try
                            {
                                this.Dispatcher.Invoke(delegateAddText, sb);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                        break;
                    case OutputType.otFile:
                        if (Path.GetExtension(fileName) == ".csv")
                        {
                            for (int i = 0; i < data.Length; i++)
                            {
                                // Data fields go through CsvField; each row ends with CRLF.
                                sb.Append(CsvField(Convert.ToString(data[i]))).Append(i < data.Length - 1 ? ",": "\r\n");
                            }
                        }
                        else
                        {
                            //write to List first; then write to file when user cancel or execution finished.
                            //This is because we can't append records in traditional .NET manner since we need to final calculate column widths then write out.
                            this.exportToFileList.Add(data);
                            for (int i = 0; i < data.Length; i++)
                            {
                                if (this.exportToFileColumnWidths[i] < Convert.ToString(data[i]).Length)
                                {
                                    exportToFileColumnWidths[i] = Convert.ToString(data[i]).Length;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        void ICommandResult.SetException(Exception e)
        {
            this.Dispatcher.Invoke(this.delegateSetException, e);
        }

        /// <summary>
        /// In file mode the whole file is written first, then the count message is marshalled. The
        /// file is only written when this call arrives.
        /// </summary>
        void ICommandResult.SetAffectedRowCount(int rowCount)
        {
            if (resultType == OutputType.otFile)
            {
                using (var tw = new StreamWriter(fileName))
                {
                    tw.Write(GetResultSet().ToString());
                    tw.Flush();
                    tw.Close();
                }
            }
            Dispatcher.Invoke(delegateSetAffectedRowCount, rowCount);
        }

        void ICommandResult.Prepare()
        {
            this.Dispatcher.Invoke(this.delegatePrepare);
        }
        #endregion

        /// <summary>
        /// Base tab with an icon and text header, plus a Clear hook that subclasses override.
        /// </summary>
        internal class TabItemBase : TabItem
        {
            public int RowCount { get; set; }
            public TabItemBase(TabItemHeaderStyle headerStyle)
            {
                StackPanel stackPanel = new StackPanel();//we will dynamically add the icon and then the text
                stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                TextBlock textBlock = new TextBlock();
                textBlock.Margin = new Thickness(2, 0, 0, 0);
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                // The header text also names the icon resource, so it looks for Messages.png or
                // Results.png.
                textBlock.Text = headerStyle == TabItemHeaderStyle.hsMessages ? "Messages" : "Results";

                //add icon
                try
                {
                    Image icon = new Image();
                    System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = new Uri(string.Format("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/{0}.png", textBlock.Text));
                    bitmapImage.EndInit();
                    icon.Source = bitmapImage;
                    stackPanel.Children.Add(icon);
                }
                catch
                { //failed to load icon; no decoration then
                }


                //add text
                stackPanel.Children.Add(textBlock);

                this.Header = stackPanel;

            }

            public virtual void Clear() { }
        }

        /// <summary>
        /// Messages tab built on a read-only text editor. In text mode it keeps every row in
        /// rowList, tracks column widths, and appends rows in blocks of 5000.
        /// </summary>
        internal class TextTabItem : TabItemBase
        {
            private SyntaxHighlightEdit.TextEditor rtbText = new SyntaxHighlightEdit.TextEditor();
            private DelegateAddText delegateAddText;
            internal DelegateReformatText delegateReformatText;
            public int[] ColumnWidths { get; set; }
            private int index;
            private int blockSize = 5000;

            public SyntaxHighlightEdit.TextEditor RtbText
            {
                get { return this.rtbText; }
            }

            public int BlockSize
            {
                get { return this.blockSize; }
            }
            /// <summary>
            /// Synchronized wrapper, because rows are added from the calling thread in the
            /// interface text path while the UI thread reads them.
            /// </summary>
            public ArrayList rowList = ArrayList.Synchronized(new ArrayList());

            public TextTabItem(TabItemHeaderStyle headerStyle)
                : base(headerStyle)
            {
                this.rtbText.HorizontalAlignment = HorizontalAlignment.Stretch;
                this.rtbText.VerticalAlignment = VerticalAlignment.Stretch;
                rtbText.WordWrap = false;
                rtbText.Options.AllowScrollBelowDocument = true;
                rtbText.IsReadOnly = true;
                // No undo history is kept for the large amounts of appended output.
                rtbText.Document.UndoStack.SizeLimit = 0;
                rtbText.SetResourceReference(BackgroundProperty, SystemColors.WindowBrushKey);

                rtbText.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                rtbText.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                this.Content = rtbText;

                this.rtbText.ContextMenu = this.contextMenu = new ContextMenu();
                this.miCopy = new MenuItem
                {
                    Header = "Copy",
                    Icon = new AutoGreyableImage
                    {
                        Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/tsmCopy.png"))
                    }
                };
                this.miCopy.Click += new RoutedEventHandler(miCopy_Click);
                this.rtbText.ContextMenuOpening += ContextMenu_ContextMenuOpening;
                rtbText.ContextMenu.Items.Add(miCopy);
            }

            #region context menu handling
            private MenuItem miCopy;
            private ContextMenu contextMenu;

            private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
            {
                // Copy is enabled only when text is selected.
                miCopy.IsEnabled = rtbText.SelectionLength > 0;
            }

            private void miCopy_Click(object sender, RoutedEventArgs e)
            {
                this.rtbText.Copy();
            }
            #endregion

            /// <summary>
            /// Formats one entry as fixed-width columns. Each value is padded to ColumnWidths and
            /// separated by one space. Line index 1, the dash entry, is padded with '-' so its
            /// dashes stretch to the full width.
            /// </summary>
            public String GetData(Object[] data, int lineIndex)
            {
                string ret = "";
                for (int i = 0; i < data.Length; i++)
                {
                    if (i == 0)
                    {
                        // With width 5, "Id" becomes "Id   ", and the dash entry "--" becomes
                        // "-----".
                        ret = data[i].ToString() + new String(lineIndex == 1 ? '-' : ' ', this.ColumnWidths[i] - data[i].ToString().Length);
                    }
                    else
                    {
                        ret += " " + data[i].ToString() + new String(lineIndex == 1 ? '-' : ' ', this.ColumnWidths[i] - data[i].ToString().Length);
                    }
                }
                return ret.Substring(0);
            }

            public override void Clear()
            {
                this.rtbText.Text = "";
            }

            /// <summary>
            /// All editor text takes one Foreground brush, so the latest call sets the colour of
            /// everything shown. Line numbers are turned off for message text.
            /// </summary>
            internal void Add(String message, Brush color)
            {
                rtbText.ShowLineNumbers = false;
                this.rtbText.Foreground = color;
                this.rtbText.Text += message;
            }

            /// <summary>
            /// A line break separates the message from text already present; AddError uses a blank
            /// line instead.
            /// </summary>
            public void AddMessage(String message)
            {
                if (this.rtbText.Text != "")
                {
                    message = "\r\n" + message;
                }
                this.Add(message, Brushes.Black);
            }

            public void SetMessage(String message)
            {
                this.Clear();
                this.Add(message, Brushes.Black);
            }

            public void AddError(String errorMessage)
            {
                rtbText.ShowLineNumbers = false;
                if (this.rtbText.Text != "")
                {
                    errorMessage = "\r\n\r\n" + errorMessage;
                }
                this.Add(errorMessage, Brushes.Red);
            }

            public void SetError(String errorMessage)
            {
                this.Clear();
                this.Add(errorMessage, Brushes.Red);
            }

            private delegate void DelegateAddText(StringBuilder sb);

            public void AddDataAsync(StringBuilder sb)
            {
                this.rtbText.AppendText(sb.ToString());
            }

            /// <summary>
            /// Text-mode row path used by ResultPane.AddDataRecord. It grows the widths, re-pads
            /// shown text when needed, and appends a block each time index reaches a multiple of
            /// blockSize.
            /// </summary>
            public void AddData(Object[] data)
            {
                index++;
                this.rowList.Add(data);
                bool doReformat = false;
                Int32[] columnWidthsDelta = new Int32[this.ColumnWidths.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    if (ColumnWidths[i] < Convert.ToString(data[i]).Length)
                    {
                        // Same reformat condition as the interface path: only after rowList holds
                        // at least BlockSize entries.
                        doReformat = this.rowList.Count / this.BlockSize > 0;
                        columnWidthsDelta[i] = Convert.ToString(data[i]).Length - ColumnWidths[i];
                        this.ColumnWidths[i] = Convert.ToString(data[i]).Length;
                    }
                    else
                    {
                        columnWidthsDelta[i] = 0;
                    }
                }

                if (doReformat)
                {
                    this.delegateReformatText = this.ReformatText;
                    try
                    {
                        this.Dispatcher.Invoke(
                            this.delegateReformatText, new Object[] {
                                    this.rowList.Count,
                                    columnWidthsDelta
                                });
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

                // index counts only rows passed to this method, not the two header entries that
                // SetHeader put in rowList.
                if (index % this.BlockSize == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = index - blockSize; i < index; i++)
                    {
                        sb.Append(GetData(this.rowList[i] as Object[], i) + "\r\n");
                    }
                    this.delegateAddText = this.AddDataAsync;
                    try
                    {
                        this.Dispatcher.Invoke(delegateAddText, sb);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }

            private static Action EmptyDelegate = delegate() { };

            /// <summary>
            /// Resets the row state for a new result, then seeds rowList with the header names and
            /// a dash row, and sets each width to its column name's length.
            /// </summary>
            public void SetHeader(DataTable dtSchema)
            {
                try
                {
                    this.index = 0;
                    this.rowList.Clear();
                    Object[] headerValues = new Object[dtSchema.Rows.Count];
                    Object[] headerDashValue = new Object[dtSchema.Rows.Count];
                    this.ColumnWidths = new int[dtSchema.Rows.Count];
                    this.rtbText.Foreground = Brushes.Black;
                    // Line numbers are turned on for result rows; Add turns them off again for
                    // messages.
                    rtbText.ShowLineNumbers = true;
                    for (int i = 0; i < dtSchema.Rows.Count; i++)
                    {
                        headerValues[i] = dtSchema.Rows[i]["ColumnName"];
                        headerDashValue[i] = new String('-', Convert.ToString(dtSchema.Rows[i]["ColumnName"]).Length);
                        this.ColumnWidths[i] = Convert.ToString(dtSchema.Rows[i]["ColumnName"]).Length;
                    }
                    this.rowList.Add(headerValues);
                    this.rowList.Add(headerDashValue);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message);
                }
            }

            internal delegate void DelegateReformatText(int currentLineNumber, int[] ColumnWidthsDelta);

            /// <summary>
            /// Widens the columns of lines already shown by inserting spaces at each grown column's
            /// old right edge. It works from the last column to the first so that earlier offsets,
            /// built from old widths, stay valid.
            /// </summary>
            public void ReformatText(int currentLineNumber, int[] columnWidthsDelta)
            {
                //To ensure one row does not have leading spaces
                int insertPosition = 0;
                int spacesToInsert = 0;
                int j = 0;
                DocumentLine line = null;
                for (j = columnWidthsDelta.Length - 1; j >= 0; j--)
                {
                    if (columnWidthsDelta[j] == 0)
                    {
                        continue;
                    }
                    //Insert position: end of the shown column (its width before this record), plus one space between each two columns
                    insertPosition = this.ColumnWidths[j] - columnWidthsDelta[j] + j;
                    // Example: the old widths were [4,6] and a value of length 9 arrives in column
                    // 1, giving widths [4,9] and deltas [0,3]. The position is 9-3+1 plus 4, which
                    // is 11, the end of "aaaa bbbbbb".
                    for (int k = 0; k < j; k++)
                    {
                        insertPosition += this.ColumnWidths[k] - columnWidthsDelta[k];
                    }
                    spacesToInsert = columnWidthsDelta[j];

                    line = rtbText.Document.GetLineByNumber(1);
                    while (line != null)
                    {
                        try
                        {
                            // Only lines longer than the offset get spaces. A line that ends at
                            // the grown last column needs no trailing padding.
                            if (line.Length > insertPosition)
                            {
                                rtbText.Document.Insert(line.Offset + insertPosition, new string(' ', spacesToInsert));
                            }
                            line = line.NextLine;
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine(e.Message);
                        }
                    }
                }
                line = rtbText.Document.GetLineByNumber(2);
            }
        }

        /// <summary>
        /// Results tab holding a data grid bound directly to a list of Object[] rows.
        /// </summary>
        internal class GridTabItem : TabItemBase
        {
            internal ResultDataGrid resultDataGrid;
            internal ArrayList rowList;

            public GridTabItem(TabItemHeaderStyle headerStyle)
                : base(headerStyle)
            {
                this.Content = this.resultDataGrid = new ResultDataGrid();
            }

            /// <summary>
            /// Sets rowList to null after clearing it; SetHeader creates a fresh list for the next
            /// result.
            /// </summary>
            public override void Clear()
            {
                if (this.rowList != null)
                {
                    this.rowList.Clear();
                }
                this.resultDataGrid.dataGrid1.ItemsSource = null;
                this.resultDataGrid.dataGrid1.Columns.Clear();
                this.rowList = null;
            }

            /// <summary>
            /// Builds one read-only, unsortable text column per schema row, then binds a new empty
            /// list. Rows added to that list show only after RefreshData.
            /// </summary>
            public void SetHeader(DataTable dtSchema)
            {
                try
                {
                    if (dtSchema != null)
                    {
                        string columnName;
                        Microsoft.Windows.Controls.DataGridTextColumn column;
                        foreach (DataRow dr in dtSchema.Rows)
                        {
                            columnName = Convert.ToString(dr["ColumnName"]);
                            column = new Microsoft.Windows.Controls.DataGridTextColumn();
                            column.Header = columnName;
                            // The indexer path "[n]" binds each column to element n of the row's
                            // Object[], using the column's ordinal.
                            column.Binding = new System.Windows.Data.Binding(String.Format("[{0}]", dr["ColumnOrdinal"]));
                            if ((dr["DataType"].ToString() == "System.DateTime"))
                            {
                                // DateTime values are shown with milliseconds in a fixed
                                // year-first format.
                                column.Binding.StringFormat = "yyyy-MM-dd HH:mm:ss.fff";
                            }
                            column.CanUserSort = false;
                            column.CanUserReorder = false;
                            this.resultDataGrid.dataGrid1.Columns.Add(column);
                        }
                    }
                    this.rowList = new ArrayList();
                    this.resultDataGrid.dataGrid1.ItemsSource = this.rowList;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }
        /// <summary>
        /// Signatures used to pass the handlers to Dispatcher.Invoke and BeginInvoke.
        /// </summary>
        internal delegate void DelegateSetException(Exception e);
        internal delegate void DelegateSetDataSchema(DataTable schemaTable);
        internal delegate void DelegateAddDataRecord(Object[] data);
        internal delegate void DelegateSetAffectedRowCount(int rowCount);
        internal delegate void DelegatePrepare();
        private delegate void DelegateRefreshData();
        internal delegate void DelegateHideGridTabItem();
        private delegate void DelegateAddText(StringBuilder sb);
    }
}
