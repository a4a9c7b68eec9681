using System;

using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;

namespace AFPlugInAssets
{
  class ModelingNavigatorPlugIn : BaseNavigatorPlugIn
  {
    public ModelingNavigatorPlugIn(OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn parent)
      : base(parent, "Modeling", Properties.Resources.TITLE_Modeling, Properties.Resources.IMAGE_model, NavigationMergeIndexModels)
    { }

    internal AFNamedCollection<AFModel> Models
    {
      get
      {
        if (resetDatabase)
          Load();

        return models;
      }
    }

    protected override void Load()
    {
      if (resetDatabase)
      {
        try
        {
          HostPlugIn.ParentForm.Cursor = Cursors.WaitCursor;
          resetDatabase = false;
          if (Database != null)
          {
            readOnly = Database.Security == null || (!Database.Security.CanWrite);
            DesignerForm.ReadOnly = readOnly;
            models = AFModel.FindModels(Database, null, "", AFSearchField.Name, false, AFSortField.Name, AFSortOrder.Ascending, UserSettings.MaximumQueryCount);
            DesignerForm.AFViewer.AFSetObject(null);
            DesignerForm.AFBrowser.SetAFRoot(models);
          }
          else
          {
            DesignerForm.AFBrowser.SetAFRoot(null);
            DesignerForm.AFViewer.AFSetObject(null);
          }
        }
        catch (Exception ex)
        {
          resetDatabase = true;
          MessageBox.Show(ex.Message, Properties.Resources.TITLE_Modeling);
        }
        finally
        {
          HostPlugIn.ParentForm.Cursor = Cursors.Default;
        }
      }
    }

    #region Forms

    /// <summary>
    /// Access the Designer form for the navigator
    /// </summary>
    /// <remarks>
    /// Overriding this property enables the designer to change the menus, toolbars and tree views as necessary
    /// </remarks>
    protected override AssetsDesignerForm DesignerForm
    {
      get
      {
        if (designerForm == null)
        {
          designerForm = new AssetsDesignerForm(this);

          // customize menus and toolbar
          AFTreeView tree = designerForm.AFBrowser;
          tree.ShowLayers = true;  //show layers in tree

          // File menu / toolstrip items
          MenuStrip menuStrip = designerForm.Controls["menuStrip1"] as MenuStrip;
          if (menuStrip != null)
          {
            ToolStripMenuItem fileMenu = menuStrip.Items["fileToolStripMenuItem"] as ToolStripMenuItem;
            if (fileMenu != null)
            {
              fileMenu.DropDownItems.RemoveByKey("menuItemNewCategory");
              fileMenu.DropDownItems.RemoveByKey("menuItemNewElementTemplate");
              fileMenu.DropDownItems.RemoveByKey("menuItemNewEnumerationSet");
              fileMenu.DropDownItems.RemoveByKey("menuItemNewReferenceType");
              fileMenu.DropDownItems.RemoveByKey("menuItemNewTable");
              fileMenu.DropDownItems.RemoveByKey("menuItemNewTransfer");
              fileMenu.DropDownItems.RemoveByKey("menuItemNewEventFrame");
            }

            // Edit menu / toolstrip items
            ToolStripMenuItem editMenu = menuStrip.Items["editToolStripMenuItem"] as ToolStripMenuItem;
            if (editMenu != null)
            {
              editMenu.DropDownItems.RemoveByKey("menuItemSearchElements");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchCategories");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchElementTemplates");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchEnumerations");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchTables");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchTransfers");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchEventFrames");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchAdvancedSeparator");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchAdvanced");
              editMenu.DropDownItems.RemoveByKey("menuItemEventFrameAttributeSearch");
              editMenu.DropDownItems.RemoveByKey("menuItemTransferAttributeSearch");
              editMenu.DropDownItems.RemoveByKey("menuItemTagSearch");
              editMenu.DropDownItems.RemoveByKey("menuItemSearchAnalysisTemplates");
            }
          }

