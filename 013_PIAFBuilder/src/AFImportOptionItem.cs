using System;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace PIAFBuilder
{
    /// <summary>
    /// Wrapper for PIImportMode.  It provides methods that displays the text representation for the import mode.
    /// </summary>
    internal class AFImportOptionItem
    {
        #region Private Members

        private PIImportMode importModeValue;
        private String itemText = String.Empty;

        #endregion

        /// <summary>
        /// Constructor for the AFImportOptionItem.
        /// </summary>
        /// <param name="text">Text that describes the import mode.</param>
        /// <param name="importMode">PIImportMode to be wrapped.</param>
        public AFImportOptionItem(string text, PIImportMode importMode)
        {
            itemText = text;
            importModeValue = importMode;
        }

        /// <summary>
        /// Overrides the base Object's ToString method.
        /// </summary>
        /// <returns>Text that describes the import mode.</returns>
        public override string ToString()
        {
            return itemText;
        }
        /// <summary>
        /// <see cref="PIImportMode"/>
        /// </summary>
        public PIImportMode ImportMode
        {
            get { return importModeValue; }
        }
    }
}
