/*
 * Shows a modal progress window while a background thread runs an import, export or refresh
 * routine, and writes each reported record into the active Excel worksheet. The routine given to
 * ShowDialog starts on a worker thread when the form loads, and it receives ProgressEventHandler
 * as its progress callback. Each progress report is marshaled back to the UI thread. There the
 * row's values are written, formatted, grayed or colored red, and errors may prompt the user to
 * continue. Row 1 must be reported before data rows because it builds the per-column options that
 * later rows rely on for number formats and column widths. Log text is queued and flushed by a 50
 * ms timer, and the dialog only closes after Finished has run when the worker exits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;

using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using XL = Microsoft.Office.Interop.Excel;

namespace PIAFBuilder
{
    /// <summary>
    /// State such as colOptions, errorCells, objectTypeColumn and the error lists lasts for the
    /// life of the instance. Only bSelectedColumnPresent, lastColumn and lastRow are reset each
    /// time the worker starts.
    /// </summary>
    public class ProgressDialog : AFFormBase
    {
        /// <summary>
        /// These delegate types match ProgressEventHandler, AddText, OperationsCompleted and
        /// Finished. Each of those methods can re-invoke itself on the UI thread through
        /// Control.Invoke when it is called from the worker.
        /// </summary>
        private delegate void ProgressEventHandlerCallback(object sender, AFProgressEventArgs arg);
        private delegate void AddTextCallback(string text);
        private delegate void OperationsCompletedCallback(int operations);
        private delegate void FinishedCallback();

        /// <summary>
        /// This is the signature of the routine passed to ShowDialog. It runs on the worker thread
        /// and reports progress through the handler it receives, which is always
        /// ProgressEventHandler.
        /// </summary>
        public delegate void DoOperation(EventHandler<AFProgressEventArgs> handler);

        //general rule is widths must be <= 80
        const double kMaxAdjustedColWidth = 80;
        /// <summary>
        /// This is Excel's text number format. It is applied to a whole row before values are
        /// written, so Excel stores each value as typed instead of converting it.
        /// </summary>
        const string kTextFormat = "@";
        /// <summary>
        /// Assigned cell by cell to columns whose options keep the default format, replacing the
        /// row-wide text format on data rows.
        /// </summary>
        const string kDefaultFormat = "";
        /// <summary>
        /// Starting value of langID, which picks the culture for worker error messages. It is also
        /// the culture passed by the three InvokeMember helpers.
        /// </summary>
        const int kEngLangID = 1033; // Reserved for CallMethod

        #region private data

        // default accredited column maximum width is kMaxAdjustedColWidth = 80

        private class ColumnOptions
        {
            /// <summary>
            /// These defaults match a column not found among the known columns: default format, no
            /// fixed maximum width and string type.
            /// </summary>
            public ColumnOptions()
            {
                UseDefaultFormat = true;
                UseDefaultMaxWidth = false;
                ColumnTypeCode = TypeCode.String;
            }
            public ColumnOptions(bool useDefaultFmt, bool useDfltMaxWidth, TypeCode colTypeCode)
            {
                this.UseDefaultFormat = useDefaultFmt;
                this.UseDefaultMaxWidth = useDfltMaxWidth;
                this.ColumnTypeCode = colTypeCode;
            }
            /// <summary>
            /// True when cells of this column get kDefaultFormat on rows after the first; false
            /// keeps them in text format.
            /// </summary>
            public bool UseDefaultFormat { get; set; }
            /// <summary>
            /// Set once any value written to this column is longer than kMaxAdjustedColWidth
            /// characters. Such columns get a width of at least that many instead of AutoFit.
            /// </summary>
            public bool UseDefaultMaxWidth { get; set; }
            /// <summary>
            /// Type code of the matched column's data type, or of its element type for arrays.
            /// Object triggers a per-cell check of the value's own type code.
            /// </summary>
            public TypeCode ColumnTypeCode { get; set; }
        }
        
        /// <summary>
        /// Catalog of columns used to look up which columns apply to an object identity. When it is
        /// null, value-reference detection and graying of empty cells are skipped.
        /// </summary>
        AFCsvColumns availableColumns;
        /// <summary>
        /// Set from the UI thread by the cancel button. The worker reads it at start, and
        /// ProgressEventHandler turns it into arg.Cancel on the next report.
        /// </summary>
        bool bCancel;
        /// <summary>
        /// Set by Finished. Until then OnClosing refuses every close request and the button keeps
        /// cancelling.
        /// </summary>
        bool bFinished;
        /// <summary>
        /// Makes the ClearWorksheet option wipe the used range only once, on the first row reported
        /// in an import.
        /// </summary>
        bool bProcessedUpFrontClearOperation;
        /// <summary>
        /// Set whenever a non-empty value is written. The next Done, Paused or Warning report
        /// resizes the columns and clears the flag.
        /// </summary>
        bool bResizeColumns;
        BuilderOperation builderOperation;
        /// <summary>
        /// Holds one entry per value of row 1, in column order, built when row 1 is written. Later
        /// rows index it by column position.
        /// </summary>
        List<ColumnOptions> colOptions;
        /// <summary>
        /// Runs in step with colOptions, entry for entry, holding the matched column or null for an
        /// unmatched header.
        /// </summary>
        List<AFCsvColumn> headerColumns;
        /// <summary>
        /// Maps a line number to the position of the last error reported on that line. Exposed
        /// through ErrorLocations.
        /// </summary>
        Dictionary<int, int> errorCells;
        /// <summary>
        /// Caches the column set found for each identity, so FindCsvColumnsByIdentity runs once per
        /// identity. It is only created when a column catalog is given.
        /// </summary>
        Dictionary<AFIdentity, AFCsvColumns> columnsByIdentity;
        DoOperation operationMethod;
        ExportSettings exportOpts;
        IList<AFCsvColumn> columnList;
        ImportSettings importOpts;
        /// <summary>
        /// lastColumn and lastRow grow to the widest and lowest written range. Post-processing
        /// clears and resizes up to them.
        /// </summary>
        int lastColumn;
        int lastRow;
        StringListDialog errDlg;
        Thread thread;
        /// <summary>
        /// Set when the user answers No to the continue prompt. Later continuable errors are then
        /// recorded without asking.
        /// </summary>
        bool mIgnoreFutureErrors = false;
        /// <summary>
        /// mErrors and mRowNumbers stay null until the first error is recorded and always grow
        /// together. Index k of one pairs with index k of the other.
        /// </summary>
        Collection<string> mErrors;
        Collection<int> mRowNumbers;
        /// <summary>
        /// True while the first header of row 1 is the Selected heading. It decides whether column
        /// 1 keeps text format.
        /// </summary>
        bool bSelectedColumnPresent = true;
        int langID = kEngLangID;
        /// <summary>
        /// Zero-based index of the Identity header in row 1, or -1 until it is found. Once set, it
        /// is not changed again for this instance.
        /// </summary>
        int objectTypeColumn = -1;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtOperationsCompleted;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// Overload without a column catalog. It leaves value-reference detection and graying of
        /// empty cells switched off.
        /// </summary>
        public ProgressDialog(IList<AFCsvColumn> colInfo, bool showContinueMessage)
            : this(colInfo, null, showContinueMessage)
        {
        }
        #endregion
        /// <summary>
        /// columnList is a new list copied from colInfo, so later changes to the caller's list do
        /// not affect how row 1 headers are matched. The identity cache exists only when a catalog
        /// is given, and the graying check needs both.
        /// </summary>
        public ProgressDialog(IList<AFCsvColumn> colInfo, AFCsvColumns csvColumns, bool showContinueMessage)
        {
            // mTextAdditions is created by its field initializer before this body runs, so AddText
            // works as soon as the controls exist.
            InitializeComponent();
            SetDefaultRegistryKey();

            if (colInfo != null)
            {
                columnList = new List<AFCsvColumn>(colInfo);
            }
            availableColumns = csvColumns;
            if (availableColumns != null)
            {
                columnsByIdentity = new Dictionary<AFIdentity, AFCsvColumns>();
            }

            // Decides whether continuable errors prompt the user or are only logged.
            this.ShowContinueMessageOnError = showContinueMessage;
        }
        /// <summary>
        /// Runs when the form is first shown, inside ShowDialog. operationMethod and
        /// builderOperation must therefore already be set by the ShowDialog overload.
        /// </summary>
        private void ProgressDialog_Load(object sender, EventArgs e)
        {
            //start the thread that does all of the operations
            ParameterizedThreadStart st = new ParameterizedThreadStart(this.OperationThreadStart);
            // The thread is named after the dialog title set in ShowDialog.
            thread = new Thread(st);
            thread.Name = this.Text;
            // A background thread does not keep the process alive if the host exits while the
            // routine is still running.
            thread.IsBackground = true;
            // The formatting culture and the UI culture are passed as a two-element array.
            // OperationThreadStart unpacks them in this order.
            thread.Start(new CultureInfo[] 
				{ 
					// Clone is needed to use independent culture
					Thread.CurrentThread.CurrentCulture.Clone() as CultureInfo, 
					Thread.CurrentThread.CurrentUICulture.Clone() as CultureInfo 
				});
        }
        /// <summary>
        /// Callers use this instead of the base ShowDialog. It records the title, the routine and
        /// the operation kind, and fills any missing export and import settings from the add-in. It
        /// then blocks until the form closes and returns the result set by btnCancel_Click: OK
        /// after a normal finish, Cancel after a cancelled run.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window window, String title, DoOperation opMethod, BuilderOperation builderOp)
        {
            this.Text = title;
            operationMethod = opMethod;
            builderOperation = builderOp;
        

            // Settings are read from the add-in only when not already present, so a second call on
            // the same instance keeps the earlier values.
            if (exportOpts == null)
            {
                exportOpts = Globals.ThisAddIn.ExportOpts;
            }
            if (importOpts == null)
            {
                importOpts = Globals.ThisAddIn.ImportOpts;
            }

            DialogResult result = DialogResult.Cancel;
            try
            {
                // The wait cursor stays until Finished clears it or the dialog returns.
                SetTheWaitCursor(true);

                // Load fires inside this call and starts the worker. The call returns only after
                // the dialog has been allowed to close.
                result = ShowDialog(window);
            }
            finally
            {
                // Restores the normal cursor even if showing the dialog throws.
                SetTheWaitCursor(false);
            }

            return result;
        }
        /// <summary>
        /// Applies or clears the wait cursor on the form and on both text boxes through the
        /// inherited static SetWaitCursor.
        /// </summary>
        private void SetTheWaitCursor(bool bSetTheWaitCursor)
        {
            ProgressDialog.SetWaitCursor(this, bSetTheWaitCursor);
            ProgressDialog.SetWaitCursor(this.txtLog, bSetTheWaitCursor);
            ProgressDialog.SetWaitCursor(this.txtOperationsCompleted, bSetTheWaitCursor);
        }
        /// <summary>
        /// Body of the worker thread. It applies the cultures, resets row tracking and runs the
        /// routine with ProgressEventHandler as its callback. Any exception becomes a log line, and
        /// Finished runs in every case, including the early return when a cancel came before the
        /// routine started.
        /// </summary>
        private void OperationThreadStart(object parm)
        {
            try
            {
                //process import/export operation
                if (bCancel)
                {
                    // The finally block still runs, so the button becomes a close button even
                    // here.
                    return;
                }

                if (parm != null)
                {
                    // set thread cultures through given parameters
                    CultureInfo[] cultures = parm as CultureInfo[];
                    // Anything other than a CultureInfo array of at least two entries leaves the
                    // thread's default cultures in place, and a null entry skips only that
                    // culture.
                    if (cultures != null && cultures.Length >= 2)
                    {
                        if (cultures[0] != null)
                        {
                            Thread.CurrentThread.CurrentCulture = cultures[0];
                        }
                        if (cultures[1] != null)
                        {
                            Thread.CurrentThread.CurrentUICulture = cultures[1];
                        }
                    }
                }

                //use a flag to determine if the first column in entered
                //helps determine if we resize columns or not
                bSelectedColumnPresent = true;
                // Reset before each run so post-processing only covers rows and columns written by
                // this run.
                lastColumn = 0;
                lastRow = 0;
                if (operationMethod != null)
                {
                    // Blocks the worker until the routine returns. Each progress report inside it
                    // waits on the UI thread through Invoke.
                    operationMethod(ProgressEventHandler);
                }
            }
            catch (OperationCanceledException opcancel)
            {
                //use simple message for cancel
                AddText(opcancel.Message);
            }
            catch (Exception ex)
            {
                // The message is formatted with the culture from langID, not the worker's thread
                // culture.
                CultureInfo cInfo = CultureInfo.GetCultureInfo(langID);
                AddText(string.Format(cInfo, PIAFBuilder.Properties.Resources.MSG_Error, ex.Message));
            }
            finally
            {
                // Runs after success, cancel or failure, so the dialog can always be closed
                // afterwards.
                Finished();
            }
        }
        /// <summary>
        /// Blocks closing while the button is disabled and while the worker has not finished. This
        /// includes the close that the button's own Cancel result would start.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!btnCancel.Enabled)
            {
                //don't allow close operation while in cancel routine as we need the
                //thread to finish
                if (e != null)
                {
                    e.Cancel = true;
                }
                return;
            }
            // Once finished, the normal closing path runs; before that, e.Cancel keeps the form
            // open.
            if (bFinished)
            {
                base.OnClosing(e);
            }
            else
            {
                if (e != null)
                {
                    e.Cancel = true;
                }
            }
            return;
        }
        //cancel operation
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // After Finished, the same button closes the dialog with Cancel if the user had
            // cancelled, otherwise with OK.
            if (bFinished && bCancel)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            else if (bFinished && !bCancel)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }

            // The button's own DialogResult of Cancel is applied to the form before this handler
            // runs. Resetting it to None keeps the modal dialog open while the worker is still
            // running.
            this.DialogResult = DialogResult.None;
            AddText(PIAFBuilder.Properties.Resources.MSG_Cancelling);
            // The worker sees this on its next progress report, where ProgressEventHandler sets
            // arg.Cancel. The button keeps its caption until Finished relabels it.
            bCancel = true;
            return;
        }        

        /// <summary>
        /// Messages recorded through AddError, or null when none were recorded.
        /// </summary>
        public Collection<string> Errors
        {
            get { return mErrors; }
        }
        /// <summary>
        /// Row numbers paired by index with Errors, or null when none were recorded.
        /// </summary>
        public Collection<int> RowsInError
        {
            get { return mRowNumbers; }
        }
        /// <summary>
        /// Asks whether to go on after an error: Yes goes on, No goes on without asking again
        /// (ignoreFuture is set), Cancel stops.
        /// </summary>
        private bool ContinueErrorMessage(string text, ref bool ignoreFuture)
        {
            // Shows the error text between the resource heading and prompt in a Yes/No/Cancel box
            // owned by this form. It runs on the UI thread because ProgressEventHandler calls it
            // after marshaling.
            DialogResult answer = MessageBox.Show(this, PIAFBuilder.Properties.Resources.MSG_ProgressErrorOccurred + Environment.NewLine + text
                + Environment.NewLine + Environment.NewLine + PIAFBuilder.Properties.Resources.PROMPT_DoWishToContinue,
                Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error);
            if (answer == DialogResult.No)
                ignoreFuture = true;
            return answer != DialogResult.Cancel;
        }

        /// <summary>
        /// Empty text records nothing, so a row number is only added alongside a message.
        /// </summary>
        private void AddError(string text, int row)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (mErrors == null)
            {
                mErrors = new Collection<string>();
            }
            mErrors.Add(text);

            //Keep a simultaneous list of Row Numbers for context
            if (mRowNumbers == null)
            {
                mRowNumbers = new Collection<int>();
            }
            mRowNumbers.Add(row);
            return;
        }
        /// <summary>
        /// When false, errors are still logged and their rows colored, but they are not prompted
        /// for or added to Errors.
        /// </summary>
        public bool ShowContinueMessageOnError { get; set; }

        /// <summary>
        /// Handles each progress report from the running routine. Calls from the worker re-run on
        /// the UI thread through Invoke, which blocks the worker until this returns. Changes to
        /// arg.Cancel and arg.CancelNext are therefore in place when the routine checks them. The
        /// method logs the text, writes the row carried in arg.Tag, and then handles cancel, error
        /// and completion statuses in that order.
        /// </summary>
        public void ProgressEventHandler(object sender, AFProgressEventArgs arg)
        {
            if (InvokeRequired)
            {
                ProgressEventHandlerCallback cb = ProgressEventHandler;
                // Invoke re-raises on the worker any exception thrown here, such as the row-limit
                // check below.
                this.Invoke(cb, new object[] { sender, arg });
            }
            else
            {
                // Reports that arrive after the form is disposed are dropped.
                if (!this.IsDisposed)
                {
                    XL.Worksheet worksheet = null;
                    XL.Range cellRange = null;
                    XL.Range toFormat = null;

                    if (arg != null)
                    {
                        //tag contains column header info
                        worksheet = Globals.ThisAddIn.ActiveWorksheet;
                        // Updates the counter box before any worksheet work, so the count shows
                        // even when the row is skipped.
                        OperationsCompleted(arg.OperationsCompleted);

                        string outputText = arg.ToString();
                        if (!string.IsNullOrEmpty(outputText))
                        {
                            AddText(outputText);
                        }
                        // Tag layout: element 0 is the row's cell texts, element 1 their type
                        // codes, and optional element 2 the zero-based indexes of cells to color
                        // red. Any other shape skips worksheet writing.
                        if (arg.Tag != null && arg.Tag is object[] && worksheet != null)
                        {
                            object[] tagInfo = arg.Tag as object[];
                            if (tagInfo.Length >= 2)
                            {
                                string[] colHeaders = tagInfo[0] as string[];
                                TypeCode[] colTypeCodes = tagInfo[1] as TypeCode[];
                                if (colHeaders != null && colTypeCodes != null)
                                {
                                    int[] emptyCellIndex = null;
                                    if (tagInfo.Length >= 3)
                                    {
                                        emptyCellIndex = tagInfo[2] as int[];
                                    }
                                    // When the two arrays differ in length, per-cell type codes
                                    // are not used and object-typed columns stay text.
                                    bool colHeadersAndTypesMatch = colHeaders.Length == colTypeCodes.Length;
                                    // One-based worksheet row. Row 1 is the header row, and a
                                    // value of zero or less skips writing entirely.
                                    int row = arg.CurrentLineNumber;

                                    #region INDIVIDUAL CELL MODIFICATION
                                    if (row > 0)
                                    {
                                        //determine if the identify of this instance is either a PIPoint or an attribute
                                        // if its a pipoint, the ObjectType column (type) value is empty
                                        // if its an attribute, it will be non-empty

                                        AFCsvColumns colNames = null;
                                        AFIdentity identity = arg.Identity;
                                        bool isValueReference = false;

                                        // Value-reference detection and graying apply only to data
                                        // rows, and only when a column catalog was given to the
                                        // constructor.
                                        bool determineIfValueRef = row > 1 &&
                                            availableColumns != null &&
                                            columnsByIdentity != null;

                                        if (determineIfValueRef)
                                        {
                                            // The first row of each identity fills the cache;
                                            // later rows reuse the stored set, which may be null
                                            // if the catalog finds none.
                                            if (!columnsByIdentity.ContainsKey(identity))
                                            {
                                                colNames = availableColumns.FindCsvColumnsByIdentity(identity);
                                                columnsByIdentity[identity] = colNames;
                                            }
                                            else
                                            {
                                                colNames = columnsByIdentity[identity];
                                            }

                                            // evaluate the Type cell for the value reference suffix
                                            if (row > 1 && objectTypeColumn > -1 && objectTypeColumn < colHeaders.Length &&
                                                colHeaders[objectTypeColumn].EndsWith(PIAFBuilder.Properties.NonTranslatable.COL_ValueReferenceSuffix, StringComparison.OrdinalIgnoreCase))
                                            {
                                                // The row counts as a value reference when its cell
                                                // under the Identity column found on row 1 ends with
                                                // the value-reference suffix. Such rows gray every
                                                // empty cell of a matched column.
                                                isValueReference = true;
                                            }
                                        }

                                        int headerLength = colHeaders.Length;

                                        // check the row number and throw exception if it fails to properly import
                                        if (row > ThisAddIn.MaxRow)
                                        {
                                            // A row past the add-in's row limit aborts the report
                                            // before anything is written.
                                            throw new ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                 PIAFBuilder.Properties.Resources.MSG_ErrorInvalidRowNumber, row, 1, ThisAddIn.MaxRow));
                                        }
                                        // In an import with ClearWorksheet, the first row reached
                                        // wipes the whole used range and its fill, once. Other
                                        // overwrite options are handled per row below and in
                                        // post-processing.
                                        if (builderOperation == BuilderOperation.Import && !bProcessedUpFrontClearOperation)
                                        {
                                            if (importOpts != null && importOpts.OverwriteOption == WorksheetOverwriteOptions.ClearWorksheet)
                                            {
                                                Microsoft.Office.Interop.Excel.Range temp = worksheet.UsedRange;
                                                if (temp != null)
                                                {
                                                    temp.Interior.Pattern = XL.XlPattern.xlPatternNone;
                                                    temp.Clear();
                                                }
                                            }
                                            bProcessedUpFrontClearOperation = true;
                                        }

                                        // Rows are cleared wider than their values when importing
                                        // with no settings or with OverwriteAddEmptyCellBoundary.
                                        // For example, 6 values and a ColumnsToClear of 2 clear
                                        // columns 1 to 8, capped at MaxCol.
                                        int stopColumn = headerLength;
                                        if (builderOperation == BuilderOperation.Import)
                                        {
                                            if (importOpts == null ||
                                                (importOpts != null && importOpts.OverwriteOption == WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary))
                                            {
                                                stopColumn += ThisAddIn.ColumnsToClear;
                                            }
                                        }
                                        if (stopColumn > ThisAddIn.MaxCol)
                                        {
                                            stopColumn = ThisAddIn.MaxCol;
                                        }
                                        // lastColumn keeps the widest width cleared so far, which
                                        // post-processing uses for clearing and resizing.
                                        if (stopColumn > lastColumn)
                                        {
                                            lastColumn = stopColumn;
                                        }
                                        // The range spans the whole row from column 1 to
                                        // stopColumn, including the extra boundary columns.
                                        cellRange = ThisAddIn.GetCellRange(worksheet, row, 1, row, stopColumn);
                                        if (cellRange == null)
                                        {
                                            throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                PIAFBuilder.Properties.Resources.MSG_ErrorRetrievingCellRange, row, 1, row, stopColumn));
                                        }
                                        if (row > lastRow)
                                        {
                                            lastRow = row;
                                        }
                                        if (cellRange != null)
                                        {
                                            // Unless the sheet was wiped up front, each written
                                            // row is cleared first so earlier content does not
                                            // remain under the new values, and its fill pattern is
                                            // removed.
                                            if (importOpts == null ||
                                                (importOpts != null && importOpts.OverwriteOption != WorksheetOverwriteOptions.ClearWorksheet))
                                            {
                                                //Clear() sets the interior (color) to the default
                                                cellRange.Clear();

                                                //set interior (background color) to None
                                                if (cellRange.Interior != null)
                                                {
                                                    cellRange.Interior.Pattern = XL.XlPattern.xlPatternNone;
                                                }
                                            }

                                            // Row 1 is bold and rebuilds the column options, the
                                            // matched columns and the Selected-column flag.
                                            if (row == 1)
                                            {
                                                //set entire row to bold
                                                if (cellRange.Font != null)
                                                {
                                                    cellRange.Font.Bold = true;
                                                }

                                                //Since we're always processing row == 1 first, setup a list object of the first row's column names
                                                // and the options
                                                if (colOptions != null)
                                                {
                                                    // Options restart on every row 1, so a second header
                                                    // row rebuilds them from scratch.
                                                    colOptions.Clear();
                                                }
                                                else
                                                {
                                                    colOptions = new List<ColumnOptions>();
                                                }
                                                headerColumns = new List<AFCsvColumn>();

                                                //determine if the first column header was selected checkbox
                                                // if not present, set our set flag to false
                                                if (colHeaders.Length > 0)
                                                {
                                                    string firstColumnHeader = colHeaders[0];
                                                    if (!string.IsNullOrEmpty(firstColumnHeader))
                                                    {
                                                        // When column 1 matches the Selected heading it
                                                        // keeps text format in the loop below; otherwise
                                                        // column 1 is treated like any other.
                                                        bSelectedColumnPresent = string.Equals(firstColumnHeader, PIAFBuilder.Properties.NonTranslatable.COL_HDG_Selected,
                                                            StringComparison.OrdinalIgnoreCase);
                                                    }
                                                    else
                                                    {
                                                        bSelectedColumnPresent = false;
                                                    }
                                                }
                                            }

                                            // to avoid Excel converting numbers and other values select text format "@"
                                            cellRange.NumberFormatLocal = kTextFormat;                                                                           

                                            // The whole row has just been set to text. This loop
                                            // writes each value from left to right, and on row 1
                                            // it first builds that column's options so the same
                                            // pass can use them.
                                            for (int i = 1; i <= colHeaders.Length; i++)
                                            {
                                                //on the setup row, go through and get the column lists
                                                // then get the column header options to determine
                                                // if we use formatting or not
                                                if (row == 1 && colOptions != null)
                                                {
                                                    bool bFoundColumnName = false;
                                                    bool useDefaultFormatOption = true;
                                                    string colHeader = colHeaders[i - 1];
                                                    if (!string.IsNullOrEmpty(colHeader))
                                                    {
                                                        // Headers match known columns by display text,
                                                        // ignoring case, and the first match wins.
                                                        foreach (AFCsvColumn colInfo in columnList)
                                                        {
                                                            if (colInfo != null && string.Equals(colHeader, colInfo.ToString(), StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                bFoundColumnName = true;
                                                                Type colType = colInfo.DataType;
                                                                // Non-primitive types such as string, plus char,
                                                                // keep text format. Numeric primitives, bool,
                                                                // object, DateTime and AFTime get the default format
                                                                // on data rows. For example, an Int32 column loses
                                                                // text format while a string column keeps it.
                                                                if ((!colType.IsPrimitive || colType == typeof(char))
                                                                    && colType != typeof(object)
                                                                    && colType != typeof(DateTime)
                                                                    && colType != typeof(AFTime)
                                                                    && colType != typeof(bool))
                                                                {
                                                                    useDefaultFormatOption = false;
                                                                }
                                                                else
                                                                {
                                                                    //do a special case for the first column
                                                                    // which for some versions of Excel gets formatted = 1
                                                                    //for first column of text, set this value on
                                                                    if (i == 1 && bSelectedColumnPresent)
                                                                    {
                                                                        // Column 1 stays text when it is the Selected
                                                                        // column, even if its type would otherwise get the
                                                                        // default format.
                                                                        useDefaultFormatOption = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        useDefaultFormatOption = true;
                                                                    }
                                                                }
                                                                // Arrays use their element's type code, so an
                                                                // Int32[] column is treated like Int32.
                                                                TypeCode typeCode = colType.IsArray ?
                                                                    Type.GetTypeCode(colType.GetElementType()) :
                                                                    Type.GetTypeCode(colType);
                                                                // UseDefaultMaxWidth starts false and is only set
                                                                // later if a long value is written.
                                                                colOptions.Add(new ColumnOptions(useDefaultFormatOption, false, typeCode));
                                                                headerColumns.Add(colInfo);
                                                                break;
                                                            }
                                                        }
                                                        if (objectTypeColumn == -1 &&
                                                            string.Equals(colHeader, PIAFBuilder.Properties.NonTranslatable.COL_HDG_Identity, StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            // The first header equal to the Identity heading
                                                            // fixes objectTypeColumn for the rest of this
                                                            // instance.
                                                            objectTypeColumn = i - 1;
                                                        }
                                                    }
                                                    // An unmatched or empty header still gets an entry
                                                    // with default format, String type and a null column
                                                    // slot. This keeps positions in colOptions and
                                                    // headerColumns in step with worksheet columns.
                                                    if (!bFoundColumnName)
                                                    {
                                                        //File may not include columns that we specified for import
                                                        colOptions.Add(new ColumnOptions(useDefaultFormatOption, false, System.TypeCode.String));
                                                        headerColumns.Add(null);
                                                    }
                                                }      
                                                // row is non 1 or not setup.. as in post 1.. performing operations       
                                                ColumnOptions options = null;
                                                // Columns beyond row 1's width get no options, so
                                                // those cells stay in text format.
                                                if (colOptions != null && i > 0 && i <= colOptions.Count)
                                                {
                                                    options = colOptions[i - 1];
                                                }
                                                // Cells[1, i] is relative to a range that starts at
                                                // column 1, so i is also the worksheet column.
                                                toFormat = cellRange.Cells[1, i] as Microsoft.Office.Interop.Excel.Range;

                                                if (toFormat != null)
                                                {
                                                    // On data rows, columns with default format lose
                                                    // text format. The exception is an object-typed
                                                    // column whose cell type code is String, Int64 or
                                                    // UInt64, or whose type codes cannot be paired with
                                                    // the values; those cells stay text.
                                                    if (row != 1 && options != null && options.UseDefaultFormat)
                                                    {
                                                        // if the columntype is an object type and the corresponding data string is of Type"string" then format the number format to text
                                                        // if it is not, then default to -1
                                                        bool bRightNumberFormat = true;
                                                        if (options.ColumnTypeCode == TypeCode.Object)
                                                        {
                                                            if (colHeadersAndTypesMatch)
                                                            {
                                                                if (colTypeCodes[i - 1] == TypeCode.String ||
                                                                    colTypeCodes[i - 1] == TypeCode.Int64 || colTypeCodes[i - 1] == TypeCode.UInt64)
                                                                {
                                                                    bRightNumberFormat = false;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                bRightNumberFormat = false;
                                                            }
                                                        }
                                                        if (bRightNumberFormat)
                                                        {
                                                            toFormat.NumberFormatLocal = kDefaultFormat;
                                                        }
                                                    }
                                                    string headerText = colHeaders[i - 1];
                                                    if (!string.IsNullOrEmpty(headerText))
                                                    {
                                                        bResizeColumns = true;
                                                        // Every non-empty value written also flags the
                                                        // columns for resizing at the next completion
                                                        // report.
                                                        toFormat.set_Value(Missing.Value, headerText);
                                                        // long texts get a fixed maximum width instead of autofit
                                                        if (options != null)
                                                        {
                                                            // Compares the text length with the width limit. For
                                                            // example, a 95-character value marks its column for
                                                            // the fixed width of 80.
                                                            if (colHeaders[i - 1].Length > kMaxAdjustedColWidth)
                                                            {
                                                                options.UseDefaultMaxWidth = true;
                                                            }
                                                        }
                                                    }
                                                    else if (determineIfValueRef && colNames != null)
                                                    {
                                                        //only gray out the extra cells when its an attribute and NOT a transposed attribute and the value
                                                        //matches how its used for export.
                                                        bool setRow1Cell = true;

                                                        // The column comes from row 1's match at this
                                                        // position. Unmatched or extra positions give null
                                                        // and are left ungrayed.
                                                        AFCsvColumn column = (headerColumns != null && i <= headerColumns.Count) ? headerColumns[i - 1] : null;
                                                        if (column != null)
                                                        {
                                                            if (!isValueReference)
                                                            {
                                                                // An empty transposed-attribute cell on a plain row
                                                                // is judged by the object's identity, not by the
                                                                // identity's column set.
                                                                if (ThisAddIn.HeaderIsTransposedAttribute(column.Name))
                                                                {
                                                                    // For these identities an empty transposed-attribute
                                                                    // cell stays ungrayed; other identities still gray
                                                                    // it.
                                                                    switch (identity)
                                                                    {
                                                                        case AFIdentity.Element:
                                                                        case AFIdentity.EventFrame:
                                                                        case AFIdentity.Notification:
                                                                        case AFIdentity.NotificationContactTemplate:
                                                                        case AFIdentity.NotificationTemplate:
                                                                            setRow1Cell = false;
                                                                            break;
                                                                        default:
                                                                            break;
                                                                    }
                                                                }
                                                                else if (colNames.Contains(column))
                                                                {
                                                                    // Columns in the identity's column set stay ungrayed
                                                                    // when empty.
                                                                    setRow1Cell = false;
                                                                }
                                                                else if (builderOperation == BuilderOperation.Refresh && string.IsNullOrEmpty(column.Name))
                                                                {
                                                                    // During a refresh, a matched column with an empty
                                                                    // name is left ungrayed.
                                                                    setRow1Cell = false;
                                                                }
                                                            }

                                                            if (setRow1Cell)
                                                            {
                                                                //if its not set AND we've determined its an attribute,
                                                                //gray out the cell
                                                                if (toFormat.Interior != null)
                                                                {
                                                                    // Gets here for every empty matched cell on a
                                                                    // value-reference row, and for columns outside the
                                                                    // identity's set on other rows.
                                                                    toFormat.Interior.Pattern = XL.XlPattern.xlPatternGray50;
                                                                }
                                                            }
                                                        }
                                                    }                                                   
                                                }                                                    
                                            }
                                        }

                                        // adjust the colors of the cells that had errors
                                        if (emptyCellIndex != null && emptyCellIndex.Length > 0)
                                        {
                                            // Indexes are zero-based against the row's values, so
                                            // index 2 colors worksheet column 3. Negative entries
                                            // are skipped.
                                            foreach(int col in emptyCellIndex)
                                            {
                                                if (col >= 0)
                                                {
                                                    int index = col + 1;
                                                    XL.Range errRange = cellRange.Cells[1, index] as XL.Range;
                                                    if (errRange != null)
                                                    {
                                                        errRange.Font.Color = ColorTranslator.ToOle(System.Drawing.Color.Red);
                                                    }
                                                }
                                            }
                                        }
                                    }  
                                    #endregion
                                }
                            }
                        }

                        // Cancel is checked after writing, so the current row is still written
                        // before the routine is told to stop. Error and completion handling are
                        // skipped for this report.
                        if (bCancel)
                        {
                            arg.Cancel = true;
                            return;
                        }

                        if (arg.Status == AFProgressStatus.Error)
                        {
                            if (errorCells == null)
                            {
                                // The map is created on the first error and then handed out
                                // through ErrorLocations.
                                errorCells = new Dictionary<int, int>();
                            }

                            //track only the row in error
                            if ((arg.CurrentLineNumber > 0) && (arg.CurrentPosition > 0))
                            {
                                if (errorCells != null)
                                {
                                    // Only the last position reported for a line is kept.
                                    errorCells[arg.CurrentLineNumber] = arg.CurrentPosition;
                                }

                                // when error occurs, color the text of the record red
                                if (worksheet != null)
                                {
                                    // The single error cell is fetched only to reach its entire
                                    // row, whose font turns red.
                                    cellRange = ThisAddIn.GetCellRange(worksheet, arg.CurrentLineNumber, arg.CurrentPosition, 
                                        arg.CurrentLineNumber, arg.CurrentPosition);

                                    if (cellRange != null)
                                    {
                                        cellRange.EntireRow.Font.Color = ColorTranslator.ToOle(System.Drawing.Color.Red);
                                    }
                                }
                            }

                            //may need to ask if we should continue or not
                            if (ShowContinueMessageOnError)
                            {
                                // Errors the routine cannot continue past are logged and located,
                                // but raise no prompt and add no entry to Errors.
                                if (arg.CanContinue)
                                {
                                    if (mIgnoreFutureErrors)
                                    {
                                        //stop the original operation from throwing the same exception/marking the same status
                                        arg.Cancel = false;
                                        // Clearing both flags lets the routine go on with the next
                                        // record after this error.
                                        arg.CancelNext = false;
                                        AddError(outputText, arg.CurrentLineNumber);
                                    }
                                    else
                                    {
                                        // Yes continues. No continues and sets
                                        // mIgnoreFutureErrors, so later errors take the branch
                                        // above. Cancel stops.
                                        bool bContinue = ContinueErrorMessage(outputText, ref mIgnoreFutureErrors);
                                        if (bContinue)
                                        {
                                            //stop the original operation from throwing the same exception/marking the same status
                                            arg.Cancel = false;
                                            arg.CancelNext = false;
                                            AddError(outputText, arg.CurrentLineNumber);
                                        }
                                        else
                                        {
                                            // On Cancel, the error joins Errors only if earlier
                                            // errors were already recorded.
                                            arg.Cancel = true;
                                            if (mErrors != null)
                                            {
                                                AddError(outputText, arg.CurrentLineNumber);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if ((arg.Status == AFProgressStatus.Done) ||
                                    (arg.Status == AFProgressStatus.Paused) ||
                                    (arg.Status == AFProgressStatus.Warning))
                        {
                            // Completion-type statuses run post-processing. It can run more than
                            // once per run, for example on Paused and then Done.
                            if (worksheet != null)
                            {
                                // turn off screen updating to avoid flickering while resizing
                                // screen updating will be put back in the finally block
                                bool bScreenUpdatingStatus = worksheet.Application.ScreenUpdating;
                                // Screen updating is switched off while clearing and resizing and
                                // restored to its previous state in the finally block.
                                worksheet.Application.ScreenUpdating = false;
                                try
                                {
                                    #region POST PROCESSING

                                    //clear all remaining uninitialized cells from last record added
                                    if (builderOperation == BuilderOperation.Import)
                                    {
                                        // Clears cells beyond the last written row and column
                                        // according to the overwrite option. It is skipped for
                                        // ClearWorksheet, whose wipe has already happened.
                                        if (importOpts == null ||
                                            (importOpts != null && importOpts.OverwriteOption != WorksheetOverwriteOptions.ClearWorksheet))
                                        {
                                            ThisAddIn.ClearAppropriateCells(worksheet, lastRow, lastColumn,
                                                importOpts != null ? importOpts.OverwriteOption : WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary);
                                        }
                                    }

                                    //do resizing at the end of all operations
                                    // after having to format the header correctly on all columns
                                    if (bResizeColumns)
                                    {
                                        // Resizing follows the import settings' AutoExpandColumns
                                        // for every operation kind, and also runs when no import
                                        // settings exist.
                                        if (importOpts == null ||
                                                (importOpts != null && importOpts.AutoExpandColumns))
                                        {
                                            // The range covers everything written this run, from
                                            // A1 to lastRow and lastColumn.
                                            cellRange = ThisAddIn.GetCellRange(worksheet, 1, 1, lastRow, lastColumn);
                                            if (cellRange != null)
                                            {
                                                // create a list of column references for AutoFit use later
                                                if (colOptions != null)
                                                {
                                                    List<int> lstCols = new List<int>();
                                                    if (lstCols != null)
                                                    {
                                                        int colIndex = 0;
                                                        foreach (ColumnOptions options in colOptions)
                                                        {
                                                            if (options != null && options.UseDefaultMaxWidth)
                                                            {
                                                                // Positions are one-based to match worksheet
                                                                // columns, since colOptions is ordered like row 1.
                                                                lstCols.Add(colIndex + 1);
                                                            }
                                                            colIndex++;
                                                        }

                                                        // perform autofit on all columns if no manual ones have been set
                                                        if (lstCols.Count == 0)
                                                        {
                                                            // apply autofit on all columns
                                                            cellRange.Cells.EntireColumn.AutoFit();
                                                        }
                                                        else
                                                        {                                                            
                                                            // enumerate through all columns in the range listed
                                                            // columns in lstCols get the maximum width instead of autofit
                                                            for (int iCol = 1; iCol <= lastColumn; iCol++)
                                                            {
                                                                // Each column is taken from the written range by
                                                                // position and widened to the whole worksheet
                                                                // column.
                                                                XL.Range cellReference = ((XL.Range)cellRange.Columns[iCol, Missing.Value]).EntireColumn;
                                                                if (cellReference != null)
                                                                {
                                                                    if (lstCols.Contains(iCol))
                                                                    {
                                                                        // Long-text columns are raised to 80 if narrower.
                                                                        // Wider ones keep their width, and they are never
                                                                        // autofitted, so long values do not stretch them
                                                                        // further.
                                                                        if ((double)cellReference.ColumnWidth < kMaxAdjustedColWidth)
                                                                        {
                                                                            cellReference.ColumnWidth = kMaxAdjustedColWidth;
                                                                        }                                                                        
                                                                    }
                                                                    else
                                                                    {
                                                                        cellReference.AutoFit();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // AutoFit anyway       
                                                    cellRange.Cells.EntireColumn.AutoFit();                                             
                                                }
                                            }
                                        }

                                        // Cleared so later completion reports skip resizing until
                                        // another value is written.
                                        bResizeColumns = false;
                                    }

                                    #endregion
                                }
                                finally
                                {
                                    // Restored even if clearing or resizing throws.
                                    worksheet.Application.ScreenUpdating = bScreenUpdatingStatus;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Makes a late-bound call to a public method by name. A culture built from kEngLangID is
        /// passed, so argument conversion does not depend on the thread culture.
        /// </summary>
        private static object CallMethodInternational(object target, string name, params object[] args)
        {
            return target.GetType().InvokeMember(
                name,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                null,
                target,
                args,
                new CultureInfo(kEngLangID));
        }
        /// <summary>
        /// Sets a public property by name through InvokeMember, with the same fixed culture as
        /// CallMethodInternational.
        /// </summary>
        private static object SetPropertyInternational(object target, string name, params object[] args)
        {
            return target.GetType().InvokeMember(
                name,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty,
                null,
                target,
                args,
                new CultureInfo(kEngLangID));
        }

        /// <summary>
        /// Reads a public property by name through InvokeMember, with the same fixed culture as
        /// CallMethodInternational.
        /// </summary>
        private static object GetPropertyInternational(object target, string name, params object[] args)
        {
            return target.GetType().InvokeMember(
                name,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                null,
                target,
                args,
                new CultureInfo(kEngLangID));
        }

        /// <summary>
        /// Shows the routine's completed-operation count, marshaling to the text box's thread when
        /// called from the worker.
        /// </summary>
        private void OperationsCompleted(int operations)
        {
            if (this.txtOperationsCompleted.InvokeRequired)
            {
                OperationsCompletedCallback cb = new OperationsCompletedCallback(OperationsCompleted);
                this.txtOperationsCompleted.Invoke(cb, new object[] { operations });
            }
            else
            {
                try
                {
                    // Any error while setting the count is swallowed, so a progress report never
                    // fails because of the display update.
                    this.txtOperationsCompleted.Text = operations.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Line-to-position map of reported errors, or null when no error status was seen.
        /// </summary>
        internal Dictionary<int, int> ErrorLocations
        {
            get { return errorCells; }
        }

        /// <summary>
        /// Callable from any thread. Worker calls are marshaled to the log's thread and block until
        /// the text is queued.
        /// </summary>
        internal void AddText(string text)
        {
            if (txtLog.InvokeRequired)
            {
                AddTextCallback cb = AddText;
                txtLog.Invoke(cb, new object[] { text });
            }
            else
            {
                if (txtLog.IsDisposed == false)
                {
                    //force a redraw of the text every 50ms
                    Application.DoEvents();

                    // Text is only queued here and timer1_Tick appends it, so many quick reports
                    // are batched into one layout pass.
                    mTextAdditions.Add(text);
                    timer1.Start();
                }
            }
        }

        /// <summary>
        /// Flushes the queue into the log on the UI thread at each 50 ms tick, suspending layout
        /// while appending.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                txtLog.SuspendLayout();
                if (mTextAdditions != null)
                {
                    foreach (string text in mTextAdditions)
                    {
                        // The first entry replaces the empty text, so the log does not start with
                        // a line break.
                        if (txtLog.TextLength > 0)
                        {
                            txtLog.AppendText("\r\n" + text);
                        }
                        else
                        {
                            txtLog.Text = text;
                        }
                        int textBoxLength = txtLog.TextLength;
                        if (textBoxLength >= txtLog.MaxLength)
                        {
                            // When the log reaches MaxLength, about the first fifth is dropped,
                            // cut at the next line break so no partial line remains. With 32000
                            // characters, the search starts at 6400 and everything up to and
                            // including the first newline at or after it is removed.
                            int startIndex = textBoxLength * 2 / 10;
                            startIndex = txtLog.Text.IndexOf('\n', startIndex);
                            // With no line break after the cut point, the text is left as it is.
                            if (startIndex > 0)
                            {
                                //remove additional text in front
                                txtLog.Text = txtLog.Text.Substring(startIndex + 1);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (mTextAdditions != null)
                {
                    // Cleared in finally, so entries already handled are not appended again if the
                    // loop throws.
                    mTextAdditions.Clear();
                }
                txtLog.ResumeLayout();
            }

            return;
        }

        /// <summary>
        /// Queue of log lines, touched only on the UI thread, by AddText and timer1_Tick.
        /// </summary>
        List<string> mTextAdditions = new List<string>();

        /// <summary>
        /// Called once from the worker's finally block. It marshals to the button's thread and
        /// turns the button into a close button, so btnCancel_Click and OnClosing let the dialog
        /// close.
        /// </summary>
        void Finished()
        {
            if (this.btnCancel.InvokeRequired)
            {
                FinishedCallback cb = Finished;
                this.btnCancel.Invoke(cb);
            }
            else
            {
                this.btnCancel.Enabled = true;
                this.btnCancel.Text = PIAFBuilder.Properties.Resources.LABEL_CloseButton;
                bFinished = true;
                SetTheWaitCursor(false);
            }
        }
        #region HELP METHODS

        /// <summary>
        /// F1 opens this dialog's topic in the builder's compiled help file.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            OSIsoft.AF.UI.AFHelp.ShowHelpTopic(
                OSIsoft.AF.UI.AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "89308.htm");

            // Indicate that you handled the help request so that the default
            // code in the base class is not run.
            if (hevent != null)
            {
                hevent.Handled = true;
            }
            return;
        }
        #endregion
        /// <summary>
        /// Each resize sets the base class flag asking for the localization layout adjustment.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            base.AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// After the base adjustment, shrinks the log so its bottom margin stays above the button's
        /// top margin. For example, a button top of 300, margins of 3 and 3 and a log top of 40
        /// give a height of 254.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            try
            {
                int logBottom = txtLog.Bottom + txtLog.Margin.Bottom;
                int buttonTop = btnCancel.Top - btnCancel.Margin.Top;

                if (buttonTop <= logBottom)
                {
                    //decrease the height of txtLog so that it does not overlap the buttons
                    int bothMargins = txtLog.Margin.Bottom + btnCancel.Margin.Top;
                    txtLog.Height = btnCancel.Top - bothMargins - txtLog.Top;
                }

                //for some reason, this method gets called when single instance import tries to 
                // call this dialog.. prior to it being created... since this is a fatal error
                // and the window still appears to work, we'll let it go
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The timer belongs to components, so disposing them stops further ticks. errDlg is
            // disposed with them if it is still alive.
            if (disposing && (components != null))
            {
                components.Dispose();
                if (errDlg != null && errDlg.IsDisposed == false)
                {
                    errDlg.Dispose();
                    errDlg = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from the form's resources. It wires the 50 ms log timer, makes the
        /// button the form's CancelButton so Escape acts like a click, and hooks Load to start the
        /// worker.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
            this.txtOperationsCompleted = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // txtOperationsCompleted
            // 
            resources.ApplyResources(this.txtOperationsCompleted, "txtOperationsCompleted");
            this.txtOperationsCompleted.Name = "txtOperationsCompleted";
            this.txtOperationsCompleted.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtLog
            // 
            resources.ApplyResources(this.txtLog, "txtLog");
            this.txtLog.BackColor = System.Drawing.SystemColors.Window;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.txtOperationsCompleted);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.RestoreLocation = true;
            this.Load += new System.EventHandler(this.ProgressDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