          // remove items from toolstrip
          ToolStrip toolStrip = designerForm.Controls["toolStrip1"] as ToolStrip;
          if (toolStrip != null)
          {
            // remove New Library
            toolStrip.Items.RemoveByKey("btnNewLibrary");
            toolStrip.Items.RemoveByKey("btnNewTransfer");
            toolStrip.Items.RemoveByKey("btnNewEventFrame");

            // remove search items
            ToolStripSplitButton searchButton = toolStrip.Items["btnSearch"] as ToolStripSplitButton;
            if (searchButton != null)
            {
              searchButton.DropDownItems.RemoveByKey("btnSearchElements");
              searchButton.DropDownItems.RemoveByKey("btnSearchModels");
              searchButton.DropDownItems.RemoveByKey("btnSearchCategories");
              searchButton.DropDownItems.RemoveByKey("btnSearchElementTemplates");
              searchButton.DropDownItems.RemoveByKey("btnSearchEnumerations");
              searchButton.DropDownItems.RemoveByKey("btnSearchTables");
              searchButton.DropDownItems.RemoveByKey("btnSearchAnalysisTemplates");
              searchButton.DropDownItems.RemoveByKey("btnSearchTransfers");
              searchButton.DropDownItems.RemoveByKey("btnSearchEventFrames");
              searchButton.DropDownItems.RemoveByKey("advancedSearchToolStripMenuItem");
              searchButton.DropDownItems.RemoveByKey("btnEventFrameAttributeSearch");
              searchButton.DropDownItems.RemoveByKey("btnTransferAttributeSearch");
              searchButton.DropDownItems.RemoveByKey("toolStripSeparatorSearch");
              searchButton.DropDownItems.RemoveByKey("btnTagSearch");
            }
          }
        }
        return designerForm;
      }
    }

    #region Query / Search

    /// <summary>
    /// Performs a direct model name search - little or no error handling
    /// </summary>
    /// <param name="simpleQueryString">Name of objects for which to search</param>
    /// <param name="searchOptions">Search options specified by the user</param>
    public void ModelTextSearch(string simpleQueryString, SearchOptions searchOptions)
    {
      if (Database != null)
      {
        //determine where we should search
        //check the root node of the tree
        AFElement rootElement = DesignerForm.AFBrowser.AFRoot as AFElement;

        AFSearchResult models = new AFSearchResult(Database, true);
        models.SearchResults = AFModel.FindModels(Database, rootElement, searchOptions.ApplySearchOption(simpleQueryString), searchOptions.AFSearchField, searchOptions.IncludeChildren, AFSortField.Name, AFSortOrder.Ascending, searchOptions.MaxCount);

        if (models.SearchResults == null || models.SearchResults.Count == 0)
        {
          MessageBox.Show(Properties.Resources.MSG_NoModelsFound, Properties.Resources.TITLE_FindModels);
          return;
        }

        //add results to the tree
        models.Text = string.Format(Properties.Resources.LABEL_QuickModelSearchResults, simpleQueryString);
        TreeNode queryNode = DesignerForm.AFBrowser.Create(null, models);
        if (queryNode != null)
        {
          DesignerForm.AFBrowser.SelectedNode = queryNode;
          queryNode.Expand();
        }
      }
    }

    #endregion

    #region Properties / Methods

    /// <summary>
    /// Set and access the navigator state of the plugin, which is used in history to keep track of where the user has been while navigating the plugins
    /// </summary>
    public override OSIsoft.AF.UI.AFExplorer.AFHistoryItem AFCurrentState
    {
      get
      {
        return DesignerForm.AFCurrentState;
      }
      set
      {
        base.AFCurrentState = value;
        DesignerForm.AFCurrentState = value;
      }
    }

    #endregion
    #endregion

    #region Base class overrides

    /// <summary>
    /// Overriding this so that the Load can be called any time the active database changes
    /// </summary>
    public override AFDatabase Database
    {
      set
      {
        base.Database = value;
        if (IsActive)
          Load();
      }
    }

    /// <summary>
    /// Overriding this so that the Load can be called any time the selected database changes
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public override void OnSelected(object sender, EventArgs e)
    {
      base.OnSelected(sender, e);

      if (IsActive)
        Load();
    }

    #endregion

    private AFNamedCollection<AFModel> models;
  }
}
