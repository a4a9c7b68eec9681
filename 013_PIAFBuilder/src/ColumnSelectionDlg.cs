/*
 * Shows a dialog where the user picks which CSV column headers, grouped by AF object type, go into
 * the first row of the active Excel worksheet, and in what order. Both constructors run
 * internalInitializeDlg, which fills the object-type combo box and restores the last chosen
 * identity. Each selection change runs UpdateColumnHeadings, which rebuilds the tree: worksheet
 * headers come first, saved registry order next, then the rest. The check handlers share the
 * recursiveSelection, updateColumnCount and initializing flags to keep parents and children in
 * step. On OK, SaveColumnInformation writes the tree to numbered registry keys that the arrange
 * methods read back, and RearrangeColumnsIfNeeded edits the sheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;

namespace PIAFBuilder
{
    /// <summary>
    /// Derives from AFFormBase, whose localization, post-process event, wait-cursor and
    /// registry-key hooks this class calls or overrides near the end to keep the controls laid out
    /// after resizing.
    /// </summary>
    internal class ColumnSelectionDlg : AFFormBase
    {
        /// <summary>
        /// Check-state codes matching those on ColumnTreeNode; the registry stores each node's
        /// check state as one of these integers, and only the nodeChecked value is read back as
        /// checked.
        /// </summary>
        public const int nodeNotChecked = 0;
        public const int nodeChecked = 1;
        public const int someChildrenChecked = 2;

        /// <summary>
        /// Source of the PI system that supplies the CSV column definitions; it may be null, in
        /// which case UpdateColumnHeadings fetches no columns and the tree is left empty after it
        /// is cleared.
        /// </summary>
        private AFDatabase db;
        /// <summary>
        /// Templates handed to the attribute-template picker; when any are present, the first is
        /// used as the picker's starting template in preference to the first object's own template.
        /// </summary>
        private IAFList templates;
        /// <summary>
        /// Objects handed to the same picker; the first one is passed as the starting element when
        /// it is an AFBaseElement, and otherwise the picker gets null for it.
        /// </summary>
        private IAFList baseElements;
        /// <summary>
        /// Rebuilt on each Add Attributes click so that it holds just the current type qualifier
        /// before it is handed to the picker.
        /// </summary>
        private List<Type> instanceTypes;
        /// <summary>
        /// Identity that the default branch of UpdateColumnHeadings treats as a categories identity
        /// when the selection matches none of the named cases; AFIdentity.None turns that branch
        /// off.
        /// </summary>
        private AFIdentity categoriesIdentity;
        /// <summary>
        /// Identity currently shown in the tree; UpdateColumnHeadings compares it with the combo
        /// box pick and rebuilds only when it or the type qualifier differs, or when forced.
        /// </summary>
        private AFIdentity selectedIdentity;
        /// <summary>
        /// Set while a move button detaches and reattaches a node, so AfterSelect does not rewrite
        /// the description or the button states halfway through the move.
        /// </summary>
        private bool ignoreSelection;
        /// <summary>
        /// True when the dialog serves an import: the replace-headers box is forced on, its value
        /// is not saved, and the OK handler leaves the worksheet untouched.
        /// </summary>
        private bool importingFromAF;
        /// <summary>
        /// Set only while the required-columns group is being built; BeforeCheck lets every check
        /// through during that time, before CanCheck is turned off for those nodes.
        /// </summary>
        private bool initializing;
        /// <summary>
        /// When false, AfterCheck and checkChildNodes skip UpdateSelectionCounts; bulk operations
        /// clear it and recount once at the end. It starts false and is first set true when an
        /// UpdateColumnHeadings call finishes.
        /// </summary>
        private bool updateColumnCount;
        /// <summary>
        /// Backing field of RelayOutTheControls; records that a layout pass was requested while the
        /// form was hidden and is still owed.
        /// </summary>
        private bool mRelayOutTheControls;
        /// <summary>
        /// Group node for transposed attribute columns, tagged typeof(AFValue); null until
        /// AddAttributeColsToTree creates it, reset to null on each rebuild, and removed when the
        /// picker returns no attributes.
        /// </summary>
        private ColumnTreeNode attrColumnsGroupNode;
        /// <summary>
        /// Group node for AFAttribute or AFAttributeTemplate columns; the Add Attributes handler
        /// unchecks it after adding transposed attribute columns.
        /// </summary>
        private ColumnTreeNode attributesGroupNode;
        /// <summary>
        /// Group of required columns, which cannot be checked, unchecked or moved by the user; it
        /// is added before any other group, so it sits at the top of the tree.
        /// </summary>
        private ColumnTreeNode requiredColumnsGroupNode;
        /// <summary>
        /// Primary AF type for the selected identity, chosen by the switch in UpdateColumnHeadings;
        /// its group is marked as the primary selected type and AfterCheck does not let it stay
        /// unchecked.
        /// </summary>
        private Type selectedObjType;
        /// <summary>
        /// Both regular expressions are built lazily by the SpaceBefore and SpaceAfter properties
        /// and then reused by CorrectPipeSymbol.
        /// </summary>
        private Regex mSpaceBefore;
        private Regex mSpaceAfter;
        /// <summary>
        /// When true, AfterCheck cascades a node's new state to its children; code that checks a
        /// parent on behalf of one child clears it first so the sibling columns are not
        /// overwritten.
        /// </summary>
        private bool recursiveSelection = true;
        /// <summary>
        /// Type qualifier of the identity shown in the tree; it starts as typeof(AFObject) and is
        /// also the single instance type handed to the attribute picker.
        /// </summary>
        private Type selectedTypeQual = typeof(AFObject);
        /// <summary>
        /// Italic copy of the tree font, created on first need, shared by the required nodes and
        /// the primary type group, and disposed in Dispose.
        /// </summary>
        private Font italicNodeFont;

        /// <summary>
        /// Read by RearrangeColumnsIfNeeded: true rewrites the whole header row, false reorders the
        /// existing header columns in place. During imports the box is checked and disabled, so
        /// callers read true.
        /// </summary>
        public bool ReplaceExistingHeaders 
        {
            get
            {
                return this.ReplaceExistingHeadersCheckBox.Checked;
            }
        }

        #region Default Constructor

        /// <summary>
        /// This constructor is used to create a dialog box that allows the user to
        /// select the column headings that are going to be placed in the cells of
        /// a selected worksheet for the purpose of building AF elements in bulk and
        /// exporting AF data in csv as selected column data.
        /// </summary>
        public ColumnSelectionDlg() : base()
        {
            // Falls back to the default PI system and its default database; either may be missing,
            // and then a null database and AFIdentity.None reach the initializer.
            AFDatabase theDatabase = null;
            AFIdentity ident = AFIdentity.None;
            PISystems psList = new PISystems();
            PISystem ps = psList.DefaultPISystem;

            if (ps != null)
            {
                theDatabase = ps.Databases.DefaultDatabase;
                if (theDatabase != null)
                {
                    // The categories identity is asked of a new categories collection built on the
                    // default database, and is used only when a database was found.
                    AFCategoriesCollection categories =
                                           new AFCategoriesCollection(theDatabase);
                    if (categories != null)
                    {
                        ident = AFHelper.GetIdentity((object)categories);
                    }
                }
            }
            // Passes no identity list, so the initializer builds the supported list itself; the
            // dialog is set up for export and the user may change the object type.
            internalInitializeDlg(theDatabase, null, ident, null,
                                   null, false, true);
        }
        #endregion Default Constructor

        #region Constructor
        /// <summary>
        /// This constructor is used to create a dialog box that allows the user to
        /// select the column headings that are going to be placed in the cells of
        /// a selected worksheet for the purpose of building AF elements in bulk and
        /// exporting AF data in csv as selected column data.
        /// </summary>
        /// <param name="theDB">
        /// The database that contains the objects for which the user may build or
        /// export.
        /// </param>
        /// <param name="identities">
        /// A collection of PI AF identities and their associated type qualifier 
        /// objects that are supported by the version of the AFSDK that is available.
        /// </param>
        /// <param name="catIdentity">
        /// The identity to use for the "Categories" object type.  There are several
        /// identities that share the AF object type, "Categories", depending on what
        /// the Categories are being used for.
        /// </param>
        /// <param name="objTemplates">
        /// A collection AF objects for which templates have been selected.
        /// </param>
        /// <param name="objects">
        /// A collection of AF objects.
        /// </param>
        /// <param name="importing">
        /// A value to indicate whether the action being preformed moving data into 
        /// them PI AF Server.
        /// </param>
        /// <param name="allowTypeSelection">
        /// A value to indicate if the type of object can be select by the user or
        /// if it is selected by default and this tool is specific to it.  If this
        /// value is false, this tool is specific to the default object type.
        /// </param>
        internal ColumnSelectionDlg(AFDatabase theDB,
                                  IList<IdentityWrapper> identities,
                                  AFIdentity catIdentity,
                                  IAFList objTemplates, IAFList objects,
                                  bool importing, bool allowTypeSelection)
        {
            // Both constructors end in the same initializer, so every field and control is set up
            // by one path whichever constructor is used.
            internalInitializeDlg(theDB, identities, catIdentity, objTemplates,
                                   objects, importing, allowTypeSelection);
        }
        #endregion Constructor

        #region Private initialization

        /// <summary>
        /// Initializes the dialog box with the specified settings.
        /// </summary>
        /// <param name="theDB">
        /// The database that contains the objects for which the user may build or
        /// export.
        /// </param>
        /// <param name="identities">
        /// A collection of PI AF identities and their associated type qualifier 
        /// objects that are supported by the version of the AFSDK that is available.
        /// </param>
        /// <param name="catIdentity">
        /// The identity to use for the "Categories" object type.  There are several
        /// identities that share the AF object type, "Categories", depending on what
        /// the Categories are being used for.
        /// </param>
        /// <param name="objTemplates">
        /// A collection AF objects for which templates have been selected.
        /// </param>
        /// <param name="objects">
        /// A collection of PI AF objects.
        /// </param>
        /// <param name="importing">
        /// A value to indicate whether the action being preformed moving data into
        /// the PI AF Server.
        /// </param>
        /// <param name="allowTypeSelection">
        /// A value to indicate if the type of object can be select by the user or
        /// if it is selected by default and this tool is specific to it.  If this
        /// value is false, this tool is specific to the default object type.
        /// </param>
        private void internalInitializeDlg(AFDatabase theDB,
                                           IList<IdentityWrapper> identities,
                                           AFIdentity catIdentity,
                                           IAFList objTemplates, IAFList objects,
                                           bool importing, bool allowTypeSelection)
        {
            // Controls must exist before the combo box is filled, because adding items and setting
            // SelectedIndex raise SelectedIndexChanged, which builds the tree.
            InitializeComponent();
            this.SetDefaultRegistryKey();

            // These fields must be assigned before the combo box selection below, because that
            // selection triggers a full tree build that reads db, templates and
            // categoriesIdentity.
            this.db =                   theDB;
            this.templates =            objTemplates;
            this.baseElements =         objects;
            this.categoriesIdentity =   catIdentity;
       
            // With no list supplied, the supported identities come from the database's PI system,
            // or from null when there is no database, which leaves out the event frame entries.
            if (identities == null)
            {
                identities = GetSupportedIdentities(
                                 db != null ? db.PISystem : null);
            }
            if (identities != null)
            {
                // Index 0 is the fallback when nothing was saved, when the saved name matches no
                // entry, or when only one entry exists.
                int lastSavedIndex = 0;
                // The text of the identity last accepted with OK, which the OK handler writes
                // under the same key and value name.
                string savedIdent = UserSettings.GetRegistryString(
                        PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey,
                        PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelSelectedIdentityRegValue,
                        string.Empty);
                int newIndex;
                // Matching is by display text ignoring case; when several entries share the saved
                // text, the last one matched wins because each match overwrites lastSavedIndex.
                foreach (IdentityWrapper ident in identities)
                {
                    newIndex = objectTypeComboBox.Items.Add(ident);
                    // With a single entry the saved name is not consulted at all, and index 0 is
                    // used.
                    if (identities.Count > 1)
                    {
                        if (string.Equals(ident.ToString(), savedIdent,
                                          StringComparison.OrdinalIgnoreCase))
                        {
                            lastSavedIndex = newIndex;
                        }
                    }
                }
                if (objectTypeComboBox.Items.Count > 0)
                {
                    // Setting the index raises SelectedIndexChanged, so the tree for the restored
                    // identity is built here, before the replace option below is set.
                    objectTypeComboBox.SelectedIndex = lastSavedIndex;
                }
                // When type selection is not allowed the combo box is read-only, which fixes the
                // dialog to the restored or first identity.
                objectTypeComboBox.ReadOnly = !allowTypeSelection;
            }
            
            // Both move buttons take their images from the AF small-button image list.
            MoveSelectionUpBtn.ImageList = AFImageList.ImageListSmallButton;
            MoveSelectionUpBtn.ImageIndex = 15;

            MoveSelectionDownBtn.ImageList = AFImageList.ImageListSmallButton;
            MoveSelectionDownBtn.ImageIndex = 14;

            this.importingFromAF = importing;
            // For imports the box is checked and disabled, so ReplaceExistingHeaders reads true;
            // the OK handler neither saves this option nor edits the worksheet in that case.
            if (this.importingFromAF)
            {
                this.ReplaceExistingHeadersCheckBox.Checked = true;
                this.ReplaceExistingHeadersCheckBox.Enabled = false;
            }
            else
            {
                // Otherwise the last saved choice is restored, and when none was saved the box
                // starts checked.
                bool replaceOptionsSelected = UserSettings.GetBool(
                        PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey,
                        PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelReplaceColumnHeadersRegValue, true);
                this.ReplaceExistingHeadersCheckBox.Enabled = true;
                this.ReplaceExistingHeadersCheckBox.Checked = replaceOptionsSelected;
            }
        }
        #endregion Private initialization

        #region Static Helper Methods
        /// <summary>
        /// Gets the sorted list of child registry subkeys for a parent key.
        /// </summary>
        /// <param name="parentRegRelativePath">
        /// The parent registry subkey path, relative to the current user.
        /// </param>
        /// <returns>
        /// A reference to a list of strings representing the sorted list of 
        /// child registry subkeys that exist for a parent key.
        /// </returns>
        static internal List<string> GetSortedChildRegKeys(
                                                  string parentRegRelativePath)
        {
            // Returns null, not an empty list, when the path is empty or the key does not exist
            // under the current user, so callers must test for null before counting.
            List<string> regKeyNames = null;
            if (!string.IsNullOrEmpty(parentRegRelativePath))
            {
                // The relative path is rooted under the common AF UI path in HKEY_CURRENT_USER,
                // the same root UserSettings is given relative paths for.
                string regPath = UserSettings.AFUICommonRegPath + "\\"
                               + parentRegRelativePath;
                RegistryKey parentKey =
                  Registry.CurrentUser.OpenSubKey(regPath);
                if (parentKey != null)
                {
                    // SaveColumnInformation names these subkeys 1, 2, 3 and so on in tree order;
                    // the order this sort produces is the order in which saved groups and columns
                    // are restored.
                    NumericStringComparer<string> numStrCompare =
                        new NumericStringComparer<string>();
                    regKeyNames = UserSettings.GetRegistrySubKeys(parentKey);
                    if (regKeyNames != null && regKeyNames.Count > 0)
                    {
                        regKeyNames.Sort(numStrCompare);
                    }
                    // The key is closed here; only its subkey names leave this method.
                    parentKey.Close();
                }
            }
            return regKeyNames;
        }
        /// <summary>
        /// Gets the identity list that is supported by the sdk.
        /// </summary>
        /// <param name="ps">
        /// The PI System to determine the AFIdentities that are supported.
        /// </param>
        /// <returns>
        /// A list of the supported identities and their type qualifiers.
        /// </returns>
        static internal IList<IdentityWrapper>GetSupportedIdentities(PISystem ps)
        {
            // Builds a fixed list of identity and type-qualifier pairs; one identity can appear
            // several times, for example ElementTemplate once for each object type whose templates
            // it covers.
            List<IdentityWrapper> identities = new List<IdentityWrapper>();

            identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate,
                                               typeof(AFCase)));
            identities.Add(new IdentityWrapper(AFIdentity.AttributeCategory,
                                               typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.ElementCategory,
                                               typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.CategoryEventFrame,
                                               typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.CategoryUOM,
                                               typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.TableCategory,
                                               typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.Element,
                                               typeof(AFElement)));
            identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate,
                                               typeof(AFElement)));
            identities.Add(new IdentityWrapper(AFIdentity.EnumerationSet,
                                               typeof(AFEnumerationSet)));
            // Event frame entries are offered only when a PI system is given and it reports event
            // frame support; a null system leaves them out.
            if (ps != null && ps.Supports(PISystemFeatures.EventFrames)) 
            {
                identities.Add(new IdentityWrapper(AFIdentity.EventFrame,
                                                   typeof(AFEventFrame)));
                identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate,
                                                   typeof(AFEventFrame)));
            }
            identities.Add(new IdentityWrapper(AFIdentity.Model, typeof(AFModel)));
            identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate,
                                               typeof(AFModel)));
            identities.Add(new IdentityWrapper(AFIdentity.ReferenceType,
                                               typeof(AFReferenceType)));
            identities.Add(new IdentityWrapper(AFIdentity.Transfer,
                                               typeof(AFTransfer)));
            identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate,
                                               typeof(AFTransfer)));
            
            identities.Add(new IdentityWrapper(AFIdentity.UOM, typeof(UOMDatabase)));
            identities.Add(new IdentityWrapper(AFIdentity.UOMClass,
                                               typeof(UOMClass)));

            return identities;
        }
        /// <summary>
        /// Gets all the selected columns under this parent node.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node of the selected columns.
        /// </param>
        /// <returns>
        /// A reference to a list of PI AF CSV Columns to indicate those columns
        /// that have been selected so far.
        /// </returns>
        private static IList<AFCsvColumn> GetSelectedColumns(
                                                   ColumnTreeNode parentNode)
        {
            // Returns null for a null parent, and otherwise a list that may be empty.
            List<AFCsvColumn> columnList = null;

            if (parentNode != null)
            {
                columnList = new List<AFCsvColumn>();
                if (columnList != null)
                {
                    // Looks two levels down: checked column nodes directly under the parent, and
                    // checked column nodes under any child that is not itself a column. Such a
                    // non-column child is descended into even when it is unchecked; deeper levels
                    // are never visited.
                    foreach (ColumnTreeNode node in parentNode.Nodes) 
                    {
                        if (node != null)
                        {
                            if (node.Tag is AFCsvColumn)
                            { 
                                if (node.Checked)
                                {
                                    columnList.Add(node.Tag as AFCsvColumn); 
                                }
                            }
                            else if (node.Nodes != null)
                            {
                                foreach (ColumnTreeNode childNode in node.Nodes) 
                                {
                                    if (childNode != null &&
                                        childNode.Tag is AFCsvColumn &&
                                        childNode.Checked)
                                    {
                                      columnList.Add(childNode.Tag as AFCsvColumn);  
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return columnList;
        }
        /// <summary>
        /// Reads the column's information from the registry and sets the states
        /// for its related tree collections.
        /// </summary>
        /// <param name="col">
        /// The column object to extract the applicable information from.
        /// </param>
        /// <param name="regKeyPath">
        /// The path from the current user to the registry key by which the 
        /// column's information is stored.
        /// </param>
        /// <param name="nodeIsMovable">
        /// A value to indicate whether the associated tree collection node
        /// can be moved.
        /// </param>
        /// <param name="nodeIsChecked">
        /// A value to indicate whether the associated tree collection node 
        /// is going to be checked
        /// </param>
        /// <param name="nodeIsExpanded">
        /// A value to indicate whether the associated tree collection node
        /// is to be opened.
        /// </param>
        private static void GetColumnInformation(AFCsvColumn col, 
                                                 string regKeyPath,
                                                 out bool nodeIsMovable, 
                                                 out bool nodeIsChecked,
                                                 out bool nodeIsExpanded)
        {
            // Defaults used when nothing overrides them; nodeIsMovable is not changed anywhere
            // below, so every column read through this method is movable.
            nodeIsMovable = true;
            nodeIsChecked = false;
            nodeIsExpanded = false;

            // The code treats -1 as no saved check state for this column, and then picks a default
            // by column name.
            int checkState = UserSettings.GetInt(
              regKeyPath, PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, -1);
            if (checkState == -1)
            {
                if (col != null)
                {
                    // Without saved state, the unique-ID, version-ID and new-name columns start
                    // unchecked and every other column, or a null column, starts checked.
                    if (string.Equals(col.Name, PIAFBuilder.Properties.NonTranslatable.COL_HDG_UniqueID,
                                      StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(col.Name, PIAFBuilder.Properties.NonTranslatable.COL_HDG_VersionID,
                                      StringComparison.OrdinalIgnoreCase)||
                        string.Equals(col.Name, PIAFBuilder.Properties.NonTranslatable.COL_HDG_NewName,
                                      StringComparison.OrdinalIgnoreCase))
                    {
                        nodeIsChecked = false;
                    }
                    else
                    {
                        nodeIsChecked = true;
                    }
                }
                else
                {
                    nodeIsChecked = true;
                }
            }
            else  
            { 
                // With saved state, only the nodeChecked code counts as checked; nodeNotChecked
                // and someChildrenChecked both give false.
                nodeIsChecked = (checkState == ColumnTreeNode.nodeChecked); 
            }

            // The expanded flag defaults to true when nothing was saved for it.
            nodeIsExpanded = UserSettings.GetBool(
                regKeyPath, PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, true);
        }
        /// <summary>
        /// Removes from the collection of worksheet columns those columns for
        /// which corresponding attributes are being written and stores them in
        /// a list of strings.
        /// </summary>
        /// <param name="colsInWorksheet">
        /// The worksheet column collection.
        /// </param>
        /// <returns>
        /// A reference to a list of strings that represent the headers for 
        /// which corresponding attributes are to be added.
        /// </returns>
        private static List<string> ExtractAttributeColumnNames(
                                           ref List<string> colsInWorksheet)
        {
            // Collects the worksheet headers that ThisAddIn reports as transposed attributes,
            // without their first character, then removes them from the worksheet list so later
            // header matching does not see them.
            List<string> colsToSelect = new List<string>();

            if (colsToSelect != null && colsInWorksheet != null)
            {
                foreach (string col in colsInWorksheet)
                {
                    if (ThisAddIn.HeaderIsTransposedAttribute(col))
                    {
                        // Example: a header "|Flow" adds "Flow" here, and the removal below looks
                        // for "|" plus that name again, that is "|Flow".
                        colsToSelect.Add(col.Substring(1));
                    }
                }
                foreach (string col in colsToSelect)
                {
                    // List.Remove drops only the first exact, case-sensitive match, so a header
                    // repeated in the sheet leaves its later copies in the list.
                    colsInWorksheet.Remove("|" + col);
                }
            }
            return colsToSelect;
        }

        /// <summary>
        /// Removes from the original collection of columns those columns that
        /// are also in the worksheet and places them in the destination list.
        /// Removes from the worksheet collection of columns those columns that
        /// are already represented in the original AF column collection and 
        /// therefore do not need to be added.
        /// </summary>
        /// <param name="sourceList">
        /// The collection for which is to be removed from and items added to
        /// the destination list.
        /// </param>
        /// <param name="colsInWorksheet">
        /// A collection of worksheet column that may or may not be found in
        /// the original collection of columns.
        /// </param>
        /// <param name="destList">
        /// The destination list to add columns to that are found in both
        /// the original AF column collection and the worksheet column
        /// collection.
        /// </param>
        private static void ExtractWorksheetColumns(
                                   ref AFCsvColumns sourceList,
                                   ref List<string> colsInWorksheet,
                                   ref IList<AFCsvColumn> destList)
        {
            // Moves matches from sourceList to destList in worksheet order and drops matched
            // headers from the worksheet list. Example: worksheet [Name, Description, X] with
            // source [Description, Name, Template] gives destList [Name, Description], source
            // [Template] and worksheet [X].
            List<string> colsExtracted = new List<string>();
            foreach(var worksheetCol in colsInWorksheet)
            {
                if (!string.IsNullOrEmpty(worksheetCol))
                {
                    AFCsvColumn foundColumn = null;
                    foreach(var availColumn in sourceList)
                    {
                        // Header matching ignores case, and only the first source column with that
                        // name is taken for each worksheet header.
                        if (availColumn != null && string.Equals(worksheetCol, 
                            availColumn.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            foundColumn = availColumn;
                            destList.Add(availColumn);
                            colsExtracted.Add(worksheetCol);
                            break;
                        }
                    }
                    if (foundColumn != null)
                    {
                        // Removed after the inner loop has ended, so the source collection is not
                        // changed while it is being enumerated.
                        sourceList.Remove(foundColumn);
                        foundColumn = null;
                    }
                }
            }
            
            // Worksheet headers are removed only after the outer loop, since removing from
            // colsInWorksheet inside its own foreach would break the enumeration.
            foreach (string col in colsExtracted)
            {
                if (!string.IsNullOrEmpty(col))
                {
                    colsInWorksheet.Remove(col);
                }
            }
        }
        /// <summary>
        /// Determines whether or not the selected object type is for 
        /// transposing attributes columns.
        /// </summary>
        /// <param name="selectedType">
        /// The selected object type from the object type combo box.
        /// </param>
        /// <param name="childObjType">
        /// The childObjType object type of a group of columns to be added to
        /// the tree collection.
        /// </param>
        /// <returns>
        /// Returns true if transposed attributes are present, otherwise it
        /// returns false.
        /// </returns>
        private static bool ThisIsForTransposedAttributes(
                                   Type selectedType, Type childObjType)
        {
            // True only for AFValue groups when the primary type is an element template, element,
            // model, event frame or transfer; for example (AFElement, AFValue) gives true and
            // (AFCategory, AFValue) gives false.
            return (childObjType == typeof(AFValue) &&
                     (
                      selectedType == typeof(AFElementTemplate) ||
                      selectedType == typeof(AFElement) ||
                      selectedType == typeof(AFModel)||
                      selectedType == typeof(AFEventFrame) ||
                      selectedType == typeof(AFTransfer)
                     )
                   );
        }
        /// <summary>
        /// Arranges the columns based from information from the worksheet
        /// and from the registry.
        /// </summary>
        /// <param name="parentRegKeyPath">
        /// The path to the parent registry key from the current user to
        /// look for registry subkeys from.  The registry subkeys hold
        /// the column information for each child column that is associated 
        /// to the tree collection's parent node.
        /// </param>
        /// <param name="origColList">
        /// The original list of the PI AF CSV Columns for which the 
        /// rearranged lists are to be based up.
        /// </param>
        /// <param name="colsInWorksheet">
        /// A collection of string that holds the worksheet column headers
        /// if any have been selected from the worksheet.
        /// </param>
        /// <param name="arrangedColList">
        /// An output parameter to be populated with the rearranged list of
        /// the PI AF CSV Columns.
        /// </param>
        /// <param name="arrangedRegKeyNames">
        /// An ouput parameter to be populated with the rearranged registry
        /// subkey paths from which to PI AF CSV Column information was 
        /// obtained.
        /// </param>
        /// <param name="colsFoundInWorksheet">
        /// An output parameter to indicate those PI AF CSV Columns for which
        /// there is a corresponding worksheet column.
        /// </param>
        private static void ArrangeColumns(string parentRegKeyPath,
                                           AFCsvColumns origColList,
                                           ref List<string> colsInWorksheet,
                                           out IList<AFCsvColumn> arrangedColList,
                                           out IList<string> arrangedRegKeyNames,
                                           out IList<AFCsvColumn> colsFoundInWorksheet)
        {
            // Orders columns in three passes: worksheet matches in sheet order, then columns with
            // saved registry entries in saved order, then the rest in their incoming order.
            // arrangedRegKeyNames runs alongside, holding a registry path or an empty string;
            // callers read it by position and treat a missing or empty entry as no saved state.
            List<AFCsvColumn> colList = null;
            List<string> regKeyNames = null;
            arrangedColList = null;
            arrangedRegKeyNames = null;
            colsFoundInWorksheet = null;

            if (origColList != null)
            {
                colList = new List<AFCsvColumn>();
                if (colList != null)
                {
                    // arrangedColList refers to the same list as colList, so the worksheet matches
                    // added through it below land in colList too.
                    arrangedColList = colList;

                    // Worksheet matches are moved out of origColList first, so the registry and
                    // remainder passes below cannot place them a second time.
                    if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                    {
                        ExtractWorksheetColumns(ref origColList,
                            ref colsInWorksheet,
                            ref arrangedColList);
                        if (arrangedColList.Count > 0)
                        {
                            // A separate copy is kept so the caller can tell afterwards which
                            // columns were matched to sheet headers, even after more columns are
                            // appended to colList.
                            colsFoundInWorksheet = new List<AFCsvColumn>(
                                                        arrangedColList);
                        }
                    }

                    // Saved child keys for this group in saved order, or null when the group was
                    // never saved or no group path was given.
                    regKeyNames = GetSortedChildRegKeys(
                                                  parentRegKeyPath);
                    if (regKeyNames != null && regKeyNames.Count > 0)
                    {
                        if (colList.Count > 0)
                        {
                            // Each worksheet-matched column claims the saved key whose stored
                            // column name equals its name ignoring case, and that key is dropped
                            // so later passes do not reuse it; a column without a saved key gets
                            // an empty placeholder to keep positions aligned.
                            foreach (AFCsvColumn col in colList)
                            {
                                string foundKeyName = string.Empty;
                                foreach (string regKeyName in regKeyNames)
                                {
                                    if (!string.IsNullOrEmpty(regKeyName))
                                    {
                                        string childRegKeyPath = parentRegKeyPath
                                                               + "\\"
                                                               + regKeyName;
                                        string colName =
                                            UserSettings.GetRegistryString(
                                                childRegKeyPath,
                                                PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue,
                                                string.Empty);
                                        if (string.Equals(col.Name, colName,
                                                          StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames =
                                                    new List<string>();
                                            }
                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(
                                                                childRegKeyPath);
                                                foundKeyName = regKeyName;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (!string.IsNullOrEmpty(foundKeyName))
                                {
                                    regKeyNames.Remove(foundKeyName);
                                }
                                else
                                {
                                    if (arrangedRegKeyNames == null)
                                    {
                                        arrangedRegKeyNames =
                                            new List<string>();
                                    }
                                    if (arrangedRegKeyNames != null)
                                    {
                                        arrangedRegKeyNames.Add(String.Empty);
                                    }
                                }
                            }
                        }
                        // The keys left over restore the user's saved order for columns that are
                        // not in the sheet; a key whose stored name matches no remaining column is
                        // skipped.
                        foreach (string regKeyName in regKeyNames)
                        {
                            if (!string.IsNullOrEmpty(regKeyName))
                            {
                                string childRegKeyPath =
                                        parentRegKeyPath + "\\" + regKeyName;
                                string colName =
                                    UserSettings.GetRegistryString(
                                        childRegKeyPath,
                                        PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue,
                                        string.Empty);
                                if (!string.IsNullOrEmpty(colName))
                                {
                                    foreach (AFCsvColumn col in origColList)
                                    {
                                        // The Contains test keeps a column that is already placed
                                        // from being added again.
                                        if (!colList.Contains(col) &&
                                            string.Equals(colName, col.Name,
                                                         StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames =
                                                    new List<string>();
                                            }
                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(
                                                                childRegKeyPath);
                                            }
                                            colList.Add(col);
                                            // The break right after this removal ends the
                                            // enumeration of origColList before it is read again
                                            // in its changed state.
                                            origColList.Remove(col);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Columns with neither a sheet header nor a saved key go last, in their
                    // incoming order, each paired with an empty placeholder key.
                    if (origColList.Count > 0)
                    {
                        if (arrangedRegKeyNames == null)
                        {
                            arrangedRegKeyNames = new List<string>();
                        }
                        foreach (AFCsvColumn col in origColList)
                        {
                            colList.Add(col);
                            if (arrangedRegKeyNames != null)
                            {
                                arrangedRegKeyNames.Add(string.Empty);
                            }
                        }
                    }
                }
                else
                {
                    arrangedColList = origColList;
                }
            }
        }
        #endregion Static Helper Methods

        #region Internal Methods
        /// <summary>
        /// Gets the list of column information for columns that are 
        /// associated to tree nodes that are checked.  This method
        /// recursively traverses the tree nodes to gather all the
        /// information.
        /// </summary>
        /// <param name="nodeColl">
        /// The parent tree node from which to start traversing.  If
        /// the parameter is null, the list of parent tree nodes from
        /// the tree view is used for traversal.
        /// </param>
        /// <returns>
        /// A reference to a list of PI AF CSV Columns that represent
        /// those columns with corresponding checked tree nodes.  If
        /// no columns are checked, an empty list is returned.
        /// </returns>
        internal IList<AFCsvColumn> GetImportColumnInfo(TreeNodeCollection nodeColl)
        {
            //This method must work the reverse of SaveColumnInformation so 
            //that added columns can be retreived in precisely the same way.
            List<AFCsvColumn> columns = new List<AFCsvColumn>();
            if (columns != null)
            {
                // A null collection means start from the tree's top-level nodes; the recursive
                // calls below pass each node's children.
                if (nodeColl == null)
                {
                    nodeColl = this.desiredColumnsTreeView.Nodes;
                }
                if (nodeColl != null)
                {
                    // Depth-first walk, so a checked column is added before the columns beneath
                    // it, and the result follows the tree from top to bottom;
                    // RearrangeColumnsIfNeeded uses this order as the worksheet column order.
                    // Children are visited even under an unchecked node.
                    foreach (ColumnTreeNode node in nodeColl) 
                    {
                        if (node != null)
                        {
                            if (node.Checked && node.Tag is AFCsvColumn)
                            {
                                AFCsvColumn col = node.Tag as AFCsvColumn;
                                if (col != null)
                                {
                                    // A column whose ToString is empty is skipped;
                                    // RearrangeColumnsIfNeeded writes ToString as the header text.
                                    string colName = col.ToString();
                                    if (!string.IsNullOrEmpty(colName) && 
                                        !columns.Contains(col))
                                    {
                                        columns.Add(col);
                                    }
                                }
                            }
                            // Child results are merged after the node itself, and an entry that
                            // Contains already finds in the list is not added twice.
                            if (node.Nodes != null)
                            {
                                IList<AFCsvColumn> childCols =
                                                   GetImportColumnInfo(node.Nodes);
                                if (childCols != null)
                                {
                                    foreach (AFCsvColumn childCol in childCols)
                                    {
                                        if (childCol != null &&
                                            !columns.Contains(childCol))
                                        {
                                            columns.Add(childCol);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return columns;
        }

        /// <summary>
        /// Gets the list of AF object types for which a column is 
        /// associated to tree nodes that are checked.  This method
        /// recursively traverses the tree nodes to gather all the
        /// information.
        /// </summary>
        /// <param name="nodeColl">
        /// The parent tree node from which to start traversing.  If
        /// the parameter is null, the list of parent tree nodes from
        /// the tree view is used for traversal.
        /// </param>
        /// <returns>
        /// A reference to a list of AF object types representing
        /// those AF object types with corresponding checked tree nodes.  
        /// If no columns are checked, an empty list is returned.
        /// </returns>
        internal IList<Type> GetImportTypes(TreeNodeCollection nodeColl)
        {
            // This method must work the reverse of SaveColumnInformation so 
            // that added columns can be retreived in precisely the same way.
            List<Type> types = new List<Type>();
            // Collects the distinct AF types behind checked nodes in order of first appearance on
            // a depth-first walk: a group node contributes its tagged Type, and a column node
            // contributes its ObjType.
            if (types != null)
            {
                if (nodeColl == null)
                {
                    nodeColl = this.desiredColumnsTreeView.Nodes;
                }
                if (nodeColl != null)
                {
                    foreach (ColumnTreeNode node in nodeColl)
                    {
                        if (node != null)
                        {
                            if (node.Checked)
                            {
                                if (node.Tag is Type)
                                {
                                    Type t = node.Tag as Type;
                                    if (!types.Contains(t))
                                    {
                                        types.Add(t);
                                    }
                                }
                                else if (node.Tag is AFCsvColumn)
                                {
                                    AFCsvColumn col = node.Tag as AFCsvColumn;
                                    if (col != null && !types.Contains(col.ObjType))
                                    {
                                        types.Add(col.ObjType);
                                    }
                                }
                            }
                            // Children are walked whether or not this node is checked, so a
                            // checked column under an unchecked group still adds its type.
                            if (node.Nodes != null)
                            {
                                IList<Type> childCols = GetImportTypes(node.Nodes);
                                if (childCols != null)
                                {
                                    foreach (Type childType in childCols)
                                    {
                                        if (!types.Contains(childType))
                                        {
                                            types.Add(childType);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return types;
        }
        /// <summary>
        /// Gets the list of columns that have been selected through the tree
        /// collection.
        /// </summary>
        /// <returns>
        /// A reference to a list of PI AF CSV Columns that have been selected
        /// through the tree collection.  An empty list is returned if
        /// no columns are selected.
        /// </returns>
        internal IList<AFCsvColumn> GetSelectedColumns()
        {
            // Unlike GetImportColumnInfo, this looks only two levels below each top-level node,
            // through the static overload, and does not drop duplicate entries.
            List<AFCsvColumn> columns = new List<AFCsvColumn>();
            if (columns != null)
            {
                foreach (ColumnTreeNode parentNode in 
                         this.desiredColumnsTreeView.Nodes)
                {
                    if (parentNode != null)
                    {
                        IList<AFCsvColumn> childCols =
                                     GetSelectedColumns(parentNode);
                        if (childCols != null && childCols.Count > 0)
                        {
                            columns.AddRange(childCols);
                        }
                    }
                }
            }
            return columns;
        }
        /// <summary>
        /// Gets the item in the object type combo box that is currently
        /// selected.
        /// </summary>
        /// <returns>
        /// A reference to the IdentityWrapper object that is selected.
        /// If there is no selected item, null is returned.
        /// </returns>
        internal IdentityWrapper GetSelectedIdentity()
        {
            // Null when nothing is selected or when the selected item is not an IdentityWrapper.
            IdentityWrapper ident =
                          this.objectTypeComboBox.SelectedItem as IdentityWrapper;
            return ident;
        }
        /// <summary>
        /// Returns the string representation of the identity object 
        /// that is contained in the <see cref="IdentityWrapper">IdentityWrapper</see>
        /// instance.
        /// </summary>
        /// <returns>
        /// Returns an empty string if the IdentityWrapper instance isnull.  
        ///  Otherwise the string value for the Identity is returned.
        /// </returns>
        internal string GetSelectedIdentityString()
        {
            // The returned text names the per-identity registry subkey used by saving, restoring
            // and Reset, so entries whose text is the same share one set of saved settings.
            IdentityWrapper ident =
                          this.objectTypeComboBox.SelectedItem as IdentityWrapper;
            if (ident != null)
            {
                return ident.ToString();
            }
            return string.Empty;
        }
        #endregion

        #region Private Event Delegates
        /// <summary>
        /// This event delegate is raised by the object type combo box whenever
        /// the user has selected a different item to represent the selected
        /// object tree collection.  It is also called when the tool is loaded
        /// in order to populate the tree collection used to represent the
        /// columns, headers and worksheet positions.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void objectTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Not forced, so reselecting the identity and qualifier already shown keeps the
            // current tree and any unsaved edits.
            UpdateColumnHeadings(false);
        }

        /// <summary>
        /// This event delegate is raised by this form when tree collection
        /// has been selected by the user.  It is used to populate the 
        /// description text box of the PI AF CSV Column that has been
        /// selected.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void desiredColumnsTreeView_AfterSelect(object sender,
                                                        TreeViewEventArgs e)
        {
            // Skipped while a move is in progress; the move handlers set ignoreSelection around
            // the remove and insert and then select the node again.
            if (e != null && e.Node != null && !this.ignoreSelection)
            {
                ColumnTreeNode colNode = e.Node as ColumnTreeNode;
                if (colNode != null)
                {
                    AFCsvColumn csv = colNode.Tag as AFCsvColumn;
                    if (csv != null)
                    {
                        // Column nodes show their column's description, while type groups and the
                        // required and transposed groups show their tooltip text instead.
                        this.selectedColDescTextBox.Text = csv.Description;
                    }
                    else if (colNode.Tag is Type || 
                             colNode.Equals(requiredColumnsGroupNode) ||
                             colNode.Equals(attrColumnsGroupNode))
                    { 
                        this.selectedColDescTextBox.Text = e.Node.ToolTipText;
                    }

                    // A move button is enabled only when both the selected node and its neighbour
                    // on that side are movable, so fixed nodes such as the required group keep
                    // their place and nothing moves past them. The same variable is reused for the
                    // next sibling below.
                    ColumnTreeNode prevNode =
                          colNode.PrevNode as ColumnTreeNode;
                    this.MoveSelectionUpBtn.Enabled = (colNode.IsMovable &&
                                                      prevNode != null &&
                                                      prevNode.IsMovable);
                    prevNode = colNode.NextNode as ColumnTreeNode;
                    this.MoveSelectionDownBtn.Enabled = (colNode.IsMovable &&
                                                         prevNode != null &&
                                                         prevNode.IsMovable);
                }
            }
        }
        
        /// <summary>
        /// This event delegate is raised by the desired columns tree collection
        /// whenever the node has been checked.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void desiredColumnsTreeView_AfterCheck(object sender,
                                                       TreeViewEventArgs e)
        {
            if (e != null)
            {
                ColumnTreeNode colNode = e.Node as ColumnTreeNode;
                if (colNode != null)
                { 
                    bool isChecked = colNode.Checked;
                    bool saveRecursiveOption = false;
                    // Checking a child also checks its parent, with cascading turned off for that
                    // call so the parent's other children keep their states; the parent's own
                    // AfterCheck repeats this up the tree.
                    if (isChecked)
                    {
                        // A click in the tree sets the base TreeNode.Checked, bypassing
                        // ColumnTreeNode's hiding Checked property, so the handler copies the
                        // state into CheckState here; SaveColumnInformation writes CheckState.
                        colNode.CheckState = ColumnTreeNode.nodeChecked;

                        ColumnTreeNode parentNode = 
                                       colNode.Parent as ColumnTreeNode;
                        if (parentNode != null && !parentNode.Checked)
                        {
                            saveRecursiveOption = recursiveSelection;
                            recursiveSelection = false;
                            parentNode.Checked = true;
                            recursiveSelection = saveRecursiveOption;
                        }
                    }
                    else
                    { 
                        colNode.CheckState = ColumnTreeNode.nodeNotChecked;
                    }
                    // Cascades to direct children only; deeper levels follow through the
                    // AfterCheck that each child's change raises.
                    if (recursiveSelection)
                    {
                        checkChildNodes(colNode, isChecked);
                    }
                    // The primary type's group cannot stay unchecked and is checked again at once.
                    // PreviouslyChecked alternates the result: starting true, the first uncheck
                    // ends with the group and all columns checked, because the recheck cascades;
                    // the next uncheck turns cascading off, so the group ends checked with its
                    // columns cleared.
                    if (colNode.IsPrimarySelectedType && !isChecked)
                    {
                        saveRecursiveOption = recursiveSelection;
                        if (!colNode.PreviouslyChecked)
                        {
                            recursiveSelection = false;
                            colNode.PreviouslyChecked = true;
                        }
                        else
                        {
                            colNode.PreviouslyChecked = false;
                        }
                        colNode.Checked = true;
                        recursiveSelection = saveRecursiveOption;
                        // The count is refreshed here only when updateColumnCount allows it; bulk
                        // callers clear the flag and recount once themselves.
                        if (updateColumnCount)
                        {
                            UpdateSelectionCounts();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This event delegate is raised by the desired columns tree collection
        /// before the tree node is checked.  It is used to prevent
        /// groups of nodes from being checked such as the required
        /// nodes, the custom attribute nodes, etc.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void desiredColumnsTreeView_BeforeCheck(object sender,
                                                        TreeViewCancelEventArgs e)
        {
            // While initializing, every check change is allowed; afterwards a node whose CanCheck
            // is false refuses any change, including changes made by code such as Select All.
            if (e.Node != null && !this.initializing)
            {
                ColumnTreeNode colNode = e.Node as ColumnTreeNode;
                if (colNode != null)
                {
                    e.Cancel = !colNode.CanCheck;
                }
            }
        }

        /// <summary>
        /// This event delegate is raised by this form whenever the user has
        /// selected the "Move\nSelection\nUp" button.  It used to bump up
        /// the selected columns in the tree collection in order to adjust
        /// its location in relation to the worksheet.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void MoveSelectionUpBtn_Click(object sender, EventArgs e)
        {
            // Moves the node one place up within its own sibling list by detaching it and
            // reinserting it at the previous sibling's index; for example a node at index 3 goes
            // to 2 and the former index-2 node shifts to 3.
            ColumnTreeNode colNode =
                desiredColumnsTreeView.SelectedNode as ColumnTreeNode;
            if (colNode != null && colNode.PrevNode != null)
            {
                // The expanded state is saved before the node is detached and reapplied after it
                // is reinserted.
                bool saveExpandState = colNode.IsExpanded;

                int insertIndex = colNode.PrevNode.Index;
                if (insertIndex >= 0)
                {
                    TreeNodeCollection nodeCollection = null;
                    if (colNode.Level == 0)
                    {
                        nodeCollection = this.desiredColumnsTreeView.Nodes;
                    }
                    else if (colNode.Parent != null)
                    {
                        nodeCollection = colNode.Parent.Nodes;
                    }
                    if (nodeCollection != null)
                    {
                        // ignoreSelection keeps AfterSelect quiet while the node is detached and
                        // reattached; the SelectedNode assignment below then runs AfterSelect once
                        // to refresh the description and both buttons.
                        this.ignoreSelection = true;
                        nodeCollection.Remove(colNode);
                        nodeCollection.Insert(insertIndex, colNode);
                        if (saveExpandState)
                        {
                            colNode.Expand();
                        }
                        this.ignoreSelection = false;
                        if (!colNode.IsVisible)
                        {
                            colNode.EnsureVisible();
                        }
                        this.desiredColumnsTreeView.SelectedNode = colNode;
                        // When the node has reached the top of the movable range, AfterSelect has
                        // just disabled this button, so focus is handed to the tree instead of
                        // staying on a disabled control.
                        if (!this.MoveSelectionUpBtn.Enabled)
                        {
                            this.desiredColumnsTreeView.Select();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This event delegate is raised by this form whenever the user has
        /// selected the "Move\nSelection\nDown" button.  It used to bump down
        /// the selected columns in the tree collection in order to adjust
        /// its location in relation to the worksheet.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void MoveSelectionDownBtn_Click(object sender, EventArgs e)
        {
            ColumnTreeNode colNode = 
                            this.desiredColumnsTreeView.SelectedNode as
                                                           ColumnTreeNode;
            if (colNode != null && colNode.NextNode != null)
            {
                bool saveExpandState = colNode.IsExpanded;

                // The next sibling's index is where the node should end up: after the removal that
                // sibling shifts down by one, so inserting at its old index puts the node right
                // after it. Example: node at 2, next at 3; removing leaves the next at 2, and
                // inserting at 3 places the node after it.
                int insertIndex = colNode.NextNode.Index;
                if (insertIndex >= 0)
                {
                    TreeNodeCollection nodeCollection = null;
                    if (colNode.Level == 0)
                    {
                        nodeCollection = this.desiredColumnsTreeView.Nodes;
                    }
                    else if (colNode.Parent != null)
                    {
                        nodeCollection = colNode.Parent.Nodes;
                    }
                    if (nodeCollection != null)
                    {
                        this.ignoreSelection = true;
                        nodeCollection.Remove(colNode);
                        nodeCollection.Insert(insertIndex, colNode);
                        if (saveExpandState)
                        {
                            colNode.Expand();
                        }
                        this.ignoreSelection = false;
                        if (!colNode.IsVisible)
                        {
                            colNode.EnsureVisible();
                        }
                        this.desiredColumnsTreeView.SelectedNode = colNode;
                        // When the node has reached the bottom of the movable range, AfterSelect
                        // has disabled this button, so focus returns to the tree.
                        if (!this.MoveSelectionDownBtn.Enabled)
                        {
                            this.desiredColumnsTreeView.Select();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This event delegate is raised by this form whenever the user has
        /// selected the "Add\nAttributes\nColumns" button.  It used to simplify the
        /// process for adding attributes to elements, event frames,
        /// element templates, or event frame templates.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void AddAttributeColsBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // Counting is suspended while nodes are rebuilt and restored in finally; the
                // single UpdateSelectionCounts call below sees the finished tree.
                updateColumnCount = false;
                // The names already in the transposed group go to the picker by reference; the
                // list that comes back replaces the group's children.
                StringList attrNames = GetAttributeColumnNames();
                if (attrNames != null)
                {
                    AFBaseElement firstElement = null;
                    if (this.baseElements != null && 
                        this.baseElements.Count > 0)
                    {
                        firstElement = 
                          this.baseElements[0] as AFBaseElement;
                    }
                    AFElementTemplate template = null;
                    // A selected template is preferred; otherwise the first object's own template
                    // is used, and with neither the picker gets null.
                    if (this.templates != null && this.templates.Count > 0)
                    {
                        template = this.templates[0] as AFElementTemplate;
                    }
                    else if (firstElement != null && 
                             firstElement.Template != null)
                    {
                        template = firstElement.Template;
                    }

                    this.instanceTypes = new List<Type>();
                    this.instanceTypes.Add(this.selectedTypeQual);

                    // Results are applied only when the picker returns true; otherwise the tree is
                    // left as it was, and the count is refreshed either way.
                    if (AFOperations.ShowSelectAttributeTemplatesDialog(null,
                        this.db, ref attrNames, this.templates, this.baseElements,
                        this.instanceTypes, template, firstElement))
                    {
                        if (attrNames.Count > 0)
                        {
                            // A non-empty result rebuilds the transposed group's children as
                            // movable, checked and expanded; a newly made group is placed after
                            // the last movable top-level node. Unchecking the plain attributes
                            // group then cascades to its columns through AfterCheck.
                            AddAttributeColsToTree(attrNames, null, null,
                                                   true, true, true, true);
                            if (attributesGroupNode != null)
                            {
                                attributesGroupNode.Checked = false;
                            }
                        }
                        else if (attrColumnsGroupNode != null)
                        {
                            // An empty result removes the transposed group from the tree
                            // altogether, and the field is cleared so the next add creates a new
                            // group.
                            desiredColumnsTreeView.Nodes.Remove(attrColumnsGroupNode);
                            attrColumnsGroupNode = null;
                        }
                    }
                    UpdateSelectionCounts();
                }
            }
            finally
            {
                updateColumnCount = true;
            }
        }

        /// <summary>
        /// This event delegate is raised by this form whenever the user has
        /// selected the "OK" button.  It used to indicate to the system that 
        /// the user's processing of the dialog box is considered acceptable 
        /// and that the changes made by the user should be stored in the system.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void colSelectOKBtn_Click(object sender, EventArgs e)
        {
            // With no identity selected nothing is saved and the worksheet is not touched; the
            // form still closes with OK through the button's DialogResult.
            string selectedIdentityString = GetSelectedIdentityString();
            if (!string.IsNullOrEmpty(selectedIdentityString))
            {
                UserSettings.SaveRegistryString(
                       PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey,
                       PIAFBuilder.Properties.NonTranslatable.
                                                      LABEL_ExcelSelectedIdentityRegValue,
                       selectedIdentityString);

                string selectedIdentityHdgRegKeyPath =
                PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\"
                                                      + selectedIdentityString;

                // The identity's whole subkey is deleted before writing, so numbered keys left
                // from an earlier, longer tree cannot outlive the new numbering.
                UserSettings.DeleteKey(selectedIdentityHdgRegKeyPath);

                string regKeyPath = selectedIdentityHdgRegKeyPath;
                // An empty value name addresses the key's default value, which receives a
                // description of the key.
                string nameValue = "";

                UserSettings.SaveRegistryString(
                    regKeyPath,
                    nameValue,
                    string.Format(CultureInfo.InvariantCulture,
                                  PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersDesc,
                                  selectedIdentityString));

                // Writes every node recursively in tree order; ArrangeTypes, ArrangeColumns,
                // AddRequiredColsToTree and AddAttributeColsToTree read this layout back on the
                // next build.
                SaveColumnInformation(selectedIdentityHdgRegKeyPath,
                                      desiredColumnsTreeView.Nodes);
                // Imports neither store the replace option nor edit the worksheet.
                if (!this.importingFromAF)
                {
                    UserSettings.SaveBool(
                        PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey,
                        PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelReplaceColumnHeadersRegValue,
                        this.ReplaceExistingHeadersCheckBox.Checked);
                    // Runs while the dialog is still open, with the wait cursor on this form and
                    // screen updating suspended in the sheet.
                    RearrangeColumnsIfNeeded();
                }
            }
        }
        /// <summary>
        /// This event delegate is raised by this form whenever the user has
        /// selected the "Clear All" button.  It is used to uncheck all the
        /// columns in the tree.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void clearAllBtn_Click(object sender, EventArgs e)
        {
            // Unchecks every checkable top-level node; the primary group then ends checked with
            // its columns cleared, and the required group is skipped because its CanCheck is
            // false.
            selectDeselectAllColumns(false);
        }

        /// <summary>
        /// This event delegate is raised by this form whenever the user has
        /// selected the "Select All" button.  It is used to check all the
        /// columns in the tree.
        /// </summary>
        /// <param name="sender">
        /// The object responsible for raising the event.
        /// </param>
        /// <param name="e">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        private void selectAllBtn_Click(object sender, EventArgs e)
        {
            // Checks every checkable top-level group and, through the AfterCheck cascade, all of
            // their columns.
            selectDeselectAllColumns(true);
        }

        /// <summary>
        /// Deletes the saved tree of the current identity and forces a rebuild, so groups and
        /// columns return to sheet-driven and default order with default check states; the stored
        /// last-identity choice sits on the parent key and is kept.
        /// </summary>
        private void ResetBtn_Click(object sender, EventArgs e)
        {
            string selectedIdentityString = GetSelectedIdentityString();
            if (!string.IsNullOrEmpty(selectedIdentityString))
            {
                string selectedIdentityHdgRegKeyPath =
               PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\"
                                                       + selectedIdentityString;
                UserSettings.DeleteKey(selectedIdentityHdgRegKeyPath);
                UpdateColumnHeadings(true);
            }
        }

        /// <summary>
        /// This event delegate is raised by this form whenever the user has
        /// selected the "Help" button.  It used to provide guidance to the
        /// user as to how to use this form.
        /// </summary>
        /// <param name="hevent">
        /// The arguments from the designated event argument class for the event.
        /// </param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"),
                                 "93194.htm");
            // Marks the event handled so the default help handling does not run as well.
            if (hevent != null)
            {
                hevent.Handled = true;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the display texts of the transposed group's children, or an empty list when that
        /// group does not exist.
        /// </summary>
        private StringList GetAttributeColumnNames()
        {            
            StringList attrNames = new StringList();
            if (attrNames != null && attrColumnsGroupNode != null)
            {
                foreach (ColumnTreeNode node in attrColumnsGroupNode.Nodes)
                {
                    if (node != null)
                    {
                        attrNames.Add(node.Text);
                    }
                }
            }
            return attrNames;
        }
        /// <summary>
        /// Checks the child tree collection nodes of the parent node that has
        /// been selected by the user.
        /// </summary>
        /// <param name="parentNode">
        /// The parent tree collection node for which the state of the two
        /// collections are to be updated.
        /// </param>
        /// <param name="checkNodes">
        /// A value to determine whether the child nodes are to be checked
        /// or not checked.
        /// </param>
        private void checkChildNodes(ColumnTreeNode parentNode, bool checkNodes)
        {
            // Suppresses counting while each direct child is set; each set raises AfterCheck,
            // which cascades further down. It then restores the caller's flag and counts once if
            // that flag allows it.
            if (parentNode != null)
            {
                bool savedColumnCountOption = updateColumnCount;
                updateColumnCount = false;

                foreach (ColumnTreeNode childNode in parentNode.Nodes)
                {
                    if (childNode != null)
                    {
                        childNode.Checked = checkNodes;
                    }
                }

                updateColumnCount = savedColumnCountOption;
                if (updateColumnCount)
                {
                    UpdateSelectionCounts();
                }
            }
        }

        /// <summary>
        /// Updates the column selection counts to reflect the information
        /// present in the tree collection.
        /// </summary>
        private void UpdateSelectionCounts()
        {
            // primaryCount counts checked top-level groups tagged with a Type, leaving out the
            // required and transposed groups; secondaryCount counts checked direct children of
            // every top-level node, required columns included. Example: three required columns,
            // plus one checked group with four of six columns checked, gives 1 and 7.
            int primaryCount = 0;
            int secondaryCount = 0;

            foreach (ColumnTreeNode parentNode in
                     this.desiredColumnsTreeView.Nodes)
            {
                if (parentNode != null)
                {
                    if (parentNode.Checked && parentNode.Tag is Type &&
                        !parentNode.Equals(attrColumnsGroupNode) && 
                        !parentNode.Equals(requiredColumnsGroupNode))
                    {
                        primaryCount++;
                    }
                    foreach (ColumnTreeNode childNode in parentNode.Nodes)
                    {
                        if (childNode != null && childNode.Checked)
                        {
                            secondaryCount++;
                        }
                    }
                }
            }
            numColsSelectedLabel.Text = string.Format(CultureInfo.CurrentCulture, 
                PIAFBuilder.Properties.Resources.LABEL_SelectionCounts, primaryCount, secondaryCount);
        }

        /// <summary>
        /// Refreshes the contents of the tree view control that represents
        /// the column headings and their associated information such as
        /// visible, width, key header, expanded, etc based upon the type
        /// of object that is selected.
        /// </summary>
        /// <param name="forceUpdate">
        /// A value to indicate whether or not to force the system to use the
        /// registry when re-creating the column headings or not.
        /// </param>
        private void UpdateColumnHeadings(bool forceUpdate)
        {
            // Rebuilds the whole tree for the selected identity: maps it to a primary type,
            // fetches the CSV columns, reads the sheet's header row, adds the required group, then
            // adds one optional group per type in the order ArrangeTypes produces.
            IdentityWrapper ident = 
                objectTypeComboBox.SelectedItem as IdentityWrapper;

            if (ident != null)
            {
                try
                {
                    // Layout is suspended and counting disabled for the rebuild; finally restores
                    // both even when the column query or the worksheet access throws.
                    this.SuspendLayout();
                    updateColumnCount = false;

                    AFIdentity ident1 = ident.BaseIdentity;
                    Type identQualifier = ident.TypeQualifier;
 
                    // Rebuilds only on force or when identity or qualifier changed; the combo can
                    // hold one identity with several qualifiers, such as ElementTemplate for
                    // AFElement and for AFEventFrame.
                    if (forceUpdate || (this.selectedIdentity != ident1) ||
                                       (this.selectedTypeQual != identQualifier))
                    {
                        this.selectedIdentity = ident1;
                        this.selectedTypeQual = identQualifier;
                        // Every group reference is reset together with the tree, since
                        // AddAttributeColsToTree and the handlers test them for null.
                        desiredColumnsTreeView.Nodes.Clear();
                        attrColumnsGroupNode = null;
                        attributesGroupNode = null;
                        requiredColumnsGroupNode = null;
                        bool saveExpandedState = false;
                        bool recursiveExpansion = false;

                        // Maps the identity to the primary AF type. saveExpandedState marks the
                        // identities that get the Add Attributes button, and recursiveExpansion
                        // allows columns to load, so an identity matching no case, and not the
                        // categories identity, leaves the tree empty.
                        switch (ident1)
                        {
                            case AFIdentity.Attribute:
                                this.selectedObjType = typeof(AFAttribute);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.AttributeTemplate:
                                this.selectedObjType = typeof(AFAttributeTemplate);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.Category:
                            case AFIdentity.AttributeCategory:
                            case AFIdentity.ElementCategory:
                            case AFIdentity.CategoryEventFrame:
                            case AFIdentity.CategoryUOM:
                            case AFIdentity.TableCategory:
                            case AFIdentity.ReferenceTypeCategory:
                            case AFIdentity.CategoryAnyModelSupport:
                            case AFIdentity.AnalysisCategory:
                            case AFIdentity.CategoryNotificationContact:
                            case AFIdentity.CategoryNotificationTemplate:
                                this.selectedObjType = typeof(AFCategory);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.Element:
                                saveExpandedState = true;
                                this.selectedObjType = typeof(AFElement);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.ElementTemplate:
                                saveExpandedState = true;
                                this.selectedObjType = typeof(AFElementTemplate);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.EnumerationSet:
                                this.selectedObjType = typeof(AFEnumerationSet);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.EventFrame:
                                saveExpandedState = true;
                                this.selectedObjType = typeof(AFEventFrame);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.Model:
                                saveExpandedState = true;
                                this.selectedObjType = typeof(AFModel);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.ReferenceType:
                                this.selectedObjType = typeof(AFReferenceType);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.Transfer:
                                saveExpandedState = true;
                                this.selectedObjType = typeof(AFTransfer);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.UOMClass:
                                this.selectedObjType = typeof(UOMClass);
                                recursiveExpansion = true;
                                break;
                            case AFIdentity.UOM:
                                this.selectedObjType = typeof(UOMDatabase);
                                recursiveExpansion = true;
                                break;
                            default:
                                // Only the identity passed in as the categories identity reaches
                                // AFCategory through this branch, and only when that identity is
                                // not AFIdentity.None.
                                if (ident1 == categoriesIdentity &&
                                    categoriesIdentity != AFIdentity.None)
                                {
                                    this.selectedObjType = typeof(AFCategory);
                                    recursiveExpansion = true;
                                }
                                break;
                        }
                        AFCsvColumns columns = null;
                        if (recursiveExpansion && this.db != null && 
                            this.db.PISystem != null)
                        {
                            // Element templates qualified by something other than AFElement or
                            // AFModel, such as AFEventFrame or AFTransfer, get only template,
                            // qualifier, extended-property and attribute-template columns, plus
                            // ports for transfers; the other two qualifiers get the full column
                            // set.
                            if (ident1 == AFIdentity.ElementTemplate &&
                                (this.selectedTypeQual != typeof(AFElement) &&
                                 this.selectedTypeQual != typeof(AFModel)))
                            {
                                List<Type> allowedTypes = new List<Type>();
                                if (allowedTypes != null)
                                {
                                    allowedTypes.Add(typeof(AFElementTemplate));
                                    allowedTypes.Add(this.selectedTypeQual);
                                    allowedTypes.Add(typeof(IDictionary));
                                    allowedTypes.Add(typeof(AFAttributeTemplate));
                                    if (this.selectedTypeQual == typeof(AFTransfer))
                                    {
                                        allowedTypes.Add(typeof(AFPort));
                                    }
                                    columns = this.db.PISystem.GetCsvColumns(
                                                         this.selectedObjType,
                                                         allowedTypes);
                                }
                            }
                            else
                            {
                                columns = this.db.PISystem.GetCsvColumns(
                                                           this.selectedObjType);
                            }
                        }
                        if (columns != null)
                        {
                            // Enabled for element, element template, event frame, model and
                            // transfer identities, and disabled for the rest whenever columns were
                            // found.
                            AddAttributeColsBtn.Enabled = saveExpandedState;
                            bool atLeastOneColSpecified = false;

                            // Reads the first-row headers of the active sheet up to its last used
                            // column; with no add-in or an empty sheet the list stays empty.
                            List<string> colsInWorksheet = new List<string>();
                            if (Globals.ThisAddIn != null)
                            {
                                int lastUsedCol =
                                    ThisAddIn.GetUsedColumnCount(
                                    Globals.ThisAddIn.ActiveWorksheet);
                                if (lastUsedCol > 0)
                                {
                                    ThisAddIn.GetCellValues(null, 1, 
                                                lastUsedCol, colsInWorksheet);
                                }
                            }
                            // When the sheet already has headers, they decide which optional
                            // columns start checked, overriding saved check states.
                            atLeastOneColSpecified = (colsInWorksheet != null &&
                                                    colsInWorksheet.Count > 0);
                                                    
                            // Required columns go first and take their headers out of
                            // colsInWorksheet, so the later passes match only the remaining
                            // headers.
                            AddRequiredColsToTree(this.selectedObjType, columns,
                                                  ref colsInWorksheet);
                            IList<Type> types = null;
                            IList<string> descriptions = null;
                            // descriptions receives the arranged registry key paths from
                            // ArrangeTypes; each is passed on as that group's registry path, and
                            // an empty one means no saved state.
                            ArrangeTypes(columns, colsInWorksheet,
                                         out types, out descriptions);

                            if (types != null)
                            {
                                AFCsvColumns colsFoundInWorksheet = null;
                                AFCsvColumns remainingCols = null;

                                // tmpCols holds the primary type's columns and is passed as the
                                // duplicates to strip from every other group, so a column shared
                                // with the primary type appears only under the primary group.
                                AFCsvColumns tmpCols = new AFCsvColumns();
                                if (tmpCols != null)
                                {
                                    tmpCols.AddRange(
                                        columns.FindCsvColumnsByType(
                                                    this.selectedObjType));
                                }
                                for (int i = 0; i < types.Count; i++)
                                {
                                    string node1Desc = null;
                                    if (descriptions != null && i < descriptions.Count)
                                    {
                                        node1Desc = descriptions[i];
                                    }
                                    Type node1 = types[i];
                                    if (node1 != selectedObjType)
                                    {
                                        remainingCols = tmpCols;
                                    }
                                    else 
                                    {
                                        remainingCols = null;
                                    }

                                    // colsFoundInWorksheet holds every column of this type as
                                    // FindCsvColumnsByType returns it; the group builder sorts out
                                    // which of them match the sheet.
                                    colsFoundInWorksheet = 
                                        columns.FindCsvColumnsByType(node1);

                                    AddOptionalColsToTree(node1,
                                                          colsFoundInWorksheet,
                                                          remainingCols,
                                                          node1Desc,
                                                          atLeastOneColSpecified,
                                                          ref colsInWorksheet);
                                }
                            }
                        }
                        // Scrolls the tree back so the top group is in view after the rebuild.
                        if (requiredColumnsGroupNode != null)
                        {
                            requiredColumnsGroupNode.EnsureVisible();
                        }
                        
                        UpdateSelectionCounts();

                        selectedColDescTextBox.Clear();
                    }
                }
                finally
                {
                    this.ResumeLayout();
                    updateColumnCount = true;
                }
            }
        }
        /// <summary>
        /// Rearranges the AF object types based from information from 
        /// the worksheet and from the registry.
        /// </summary>
        /// <param name="columnColl">
        /// A collection of PI AF CSV Columns.
        /// </param>
        /// <param name="colsInWorksheet">
        /// A collection of strings to hold those columns headers present
        /// in the worksheet
        /// </param>
        /// <param name="arrangedTypeList">
        /// An output parameter to be populated with the rearranged list of
        /// the AF object types.
        /// </param>
        /// <param name="arrangedRegKeyNames">
        /// An output parameter to be populated with the rearranged regkeys
        /// of the AF object types.
        /// </param>
        private void ArrangeTypes(AFCsvColumns columnColl,
                                        IList<string> colsInWorksheet,
                                        out IList<Type> arrangedTypeList,
                                        out IList<string> arrangedRegKeyNames)
        {
            // Orders the group types in three passes, matching ArrangeColumns: types with a header
            // in the sheet, in the order of their first header; then types from saved group keys
            // in saved order; then the rest. arrangedRegKeyNames is filled alongside.
            IList<Type> origParentTypeList = null;
            List<Type> parentTypeList = null;
            List<string> regKeyNames = null;
            arrangedTypeList = null;
            arrangedRegKeyNames = null;

            if (columnColl != null)
            {
                origParentTypeList = columnColl.Types;
                parentTypeList = new List<Type>();
                if (origParentTypeList != null && parentTypeList != null)
                {
                    if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                    {
                        // objToCols maps each type to its headers so that a sheet header can be
                        // traced back to the first type that offers it.
                        Dictionary<Type, IList<string>> objToCols =
                                        new Dictionary<Type, IList<string>>();
                        List<string> selTypeHeaders = new List<string>();

                        foreach(Type objType in origParentTypeList)
                        {
                            AFCsvColumns orderedCols =
                                    columnColl.FindCsvColumnsByType(objType);
                            if (orderedCols != null)
                            {
                                IList<string> colHeaders = orderedCols.Headers;
                                objToCols[objType] = colHeaders;

                                if (objType == this.selectedObjType &&
                                    selTypeHeaders != null)
                                {
                                    selTypeHeaders.AddRange(colHeaders);
                                }
                            }
                        }
                        foreach (string header in colsInWorksheet)
                        {
                            if (!string.IsNullOrEmpty(header))
                            {
                                // A primary-type header places the primary type, a
                                // transposed-attribute header places the AFValue group when the
                                // primary type allows it, and any other header places the first
                                // remaining type listing it. Example: sheet [P, |Flow, C] with P
                                // primary and C listed under AFElements gives primary, AFValue,
                                // AFElements.
                                if (selTypeHeaders != null && 
                                    selTypeHeaders.Contains(header, 
                                                            StringComparer.OrdinalIgnoreCase))
                                {
                                    if (!parentTypeList.Contains(selectedObjType))
                                    {
                                        parentTypeList.Add(selectedObjType);
                                        if (origParentTypeList.Contains(selectedObjType))
                                        {
                                            origParentTypeList.Remove(selectedObjType);
                                        }
                                    }
                                }
                                else if (ThisAddIn.HeaderIsTransposedAttribute(header)
                                         && ThisIsForTransposedAttributes(
                                                    this.selectedObjType,
                                                    typeof(AFValue)))
                                {
                                    if (!parentTypeList.Contains(typeof(AFValue)))
                                    {
                                        parentTypeList.Add(typeof(AFValue));
                                        if (origParentTypeList.Contains(typeof(AFValue)))
                                        {
                                            origParentTypeList.Remove(typeof(AFValue));
                                        }
                                    }
                                }
                                else if (objToCols != null)
                                {
                                    bool headerFound = false;
                                    Type objType = typeof(object);
                                    foreach (Type objType1 in origParentTypeList)
                                    {
                                        IList<string> colHdrs =
                                            objToCols[objType1];
                                        if (colHdrs != null &&
                                            colHdrs.Contains(header, StringComparer.OrdinalIgnoreCase))
                                        {
                                            objType = objType1;
                                            headerFound = true;
                                            break;
                                        }
                                    }
                                    // A type is placed only once, on its first header; it is taken
                                    // out of origParentTypeList so the later passes do not place
                                    // it again.
                                    if (headerFound &&
                                        !parentTypeList.Contains(objType))
                                    {
                                        parentTypeList.Add(objType);
                                        if (origParentTypeList.Contains(objType))
                                        {
                                            origParentTypeList.Remove(objType);
                                        }
                                    }
                                    
                                }
                            }

                        }
                    }
                    // Saved group keys sit directly under the identity's subkey; the key recorded
                    // as the required group is skipped, since those columns are placed by
                    // AddRequiredColsToTree.
                    string parentRegKeyPath = PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey
                                        + "\\" + GetSelectedIdentityString();
                    regKeyNames = GetSortedChildRegKeys(
                                                  parentRegKeyPath);
                    if (regKeyNames != null && regKeyNames.Count > 0)
                    {
                        string requiredRegKey = UserSettings.GetRegistryString(
                                   parentRegKeyPath,
                                   PIAFBuilder.Properties.NonTranslatable.LABEL_RequiredColumnsIndexRegValue,
                                   string.Empty);
                        // Each type placed from the sheet claims the saved key whose stored type
                        // name equals its name ignoring case, so that key is not reused below;
                        // without one it gets an empty placeholder to keep positions aligned.
                        if (parentTypeList.Count > 0)
                        {
                            foreach (Type objType in parentTypeList)
                            {
                                string foundKeyName = string.Empty;
                                foreach (string regKeyName in regKeyNames)
                                {
                                    if (!string.IsNullOrEmpty(regKeyName) &&
                                        !string.Equals(regKeyName, requiredRegKey,
                                                       StringComparison.OrdinalIgnoreCase))
                                    {
                                        string childRegKeyPath = parentRegKeyPath
                                                               + "\\"
                                                               + regKeyName;
                                        string typeName =
                                            UserSettings.GetRegistryString(
                                                childRegKeyPath,
                                                PIAFBuilder.Properties.NonTranslatable.
                                                         LABEL_ExcelColumnHeaderAFObjectTypeRegValue,
                                                string.Empty);
                                        if (string.Equals(objType.Name, typeName,
                                                          StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames =
                                                    new List<string>();
                                            }
                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(
                                                                childRegKeyPath);
                                                foundKeyName = regKeyName;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (!string.IsNullOrEmpty(foundKeyName))
                                {
                                    regKeyNames.Remove(foundKeyName);
                                }
                                else 
                                {
                                    if (arrangedRegKeyNames == null)
                                    {
                                        arrangedRegKeyNames =
                                            new List<string>();
                                    }
                                    if (arrangedRegKeyNames != null)
                                    {
                                        arrangedRegKeyNames.Add(string.Empty);
                                    }
                                }
                            }
                        }
                        // The saved keys left over restore the user's group order for types not
                        // matched in the sheet.
                        foreach (string regKeyName in regKeyNames)
                        {
                            if (!string.IsNullOrEmpty(regKeyName) &&
                                !string.Equals(regKeyName, requiredRegKey,
                                               StringComparison.OrdinalIgnoreCase))
                            {
                                string childRegKeyPath =
                                        parentRegKeyPath + "\\" + regKeyName;
                                string objTypeName = UserSettings.GetRegistryString(
                                                     childRegKeyPath,
                                                     PIAFBuilder.Properties.NonTranslatable.
                                                              LABEL_ExcelColumnHeaderAFObjectTypeRegValue,
                                                     string.Empty);
                                if (!string.IsNullOrEmpty(objTypeName))
                                {
                                    bool objTypeAdded = false;
                                    foreach (Type objType in origParentTypeList)
                                    {
                                        if (!parentTypeList.Contains(objType) &&
                                            string.Equals(objTypeName, objType.Name, 
                                                          StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames = new List<string>();
                                            }
                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(childRegKeyPath);
                                            }
                                            parentTypeList.Add(objType);
                                            origParentTypeList.Remove(objType);
                                            objTypeAdded = true;
                                            break;
                                        }
                                    }
                                    // When no remaining type matches a saved key, a key flagged as
                                    // the transposed group still places AFValue, so the transposed
                                    // attribute group comes back from its saved keys.
                                    if (!objTypeAdded)
                                    {
                                        bool transposedAttrsPresent =
                                            UserSettings.GetBool(childRegKeyPath,
                                            PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelTransposedAttributesValue,
                                                                 false);
                                        if (transposedAttrsPresent)
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames =
                                                    new List<string>();
                                            }
                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(childRegKeyPath);
                                            }
                                            parentTypeList.Add(typeof(AFValue));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Types with neither a sheet header nor a saved key go last with empty
                    // placeholder keys.
                    if (origParentTypeList.Count > 0)
                    {
                        if (arrangedRegKeyNames == null)
                        {
                            arrangedRegKeyNames = new List<string>();
                        }
                        foreach (Type objType in origParentTypeList)
                        {
                            parentTypeList.Add(objType);
                            if (arrangedRegKeyNames != null)
                            {
                                arrangedRegKeyNames.Add(string.Empty);
                            }
                        }
                    }
                    // Stays null when columnColl or its Types list is null; the caller then adds
                    // no optional groups.
                    arrangedTypeList = parentTypeList;
                }

            }
        }
        /// <summary>
        /// Adds the column information that represents the columns that
        /// represent the required columns.
        /// </summary>
        /// <param name="objType">objType</param>
        /// <param name="columnColl">
        /// A collection of PI AF CSV Columns.
        /// </param>
        /// <param name="colsInWorksheet">
        /// A collection of strings to hold those columns headers present
        /// in the worksheet
        /// </param>
        private void AddRequiredColsToTree(Type objType,
                                          AFCsvColumns columnColl,
                                          ref List<string> colsInWorksheet)
        {
            // Builds the fixed top group. When the sheet has headers, the first required column
            // goes first and required columns found in the sheet follow in sheet order; then come
            // those with saved keys in saved order, then the rest.
            if (columnColl != null)
            {
                AFCsvColumns requiredCols =
                    columnColl.GetRequiredCsvColumns();
                if (requiredCols != null)
                {
                    Font tmpFont = null;
                    // The group node is created before the count is checked, but it is added to
                    // the tree only when there is at least one required column.
                    requiredColumnsGroupNode = new ColumnTreeNode(
                    PIAFBuilder.Properties.Resources.LABEL_Required_Columns);
                    if (requiredColumnsGroupNode != null &&
                        requiredCols != null &&
                        requiredCols.Count > 0)
                    {
                        // initializing lets BeforeCheck allow the checks made below; CanCheck is
                        // turned off only after they are done.
                        this.initializing = true;
                        requiredColumnsGroupNode.IsMovable = false;
                        requiredColumnsGroupNode.ToolTipText =
                            PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_RequiredColumnsTreeNode;
                        if (tmpFont == null)
                        {
                            if (italicNodeFont == null)
                            {
                                italicNodeFont = new Font(
                                    desiredColumnsTreeView.Font,
                                    FontStyle.Italic);
                            }
                            tmpFont = italicNodeFont;
                        }
                        if (tmpFont != null)
                        {
                            requiredColumnsGroupNode.NodeFont =
                                tmpFont;
                        }
                        requiredColumnsGroupNode.BackColor =
                            Color.LightGray;
                        // Tagged with the primary type, so SaveColumnInformation stores a type
                        // name for it; UpdateSelectionCounts leaves it out by reference and
                        // ArrangeTypes skips it by its recorded index.
                        requiredColumnsGroupNode.Tag = objType;
                        desiredColumnsTreeView.Nodes.Add(
                            requiredColumnsGroupNode);


                        bool expandChildNodes = false;

                        String parentRegKeyPath = PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey
                                            + "\\" + GetSelectedIdentityString();
                        // Number of the required group's key, which SaveColumnInformation records
                        // on the identity key when it meets the node with the required label.
                        string requiredRegKeyName =
                            UserSettings.GetRegistryString(
                                       parentRegKeyPath,
                                       PIAFBuilder.Properties.NonTranslatable.LABEL_RequiredColumnsIndexRegValue,
                                       string.Empty);

                        IList<AFCsvColumn> requiredColIndexOrder =
                                    new List<AFCsvColumn>();

                        if (requiredColIndexOrder != null)
                        {
                            if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                            {
                                string firstColInWorksheet = string.Empty;
                                // When the sheet has headers, the first required column is kept in
                                // front whether or not the sheet contains it, and its name is
                                // removed from the sheet list.
                                AFCsvColumn colFound = requiredCols[0];
                                if (colFound != null)
                                {
                                    firstColInWorksheet = colFound.Name;
                                    requiredColIndexOrder.Add(colFound);
                                    requiredCols.Remove(colFound);
                                    colsInWorksheet.Remove(firstColInWorksheet);
                                    colFound = null;
                                }
                                int numOfReqCols = requiredColIndexOrder.Count;
                                ExtractWorksheetColumns(ref requiredCols,
                                                        ref colsInWorksheet,
                                                        ref requiredColIndexOrder);
                                // The group opens when at least one more required column was
                                // matched in the sheet; otherwise the saved expanded flag decides,
                                // defaulting to closed.
                                expandChildNodes =
                                 requiredColIndexOrder.Count > numOfReqCols;
                            }
                            if (!string.IsNullOrEmpty(requiredRegKeyName))
                            {
                                string regKeyPath = parentRegKeyPath + "\\"
                                                  + requiredRegKeyName;
                                if (!expandChildNodes)
                                {
                                    expandChildNodes = UserSettings.GetBool(
                                    regKeyPath,
                                    PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue,
                                    false);
                                }
                                // Saved required columns are read in saved order from the required
                                // group's own numbered child keys.
                                IList<string> childRegKeyNames =
                                    GetSortedChildRegKeys(regKeyPath);
                                if (childRegKeyNames != null &&
                                    childRegKeyNames.Count > 0)
                                {
                                    for(int i = 0;  i<childRegKeyNames.Count; i++)
                                    {
                                        string regKeyName = childRegKeyNames[i];
                                        if (!string.IsNullOrEmpty(regKeyName))
                                        {
                                            string colName =
                                                UserSettings.GetRegistryString(
                                                regKeyPath + "\\" + regKeyName,
                                                PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue,
                                                string.Empty);
                                            if (!string.IsNullOrEmpty(colName))
                                            {
                                                // IndexOf is asked for a probe column built from the
                                                // saved name; when it returns -1 the saved key is
                                                // ignored, and any column not found this way falls
                                                // to the remainder pass below.
                                                int colIndex = requiredCols.IndexOf(
                                                  new AFCsvColumn(true,
                                                            string.Empty,
                                                            colName,
                                                            string.Empty,
                                                            typeof(AFObject),
                                                            typeof(string)));
                                                if (colIndex >= 0)
                                                {
                                                    AFCsvColumn colFound = 
                                                            requiredCols[colIndex];
                                                    if (colFound != null)
                                                    {
                                                        requiredColIndexOrder.Add(
                                                                    colFound);
                                                        requiredCols.Remove(
                                                                    colFound);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Required columns matched neither in the sheet nor in the registry go
                            // last, in their incoming order.
                            if (requiredCols.Count > 0)
                            {
                                foreach (AFCsvColumn col in requiredCols)
                                {
                                    if (col != null)
                                    {
                                        requiredColIndexOrder.Add(col);
                                    }
                                }
                            }
                        }
                        else
                        {
                            requiredColIndexOrder = requiredCols;
                        }

                        foreach (AFCsvColumn col in requiredColIndexOrder)
                        {
                            if (col != null)
                            {
                                ColumnTreeNode node = new ColumnTreeNode();
                                if (node != null)
                                {
                                    // The Selected column is pinned inside the required group and
                                    // cannot be moved.
                                    if (col.Name.Equals(PIAFBuilder.Properties.NonTranslatable.COL_HDG_Selected,
                                                        StringComparison.OrdinalIgnoreCase)) 
                                    {
                                        node.IsMovable = false; 
                                    }
                                    // Text and Name both hold the full header, so
                                    // SaveColumnInformation stores the header text itself.
                                    node.Text = col.Name;
                                    node.Name = col.Name;
                                    node.Tag = col;
                                    // Each required column starts checked, whatever state was
                                    // saved for it.
                                    node.Checked = true;
                                    if (tmpFont != null)
                                    {
                                        node.NodeFont = tmpFont;
                                    }
                                    node.BackColor = Color.LightGray;
                                    requiredColumnsGroupNode.Nodes.Add(node);
                                }
                            }
                        }
                        // Checking the group raises AfterCheck, which also cascades a check to
                        // every required child; counting is still off here.
                        requiredColumnsGroupNode.Checked = true;
                        if (expandChildNodes)
                        {
                            requiredColumnsGroupNode.Expand();
                        }
                        this.initializing = false;

                        // From here on, BeforeCheck cancels any change to the group or its
                        // columns, including changes from Clear All and Select All.
                        requiredColumnsGroupNode.CanCheck = false;
                        foreach (ColumnTreeNode childNode in 
                                 requiredColumnsGroupNode.Nodes)
                        {
                            if (childNode != null)
                            {
                                childNode.CanCheck = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds the column information that represents the the other columns
        /// besides the required columns to the column tree.  The columns are
        /// grouped in logical categories and identified with an appropriate
        /// tool tip such as:  Child Event Frames, Child Elements, Layers, 
        /// Element References, Attributes, Extended Properties, etc.
        /// </summary>
        /// <param name="parentObjectType">
        /// The PI AF Object type associated with the list of columns
        /// that is to be added to the tree
        /// </param>
        /// <param name="optionalColumns">
        /// The list of columns to add to the tree.
        /// </param>
        /// <param name="duplicateColumns">
        /// The list of duplicate columns that are to be removed from the
        /// optional columns list in order to avoid duplicates.
        /// </param>
        /// <param name="regKeyPath">
        /// The registry subkey path to obtain the state of this list of
        /// columns from such as the priority, expanded stat, etc.
        /// </param>
        /// <param name="columnsSpecifiedInWorksheet">
        /// A value to indicate whether or not one or more columns have
        /// corresponding columns in the worksheet.
        /// </param>
        /// <param name="colsInWorksheet">
        /// A collection of worksheet column for the active worksheet.
        /// </param>
        private void AddOptionalColsToTree(Type parentObjectType,
                                           AFCsvColumns optionalColumns,
                                           AFCsvColumns duplicateColumns,
                                           string regKeyPath,
                                           bool columnsSpecifiedInWorksheet,
                                           ref List<string> colsInWorksheet)
        {
            // Builds one optional group: gets its name, tooltip and saved states, hands transposed
            // attribute groups to AddAttributeColsToTree, and otherwise adds a type node whose
            // columns are ordered by ArrangeColumns and checked from the sheet or the registry.
            ColumnTreeNode node = new ColumnTreeNode();
            if (node != null)
            {
                bool expandNode = false;
                bool nodeChecked = false;
                bool expandChildNode = false;
                bool nodeIsMovable = true;
                bool nodeIsTransposedAttrs = false;
                string nodeName = string.Empty;
                string nodeToolTip = string.Empty;
                // regKeyPath is the saved group key chosen by ArrangeTypes, or empty when the
                // group has none; the group then starts checked and expanded.
                GetColumnGroupInformation(parentObjectType, regKeyPath, out nodeName,
                                          out nodeToolTip,
                                          out nodeIsMovable, out nodeChecked,
                                          out expandNode, out nodeIsTransposedAttrs);
                // A transposed group is handed to AddAttributeColsToTree, which builds it from
                // sheet headers or saved keys, and this method then returns.
                if (nodeIsTransposedAttrs)
                {
                    List<string> colsToSelect = null;
                    List<string> regKeyChildNames = GetSortedChildRegKeys(regKeyPath);
                    // Attribute headers already in the sheet are taken out of the sheet list and
                    // become the group's columns, which also opens the group.
                    if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                    {
                        colsToSelect = ExtractAttributeColumnNames(
                                          ref colsInWorksheet);
                    }
                    if (colsToSelect != null && colsToSelect.Count > 0)
                    {
                        expandNode = true;
                    }
                    else if (columnsSpecifiedInWorksheet)
                    {
                        nodeChecked = false;
                        expandNode = false;
                    }

                    // With colsToSelect null the attribute names come from the saved keys; a
                    // non-null list, even an empty one, replaces them, so a sheet with headers but
                    // no attribute headers yields an empty group.
                    AddAttributeColsToTree(colsToSelect, regKeyPath,
                                           regKeyChildNames, false,
                                           nodeIsMovable, nodeChecked, 
                                           expandNode);
                    return;
                }
                else
                {
                    node.Text = nodeName;
                    node.IsMovable = nodeIsMovable;
                    // The tag identifies the group's type to GetImportTypes, UpdateSelectionCounts
                    // and SaveColumnInformation.
                    node.Tag = parentObjectType;
                    if (parentObjectType == typeof(AFAttribute) ||
                        parentObjectType == typeof(AFAttributeTemplate))
                    {
                        // Kept so the Add Attributes handler can uncheck the plain attribute
                        // columns once transposed ones exist.
                        attributesGroupNode = node;
                    }
                    node.Checked = nodeChecked;
                    node.ToolTipText = nodeToolTip;
                    // Marks the one group AfterCheck keeps checked and shows it in the shared
                    // italic font.
                    node.IsPrimarySelectedType =
                                     (parentObjectType == selectedObjType);
                    if (node.IsPrimarySelectedType)
                    {
                        if (italicNodeFont == null)
                        {
                            italicNodeFont = new Font(desiredColumnsTreeView.Font,
                                                      FontStyle.Italic);
                        }
                        node.NodeFont = italicNodeFont;
                    }
                    // The group is added to the tree before its children, so checks on the
                    // children below raise AfterCheck with the group as parent.
                    desiredColumnsTreeView.Nodes.Add(node);
                    if (optionalColumns != null)
                    {
                        // Non-required columns shared with the primary group are dropped here so
                        // each appears only once; the primary group itself is passed no
                        // duplicates.
                        if (duplicateColumns != null)
                        {
                            foreach (AFCsvColumn duplicateCol in duplicateColumns)
                            {
                                if (duplicateCol != null &&
                                    !duplicateCol.IsRequired)
                                {
                                    optionalColumns.Remove(duplicateCol);
                                }
                            }
                        }
                        IList<AFCsvColumn> arrangedCols = null;
                        IList<AFCsvColumn> colsInWorksheet1 = null;
                        IList<string> arrangedRegKeyNames = null;
                        // colsInWorksheet1 receives which of these columns were matched to sheet
                        // headers, and the matched headers are removed from the sheet list.
                        ArrangeColumns(regKeyPath, optionalColumns,  ref colsInWorksheet,
                                       out arrangedCols, out arrangedRegKeyNames,
                                       out colsInWorksheet1);
                        if (arrangedCols != null)
                        {
                            int checkedCols = 0;
                            int isNotCheckedCols = 0;
                            for (int i = 0; i < arrangedCols.Count; i++)
                            {
                                AFCsvColumn arrCol = arrangedCols[i];
                                if (arrCol != null && !arrCol.IsRequired)
                                {
                                    string regKeyName = null;
                                    if (arrangedRegKeyNames != null && 
                                        i < arrangedRegKeyNames.Count)
                                    {
                                        regKeyName = arrangedRegKeyNames[i];
                                    }
                                    // A missing or empty registry path gives the default check
                                    // state for that column.
                                    GetColumnInformation(arrCol, regKeyName,
                                                         out nodeIsMovable,
                                                         out nodeChecked,
                                                         out expandChildNode);
                                    // When the sheet has headers, only columns found in it start
                                    // checked, whatever was saved.
                                    if (columnsSpecifiedInWorksheet)
                                    { 
                                        if (colsInWorksheet1 != null &&
                                            colsInWorksheet1.Contains(arrCol))
                                        {
                                            nodeChecked = true;
                                        }
                                        else
                                        {
                                            nodeChecked = false; 
                                        }
                                    }
                                    ColumnTreeNode childNode =
                                                   new ColumnTreeNode();
                                    if (childNode != null)
                                    {
                                        childNode.Name = arrCol.Name;
                                        // Name holds the full header, which SaveColumnInformation
                                        // stores and matching uses, while Text shows the short
                                        // name.
                                        childNode.Text = arrCol.ShortName;
                                        childNode.IsMovable = nodeIsMovable;
                                        childNode.Tag = arrCol;
                                        node.Nodes.Add(childNode);
                                        // The child is already attached, so checking it raises
                                        // AfterCheck, which also checks this group with cascading
                                        // turned off.
                                        childNode.Checked = nodeChecked;
                                        if (nodeChecked)
                                        {
                                            checkedCols++;
                                        }
                                        else
                                        {
                                            isNotCheckedCols++;
                                        }
                                        if (expandChildNode)
                                        {
                                            childNode.Expand();
                                        }
                                    }
                                }
                            }
                            // Cascading is off while the group's own state is settled, so each
                            // child keeps its own state. A group with any checked column ends
                            // checked, one with only unchecked columns ends unchecked, and an
                            // empty group keeps its saved state; AfterCheck rechecks an unchecked
                            // primary group without touching its columns.
                            recursiveSelection = false;
                            if (checkedCols > 0)
                            {
                                node.Checked = true;
                                if (columnsSpecifiedInWorksheet)
                                {
                                    expandNode = true;
                                }
                            }
                            else if (isNotCheckedCols > 0)
                            {
                                node.Checked = false;
                                if (columnsSpecifiedInWorksheet)
                                {
                                    expandNode = false;
                                }
                            }
                            recursiveSelection = true;
                            // Expansion comes from the saved flag unless sheet headers decided it
                            // above.
                            if (expandNode)
                            {
                                node.Expand();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the column information for the specified type.
        /// </summary>
        /// <param name="t">
        /// The AF object type for which group column information is to be
        /// returned.
        /// </param>
        /// <param name="regKeyPath">
        /// The path of the registry key to obtain the states and associated
        /// information for the group column tree nodes.
        /// </param>
        /// <param name="nodeName">
        /// An output parameter to contain the enumerated string to represent
        /// the type or a translation for the type if it has been modified.
        /// </param>
        /// <param name="nodeDesc">
        /// Provides the ToolTip text for the column.
        /// </param>
        /// <param name="nodeIsMovable">
        /// A value to indicate whether the column is movable or not.
        /// </param>
        /// <param name="nodeIsChecked">
        /// A value to indicate whether or not the column tree node is
        /// selected or not.
        /// </param>
        /// <param name="nodeIsExpanded">
        /// A value to indicate whether the column tree node is to be 
        /// expanded or not.
        /// </param>
        /// <param name="nodeIsTransposedAttributes">
        /// A value to indicate if a column tree node represents transposed
        /// attributes.
        /// </param>
        private void GetColumnGroupInformation(Type t,  string regKeyPath,
                                               out string nodeName, 
                                               out string nodeDesc,
                                               out bool nodeIsMovable, 
                                               out bool nodeIsChecked,
                                               out bool nodeIsExpanded,
                                               out bool nodeIsTransposedAttributes)
        {
            // Finds a group's display name, tooltip and saved states: special names for
            // element-like identities and element templates, a type-name fallback, then the check,
            // expanded and transposed flags from the group's key.
            nodeName = string.Empty;
            nodeDesc = string.Empty;
            nodeIsMovable = true;
            nodeIsChecked = false;
            nodeIsExpanded = false;
            nodeIsTransposedAttributes = false;

            // For element-like identities: extended properties, child event frames, child elements
            // or element references, element or event frame references, and layers. AFElements and
            // AFReferenceTypes groups get a special name except under transfers, which fall back
            // to the type name.
            if (selectedIdentity == AFIdentity.Element || 
                selectedIdentity == AFIdentity.EventFrame ||
                selectedIdentity == AFIdentity.Model ||
                selectedIdentity == AFIdentity.Transfer ||
                selectedIdentity == AFIdentity.Case)
            {
                if (t == typeof(IDictionary))
                {
                    nodeName = PIAFBuilder.Properties.NonTranslatable.LABEL_ExtendedProperty;
                    nodeDesc = PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_ExtendedProperties;
                }
                else if (t == typeof(AFEventFrames) &&
                         selectedIdentity == AFIdentity.EventFrame)
                {
                    nodeName = PIAFBuilder.Properties.Resources.LABEL_ChildEventFrames;
                    nodeDesc = PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_ChildEventFrames;
                    // Child-relationship groups are fixed in place and cannot be moved.
                    nodeIsMovable = false;
                }
                else if (t == typeof(AFElements))
                {
                    if (selectedIdentity == AFIdentity.Element ||
                        selectedIdentity == AFIdentity.Model)
                    {
                        nodeName = PIAFBuilder.Properties.Resources.LABEL_ChildElements;
                        nodeDesc = PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_ChildElements;
                    }
                    else if (selectedIdentity != AFIdentity.Transfer)
                    {
                        nodeName = PIAFBuilder.Properties.Resources.LABEL_ElementReferences;
                        nodeDesc = PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_ElementReferences;
                    }
                    nodeIsMovable = false;
                }
                else if (t == typeof(AFReferenceTypes))
                {
                    if (selectedIdentity == AFIdentity.Element ||
                        selectedIdentity == AFIdentity.Model)
                    {
                        nodeName = PIAFBuilder.Properties.Resources.LABEL_ElementReferences;
                        nodeDesc = PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_ElementReferences;
                    }
                    else if (selectedIdentity != AFIdentity.Transfer)
                    {
                        nodeName = PIAFBuilder.Properties.Resources.LABEL_EventFrameReferences;
                        nodeDesc = PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_EventFrameReferences;
                    }
                    nodeIsMovable = false;
                }
                else if (t == typeof(AFLayers))
                {
                    nodeName = AFIdentity.Layer.ToString();
                    nodeDesc = PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_Layers;
                }
            }
            else if (selectedIdentity == AFIdentity.ElementTemplate)
            {
                if (t == typeof(AFElementTemplate))
                {
                    // The template's own group is named after the text shown in the combo box.
                    nodeName = objectTypeComboBox.Text;
                }
                else if (t == typeof(IDictionary))
                {
                    nodeName = PIAFBuilder.Properties.NonTranslatable.LABEL_ExtendedProperty;
                    nodeDesc = PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_ExtendedProperties;
                }
            }
            // Fallback name: the type name without the configured prefix when it starts with that
            // prefix ignoring case, otherwise the full type name.
            if (string.IsNullOrEmpty(nodeName))
            {
                if (t.Name.StartsWith(PIAFBuilder.Properties.NonTranslatable.LABEL_ObjectPrefix,
                                      StringComparison.OrdinalIgnoreCase))
                {
                    nodeName = t.Name.Substring(PIAFBuilder.Properties.NonTranslatable.
                                                            LABEL_ObjectPrefix.Length);
                }
                else 
                {
                    nodeName = t.Name;
                }
            }
            // A default tooltip is built from the group name when no special one was chosen.
            if (string.IsNullOrEmpty(nodeDesc))
            {
                nodeDesc = string.Format(CultureInfo.CurrentCulture,
                    PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_ObjectColumnsTreeNode, nodeName);
            }
            // With no saved state a group starts checked; with saved state only the nodeChecked
            // code counts as checked.
            int checkState = UserSettings.GetInt(
                    regKeyPath,
                    PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue,
                    -1);
            if (checkState == -1)
            {
                nodeIsChecked = true;
            }
            else
            {
                nodeIsChecked = (checkState == ColumnTreeNode.nodeChecked);
            }
            nodeIsExpanded = UserSettings.GetBool(
                             regKeyPath,
                             PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue,
                             true);
            // With a saved key the transposed flag comes from that key alone; without one it is
            // derived from the primary type and this group's type.
            if(!string.IsNullOrEmpty(regKeyPath))
            {
                nodeIsTransposedAttributes = UserSettings.GetBool(
                               regKeyPath,
                               PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelTransposedAttributesValue,
                               false);
            }
            else
            {
                nodeIsTransposedAttributes = ThisIsForTransposedAttributes(
                                                         this.selectedObjType, t);
            }
        }

        /// <summary>
        /// Adds the list of columns for one or more transposed attribute to 
        /// the tree collection with their information obtained from the registry.
        /// </summary>
        /// <param name="colNames">
        /// A collection of names of the columns for transposed attributes.
        /// </param>
        /// <param name="parentRegKeyRelativePath">
        /// The registry subkey path for the parent column relative to the current user.
        /// </param>
        /// <param name="regKeyNames">
        /// The registry subkey path for the attributes relative to the parent
        /// column.
        /// </param>
        /// <param name="addAtDefaultLocation">
        /// A value to indicate whether or not the attribute group of columns should
        /// be appended to the columns of the tree collection or added at the default
        /// location to show the columns without the need to scroll to see those
        /// columns.
        /// </param>
        /// <param name="groupIsMovable">
        /// A value to indicate whether or not the column group can be moved or not.
        /// </param>
        /// <param name="groupIsChecked">
        /// A value to indicate whether or not the column group is selected.
        /// </param>
        /// <param name="groupIsExpanded">
        /// A value to indicate whether or not the column group node is to be
        /// expanded or not.
        /// </param>
        private void AddAttributeColsToTree(IList<string> colNames,
                                            string parentRegKeyRelativePath,
                                            IList<string> regKeyNames,
                                            bool addAtDefaultLocation,
                                            bool groupIsMovable,
                                            bool groupIsChecked,
                                            bool groupIsExpanded)
        {
            // Group-level settings such as position, movability, check and expansion are applied
            // only when the group is created here; on an existing group only its children are
            // replaced.
            bool wasTransposeNodeAlreadyPresent = !(attrColumnsGroupNode == null);

            List<string> childRegKeyPaths = null;
            if (!wasTransposeNodeAlreadyPresent)
            {
                attrColumnsGroupNode = new ColumnTreeNode(
                    PIAFBuilder.Properties.Resources.LABEL_Transposed_Attribute_Columns);
               
                if (attrColumnsGroupNode != null)
                {
                    attrColumnsGroupNode.Tag = typeof(AFValue);
                    attrColumnsGroupNode.ToolTipText =
                    PIAFBuilder.Properties.Resources.TOOLTIP_TEXT_AttributeColumnsTreeNode;
                    bool movedToDefaultLocation = false;
                    // Default placement scans from the last top-level node back to the second and
                    // inserts after the last movable one; index 0 is not examined. Example:
                    // [Required, A movable, B fixed] gives [Required, A, group, B]; with no
                    // movable node found the group is appended.
                    if (addAtDefaultLocation)
                    {
                        int collCount = desiredColumnsTreeView.Nodes.Count;
                        if (collCount > 0)
                        {
                            for (int i = (collCount - 1); i > 0; i--) 
                            {
                                ColumnTreeNode tmpNode =
                                  desiredColumnsTreeView.Nodes[i] as ColumnTreeNode;
                                if (tmpNode != null && tmpNode.IsMovable)
                                {
                                    desiredColumnsTreeView.Nodes.Insert(
                                                                i + 1, 
                                                                attrColumnsGroupNode);
                                    movedToDefaultLocation = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!movedToDefaultLocation)
                    {
                        desiredColumnsTreeView.Nodes.Add(attrColumnsGroupNode);
                    }
                    attrColumnsGroupNode.IsMovable = groupIsMovable;
                    // Checked is set while the group has no children yet, so the AfterCheck it
                    // raises has nothing to cascade to.
                    attrColumnsGroupNode.Checked = groupIsChecked;
                }
            }
            if (attrColumnsGroupNode != null)
            {
                List<string> props = null;
                // Without names, each saved child key supplies one, dropping the first character
                // of headers ThisAddIn marks as attribute headers; childRegKeyPaths grows in step,
                // so each new node can read its saved state by index.
                if (colNames == null)
                {
                    if (regKeyNames != null)
                    {
                        childRegKeyPaths = new List<string>();
                        props = new List<string>();
                        colNames = props;
                        foreach (string regKeyName in regKeyNames)
                        {
                            if (!string.IsNullOrEmpty(regKeyName))
                            {
                                string childRegKeyPath =
                                         parentRegKeyRelativePath + "\\" + regKeyName;
                                if (!string.IsNullOrEmpty(childRegKeyPath) &&
                                    childRegKeyPaths != null)
                                {
                                    childRegKeyPaths.Add(childRegKeyPath);
                                }
                                string colName = UserSettings.GetRegistryString(
                                                  childRegKeyPath,
                                                  PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue,
                                                  string.Empty);
                                if (ThisAddIn.HeaderIsTransposedAttribute(colName))
                                {
                                    props.Add(colName.Substring(1));
                                }
                                else
                                {
                                    props.Add(colName);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Given names replace the group's current children.
                    attrColumnsGroupNode.Nodes.Clear();
                }
                if (colNames != null)
                {
                    for (int i = 0; i < colNames.Count; i ++) 
                    {
                        string attrName = colNames[i];
                        if (!string.IsNullOrEmpty(attrName))
                        {
                            string headerName = null;
                            // CorrectPipeSymbol strips spaces around pipes, and the header gains a
                            // leading pipe unless it already counts as an attribute header; for
                            // example, if not so counted, "Pump | Flow" gives the header
                            // "|Pump|Flow" while the node text stays "Pump | Flow".
                            string corrAttrName = CorrectPipeSymbol(attrName);
                            if (!ThisAddIn.HeaderIsTransposedAttribute(corrAttrName))
                            {
                                headerName = "|" + corrAttrName;
                            }
                            else
                            {
                                headerName = corrAttrName;
                            }
                            AFCsvColumn col = new AFCsvColumn(false, string.Empty,
                                                              headerName, string.Empty,
                                                              typeof(AFValue), typeof(object));
                            if (col != null)
                            {
                                // The flag stays true only when no existing child has this text
                                // ignoring case, so a repeated name adds a single node.
                                bool attrNodeExists = true;
                                foreach (ColumnTreeNode node in attrColumnsGroupNode.Nodes)
                                {
                                    if (node != null && node.Text.Equals(attrName,
                                                        StringComparison.OrdinalIgnoreCase))
                                    {
                                        attrNodeExists = false;
                                        break;
                                    }
                                }
                                if (attrNodeExists)
                                {
                                    ColumnTreeNode newNode = new ColumnTreeNode();
                                    if (newNode != null)
                                    {
                                        // Without a saved key each new node starts checked,
                                        // movable and expanded; with one, GetColumnInformation
                                        // supplies the saved check state and expanded flag.
                                        bool nodeIsChecked = true;
                                        bool usingSavedRegKeyInfo = true;
                                        bool nodeIsMovable = true;
                                        if (childRegKeyPaths != null && i < childRegKeyPaths.Count)
                                        {
                                            GetColumnInformation(col,
                                                             childRegKeyPaths[i],
                                                             out nodeIsMovable,
                                                             out nodeIsChecked,
                                                             out usingSavedRegKeyInfo);
                                        }
                                        // An unchecked group forces its new columns unchecked.
                                        if (!groupIsChecked)
                                        {
                                            nodeIsChecked = false;
                                        }
                                        newNode.Name = headerName;
                                        newNode.Text = attrName;
                                        newNode.Tag = col;
                                        // Checked is set before the node is attached, so no
                                        // AfterCheck runs for it and the group's state is not
                                        // changed by it.
                                        newNode.Checked = nodeIsChecked;
                                        newNode.IsMovable = nodeIsMovable;

                                        attrColumnsGroupNode.Nodes.Add(newNode);
                                        if (usingSavedRegKeyInfo)
                                        {
                                            newNode.Expand();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Group expansion is applied only to a group created in this call.
                if (!wasTransposeNodeAlreadyPresent)
                {
                    if (groupIsExpanded)
                    {
                        attrColumnsGroupNode.Expand();
                    }
                }
                // Scrolls the tree so the transposed group is in view after it is built or
                // changed.
                attrColumnsGroupNode.EnsureVisible();
            }
        }
        /// <summary>
        /// Removes space between pipe symbols from the tag name prior to inserting
        /// it in the worksheet.
        /// </summary>
        /// <param name="name">The name of the tag.</param>
        /// <returns>
        /// The tag name with spaces removed between the pipe symbols.
        /// </returns>
        private string CorrectPipeSymbol(string name)
        {
            // Example: "Area | Pump" becomes "Area|Pump" after both passes; a null or empty name
            // is returned as it came.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            name = this.SpaceBefore.Replace(name, @"|");
            name = this.SpaceAfter.Replace(name, @"|");
            return name;
        }

        /// <summary>
        /// Checks or unchecks all columns in the tree.
        /// </summary>
        /// <param name="selectAll">
        /// A value to indicate whether to check or uncheck all the columns in
        /// the tree.  If the value is true, all the columns are checked,
        /// otherwise they are all unchecked.
        /// </param>
        private void selectDeselectAllColumns(bool selectAll)
        {
            try
            {
                // Only top-level nodes are set directly; their children follow through the
                // AfterCheck cascade, and nodes whose CanCheck is false are skipped.
                updateColumnCount = false;
                foreach (ColumnTreeNode node in desiredColumnsTreeView.Nodes)
                {
                    if (node != null && node.CanCheck)
                    {
                        if (node.IsPrimarySelectedType)
                        {
                            // Presetting the primary group's toggle makes Clear All leave it
                            // checked with its columns cleared, and Select All leave it checked
                            // with all its columns checked.
                            node.PreviouslyChecked = selectAll;
                        }
                        // When the state already matches, the handler still runs, so the children
                        // are brought in line with the group.
                        if (node.Checked == selectAll)
                        {
                            // Mono raises AfterCheck only on a change, Windows on every set
                            desiredColumnsTreeView_AfterCheck(desiredColumnsTreeView, new TreeViewEventArgs(node));
                        }
                        else
                        {
                            node.Checked = selectAll;
                        }
                    }
                }
                // Counts once after all groups are set, since counting was suspended in the loop.
                UpdateSelectionCounts();
            }
            finally
            {
                updateColumnCount = true;
            }
        }
        /// <summary>
        /// Appends the column header names to the specified registry subkey's
        /// name value pair and order indexes them as they appear from within 
        /// the saveColumns collection.
        /// </summary>
        /// <param name="regKeyName">
        /// The Base registry subkey to hold the ordered header values.
        /// </param>
        /// <param name="nodes">
        /// The collections of tree nodes to cycle through as potential
        /// candidates for adding to the registry.
        /// </param>
        private void SaveColumnInformation(String regKeyName,
                                           TreeNodeCollection nodes)
        {
            // Writes each node as a numbered subkey (1, 2, ...) under regKeyName in tree order,
            // holding name, check state, expanded flag and type, then recurses into its children.
            // Example: a group second at the top with columns X and Y gives keys 2, 2\1 and 2\2.
            if (!string.IsNullOrEmpty(regKeyName) && nodes != null)
            {
                bool foundRequCol = false;
                int orderIndex = 1;
                string orderIndexStr;
                foreach(ColumnTreeNode colNode in nodes)
                {
                    if (colNode != null)
                    {
                        // The number of the node labelled as required columns, matched by display
                        // text ignoring case, is recorded on the parent key so ArrangeTypes can
                        // skip it and AddRequiredColsToTree can find it.
                        if (!foundRequCol &&
                            string.Equals(colNode.Text,
                                          PIAFBuilder.Properties.Resources.LABEL_Required_Columns, 
                                          StringComparison.OrdinalIgnoreCase))
                        {
                            UserSettings.SaveRegistryString(regKeyName,
                                PIAFBuilder.Properties.NonTranslatable.
                                            LABEL_RequiredColumnsIndexRegValue,
                                orderIndex.ToString(CultureInfo.InvariantCulture));
                            foundRequCol = true;
                        }

                        orderIndexStr = regKeyName + "\\" +
                                        orderIndex.ToString(
                                        CultureInfo.InvariantCulture);
                        string colName = colNode.Name;
                        // Name is preferred because column nodes keep the full header there; group
                        // nodes have only Text.
                        if (string.IsNullOrEmpty(colName))
                        {
                            colName = colNode.Text;
                        }
                        UserSettings.SaveRegistryString(orderIndexStr,
                            PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue,
                            colName);
                        // CheckState rather than Checked is stored; readers count only the
                        // nodeChecked value as checked.
                        UserSettings.SaveInt(orderIndexStr,
                            PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue,
                            colNode.CheckState);
                        UserSettings.SaveBool(orderIndexStr,
                            PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue,
                            colNode.IsExpanded);
                        Type objType = typeof(Object);
                        // Group nodes store their type name, which ArrangeTypes matches against
                        // types; the transposed group is also flagged so it can be rebuilt from
                        // its keys.
                        if (colNode.Tag is Type)
                        {
                            objType = (Type)colNode.Tag;
                            UserSettings.SaveRegistryString(orderIndexStr,
                                PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue,
                                objType.Name);
                            if (colNode == this.attrColumnsGroupNode)
                            {
                                UserSettings.SaveBool(orderIndexStr,
                                    PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelTransposedAttributesValue,
                                    true);
                            }
                        }
                        else if (colNode.Tag is AFCsvColumn)
                        {
                            // Column nodes store their object type under a separate value name,
                            // and columns inside the transposed group carry the transposed flag
                            // too.
                            AFCsvColumn csvCol = (AFCsvColumn)colNode.Tag;
                            objType = csvCol.ObjType;
                            UserSettings.SaveRegistryString(orderIndexStr,
                                PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderParentAFObjectTypeRegValue,
                                objType.Name);
                            if (colNode.Parent == this.attrColumnsGroupNode)
                            {
                                UserSettings.SaveBool(orderIndexStr,
                                    PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelTransposedAttributesValue,
                                    true);
                            }
                        }

                        // Children are written under this node's numbered key, and the numbering
                        // starts again at 1 for each level.
                        SaveColumnInformation(orderIndexStr,
                                              colNode.Nodes);
                        orderIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Brings the worksheet's header row in line with the checked columns, either by reordering
        /// existing header columns in place or by rewriting the row. A rewrite happens when the
        /// replace box is checked, when the sheet has no used rows, or when no header boundary is
        /// found.
        /// </summary>
        private void RearrangeColumnsIfNeeded()
        {
            bool forceWorksheetTemplatedColsRewrite = this.ReplaceExistingHeaders;
            IList<AFCsvColumn> columnInfo = GetImportColumnInfo(null);
            if (columnInfo != null)
            {
                Excel.Worksheet sheet = Globals.ThisAddIn.ActiveWorksheet;
                if (sheet != null)
                {
                    // Screen updating is turned off for the edits and set back to its earlier
                    // value in finally, together with the cursor.
                    bool prevScreenUpdateStatus = sheet.Application.ScreenUpdating;
                    sheet.Application.ScreenUpdating = false;
                    try
                    {
                        SetWaitCursor(this, true);

                        ImportSettings ImportOptions = Globals.ThisAddIn.ImportOpts;
                        
                        int rows = ThisAddIn.GetUsedRowCount(sheet, 1, 1,
                                          ThisAddIn.MaxCol);
                        if (rows <= 0)
                        {
                            forceWorksheetTemplatedColsRewrite = true;
                        }
                        
                        if (!forceWorksheetTemplatedColsRewrite)
                        {
                            int lastCol = ThisAddIn.GetLastColumnBeforeBorder(
                                                           sheet, 1, 1, 1);
                            if (lastCol > 0)
                            {
                                bool domUpdated = false;
                                List<string> colsFromSheet = new List<string>();
                                // For each desired column i, counted from 1, the header row is
                                // reread because earlier moves and inserts shift columns. A header
                                // found at another position is moved to column i by copy, insert,
                                // paste and deletion of the source column; example: desired [A, B]
                                // with sheet [B, A] ends as [A, B].
                                for (int i = 1; i <= columnInfo.Count; i++)
                                {
                                    AFCsvColumn desiredColumn = columnInfo[i - 1];
                                    if (desiredColumn != null)
                                    {
                                        string desiredColName = desiredColumn.ToString();
                                        if (!string.IsNullOrEmpty(desiredColName))
                                        {
                                            bool desiredColumnExists = false;
                                            colsFromSheet.Clear();
                                            lastCol = ThisAddIn.GetLastColumnBeforeBorder
                                                      (sheet, 1, 1, 1);
                                            if (lastCol > 0)
                                            {
                                                ThisAddIn.GetCellValues(sheet, 1, 
                                                                  lastCol, colsFromSheet);
                                                int colFromSheetCnt = colsFromSheet.Count;
                                                for (int j = 0; j < colFromSheetCnt; j++)
                                                {
                                                    string colNameFromSheet = colsFromSheet[j];
                                                    if (string.Equals(colNameFromSheet,
                                                        desiredColName,
                                                        StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        desiredColumnExists = true;
                                                        // The header is already in its place when its
                                                        // 0-based position j equals i - 1.
                                                        if (j == (i - 1))
                                                        {
                                                            break;
                                                        }
                   
                                                        Excel.Range temp1ColRange =
                                                              ((Excel.Range)sheet.Cells[1, j + 1]).EntireColumn;
                                                        if (temp1ColRange == null)
                                                        {
                                                            break;
                                                        }
                                                        temp1ColRange.Copy(System.Reflection.Missing.Value);
                                                        Excel.Range temp2ColRange =
                                                              ((Excel.Range)sheet.Cells[1, i]).EntireColumn;
                                                        if (temp2ColRange == null)
                                                        {
                                                            break;
                                                        }
                                                        temp2ColRange.Insert(
                                                          Excel
                                                          .XlInsertShiftDirection
                                                            .xlShiftToRight,
                                                        System.Type.Missing);
                                                        Excel.Range temp3ColRange =
                                                              ((Excel.Range)sheet.Cells[1, i]).EntireColumn;
                                                        temp3ColRange.PasteSpecial(
                                                          Excel.XlPasteType
                                                             .xlPasteAll,
                                                          Excel.XlPasteSpecialOperation
                                                             .xlPasteSpecialOperationNone,
                                                          System.Reflection.Missing.Value,
                                                          System.Reflection.Missing.Value);
                                                        temp1ColRange.Delete(
                                                          System.Reflection.Missing.Value);
                                                        temp1ColRange = null;
                                                        temp3ColRange = null;
                                                        domUpdated = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            

                                            // A desired header missing from the sheet gets a new
                                            // column inserted at i, with the header in row 1 and
                                            // no fill pattern.
                                            if (!desiredColumnExists)
                                            {
                                                sheet.Columns[i].Insert(
                                                      System.Type.Missing,
                                                      System.Type.Missing);
                                                sheet.Cells[1, i].Value =
                                                                    desiredColName;
                                                sheet.Cells[1, i].EntireColumn.Interior.Pattern =
                                                                 Excel.XlPattern.xlPatternNone;
                                                domUpdated = true;
                                            }
                                        }
                                    }
                                }
                                // Everything right of the desired columns, up to the last header
                                // found by the last reread, is deleted, so unchecked headers leave
                                // the sheet. Example: three desired columns and lastCol 5 delete
                                // columns 4 and 5.
                                int desiredCols = columnInfo.Count;
                                if (lastCol > desiredCols)
                                {
                                    Excel.Range excessColRange =
                                           ThisAddIn.GetCellRange(sheet,
                                                                  1,
                                                                  desiredCols + 1,
                                                                  1,
                                                                  lastCol).EntireColumn;
                                    if (excessColRange != null)
                                    {
                                        excessColRange.Delete(
                                               System.Reflection.Missing.Value);
                                    }

                                }
                                // After any change, the first cell is selected.
                                if (domUpdated)
                                {
                                    sheet.Cells[1, 1].Select();
                                }
                            }
                            else
                            {
                                // No header boundary was found, so the code falls back to a full
                                // rewrite of the header row.
                                forceWorksheetTemplatedColsRewrite = true;
                            }
                        }

                        if (forceWorksheetTemplatedColsRewrite)
                        {
                            // Defaults to OverwriteAddEmptyCellBoundary when no import settings
                            // exist; ClearWorksheet wipes the used range and its fill first.
                            WorksheetOverwriteOptions overwriteOptions =
                                       WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary;
                            if (ImportOptions != null)
                            {
                                overwriteOptions = ImportOptions.OverwriteOption;
                            }

                            if (overwriteOptions ==
                                WorksheetOverwriteOptions.ClearWorksheet)
                            {
                                Excel.Range usedRange = sheet.UsedRange;
                                if (usedRange != null)
                                {
                                    usedRange.Interior.Pattern =
                                       Excel.XlPattern.xlPatternNone;
                                    usedRange.Clear();
                                }


                            }

                            // Row 1 receives the headers in bold, in the order GetImportColumnInfo
                            // returns them.
                            int selectionIndicatorRow = 1;
                            Excel.Range firstRow =
                                sheet.Cells[selectionIndicatorRow, 1];
                            if (firstRow != null)
                            {
                                firstRow.EntireRow.Font.Bold = true;
                            }
                            string idtyString =
                                  PIAFBuilder.Properties.NonTranslatable.COL_HDG_Identity;
                            int idtyStringIndex = -1;
                            int lastCol1 = 1;
                            // lastCol1 ends one past the last column; a column with an empty name
                            // leaves its cell unwritten but still takes a position. Example: four
                            // columns leave lastCol1 at 5.
                            for (; lastCol1 <= columnInfo.Count; lastCol1++ )
                            {
                                AFCsvColumn desiredColumn =
                                    columnInfo[lastCol1 - 1];
                                if (desiredColumn != null)
                                {
                                    string desiredColName = desiredColumn.ToString();
                                    if (!string.IsNullOrEmpty(desiredColName))
                                    {
                                        if (string.Compare(desiredColName, idtyString, 
                                                           StringComparison.OrdinalIgnoreCase)
                                            == 0)
                                        {
                                            idtyStringIndex = lastCol1;
                                        }
                                        sheet.Cells[selectionIndicatorRow, lastCol1] =
                                                                        desiredColName;
                                    }
                                }
                            }
                            // Clears ColumnsToClear cells starting right after the headers so old
                            // headers beyond the new set disappear; the check keeps at least one
                            // cell when ColumnsToClear is below 1. Example: lastCol1 5 with
                            // ColumnsToClear 10 clears columns 5 to 14.
                            int lastCol2 = lastCol1 + (ThisAddIn.ColumnsToClear - 1);
                            if (lastCol2 < lastCol1)
                            {
                                lastCol2 = lastCol1;
                            }
                            Excel.Range clearTempRng = sheet.Cells.Range[
                                sheet.Cells[selectionIndicatorRow, lastCol1],
                                sheet.Cells[selectionIndicatorRow, lastCol2]];
                            if (clearTempRng != null)
                            {
                                clearTempRng.Interior.Pattern =
                                                             Excel.XlPattern.xlPatternNone;
                                clearTempRng.Clear();
                            }
                            // When an identity column is present, row 2 becomes the selection
                            // indicator row: cleared across the header span, labelled in column 1,
                            // and given the identity text with TEXT_Space occurrences removed
                            // under the identity header.
                            if (idtyStringIndex > 0)
                            {
                                selectionIndicatorRow++;
                                Excel.Range indicatorRowRng = sheet.Cells.Range[
                                    sheet.Cells[selectionIndicatorRow, 1],
                                    sheet.Cells[selectionIndicatorRow, lastCol2]];
                                if (indicatorRowRng != null)
                                {
                                    indicatorRowRng.Interior.Pattern =
                                                             Excel.XlPattern.xlPatternNone;
                                    indicatorRowRng.Clear();
                                }
                                sheet.Cells[selectionIndicatorRow, 1] =
                                           PIAFBuilder.Properties.NonTranslatable.LABEL_SelectionIndicator;

                                StringBuilder identityString =
                                              new StringBuilder(GetSelectedIdentityString());
                                identityString.Replace(PIAFBuilder.Properties.NonTranslatable.TEXT_Space,
                                                       "");
                                sheet.Cells[selectionIndicatorRow, idtyStringIndex] =
                                                     identityString.ToString();
                            }

                            // Every other overwrite option clears cells below the header rows
                            // through ClearAppropriateCells, starting from the last header row
                            // used.
                            if (overwriteOptions !=
                                WorksheetOverwriteOptions.ClearWorksheet)
                            {
                                ThisAddIn.ClearAppropriateCells(sheet, 
                                       selectionIndicatorRow, lastCol2,
                                       overwriteOptions);
                            }
                        }

                        // Columns are autofit unless import settings exist and turn that off.
                        if (ImportOptions == null ||
                            (ImportOptions != null &&
                             ImportOptions.AutoExpandColumns))
                        {
                            sheet.Cells.EntireColumn.AutoFit();
                        }
                    }
                    finally
                    {
                        sheet.Application.ScreenUpdating =
                                          prevScreenUpdateStatus;
                        SetWaitCursor(this, false);
                    }
                }
            }
        }
        #endregion

        #region AFFormBase
        /// <summary>
        /// Recomputes the placement of the controls when needed.
        /// </summary>
        protected void RelayoutControls()
        {
            // While the form is hidden, the pass is deferred: RelayOutTheControls requests the
            // post-process event, which reruns this method later.
            if (!Visible)
            {
                this.RelayOutTheControls = true;
                return;
            }
            try
            {
                int checkBoxTopMargin =
                    ReplaceExistingHeadersCheckBox.Top -
                    ReplaceExistingHeadersCheckBox.Margin.Top;
                int checkBoxBottomMargin =
                    ReplaceExistingHeadersCheckBox.Bottom +
                    ReplaceExistingHeadersCheckBox.Margin.Bottom;
                int okButtonTopMargin = colSelectOKBtn.Top -
                                        colSelectOKBtn.Margin.Top;
                int descBoxBottomMargin = (selectedColDescTextBox.Bottom +
                                           selectedColDescTextBox.Margin.Bottom);
                int checkBoxTopNewLocation = 0;

                // Runs only when the replace box overlaps the description box or the OK button.
                // The box is centred in the gap; example: description bottom 200, OK top 240, box
                // height 17 with bottom margin 3 gives top 200 + (20 - 10) = 210.
                if (checkBoxTopMargin <= descBoxBottomMargin ||
                    checkBoxBottomMargin >= okButtonTopMargin)
                {
                    checkBoxTopNewLocation = descBoxBottomMargin +
                             ((okButtonTopMargin - descBoxBottomMargin) / 2 -
                              ((ReplaceExistingHeadersCheckBox.Height +
                                ReplaceExistingHeadersCheckBox.Margin.Bottom) / 2));
                    // When the centred box still reaches the OK button, the description box is
                    // shortened by the box height plus its vertical margins and the centring is
                    // repeated.
                    if (checkBoxTopNewLocation +
                        ReplaceExistingHeadersCheckBox.Height +
                        ReplaceExistingHeadersCheckBox.Margin.Bottom >=
                        okButtonTopMargin)
                    {
                        selectedColDescTextBox.Height -=
                            ReplaceExistingHeadersCheckBox.Height +
                            ReplaceExistingHeadersCheckBox.Margin.Vertical;

                        descBoxBottomMargin =
                            selectedColDescTextBox.Top +
                            selectedColDescTextBox.Height +
                            selectedColDescTextBox.Margin.Bottom;

                        checkBoxTopNewLocation = descBoxBottomMargin +
                                 ((okButtonTopMargin - descBoxBottomMargin) / 2 -
                                  ((ReplaceExistingHeadersCheckBox.Height +
                                    ReplaceExistingHeadersCheckBox.Margin.Bottom) / 2));
                    }

                    if (ReplaceExistingHeadersCheckBox.Top != checkBoxTopNewLocation)
                    {
                        ReplaceExistingHeadersCheckBox.Top = checkBoxTopNewLocation;
                    }
                }
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Adjusts the controls to compensate for any slight differences in text din
        /// the native language and english.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            // Nothing is rearranged unless automatic child layout is on.
            if (!AutoLayoutChildren)
            {
                return;
            }
            try
            {
                this.SuspendLayout();
                // Lay out the selection buttons to prevent overlap situations
                Control[] overlappingControls1 = { clearAllBtn,
                                                   selectAllBtn,
                                                   AddAttributeColsBtn };
                // The three selection buttons are spread horizontally only when they overlap, for
                // example after translated captions grow.
                if (DrawingHelper.OverlappingHorizontalControlsExist(
                                  overlappingControls1))
                {
                    DrawingHelper.LayoutControlsHorizontal(overlappingControls1, -1,
                                                           true);
                }
            }
            catch (Exception) { }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Recomputes the placement of the controls whenever the size of
        /// the dialog box changes.
        /// </summary>
        /// <param name="e">
        /// A standard event arguments parameter commonly used by Windows.
        /// </param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Each resize rechecks the placement of the replace box.
            RelayoutControls();
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            // Runs a layout pass deferred while the form was hidden; the flag is cleared first, so
            // the pass is requested again only if the form is still hidden.
            if (this.RelayOutTheControls)
            {
                this.RelayOutTheControls = false;
                RelayoutControls();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // The italic font is created by this form and shared by several nodes, so it is
            // disposed once here after the base disposal.
            if (disposing && italicNodeFont != null)
            {
                italicNodeFont.Dispose();
                italicNodeFont = null;
            }
        }
        private bool RelayOutTheControls
        {
            get
            {
                return mRelayOutTheControls;
            }
            set
            {
                mRelayOutTheControls = value;
                // Setting true also asks the base form for a post-process event, which later calls
                // ExecutePostProcessEvent.
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        private Regex SpaceBefore
        {
            get
            {
                if (mSpaceBefore == null)
                {
                    // Compiled once on first use; matches a whitespace run directly before a pipe.
                    mSpaceBefore = new Regex(@"\s+\|",
                                   RegexOptions.Compiled | RegexOptions.Singleline);
                }
                return mSpaceBefore;
            }
        }

        private Regex SpaceAfter
        {
            get
            {
                if (mSpaceAfter == null)
                {
                    // Compiled once on first use; matches a whitespace run directly after a pipe.
                    mSpaceAfter = new Regex(@"\|\s+",
                                  RegexOptions.Compiled | RegexOptions.Singleline);
                }
                return mSpaceAfter;
            }
        }

        #endregion
        #region Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Closes the form with Cancel and saves nothing; it is also the form's CancelButton.
        /// </summary>
        private System.Windows.Forms.Button colSelectCancelBtn;
        /// <summary>
        /// Its click handler saves and edits the sheet first, then the form closes with
        /// DialogResult.OK; it is also the form's AcceptButton.
        /// </summary>
        private System.Windows.Forms.Button colSelectOKBtn;
        /// <summary>
        /// Holds IdentityWrapper items in the order added; its selection change rebuilds the tree.
        /// </summary>
        private OSIsoft.AF.UI.AFComboBox objectTypeComboBox;
        private System.Windows.Forms.Label objectTypeLabel;
        private System.Windows.Forms.Button clearAllBtn;
        private System.Windows.Forms.TextBox selectedColDescTextBox;
        private System.Windows.Forms.Label colDescriptionLabel;
        /// <summary>
        /// Shows check boxes; BeforeCheck, AfterCheck and AfterSelect are wired to it in
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.TreeView desiredColumnsTreeView;
        private System.Windows.Forms.Button MoveSelectionDownBtn;
        private System.Windows.Forms.Button MoveSelectionUpBtn;
        private System.Windows.Forms.Button AddAttributeColsBtn;
        private System.Windows.Forms.Button selectAllBtn;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Shows the two counts computed by UpdateSelectionCounts.
        /// </summary>
        private System.Windows.Forms.Label numColsSelectedLabel;
        private System.Windows.Forms.Button ResetBtn;
        private System.Windows.Forms.CheckBox ReplaceExistingHeadersCheckBox;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnSelectionDlg));
            this.colSelectCancelBtn = new System.Windows.Forms.Button();
            this.colSelectOKBtn = new System.Windows.Forms.Button();
            this.objectTypeComboBox = new OSIsoft.AF.UI.AFComboBox();
            this.objectTypeLabel = new System.Windows.Forms.Label();
            this.clearAllBtn = new System.Windows.Forms.Button();
            this.selectedColDescTextBox = new System.Windows.Forms.TextBox();
            this.colDescriptionLabel = new System.Windows.Forms.Label();
            this.desiredColumnsTreeView = new System.Windows.Forms.TreeView();
            this.MoveSelectionDownBtn = new System.Windows.Forms.Button();
            this.MoveSelectionUpBtn = new System.Windows.Forms.Button();
            this.AddAttributeColsBtn = new System.Windows.Forms.Button();
            this.selectAllBtn = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ResetBtn = new System.Windows.Forms.Button();
            this.ReplaceExistingHeadersCheckBox = new System.Windows.Forms.CheckBox();
            this.numColsSelectedLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // colSelectCancelBtn
            // 
            resources.ApplyResources(this.colSelectCancelBtn, "colSelectCancelBtn");
            this.colSelectCancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.colSelectCancelBtn.Name = "colSelectCancelBtn";
            this.colSelectCancelBtn.UseVisualStyleBackColor = true;
            // 
            // colSelectOKBtn
            // 
            resources.ApplyResources(this.colSelectOKBtn, "colSelectOKBtn");
            this.colSelectOKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.colSelectOKBtn.Name = "colSelectOKBtn";
            this.colSelectOKBtn.UseVisualStyleBackColor = true;
            this.colSelectOKBtn.Click += new System.EventHandler(this.colSelectOKBtn_Click);
            // 
            // objectTypeComboBox
            // 
            resources.ApplyResources(this.objectTypeComboBox, "objectTypeComboBox");
            this.objectTypeComboBox.DropDownHeight = 1200;
            this.objectTypeComboBox.FormattingEnabled = true;
            this.objectTypeComboBox.Name = "objectTypeComboBox";
            this.objectTypeComboBox.Sorted = false;
            this.toolTip1.SetToolTip(this.objectTypeComboBox, resources.GetString("objectTypeComboBox.ToolTip"));
            this.objectTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.objectTypeComboBox_SelectedIndexChanged);
            // 
            // objectTypeLabel
            // 
            resources.ApplyResources(this.objectTypeLabel, "objectTypeLabel");
            this.objectTypeLabel.Name = "objectTypeLabel";
            // 
            // clearAllBtn
            // 
            resources.ApplyResources(this.clearAllBtn, "clearAllBtn");
            this.clearAllBtn.Name = "clearAllBtn";
            this.toolTip1.SetToolTip(this.clearAllBtn, resources.GetString("clearAllBtn.ToolTip"));
            this.clearAllBtn.UseVisualStyleBackColor = true;
            this.clearAllBtn.Click += new System.EventHandler(this.clearAllBtn_Click);
            // 
            // selectedColDescTextBox
            // 
            resources.ApplyResources(this.selectedColDescTextBox, "selectedColDescTextBox");
            this.selectedColDescTextBox.Name = "selectedColDescTextBox";
            this.selectedColDescTextBox.ReadOnly = true;
            // 
            // colDescriptionLabel
            // 
            resources.ApplyResources(this.colDescriptionLabel, "colDescriptionLabel");
            this.colDescriptionLabel.Name = "colDescriptionLabel";
            // 
            // desiredColumnsTreeView
            // 
            resources.ApplyResources(this.desiredColumnsTreeView, "desiredColumnsTreeView");
            this.desiredColumnsTreeView.CheckBoxes = true;
            this.desiredColumnsTreeView.HideSelection = false;
            this.desiredColumnsTreeView.Name = "desiredColumnsTreeView";
            this.desiredColumnsTreeView.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.desiredColumnsTreeView_BeforeCheck);
            this.desiredColumnsTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.desiredColumnsTreeView_AfterCheck);
            this.desiredColumnsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.desiredColumnsTreeView_AfterSelect);
            // 
            // MoveSelectionDownBtn
            // 
            resources.ApplyResources(this.MoveSelectionDownBtn, "MoveSelectionDownBtn");
            this.MoveSelectionDownBtn.Name = "MoveSelectionDownBtn";
            this.toolTip1.SetToolTip(this.MoveSelectionDownBtn, resources.GetString("MoveSelectionDownBtn.ToolTip"));
            this.MoveSelectionDownBtn.UseVisualStyleBackColor = true;
            this.MoveSelectionDownBtn.Click += new System.EventHandler(this.MoveSelectionDownBtn_Click);
            // 
            // MoveSelectionUpBtn
            // 
            resources.ApplyResources(this.MoveSelectionUpBtn, "MoveSelectionUpBtn");
            this.MoveSelectionUpBtn.Name = "MoveSelectionUpBtn";
            this.toolTip1.SetToolTip(this.MoveSelectionUpBtn, resources.GetString("MoveSelectionUpBtn.ToolTip"));
            this.MoveSelectionUpBtn.UseVisualStyleBackColor = true;
            this.MoveSelectionUpBtn.Click += new System.EventHandler(this.MoveSelectionUpBtn_Click);
            // 
            // AddAttributeColsBtn
            // 
            resources.ApplyResources(this.AddAttributeColsBtn, "AddAttributeColsBtn");
            this.AddAttributeColsBtn.Name = "AddAttributeColsBtn";
            this.toolTip1.SetToolTip(this.AddAttributeColsBtn, resources.GetString("AddAttributeColsBtn.ToolTip"));
            this.AddAttributeColsBtn.UseVisualStyleBackColor = true;
            this.AddAttributeColsBtn.Click += new System.EventHandler(this.AddAttributeColsBtn_Click);
            // 
            // selectAllBtn
            // 
            resources.ApplyResources(this.selectAllBtn, "selectAllBtn");
            this.selectAllBtn.Name = "selectAllBtn";
            this.toolTip1.SetToolTip(this.selectAllBtn, resources.GetString("selectAllBtn.ToolTip"));
            this.selectAllBtn.UseVisualStyleBackColor = true;
            this.selectAllBtn.Click += new System.EventHandler(this.selectAllBtn_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ResetBtn
            // 
            resources.ApplyResources(this.ResetBtn, "ResetBtn");
            this.ResetBtn.Name = "ResetBtn";
            this.toolTip1.SetToolTip(this.ResetBtn, resources.GetString("ResetBtn.ToolTip"));
            this.ResetBtn.UseVisualStyleBackColor = true;
            this.ResetBtn.Click += new System.EventHandler(this.ResetBtn_Click);
            // 
            // ReplaceExistingHeadersCheckBox
            // 
            resources.ApplyResources(this.ReplaceExistingHeadersCheckBox, "ReplaceExistingHeadersCheckBox");
            this.ReplaceExistingHeadersCheckBox.Name = "ReplaceExistingHeadersCheckBox";
            this.toolTip1.SetToolTip(this.ReplaceExistingHeadersCheckBox, resources.GetString("ReplaceExistingHeadersCheckBox.ToolTip"));
            this.ReplaceExistingHeadersCheckBox.UseVisualStyleBackColor = true;
            // 
            // numColsSelectedLabel
            // 
            resources.ApplyResources(this.numColsSelectedLabel, "numColsSelectedLabel");
            this.numColsSelectedLabel.Name = "numColsSelectedLabel";
            // 
            // ColumnSelectionDlg
            // 
            this.AcceptButton = this.colSelectOKBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.colSelectCancelBtn;
            this.Controls.Add(this.ReplaceExistingHeadersCheckBox);
            this.Controls.Add(this.ResetBtn);
            this.Controls.Add(this.numColsSelectedLabel);
            this.Controls.Add(this.selectAllBtn);
            this.Controls.Add(this.AddAttributeColsBtn);
            this.Controls.Add(this.MoveSelectionDownBtn);
            this.Controls.Add(this.MoveSelectionUpBtn);
            this.Controls.Add(this.desiredColumnsTreeView);
            this.Controls.Add(this.colDescriptionLabel);
            this.Controls.Add(this.selectedColDescTextBox);
            this.Controls.Add(this.clearAllBtn);
            this.Controls.Add(this.objectTypeLabel);
            this.Controls.Add(this.objectTypeComboBox);
            this.Controls.Add(this.colSelectOKBtn);
            this.Controls.Add(this.colSelectCancelBtn);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColumnSelectionDlg";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #endregion Designer generated code

        #region Private Classes

        /// <summary>
        /// TreeNode with flags for whether it may be checked or moved, whether it is the primary
        /// type's group, the toggle AfterCheck uses for that group, and an integer check state that
        /// is saved to the registry.
        /// </summary>
        private class ColumnTreeNode : TreeNode
        {
            public const int nodeNotChecked = 0;
            public const int nodeChecked = 1;
            public const int someChildrenChecked = 2;

            private bool checkable = true;
            private bool movable = true;
            /// <summary>
            /// Starts true, so the first uncheck of the primary group ends with all of its columns
            /// checked again.
            /// </summary>
            private bool bPreviouslyChecked = true;
            private bool primarySelectedType = false;
            /// <summary>
            /// Starts at nodeNotChecked; the hiding Checked property and AfterCheck keep it in step
            /// with the node's check box.
            /// </summary>
            private int checkState = 0;
            
            internal ColumnTreeNode() : base()
            {
                Initialize();
            }
            internal ColumnTreeNode(string nodeText) : base(nodeText)
            {
                Initialize();
            }
            
            /// <summary>
            /// Sets the same defaults as the field initializers, for both constructors.
            /// </summary>
            private void Initialize()
            {
                checkable = true;
                movable = true;
                bPreviouslyChecked = true;
                primarySelectedType = false;
            }

            /// <summary>
            /// Hides TreeNode.Checked with new, so only code holding a ColumnTreeNode reference
            /// reaches this setter; clicks in the tree go through the base property, which is why
            /// AfterCheck also sets CheckState.
            /// </summary>
            public new bool Checked
            {
                get
                {
                    return base.Checked;
                }
                set
                {
                    // On an attached node this raises BeforeCheck and AfterCheck before CheckState
                    // is set below; AfterCheck sets it the same way.
                    base.Checked = value;
                    if (value)
                    {
                        this.CheckState = nodeChecked;
                    }
                    else
                    {
                        this.CheckState = nodeNotChecked;
                    }
                }
            }

            internal bool CanCheck
            {
                get { return checkable; }
                set { checkable = value; }
            }

            internal bool IsMovable
            {
                get { return movable; }
                set { movable = value; }
            }

            internal bool IsPrimarySelectedType
            {
                get { return primarySelectedType; }
                set { primarySelectedType = value; }
            }

            internal bool PreviouslyChecked
            {
                get { return bPreviouslyChecked; }
                set { bPreviouslyChecked = value;}
            }

            /// <summary>
            /// Accepts only the three check-state codes; any other value throws
            /// ArgumentOutOfRangeException carrying that value.
            /// </summary>
            internal int CheckState
            {
                get
                {
                    return this.checkState;
                }
                set
                {
                    if (value == nodeNotChecked ||
                        value == nodeChecked ||
                        value == someChildrenChecked)
                    {
                        this.checkState = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", value,
                                PIAFBuilder.Properties.Resources.MSG_ErrorInvalidCheckStateForColumnSelection);
                    }
                }
            }
        }

        #endregion

    }
}
