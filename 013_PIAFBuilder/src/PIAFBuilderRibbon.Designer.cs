namespace PIAFBuilder
{
    public partial class PIAFBuilderRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PIAFBuilderRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
            InitializeTimeDropdownItems();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIAFBuilderRibbon));
            this.PIAFBuilderRibbonTab = this.Factory.CreateRibbonTab();
            this.ConnectionGroup = this.Factory.CreateRibbonGroup();
            this.label1 = this.Factory.CreateRibbonLabel();
            this.PISystemLabel = this.Factory.CreateRibbonLabel();
            this.DatabaseLabel = this.Factory.CreateRibbonLabel();
            this.separator2 = this.Factory.CreateRibbonSeparator();
            this.ResourcesGroup = this.Factory.CreateRibbonGroup();
            this.separator5 = this.Factory.CreateRibbonSeparator();
            this.separator7 = this.Factory.CreateRibbonSeparator();
            this.selectDatabaseBtn = this.Factory.CreateRibbonButton();
            this.EditPIAFGroup = this.Factory.CreateRibbonGroup();
            this.SelectAllBtn = this.Factory.CreateRibbonButton();
            this.DeselectAllBtn = this.Factory.CreateRibbonButton();
            this.ResetToTemplateBtn = this.Factory.CreateRibbonButton();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.DeleteBtn = this.Factory.CreateRibbonButton();
            this.ExportBtn = this.Factory.CreateRibbonButton();
            this.ImportGroup = this.Factory.CreateRibbonGroup();
            this.ImportLibraryMenu = this.Factory.CreateRibbonMenu();
            this.ImportCategoriesBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllCategoriesBtn = this.Factory.CreateRibbonButton();
            this.FindCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportAnalysisCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportAttributeCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportElementCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportReferenceTypeCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportTableCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportTemplatesMenu = this.Factory.CreateRibbonMenu();
            this.FindTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportCaseTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportElementTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportEventFrameTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportModelTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportTransferTemplatesBtn = this.Factory.CreateRibbonButton();
            this.separator10 = this.Factory.CreateRibbonSeparator();
            this.ImportAnalysisTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportNotificationTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportEnumSetsBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllEnumSetsBtn = this.Factory.CreateRibbonButton();
            this.FindEnumSetsBtn = this.Factory.CreateRibbonButton();
            this.ImportReferenceTypesBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllReferenceTypesBtn = this.Factory.CreateRibbonButton();
            this.FindRefTypesBtn = this.Factory.CreateRibbonButton();
            this.ImportTablesBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllTablesBtn = this.Factory.CreateRibbonButton();
            this.FindTablesBtn = this.Factory.CreateRibbonButton();
            this.BrowseTablesBtn = this.Factory.CreateRibbonButton();
            this.UnitOfMeasureMenu = this.Factory.CreateRibbonMenu();
            this.ImportUOMDBBtn = this.Factory.CreateRibbonButton();
            this.FindUOMClassessBtn = this.Factory.CreateRibbonButton();
            this.ImportContactsBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllContactsBtn = this.Factory.CreateRibbonButton();
            this.FindContactsBtn = this.Factory.CreateRibbonButton();
            this.BrowseContactsBtn = this.Factory.CreateRibbonButton();
            this.ImportElementsMenu = this.Factory.CreateRibbonMenu();
            this.ImportAllElementsBtn = this.Factory.CreateRibbonButton();
            this.FindElementsBtn = this.Factory.CreateRibbonButton();
            this.BrowseElementsBtn = this.Factory.CreateRibbonButton();
            this.FindElementAttributesBtn = this.Factory.CreateRibbonButton();
            this.separator3 = this.Factory.CreateRibbonSeparator();
            this.ImportAllModelsBtn = this.Factory.CreateRibbonButton();
            this.FindModelsBtn = this.Factory.CreateRibbonButton();
            this.ImportAnalysesBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllAnalysesBtn = this.Factory.CreateRibbonButton();
            this.FindAnalysesBtn = this.Factory.CreateRibbonButton();
            this.BrowseAnalysesBtn = this.Factory.CreateRibbonButton();
            this.ImportNotificationsBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllNotificationsBtn = this.Factory.CreateRibbonButton();
            this.FindNotificationsBtn = this.Factory.CreateRibbonButton();
            this.BrowseNotificationsBtn = this.Factory.CreateRibbonButton();
            this.ImportEventFramesMenu = this.Factory.CreateRibbonMenu();
            this.FindEventFramesBtn = this.Factory.CreateRibbonButton();
            this.FindEventFrameAttributesBtn = this.Factory.CreateRibbonButton();
            this.PersistedEventFrameSearchesBtn = this.Factory.CreateRibbonButton();
            this.separator4 = this.Factory.CreateRibbonSeparator();
            this.FindTransfersBtn = this.Factory.CreateRibbonButton();
            this.FindTransferAttributesBtn = this.Factory.CreateRibbonButton();
            this.PersistedTransferSearchesBtn = this.Factory.CreateRibbonButton();
            this.RefreshBtn = this.Factory.CreateRibbonButton();
            this.separator6 = this.Factory.CreateRibbonSeparator();
            this.ImportReferencedDataCheckBox = this.Factory.CreateRibbonCheckBox();
            this.ImportTransposedDataCheckBox = this.Factory.CreateRibbonCheckBox();
            this.timeContextCombo = this.Factory.CreateRibbonComboBox();
            this.HeadersBtn = this.Factory.CreateRibbonButton();
            this.SettingsBtn = this.Factory.CreateRibbonButton();
            this.ErrorsBtn = this.Factory.CreateRibbonButton();
            this.AboutButton = this.Factory.CreateRibbonButton();
            this.HelpButton = this.Factory.CreateRibbonButton();
            this.PIAFBuilderRibbonTab.SuspendLayout();
            this.ConnectionGroup.SuspendLayout();
            this.ResourcesGroup.SuspendLayout();
            this.EditPIAFGroup.SuspendLayout();
            this.ImportGroup.SuspendLayout();
            // 
            // PIAFBuilderRibbonTab
            // 
            this.PIAFBuilderRibbonTab.Groups.Add(this.ConnectionGroup);
            this.PIAFBuilderRibbonTab.Groups.Add(this.EditPIAFGroup);
            this.PIAFBuilderRibbonTab.Groups.Add(this.ImportGroup);
            this.PIAFBuilderRibbonTab.Groups.Add(this.ResourcesGroup);
            resources.ApplyResources(this.PIAFBuilderRibbonTab, "PIAFBuilderRibbonTab");
            this.PIAFBuilderRibbonTab.Name = "PIAFBuilderRibbonTab";
            // 
            // ConnectionGroup
            // 
            this.ConnectionGroup.Items.Add(this.label1);
            this.ConnectionGroup.Items.Add(this.PISystemLabel);
            this.ConnectionGroup.Items.Add(this.DatabaseLabel);
            this.ConnectionGroup.Items.Add(this.separator2);
            this.ConnectionGroup.Items.Add(this.selectDatabaseBtn);
            resources.ApplyResources(this.ConnectionGroup, "ConnectionGroup");
            this.ConnectionGroup.Name = "ConnectionGroup";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // PISystemLabel
            // 
            resources.ApplyResources(this.PISystemLabel, "PISystemLabel");
            this.PISystemLabel.Name = "PISystemLabel";
            // 
            // DatabaseLabel
            // 
            resources.ApplyResources(this.DatabaseLabel, "DatabaseLabel");
            this.DatabaseLabel.Name = "DatabaseLabel";
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            // 
            // ResourcesGroup
            // 
            this.ResourcesGroup.Items.Add(this.HeadersBtn);
            this.ResourcesGroup.Items.Add(this.SettingsBtn);
            this.ResourcesGroup.Items.Add(this.ErrorsBtn);
            this.ResourcesGroup.Items.Add(this.separator5);
            this.ResourcesGroup.Items.Add(this.AboutButton);
            this.ResourcesGroup.Items.Add(this.HelpButton);
            resources.ApplyResources(this.ResourcesGroup, "ResourcesGroup");
            this.ResourcesGroup.Name = "ResourcesGroup";
            // 
            // separator5
            // 
            this.separator5.Name = "separator5";
            // 
            // separator7
            // 
            this.separator7.Name = "separator7";
            // 
            // selectDatabaseBtn
            // 
            this.selectDatabaseBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.selectDatabaseBtn.Image = global::PIAFBuilder.Properties.Resources.PIAFServer;
            resources.ApplyResources(this.selectDatabaseBtn, "selectDatabaseBtn");
            this.selectDatabaseBtn.Name = "selectDatabaseBtn";
            this.selectDatabaseBtn.ShowImage = true;
            this.selectDatabaseBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.selectDatabaseBtn_Click);
            // 
            // EditPIAFGroup
            // 
            this.EditPIAFGroup.DialogLauncher = this.Factory.CreateRibbonDialogLauncher();
            this.EditPIAFGroup.Items.Add(this.SelectAllBtn);
            this.EditPIAFGroup.Items.Add(this.DeselectAllBtn);
            this.EditPIAFGroup.Items.Add(this.ResetToTemplateBtn);
            this.EditPIAFGroup.Items.Add(this.separator1);
            this.EditPIAFGroup.Items.Add(this.DeleteBtn);
            this.EditPIAFGroup.Items.Add(this.ExportBtn);
            this.EditPIAFGroup.DialogLauncher.KeyTip = "O";
            this.EditPIAFGroup.DialogLauncher.OfficeImageId = "PropertySheet";
            resources.ApplyResources(this.EditPIAFGroup.DialogLauncher, "ribbonDialogLauncherImpl1");
            resources.ApplyResources(this.EditPIAFGroup, "EditPIAFGroup");
            this.EditPIAFGroup.Name = "EditPIAFGroup";
            this.EditPIAFGroup.DialogLauncherClick += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.EditPIAFGroup_DialogLauncherClick);
            // 
            // SelectAllBtn
            // 
            this.SelectAllBtn.Image = global::PIAFBuilder.Properties.Resources.SelectAll;
            resources.ApplyResources(this.SelectAllBtn, "SelectAllBtn");
            this.SelectAllBtn.Name = "SelectAllBtn";
            this.SelectAllBtn.ShowImage = true;
            this.SelectAllBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SelectAllBtn_Click);
            // 
            // DeselectAllBtn
            // 
            this.DeselectAllBtn.Image = global::PIAFBuilder.Properties.Resources.DeselectAll;
            resources.ApplyResources(this.DeselectAllBtn, "DeselectAllBtn");
            this.DeselectAllBtn.Name = "DeselectAllBtn";
            this.DeselectAllBtn.ShowImage = true;
            this.DeselectAllBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.DeselectAllBtn_Click);
            // 
            // ResetToTemplateBtn
            // 
            this.ResetToTemplateBtn.Image = global::PIAFBuilder.Properties.Resources.ResetToTemplate;
            resources.ApplyResources(this.ResetToTemplateBtn, "ResetToTemplateBtn");
            this.ResetToTemplateBtn.Name = "ResetToTemplateBtn";
            this.ResetToTemplateBtn.ShowImage = true;
            this.ResetToTemplateBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ResetToTemplateBtn_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // DeleteBtn
            // 
            this.DeleteBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.DeleteBtn, "DeleteBtn");
            this.DeleteBtn.Name = "DeleteBtn";
            this.DeleteBtn.OfficeImageId = "Delete";
            this.DeleteBtn.ShowImage = true;
            this.DeleteBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.DeleteBtn_Click);
            // 
            // ExportBtn
            // 
            this.ExportBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ExportBtn.Image = global::PIAFBuilder.Properties.Resources.AFUpgrade;
            resources.ApplyResources(this.ExportBtn, "ExportBtn");
            this.ExportBtn.Name = "ExportBtn";
            this.ExportBtn.ShowImage = true;
            this.ExportBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ExportBtn_Click);
            // 
            // ImportGroup
            // 
            this.ImportGroup.DialogLauncher = this.Factory.CreateRibbonDialogLauncher();
            this.ImportGroup.Items.Add(this.ImportLibraryMenu);
            this.ImportGroup.Items.Add(this.ImportContactsBtn);
            this.ImportGroup.Items.Add(this.ImportElementsMenu);
            this.ImportGroup.Items.Add(this.ImportAnalysesBtn);
            this.ImportGroup.Items.Add(this.ImportNotificationsBtn);
            this.ImportGroup.Items.Add(this.ImportEventFramesMenu);
            this.ImportGroup.Items.Add(this.RefreshBtn);
            this.ImportGroup.Items.Add(this.separator6);
            this.ImportGroup.Items.Add(this.ImportReferencedDataCheckBox);
            this.ImportGroup.Items.Add(this.ImportTransposedDataCheckBox);
            this.ImportGroup.Items.Add(this.timeContextCombo);
            this.ImportGroup.DialogLauncher.KeyTip = "F";
            this.ImportGroup.DialogLauncher.OfficeImageId = "PropertySheet";
            resources.ApplyResources(this.ImportGroup.DialogLauncher, "ribbonDialogLauncherImpl2");
            resources.ApplyResources(this.ImportGroup, "ImportGroup");
            this.ImportGroup.Name = "ImportGroup";
            this.ImportGroup.DialogLauncherClick += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportGroup_DialogLauncherClick);
            // 
            // ImportLibraryMenu
            // 
            this.ImportLibraryMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ImportLibraryMenu.Image = global::PIAFBuilder.Properties.Resources.Library;
            this.ImportLibraryMenu.Items.Add(this.ImportCategoriesBtn);
            this.ImportLibraryMenu.Items.Add(this.ImportTemplatesMenu);
            this.ImportLibraryMenu.Items.Add(this.ImportEnumSetsBtn);
            this.ImportLibraryMenu.Items.Add(this.ImportReferenceTypesBtn);
            this.ImportLibraryMenu.Items.Add(this.ImportTablesBtn);
            this.ImportLibraryMenu.Items.Add(this.UnitOfMeasureMenu);
            resources.ApplyResources(this.ImportLibraryMenu, "ImportLibraryMenu");
            this.ImportLibraryMenu.Name = "ImportLibraryMenu";
            this.ImportLibraryMenu.ShowImage = true;
            // 
            // ImportCategoriesBtn
            // 
            this.ImportCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.Categories;
            this.ImportCategoriesBtn.Items.Add(this.ImportAllCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.FindCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportAnalysisCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportAttributeCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportElementCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportReferenceTypeCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportTableCategoriesBtn);
            resources.ApplyResources(this.ImportCategoriesBtn, "ImportCategoriesBtn");
            this.ImportCategoriesBtn.Name = "ImportCategoriesBtn";
            this.ImportCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportCategoriesBtn_Click);
            // 
            // ImportAllCategoriesBtn
            // 
            this.ImportAllCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.Categories;
            resources.ApplyResources(this.ImportAllCategoriesBtn, "ImportAllCategoriesBtn");
            this.ImportAllCategoriesBtn.Name = "ImportAllCategoriesBtn";
            this.ImportAllCategoriesBtn.ShowImage = true;
            this.ImportAllCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllCategoriesBtn_Click);
            // 
            // FindCategoriesBtn
            // 
            this.FindCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.FindCategories;
            resources.ApplyResources(this.FindCategoriesBtn, "FindCategoriesBtn");
            this.FindCategoriesBtn.Name = "FindCategoriesBtn";
            this.FindCategoriesBtn.ShowImage = true;
            this.FindCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindCategoriesBtn_Click);
            // 
            // ImportAnalysisCategoriesBtn
            // 
            this.ImportAnalysisCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.AnalysisCategories;
            resources.ApplyResources(this.ImportAnalysisCategoriesBtn, "ImportAnalysisCategoriesBtn");
            this.ImportAnalysisCategoriesBtn.Name = "ImportAnalysisCategoriesBtn";
            this.ImportAnalysisCategoriesBtn.ShowImage = true;
            this.ImportAnalysisCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAnalysisCategoriesBtn_Click);
            // 
            // ImportAttributeCategoriesBtn
            // 
            this.ImportAttributeCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.AttributeCategories;
            resources.ApplyResources(this.ImportAttributeCategoriesBtn, "ImportAttributeCategoriesBtn");
            this.ImportAttributeCategoriesBtn.Name = "ImportAttributeCategoriesBtn";
            this.ImportAttributeCategoriesBtn.ShowImage = true;
            this.ImportAttributeCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAttributeCategoriesBtn_Click);
            // 
            // ImportElementCategoriesBtn
            // 
            this.ImportElementCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.ElementCategories;
            resources.ApplyResources(this.ImportElementCategoriesBtn, "ImportElementCategoriesBtn");
            this.ImportElementCategoriesBtn.Name = "ImportElementCategoriesBtn";
            this.ImportElementCategoriesBtn.ShowImage = true;
            this.ImportElementCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportElementCategoriesBtn_Click);
            // 
            // ImportReferenceTypeCategoriesBtn
            // 
            this.ImportReferenceTypeCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.ReferenceTypeCategories;
            resources.ApplyResources(this.ImportReferenceTypeCategoriesBtn, "ImportReferenceTypeCategoriesBtn");
            this.ImportReferenceTypeCategoriesBtn.Name = "ImportReferenceTypeCategoriesBtn";
            this.ImportReferenceTypeCategoriesBtn.ShowImage = true;
            this.ImportReferenceTypeCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportReferenceTypeCategoriesBtn_Click);
            // 
            // ImportTableCategoriesBtn
            // 
            this.ImportTableCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.TableCategories;
            resources.ApplyResources(this.ImportTableCategoriesBtn, "ImportTableCategoriesBtn");
            this.ImportTableCategoriesBtn.Name = "ImportTableCategoriesBtn";
            this.ImportTableCategoriesBtn.ShowImage = true;
            this.ImportTableCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportTableCategoriesBtn_Click);
            // 
            // ImportTemplatesMenu
            // 
            this.ImportTemplatesMenu.Image = global::PIAFBuilder.Properties.Resources.Template;
            this.ImportTemplatesMenu.Items.Add(this.FindTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportCaseTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportElementTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportEventFrameTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportModelTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportTransferTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.separator10);
            this.ImportTemplatesMenu.Items.Add(this.ImportAnalysisTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportNotificationTemplatesBtn);
            resources.ApplyResources(this.ImportTemplatesMenu, "ImportTemplatesMenu");
            this.ImportTemplatesMenu.Name = "ImportTemplatesMenu";
            this.ImportTemplatesMenu.ShowImage = true;
            // 
            // FindTemplatesBtn
            // 
            this.FindTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.FindTemplates;
            resources.ApplyResources(this.FindTemplatesBtn, "FindTemplatesBtn");
            this.FindTemplatesBtn.Name = "FindTemplatesBtn";
            this.FindTemplatesBtn.ShowImage = true;
            this.FindTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindTemplatesBtn_Click);
            // 
            // ImportCaseTemplatesBtn
            // 
            this.ImportCaseTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.CaseTemplates;
            resources.ApplyResources(this.ImportCaseTemplatesBtn, "ImportCaseTemplatesBtn");
            this.ImportCaseTemplatesBtn.Name = "ImportCaseTemplatesBtn";
            this.ImportCaseTemplatesBtn.ShowImage = true;
            this.ImportCaseTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportCaseTemplatesBtn_Click);
            // 
            // ImportElementTemplatesBtn
            // 
            this.ImportElementTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.ElementTemplates;
            resources.ApplyResources(this.ImportElementTemplatesBtn, "ImportElementTemplatesBtn");
            this.ImportElementTemplatesBtn.Name = "ImportElementTemplatesBtn";
            this.ImportElementTemplatesBtn.ShowImage = true;
            this.ImportElementTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportElementTemplatesBtn_Click);
            // 
            // ImportEventFrameTemplatesBtn
            // 
            this.ImportEventFrameTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.EventFrameTemplates;
            resources.ApplyResources(this.ImportEventFrameTemplatesBtn, "ImportEventFrameTemplatesBtn");
            this.ImportEventFrameTemplatesBtn.Name = "ImportEventFrameTemplatesBtn";
            this.ImportEventFrameTemplatesBtn.ShowImage = true;
            this.ImportEventFrameTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportEventFrameTemplatesBtn_Click);
            // 
            // ImportModelTemplatesBtn
            // 
            this.ImportModelTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.ModelTemplates;
            resources.ApplyResources(this.ImportModelTemplatesBtn, "ImportModelTemplatesBtn");
            this.ImportModelTemplatesBtn.Name = "ImportModelTemplatesBtn";
            this.ImportModelTemplatesBtn.ShowImage = true;
            this.ImportModelTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportModelTemplatesBtn_Click);
            // 
            // ImportTransferTemplatesBtn
            // 
            this.ImportTransferTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.TransferTemplates;
            resources.ApplyResources(this.ImportTransferTemplatesBtn, "ImportTransferTemplatesBtn");
            this.ImportTransferTemplatesBtn.Name = "ImportTransferTemplatesBtn";
            this.ImportTransferTemplatesBtn.ShowImage = true;
            this.ImportTransferTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportTransferTemplatesBtn_Click);
            // 
            // separator10
            // 
            this.separator10.Name = "separator10";
            // 
            // ImportAnalysisTemplatesBtn
            // 
            resources.ApplyResources(this.ImportAnalysisTemplatesBtn, "ImportAnalysisTemplatesBtn");
            this.ImportAnalysisTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.AnalysisTemplates;
            this.ImportAnalysisTemplatesBtn.Name = "ImportAnalysisTemplatesBtn";
            this.ImportAnalysisTemplatesBtn.ShowImage = true;
            this.ImportAnalysisTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAnalysisTemplatesBtn_Click);
            // 
            // ImportNotificationTemplatesBtn
            // 
            resources.ApplyResources(this.ImportNotificationTemplatesBtn, "ImportNotificationTemplatesBtn");
            this.ImportNotificationTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.NotificationTemplates;
            this.ImportNotificationTemplatesBtn.Name = "ImportNotificationTemplatesBtn";
            this.ImportNotificationTemplatesBtn.ShowImage = true;
            this.ImportNotificationTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportNotificationTemplatesBtn_Click);
            // 
            // ImportEnumSetsBtn
            // 
            this.ImportEnumSetsBtn.Image = global::PIAFBuilder.Properties.Resources.EnumSet;
            this.ImportEnumSetsBtn.Items.Add(this.ImportAllEnumSetsBtn);
            this.ImportEnumSetsBtn.Items.Add(this.FindEnumSetsBtn);
            resources.ApplyResources(this.ImportEnumSetsBtn, "ImportEnumSetsBtn");
            this.ImportEnumSetsBtn.Name = "ImportEnumSetsBtn";
            this.ImportEnumSetsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportEnumSetsBtn_Click);
            // 
            // ImportAllEnumSetsBtn
            // 
            this.ImportAllEnumSetsBtn.Image = global::PIAFBuilder.Properties.Resources.EnumSets;
            resources.ApplyResources(this.ImportAllEnumSetsBtn, "ImportAllEnumSetsBtn");
            this.ImportAllEnumSetsBtn.Name = "ImportAllEnumSetsBtn";
            this.ImportAllEnumSetsBtn.ShowImage = true;
            this.ImportAllEnumSetsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllEnumSetsBtn_Click);
            // 
            // FindEnumSetsBtn
            // 
            this.FindEnumSetsBtn.Image = global::PIAFBuilder.Properties.Resources.FindEnumSets;
            resources.ApplyResources(this.FindEnumSetsBtn, "FindEnumSetsBtn");
            this.FindEnumSetsBtn.Name = "FindEnumSetsBtn";
            this.FindEnumSetsBtn.ShowImage = true;
            this.FindEnumSetsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindEnumSetsBtn_Click);
            // 
            // ImportReferenceTypesBtn
            // 
            this.ImportReferenceTypesBtn.Image = global::PIAFBuilder.Properties.Resources.ReferenceType;
            this.ImportReferenceTypesBtn.Items.Add(this.ImportAllReferenceTypesBtn);
            this.ImportReferenceTypesBtn.Items.Add(this.FindRefTypesBtn);
            resources.ApplyResources(this.ImportReferenceTypesBtn, "ImportReferenceTypesBtn");
            this.ImportReferenceTypesBtn.Name = "ImportReferenceTypesBtn";
            this.ImportReferenceTypesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportReferenceTypesBtn_Click);
            // 
            // ImportAllReferenceTypesBtn
            // 
            this.ImportAllReferenceTypesBtn.Image = global::PIAFBuilder.Properties.Resources.ReferenceTypes;
            resources.ApplyResources(this.ImportAllReferenceTypesBtn, "ImportAllReferenceTypesBtn");
            this.ImportAllReferenceTypesBtn.Name = "ImportAllReferenceTypesBtn";
            this.ImportAllReferenceTypesBtn.ShowImage = true;
            this.ImportAllReferenceTypesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllReferenceTypesBtn_Click);
            // 
            // FindRefTypesBtn
            // 
            this.FindRefTypesBtn.Image = global::PIAFBuilder.Properties.Resources.FindRefTypes;
            resources.ApplyResources(this.FindRefTypesBtn, "FindRefTypesBtn");
            this.FindRefTypesBtn.Name = "FindRefTypesBtn";
            this.FindRefTypesBtn.ShowImage = true;
            this.FindRefTypesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindRefTypesBtn_Click);
            // 
            // ImportTablesBtn
            // 
            resources.ApplyResources(this.ImportTablesBtn, "ImportTablesBtn");
            this.ImportTablesBtn.Image = global::PIAFBuilder.Properties.Resources.Tables;
            this.ImportTablesBtn.Items.Add(this.ImportAllTablesBtn);
            this.ImportTablesBtn.Items.Add(this.FindTablesBtn);
            this.ImportTablesBtn.Items.Add(this.BrowseTablesBtn);
            this.ImportTablesBtn.Name = "ImportTablesBtn";
            // 
            // ImportAllTablesBtn
            // 
            this.ImportAllTablesBtn.Image = global::PIAFBuilder.Properties.Resources.Tables;
            resources.ApplyResources(this.ImportAllTablesBtn, "ImportAllTablesBtn");
            this.ImportAllTablesBtn.Name = "ImportAllTablesBtn";
            this.ImportAllTablesBtn.ShowImage = true;
            // 
            // FindTablesBtn
            // 
            this.FindTablesBtn.Image = global::PIAFBuilder.Properties.Resources.FindTables;
            resources.ApplyResources(this.FindTablesBtn, "FindTablesBtn");
            this.FindTablesBtn.Name = "FindTablesBtn";
            this.FindTablesBtn.ShowImage = true;
            // 
            // BrowseTablesBtn
            // 
            this.BrowseTablesBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseTables;
            resources.ApplyResources(this.BrowseTablesBtn, "BrowseTablesBtn");
            this.BrowseTablesBtn.Name = "BrowseTablesBtn";
            this.BrowseTablesBtn.ShowImage = true;
            // 
            // UnitOfMeasureMenu
            // 
            this.UnitOfMeasureMenu.Image = global::PIAFBuilder.Properties.Resources.Uom;
            this.UnitOfMeasureMenu.Items.Add(this.ImportUOMDBBtn);
            this.UnitOfMeasureMenu.Items.Add(this.FindUOMClassessBtn);
            resources.ApplyResources(this.UnitOfMeasureMenu, "UnitOfMeasureMenu");
            this.UnitOfMeasureMenu.Name = "UnitOfMeasureMenu";
            this.UnitOfMeasureMenu.ShowImage = true;
            // 
            // ImportUOMDBBtn
            // 
            this.ImportUOMDBBtn.Image = global::PIAFBuilder.Properties.Resources.UOMDatabase;
            resources.ApplyResources(this.ImportUOMDBBtn, "ImportUOMDBBtn");
            this.ImportUOMDBBtn.Name = "ImportUOMDBBtn";
            this.ImportUOMDBBtn.ShowImage = true;
            this.ImportUOMDBBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportUOMDBBtn_Click);
            // 
            // FindUOMClassessBtn
            // 
            this.FindUOMClassessBtn.Image = global::PIAFBuilder.Properties.Resources.FindUOMClasses;
            resources.ApplyResources(this.FindUOMClassessBtn, "FindUOMClassessBtn");
            this.FindUOMClassessBtn.Name = "FindUOMClassessBtn";
            this.FindUOMClassessBtn.ShowImage = true;
            this.FindUOMClassessBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindUOMClassesBtn_Click);
            // 
            // ImportContactsBtn
            // 
            this.ImportContactsBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ImportContactsBtn, "ImportContactsBtn");
            this.ImportContactsBtn.Image = global::PIAFBuilder.Properties.Resources.Contacts;
            this.ImportContactsBtn.Items.Add(this.ImportAllContactsBtn);
            this.ImportContactsBtn.Items.Add(this.FindContactsBtn);
            this.ImportContactsBtn.Items.Add(this.BrowseContactsBtn);
            this.ImportContactsBtn.Name = "ImportContactsBtn";
            // 
            // ImportAllContactsBtn
            // 
            this.ImportAllContactsBtn.Image = global::PIAFBuilder.Properties.Resources.Contacts;
            resources.ApplyResources(this.ImportAllContactsBtn, "ImportAllContactsBtn");
            this.ImportAllContactsBtn.Name = "ImportAllContactsBtn";
            this.ImportAllContactsBtn.ShowImage = true;
            // 
            // FindContactsBtn
            // 
            this.FindContactsBtn.Image = global::PIAFBuilder.Properties.Resources.FindContacts;
            resources.ApplyResources(this.FindContactsBtn, "FindContactsBtn");
            this.FindContactsBtn.Name = "FindContactsBtn";
            this.FindContactsBtn.ShowImage = true;
            // 
            // BrowseContactsBtn
            // 
            this.BrowseContactsBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseContacts;
            resources.ApplyResources(this.BrowseContactsBtn, "BrowseContactsBtn");
            this.BrowseContactsBtn.Name = "BrowseContactsBtn";
            this.BrowseContactsBtn.ShowImage = true;
            // 
            // ImportElementsMenu
            // 
            this.ImportElementsMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ImportElementsMenu.Image = global::PIAFBuilder.Properties.Resources.Elements;
            this.ImportElementsMenu.Items.Add(this.ImportAllElementsBtn);
            this.ImportElementsMenu.Items.Add(this.FindElementsBtn);
            this.ImportElementsMenu.Items.Add(this.BrowseElementsBtn);
            this.ImportElementsMenu.Items.Add(this.FindElementAttributesBtn);
            this.ImportElementsMenu.Items.Add(this.separator3);
            this.ImportElementsMenu.Items.Add(this.ImportAllModelsBtn);
            this.ImportElementsMenu.Items.Add(this.FindModelsBtn);
            resources.ApplyResources(this.ImportElementsMenu, "ImportElementsMenu");
            this.ImportElementsMenu.Name = "ImportElementsMenu";
            this.ImportElementsMenu.ShowImage = true;
            // 
            // ImportAllElementsBtn
            // 
            this.ImportAllElementsBtn.Image = global::PIAFBuilder.Properties.Resources.SmallElements;
            resources.ApplyResources(this.ImportAllElementsBtn, "ImportAllElementsBtn");
            this.ImportAllElementsBtn.Name = "ImportAllElementsBtn";
            this.ImportAllElementsBtn.ShowImage = true;
            this.ImportAllElementsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllElementsBtn_Click);
            // 
            // FindElementsBtn
            // 
            this.FindElementsBtn.Image = global::PIAFBuilder.Properties.Resources.FindElements;
            resources.ApplyResources(this.FindElementsBtn, "FindElementsBtn");
            this.FindElementsBtn.Name = "FindElementsBtn";
            this.FindElementsBtn.ShowImage = true;
            this.FindElementsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindElementsBtn_Click);
            // 
            // BrowseElementsBtn
            // 
            this.BrowseElementsBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseElements;
            resources.ApplyResources(this.BrowseElementsBtn, "BrowseElementsBtn");
            this.BrowseElementsBtn.Name = "BrowseElementsBtn";
            this.BrowseElementsBtn.ShowImage = true;
            this.BrowseElementsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BrowseElementsBtn_Click);
            // 
            // FindElementAttributesBtn
            // 
            this.FindElementAttributesBtn.Image = global::PIAFBuilder.Properties.Resources.FindElementAttributes;
            resources.ApplyResources(this.FindElementAttributesBtn, "FindElementAttributesBtn");
            this.FindElementAttributesBtn.Name = "FindElementAttributesBtn";
            this.FindElementAttributesBtn.ShowImage = true;
            this.FindElementAttributesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindElementAttributesBtn_Click);
            // 
            // separator3
            // 
            this.separator3.Name = "separator3";
            // 
            // ImportAllModelsBtn
            // 
            this.ImportAllModelsBtn.Image = global::PIAFBuilder.Properties.Resources.Models;
            resources.ApplyResources(this.ImportAllModelsBtn, "ImportAllModelsBtn");
            this.ImportAllModelsBtn.Name = "ImportAllModelsBtn";
            this.ImportAllModelsBtn.ShowImage = true;
            this.ImportAllModelsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllModelsBtn_Click);
            // 
            // FindModelsBtn
            // 
            this.FindModelsBtn.Image = global::PIAFBuilder.Properties.Resources.FindModels;
            resources.ApplyResources(this.FindModelsBtn, "FindModelsBtn");
            this.FindModelsBtn.Name = "FindModelsBtn";
            this.FindModelsBtn.ShowImage = true;
            this.FindModelsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindModelsBtn_Click);
            // 
            // ImportAnalysesBtn
            // 
            this.ImportAnalysesBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ImportAnalysesBtn, "ImportAnalysesBtn");
            this.ImportAnalysesBtn.Image = global::PIAFBuilder.Properties.Resources.Analyses;
            this.ImportAnalysesBtn.Items.Add(this.ImportAllAnalysesBtn);
            this.ImportAnalysesBtn.Items.Add(this.FindAnalysesBtn);
            this.ImportAnalysesBtn.Items.Add(this.BrowseAnalysesBtn);
            this.ImportAnalysesBtn.Name = "ImportAnalysesBtn";
            // 
            // ImportAllAnalysesBtn
            // 
            this.ImportAllAnalysesBtn.Image = global::PIAFBuilder.Properties.Resources.SmallAnalyses;
            resources.ApplyResources(this.ImportAllAnalysesBtn, "ImportAllAnalysesBtn");
            this.ImportAllAnalysesBtn.Name = "ImportAllAnalysesBtn";
            this.ImportAllAnalysesBtn.ShowImage = true;
            // 
            // FindAnalysesBtn
            // 
            this.FindAnalysesBtn.Image = global::PIAFBuilder.Properties.Resources.FindAnalyses;
            resources.ApplyResources(this.FindAnalysesBtn, "FindAnalysesBtn");
            this.FindAnalysesBtn.Name = "FindAnalysesBtn";
            this.FindAnalysesBtn.ShowImage = true;
            // 
            // BrowseAnalysesBtn
            // 
            this.BrowseAnalysesBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseAnalyses;
            resources.ApplyResources(this.BrowseAnalysesBtn, "BrowseAnalysesBtn");
            this.BrowseAnalysesBtn.Name = "BrowseAnalysesBtn";
            this.BrowseAnalysesBtn.ShowImage = true;
            // 
            // ImportNotificationsBtn
            // 
            this.ImportNotificationsBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ImportNotificationsBtn, "ImportNotificationsBtn");
            this.ImportNotificationsBtn.Image = global::PIAFBuilder.Properties.Resources.Notification;
            this.ImportNotificationsBtn.Items.Add(this.ImportAllNotificationsBtn);
            this.ImportNotificationsBtn.Items.Add(this.FindNotificationsBtn);
            this.ImportNotificationsBtn.Items.Add(this.BrowseNotificationsBtn);
            this.ImportNotificationsBtn.Name = "ImportNotificationsBtn";
            this.ImportNotificationsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportNotificationsBtn_Click);
            // 
            // ImportAllNotificationsBtn
            // 
            this.ImportAllNotificationsBtn.Image = global::PIAFBuilder.Properties.Resources.SmallNotifications;
            resources.ApplyResources(this.ImportAllNotificationsBtn, "ImportAllNotificationsBtn");
            this.ImportAllNotificationsBtn.Name = "ImportAllNotificationsBtn";
            this.ImportAllNotificationsBtn.ShowImage = true;
            this.ImportAllNotificationsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllNotificationsBtn_Click);
            // 
            // FindNotificationsBtn
            // 
            this.FindNotificationsBtn.Image = global::PIAFBuilder.Properties.Resources.FindNotifications;
            resources.ApplyResources(this.FindNotificationsBtn, "FindNotificationsBtn");
            this.FindNotificationsBtn.Name = "FindNotificationsBtn";
            this.FindNotificationsBtn.ShowImage = true;
            this.FindNotificationsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindNotificationsBtn_Click);
            // 
            // BrowseNotificationsBtn
            // 
            this.BrowseNotificationsBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseNotifications;
            resources.ApplyResources(this.BrowseNotificationsBtn, "BrowseNotificationsBtn");
            this.BrowseNotificationsBtn.Name = "BrowseNotificationsBtn";
            this.BrowseNotificationsBtn.ShowImage = true;
            // 
            // ImportEventFramesMenu
            // 
            this.ImportEventFramesMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ImportEventFramesMenu.Image = global::PIAFBuilder.Properties.Resources.EventFrames;
            this.ImportEventFramesMenu.Items.Add(this.FindEventFramesBtn);
            this.ImportEventFramesMenu.Items.Add(this.FindEventFrameAttributesBtn);
            this.ImportEventFramesMenu.Items.Add(this.PersistedEventFrameSearchesBtn);
            this.ImportEventFramesMenu.Items.Add(this.separator4);
            this.ImportEventFramesMenu.Items.Add(this.FindTransfersBtn);
            this.ImportEventFramesMenu.Items.Add(this.FindTransferAttributesBtn);
            this.ImportEventFramesMenu.Items.Add(this.PersistedTransferSearchesBtn);
            resources.ApplyResources(this.ImportEventFramesMenu, "ImportEventFramesMenu");
            this.ImportEventFramesMenu.Name = "ImportEventFramesMenu";
            this.ImportEventFramesMenu.ShowImage = true;
            // 
            // FindEventFramesBtn
            // 
            this.FindEventFramesBtn.Image = global::PIAFBuilder.Properties.Resources.FindEventFrames;
            resources.ApplyResources(this.FindEventFramesBtn, "FindEventFramesBtn");
            this.FindEventFramesBtn.Name = "FindEventFramesBtn";
            this.FindEventFramesBtn.ShowImage = true;
            this.FindEventFramesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindEventFramesBtn_Click);
            // 
            // FindEventFrameAttributesBtn
            // 
            this.FindEventFrameAttributesBtn.Image = global::PIAFBuilder.Properties.Resources.FindEventFrameAttributes;
            resources.ApplyResources(this.FindEventFrameAttributesBtn, "FindEventFrameAttributesBtn");
            this.FindEventFrameAttributesBtn.Name = "FindEventFrameAttributesBtn";
            this.FindEventFrameAttributesBtn.ShowImage = true;
            this.FindEventFrameAttributesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindEventFrameAttributesBtn_Click);
            // 
            // PersistedEventFrameSearchesBtn
            // 
            this.PersistedEventFrameSearchesBtn.Image = global::PIAFBuilder.Properties.Resources.EventFrames;
            resources.ApplyResources(this.PersistedEventFrameSearchesBtn, "PersistedEventFrameSearchesBtn");
            this.PersistedEventFrameSearchesBtn.Name = "PersistedEventFrameSearchesBtn";
            this.PersistedEventFrameSearchesBtn.ShowImage = true;
            this.PersistedEventFrameSearchesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PersistedEventFrameSearchesBtn_Click);
            // 
            // separator4
            // 
            this.separator4.Name = "separator4";
            // 
            // FindTransfersBtn
            // 
            this.FindTransfersBtn.Image = global::PIAFBuilder.Properties.Resources.FindTransfers;
            resources.ApplyResources(this.FindTransfersBtn, "FindTransfersBtn");
            this.FindTransfersBtn.Name = "FindTransfersBtn";
            this.FindTransfersBtn.ShowImage = true;
            this.FindTransfersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindTransfersBtn_Click);
            // 
            // FindTransferAttributesBtn
            // 
            this.FindTransferAttributesBtn.Image = global::PIAFBuilder.Properties.Resources.FindTransferAttributes;
            resources.ApplyResources(this.FindTransferAttributesBtn, "FindTransferAttributesBtn");
            this.FindTransferAttributesBtn.Name = "FindTransferAttributesBtn";
            this.FindTransferAttributesBtn.ShowImage = true;
            this.FindTransferAttributesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindTransferAttributesBtn_Click);
            // 
            // PersistedTransferSearchesBtn
            // 
            this.PersistedTransferSearchesBtn.Image = global::PIAFBuilder.Properties.Resources.Transfers;
            resources.ApplyResources(this.PersistedTransferSearchesBtn, "PersistedTransferSearchesBtn");
            this.PersistedTransferSearchesBtn.Name = "PersistedTransferSearchesBtn";
            this.PersistedTransferSearchesBtn.ShowImage = true;
            this.PersistedTransferSearchesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.persistedTransferSearchesBtn_Click);
            // 
            // RefreshBtn
            // 
            this.RefreshBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.RefreshBtn, "RefreshBtn");
            this.RefreshBtn.Name = "RefreshBtn";
            this.RefreshBtn.OfficeImageId = "Refresh";
            this.RefreshBtn.ShowImage = true;
            this.RefreshBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RefreshBtn_Click);
            // 
            // separator6
            // 
            this.separator6.Name = "separator6";
            // 
            // ImportReferencedDataCheckBox
            // 
            resources.ApplyResources(this.ImportReferencedDataCheckBox, "ImportReferencedDataCheckBox");
            this.ImportReferencedDataCheckBox.Name = "ImportReferencedDataCheckBox";
            this.ImportReferencedDataCheckBox.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportReferencedDataCheckBox_Click);
            // 
            // ImportTransposedDataCheckBox
            // 
            resources.ApplyResources(this.ImportTransposedDataCheckBox, "ImportTransposedDataCheckBox");
            this.ImportTransposedDataCheckBox.Name = "ImportTransposedDataCheckBox";
            this.ImportTransposedDataCheckBox.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TransposedDataCheckBox_Click);
            // 
            // timeContextCombo
            // 
            resources.ApplyResources(this.timeContextCombo, "timeContextCombo");
            this.timeContextCombo.Name = "timeContextCombo";
            this.timeContextCombo.ShowItemImage = false;
            this.timeContextCombo.ShowLabel = false;
            this.timeContextCombo.TextChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.timeContextCombo_TextChanged);
            // 
            // HeadersBtn
            // 
            this.HeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.HeadersBtn, "HeadersBtn");
            this.HeadersBtn.Name = "HeadersBtn";
            this.HeadersBtn.ShowImage = true;
            this.HeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HeadersBtn_Click);
            // 
            // SettingsBtn
            // 
            resources.ApplyResources(this.SettingsBtn, "SettingsBtn");
            this.SettingsBtn.Name = "SettingsBtn";
            this.SettingsBtn.OfficeImageId = "PropertySheet";
            this.SettingsBtn.ShowImage = true;
            this.SettingsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SettingsBtn_Click);
            // 
            // ErrorsBtn
            // 
            resources.ApplyResources(this.ErrorsBtn, "ErrorsBtn");
            this.ErrorsBtn.Name = "ErrorsBtn";
            this.ErrorsBtn.OfficeImageId = "ErrorChecking";
            this.ErrorsBtn.ShowImage = true;
            this.ErrorsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ErrorsBtn_Click);
            // 
            // AboutButton
            // 
            resources.ApplyResources(this.AboutButton, "AboutButton");
            this.AboutButton.Name = "AboutButton";
            this.AboutButton.OfficeImageId = "Info";
            this.AboutButton.ShowImage = true;
            this.AboutButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AboutButton_Click);
            // 
            // HelpButton
            // 
            resources.ApplyResources(this.HelpButton, "HelpButton");
            this.HelpButton.Name = "HelpButton";
            this.HelpButton.OfficeImageId = "Help";
            this.HelpButton.ShowImage = true;
            this.HelpButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HelpButton_Click);
            // 
            // PIAFBuilderRibbon
            // 
            this.Name = "PIAFBuilderRibbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.PIAFBuilderRibbonTab);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.PIAFBuilderRibbon_Load);
            this.PIAFBuilderRibbonTab.ResumeLayout(false);
            this.PIAFBuilderRibbonTab.PerformLayout();
            this.ConnectionGroup.ResumeLayout(false);
            this.ConnectionGroup.PerformLayout();
            this.ResourcesGroup.ResumeLayout(false);
            this.ResourcesGroup.PerformLayout();
            this.EditPIAFGroup.ResumeLayout(false);
            this.EditPIAFGroup.PerformLayout();
            this.ImportGroup.ResumeLayout(false);
            this.ImportGroup.PerformLayout();

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonGroup ConnectionGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup EditPIAFGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup ImportGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SelectAllBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton DeselectAllBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton DeleteBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ExportBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportEnumSetsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportElementsMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportNotificationsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAnalysisCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAttributeCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportElementCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportReferenceTypeCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportTableCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonTab PIAFBuilderRibbonTab;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllEnumSetsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindEnumSetsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllElementsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindElementsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllModelsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindModelsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllNotificationsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindNotificationsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportLibraryMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportContactsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportAnalysesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportEventFramesMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportReferenceTypesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportTablesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllReferenceTypesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllTablesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindTablesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllContactsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindContactsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllAnalysesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindAnalysesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindEventFramesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindRefTypesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseTablesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseContactsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseElementsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseAnalysesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseNotificationsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton HeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel DatabaseLabel;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton selectDatabaseBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel PISystemLabel;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator2;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel label1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup ResourcesGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AboutButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton HelpButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ErrorsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportTemplatesMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAnalysisTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportCaseTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportElementTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportEventFrameTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportModelTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportNotificationTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportTransferTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator7;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator10;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu UnitOfMeasureMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportUOMDBBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindUOMClassessBtn;
		internal Microsoft.Office.Tools.Ribbon.RibbonButton FindTransfersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindElementAttributesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindEventFrameAttributesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindTransferAttributesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator3;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator4;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PersistedEventFrameSearchesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PersistedTransferSearchesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SettingsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator5;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton RefreshBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator6;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox timeContextCombo;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox ImportReferencedDataCheckBox;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox ImportTransposedDataCheckBox;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ResetToTemplateBtn;
    }
}
