// Stand-in for the SyntaxHighlightEdit document model: lines and edits worked out on the text of
// the editor's text box.
using System.Collections.Generic;
using System.Windows.Controls;

namespace SyntaxHighlightEdit.Document
{
    public class TextDocument
    {
        private readonly TextBox textBox;

        public TextDocument(TextBox textBox)
        {
            this.textBox = textBox;
            UndoStack = new UndoStack(textBox);
        }

        public UndoStack UndoStack { get; private set; }

        public string Text
        {
            get { return textBox.Text; }
        }

        public string GetText(int offset, int length)
        {
            return textBox.Text.Substring(offset, length);
        }

        public void Insert(int offset, string text)
        {
            textBox.Text = textBox.Text.Insert(offset, text);
        }

        public void Remove(int offset, int length)
        {
            textBox.Text = textBox.Text.Remove(offset, length);
        }

        public void BeginUpdate()
        {
            textBox.BeginChange();
        }

        public void EndUpdate()
        {
            textBox.EndChange();
        }

        public DocumentLine GetLineByNumber(int number)
        {
            return GetLines()[number - 1];
        }

        public DocumentLine GetLineByOffset(int offset)
        {
            List<DocumentLine> lines = GetLines();
            foreach (DocumentLine line in lines)
            {
                if (offset <= line.EndOffset)
                {
                    return line;
                }
            }
            return lines[lines.Count - 1];
        }

        /// <summary>Splits the text at \r\n, \n or \r; an empty text has one empty line.</summary>
        private List<DocumentLine> GetLines()
        {
            string text = textBox.Text ?? "";
            List<DocumentLine> lines = new List<DocumentLine>();
            int start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                int delimiter = i == text.Length ? 0
                    : text[i] == '\r' ? (i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 1)
                    : text[i] == '\n' ? 1 : -1;
                if (delimiter < 0)
                {
                    continue;
                }
                DocumentLine line = new DocumentLine(lines.Count + 1, start, i - start, delimiter);
                if (lines.Count > 0)
                {
                    line.PreviousLine = lines[lines.Count - 1];
                    line.PreviousLine.NextLine = line;
                }
                lines.Add(line);
                i += delimiter - 1;
                start = i + 1;
                if (delimiter == 0)
                {
                    break;
                }
            }
            return lines;
        }
    }

    public class DocumentLine
    {
        internal DocumentLine(int lineNumber, int offset, int length, int delimiterLength)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
            DelimiterLength = delimiterLength;
        }

        public int LineNumber { get; private set; }

        public int Offset { get; private set; }

        public int Length { get; private set; }

        public int DelimiterLength { get; private set; }

        public int TotalLength
        {
            get { return Length + DelimiterLength; }
        }

        public int EndOffset
        {
            get { return Offset + Length; }
        }

        public DocumentLine NextLine { get; internal set; }

        public DocumentLine PreviousLine { get; internal set; }
    }

    public class UndoStack
    {
        private readonly TextBox textBox;

        internal UndoStack(TextBox textBox)
        {
            this.textBox = textBox;
        }

        /// <summary>How many edits can be undone; 0 keeps none.</summary>
        public int SizeLimit
        {
            get { return textBox.UndoLimit; }
            set { textBox.UndoLimit = value; }
        }
    }
}
