// Stand-in for the SyntaxHighlightEdit text editor (assembly OSIsoft.SyntaxHighlightEdit), which no
// registry serves: a plain WPF text box with the members the project calls. It keeps a highlighting
// definition but draws no colours and no line numbers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyntaxHighlightEdit.Document;
using SyntaxHighlightEdit.Highlighting;
using SyntaxHighlightEdit.Indentation;

namespace SyntaxHighlightEdit
{
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            Document = new TextDocument(this);
            TextArea = new TextArea();
            Options = new TextEditorOptions();
            WordWrap = false;
        }

        public TextDocument Document { get; private set; }

        public TextArea TextArea { get; private set; }

        public TextEditorOptions Options { get; private set; }

        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public bool ShowLineNumbers { get; set; }

        public bool WordWrap
        {
            get { return TextWrapping != TextWrapping.NoWrap; }
            set { TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap; }
        }

        public int CaretOffset
        {
            get { return CaretIndex; }
            set { CaretIndex = value; }
        }

        /// <summary>Enter starts a new line that the indentation strategy indents.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || e.Key != Key.Enter || IsReadOnly || TextArea.IndentationStrategy == null)
            {
                return;
            }
            SelectedText = System.Environment.NewLine;
            CaretIndex = SelectionStart + SelectionLength;
            SelectionLength = 0;
            DocumentLine line = Document.GetLineByOffset(CaretIndex);
            TextArea.IndentationStrategy.IndentLine(Document, line);
            CaretIndex = Document.GetLineByNumber(line.LineNumber).EndOffset;
            e.Handled = true;
        }
    }

    public class TextArea
    {
        public IIndentationStrategy IndentationStrategy { get; set; }
    }

    public class TextEditorOptions
    {
        public bool AllowScrollBelowDocument { get; set; }

        /// <summary>Cut and Copy act on the selection only.</summary>
        public bool CutCopyWholeLine { get; set; }
    }
}
