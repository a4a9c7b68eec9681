/*
 * Holds the import options, each backed by a field with a starting value, and persists them as
 * named values under a registry key through UserSettings. Every setter follows one rule: it marks
 * the instance dirty only when the new value differs and no load is in progress. Load fills the
 * properties from stored values, falling back to defaults, and Save writes the same ten values
 * back under PersistRegKeyName before calling the base class. The eight booleans use GetBool and
 * SaveBool, the time context uses a registry string, and the overwrite option uses an integer.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Excel = Microsoft.Office.Interop.Excel;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
    /// <summary>
    /// Private helper class that manages user settings for the AF Builder Import Options.
    /// </summary>
    internal class ImportSettings : BuilderSettings
    {
        #region Private Constants

        /// <summary>
        /// Fallbacks handed to UserSettings in Load when a value has not been stored; most of them
        /// also seed the matching field below, so changing one can change both the starting value
        /// and the fallback.
        /// </summary>
        private const bool kbImportReferencedDataDefault = false;
        private const bool kbImportTransposedDataDefault = false;
        private const bool kbAppendUOMsToValuesDefault = false;
        private const bool kbAutoExpandColumnsDefault = true;
        private const bool kbShowSimplifiedConfigStringsDefault = true;
        private const bool kbAlwaysPromptForColumnSelectionsDefault = true;
        private const bool kbPromptForOverwriteDefault = true;
        private const bool kbShadeNonApplicableCellsDefault = false;
        /// <summary>
        /// The overwrite option is an enum persisted as an integer, so Load casts this default to
        /// int before passing it to GetInt.
        /// </summary>
        private const WorksheetOverwriteOptions kwOverwriteOptionDefault = WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary;

        #endregion

        #region Private Members

        /// <summary>
        /// True only while Load runs; each setter checks it so that applying stored values never
        /// raises IsDirty.
        /// </summary>
        private bool loading = false;
        private bool importReferencedData = kbImportReferencedDataDefault;
        private bool importTransposedData = kbImportTransposedDataDefault;
        private bool appendUOMsToValues = kbAppendUOMsToValuesDefault;
        private bool autoExpandColumns = kbAutoExpandColumnsDefault;
        private bool showSimplifiedConfigStrings = kbShowSimplifiedConfigStringsDefault;
        private bool promptForColumnSelections = kbPromptForOverwriteDefault;
        private bool promptForOverwrite = kbPromptForOverwriteDefault;
        private bool shadeNonApplicableCells = kbShadeNonApplicableCellsDefault;
        /// <summary>
        /// Starts from a resource string. When Load has a key, it replaces this with the stored
        /// string, passing the literal "*" as the fallback.
        /// </summary>
        private string importDataTimeContext = Resources.LABEL_TimeNowAbbreviation;
        private WorksheetOverwriteOptions overwriteOption = kwOverwriteOptionDefault;

        #endregion

        #region Constructors
        /// <summary>
        /// Chains to the key constructor with an empty name; with that name, Load and Save handle
        /// none of this class's ten values.
        /// </summary>
        internal ImportSettings()
            : this(String.Empty)
        {
        }

        internal ImportSettings(string regKeyName)
            : base(regKeyName)
        {
        }

        #endregion

        #region Internal
        internal bool ImportReferencedData
        {
            get { return importReferencedData; }
            set
            {
                // For example, if importReferencedData is false, assigning true outside a load
                // sets IsDirty, while assigning false again leaves it as it was; the flag is only
                // ever raised here, never cleared.
                if (!loading && value != importReferencedData)
                {
                    IsDirty = true;
                }
                importReferencedData = value;
            }
        }

        internal bool ImportTransposedData
        {
            get { return importTransposedData; }
            set
            {
                if (!loading && value != importTransposedData)
                {
                    IsDirty = true;
                }
                importTransposedData = value;
            }
        }

        internal bool AppendUOMsToValues
        {
            get { return appendUOMsToValues; }
            set
            {
                if (!loading && value != appendUOMsToValues)
                {
                    IsDirty = true;
                }
                appendUOMsToValues = value;
            }
        }
        
        /// <summary>
        /// Unlike most options here, this one starts as true, so a stored false is what turns it
        /// off.
        /// </summary>
        internal bool AutoExpandColumns
        {
            get { return autoExpandColumns; }
            set
            {
                if (!loading && value != autoExpandColumns)
                {
                    IsDirty = true;
                }
                autoExpandColumns = value;
            }
        }

        internal bool ShowSimplifiedConfigStrings
        {
            get { return showSimplifiedConfigStrings; }
            set
            {
                if (!loading && value != showSimplifiedConfigStrings)
                {
                    IsDirty = true;
                }
                showSimplifiedConfigStrings = value;
            }
        }

        internal bool AlwaysPromptForColumnSelections
        {
            get { return promptForColumnSelections; }
            set
            {
                if (!loading && value != promptForColumnSelections)
                {
                    IsDirty = true;
                }
                promptForColumnSelections = value;
            }
        }

        internal bool PromptForOverwrite
        {
            get { return promptForOverwrite; }
            set
            {
                if (!loading && value != promptForOverwrite)
                {
                    IsDirty = true;
                }
                promptForOverwrite = value;
            }
        }

        internal bool ShadeNonApplicableCells
        {
            get { return shadeNonApplicableCells; }
            set
            {
                if (!loading && value != shadeNonApplicableCells)
                {
                    IsDirty = true;
                }
                shadeNonApplicableCells = value;
            }
        }

        internal string ImportDataTimeContext
        {
            get { return importDataTimeContext; }
            set
            {
                // The static String.Equals compares ordinally and accepts null on either side.
                // Changing only letter case marks the settings dirty, while assigning null over
                // null does not.
                if (!loading && !String.Equals(value, importDataTimeContext))
                {
                    IsDirty = true;
                }
                importDataTimeContext = value;
            }
        }

        internal WorksheetOverwriteOptions OverwriteOption
        {
            get { return overwriteOption; }
            set
            {
                // Enum values compare by their underlying integer, so any different value counts
                // as a change.
                if (!loading && value != overwriteOption)
                {
                    IsDirty = true;
                }
                overwriteOption = value;
            }
        }

        /// <summary>
        /// <see cref="BuilderSettings.Load(string)"/>
        /// </summary>
        internal override void Load(string regKeyName)
        {
            // The try/finally guarantees that loading is cleared even if base.Load or a read
            // throws. Otherwise later edits through the setters would never set IsDirty.
            try
            {
                //  Blocking any issues with dirty flags while loading values
                loading = true;
                // The base load runs before this class's own values are read, inside the same
                // guarded block.
                base.Load(regKeyName);

                // With a null or empty key only the base load happens, and every property keeps
                // its current value.
                if (!String.IsNullOrEmpty(regKeyName))
                {
                    ImportReferencedData = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_ImportReferencedDataRegValue, kbImportReferencedDataDefault);
                    ImportTransposedData = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_ImportTransposedDataRegValue, kbImportTransposedDataDefault);
                    // Unlike its neighbours, the fallback here is the literal "*" rather than a
                    // named constant or the field's starting value.
                    ImportDataTimeContext = UserSettings.GetRegistryString(regKeyName, NonTranslatable.LABEL_ImportDataTimeContextValue, "*");
                    AppendUOMsToValues = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_AppendUOMsRegValue, kbAppendUOMsToValuesDefault);
                    AutoExpandColumns = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_AutoExpandColumnsRegValue, kbAutoExpandColumnsDefault);
                    ShowSimplifiedConfigStrings = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_ShowSimplifiedConfigStringsRegValue, kbShowSimplifiedConfigStringsDefault);
                    AlwaysPromptForColumnSelections = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_AlwaysPromptForColumnSelectionsRegValue, kbAlwaysPromptForColumnSelectionsDefault);
                    PromptForOverwrite = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_PromptForOverwriteRegValue, kbPromptForOverwriteDefault);
                    ShadeNonApplicableCells = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_ShadeNonApplicableCellsRegValue, kbShadeNonApplicableCellsDefault);
                    // The stored integer is cast back to WorksheetOverwriteOptions, mirroring the
                    // int that Save writes.
                    OverwriteOption = (WorksheetOverwriteOptions)UserSettings.GetInt(regKeyName, NonTranslatable.LABEL_OverwriteOptionRegValue, (int)kwOverwriteOptionDefault);
                }
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// <see cref="BuilderSettings.Save()"/>
        /// </summary>
        internal override void Save()
        {
            // Writes nothing when PersistRegKeyName is null or empty. Otherwise all ten values go
            // under the same value names that Load reads.
            if (!String.IsNullOrEmpty(PersistRegKeyName))
            {
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_ImportReferencedDataRegValue, ImportReferencedData);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_ImportTransposedDataRegValue, ImportTransposedData);
                // The time context is the one value saved as a string; Load reads it back with
                // GetRegistryString.
                UserSettings.SaveRegistryString(PersistRegKeyName, NonTranslatable.LABEL_ImportDataTimeContextValue, ImportDataTimeContext);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_AppendUOMsRegValue, AppendUOMsToValues);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_AutoExpandColumnsRegValue, AutoExpandColumns);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_ShowSimplifiedConfigStringsRegValue, ShowSimplifiedConfigStrings);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_AlwaysPromptForColumnSelectionsRegValue, AlwaysPromptForColumnSelections);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_PromptForOverwriteRegValue, PromptForOverwrite);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_ShadeNonApplicableCellsRegValue, ShadeNonApplicableCells);
                // The enum is written as its integer so that Load's GetInt and cast can restore
                // it.
                UserSettings.SaveInt(PersistRegKeyName, NonTranslatable.LABEL_OverwriteOptionRegValue, (int)OverwriteOption);
            }
            // The base save runs after this class's values are written, whether or not a key was
            // set.
            base.Save();
        }
        #endregion
    }
}
