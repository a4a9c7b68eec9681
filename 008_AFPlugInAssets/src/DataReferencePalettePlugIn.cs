/*
 * Shows the PI System's data reference plug-ins in a read-only list palette, and refills the list
 * when the system behind the current database changes. The Database setter and OnSelected each
 * compare the incoming database's PISystem with the cached one. Only on a change do they call
 * UpdateControl, which fills the list page that the PaletteControl getter builds lazily. A failed
 * fill clears the cached system so that a later call retries.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using OSIsoft.AF;
using OSIsoft.AF.UI;

using OSIsoft.AF.UI.AFExplorer;


namespace AFPlugInAssets
{
  [AFDisplaysType("OSIsoft.AF.AFPlugIn")]
  class DataReferencePalettePlugIn : AFPalettePlugIn
  {
    public DataReferencePalettePlugIn(AFExplorerPlugIn parent)
      : base(parent, "DataReferences", Properties.Resources.TITLE_DataReferencePalette, Properties.Resources.IMAGE_dataReference, DataReferencePaletteIndex, Properties.Resources.LABEL_DataReferencePaletteInfo)
    { }

    #region Public Members

    public override AFDatabase Database
    {
      set
      {
        // While the palette is inactive, database changes are ignored; OnSelected picks up the
        // host's database once the palette is shown.
        if (IsActive)
        {
          PISystem newSystem = null;
          if (value != null)
            newSystem = value.PISystem;
          // The comparison is by system, not by database, so switching between two databases on
          // the same PI System does not refill the list.
          if (newSystem != system)
          {
            system = newSystem;
            UpdateControl();
          }
        }
      }
    }

    public override Control PaletteControl
    {
      get
      {
        // The page is built on the first get and kept in the base property, so later gets return
        // the same instance.
        AFListPage dataReferencePalette = base.PaletteControl as AFListPage;
        if (dataReferencePalette == null)
        {
          //create the palette control
          dataReferencePalette = new AFListPage();
          dataReferencePalette.Name = "dataReferencePalette";
          dataReferencePalette.BackColor = SystemColors.ControlLight;
          dataReferencePalette.BorderStyle = BorderStyle.None;
          dataReferencePalette.ReadOnly = true;
          dataReferencePalette.MultiSelect = false;
          dataReferencePalette.DisplayPathLabel = false;
          dataReferencePalette.AFListView.BackColor = SystemColors.ControlLight;
          dataReferencePalette.AFListView.ShowNameOnly = true;
          dataReferencePalette.AFListView.MultiSelect = false;
          dataReferencePalette.AFListView.AllowDrop = false;
          // Storing the page in the base lets UpdateControl find it through base.PaletteControl.
          base.PaletteControl = dataReferencePalette;
        }
        return dataReferencePalette;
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
        // A host with no database leaves the cached system and the list as they are.
        PISystem newSystem = HostPlugIn.Database.PISystem;
        if (system != newSystem)
        {
          system = newSystem;
          UpdateControl();
        }
      }
      base.OnSelected(sender, e);
    }

    #endregion

    #region Private Members

    /// <summary>
    /// Does nothing until both the page and a system exist, so a change that arrives before the
    /// page is built only updates the cached system.
    /// </summary>
    private void UpdateControl()
    {
      try
      {
        AFListPage dataReferencePalette = base.PaletteControl as AFListPage;
        // update the database if necessary
        if (dataReferencePalette != null && system != null)
        {
          dataReferencePalette.SetAFCollection(system.DataReferencePlugIns, null, null, null);
        }
      }
      catch (Exception ex)
      {
        // Clearing the cache means the next Database set or OnSelected sees a change and tries the
        // fill again.
        system = null;
        MessageBox.Show(ex.Message, Properties.Resources.TITLE_DataReferencePalette, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private PISystem system;
    #endregion
  }
}
