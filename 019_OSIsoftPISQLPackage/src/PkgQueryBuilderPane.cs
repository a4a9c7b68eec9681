/*
 * Hosts the query builder as a .qbr document. The constructor configures the builder with the
 * package's connections and query options, and any later builder change marks the document
 * modified. The file's content is the string the builder serializes, and loading feeds that string
 * back to the builder's pane. PkgQueryBuilderEditor wraps a new builder as its content and exposes
 * it typed.
 */
using System.Windows.Controls;
using OSIsoft.Sql.Ui;

namespace OSIsoft.PISQLPackage
{
    /// <summary>
    /// The .qbr document window: the query builder, saved and loaded as its canvas's XAML.
    /// </summary>
    public sealed class PkgQueryBuilderPane : PkgDocumentPane
    {
        internal PkgQueryBuilderEditor pkgQueryBuilderEditor = new PkgQueryBuilderEditor();
        internal bool disabledUndo = true;
        private bool isDirty;

        public PkgQueryBuilderPane(PISQLPackagePackage package) : base(package, "PI SQL Query Builder (*.qbr)\n*.qbr\n")
        {
            QueryBuilder queryBuilder = pkgQueryBuilderEditor.QueryBuilder;
            queryBuilder.SetConnectionList(package.ConnectionList);
            queryBuilder.SetQueryOptions(package.QueryOptions.OutputType, package.QueryOptions.DefaultLocation, package.QueryOptions.CommandTimeout);
            // Every builder change sets the flag; only Load or a remembering Save clear it,
            // through DocumentDirty.
            queryBuilder.OnChange += (sender, e) => isDirty = true;
            Content = pkgQueryBuilderEditor;
        }

        protected override string DocumentText
        {
            get { return pkgQueryBuilderEditor.QueryBuilder.SerializeQueryBuilder(); }
            set
            {
                // An empty file (length 0) leaves the freshly built builder as it is instead of
                // being deserialized.
                if (value.Length > 0)
                {
                    pkgQueryBuilderEditor.QueryBuilder.QueryBuilderPane.DeserializeXaml(value);
                }
            }
        }

        protected override bool DocumentDirty
        {
            get { return isDirty; }
            set { isDirty = value; }
        }
    }

    /// <summary>The query builder document's content.</summary>
    public sealed class PkgQueryBuilderEditor : ContentControl
    {
        public PkgQueryBuilderEditor()
        {
            Content = new QueryBuilder();
        }

        public QueryBuilder QueryBuilder
        {
            // The cast holds while Content is still the builder set in the constructor.
            get { return (QueryBuilder)Content; }
        }
    }
}
