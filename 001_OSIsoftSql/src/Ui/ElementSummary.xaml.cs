/*
 * Read-only summary pane: the wizard assigns the public fields, and Prepare formats them into one
 * text block. Singular or plural headings are chosen from the template and function counts, and
 * Execute always succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows;


namespace OSIsoft.Sql.Ui
{
  /// <summary>
  /// Interaction logic for ElementSummary.xaml
  /// </summary>
  public partial class ElementSummary : WizardPaneBase
  {
    public bool IncludeSubtree;
    public List<string> TemplateNames = new List<string>();
    public string Path = "";
    public List<string> TransposeFunctions = new List<string>();
    public string NamePattern;
    public bool CreateTVFTable;
    public bool ValuesAsVariant;

    public ElementSummary()
    {
      this.InitializeComponent();
    }

    public override string GetCaption()
    {
      return "Summary";
    }

    public override bool Prepare()
    {
      // The format indexes are not in text order; for example {7} and {8} hold the
      // transpose-function heading suffix and list. Each value starts with "\r\n\t" so it sits
      // indented under its heading: templates A and B give "Element Templates:\r\n\tA\r\n\tB".
      string summary = 
string.Format("Element Templates:{0}\r\n\r\n" +
"Attribute path:{1}\r\n\r\n" +
"Include path subtree:{2}\r\n\r\n" +
"Transpose Function{7}:{8}\r\n\r\n" +
"Table-valued function name{3}:{4}\r\n\r\n" +
"Values as VARIANT:{9}\r\n\r\n" +
"Create function table{5}:{6}", 
        "\r\n\t" + string.Join("\r\n\t", TemplateNames),
        "\r\n\t" + Path,
        (IncludeSubtree) ? "\r\n\tYes" : "\r\n\tNo",
        (TemplateNames.Count == 1 && TransposeFunctions.Count == 1) ? "" 
          : " pattern",
        "\r\n\t" + NamePattern,
        (TemplateNames.Count + TransposeFunctions.Count == 2) ? "" : "s",
        (CreateTVFTable) ? "\r\n\tYes" : "\r\n\tNo", 
        (TransposeFunctions.Count == 1) ? "" : "s", 
        "\r\n\t" + string.Join("\r\n\t", TransposeFunctions), 
        (ValuesAsVariant) ? "\r\n\tYes" : "\r\n\tNo"
      );

      tbSummary.Text = summary;
      IsValid = true;

      return true;
    }

    public override bool Execute()
    {
      return true;
    }
  }
}
