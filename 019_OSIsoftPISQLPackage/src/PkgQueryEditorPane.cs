/*
 * Hosts the SQL query editor as a .sql document. It configures the editor with the package's
 * connections, fonts and query options, and passes connection-status and result-type changes to
 * the package. The document text is the editor pane's query text. The modified flag is the
 * editor's own, reading false while loading is set.
 */
using System.Linq;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell.Interop;
using OSIsoft.Sql.Ui;

namespace OSIsoft.PISQLPackage
{
    /// <summary>
    /// The .sql document window: the query editor with the package's options and connections; it
    /// tells the package's commands its connection state and result type.
    /// </summary>
    public sealed class PkgQueryEditorPane : PkgDocumentPane
    {
        internal QueryEditorBaseClass<QueryEditorPane, ResultPane> queryEditor = new QueryEditorBaseClass<QueryEditorPane, ResultPane>();
        /// <summary>
        /// While true, isDirty reads false whatever the editor reports.
        /// </summary>
        internal bool loading;
        internal bool isPredefinedQuery;

        public PkgQueryEditorPane(PISQLPackagePackage package) : base(package, "PI SQL Query (*.sql)\n*.sql\n")
        {
            queryEditor.SetConnectionList(package.ConnectionList);
            queryEditor.SetFontOptions(package.FontOptions.QueryEditorFont, package.FontOptions.GridResultFont, package.FontOptions.TextResultFont);
            queryEditor.SetQueryOptions(package.QueryOptions.OutputType, package.QueryOptions.DefaultLocation, package.QueryOptions.CommandTimeout);
            // Only the active document's editor drives the package's commands.
            queryEditor.ConnectionStatusChanged += (sender, e) => { if (package.GetQueryEditor(false, false, false) == this) package.SetDynamicCommand(e.ConnectionStatus); };
            queryEditor.ResultTypeChanged += (sender, e) => { if (package.GetQueryEditor(false, false, false) == this) package.HighlightResultType(e.ResultType); };
            Content = queryEditor;
        }

        /// <summary>The editor's own modified flag; text put in while loading does not count.</summary>
        internal bool isDirty
        {
            // For example, with loading true and the editor's IsDirty true, this returns false.
            get { return queryEditor.IsDirty && !loading; }
            // The setter writes straight to the editor and ignores loading.
            set { queryEditor.IsDirty = value; }
        }

        /// <summary>
        /// Returns null when there is no window frame service or the caption property is not a
        /// string.
        /// </summary>
        internal string GetOwnerCaption()
        {
            object caption = null;
            IVsWindowFrame frame = GetService(typeof(SVsWindowFrame)) as IVsWindowFrame;
            if (frame != null)
            {
                frame.GetProperty((int)__VSFPROPID.VSFPROPID_OwnerCaption, out caption);
            }
            return caption as string;
        }

        protected override string DocumentText
        {
            get { return EditorPane.RtbQuery.Text; }
            set { EditorPane.RtbQuery.Text = value; }
        }

        protected override bool DocumentDirty
        {
            get { return isDirty; }
            set { isDirty = value; }
        }

        private QueryEditorPane EditorPane
        {
            // Looks up the first QueryEditorPane child of the editor's Grid on each access; this
            // throws if Content is not a Grid or holds no such pane.
            get { return ((Grid)queryEditor.Content).Children.OfType<QueryEditorPane>().First(); }
        }
    }
}
