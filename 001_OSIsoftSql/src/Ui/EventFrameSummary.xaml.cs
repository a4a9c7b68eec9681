/*
 * Shows a read-only text summary of all choices made in the earlier wizard panes, which the caller
 * copies into the public fields before Prepare. Prepare builds the text and marks the pane valid;
 * Execute does nothing.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
    public partial class EventFrameSummary : WizardPaneBase
    {
        public bool IncludeSubtree;
        public string NamePattern;
        public bool CreateTVFTable = false;
        public bool ValuesAsVariant = false;

        public List<string> TemplateNames = new List<string>();
        public string Path = "";
        public List<string> TransposeFunctions = new List<string>();

        public EventFrameSummary()
        {
            InitializeComponent();
        }

        public override string GetCaption()
        {
            return "Summary";
        }

        public override bool Prepare()
        {
            // The placeholders are not in argument order: {7}, {8} and {9} come last in the list.
            // Each value starts with a newline and a tab, so it shows indented under its heading.
            // For example, two templates and one function give "function name pattern" and "Create
            // function tables".
            string summary =  string.Format("Event Frame Templates:{0}\r\n\r\nAttribute path:{1}\r\n\r\nInclude path subtree:{2}\r\n\r\nTranspose Function{7}:{8}\r\n\r\nTable-valued function name{3}:{4}\r\n\r\nValues as VARIANT:{9}\r\n\r\nCreate function table{5}:{6}",
                "\r\n\t" + string.Join("\r\n\t", TemplateNames),
                "\r\n\t" + Path,
                IncludeSubtree ? "\r\n\tYes" : "\r\n\tNo",
                TemplateNames.Count == 1 && TransposeFunctions.Count == 1 ? "" : " pattern",
                "\r\n\t" + NamePattern,
                TemplateNames.Count + TransposeFunctions.Count == 2 ? "" : "s",
                CreateTVFTable ? "\r\n\tYes" : "\r\n\tNo",
                TransposeFunctions.Count == 1 ? "" : "s",
                "\r\n\t" + string.Join("\r\n\t", TransposeFunctions),
                ValuesAsVariant ? "\r\n\tYes" : "\r\n\tNo");
            tbSummary.Text = summary;
            // The summary needs no input, so the pane is always valid once prepared.
            IsValid = true;
            return true;
        }

        public override bool Execute()
        {
            return true;
        }

    }
}
