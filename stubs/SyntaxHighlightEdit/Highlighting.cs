// Stand-in for the SyntaxHighlightEdit highlighting and indentation API: definitions are read from
// their XML and kept by name; the plain editor does not colour text.
using System.Collections.Generic;
using System.Xml;
using SyntaxHighlightEdit.Document;
using SyntaxHighlightEdit.Highlighting;

namespace SyntaxHighlightEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        private static readonly HighlightingManager instance = new HighlightingManager();
        private readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance
        {
            get { return instance; }
        }

        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition highlighting)
        {
            definitions[name] = highlighting;
        }
    }
}

namespace SyntaxHighlightEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        private class Definition : IHighlightingDefinition
        {
            public string Name { get; set; }
        }

        /// <summary>Reads a definition file; its root element names it.</summary>
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager resolver)
        {
            XmlDocument document = new XmlDocument();
            document.Load(reader);
            return new Definition { Name = document.DocumentElement.GetAttribute("name") };
        }
    }
}

namespace SyntaxHighlightEdit.Indentation
{
    public interface IIndentationStrategy
    {
        void IndentLine(TextDocument document, DocumentLine line);
    }

    /// <summary>Gives a line the leading white space of the line above.</summary>
    public class DefaultIndentationStrategy : IIndentationStrategy
    {
        public void IndentLine(TextDocument document, DocumentLine line)
        {
            if (line.PreviousLine == null)
            {
                return;
            }
            string previous = document.GetText(line.PreviousLine.Offset, line.PreviousLine.Length);
            string indentation = previous.Substring(0, previous.Length - previous.TrimStart(' ', '\t').Length);
            document.Insert(line.Offset, indentation);
        }
    }
}
