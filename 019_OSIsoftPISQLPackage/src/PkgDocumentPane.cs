/*
 * Gives the two editor panes one shared implementation of the IDE's document-data and file-format
 * interfaces; each pane supplies only its text and modified flag through DocumentText and
 * DocumentDirty. Load reads the whole file into DocumentText and clears the flag. A save goes
 * through the shell's SaveDocDataToFile, which calls back into Save to write DocumentText. The
 * current path is kept in fileName, set by Load, by remembering saves and by renames. Reloading is
 * not offered.
 */
using System;
using System.IO;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace OSIsoft.PISQLPackage
{
    /// <summary>
    /// The document side of the package's two editor panes: the IDE loads, saves and asks for
    /// changes through the pane itself; each pane gives its text and its modified flag.
    /// </summary>
    public abstract class PkgDocumentPane : WindowPane, IVsPersistDocData, IPersistFileFormat
    {
        protected readonly PISQLPackagePackage package;
        /// <summary>
        /// The file filter handed to the IDE, as description and pattern each ending in a newline.
        /// </summary>
        private readonly string formatList;
        /// <summary>
        /// Null until Load, a remembering Save or a rename sets it.
        /// </summary>
        private string fileName;

        protected PkgDocumentPane(PISQLPackagePackage package, string formatList) : base(null)
        {
            this.package = package;
            this.formatList = formatList;
        }

        protected abstract string DocumentText { get; set; }

        protected abstract bool DocumentDirty { get; set; }

        /// <summary>
        /// Editor type and class ID both report the editor factory's GUID, which ties the document
        /// back to EditorFactory.
        /// </summary>
        public int GetGuidEditorType(out Guid pClassID)
        {
            pClassID = GuidList.guidEditorFactory;
            return VSConstants.S_OK;
        }

        public int GetClassID(out Guid pClassID)
        {
            return GetGuidEditorType(out pClassID);
        }

        public int IsDocDataDirty(out int pfDirty)
        {
            pfDirty = DocumentDirty ? 1 : 0;
            return VSConstants.S_OK;
        }

        public int IsDirty(out int pfIsDirty)
        {
            return IsDocDataDirty(out pfIsDirty);
        }

        public int SetUntitledDocPath(string pszDocDataPath)
        {
            return VSConstants.S_OK;
        }

        public int InitNew(uint nFormatIndex)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Delegates with mode 0 and not read-only; Load ignores both values.
        /// </summary>
        public int LoadDocData(string pszMkDocument)
        {
            return Load(pszMkDocument, 0, 0);
        }

        public int Load(string pszFilename, uint grfMode, int fReadOnly)
        {
            DocumentText = File.ReadAllText(pszFilename);
            // The flag is cleared after the text is set, so any change the setter signals does not
            // leave a freshly loaded document marked as modified.
            DocumentDirty = false;
            fileName = pszFilename;
            return VSConstants.S_OK;
        }

        public int SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
        {
            IVsUIShell uiShell = (IVsUIShell)GetService(typeof(SVsUIShell));
            // The shell handles the save flags (for example, prompting for a new name) and calls
            // back into Save with the chosen path.
            return uiShell.SaveDocDataToFile(dwSave, this, fileName, out pbstrMkDocumentNew, out pfSaveCanceled);
        }

        public int Save(string pszFilename, int fRemember, uint nFormatIndex)
        {
            // A null name means "save to the current file".
            string path = pszFilename ?? fileName;
            File.WriteAllText(path, DocumentText);
            // Save As to "b.sql" with fRemember 1 adopts the new path and clears the flag; a copy
            // saved with fRemember 0 keeps the old path and leaves the document modified.
            if (pszFilename == null || fRemember != 0)
            {
                fileName = path;
                DocumentDirty = false;
            }
            return VSConstants.S_OK;
        }

        public int SaveCompleted(string pszFilename)
        {
            return VSConstants.S_OK;
        }

        public int GetCurFile(out string ppszFilename, out uint pnFormatIndex)
        {
            ppszFilename = fileName;
            pnFormatIndex = 0;
            return VSConstants.S_OK;
        }

        public int GetFormatList(out string ppszFormatList)
        {
            ppszFormatList = formatList;
            return VSConstants.S_OK;
        }

        public int Close()
        {
            return VSConstants.S_OK;
        }

        public int OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
        {
            return VSConstants.S_OK;
        }

        public int RenameDocData(uint grfAttribs, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
        {
            fileName = pszMkDocumentNew;
            return VSConstants.S_OK;
        }

        public int IsDocDataReloadable(out int pfReloadable)
        {
            // Reporting "not reloadable" keeps the IDE from calling ReloadDocData.
            pfReloadable = 0;
            return VSConstants.S_OK;
        }

        public int ReloadDocData(uint grfFlags)
        {
            return VSConstants.E_NOTIMPL;
        }
    }
}
