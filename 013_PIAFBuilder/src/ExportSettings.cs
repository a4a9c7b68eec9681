/*
 * Holds the export options shown by the options dialog, each in its own field, and persists them
 * as named values under a registry key through UserSettings. The dialog creates an instance with a
 * key and copies the values into its controls. When the user presses OK, it writes the controls
 * back through the property setters and calls Save. Each setter marks the instance dirty only when
 * the value actually changes outside a load, so reading stored values never counts as an edit.
 * Load and Save handle the same four values, each with a matching default constant.
 */
using System;
using PIAFBuilder.Properties;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace PIAFBuilder
{
    /// <summary>
    /// Private helper class that manages user settings for the AF Builder Export Options.
    /// </summary>
    internal class ExportSettings : BuilderSettings
    {
        #region Private Constants

        /// <summary>
        /// Defaults that Load passes to UserSettings as fallbacks when a value has not been stored;
        /// the first three also seed their fields below.
        /// </summary>
        private const bool kbEnableDeletionDefault = false;
        private const bool kbCreateOrUpdatePIPointsDefault = false;
        private const bool kbAutomaticallyCreateCategoriesDefault = false;
        /// <summary>
        /// Stored as an integer, so Load casts this default to int for the lookup and casts the
        /// result back to the enum.
        /// </summary>
        private const PIImportMode kpEditModeDefault = PIImportMode.CreateAndEditIfExists;

        #endregion

        #region Private Members

        /// <summary>
        /// Set only while Load runs, so that setters assign stored values without raising IsDirty.
        /// </summary>
        private bool loading = false;
        private bool enableDeletion = kbEnableDeletionDefault;
        private bool createOrUpdatePIPoints = kbCreateOrUpdatePIPointsDefault;
        private bool automaticallyCreateCategories = kbAutomaticallyCreateCategoriesDefault;
        private PIImportMode editMode = PIImportMode.CreateAndEditIfExists;

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the key constructor with an empty name; with that name, Load and Save skip all
        /// four of this class's values.
        /// </summary>
        internal ExportSettings()
            : this(String.Empty)
        {
        }

        internal ExportSettings(string regKeyName)
            : base(regKeyName)
        {
        }

        #endregion

        #region Internal
        internal bool AutomaticallyCreateCategories
        {
            get { return automaticallyCreateCategories; }
            set
            {
                // For example, if this is false after a load, assigning false again leaves IsDirty
                // as it was, while assigning true sets it; nothing here ever clears the flag.
                if (!loading && value != automaticallyCreateCategories)
                {
                    IsDirty = true;
                }
                automaticallyCreateCategories = value;
            }
        }

        internal bool CreateOrUpdatePIPoints
        {
            get { return createOrUpdatePIPoints; }
            set
            {
                if (!loading && value != createOrUpdatePIPoints)
                {
                    IsDirty = true;
                }
                createOrUpdatePIPoints = value;
            }
        }

        internal bool EnableDeletion
        {
            get { return enableDeletion; }
            set
            {
                if (!loading && value != enableDeletion)
                {
                    IsDirty = true;
                }
                enableDeletion = value;
            }
        }

        internal PIImportMode EditMode
        {
            get { return editMode; }
            set
            {
                if (!loading && value != editMode)
                {
                    IsDirty = true;
                }
                editMode = value;
            }
        }

        /// <summary>
        /// <see cref="BuilderSettings.Load(string)"/>
        /// </summary>
        internal override void Load(string regKeyName)
        {
            try
            {
                // The flag goes up before the base load so that every assignment below bypasses
                // the dirty check.
                loading = true;
                base.Load(regKeyName);

                // With a null or empty key only the base load happens, and each property keeps its
                // current value.
                if (!String.IsNullOrEmpty(regKeyName))
                {
                    AutomaticallyCreateCategories = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_AutomaticallyCreateCategoriesRegValue, kbAutomaticallyCreateCategoriesDefault);
                    CreateOrUpdatePIPoints = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_CreateOrUpdatePIPointsRegValue, kbCreateOrUpdatePIPointsDefault);
                    EnableDeletion = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_EnableDeletionRegValue, kbEnableDeletionDefault);
                    EditMode = (PIImportMode)UserSettings.GetInt(regKeyName, NonTranslatable.LABEL_EditModeRegValue, (int)kpEditModeDefault);
                }
            }
            finally
            {
                // Clearing the flag in finally means a failed read cannot leave every later setter
                // unable to mark the settings dirty.
                loading = false;
            }
        }

        /// <summary>
        /// <see cref="BuilderSettings.Save()"/>
        /// </summary>
        internal override void Save()
        {
            // Writes nothing when PersistRegKeyName is null or empty. Otherwise it uses the same
            // value names Load reads.
            if (!String.IsNullOrEmpty(PersistRegKeyName))
            {
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_AutomaticallyCreateCategoriesRegValue, AutomaticallyCreateCategories);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_CreateOrUpdatePIPointsRegValue, CreateOrUpdatePIPoints);
                UserSettings.SaveBool(PersistRegKeyName, NonTranslatable.LABEL_EnableDeletionRegValue, EnableDeletion);
                UserSettings.SaveInt(PersistRegKeyName, NonTranslatable.LABEL_EditModeRegValue, (int)EditMode);
            }
            // The base save runs last, whether or not a key was set.
            base.Save();
        }
        #endregion
    }
}
