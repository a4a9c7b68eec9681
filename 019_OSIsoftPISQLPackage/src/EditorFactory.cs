/*
 * Serves as the IDE's editor factory for the package. For each document it picks a pane by file
 * extension: the query builder pane for .qbr, the query editor pane for anything else. It returns
 * that one pane object as both the view and the document data. Existing document data is refused,
 * so each opened document gets a new pane.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace OSIsoft.PISQLPackage
{
    /// <summary>
    /// Opens the package's documents: a .qbr file in the query builder pane, any other (.sql) in
    /// the query editor pane. Each pane is its own document data.
    /// </summary>
    [Guid(GuidList.guidEditorFactoryString)]
    public sealed class EditorFactory : IVsEditorFactory
    {
        private readonly PISQLPackagePackage package;

        public EditorFactory(PISQLPackagePackage package)
        {
            this.package = package;
        }

        public int SetSite(IOleServiceProvider psp)
        {
            return VSConstants.S_OK;
        }

        public int MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
        {
            pbstrPhysicalView = null;
            // Primary, designer and text views all map to the one default physical view (null);
            // any other logical view is reported as not implemented.
            return rguidLogicalView == VSConstants.LOGVIEWID_Primary || rguidLogicalView == VSConstants.LOGVIEWID_Designer || rguidLogicalView == VSConstants.LOGVIEWID_TextView ? VSConstants.S_OK : VSConstants.E_NOTIMPL;
        }

        public int Close()
        {
            return VSConstants.S_OK;
        }

        public int CreateEditorInstance(uint grfCreateDoc, string pszMkDocument, string pszPhysicalView, IVsHierarchy pvHier, uint itemid, IntPtr punkDocDataExisting,
            out IntPtr ppunkDocView, out IntPtr ppunkDocData, out string pbstrEditorCaption, out Guid pguidCmdUI, out int pgrfCDW)
        {
            ppunkDocView = IntPtr.Zero;
            ppunkDocData = IntPtr.Zero;
            pbstrEditorCaption = null;
            pguidCmdUI = GuidList.guidEditorFactory;
            pgrfCDW = 0;

            // When the IDE already holds document data for this file, the factory declines to
            // attach to it, because each pane carries its own document data.
            if (punkDocDataExisting != IntPtr.Zero)
            {
                return VSConstants.VS_E_INCOMPATIBLEDOCDATA;
            }

            WindowPane pane;
            // The extension test ignores case, so "Report.QBR" opens in the query builder, while
            // ".sql" or no extension opens in the query editor.
            if (string.Equals(Path.GetExtension(pszMkDocument), ".qbr", StringComparison.OrdinalIgnoreCase))
            {
                pane = new PkgQueryBuilderPane(package);
            }
            else
            {
                pane = new PkgQueryEditorPane(package);
            }
            // The same pane goes out as view and as data, each with its own IUnknown reference for
            // the caller to release.
            ppunkDocView = Marshal.GetIUnknownForObject(pane);
            ppunkDocData = Marshal.GetIUnknownForObject(pane);
            return VSConstants.S_OK;
        }
    }
}
