namespace PIAFBuilder
{
    /// <summary>
    /// Base of the add-in's option sets: which registry key they are kept under and whether they
    /// changed since they were loaded or saved.
    /// </summary>
    internal abstract class BuilderSettings
    {
        protected BuilderSettings(string regKeyName)
        {
            Load(regKeyName);
        }

        /// <summary>
        /// True when a value changed since the last Load or Save.
        /// </summary>
        internal bool IsDirty { get; set; }

        /// <summary>
        /// The registry key the settings are loaded from and saved to.
        /// </summary>
        internal string PersistRegKeyName { get; private set; }

        /// <summary>
        /// Reads the settings from a registry key (derived classes read their values).
        /// </summary>
        internal virtual void Load(string regKeyName)
        {
            PersistRegKeyName = regKeyName;
            IsDirty = false;
        }

        /// <summary>
        /// Writes the settings to PersistRegKeyName (derived classes write their values).
        /// </summary>
        internal virtual void Save()
        {
            IsDirty = false;
        }
    }
}
