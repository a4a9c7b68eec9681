/*
 * Moves asset-model objects between the connected server database and the active worksheet, using
 * temporary CSV files as the carrier in both directions. A sheet-bound import picks its columns in
 * GetImportOptions; ImportObject then has the server export the chosen objects through
 * ExportFromAFOperation, run by a ProgressDialog. Delete, export and refresh pass through
 * InitializeOperation, then VerifySelectedColumn and GenerateCSVFile write the sheet rows to CSV,
 * and ImportToAFOperation or ExportFromAFOperation sends that file to the server. The click
 * handlers set shared fields such as ps, db, importMode, exportMode, afContext, importTypeList and
 * the CSV paths before the dialog calls back, so those fields must be assigned first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
    /// <summary>
    /// The PIAF Builder Ribbon class (extends Microsoft.Office.Tools.Ribbon.RibbonBase).
    /// </summary>
    public partial class PIAFBuilderRibbon
    {
        #region Member Variables

        /// <summary>
        /// Cap passed to AFModel.FindModels as the largest number of models that
        /// ImportAllModelsBtn_Click retrieves in one call.
        /// </summary>
        private const int maxModels = 1048576;
        /// <summary>
        /// Database every operation runs against. It is null until connectOnDemand or
        /// InternalSelectDB succeeds. ps_ConnectChanged sets it back to null when the server
        /// disconnects, and InitializeOperation does the same when the database turns out to be
        /// deleted.
        /// </summary>
        private AFDatabase db;
        /// <summary>
        /// Cache behind CategoriesIdentity. Zero means not yet computed, so the getter keeps
        /// retrying until a database is connected.
        /// </summary>
        private AFIdentity categoriesIdentity = 0;
        /// <summary>
        /// True only while PIAFBuilderRibbon_Load runs. The checkbox handlers test it and skip
        /// writing back into ImportOpts during that time.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Source handed to ExportCsv. For an import it is the object or collection the user
        /// picked; for a refresh it is the path of the input CSV.
        /// </summary>
        private object afContext;
        /// <summary>
        /// Boxed AFTime parsed from the time box. ExportFromAFOperation passes it to ExportCsv once
        /// and then clears it, so each run must parse the time again to use one.
        /// </summary>
        private object timeContextObj;
        /// <summary>
        /// Columns for the current import: chosen in GetImportOptions, or rebuilt from the sheet
        /// headers during a refresh. ProgressDialog receives this list, and ExportFromAFOperation
        /// turns it into header strings.
        /// </summary>
        private IList<AFCsvColumn> importColHeaderList;
        /// <summary>
        /// Object types to export. ImportObject checks it to decide whether the time context
        /// applies. RefreshBtn_Click empties it, so a refresh runs with no types.
        /// </summary>
        private IList<Type> importTypeList;
        /// <summary>
        /// Sheet rows the last progress run reported as failing. They are shown together with
        /// errors in the error list dialog.
        /// </summary>
        private Collection<int> rowsInError;
        private Collection<string> errors;
        /// <summary>
        /// ExportCsv flags. ImportObject and RefreshBtn_Click build them from ImportOpts, always
        /// starting from IncludeHierarchy.
        /// </summary>
        private PIExportMode exportMode;
        /// <summary>
        /// ImportCsv flags, read by ImportToAFOperation. Delete sets Add|Delete. Export sets Add
        /// plus the chosen edit mode, the point-creation flag and the missing-category flag.
        /// </summary>
        private PIImportMode importMode;
        /// <summary>
        /// Server that owns db. Wherever it is assigned from a successful connect,
        /// ps_ConnectChanged is subscribed so a dropped connection clears it.
        /// </summary>
        private PISystem ps;
        /// <summary>
        /// Known servers. The list is created on first use and refreshed on later connectOnDemand
        /// calls, so servers defined in the meantime are seen.
        /// </summary>
        private PISystems pses;
        /// <summary>
        /// csvInputFilePath holds sheet rows written for delete, export and refresh;
        /// csvResultsFilePath receives the server's export. lastPISystem and lastDatabase are
        /// persisted in the registry. lastOperationText titles the error dialog.
        /// lastSelectedTimeContextText restores the time box after the date entry is picked.
        /// </summary>
        private string csvInputFilePath,
                       csvResultsFilePath,
                       lastPISystem,
                       lastDatabase,
                       lastOperationText,
                       lastSelectedTimeContextText;
        /// <summary>
        /// Modeless error list. Each Errors click disposes the old one and creates a new one.
        /// </summary>
        private StringListDialog errDlg;
        /// <summary>
        /// Duration the About box shows, formatted in milliseconds.
        /// </summary>
        private TimeSpan duration;

        #endregion

        /// <summary>
        /// Adds four time entries: three carry a time-abbreviation resource in Tag, which
        /// timeContextCombo_TextChanged maps back from the Label, and a fourth with a null Tag
        /// opens a date picker. The constructor calls this after InitializeComponent, because
        /// timeContextCombo exists only from then on.
        /// </summary>
        private void InitializeTimeDropdownItems()
        {
            // If the designer did not create the combo, the method does nothing.
            if (timeContextCombo != null)
            {
                RibbonDropDownItem di1 = Factory.CreateRibbonDropDownItem();
                if (di1 != null)
                {
                    di1.Label = Resources.LABEL_ValuesAtYesterdayMidnight;
                    // The user sees and picks the Label, and the combo Text then holds that label;
                    // the Tag lets TextChanged swap it for the time abbreviation.
                    di1.Tag = Resources.LABEL_TimeYesterdayAbbreviation;
                    timeContextCombo.Items.Add(di1);
                }

                RibbonDropDownItem di2 = Factory.CreateRibbonDropDownItem();
                if (di2 != null)
                {
                    di2.Label = Resources.LABEL_ValuesAtTodayMidnight;
                    di2.Tag = Resources.LABEL_TimeTodayAbbreviation;
                    timeContextCombo.Items.Add(di2);
                }

                RibbonDropDownItem di3 = Factory.CreateRibbonDropDownItem();
                if (di3 != null)
                {
                    di3.Label = Resources.LABEL_ValuesAtCurrentTime;
                    di3.Tag = Resources.LABEL_TimeNowAbbreviation;
                    timeContextCombo.Items.Add(di3);
                }

                RibbonDropDownItem di4 = Factory.CreateRibbonDropDownItem();
                if (di4 != null)
                {
                    di4.Label = Resources.LABEL_SelectDateTime;
                    // A null Tag marks the picker entry. TextChanged skips null-Tag items when
                    // mapping labels and recognises this one by its label instead.
                    di4.Tag = null;
                    timeContextCombo.Items.Add(di4);
                }
            }
        }

        /// <summary>
        /// Returns a fresh temp path ending in .csv. GetTempFileName creates an empty file, for
        /// example X.tmp, and the result is X.tmp.csv. With createFile true, the empty file is
        /// moved to that name so it already exists. Otherwise the temp file is removed and only the
        /// name is returned, and a StreamWriter creates the file later.
        /// </summary>
        private static string CreateCSVFilePath(bool createFile)
        {
            string tempFilePath = Microsoft.VisualBasic.FileIO.FileSystem.GetTempFileName();
            string retPath = tempFilePath + ".csv";

            // Removes any leftover file with the target name, so File.Move below cannot fail on an
            // existing target and a writer starts from an empty file.
            if (File.Exists(retPath))
            {
                File.Delete(retPath);
            }

            if (createFile)
            {
                File.Move(tempFilePath, retPath);
            }
            else
            {
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
            }

            return retPath;
        }

        /// <summary>
        /// Detects whether a cell is being edited. Setting Application.Interactive to false throws
        /// while Excel is in cell edit mode, so a throw means editing. When Interactive is already
        /// false, no probe is made and the method returns false.
        /// </summary>
        private static bool IsEditing()
        {
            bool retVal = false;

            if (Globals.ThisAddIn.Application.Interactive == true)
            {
                try
                {
                    Globals.ThisAddIn.Application.Interactive = false;
                }
                catch
                {
                    retVal = true;
                }

                // The probe is undone only when it succeeded. Leaving Interactive false would stop
                // the user from working in Excel.
                if (retVal != true)
                {
                    Globals.ThisAddIn.Application.Interactive = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Every prompt in this class goes through here. Right-align and RTL reading options are
        /// added when the active window shows sheets right to left, so message layout follows the
        /// sheet direction.
        /// </summary>
        private static DialogResult ShowMessageBox(string mbPrompt, string mbLabel, MessageBoxButtons mbBtns,
            MessageBoxIcon mbIcon, MessageBoxDefaultButton mbDfltBtn)
        {
            MessageBoxOptions mbo = 0;

            if (Globals.ThisAddIn.Application.ActiveWindow.DisplayRightToLeft == true)
            {
                mbo = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            return MessageBox.Show(mbPrompt, mbLabel, mbBtns, mbIcon, mbDfltBtn, mbo);
        }

        /// <summary>
        /// Fills or clears column A from row 2 through the last used row; row 1 keeps the header.
        /// With select true, each cell gets the selection indicator; with select false, the cells
        /// are cleared. With force true, VerifySelectedColumn is skipped; VerifySelectedColumn
        /// itself uses this after restoring the header, which avoids a second prompt.
        /// </summary>
        private static void internalSelectAllRows(PISystem connectedPISystem, bool select, bool force)
        {
            if (IsEditing() == true)
            {
                ShowMessageBox(Resources.MSG_No_Operations_Allowed, Resources.LABEL_Cell_Being_Edited,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            Excel.Worksheet activeWorksheet = Globals.ThisAddIn.ActiveWorksheet;
            if (activeWorksheet != null)
            {
                bool bContinue = false;
                BuilderOperation op = (select == true) ? BuilderOperation.SelectAllRows : BuilderOperation.DeselectAllRows;

                // Runs when forced or when column A is confirmed as the selection column.
                // bContinue is not used here, so a sheet whose column A is a data column is left
                // as it is.
                if (force == true || VerifySelectedColumn(connectedPISystem, op, activeWorksheet, out bContinue))
                {
                    string cellValue = NonTranslatable.LABEL_SelectionIndicator;
                    Excel.Range usedRange = activeWorksheet.UsedRange;

                    if (usedRange != null)
                    {
                        int usedRows = usedRange.Rows.Count;
                        // ThisAddIn.GetUsedRowCount computes the last used row over rows 1 to
                        // usedRows, using the NumberOfEmptyColumnsNeeded setting. That row, not
                        // the raw UsedRange count, bounds the range.
                        int highRow = ThisAddIn.GetUsedRowCount(
                            activeWorksheet,
                            1, usedRows,
                            ThisAddIn.NumberOfEmptyColumnsNeeded);

                        // Data starts below the header row. When highRow is 1 (header only),
                        // nothing is written or cleared.
                        const int firstRow = 1 + 1;
                        if (firstRow <= highRow)
                        {
                            Excel.Range selRange = ThisAddIn.GetCellRange(
                                activeWorksheet,
                                firstRow, 1, highRow, 1);

                            if (selRange != null)
                            {
                                if (select == true)
                                {
                                    // Setting one value on a multi-cell range fills every cell.
                                    // For example, rows 2 to 50 of column A all receive the
                                    // indicator.
                                    selRange.set_Value(Type.Missing, cellValue);
                                }
                                else
                                {
                                    // Clear removes formats as well as values in column A from row
                                    // 2 down.
                                    selRange.Clear();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns Yes without asking when the used range has no non-empty cells, or when
        /// ImportOpts exists with PromptForOverwrite off. Otherwise the user is asked, and the
        /// answer (Yes or No) is returned. A missing ImportOpts counts as prompting enabled.
        /// </summary>
        private static DialogResult VerifyOverwriteContents()
        {
            DialogResult retVal = DialogResult.Yes;
            Excel.Worksheet theAWorksheet = Globals.ThisAddIn.ActiveWorksheet;
            Excel.Range usedRange = theAWorksheet.UsedRange;

            if (usedRange != null)
            {
                bool bMsgBoxReqd = false;
                ImportSettings importSettings = Globals.ThisAddIn.ImportOpts;

                if ((importSettings != null && importSettings.PromptForOverwrite == true)
                    || importSettings == null)
                {
                    // CountA counts non-empty cells in the used range. The trailing Type.Missing
                    // arguments fill the interop method's optional parameters.
                    double numCells = Globals.ThisAddIn.Application.WorksheetFunction.CountA(usedRange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                    if (numCells != 0)
                    {
                        bMsgBoxReqd = true;
                    }

                    if (bMsgBoxReqd)
                    {
                        retVal = ShowMessageBox(Resources.MSG_OverwriteSpreadsheet, Resources.LABEL_OverwriteSpreadsheet,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Works out which columns and object types an import will produce. When ImportOpts asks to
        /// always prompt, or the header row is empty, ColumnSelectionDlg supplies them. Otherwise
        /// the existing header row is reused: each header is looked up among the server's CSV
        /// columns for typeQual, and unknown headers become plain columns. Extra types are filtered
        /// by the check states saved in the registry for this identity. Returns false, with null
        /// outputs, on cancel or when no column results.
        /// </summary>
        private bool GetImportOptions(AFIdentity identity, Type typeQual, bool allowTypeSelection,
            IAFList templates, IAFList baseElements, out IList<Type> importTypes,
            out IList<AFCsvColumn> importColumnHeaders, out IdentityWrapper selectedIdentity)
        {
            bool retVal = false;
            selectedIdentity = null;
            importTypes = null;
            importColumnHeaders = null;

            List<IdentityWrapper> identityList = new List<IdentityWrapper>();
            if (identityList != null)
            { 
                // The wrapper pairs the identity with its type. Its ToString also names the
                // registry subkey read further down.
                IdentityWrapper iw = new IdentityWrapper(identity, typeQual);
                if (iw != null)
                {
                    identityList.Add(iw);

                    // Prompting is the default when ImportOpts is missing.
                    bool alwaysShowColSelectionDlg = true;

                    ImportSettings importSettings = Globals.ThisAddIn.ImportOpts;
                    if (importSettings != null)
                    {
                        alwaysShowColSelectionDlg = importSettings.AlwaysPromptForColumnSelections;
                    }

                    // A count of zero or less means the header row is empty, so the dialog is
                    // shown even when prompting is off.
                    int colHeaderCount = ThisAddIn.GetUsedColumnCount(Globals.ThisAddIn.ActiveWorksheet);

                    if (alwaysShowColSelectionDlg || colHeaderCount <= 0)
                    {
                        ColumnSelectionDlg dlg = new ColumnSelectionDlg(db, identityList, this.CategoriesIdentity,
                            templates, baseElements, true, allowTypeSelection);

                        if (dlg != null)
                        {
                            try
                            {
                                DialogResult dResult = dlg.ShowDialog();
                                if (dResult == DialogResult.OK)
                                {
                                    importTypes = dlg.GetImportTypes(null);
                                    importColumnHeaders = dlg.GetImportColumnInfo(null);
                                    selectedIdentity = dlg.GetSelectedIdentity();
                                    retVal = true;
                                }
                            }
                            finally
                            {
                                dlg.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // For template imports, headers are looked up against the template type
                        // itself, whatever typeQual the caller passed. For example, element
                        // templates arrive with AFElement but are matched as AFElementTemplate.
                        if (iw.BaseIdentity == AFIdentity.ElementTemplate)
                        {
                            typeQual = typeof(AFElementTemplate);
                        }
                        AFCsvColumns allCols = ps.GetCsvColumns(typeQual);
                        if (allCols != null)
                        {
                            List<string> colHeaders = new List<string>();
                            if (colHeaders != null)
                            {
                                // Reads row 1, columns 1 through colHeaderCount, into colHeaders
                                // in sheet order.
                                ThisAddIn.GetCellValues(Globals.ThisAddIn.ActiveWorksheet, 1, colHeaderCount, colHeaders);
                                AFCsvColumns cols = new AFCsvColumns();
                                if (cols != null)
                                {
                                    AFCsvColumn col;

                                    // Builds one column per header cell in sheet order, so column
                                    // positions match the sheet. Known headers take the server's
                                    // definition.
                                    foreach (string s in colHeaders)
                                    {
                                        if (!string.IsNullOrEmpty(s))
                                        {
                                            col = allCols[s];
                                            if (col != null)
                                            {
                                                cols.Add(col);
                                            }
                                            else
                                            {
                                                // A header the server does not know becomes either a
                                                // transposed-attribute column typed with AFValue, or
                                                // a plain column of typeQual.
                                                if (ThisAddIn.HeaderIsTransposedAttribute(s))
                                                {
                                                    cols.Add(new AFCsvColumn(false, string.Empty, s, string.Empty, typeof(AFValue), typeof(object)));
                                                }
                                                else
                                                {
                                                    cols.Add(new AFCsvColumn(false, string.Empty, s, string.Empty, typeQual, typeof(object)));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An empty header cell still yields a blank column, so
                                            // every later column keeps its position.
                                            cols.Add(new AFCsvColumn(false, string.Empty, string.Empty, string.Empty, typeQual, typeof(object)));
                                        }
                                    }

                                    // The server's extra object types for typeQual are kept or
                                    // dropped according to what the column dialog last saved for
                                    // this identity.
                                    IList<Type> allExtraTypes = allCols.ExtraTypes;
                                    if (allExtraTypes != null)
                                    {
                                        bool bFound;
                                        // This is the same key under which ColumnSelectionDlg
                                        // keeps its child keys: the column-headers key plus this
                                        // identity's text.
                                        string parentRegKey = NonTranslatable.LABEL_ExcelColumnHeadersRegKey + "\\" +
                                            identityList[0].ToString();

                                        List<string> sortedChildRegKeys = ColumnSelectionDlg.GetSortedChildRegKeys(parentRegKey);
                                        if (sortedChildRegKeys != null && sortedChildRegKeys.Count > 0)
                                        {
                                            // This child key holds the required columns rather
                                            // than a type, so it is skipped during type matching.
                                            string requiredColumnsIdx = UserSettings.GetRegistryString(parentRegKey, NonTranslatable.LABEL_RequiredColumnsIndexRegValue,
                                                        string.Empty);

                                            // For each extra type, the first child key whose
                                            // stored type name matches (ignoring case) decides:
                                            // the type is added only if that key's check state is
                                            // Checked, and a missing state counts as Checked.
                                            // Types with no matching key are added. For example,
                                            // types A and B with A saved unchecked give ExtraTypes
                                            // containing only B.
                                            foreach (Type eType in allExtraTypes)
                                            {
                                                bFound = false;
                                                foreach (string currSubKey in sortedChildRegKeys)
                                                {
                                                    if (!string.IsNullOrEmpty(currSubKey)
                                                        && !string.Equals(currSubKey, requiredColumnsIdx, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        string childRegKey = parentRegKey + "\\" + currSubKey;
                                                        string eTypeName = UserSettings.GetRegistryString(childRegKey, NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue,
                                                            string.Empty);


                                                        if (string.Equals(eType.Name, eTypeName, StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            int checkState = UserSettings.GetInt(childRegKey, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue,
                                                                (int)CheckState.Checked);
                                                            if (checkState == (int)CheckState.Checked)
                                                            {
                                                                cols.ExtraTypes.Add(eType);
                                                            }
                                                            bFound = true;
                                                            break;
                                                        }
                                                    }
                                                }

                                                if (bFound == false)
                                                {
                                                    cols.ExtraTypes.Add(eType);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With no saved keys, every extra type is included.
                                            // The list is cleared first so nothing already in it
                                            // is duplicated.
                                            cols.ExtraTypes.Clear();
                                            foreach (Type eType in allExtraTypes)
                                            {
                                                cols.ExtraTypes.Add(eType);
                                            }
                                        }
                                    }
                                    
                                    // If no columns resulted, the method returns false with null
                                    // outputs, and the caller skips the import.
                                    if (cols.Count > 0)
                                    {
                                        importColumnHeaders = cols;
                                        // The types come from the columns that were built, so the
                                        // imported object types follow the headers found on the
                                        // sheet.
                                        importTypes = cols.Types;
                                        selectedIdentity = identityList[0];
                                        retVal = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Delegate the ProgressDialog runs for delete and export. It sends csvInputFilePath to the
        /// server's CSV import with importMode and the current culture, and reports progress
        /// through handler. csvInputFilePath and importMode must be set before ShowDialog starts
        /// it.
        /// </summary>
        private void ImportToAFOperation(EventHandler<AFProgressEventArgs> handler)
        {
            ps.ImportCsv(db, importMode, CultureInfo.CurrentCulture, csvInputFilePath, handler);
            if (db != null)
            {
                // Commits the changes the import made in db.
                db.ApplyChanges();
            }
        }

        /// <summary>
        /// Delegate the ProgressDialog runs for imports and refreshes. It exports afContext to
        /// csvResultsFilePath with importTypeList, the header text of importColHeaderList,
        /// exportMode and timeContextObj. When there is no column list, an empty header list is
        /// passed.
        /// </summary>
        private void ExportFromAFOperation(EventHandler<AFProgressEventArgs> handler)
        {
            IList<string> headers = new List<string>();
            if (importColHeaderList != null)
            { 
                foreach (AFCsvColumn ach in importColHeaderList)
                {
                    if (ach != null)
                    {
                        // Null entries are skipped, so the header list can be shorter than the
                        // column list.
                        headers.Add(ach.ToString());
                    }
                }
            }
            
            ps.ExportCsv(afContext, importTypeList, headers, exportMode, CultureInfo.CurrentCulture,
                csvResultsFilePath, timeContextObj, null, handler);
            // Used once: the next run has a time only if the time box is parsed again.
            timeContextObj = null;
        }

        /// <summary>
        /// Checks the selection column, then writes the sheet to a new temp CSV. Returns false
        /// without writing when the user declines to restore the selection column.
        /// selectedColumnPresent tells GenerateCSVFile whether to blank unselected rows.
        /// </summary>
        private bool WriteToCSVFile(BuilderOperation op, Excel.Worksheet activeWorksheet, bool includeDBInformation, out string csvFilePath,
            out IList<string> headers)
        {
            bool retVal = false;
            csvFilePath = string.Empty;
            headers = null;

            if (activeWorksheet != null)
            {
                bool bContinue = false;
                // The return value (column A is the selection column) and bContinue are separate
                // answers. For example, a sheet whose first header is a known data column
                // continues, but its rows are not filtered.
                bool selectedColumnPresent = VerifySelectedColumn(ps, op, activeWorksheet, out bContinue);
                if (bContinue)
                {
                    retVal = GenerateCSVFile(activeWorksheet, includeDBInformation, selectedColumnPresent, out csvFilePath, out headers);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reports whether column A is the selection column (the return value) and whether the
        /// caller may proceed (continueOperation). A COL_HDG_Selected header gives true for both. A
        /// transposed-attribute header or a header known as a CSV column gives false, but the
        /// operation continues. For a missing or unknown header, AreThereSelectedRows decides
        /// whether the header is restored silently or the user is asked.
        /// </summary>
        private static bool VerifySelectedColumn(PISystem connectedPISystem, BuilderOperation op,
            Excel.Worksheet activeWorksheet, out bool continueOperation)
        {
            bool retVal = false;
            continueOperation = true;

            List<string> retHeaders = new List<string>();
            if (retHeaders != null)
            {
                bool bMissingSelected = false;
                // From here on, continueOperation defaults to false, and every branch that allows
                // the operation sets it back to true.
                continueOperation = false;

                // try to get it from the current workbook
                ThisAddIn.GetCellValues(activeWorksheet, 1, 1, retHeaders);

                if (retHeaders.Count > 0)
                {
                    string selectRowAbbrev = retHeaders[0];

                    if (selectRowAbbrev != null && string.Equals(selectRowAbbrev, NonTranslatable.COL_HDG_Selected, StringComparison.OrdinalIgnoreCase))
                    {
                        retVal = true;
                        continueOperation = true;
                    }
                    else if (connectedPISystem != null)
                    {
                        // Transposed-attribute headers count as data columns, so the whole sheet
                        // is used without row filtering.
                        if (ThisAddIn.HeaderIsTransposedAttribute(selectRowAbbrev))
                        {
                            retVal = false;
                            continueOperation = true;
                        }
                        else
                        {
                            // The CSV columns for AFObject serve as the set of known headers. If
                            // that set is empty or null, the header is neither recognised nor
                            // flagged as missing.
                            AFCsvColumns csvColumns = connectedPISystem.GetCsvColumns(typeof(AFObject));
                            if (csvColumns != null && csvColumns.Count > 0)
                            {
                                if (csvColumns.Contains(selectRowAbbrev))
                                {
                                    retVal = false;
                                    continueOperation = true;
                                }
                                else
                                {
                                    bMissingSelected = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No value was read from the first cell, so there is no selection header.
                    bMissingSelected = true;
                }


                if (bMissingSelected == true)
                {
                    int selectedRows = 0;
                    // When AreThereSelectedRows reports true, the header is restored silently.
                    // When it reports false with a positive count, the user is asked. With a zero
                    // count, the operation continues unfiltered.
                    if (ThisAddIn.AreThereSelectedRows(activeWorksheet, out selectedRows))
                    {
                        ThisAddIn.RestoreSelectedColumnHeader(activeWorksheet);
                        retVal = true;
                        continueOperation = true;
                    }
                    else if (selectedRows > 0)
                    {
                        string prompt = string.Empty;

                        // Picks the prompt wording that matches the pending operation; operations
                        // not listed get the generic wording.
                        switch (op)
                        {
                            case BuilderOperation.Delete:
                                prompt = Resources.PROMPT_RestoreDeleteSelectedColumn;
                                break;

                            case BuilderOperation.DeselectAllRows:
                                prompt = Resources.PROMPT_RestoreSelectedColumnDeselectAll;
                                break;

                            case BuilderOperation.Export:
                                prompt = Resources.PROMPT_RestoreExportSelectedColumn;
                                break;

                            case BuilderOperation.Refresh:
                                prompt = Resources.PROMPT_RestoreRefreshSelectedColumn;
                                break;

                            case BuilderOperation.SelectAllRows:
                                prompt = Resources.PROMPT_RestoreSelectedColumnSelectAll;
                                break;

                            default:
                                prompt = Resources.PROMPT_RestoreSelectedColumn;
                                break;
                        }

                        DialogResult result = ShowMessageBox(prompt,
                            Resources.LABEL_SelectedColumnNotRecognized, MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                        if (result == DialogResult.Yes)
                        {
                            ThisAddIn.RestoreSelectedColumnHeader(activeWorksheet);

                            // For data operations, internalSelectAllRows is then called with
                            // force, which marks every row without verifying again. Select and
                            // deselect fill or clear the column themselves after returning.
                            switch (op)
                            {
                                case BuilderOperation.SelectAllRows:
                                case BuilderOperation.DeselectAllRows:
                                    break;

                                default:
                                    internalSelectAllRows(connectedPISystem, true, true);
                                    break;
                            }

                            retVal = true;
                            continueOperation = true;
                        }
                    }
                    else
                    {
                        // No selected rows were counted, so the operation continues with the
                        // return value false and every row is used.
                        continueOperation = true;
                    }
                }
                else if (retVal == false)
                {
                    // Reached when column A holds a recognised data header, or an unrecognised
                    // header while no server is connected. Only select and deselect offer a fix
                    // here, through RestoreSelectedColumn rather than the header-only restore used
                    // above.
                    if (op == BuilderOperation.DeselectAllRows || op == BuilderOperation.SelectAllRows)
                    {
                        string prompt = (op == BuilderOperation.DeselectAllRows) ? Resources.PROMPT_RestoreSelectedColumnDeselectAll
                            : Resources.PROMPT_RestoreSelectedColumnSelectAll;

                        DialogResult result = ShowMessageBox(prompt,
                            Resources.LABEL_SelectedColumnNotRecognized, MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                        if (result == DialogResult.Yes)
                        {
                            ThisAddIn.RestoreSelectedColumn(activeWorksheet);

                            retVal = true;
                            continueOperation = true;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Writes the sheet's used area to a new temp CSV, separated by the culture's list
        /// separator. It reads pages of ExportRowPageSize rows, each as one Value array, and fills
        /// headers from row 1. Cells containing quotes, CR, LF or the separator are quoted. With
        /// includeDBInformation, a database line follows the header. Returns true once the file is
        /// written, even if no rows were written.
        /// </summary>
        private bool GenerateCSVFile(Excel.Worksheet activeWorksheet,
                                     bool includeDBInformation,
                                     bool selectedColumnPresent,
                                     out string csvFilePath,
                                     out IList<string> headers)
        {
            bool retVal = false;
            csvFilePath = string.Empty;
            headers = new List<string>();
            if (activeWorksheet != null && headers != null)
            {
                // The path does not exist yet; the StreamWriter below creates the file.
                csvFilePath = CreateCSVFilePath(false);
                if (string.IsNullOrEmpty(csvFilePath) == false)
                {
                    StreamWriter csvFileWriter = new StreamWriter(csvFilePath);
                    try
                    {
                        if (csvFileWriter != null)
                        {
                            Excel.Range usedRange = activeWorksheet.UsedRange;
                            if (usedRange != null)
                            { 
                                // Changes the sheet: the font colour of every used cell is set to
                                // black whenever the rows are written out.
                                usedRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);

                                int usedCols = ThisAddIn.GetUsedColumnCount(activeWorksheet);
                                int usedRows = usedRange.Rows.Count;

                                int numOfEmptyColumnsNeeded = ThisAddIn.NumberOfEmptyColumnsNeeded;
                                int highRow = 0;

                                // The row scan cannot use more empty columns than there are used
                                // columns. For example, 3 used columns with a setting of 5 scans
                                // with 3. With 0 used columns the file stays empty, but the method
                                // still returns true.
                                if (usedCols < numOfEmptyColumnsNeeded)
                                {
                                    numOfEmptyColumnsNeeded = usedCols;
                                }

                                if (numOfEmptyColumnsNeeded > 0)
                                {
                                    highRow = ThisAddIn.GetUsedRowCount(activeWorksheet, 1, 
                                        usedRows, numOfEmptyColumnsNeeded);
                                
                                    string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                                    // The first page ends at ExportRowPageSize or highRow,
                                    // whichever is smaller. For example, a page size of 1000 and
                                    // highRow 2500 give pages 1-1000, 1001-2000 and 2001-2500.
                                    int pageHighRow = highRow > ThisAddIn.ExportRowPageSize ? ThisAddIn.ExportRowPageSize : highRow;

                                    // r is the first row of each page, and pageHighRow is advanced
                                    // at the end of the loop in step with it.
                                    for (int r = 1, rMax = highRow; r <= rMax; r += ThisAddIn.ExportRowPageSize)
                                    {
                                        Excel.Range currUsedRange = activeWorksheet.get_Range(activeWorksheet.Cells[r, 1], 
                                            activeWorksheet.Cells[pageHighRow, usedCols]);

                                        if (currUsedRange != null)
                                        {
                                            int cellRows = currUsedRange.Rows.Count;
                                            // A multi-cell range's Value is a 1-based 2-D array
                                            // indexed [row, column] within the page. A single cell
                                            // returns a scalar instead, so the cast yields null
                                            // and that page writes nothing.
                                            System.Array cellValues = currUsedRange.Cells.Value as System.Array;
                                            if (cellValues != null && cellValues.Length > 0)
                                            {
                                                // Columns holding the Parent, Name and Identity
                                                // headers, found while writing the header row and
                                                // read only when the database line is written.
                                                int parentCol = 0;
                                                int nameCol = 0;
                                                int identityCol = 0;
                                                string selectRowAbbrev = NonTranslatable.LABEL_SelectionIndicator;

                                                for (int y = 1; y <= cellRows; y++)
                                                {
                                                    // True only for the sheet's first row, the only row
                                                    // that contributes to headers.
                                                    bool firstPage = (r == 1) && (y == 1);

                                                    for (int x = 1; x <= usedCols; x++)
                                                    {
                                                        // Writes a separator before every cell except the
                                                        // first. As a result, a row broken off at column A
                                                        // consists of just one separator.
                                                        if (x != 1)
                                                        {
                                                            csvFileWriter.Write(listSeparator);
                                                        }

                                                        bool bColHeaderFound = false;
                                                        object cellValue = cellValues.GetValue(y, x);

                                                        if (cellValue != null)
                                                        {
                                                            string cellValueString = cellValue.ToString();
                                                            if (string.IsNullOrEmpty(cellValueString) == false)
                                                            {
                                                                bColHeaderFound = true;
                                                                if (firstPage == true)
                                                                {
                                                                    headers.Add(cellValueString);
                                                                }

                                                                // On a data row of a sheet that has a selection
                                                                // column, a column A value other than the indicator
                                                                // turns the whole row into a lone separator. Every
                                                                // sheet row still produces one line, so line N of
                                                                // the file matches row N of the sheet, apart from
                                                                // the database line.
                                                                if (x == 1 && !firstPage)
                                                                {
                                                                    if (selectedColumnPresent == true)
                                                                    {
                                                                        if (string.Equals(cellValueString, selectRowAbbrev, StringComparison.OrdinalIgnoreCase) == false)
                                                                        {
                                                                            csvFileWriter.Write(listSeparator);
                                                                            break;
                                                                        }
                                                                    }
                                                                }

                                                                // Cells containing a double quote, CR, LF or the
                                                                // list separator are wrapped in quotes, with inner
                                                                // quotes doubled. For example, the text He said "hi"
                                                                // is written as "He said ""hi""".
                                                                if (cellValueString.IndexOfAny("\"\n\r".ToCharArray()) > -1
                                                                    || (cellValueString.IndexOf(listSeparator, StringComparison.Ordinal) > -1))
                                                                {
                                                                    csvFileWriter.Write("\"" + 
                                                                                        cellValueString.Replace("\"", "\"\"") +
                                                                                        "\"");
                                                                }
                                                                else
                                                                {
                                                                    csvFileWriter.Write(cellValue.ToString());
                                                                }

                                                                // Only on the header row: records where Parent, Name
                                                                // and Identity sit so the database line can fill
                                                                // those columns.
                                                                if (includeDBInformation == true && r == 1 && y == 1)
                                                                {
                                                                    // capture the relevant columns names for later use
                                                                    if (string.Equals(cellValueString, NonTranslatable.COL_HDG_Parent, StringComparison.OrdinalIgnoreCase))
                                                                    {
                                                                        parentCol = x;
                                                                    }
                                                                    else if (string.Equals(cellValueString, NonTranslatable.COL_HDG_Name, StringComparison.OrdinalIgnoreCase))
                                                                    {
                                                                        nameCol = x;
                                                                    }
                                                                    else if (string.Equals(cellValueString, NonTranslatable.COL_HDG_Identity, StringComparison.OrdinalIgnoreCase))
                                                                    {
                                                                        identityCol = x;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Empty text still takes a header slot, so header
                                                                // indices stay equal to column numbers.
                                                                if (firstPage == true)
                                                                {
                                                                    headers.Add(string.Empty);
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (firstPage == true)
                                                            {
                                                                headers.Add(string.Empty);
                                                            }
                                                        }

                                                        // An empty column A on a data row also means the row
                                                        // is not selected, so the row is written as a lone
                                                        // separator.
                                                        if (bColHeaderFound == false && x == 1 && !firstPage)
                                                        {
                                                            if (selectedColumnPresent == true)
                                                            {
                                                                csvFileWriter.Write(listSeparator);
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // Ends the line, including for rows that were broken
                                                    // off at column A.
                                                    csvFileWriter.WriteLine("");

                                                    // The database line follows the header. It holds the
                                                    // indicator in column A when a selection column
                                                    // exists, the server name under Parent, the database
                                                    // name under Name and the Database identity under
                                                    // Identity; other cells are empty. For example,
                                                    // headers Selected, Parent, Name, Identity give:
                                                    // indicator, server, database, Database.
                                                    if (includeDBInformation == true && r == 1 && y == 1)
                                                    {
                                                        for (int x = 1; x <= usedCols; x++)
                                                        {
                                                            if (x != 1)
                                                            {
                                                                csvFileWriter.Write(listSeparator);
                                                            }

                                                            if (x == 1 && selectedColumnPresent != false)
                                                            {
                                                                csvFileWriter.Write(NonTranslatable.LABEL_SelectionIndicator);
                                                            }
                                                            else if (x == parentCol)
                                                            {
                                                                csvFileWriter.Write(db.PISystem.Name);
                                                            }
                                                            else if (x == nameCol)
                                                            {
                                                                csvFileWriter.Write(db.Name);
                                                            }
                                                            else if (x == identityCol)
                                                            {
                                                                csvFileWriter.Write(AFIdentity.Database.ToString());
                                                            }
                                                        }

                                                        csvFileWriter.WriteLine("");
                                                    }
                                                }
                                            }
                                        }

                                        // Moves the page end forward and clamps it to highRow for
                                        // the last, partial page.
                                        pageHighRow += ThisAddIn.ExportRowPageSize;
                                        if (pageHighRow > highRow)
                                        {
                                            pageHighRow = highRow;
                                        }
                                    }
                                }

                                retVal = true;
                            }
                        }
                    }
                    finally
                    {
                        // Closing in finally releases the file handle even if a worksheet read
                        // throws partway through.
                        if (csvFileWriter != null)
                        {
                            csvFileWriter.Close();
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Identity of the combined categories collection. It is read from a new
        /// AFCategoriesCollection for db on first use and then cached. While no database is
        /// connected it stays zero and is computed again on the next call.
        /// </summary>
        private AFIdentity CategoriesIdentity
        {
            get
            {
                if (categoriesIdentity == 0 && db != null)
                {
                    AFCategoriesCollection aCategories = new AFCategoriesCollection(db);
                    if (aCategories != null)
                    {
                        categoriesIdentity = AFHelper.GetIdentity(aCategories);
                    }
                }
                return categoriesIdentity;
            }
        }

        /// <summary>
        /// Shows the settings dialog for the given operation. On OK, the dialog's import and export
        /// options are stored on the add-in, and the delete button state is reapplied from
        /// EnableDeletion. Cancel changes nothing.
        /// </summary>
        private void DisplaySettings(BuilderOperation operation)
        {
            SettingsDialog settingsDialog = new SettingsDialog();

            if (settingsDialog != null)
            {
                try
                {
                    settingsDialog.OptionType = operation;

                    if (settingsDialog.ShowDialog() == DialogResult.OK)
                    {
                        Globals.ThisAddIn.ImportOpts = settingsDialog.ImportOpts;
                        ExportSettings tmpOpts = settingsDialog.ExportOpts;
                        Globals.ThisAddIn.ExportOpts = tmpOpts;

                        if (tmpOpts != null)
                        {
                            EnableDeleteButtonIfPossible(true, tmpOpts.EnableDeletion);
                        }
                    }
                }
                finally
                {
                    settingsDialog.Dispose();
                }
            }
        }

        /// <summary>
        /// Turns the data commands on or off together, then applies narrower rules: delete follows
        /// write permission and EnableDeletion, and the time box needs one of the two data
        /// checkboxes. The write check on db runs last, so whenever a database is known, write
        /// permission alone sets the export button.
        /// </summary>
        private void EnableAllAFButtons(bool enable)
        {
            SelectAllBtn.Enabled = enable;
            DeselectAllBtn.Enabled = enable;
            ResetToTemplateBtn.Enabled = enable;

            ExportSettings tmpOpts = Globals.ThisAddIn.ExportOpts;
            if (tmpOpts != null)
            {
                EnableDeleteButtonIfPossible(enable, tmpOpts.EnableDeletion);
            }
            else
            {
                // Without export options, deletion counts as allowed, subject to write permission.
                EnableDeleteButtonIfPossible(enable, true);
            }

            ExportBtn.Enabled = enable;
            EditPIAFGroup.DialogLauncher.Enabled = enable;

            ImportLibraryMenu.Enabled = enable;

            ImportElementsMenu.Enabled = enable;
            ImportEventFramesMenu.Enabled = enable;

            RefreshBtn.Enabled = enable;
            ImportReferencedDataCheckBox.Enabled = enable;
            ImportTransposedDataCheckBox.Enabled = enable;
            // The time context is used only when referenced or transposed data is imported, so the
            // box follows those two checkboxes.
            timeContextCombo.Enabled = enable 
                && (ImportReferencedDataCheckBox.Checked || ImportTransposedDataCheckBox.Checked);

            ImportGroup.DialogLauncher.Enabled = enable;

            HeadersBtn.Enabled = enable;
            SettingsBtn.Enabled = enable;

            // Event-frame items depend only on server support, not on enable. Their tooltip states
            // why they are off.
            if (ps != null)
            {
                bool enableEventFramesMenu = ps.Supports(PISystemFeatures.EventFrames);
                ImportEventFrameTemplatesBtn.Enabled = enableEventFramesMenu;
                ImportEventFrameTemplatesBtn.SuperTip = enableEventFramesMenu ? Resources.SUPERTIP_ImportEventFrameTemplates : Resources.MSG_EventFrames_Not_Supported;
                FindEventFramesBtn.Enabled = enableEventFramesMenu;
                FindEventFramesBtn.SuperTip = enableEventFramesMenu ? Resources.SUPERTIP_FindEventFrames : Resources.MSG_EventFrames_Not_Supported;
                FindEventFrameAttributesBtn.Enabled = enableEventFramesMenu;
                FindEventFrameAttributesBtn.SuperTip = enableEventFramesMenu ? Resources.SUPERTIP_FindEventFrameAttributes : Resources.MSG_EventFrames_Not_Supported;
                PersistedEventFrameSearchesBtn.Enabled = enableEventFramesMenu;
                PersistedEventFrameSearchesBtn.SuperTip = enableEventFramesMenu ? Resources.SUPERTIP_PersistedEventFrameSearches : Resources.MSG_EventFrames_Not_Supported;
            }

            if (db != null)
            {
                // handle permission issues
                bool canMakeChanges = db.Security.CanWrite;
                // This runs after the plain enable above, so whenever a database is known, write
                // permission decides the export button.
                ExportBtn.Enabled = canMakeChanges;
                ExportBtn.SuperTip = canMakeChanges ? Resources.SUPERTIP_Export : Resources.SUPERTIP_NoWritePrivileges;
            }
        }

        /// <summary>
        /// With enableIfPossible true, delete is on only when db is writable (a missing db counts
        /// as writable) and deleteAllowed is true. The tooltip names which condition blocked it.
        /// With enableIfPossible false, the button is disabled and keeps the normal tooltip.
        /// </summary>
        private void EnableDeleteButtonIfPossible(bool enableIfPossible, bool deleteAllowed)
        {
            if (enableIfPossible)
            {
                bool canDelete = true;
                if (db != null)
                {
                    canDelete = db.Security.CanWrite;
                }
                if (canDelete)
                {
                    DeleteBtn.Enabled = deleteAllowed;
                    DeleteBtn.SuperTip = deleteAllowed ? Resources.SUPERTIP_Delete : Resources.SUPERTIP_DeleteNotEnabled;
                }
                else
                {
                    DeleteBtn.Enabled = false;
                    DeleteBtn.SuperTip = Resources.SUPERTIP_NoWritePrivileges;
                }
            }
            else
            {
                DeleteBtn.Enabled = enableIfPossible;
                DeleteBtn.SuperTip = Resources.SUPERTIP_Delete;
            }
        }

        /// <summary>
        /// Shows the server and database names in the connection labels, or the Default label when
        /// a name is empty. Ampersands are doubled because a single ampersand in a control label
        /// marks an accelerator key; this way A&amp;B displays as A&amp;B.
        /// </summary>
        private void UpdateConnectionText()
        {
            string editedValue = string.IsNullOrEmpty(lastPISystem) ?
                Resources.LABEL_Default : lastPISystem;

            PISystemLabel.Label = "  " + Resources.LABEL_AFServer 
                + ": " + 
                editedValue.Replace("&", "&&");

            editedValue = string.IsNullOrEmpty(lastDatabase) ?
                Resources.LABEL_Default : lastDatabase;

            DatabaseLabel.Label = "  " + Resources.LABEL_Database
                + ": " + 
                editedValue.Replace("&", "&&");
        }
        
        /// <summary>
        /// Connects only when no server is held. It refreshes or creates the server list, then
        /// opens the connect dialog preset with the last names. On OK, it stores db and its server,
        /// subscribes to connection changes, updates labels and buttons, and saves both names. On
        /// cancel, ps and db stay null, and callers check for that.
        /// </summary>
        private void connectOnDemand()
        {
            if (ps == null)
            {
                if (pses == null)
                {
                    // first time through, cache the valid PI Systems
                    pses = new PISystems();
                }
                else
                {
                    // Later calls refresh the cached list, so servers defined since the last
                    // connect appear.
                    pses.Refresh();
                }

                if (pses != null)
                {
                    ConnectDatabaseDialog cdd = new ConnectDatabaseDialog(lastPISystem, lastDatabase);

                    if (cdd != null)
                    {
                        try
                        {
                            DialogResult result = cdd.ShowDialog();
                            if (result == DialogResult.OK)
                            {
                                db = cdd.Database;
                                if (db != null)
                                {
                                    ps = db.PISystem;
                                    // Subscribing lets ps_ConnectChanged drop ps and db when the
                                    // connection is lost, so the next operation reconnects through
                                    // this method.
                                    ps.ConnectChanged += new EventHandler(ps_ConnectChanged);

                                    lastPISystem = ps.Name;
                                    lastDatabase = db.Name;

                                    UpdateConnectionText();

                                    EnableAllAFButtons(true);

                                    // PIAFBuilderRibbon_Load reads these names back to preset the
                                    // next session.
                                    UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_PISystemRegValue, lastPISystem);
                                    UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_DatabaseRegValue, lastDatabase);
                                }
                            }
                        }
                        finally
                        {
                            cdd.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick a database. With no server held, a server is resolved from the saved
        /// name and connected; a name no longer listed falls back to the default server and its
        /// default database. When no servers are defined, the user is offered to define one. A held
        /// server keeps the current db as the picker's preselection. On cancel, state is unchanged.
        /// </summary>
        private void InternalSelectDB()
        {
            bool useDefaultDB = false;
            AFDatabase oldDB = db;
            PISystem aPS = ps;
            DialogResult dlgResult;

            if (aPS == null)
            {
                if (pses == null)
                {
                    // first time through, cache the valid PI Systems
                    pses = new PISystems();
                }

                if (pses != null)
                {
                    // No servers are known, so the user is offered to define one; if the list is
                    // still empty afterwards, the method gives up.
                    if (pses.Count == 0)
                    {
                        dlgResult = OSIsoft.AF.UI.DrawingHelper.ShowQuestionMessage(null, Resources.LABEL_NoAFServersDefined,
                            null, Resources.PROMPT_DefineAFServer);
                        if (dlgResult == DialogResult.Yes)
                        {
                            // no AFServers defined, so prompt for new one
                            aPS = AFOperations.NewPISystem(null, pses, string.Empty, true);
                        }

                        if (pses.Count == 0)
                        {
                            return;
                        }
                    }

                    // Without a saved server name, aPS stays null unless a server was just
                    // defined.
                    if (string.IsNullOrEmpty(lastPISystem) == false)
                    {
                        aPS = pses[lastPISystem];
                        if (aPS == null)
                        {
                            // The saved server is gone, so the default server is used instead. The
                            // saved database belonged elsewhere, so that server's default database
                            // is preselected.
                            aPS = pses.DefaultPISystem;
                            useDefaultDB = true;
                        }

                        if (aPS != null)
                        {
                            // This connect can throw if the back-end connections (ie to the PI Data 
                            // Archive servers) are bad.

                            if (((aPS.ConnectionInfo != null) && (aPS.ConnectionInfo.IsConnected == true)) == false)
                            {
                                try
                                {
                                    aPS.Connect();
                                }
                                catch (Exception)
                                {
                                    // A failed connect drops the server, so the picker opens with
                                    // no server and no preselected database.
                                    aPS = null;
                                }
                            }
                        }
                    }
                }

                // Without a held server, the old db cannot be used as the preselection, so one is
                // resolved again below.
                oldDB = null;
            }

            if (aPS != null && oldDB == null)
            {
                if (useDefaultDB == true)
                {
                    oldDB = aPS.Databases.DefaultDatabase;
                }
                else if (string.IsNullOrEmpty(lastDatabase) == false)
                {
                    oldDB = aPS.Databases[lastDatabase];
                }
            }

            AFDatabase newDB = AFOperations.SelectDatabase(null, aPS, oldDB);

            if (newDB != null)
            {
                // ps is taken from the chosen database, so ps and db always belong to the same
                // server.
                ps = newDB.PISystem;
                lastPISystem = ps.Name;
                ps.ConnectChanged += new EventHandler(ps_ConnectChanged);

                db = newDB;
                lastDatabase = db.Name;

                UpdateConnectionText();

                EnableAllAFButtons(true);

                UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_PISystemRegValue, lastPISystem);
                UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_DatabaseRegValue, lastDatabase);
            }
        }

        /// <summary>
        /// Gate shared by the data commands. It refuses while a cell is edited, asks before
        /// overwriting for operations that may replace content, connects on demand, and refreshes
        /// server and database. Delete and export also need write permission; the message suggests
        /// running elevated when UAC is blocking admin rights. For a deleted database it clears ps
        /// and db and offers to pick another. Returns true only when the command may proceed with
        /// ps and db set.
        /// </summary>
        private bool InitializeOperation(BuilderOperation op)
        {
            bool enableButtons = false;
            if (IsEditing() == true)
            {
                ShowMessageBox(Resources.MSG_No_Operations_Allowed, 
                    Resources.LABEL_Cell_Being_Edited, MessageBoxButtons.OK, 
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            bool goodForProcessing = true;
            // Delete, export and refresh skip the overwrite prompt. Every other operation,
            // including Find, Browse and GenerateHeaders, asks when the sheet has content.
            switch (op)
            {
                    case BuilderOperation.Delete:
                    case BuilderOperation.Export:
                    case BuilderOperation.Refresh:
                    break;

                default:
                    // A No answer ends the gate here: no connection is attempted and false is
                    // returned.
                    goodForProcessing = VerifyOverwriteContents() == DialogResult.Yes;
                    break;
            }

            if (goodForProcessing == true)
            {
                connectOnDemand();

                if (ps != null && db != null)
                {
                    // Refresh reloads server and database state, which includes the deleted flag
                    // checked next.
                    ps.Refresh();
                    db.Refresh();

                    if (db.IsDeleted == false)
                    {
                        if (op == BuilderOperation.Delete || op == BuilderOperation.Export)
                        {
                            if (db.Security.CanWrite == false)
                            {
                                string operDesc = (op == BuilderOperation.Delete) ?
                                    Resources.LABEL_Delete_Error : Resources.LABEL_Export_Error;

                                // When UAC is keeping the user from admin rights, the message
                                // suggests running elevated; otherwise it reports plainly that
                                // write access is missing.
                                if (OSIsoft.AF.UI.AFHelper.CurrentUserWouldBeAnAdminButIsNotBecauseOfUAC(ps))
                                {
                                    ShowMessageBox(
                                        Resources.MSG_RunAsAdministrator,
                                        operDesc,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button1);
                                }
                                else
                                {
                                    ShowMessageBox(Resources.MSG_NoWritePrivileges, operDesc,
                                                   MessageBoxButtons.OK,
                                                   MessageBoxIcon.Warning,
                                                   MessageBoxDefaultButton.Button1);
                                }
                            }
                            else
                            {
                                enableButtons = true;
                            }
                        }
                        else
                        {
                            enableButtons = true;
                        }
                    }
                    else
                    {
                        // The deleted database is dropped, so InternalSelectDB starts again from
                        // the saved server name.
                        ps = null;
                        db = null;
                        string operDesc = string.Empty;
                        switch (op)
                        {
                            case BuilderOperation.Browse:
                                operDesc = Resources.LABEL_Browse_Error;
                                break;

                            case BuilderOperation.Delete:
                                operDesc = Resources.LABEL_Delete_Error;
                                break;

                            case BuilderOperation.Export:
                                operDesc = Resources.LABEL_Export_Error;
                                break;

                            case BuilderOperation.Find:
                                operDesc = Resources.LABEL_Find_Error;
                                break;

                            case BuilderOperation.Import:
                            case BuilderOperation.Refresh:
                                operDesc = Resources.LABEL_Import_Error;
                                break;

                            default:
                                operDesc = Resources.LABEL_Error;
                                break;
                        }

                        DialogResult result = ShowMessageBox(Resources.MSG_DB_Deleted, operDesc,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                        if (result == DialogResult.Yes)
                        {
                            // With ps now null, InternalSelectDB resolves the server from the
                            // saved name again. Success is judged by ps and db both being set
                            // afterwards.
                            InternalSelectDB();
                            if (ps != null && db != null)
                            {
                                enableButtons = true;
                            }
                        }
                    }
                }
            }

            return enableButtons;
        }

        /// <summary>
        /// The Errors button is enabled only when the last run reported errors. operationText
        /// becomes the title used when the list is shown.
        /// </summary>
        private void SetErrorsBtnState(string operationText)
        {
            ErrorsBtn.Enabled = (errors != null && errors.Count > 0);
            lastOperationText = operationText;
        }

        /// <summary>
        /// Restores the saved server and database names and the import options into the ribbon.
        /// Buttons stay disabled when no server name was saved, and the database name is read only
        /// when a server name exists. loading is cleared in finally, so an exception here cannot
        /// leave the checkbox handlers skipping their writes.
        /// </summary>
        private void PIAFBuilderRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                loading = true;
                if (this.DesignMode == false)
                {
                    lastPISystem = UserSettings.GetRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_PISystemRegValue, string.Empty);
                    bool bEnableAllAFButtons = true;
                    
                    if (string.IsNullOrEmpty(lastPISystem))
                    {
                        bEnableAllAFButtons = false;
                        lastDatabase = string.Empty;
                    }
                    else
                    {
                        lastDatabase = UserSettings.GetRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_DatabaseRegValue, string.Empty);
                    }

                    UpdateConnectionText();

                    ImportSettings iSettings = Globals.ThisAddIn.ImportOpts;

                    if (iSettings != null)
                    {
                        ImportReferencedDataCheckBox.Checked = iSettings.ImportReferencedData;
                        ImportTransposedDataCheckBox.Checked = iSettings.ImportTransposedData;
                        // Puts the saved time-context text back into the combo.
                        timeContextCombo.Text = iSettings.ImportDataTimeContext;
                    }

                    EnableAllAFButtons(bEnableAllAFButtons);
                }
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Clears ps and db when the held server reports it is no longer connected, so the next
        /// operation reconnects through connectOnDemand. Events from other server objects are
        /// ignored. If ps is already null, db is cleared too, keeping the two consistent.
        /// </summary>
        private void ps_ConnectChanged(object sender, EventArgs e)
        {
            if (ps != null)
            {
                PISystem aPS = sender as PISystem;
                if (aPS != null && ps.Equals(aPS))
                {
                    if (ps.ConnectionInfo.IsConnected == false)
                    {
                        ps = null;
                        db = null;
                    }
                }
            }
            else
            {
                db = null;
            }
        }

        private void selectDatabaseBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // The wait cursor stays up while connecting and picking. The finally block restores it
            // even if the picker throws.
            Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlWait;
            try
            {
                InternalSelectDB();
            }
            finally
            {
                Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlDefault;
            }
        }

        private void SelectAllBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Passes the current server, which may be null, for the header check in
            // VerifySelectedColumn.
            internalSelectAllRows(ps, true, false);
        }

        private void DeselectAllBtn_Click(object sender, RibbonControlEventArgs e)
        {
            internalSelectAllRows(ps, false, false);
        }

        /// <summary>
        /// Writes the reset command text into the selected cells that lie in resettable columns:
        /// the attribute data-reference column, the attribute value column, and any column whose
        /// header starts with the prefix searched below. The columns are combined with Union,
        /// intersected with the selection, cleared and then filled. A warning is shown when no such
        /// column exists, nothing is selected, or the selection misses them.
        /// </summary>
        private void ResetToTemplateBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (IsEditing() == true)
            {
                ShowMessageBox(Resources.MSG_No_Operations_Allowed,
                    Resources.LABEL_Cell_Being_Edited, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            Excel.Worksheet activeSheet = Globals.ThisAddIn.ActiveWorksheet;
            if (activeSheet != null)
            {
                Excel.Range colRg1 = null;
                Excel.Range dataRefColRg = ThisAddIn.FindUsedColumnRange(activeSheet, NonTranslatable.COL_HDG_AttributeDataReference, StringSearchType.Matches);
                if (dataRefColRg != null)
                {
                    colRg1 = dataRefColRg;
                }

                Excel.Range valColRg = ThisAddIn.FindUsedColumnRange(activeSheet, NonTranslatable.COL_HDG_AttributeValue, StringSearchType.Matches);
                if (valColRg != null)
                {
                    if (colRg1 == null)
                    {
                        colRg1 = valColRg;
                    }
                    else
                    {
                        // Union is called only when both ranges exist, because Application.Union
                        // needs non-null ranges.
                        colRg1 = activeSheet.Application.Union(colRg1, valColRg);
                    }
                }

                // Looks for used columns whose header starts with this literal prefix.
                Excel.Range fixedColRg = ThisAddIn.FindUsedColumnRange(activeSheet, "\\|", StringSearchType.StartsWith);
                if (fixedColRg != null)
                {
                    if (colRg1 == null)
                    {
                        colRg1 = fixedColRg;
                    }
                    else
                    {
                        colRg1 = activeSheet.Application.Union(colRg1, fixedColRg);
                    }
                }

                if (colRg1 != null)
                {
                    // If the selection is not a cell range, such as a shape, the as-cast yields
                    // null and the no-selection warning is shown.
                    Excel.Range selRg = activeSheet.Application.Selection as Excel.Range;
                    if (selRg != null)
                    {
                        // Intersect returns null when the selection and the resettable columns do
                        // not overlap.
                        Excel.Range resetRg = activeSheet.Application.Intersect(selRg, colRg1);
                        if (resetRg != null)
                        {
                            // Clearing first removes old values and formats, so the cell holds
                            // only the command text.
                            resetRg.Clear();
                            resetRg.set_Value(Type.Missing, NonTranslatable.TEXT_ResetToTemplateCommand);
                        }
                        else
                        {
                            ShowMessageBox(Resources.MSG_NoSelectedCellsInResettableColumns, Resources.LABEL_ResetToTemplate, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                    }
                    else
                    {
                        ShowMessageBox(Resources.MSG_NoCellsAreSelected, Resources.LABEL_ResetToTemplate, 
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    ShowMessageBox(Resources.MSG_NoValidColumnsForResetToTemplate, Resources.LABEL_ResetToTemplate, 
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// After the gate and a confirmation, writes the sheet to a temp CSV and runs the server's
        /// CSV import in Add|Delete mode under a progress dialog. It then stores the reported
        /// errors and deletes the temp file. When a selection column exists, unselected rows reach
        /// the file as empty lines.
        /// </summary>
        private void DeleteBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Delete) == true)
            {
                DialogResult result = ShowMessageBox(Resources.PROMPT_Delete_Objects,
                    Resources.LABEL_Delete_Objects, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                if (result == DialogResult.Yes)
                {
                    Excel.Worksheet activeWorksheet = Globals.ThisAddIn.ActiveWorksheet;
                    IList<string> dummyHeaders;
                    if (WriteToCSVFile(BuilderOperation.Delete, activeWorksheet, false, 
                        out csvInputFilePath, out dummyHeaders))
                    {
                        // ImportToAFOperation reads importMode when the dialog invokes it, so the
                        // mode must be set before ShowDialog.
                        importMode = PIImportMode.Add | PIImportMode.Delete;
                        ProgressDialog pdlg = new ProgressDialog(null, true);
                        if (pdlg != null)
                        {
                            try
                            {
                                pdlg.ShowDialog(null, Resources.LABEL_DeleteFromPIAF, this.ImportToAFOperation,
                                    BuilderOperation.Delete);
                                // The failing rows and messages are kept for the Errors button,
                                // replacing those of any earlier run.
                                rowsInError = pdlg.RowsInError;
                                errors = pdlg.Errors;
                                SetErrorsBtnState(Resources.LABEL_DeleteFromPIAF);
                            }
                            finally
                            {
                                pdlg.Dispose();
                            }
                        }

                        // The temp file is removed and the path cleared, so no later run sees a
                        // stale input file.
                        if (string.IsNullOrEmpty(csvInputFilePath) == false)
                        {
                            File.Delete(csvInputFilePath);
                            csvInputFilePath = string.Empty;
                        }
                    }
                }
            }
        }
 
        /// <summary>
        /// Asks for export options and stores them on the add-in. importMode is built from Add, the
        /// chosen edit mode, and the flags for creating or updating points and adding missing
        /// categories. The sheet is then written to a temp CSV and sent through ImportToAFOperation
        /// under a progress dialog. Nothing is exported when the dialog is cancelled or returns no
        /// options.
        /// </summary>
        private void ExportBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Export) == true)
            {
                // export
                EditAFOptionsDialog eaod = new EditAFOptionsDialog();
                if (eaod != null)
                {
                    try
                    {
                        DialogResult result = eaod.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            ExportSettings tmpOpts = eaod.ExportOpts;
                            Globals.ThisAddIn.ExportOpts = tmpOpts;
                            // Add is always part of the mode; the options OR in the rest.
                            importMode = PIImportMode.Add;
                            if (tmpOpts != null)
                            {
                                importMode |= tmpOpts.EditMode;
                                if (tmpOpts.CreateOrUpdatePIPoints)
                                {
                                    importMode |= PIImportMode.CreateOrUpdatePIPoints;
                                }
                                if (tmpOpts.AutomaticallyCreateCategories)
                                {
                                    importMode |= PIImportMode.AddMissingCategories;
                                }

                                Excel.Worksheet activeWorksheet = Globals.ThisAddIn.ActiveWorksheet;
                                IList<string> dummyHeaders;
                                if (WriteToCSVFile(BuilderOperation.Export, activeWorksheet, false,
                                    out csvInputFilePath, out dummyHeaders))
                                {
                                    // The progress dialog receives the column list left by the
                                    // last import, which is null if no import has run.
                                    ProgressDialog pdlg = new ProgressDialog(importColHeaderList, true);
                                    if (pdlg != null)
                                    {
                                        try
                                        {
                                            pdlg.ShowDialog(null, Resources.LABEL_ExportToPIAF, 
                                                this.ImportToAFOperation, BuilderOperation.Export);
                                            rowsInError = pdlg.RowsInError;
                                            errors = pdlg.Errors;
                                            SetErrorsBtnState(Resources.LABEL_ExportToPIAF);
                                        }
                                        finally
                                        {
                                            pdlg.Dispose();
                                        }
                                    }

                                    if (string.IsNullOrEmpty(csvInputFilePath) == false)
                                    {
                                        File.Delete(csvInputFilePath);
                                        csvInputFilePath = string.Empty;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        eaod.Dispose();
                    }
                }
            }
        }

        private void EditPIAFGroup_DialogLauncherClick(object sender, RibbonControlEventArgs e)
        {
            DisplaySettings(BuilderOperation.Export | BuilderOperation.Delete);
        }
 
        /// <summary>
        /// The main part of the split button does the same as its Import All item.
        /// </summary>
        private void ImportCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            ImportAllCategoriesBtn_Click(sender, e);
        }

        private void ImportAllCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // CategoriesIdentity stands for all category kinds at once; InternalImportCategories
            // maps it to the combined list.
            InternalImportCategories(this.CategoriesIdentity);
        }
        
        /// <summary>
        /// Lets the user pick categories of any kind in the collection picker, filtered by
        /// GetCategoryIdentities, then asks for columns and imports the picked list.
        /// </summary>
        private void FindCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                List<AFIdentity> identityFilter = AFHelper.GetCategoryIdentities(true);
                
                IAFList result = null;
                if (AFOperations.ShowCollectionPickerDialog(null, db, AFHelper.UICategories, identityFilter,
                        ref result, "Excel"))
                {
                    // The previous column choice is discarded, so a cancelled column step cannot
                    // reuse a stale list.
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFHelper.UICategories, typeof(AFCategory), false, null, null,
                        out importTypeList, out importColHeaderList, out selectedIdentity);

                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(result);
                    }
                }
            }
        }

        private void ImportAnalysisCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InternalImportCategories(AFIdentity.AnalysisCategory);
        }

        private void ImportAttributeCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InternalImportCategories(AFIdentity.AttributeCategory);
        }

        private void ImportElementCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InternalImportCategories(AFIdentity.ElementCategory);
        }

        private void ImportReferenceTypeCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InternalImportCategories(AFIdentity.ReferenceTypeCategory);
        }

        private void ImportTableCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InternalImportCategories(AFIdentity.TableCategory);
        }
        
        /// <summary>
        /// Maps a category identity, singular or plural, to the matching database collection. None
        /// counts as the combined identity, which builds one list from all five kinds. An identity
        /// matching none of these leaves importObject null.
        /// </summary>
        private void InternalImportCategories(AFIdentity categoryType)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                // None means no kind was given, so every category kind is imported.
                if (categoryType == AFIdentity.None)
                {
                    categoryType = this.CategoriesIdentity;
                }

                AFNamedCollectionList<AFCategory> aCategories = null;
                object importObject = null;

                switch (categoryType)
                {
                    case AFIdentity.AnalysisCategory:
                    case AFIdentity.AnalysisCategories:
                        importObject = db.AnalysisCategories;
                        break;

                    case AFIdentity.AttributeCategory:
                    case AFIdentity.AttributeCategories:
                        importObject = db.AttributeCategories;
                        break;

                    case AFIdentity.ElementCategory:
                    case AFIdentity.ElementCategories:
                        importObject = db.ElementCategories;
                        break;

                    case AFIdentity.ReferenceTypeCategory:
                    case AFIdentity.ReferenceTypeCategories:
                        importObject = db.ReferenceTypeCategories;
                        break;

                    case AFIdentity.TableCategory:
                    case AFIdentity.TableCategories:
                        importObject = db.TableCategories;
                        break;

                    default:
                        // CategoriesIdentity is a property, not a constant, so it cannot be a case
                        // label and is tested here instead.
                        if (categoryType == this.CategoriesIdentity)
                        {
                            // The list is created with the ElementCategory identity and then
                            // filled from all five collections in turn.
                            aCategories = new AFNamedCollectionList<AFCategory>(AFIdentity.ElementCategory, db);
                            if (aCategories != null)
                            {
                                aCategories.AddRange(db.AnalysisCategories);
                                aCategories.AddRange(db.AttributeCategories);
                                aCategories.AddRange(db.ElementCategories);
                                aCategories.AddRange(db.ReferenceTypeCategories);
                                aCategories.AddRange(db.TableCategories);
                                importObject = aCategories;
                            }
                        }
                        break;
                }

                importColHeaderList = null;
                importTypeList = null;
                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(categoryType, typeof(AFCategory), false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);
                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    ImportObject(importObject);
                }
            }
        }
		
        /// <summary>
        /// Shows the template picker filtered to the listed base identities; EventFrame is added
        /// only when the server supports event frames. The picked templates are then imported. The
        /// same picks are also passed to the column dialog as its templates argument.
        /// </summary>
        private void FindTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                List<AFIdentity> identityFilter = new List<AFIdentity>();
                if (identityFilter != null)
                { 
                    identityFilter.Add(AFIdentity.None);
                    identityFilter.Add(AFIdentity.Case);
                    identityFilter.Add(AFIdentity.Element);
                    if (ps != null && (ps.Supports(PISystemFeatures.EventFrames) == true))
                    {
                        identityFilter.Add(AFIdentity.EventFrame);
                    }
                    identityFilter.Add(AFIdentity.Model);
                    identityFilter.Add(AFIdentity.Transfer);
                }
                
                IAFList result = null;
                if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.ElementTemplate, identityFilter, ref result, "Excel"))
                {
                    importColHeaderList = null;
                    importTypeList = null;
                    
                    IdentityWrapper selectedIdentity = null;

                    // Wraps the picked items as element templates for GetImportOptions; the import
                    // itself still receives the original result list.
                    AFNamedCollectionList<AFElementTemplate> templCust = new AFNamedCollectionList<AFElementTemplate>(result as IEnumerable<AFElementTemplate>);
                    bool gotOptions = GetImportOptions(AFIdentity.ElementTemplate, typeof(AFElement), false, templCust, null, out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(result);
                    }
                }
            }
        }

        private void ImportAnalysisTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InitializeOperation(BuilderOperation.Import);
        }

        /// <summary>
        /// Imports every element template whose type is AFCase. Columns are chosen before the
        /// templates are fetched, so cancelling the column dialog skips the server query.
        /// </summary>
        private void ImportCaseTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.ElementTemplate, typeof(AFCase), false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);

                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    AFNamedCollectionList<AFElementTemplate> templCust = db.ElementTemplates.FilterBy(typeof(AFCase));
                    if (templCust != null)
                    {
                        ImportObject(templCust);
                    }
                }
            }
        }

        /// <summary>
        /// Imports every element template whose type is AFElement, after the column step succeeds.
        /// </summary>
        private void ImportElementTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.ElementTemplate, typeof(AFElement), false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);

                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    AFNamedCollectionList<AFElementTemplate> templCust = db.ElementTemplates.FilterBy(typeof(AFElement));
                    if (templCust != null)
                    {
                        ImportObject(templCust);
                    }
                }
            }
        }
        
        /// <summary>
        /// Imports every element template whose type is AFEventFrame. Without event-frame support
        /// on the server, a warning is shown instead.
        /// </summary>
        private void ImportEventFrameTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                if ((ps != null) && ps.Supports(PISystemFeatures.EventFrames))
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.ElementTemplate, typeof(AFEventFrame), false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);

                    if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                    {
                        AFNamedCollectionList<AFElementTemplate> templCust = db.ElementTemplates.FilterBy(typeof(AFEventFrame));
                        if (templCust != null)
                        {
                            ImportObject(templCust);
                        }
                    }
                }
                else
                {
                    ShowMessageBox(Resources.MSG_EventFrames_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Imports every element template whose type is AFModel, after the column step succeeds.
        /// </summary>
        private void ImportModelTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.ElementTemplate, typeof(AFModel), false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);

                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    AFNamedCollectionList<AFElementTemplate> templCust = db.ElementTemplates.FilterBy(typeof(AFModel));
                    if (templCust != null)
                    {
                        ImportObject(templCust);
                    }
                }
            }
        }

        private void ImportNotificationTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InitializeOperation(BuilderOperation.Import);
        }

        /// <summary>
        /// Imports every element template whose type is AFTransfer, after the column step succeeds.
        /// </summary>
        private void ImportTransferTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.ElementTemplate, typeof(AFTransfer), false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);

                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    AFNamedCollectionList<AFElementTemplate> templCust = db.ElementTemplates.FilterBy(typeof(AFTransfer));
                    if (templCust != null)
                    {
                        ImportObject(templCust);
                    }
                }
            }
        }

        /// <summary>
        /// Imports every enumeration set in db once the column step returns columns and types.
        /// </summary>
        private void ImportEnumSetsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.EnumerationSet, typeof(AFEnumerationSet), false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);
                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    ImportObject(db.EnumerationSets);
                }
            }
        }

        private void ImportAllEnumSetsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // assumes that ImportAllEnumSetsBtn is the default action button
            ImportEnumSetsBtn_Click(sender, e);
        }

        /// <summary>
        /// Imports only the enumeration sets the user picks in the collection picker.
        /// </summary>
        private void FindEnumSetsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                IAFList result = null;
                if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.EnumerationSet, null, ref result, "Excel"))
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.EnumerationSet, typeof(AFEnumerationSet), false, null, null,
                        out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(result);
                    }
                }
            }
        }

        /// <summary>
        /// Imports every top-level element collection of db. The same collection is passed to
        /// GetImportOptions as its base elements.
        /// </summary>
        private void ImportAllElementsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.Element, typeof(AFElement), false, null, db.Elements, out importTypeList, out importColHeaderList, out selectedIdentity);
                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    ImportObject(db.Elements);
                }
            }
        }
        
        /// <summary>
        /// Runs the element search, then chooses the column identity. It is Model when every found
        /// element is a model or deleted, otherwise Element. For example, results of one model and
        /// one pump choose Element, while only models, or an empty result, choose Model.
        /// </summary>
        private void FindElementsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                AFNamedCollectionList<AFElement> result = new AFNamedCollectionList<AFElement>();
                DialogResult drResult = AFOperations.FindElements(null, db, ref result, true, false, false, false, true, null);
                if (drResult == DialogResult.OK)
                {
                    AFIdentity [] ids = { AFIdentity.Model, AFIdentity.Element };
                    Type [] types = { typeof(AFModel), typeof(AFElement) };
                    int idx = 0;
                    // idx starts at 0 (Model) and switches to 1 (Element) at the first live
                    // element that is not a model.
                    foreach (AFElement aElement in result)
                    {
                        if (aElement != null && aElement.IsDeleted == false && aElement.Identity != AFIdentity.Model)
                        {
                            idx = 1;
                            break;
                        }
                    }

                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(ids[idx], types[idx], false, null, result,
                        out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(result);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the element list and lets the user browse to one element. That single element
        /// is imported, using its own identity and runtime type for the column options.
        /// </summary>
        private void BrowseElementsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Browse) == true)
            {
                if (db != null)
                {
                    // Refreshing first lets the browser show elements changed on the server since
                    // the list was loaded.
                    db.Elements.Refresh();
                }
                
                AFElement result = null;
                if (AFOperations.BrowseElement(null, db, null, ref result) && result != null)
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    AFNamedCollectionList<AFElement> element = new AFNamedCollectionList<AFElement>();
                    if (element != null)
                    {
                        element.Add(result);
                    }
                    bool gotOptions = GetImportOptions(result.Identity, result.GetType(), false, null, element,
                        out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(result);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the element attribute search and imports the matches as AFAttribute rows.
        /// </summary>
        private void FindElementAttributesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                AFNamedCollectionList<AFAttribute> searchList = new AFNamedCollectionList<AFAttribute>();
                DialogResult drResult = AFOperations.FindAttributes(null, db, ref searchList, true, false, false, true, null);

                if (drResult == DialogResult.OK)
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.Attribute, typeof(AFAttribute), false, null, searchList, out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(searchList);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches up to maxModels models sorted by name and imports them. The cast on null selects
        /// the string-query overload of FindModels.
        /// </summary>
        private void ImportAllModelsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                AFNamedCollectionList<AFModel> result = 
                    AFModel.FindModels(db, null, (String)null, AFSearchField.Name,
                         true, AFSortField.Name, AFSortOrder.Ascending, maxModels);

                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.Model, typeof(AFModel), false, null, result, out importTypeList, out importColHeaderList, out selectedIdentity);
                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    ImportObject(result);
                }
            }
        }

        /// <summary>
        /// Model picker; the two extra true arguments select a different ShowCollectionPickerDialog
        /// overload from the one the other Find commands use.
        /// </summary>
        private void FindModelsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                IAFList result = null;
                if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.Model, null, true, true, ref result, "Excel"))
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.Model, typeof(AFModel), false, null, result, out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(result);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the event frame search and imports the results. Without server support for event
        /// frames, a warning is shown instead.
        /// </summary>
        private void FindEventFramesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                if (ps != null && ps.Supports(PISystemFeatures.EventFrames))
                {
                    AFNamedCollectionList<AFEventFrame> eventFrames = new AFNamedCollectionList<AFEventFrame>();
                    DialogResult drResult = AFOperations.FindEventFrames(null, db, ref eventFrames, true,
                        false, false, true, null);
                    if (drResult == DialogResult.OK)
                    {
                        importColHeaderList = null;
                        importTypeList = null;

                        IdentityWrapper selectedIdentity = null;
                        bool gotOptions = GetImportOptions(AFIdentity.EventFrame, typeof(AFEventFrame), false, null, eventFrames, out importTypeList, out importColHeaderList, out selectedIdentity);
                        if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                        {
                            ImportObject(eventFrames);
                        }
                    }
                }
                else
                {
                    ShowMessageBox(Resources.MSG_EventFrames_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Imports attributes found by the event-frame attribute search. EnableAllAFButtons enables
        /// this item only when the server supports event frames.
        /// </summary>
        private void FindEventFrameAttributesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                AFNamedCollectionList<AFAttribute> searchList = new AFNamedCollectionList<AFAttribute>();
                DialogResult drResult = AFOperations.FindEventFrameAttributes(null, db, ref searchList, true,
                    false, false, true, null);

                if (drResult == DialogResult.OK)
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.Attribute, typeof(AFAttribute), false, null, searchList, out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(searchList);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a saved event-frame search chosen in the dialog and imports its results. The dialog
        /// is disposed in finally, even when the import throws.
        /// </summary>
        private void PersistedEventFrameSearchesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                SavedSearchDialog savedSearchesDialog = new SavedSearchDialog(db,
                    AFIdentity.EventFrame);
                if (savedSearchesDialog != null)
                {
                    try
                    {
                        if (savedSearchesDialog.ShowDialog() == DialogResult.OK)
                        {
                            IAFList searchList = savedSearchesDialog.SelectedResults;

                            importColHeaderList = null;
                            importTypeList = null;

                            IdentityWrapper selectedIdentity = null;
                            bool gotOptions = GetImportOptions(AFIdentity.EventFrame, typeof(AFEventFrame), false,
                                null, searchList, out importTypeList, out importColHeaderList, out selectedIdentity);
                            if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                            {
                                ImportObject(searchList);
                            }
                        }
                    }
                    finally
                    {
                        savedSearchesDialog.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Transfers use the Transfer identity with AFTransfer as the row type for the column
        /// options.
        /// </summary>
        private void FindTransfersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                AFNamedCollectionList<AFTransfer> transfers = new AFNamedCollectionList<AFTransfer>();
                DialogResult drResult = AFOperations.FindTransfers(null, db, ref transfers, true,
                    false, false, true, null);
                if (drResult == DialogResult.OK)
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.Transfer, typeof(AFTransfer), false, null, transfers, out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(transfers);
                    }
                }
            }
        }

        /// <summary>
        /// Imports attributes found by the transfer attribute search as AFAttribute rows.
        /// </summary>
        private void FindTransferAttributesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                AFNamedCollectionList<AFAttribute> searchList = new AFNamedCollectionList<AFAttribute>();
                DialogResult drResult = AFOperations.FindTransferAttributes(null, db, ref searchList, true,
                    false, false, true, null);

                if (drResult == DialogResult.OK)
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.Attribute, typeof(AFAttribute), false, null, searchList, out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(searchList);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a saved transfer search chosen in the dialog and imports its results as AFTransfer
        /// rows.
        /// </summary>
        private void persistedTransferSearchesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                SavedSearchDialog savedSearchesDialog = new SavedSearchDialog(db,
                    AFIdentity.Transfer);
                if (savedSearchesDialog != null)
                {
                    try
                    {
                        if (savedSearchesDialog.ShowDialog() == DialogResult.OK)
                        {
                            IAFList searchList = savedSearchesDialog.SelectedResults;

                            importColHeaderList = null;
                            importTypeList = null;

                            IdentityWrapper selectedIdentity = null;
                            bool gotOptions = GetImportOptions(AFIdentity.Transfer, typeof(AFTransfer), false,
                                null, searchList, out importTypeList, out importColHeaderList, out selectedIdentity);
                            if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                            {
                                ImportObject(searchList);
                            }
                        }
                    }
                    finally
                    {
                        savedSearchesDialog.Dispose();
                    }
                }
            }
        }
        
        private void ImportNotificationsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InitializeOperation(BuilderOperation.Import);
        }

        private void ImportAllNotificationsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // assumes that ImportAllNotificationsBtn is the default action button
            ImportNotificationsBtn_Click(sender, e);
        }

        private void FindNotificationsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            InitializeOperation(BuilderOperation.Find);
        }
        
        /// <summary>
        /// Imports every reference type in db once the column step returns columns and types.
        /// </summary>
        private void ImportReferenceTypesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.ReferenceType, typeof(AFReferenceType), false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);
                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    ImportObject(db.ReferenceTypes);
                }
            }
        }

        private void ImportAllReferenceTypesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // assumes that ImportAllReferenceTypesBtn is the default action button
            ImportReferenceTypesBtn_Click(sender, e);
        }

        /// <summary>
        /// Imports only the reference types picked in the collection picker; the column dialog gets
        /// no base list.
        /// </summary>
        private void FindRefTypesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                IAFList result = null;
                if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.ReferenceType, null, ref result, "Excel"))
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.ReferenceType, typeof(AFReferenceType), false, null, 
                        null, out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(result);
                    }
                }
            }
        }
        
        /// <summary>
        /// Imports the units-of-measure database, which is taken from ps rather than from db.
        /// </summary>
        private void ImportUOMDBBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import) == true)
            {
                importColHeaderList = null;
                importTypeList = null;

                IdentityWrapper selectedIdentity = null;
                bool gotOptions = GetImportOptions(AFIdentity.UOM, typeof(UOMDatabase), false, null, 
                    null, out importTypeList, out importColHeaderList, out selectedIdentity);

                if (gotOptions == true && importTypeList != null && importColHeaderList != null && ps != null && db != null)
                {
                    ImportObject(ps.UOMDatabase);
                }
            }
        }

        /// <summary>
        /// Imports the unit-of-measure classes picked in the collection picker.
        /// </summary>
        private void FindUOMClassesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find) == true)
            {
                IAFList result = null;
                if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.UOMClass, 
                    null, ref result, "Excel"))
                {
                    importColHeaderList = null;
                    importTypeList = null;

                    IdentityWrapper selectedIdentity = null;
                    bool gotOptions = GetImportOptions(AFIdentity.UOMClass, typeof(UOMClass), 
                        false, null, null, out importTypeList, out importColHeaderList, out selectedIdentity);
                    if (gotOptions == true && importTypeList != null && importColHeaderList != null)
                    {
                        ImportObject(result);
                    }
                }
            }
        }
        
        private void ImportGroup_DialogLauncherClick(object sender, RibbonControlEventArgs e)
        {
            DisplaySettings(BuilderOperation.Import);
        }

        /// <summary>
        /// Runs a server-to-sheet import of importObject. It creates an empty results CSV and
        /// builds exportMode from ImportOpts. When shading is on, every known column is passed to
        /// the progress dialog. If the time box is enabled and the types need a time, non-now text
        /// is parsed into timeContextObj. If parsing fails, the user chooses between falling back
        /// to now and cancelling. The results file is always deleted at the end.
        /// </summary>
        private void ImportObject(object importObject)
        {
            // Ensures a connection before any temp file is made; nothing happens when none is
            // available.
            connectOnDemand();

            if (ps != null && db != null)
            {
                // Created empty (createFile true), so the path already exists when ExportCsv
                // writes to it.
                csvResultsFilePath = CreateCSVFilePath(true);
                if (string.IsNullOrEmpty(csvResultsFilePath) == false)
                {
                    AFCsvColumns allCols = null;
                    // IncludeHierarchy is always set; each other flag is added only when its
                    // ImportOpts switch is on.
                    exportMode = PIExportMode.IncludeHierarchy;
                    ImportSettings iSettings = Globals.ThisAddIn.ImportOpts;
                    
                    if (iSettings != null)
                    {
                        if (iSettings.ImportReferencedData == true)
                        {
                            exportMode |= PIExportMode.IncludeReferenced;
                        }
                        if (iSettings.ImportTransposedData == true)
                        {
                            exportMode |= PIExportMode.IncludeTransposed;
                        }
                        if (iSettings.ShowSimplifiedConfigStrings == true)
                        {
                            exportMode |= PIExportMode.General;
                        }
                        if (iSettings.AppendUOMsToValues == true)
                        {
                            exportMode |= PIExportMode.AppendUOMs;
                        }
                        if (iSettings.ShadeNonApplicableCells == true)
                        {
                            // allCols stays null unless shading is on, and the progress dialog
                            // receives whichever value results.
                            allCols = ps.GetCsvColumns(typeof(AFObject));
                        }
                    }

                    // ExportFromAFOperation reads afContext while ShowDialog runs, so it is set
                    // before the dialog opens.
                    afContext = importObject;
                    ProgressDialog pdlg = new ProgressDialog(importColHeaderList, allCols, true);
                    if (pdlg != null)
                    {
                        try
                        {
                            bool okToImport = true;
                            if (timeContextCombo.Enabled)
                            {
                                // A time applies for attributes, or for values together with
                                // elements, models, event frames or transfers. For example,
                                // AFElement with AFValue needs a time, while AFElement alone
                                // leaves timeContextObj unset.
                                if (importTypeList.Contains(typeof(AFAttribute)) ||
                                    (importTypeList.Contains(typeof(AFValue)) && (importTypeList.Contains(typeof(AFElement)) ||
                                    importTypeList.Contains(typeof(AFModel)) || importTypeList.Contains(typeof(AFEventFrame)) ||
                                    importTypeList.Contains(typeof(AFTransfer)))))
                                {
                                    string timeContext = timeContextCombo.Text;
                                    // Empty text and the now abbreviation both leave
                                    // timeContextObj unset.
                                    if (!string.IsNullOrEmpty(timeContext) && 
                                        !string.Equals(timeContext, Resources.LABEL_TimeNowAbbreviation, StringComparison.OrdinalIgnoreCase))
                                    {
                                        AFTime timeObj = default(AFTime);
                                        if (AFTime.TryParse(timeContext, out timeObj) == false)
                                        {
                                            string userPrompt = string.Format(CultureInfo.CurrentCulture, Resources.MSG_InvalidTimeContextPrompt, timeContext);
                                            DialogResult result = ShowMessageBox(userPrompt, Resources.LABEL_InvalidTimeContext,
                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                                            // Yes resets the box to now and proceeds. No cancels
                                            // the import, but the results file is still deleted
                                            // below.
                                            okToImport = (result == DialogResult.Yes);
                                            if (okToImport == true)
                                            {
                                                timeContextCombo.Text = Resources.LABEL_TimeNowAbbreviation;
                                            }
                                        }
                                        else
                                        {
                                            timeContextObj = timeObj;
                                        }
                                    }
                                }
                            }
                                
                            if (okToImport == true)
                            {
                                pdlg.ShowDialog(null, Resources.LABEL_ImportFromPIAF, this.ExportFromAFOperation,
                                    BuilderOperation.Import);
                                rowsInError = pdlg.RowsInError;
                                errors = pdlg.Errors;
                                SetErrorsBtnState(Resources.LABEL_ImportFromPIAF);
                            }
                        }
                        finally
                        {
                            pdlg.Dispose();
                        }
                    }
                    // Runs whether or not the import went ahead.
                    File.Delete(csvResultsFilePath);
                }
            }
        }

        /// <summary>
        /// Refreshes the sheet's rows from the server. The sheet, including the database line, is
        /// written to an input CSV that becomes afContext. The column list is rebuilt from the
        /// sheet headers, and the export writes into a new results CSV using the current options.
        /// Both temp files are removed afterwards.
        /// </summary>
        private void RefreshBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Refresh) == true)
            {
                Excel.Worksheet activeWorksheet = Globals.ThisAddIn.ActiveWorksheet;
 
                IList<string> refreshHeaders;
                if (WriteToCSVFile(BuilderOperation.Refresh, activeWorksheet,
                    true, out csvInputFilePath, out refreshHeaders))
                {
                    csvResultsFilePath = CreateCSVFilePath(true);

                    if (string.IsNullOrEmpty(csvResultsFilePath) == false)
                    {
                        // For a refresh, the export source is the input CSV path rather than an
                        // object or collection.
                        afContext = csvInputFilePath;
                        if (importTypeList != null)
                        {
                            // The type list is left empty for a refresh, discarding the types of
                            // any earlier import.
                            importTypeList.Clear();
                        }
                        else
                        {
                            importTypeList = new List<Type>();
                        }

                        AFCsvColumns allCols = null;
                        exportMode = PIExportMode.IncludeHierarchy;
                        ImportSettings iSettings = Globals.ThisAddIn.ImportOpts;
                        
                        if (iSettings != null)
                        {
                            if (iSettings.ImportReferencedData == true)
                            {
                                exportMode |= PIExportMode.IncludeReferenced;
                            }
                            if (iSettings.ImportTransposedData == true)
                            {
                                exportMode |= PIExportMode.IncludeTransposed;
                            }
                            if (iSettings.ShowSimplifiedConfigStrings == true)
                            {
                                exportMode |= PIExportMode.General;
                            }
                            if (iSettings.AppendUOMsToValues == true)
                            {
                                exportMode |= PIExportMode.AppendUOMs;
                            }
                            if (iSettings.ShadeNonApplicableCells == true)
                            {
                                allCols = ps.GetCsvColumns(typeof(AFObject));
                            }
                        }

                        if (importColHeaderList != null)
                        {
                            importColHeaderList.Clear();
                        }
                        else
                        {
                            importColHeaderList = new List<AFCsvColumn>();
                        }

                        // The list is rebuilt only when shading is on, since allCols is null
                        // otherwise. Each sheet header maps to the server's column or to a generic
                        // AFObject column. With shading off, the list stays empty and ExportCsv
                        // receives no headers.
                        if (refreshHeaders != null && allCols != null)
                        {
                            AFCsvColumn typeCol;

                            foreach (string colHeader in refreshHeaders)
                            {
                                typeCol = allCols[colHeader];
                                if (typeCol != null)
                                {
                                    importColHeaderList.Add(typeCol);
                                }
                                else
                                {
                                    importColHeaderList.Add(new AFCsvColumn(false, null, colHeader, null, typeof(AFObject), typeof(object)));
                                }
                            }
                        }
 
                        ProgressDialog pdlg = new ProgressDialog(importColHeaderList, allCols, true);
                        if (pdlg != null)
                        {
                            try
                            {
                                bool okToRefresh = true;
                                // Unlike ImportObject, the enabled time box applies whatever the
                                // types are, because importTypeList is empty for a refresh.
                                if (timeContextCombo.Enabled)
                                {
                                    string timeContext = timeContextCombo.Text;
                                    if (!string.IsNullOrEmpty(timeContext) &&
                                        !string.Equals(timeContext, Resources.LABEL_TimeNowAbbreviation, StringComparison.OrdinalIgnoreCase))
                                    {
                                        AFTime timeObj = default(AFTime);
                                        if (AFTime.TryParse(timeContext, out timeObj) == false)
                                        {
                                            string userPrompt = string.Format(CultureInfo.CurrentCulture, Resources.MSG_InvalidTimeContextPrompt, timeContext);
                                            DialogResult result = ShowMessageBox(userPrompt, Resources.LABEL_InvalidTimeContext,
                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                                            okToRefresh = (result == DialogResult.Yes);
                                            if (okToRefresh == true)
                                            {
                                                timeContextCombo.Text = Resources.LABEL_TimeNowAbbreviation;
                                            }
                                        }
                                        else
                                        {
                                            timeContextObj = timeObj;
                                        }
                                    }
                                }

                                if (okToRefresh == true)
                                {
                                    pdlg.ShowDialog(null, Resources.LABEL_ImportFromPIAF, this.ExportFromAFOperation,
                                        BuilderOperation.Refresh);
                                    rowsInError = pdlg.RowsInError;
                                    errors = pdlg.Errors;
                                    SetErrorsBtnState(Resources.LABEL_ImportFromPIAF);
                                }
                            }
                            finally
                            {
                                pdlg.Dispose();
                            }
                        }
                        // Both temp files are removed and their paths cleared after the run,
                        // whether or not it went ahead.
                        if (string.IsNullOrEmpty(csvInputFilePath) == false)
                        {
                            File.Delete(csvInputFilePath);
                            csvInputFilePath = string.Empty;
                        }
                        File.Delete(csvResultsFilePath);
                        csvResultsFilePath = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the checkbox state in ImportOpts unless Load is running. The time box is enabled
        /// whenever either data checkbox is checked.
        /// </summary>
        private void ImportReferencedDataCheckBox_Click(object sender, RibbonControlEventArgs e)
        {
            if (loading == false)
            { 
                if (Globals.ThisAddIn.ImportOpts != null)
                {
                    Globals.ThisAddIn.ImportOpts.ImportReferencedData = ImportReferencedDataCheckBox.Checked;
                }
            }
            timeContextCombo.Enabled = ImportReferencedDataCheckBox.Checked || ImportTransposedDataCheckBox.Checked;
        }

        /// <summary>
        /// Same rule as the referenced-data checkbox, for the transposed-data option.
        /// </summary>
        private void TransposedDataCheckBox_Click(object sender, RibbonControlEventArgs e)
        {
            if (loading == false)
            {
                if (Globals.ThisAddIn.ImportOpts != null)
                {
                    Globals.ThisAddIn.ImportOpts.ImportTransposedData = ImportTransposedDataCheckBox.Checked;
                }
            }
            timeContextCombo.Enabled = ImportReferencedDataCheckBox.Checked || ImportTransposedDataCheckBox.Checked;
        }

        /// <summary>
        /// When the date entry is chosen (matched by its label), the earlier text is restored and a
        /// date dialog opens; on OK its AF-time string replaces the text. Other text equal to a
        /// preset label becomes AFTime.GetAbbreviatedName of that preset's tag in the current
        /// culture. The final text is remembered for the next time the date entry is chosen.
        /// </summary>
        private void timeContextCombo_TextChanged(object sender, RibbonControlEventArgs e)
        {
            if (String.Equals(timeContextCombo.Text, Resources.LABEL_SelectDateTime, StringComparison.OrdinalIgnoreCase))
            {
                // Restoring first means cancelling the dialog leaves the earlier value instead of
                // the picker label.
                timeContextCombo.Text = lastSelectedTimeContextText; 
                DateTimeDialog dtd = new DateTimeDialog();
                if (dtd != null)
                {
                    try
                    {
                        dtd.UseAFTime = true;
                        DialogResult result = dtd.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            timeContextCombo.Text = dtd.DateTimeString;
                        }
                    }
                    finally
                    {
                        dtd.Dispose();
                    }
                }
            }
            else
            {
                string uiString = timeContextCombo.Text;

                // Refresh the label to the active culture
                foreach (RibbonDropDownItem itm in timeContextCombo.Items)
                {
                    // The date entry has a null Tag and is skipped here.
                    if (itm != null && itm.Tag != null)
                    {
                        if (string.Equals(uiString, itm.Label, StringComparison.OrdinalIgnoreCase))
                        {
                            timeContextCombo.Text = AFTime.GetAbbreviatedName(itm.Tag, CultureInfo.CurrentCulture);
                            break;
                        }
                    }
                }

                lastSelectedTimeContextText = timeContextCombo.Text;
            }
            if (loading == false && Globals.ThisAddIn.ImportOpts != null)
                Globals.ThisAddIn.ImportOpts.ImportDataTimeContext = timeContextCombo.Text;
        }

        /// <summary>
        /// Opens the column dialog in header-generation mode, with no identity list and no import
        /// afterwards. It still goes through the overwrite prompt in InitializeOperation.
        /// </summary>
        private void HeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.GenerateHeaders) == true)
            {
                ColumnSelectionDlg cglDlg = new ColumnSelectionDlg(db, null, 
                    CategoriesIdentity, null, null, false, true);
                if (cglDlg != null)
                {
                    try
                    {
                        cglDlg.ShowDialog();
                    }
                    finally
                    {
                        cglDlg.Dispose();
                    }
                }
            }
        }

        private void SettingsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            DisplaySettings(BuilderOperation.None);
        }

        /// <summary>
        /// Replaces any open error list with a new modeless one. The new list is built from the
        /// last run's errors and row numbers, titled with the last operation name, and tied to the
        /// active worksheet.
        /// </summary>
        private void ErrorsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (errDlg != null)
            {
                if (!errDlg.IsDisposed)
                {
                    errDlg.Dispose();
                }
                errDlg = null;
            }

            errDlg = new StringListDialog(errors, rowsInError);
            if (errDlg != null)
            {
                errDlg.CurrentWorksheet = Globals.ThisAddIn.ActiveWorksheet;
                errDlg.Text = string.Format(CultureInfo.CurrentCulture, Resources.FMT_OperationErrors, lastOperationText);
                errDlg.Show();
            }
        }

        /// <summary>
        /// Shows the About box under a wait cursor, passing duration in milliseconds with a
        /// localised unit label.
        /// </summary>
        private void AboutButton_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlWait;
            AboutBox aboutPIAFBuilder = new AboutBox(duration.TotalMilliseconds.ToString(CultureInfo.CurrentCulture)
                + NonTranslatable.TEXT_Space + Resources.LABEL_Milliseconds);
            
            if (aboutPIAFBuilder != null)
            {
                try
                {
                    aboutPIAFBuilder.ShowDialog();
                }
                finally
                {
                    aboutPIAFBuilder.Dispose();
                }
            }
            Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlDefault;
        }

        /// <summary>
        /// Opens the contents page of the user guide that AFHelp.FindHelpFile locates.
        /// </summary>
        private void HelpButton_Click(object sender, RibbonControlEventArgs e)
        {
            AFHelp.ShowHelpToc(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"));
        }
    }
}
