/*
 * Lists the database's element templates in a read-only palette, optionally narrowed to templates
 * for one kind of object: transfer, case, event frame, element, model or notification. The
 * Database setter and OnSelected cache the database and call UpdateControl only when it changes.
 * Each Show...Only flag does the same when it changes. UpdateControl turns the one set flag into a
 * Type and hands it with the templates to the lazily built list page. Setting any flag to true
 * clears the other five, so at most one filter is active at a time.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;

using OSIsoft.AF.UI.AFExplorer;


namespace AFPlugInAssets
{
  [AFDisplaysType("OSIsoft.AF.Asset.AFElementTemplate")]
  class ElementTemplatePalettePlugIn : AFPalettePlugIn
  {
    public ElementTemplatePalettePlugIn(AFExplorerPlugIn parent)
      : base(parent, "ElementTemplates", Properties.Resources.TITLE_ElementTemplatePalette, Properties.Resources.IMAGE_elementTemplate, ElementTemplatePaletteIndex, Properties.Resources.LABEL_ElementTemplatePaletteInfo)
    { }

    #region Public Members

    public override AFDatabase Database
    {
      set
      {
        // The setter ignores the change while the palette is inactive; OnSelected brings the
        // database up to date when the palette is selected.
        if (IsActive && database != value)
        {
          database = value;
          UpdateControl();
        }
      }
    }

    public override Control PaletteControl
    {
      get
      {
        AFListPage elementTemplatePalette = base.PaletteControl as AFListPage;
        // The page is created on the first get and kept in the base property, which is where
        // UpdateControl looks for it.
        if (elementTemplatePalette == null)
        {
          //create the palette control
          elementTemplatePalette = new AFListPage();
          elementTemplatePalette.Name = "elementTemplatePalette";
          elementTemplatePalette.BackColor = SystemColors.ControlLight;
          elementTemplatePalette.BorderStyle = BorderStyle.None;
          elementTemplatePalette.DisplayPathLabel = false;
          elementTemplatePalette.ReadOnly = true;
          elementTemplatePalette.AFListView.BackColor = SystemColors.ControlLight;
          elementTemplatePalette.AFListView.MultiSelect = false;
          elementTemplatePalette.AFListView.ShowNameOnly = true;
          elementTemplatePalette.AFListView.AllowDrop = false;  //no drag-drop behavior
          base.PaletteControl = elementTemplatePalette;
        }
        return elementTemplatePalette;
      }
      set
      {
        base.PaletteControl = value;
      }
    }

    public override void OnSelected(object sender, EventArgs e)
    {
      //always set this plug-in's database to the host's database
      if (HostPlugIn != null && HostPlugIn.Database != null)
      {
        // A host with no database leaves the cached database and the current list unchanged.
        AFDatabase db = HostPlugIn.Database;
        if (database != db)
        {
          database = db;
          UpdateControl();
        }
      }
      base.OnSelected(sender, e);
    }

    /// <summary>
    /// Maps a type to the matching flag setter, which also clears the other flags. For example,
    /// typeof(AFCase) makes ShowCasesOnly true and the other five false, then refills with the
    /// AFCase filter. Any other type, or null, leaves every flag unchanged. This method never turns
    /// a filter off.
    /// </summary>
    public void ShowTypeOnly(Type type)
    {
      if (type == typeof(AFModel))
      {
        ShowModelsOnly = true;
      }
      else if (type == typeof(AFElement))
      {
        ShowElementsOnly = true;
      }
      else if (type == typeof(AFTransfer))
      {
        ShowTransfersOnly = true;
      }
      else if (type == typeof(AFCase))
      {
        ShowCasesOnly = true;
      }
      else if (type == typeof(AFEventFrame))
      {
        ShowEventFramesOnly = true;
      }
      else if (type == typeof(AFNotification))
      {
        ShowNotificationsOnly = true;
      }
    }

    /// <summary>
    /// Setting true clears the other five flags. Setting false turns filtering off entirely,
    /// because the other flags were already false.
    /// </summary>
    public bool ShowCasesOnly
    {
      get
      {
        return bShowCasesOnly;
      }
      set
      {
        // Assigning the current value returns without a refill.
        if (value != bShowCasesOnly)
        {
          bShowCasesOnly = value;
          if (value)
          {
            bShowElementsOnly = false;
            bShowEventFramesOnly = false;
            bShowModelsOnly = false;
            bShowNotificationsOnly = false;
            bShowTransfersOnly = false;
          }
          // Runs even when inactive or without a database; UpdateControl then skips the fill until
          // both the page and a database exist.
          UpdateControl();
        }
      }
    }

    /// <summary>
    /// Works the same way as ShowCasesOnly for the element filter.
    /// </summary>
    public bool ShowElementsOnly
    {
      get
      {
        return bShowElementsOnly;
      }
      set
      {
        if (value != bShowElementsOnly)
        {
          bShowElementsOnly = value;
          if (value)
          {
            bShowCasesOnly = false;
            bShowEventFramesOnly = false;
            bShowModelsOnly = false;
            bShowNotificationsOnly = false;
            bShowTransfersOnly = false;
          }
          UpdateControl();
        }
      }
    }

    /// <summary>
    /// Works the same way as ShowCasesOnly for the model filter.
    /// </summary>
    public bool ShowModelsOnly
    {
      get
      {
        return bShowModelsOnly;
      }
      set
      {
        if (value != bShowModelsOnly)
        {
          bShowModelsOnly = value;
          if (value)
          {
            bShowCasesOnly = false;
            bShowEventFramesOnly = false;
            bShowElementsOnly = false;
            bShowNotificationsOnly = false;
            bShowTransfersOnly = false;
          }
          UpdateControl();
        }
      }
    }

    /// <summary>
    /// Works the same way as ShowCasesOnly for the notification filter.
    /// </summary>
    public bool ShowNotificationsOnly
    {
      get
      {
        return bShowNotificationsOnly;
      }
      set
      {
        if (value != bShowNotificationsOnly)
        {
          bShowNotificationsOnly = value;
          if (value)
          {
            bShowCasesOnly = false;
            bShowElementsOnly = false;
            bShowEventFramesOnly = false;
            bShowModelsOnly = false;
            bShowTransfersOnly = false;
          }
          UpdateControl();
        }
      }
    }

    /// <summary>
    /// Works the same way as ShowCasesOnly for the event frame filter.
    /// </summary>
    public bool ShowEventFramesOnly
    {
      get
      {
        return bShowEventFramesOnly;
      }
      set
      {
        if (value != bShowEventFramesOnly)
        {
          bShowEventFramesOnly = value;
          if (value)
          {
            bShowCasesOnly = false;
            bShowElementsOnly = false;
            bShowModelsOnly = false;
            bShowNotificationsOnly = false;
            bShowTransfersOnly = false;
          }
          UpdateControl();
        }
      }
    }

    /// <summary>
    /// Works the same way as ShowCasesOnly for the transfer filter.
    /// </summary>
    public bool ShowTransfersOnly
    {
      get
      {
        return bShowTransfersOnly;
      }
      set
      {
        if (value != bShowTransfersOnly)
        {
          bShowTransfersOnly = value;
          if (value)
          {
            bShowCasesOnly = false;
            bShowElementsOnly = false;
            bShowEventFramesOnly = false;
            bShowModelsOnly = false;
            bShowNotificationsOnly = false;
          }
          UpdateControl();
        }
      }
    }

    #endregion

    #region Private Members

    private void UpdateControl()
    {
      try
      {
        AFListPage elementTemplatePalette = base.PaletteControl as AFListPage;
        // update the database if necessary
        if (elementTemplatePalette != null && database != null)
        {
          // t stays null when no flag is set, and the list is then not filtered by type. The order
          // of the checks would only matter if more than one flag were true, which the setters
          // prevent.
          Type t = null;
          if (bShowTransfersOnly)
          {
            t = typeof(AFTransfer);
          }
          else if (bShowCasesOnly)
          {
            t = typeof(AFCase);
          }
          else if (bShowEventFramesOnly)
          {
            t = typeof(AFEventFrame);
          }
          else if (bShowElementsOnly)
          {
            t = typeof(AFElement);
          }
          else if (bShowModelsOnly)
          {
            t = typeof(AFModel);
          }
          else if (bShowNotificationsOnly)
          {
            t = typeof(AFNotification);
          }

          elementTemplatePalette.SetAFCollection(database.ElementTemplates, null, null, t);
        }
      }
      catch (Exception ex)
      {
        // Clearing the cached database makes the next Database set or OnSelected with the same
        // database count as a change and retry the fill.
        database = null;
        MessageBox.Show(ex.Message, Properties.Resources.TITLE_ElementTemplatePalette, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private AFDatabase database;
    /// <summary>
    /// At most one of these six flags is true at a time, because each setter clears the others when
    /// set to true.
    /// </summary>
    private bool bShowCasesOnly;
    private bool bShowElementsOnly;
    private bool bShowEventFramesOnly;
    private bool bShowModelsOnly;
    private bool bShowNotificationsOnly;
    private bool bShowTransfersOnly;
    #endregion
  }
}
