using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using Excel = Microsoft.Office.Interop.Excel;
using System.Diagnostics;
using System.Threading;

namespace PIAFBuilder
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        #region Private members

        private const int kMaxCol = 0x4000;
        private const int kMaxRow = 0x100000;
        private const int kColumnsToClear = 2;
        private const int kRowsToClear = 2;
        private const int kNumberOfEmptyColumnsNeeded = 4;
        private const int kExportRowPageSize = 25000;

        internal const string kAttributePathDelimiter = @"|";

        // Need to do cleanup when add-in is unloaded...
        private ExportSettings exportOpts;
        private ImportSettings importOpts;

        private const int kRetrieveRangeRetryMax = 100; // 100 retries
        private const int kRangeRetrieveWaitPeriod = 10; // 10 milliseconds

        private const char wildCard = '*';

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            LoadOptions();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            if (exportOpts != null)
                exportOpts = null;
            if (importOpts != null)
            {
                if (importOpts.IsDirty)
                    importOpts.Save();
                importOpts = null;
            }
        }

        #endregion
        #region Internal constants/statics

        internal static int MaxCol
        {
            get { return kMaxCol; }
        }

        internal static int MaxRow
        {
            get { return kMaxRow; }
        }

        internal static int ColumnsToClear
        {
            get { return kColumnsToClear; }
        }

        internal static int RowsToClear
        {
            get { return kRowsToClear; }
        }

        internal static int NumberOfEmptyColumnsNeeded
        {
            get { return kNumberOfEmptyColumnsNeeded; }
        }

        internal static int ExportRowPageSize
        {
            get { return kExportRowPageSize; }
        }

        internal static bool CellIsEmpty(Excel.Range cell)
        {
            bool result = true;
            if (cell != null)
            {
                object objValue = cell.Value;
                if (objValue != null)
                {
                    string valueStr = objValue.ToString();
                    if (string.IsNullOrEmpty(valueStr) == false)
                        result = false;
                }
            }
            return result;
        }

        internal static bool HeaderIsTransposedAttribute(string headerStr)
        {
            return ((headerStr != null) && (headerStr.Length > kAttributePathDelimiter.Length) && 
                headerStr.StartsWith(kAttributePathDelimiter, StringComparison.OrdinalIgnoreCase));
        }

        internal static string GetCellRangeAddress(int startRow, int startColumn, int endRow, int endColumn,
            Excel.XlReferenceStyle refStyle)
        {
            string cellRangeAddress = string.Empty;
            
            // Column and row values are 1-indexed (not 0-indexed).
            string cellR1C1 = string.Format(System.Globalization.CultureInfo.InvariantCulture, 
                "R{0}C{1}:R{2}C{3}", startRow, startColumn, endRow, endColumn);

            if (string.IsNullOrEmpty(cellR1C1) == false)
            {
                if (refStyle == Excel.XlReferenceStyle.xlR1C1)
                    cellRangeAddress = cellR1C1;
                else if (refStyle == Excel.XlReferenceStyle.xlA1)
                {
                    object objA1Address;

                    objA1Address = Globals.ThisAddIn.Application.ConvertFormula(cellR1C1,
                        Excel.XlReferenceStyle.xlR1C1, Excel.XlReferenceStyle.xlA1,
                        System.Reflection.Missing.Value, System.Reflection.Missing.Value);

                    // E.g.,: $C$2:$C$5

                    if (objA1Address != null)
                        cellRangeAddress = objA1Address.ToString();
                }
            }

            return cellRangeAddress;
        }

        internal static Excel.Range GetCellRange(Excel._Worksheet currentWorksheet, int startRow, int startCol, int endRow, int endCol)
        {
            Excel.Range cellRange = null;

            if (currentWorksheet != null)
            {
                string cellRangeAddress = GetCellRangeAddress(startRow, startCol, endRow, endCol, Excel.XlReferenceStyle.xlA1);
                if (string.IsNullOrEmpty(cellRangeAddress) == false)
                {
                    if ((startRow == endRow) && (startCol == endCol))
                        cellRange = currentWorksheet.Cells.get_Range(cellRangeAddress, System.Reflection.Missing.Value);
                    else
                    {
                        // On a slower machine, if the user drags a range causing a selection change event,
                        // we could end up with a null or bad range just because the Excel
                        // object model has to "catch up".

                        // So, retry the request an appropriate number of times before giving up.

                        bool isGoodRange = false;
                        int retryCount = 0;

                        while ((isGoodRange == false) && (retryCount < kRetrieveRangeRetryMax))
                        {
                            cellRange = currentWorksheet.Cells.get_Range(cellRangeAddress, System.Reflection.Missing.Value);
                            if (cellRange != null)
                            {
                                string newCellRangeAddress;
                                newCellRangeAddress = cellRange.get_Address(System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                                    Excel.XlReferenceStyle.xlA1, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

                                if (string.Equals(cellRangeAddress, newCellRangeAddress, StringComparison.OrdinalIgnoreCase) == true)
                                {
                                    isGoodRange = true;
                                    break;
                                }
                            }
                            retryCount++;
                            if (retryCount < kRetrieveRangeRetryMax)
                                Thread.Sleep(kRangeRetrieveWaitPeriod);
                        }
                    }
                }
            }

            return cellRange;
        }

        internal static void GetCellValues(Excel._Worksheet activeWorksheet, int rowNumber, int columnCount, IList<string> cellValues)
        {
            Excel.Range worksheetCells = null;
            try
            {
                if (activeWorksheet == null)
                    activeWorksheet = Globals.ThisAddIn.ActiveWorksheet;
                if (activeWorksheet != null)
                {
                    worksheetCells = activeWorksheet.Cells;
                }
                
                if (worksheetCells != null)
                {
                    if ((rowNumber > 0) && (columnCount > 0) && (cellValues != null))
                    {
                        Excel.Range cellRange = worksheetCells.get_Range(worksheetCells.Cells[rowNumber, 1],
                            worksheetCells.Cells[rowNumber, columnCount]);

                        if (cellRange != null)
                        {
                            object rangeVal = cellRange.Cells.Value;
                            if (rangeVal != null)
                            {
                                // if it's a multi-cell range, you'll get back an object[,] of the results

                                // if it's a single-cell range, you'll get back the value of the cell

                                Array cells = rangeVal as Array;
                                if (cells != null)
                                {
                                    if (cells.Length > 0)
                                    {
                                        for (int col = 1; col <= columnCount; col++)
                                        {
                                            if (col <= cells.Length)
                                            {
                                                object cellVal = cells.GetValue(1, col);
                                                if (cellVal != null)
                                                {
                                                    cellValues.Add(cellVal.ToString());
                                                }
                                                else
                                                {
                                                    cellValues.Add(string.Empty);
                                                }
                                            }
                                            else
                                            {
                                                cellValues.Add(string.Empty);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    cellValues.Add(rangeVal.ToString());
                                }
                            }
                            else
                            {
                                if (columnCount == 1)
                                    cellValues.Add(string.Empty);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        internal static Excel.Range FindUsedColumnRange(Excel._Worksheet activeWorksheet, string searchStr, StringSearchType searchType)
        {
            Excel.Range usedColRange = null;

            if (activeWorksheet != null)
            {
                int useUsedRowCount = 0;

                Excel.Range usedRange = activeWorksheet.UsedRange;
                if (usedRange != null)
                {
                    int usedRowCount = usedRange.Rows.Count;
                    if (usedRowCount > 0)
                    {
                        useUsedRowCount = GetUsedRowCount(activeWorksheet, 
                            1, usedRowCount, NumberOfEmptyColumnsNeeded);
                        if (useUsedRowCount > 1)
                        {
                            int lastColIndex = GetLastColumnBeforeBorder(activeWorksheet, 1, 1, 1);
                            if (lastColIndex > 0)
                            {
                                List<string> colHdgStrs = new List<string>();
                                if (colHdgStrs != null)
                                {
                                    GetCellValues(activeWorksheet, 1, lastColIndex, colHdgStrs);

                                    StringBuilder searchPattern = new StringBuilder();
                                    RegexOptions regexOptions = RegexOptions.IgnoreCase | RegexOptions.Singleline;
                                    
                                    switch (searchType)
                                    {
                                        case StringSearchType.Contains:
                                            searchPattern.AppendFormat(".{0}{1}.{2}", wildCard, searchStr, wildCard);
                                            break;
                                        case StringSearchType.StartsWith:
                                            searchPattern.AppendFormat("\\A{0}", searchStr);
                                            break;
                                        case StringSearchType.EndsWith:
                                            searchPattern.AppendFormat("{0}$", searchStr);
                                            break;
                                        case StringSearchType.ExactMatch:
                                            searchPattern.AppendFormat("\\A{0}\\z", Regex.Escape(searchStr));
                                            regexOptions = regexOptions & (~RegexOptions.IgnoreCase); // Clear IgnoreCase flag
                                            break;
                                        case StringSearchType.Matches:
                                        default:
                                            searchPattern.Append(searchStr);
                                            break;
                                    }

                                    int colIndex = 1;
                                    string pattern = searchPattern.ToString();
                                    foreach (string colHdgStr in colHdgStrs)
                                    {
                                        if (Regex.IsMatch(colHdgStr, pattern, regexOptions))
                                        {
                                            if (usedColRange == null)
                                                usedColRange = GetCellRange(activeWorksheet, 2, colIndex, useUsedRowCount, colIndex);
                                            else
                                            {
                                                Excel.Range nextUsedRange = GetCellRange(activeWorksheet, 
                                                    2, colIndex, useUsedRowCount, colIndex);
                                                if (nextUsedRange != null)
                                                    usedColRange = activeWorksheet.Application.Union(
                                                        usedColRange, nextUsedRange,
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                                                        System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                                            }
                                        }
                                        colIndex++;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return usedColRange;
        }

        internal static int GetUsedColumnCount(Excel._Worksheet activeWorksheet)
        {
            // Actually determines last column before border, or returns 0 for 
            // all empty worksheet.

            // Must be at least kColumnsToClear empty columns to clear that
            // border.  If there are not more consecutive empty columns after
            // the used ones it might clear some valid columns!

            int useColCount = 0;

            try
            {
                if (activeWorksheet != null)
                {
                    Excel.Range usedRange = activeWorksheet.UsedRange;
                    if (usedRange != null)
                    {
                        int usedColCount = usedRange.Columns.Count;
                        int emptyColCount = 0;

                        useColCount = 1;
                        for (; useColCount <= usedColCount; useColCount++)
                        {
                            Excel.Range colRange = (Excel.Range)usedRange.Cells[1, useColCount];

                            if (CellIsEmpty(colRange))
                                emptyColCount++;
                            else
                                emptyColCount = 0;

                            if (emptyColCount >= kColumnsToClear)
                            {
                                useColCount = useColCount - kColumnsToClear;
                                if (useColCount < 0)
                                    useColCount = 0;
                                break;
                            }

                            if (emptyColCount == usedColCount)
                            {
                                useColCount = 0;
                                break;
                            }
                        }

                        if (useColCount > usedColCount)
                            useColCount = usedColCount;
                    }
                }
            }
            catch (Exception)
            {
                useColCount = 0;
            }

            return useColCount;
        }

        internal static int GetUsedRowCount(Excel._Worksheet activeWorksheet, int startRow, 
            int numberOfRowsToCheck, int numberOfColumnsToCheck)
        {
            int rowCount = 0;
            if (activeWorksheet != null)
            {
                if (startRow > 0)
                {
                    int rowIndex = 0;
                    if (numberOfColumnsToCheck > kMaxCol)
                        numberOfColumnsToCheck = kMaxCol;
                    if ((startRow + numberOfRowsToCheck - 1) > kMaxRow)
                        numberOfRowsToCheck = kMaxRow - startRow + 1;
                    int endRow = startRow + numberOfRowsToCheck - 1;
                    int realRequestCount = (numberOfRowsToCheck > kExportRowPageSize) ? startRow + kExportRowPageSize - 1 : endRow;
                    while (startRow <= endRow)
                    {
                        bool foundEmpties = false;
                        Excel.Range rowRange = GetCellRange(activeWorksheet, startRow, 1, realRequestCount, numberOfColumnsToCheck);
                        if (rowRange != null)
                        {
                            object rangeVal = rowRange.Cells.Value;
                            if ((rangeVal != null) && (rangeVal is Array))
                            {
                                Array cells = rangeVal as Array;
                                if (cells.Length > 0)
                                {
                                    bool rowEmpty = true;
                                    bool foundEmptyRow = false;
                                    int realRowCount = rowRange.Rows.Count;
                                    int emptyRowCount = 0;

                                    rowIndex = 1;
                                    for (; rowIndex <= realRowCount; rowIndex++)
                                    {
                                        rowEmpty = true;
                                        foundEmptyRow = false;
                                        for (int col = 1; col <= numberOfColumnsToCheck; col++)
                                        {
                                            object cellVal = cells.GetValue(rowIndex, col);
                                            if ((cellVal != null) && !string.IsNullOrEmpty(cellVal.ToString()))
                                            {
                                                rowEmpty = false;
                                                break;
                                            }
                                        }
                                        if (rowEmpty)
                                        {
                                            emptyRowCount++;
                                            foundEmptyRow = true;
                                        }
                                        else
                                            emptyRowCount = 0;

                                        if (emptyRowCount >= kRowsToClear)
                                        {
                                            rowIndex = rowIndex - kRowsToClear;
                                            if (rowIndex < 0)
                                                rowIndex = 0;
                                            foundEmpties = true;
                                            break;
                                        }
                                    }

                                    if (!foundEmpties)
                                    {
                                        if (foundEmptyRow)
                                        {
                                            if (rowIndex > numberOfRowsToCheck)
                                                rowIndex = numberOfRowsToCheck;
                                            rowIndex -= 1;
                                            if (rowIndex < 0)
                                                rowIndex = 0;
                                        }
                                        else
                                            rowIndex = realRowCount;
                                    }

                                    if (numberOfRowsToCheck > 1 || (numberOfRowsToCheck == 1 && !rowEmpty))
                                        // if I'm only checking one row, and that row is empty
                                        // one row used does not mean anything
                                        rowCount += rowIndex;

                                    if (foundEmpties)
                                        break;
                                }
                            }
                        }

                        startRow += kExportRowPageSize;
                        realRequestCount += kExportRowPageSize;

                        if (realRequestCount > endRow)
                            realRequestCount = endRow;
                    }

                    if (rowCount > numberOfRowsToCheck)
                        rowCount = numberOfRowsToCheck;
                }
            }

            return rowCount;
        }

        internal static bool AreThereSelectedRows(Excel._Worksheet activeWorksheet, out int numRows)
        {
            bool selectionsPresent = false;
            numRows = 0;

            if (activeWorksheet != null)
            {
                Excel.Range usedRange = activeWorksheet.UsedRange;
                if (usedRange != null)
                {
                    int usedRowCount = usedRange.Rows.Count;
                    if (usedRowCount > 0)
                    {
                        numRows = GetUsedRowCount(activeWorksheet, 1, usedRowCount, NumberOfEmptyColumnsNeeded);
                        if (numRows > 1)
                        {
                            Excel.Range rowRange = GetCellRange(activeWorksheet, 1, 1, numRows, 1);
                            if (rowRange != null)
                            {
                                object rangeVal = rowRange.get_Value(Excel.XlRangeValueDataType.xlRangeValueDefault);
                                if ((rangeVal != null) && (rangeVal is Array))
                                {
                                    Array cells = rangeVal as Array;
                                    if (cells != null)
                                    {
                                        object cellVal;
                                        string cellValStr;
                                        string selectionIndicator = Properties.NonTranslatable.LABEL_SelectionIndicator;
                                        for (int rowIndex = 2; rowIndex <= cells.Length; rowIndex++)
                                        {
                                            cellVal = cells.GetValue(rowIndex, 1);
                                            cellValStr = cellVal as string;
                                            if (!string.IsNullOrEmpty(cellValStr) && string.Equals(cellValStr, selectionIndicator, 
                                                StringComparison.OrdinalIgnoreCase))
                                            {
                                                selectionsPresent = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return selectionsPresent;
        }

        internal static int GetLastColumnBeforeBorder(Excel._Worksheet activeWorksheet, 
            int startRow, int endRow, int startColumn)
        {
            int lastColIndex = -1;

            if (activeWorksheet != null)
            {
                if ((startRow > 0) && (endRow >= startRow) && (startColumn > 0))
                {
                    for (int colIndex = MaxCol - kColumnsToClear, col = startColumn; col < colIndex; col++)
                    {
                        Excel.Range checkRange = GetCellRange(activeWorksheet, startRow, col + 1, 
                            endRow, col + kColumnsToClear);
                        if (checkRange != null)
                        {
                            object rangeVal = checkRange.Cells.Value;
                            if (rangeVal != null)
                            {
                                Array cells = rangeVal as Array;
                                if (cells != null)
                                {
                                    if (cells.Length > 0)
                                    {
                                        bool foundByteArray = false;
                                        foreach (object cellValue in cells)
                                        {
                                            if (cellValue != null)
                                            {
                                                foundByteArray = true;
                                                break;
                                            }
                                        }
                                        if (!foundByteArray)
                                        {
                                            lastColIndex = col;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lastColIndex = col; // Excel can send us empty arrays!
                                        break;
                                    }
                                }
                                else
                                {
                                    // no Array, meaning there's only one cell in this range?
                                    lastColIndex = col;
                                    break;
                                }
                            }
                            else
                            {
                                // null value, meaning the entire range is empty
                                lastColIndex = col;
                                break;
                            }
                        }
                    }
                }
            }

            return lastColIndex;
        }

        internal static void RestoreSelectedColumn(Excel._Worksheet activeWorksheet)
        {
            if (activeWorksheet != null)
            {
                Excel.Range firstColRange = (Excel.Range)activeWorksheet.Columns[1, System.Reflection.Missing.Value];
                firstColRange.Insert(Excel.XlInsertShiftDirection.xlShiftToRight, System.Reflection.Missing.Value);
                RestoreSelectedColumnHeader(activeWorksheet);
            }
        }

        internal static void RestoreSelectedColumnHeader(Excel._Worksheet activeWorksheet)
        {
            if (activeWorksheet != null)
            {
                Excel.Range headerSelectionRange = (Excel.Range)activeWorksheet.Cells[1, 1];
                if (headerSelectionRange != null)
                {
                    headerSelectionRange.Font.Bold = true;
                    headerSelectionRange.set_Value(System.Reflection.Missing.Value, Properties.NonTranslatable.COL_HDG_Selected);
                    headerSelectionRange.EntireColumn.AutoFit();
                }
            }
        }

        internal static void ClearAppropriateCells(Excel._Worksheet activeWorksheet, int lastRow, int lastColumn, 
            WorksheetOverwriteOptions overwriteOpt)
        {
            int useEndRow = MaxRow;
            int useEndCol = MaxCol;

            if (overwriteOpt != WorksheetOverwriteOptions.ClearWorksheet)
            {
                if ((lastRow > 0) && (lastRow < MaxRow) && (lastColumn > 0) && (lastColumn <= MaxCol))
                {
                    int startRow = lastRow + 1;
                    useEndCol = lastColumn;

                    useEndRow = startRow + (RowsToClear - 1);
                    if (startRow > MaxRow)
                        startRow = MaxRow;

                    if (overwriteOpt == WorksheetOverwriteOptions.ClearToEmptyCellBoundary)
                    {
                        // Clear all "trailing" values below the last row and columns to right of
                        // last column
                        int usedRowCount = GetUsedRowCount(activeWorksheet, startRow, MaxRow, NumberOfEmptyColumnsNeeded);

                        // Don't let Excel process whole column
                        if ((startRow + usedRowCount) < MaxRow)
                        {
                            useEndRow = startRow + usedRowCount - 1;
                        }

                        int borderColIndex = GetLastColumnBeforeBorder(activeWorksheet, 1, useEndRow, lastColumn);
                        if (borderColIndex > lastColumn)
                            useEndCol = borderColIndex;
                        else
                            useEndCol = lastColumn + kColumnsToClear;
                        if (useEndCol > MaxCol)
                            useEndCol = MaxCol;

                        Excel.Range clearRange = GetCellRange(activeWorksheet, 1, lastColumn  + 1, lastRow, useEndCol);
                        if (clearRange != null)
                        {
                            clearRange.Clear();
                            clearRange.Interior.Pattern = Excel.XlPattern.xlPatternNone;
                        }
                    }

                    // Clear the rows below the last row

                    if (useEndRow > MaxRow)
                        useEndRow = MaxRow;
                    if (startRow > useEndRow)
                        useEndRow = startRow;

                    if (useEndCol > MaxCol)
                        useEndCol = MaxCol;

                    Excel.Range rectRange = GetCellRange(activeWorksheet, startRow, 1, useEndRow, useEndCol);
                    if (rectRange != null)
                    {
                        rectRange.Clear();
                        rectRange.Interior.Pattern = Excel.XlPattern.xlPatternNone;
                    }
                }
            }
        }

        private void LoadOptions()
        {
            if (exportOpts == null)
                exportOpts = new ExportSettings(Properties.NonTranslatable.LABEL_ExcelExportOptionsRegKey);
            if (importOpts == null)
                importOpts = new ImportSettings(Properties.NonTranslatable.LABEL_ExcelImportOptionsRegKey);
        }

        internal Excel.Worksheet ActiveWorksheet
        {
            get
            {
                return (Excel.Worksheet)this.Application.ActiveSheet;
            }
        }

        internal ExportSettings ExportOpts
        {
            get
            {
                LoadOptions();
                return exportOpts;
            }
            set
            {
                exportOpts = value;
            }
        }

        internal ImportSettings ImportOpts
        {
            get
            {
                LoadOptions();
                return importOpts;
            }
            set
            {
                importOpts = value;
            }
        }
        #endregion
        #region VSTO generated code

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        internal Microsoft.Office.Tools.SmartTagCollection VstoSmartTags;

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        internal Excel.Application Application;

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private object missing;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void Initialize()
        {
            this.Application = this.GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            Globals.ThisAddIn = this;
            base.Initialize();
            System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void InitializeDataBindings()
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void InitializeCachedData()
        {
            if (this.DataHost == null)
                return;
            if (((Microsoft.Office.Tools.ICachedDataProvider)this.DataHost).IsCacheInitialized)
                ((Microsoft.Office.Tools.ICachedDataProvider)this.DataHost).FillCachedData(this);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void InitializeData()
        {
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void BindToData()
        {
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private void StartCaching(string MemberName)
        {
            ((Microsoft.Office.Tools.ICachedDataProvider)this.DataHost).StartCaching(this, MemberName);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            ((Microsoft.Office.Tools.ICachedDataProvider)this.DataHost).StopCaching(this, MemberName);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return ((Microsoft.Office.Tools.ICachedDataProvider)this.DataHost).IsCached(this, MemberName);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void BeginInitialization()
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
            this.VstoSmartTags.BeginInit();
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void EndInitialization()
        {
            this.VstoSmartTags.EndInit();
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void InitializeControls()
        {
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
            this.VstoSmartTags = Globals.Factory.CreateSmartTagCollection(null, null, "VstoSmartTags", "VstoSmartTags", this);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void InitializeComponents()
        {
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            return ((Microsoft.Office.Tools.ICachedDataProvider)this.DataHost).NeedsFill(this, MemberName);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnShutdown()
        {
            this.VstoSmartTags.Dispose();
            this.CustomTaskPanes.Dispose();
            base.OnShutdown();
        }

        #endregion
    }
}
