using System;

namespace AFPlugInAssets.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = 
                        new global::System.Resources.ResourceManager("AFPlugInAssets.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to At least one field must be checked..
        /// </summary>
        internal static string ERR_AtLeastOneFieldMustBeChecked {
            get {
                return ResourceManager.GetString("ERR_AtLeastOneFieldMustBeChecked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} Search Results:.
        /// </summary>
        internal static string FMT_AdvanceSearchResultTitle {
            get {
                return ResourceManager.GetString("FMT_AdvanceSearchResultTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} &gt; {1}.
        /// </summary>
        internal static string FMT_SearchName {
            get {
                return ResourceManager.GetString("FMT_SearchName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_analysis {
            get {
                object obj = ResourceManager.GetObject("IMAGE_analysis", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_asset {
            get {
                object obj = ResourceManager.GetObject("IMAGE_asset", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_cancel {
            get {
                object obj = ResourceManager.GetObject("IMAGE_cancel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_dataReference {
            get {
                object obj = ResourceManager.GetObject("IMAGE_dataReference", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_elementTemplate {
            get {
                object obj = ResourceManager.GetObject("IMAGE_elementTemplate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_eventFrame {
            get {
                object obj = ResourceManager.GetObject("IMAGE_eventFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_find {
            get {
                object obj = ResourceManager.GetObject("IMAGE_find", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_library {
            get {
                object obj = ResourceManager.GetObject("IMAGE_library", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_model {
            get {
                object obj = ResourceManager.GetObject("IMAGE_model", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap IMAGE_transfer {
            get {
                object obj = ResourceManager.GetObject("IMAGE_transfer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analysis Search Results.
        /// </summary>
        internal static string LABEL_AdvancedSearchResults {
            get {
                return ResourceManager.GetString("LABEL_AdvancedSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drag the Data Reference icon and drop it into the appropriate Analysis Template attribute value to create a new data reference..
        /// </summary>
        internal static string LABEL_DataReferencePaletteInfo {
            get {
                return ResourceManager.GetString("LABEL_DataReferencePaletteInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Element Attribute Search Results.
        /// </summary>
        internal static string LABEL_ElementAttributeSearchResults {
            get {
                return ResourceManager.GetString("LABEL_ElementAttributeSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elements are still loading, please wait until loading has been completed. Would you like to finish selecting a notification channel now that the elements are done loading?.
        /// </summary>
        internal static string LABEL_ElementsLoading {
            get {
                return ResourceManager.GetString("LABEL_ElementsLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drag the Element Template icon and drop it into the appropriate Analysis Template attribute value to create a new element template reference..
        /// </summary>
        internal static string LABEL_ElementTemplatePaletteInfo {
            get {
                return ResourceManager.GetString("LABEL_ElementTemplatePaletteInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Frame Attribute Search Results.
        /// </summary>
        internal static string LABEL_EventFrameAttributeSearchResults {
            get {
                return ResourceManager.GetString("LABEL_EventFrameAttributeSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Analyses Search Results (For &quot;{0}&quot;).
        /// </summary>
        internal static string LABEL_QuickAnalysesSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickAnalysesSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Analysis Templates for System (For &quot;{0}&quot;).
        /// </summary>
        internal static string LABEL_QuickAnalysisTemplateSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickAnalysisTemplateSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Category Search Results (For &quot;{0}&quot;).
        /// </summary>
        internal static string LABEL_QuickCategorySearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickCategorySearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Element Search Results (For &quot;{0}&quot;).
        /// </summary>
        internal static string LABEL_QuickElementSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickElementSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Element Templates Search Results (For &quot;{0}&quot;).
        /// </summary>
        internal static string LABEL_QuickElementTemplateSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickElementTemplateSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Enumeration Search Results (For &quot;{0}&quot;).
        /// </summary>
        internal static string LABEL_QuickEnumerationSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickEnumerationSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Event Frame Search Results (For &quot;{0}&quot;).
        /// </summary>
        internal static string LABEL_QuickEventFrameSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickEventFrameSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Model Search Results (For &quot;{0}&quot;).
        /// </summary>
        internal static string LABEL_QuickModelSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickModelSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Table Search Results.
        /// </summary>
        internal static string LABEL_QuickTableSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickTableSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Transfer Search Results.
        /// </summary>
        internal static string LABEL_QuickTransferSearchResults {
            get {
                return ResourceManager.GetString("LABEL_QuickTransferSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ;.
        /// </summary>
        internal static string LABEL_SemicolonSeparator {
            get {
                return ResourceManager.GetString("LABEL_SemicolonSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PI Point Search Results.
        /// </summary>
        internal static string LABEL_TagSearchResults {
            get {
                return ResourceManager.GetString("LABEL_TagSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer Attribute Search Results.
        /// </summary>
        internal static string LABEL_TransferAttributeSearchResults {
            get {
                return ResourceManager.GetString("LABEL_TransferAttributeSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No analyses found..
        /// </summary>
        internal static string MSG_NoAnalysesFound {
            get {
                return ResourceManager.GetString("MSG_NoAnalysesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No analysis templates found..
        /// </summary>
        internal static string MSG_NoAnalysisTemplatesFound {
            get {
                return ResourceManager.GetString("MSG_NoAnalysisTemplatesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No attributes found..
        /// </summary>
        internal static string MSG_NoAttributesFound {
            get {
                return ResourceManager.GetString("MSG_NoAttributesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No elements found..
        /// </summary>
        internal static string MSG_NoElementsFound {
            get {
                return ResourceManager.GetString("MSG_NoElementsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No categories found..
        /// </summary>
        internal static string MSG_NoCategoriesFound {
            get {
                return ResourceManager.GetString("MSG_NoCategoriesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No element templates found..
        /// </summary>
        internal static string MSG_NoElementTemplatesFound {
            get {
                return ResourceManager.GetString("MSG_NoElementTemplatesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No enumerations found..
        /// </summary>
        internal static string MSG_NoEnumerationsFound {
            get {
                return ResourceManager.GetString("MSG_NoEnumerationsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No event frames found..
        /// </summary>
        internal static string MSG_NoEventFramesFound {
            get {
                return ResourceManager.GetString("MSG_NoEventFramesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No models found..
        /// </summary>
        internal static string MSG_NoModelsFound {
            get {
                return ResourceManager.GetString("MSG_NoModelsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No PI Points found..
        /// </summary>
        internal static string MSG_NoPIPointsFound {
            get {
                return ResourceManager.GetString("MSG_NoPIPointsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tables found..
        /// </summary>
        internal static string MSG_NoTablesFound {
            get {
                return ResourceManager.GetString("MSG_NoTablesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No transfers found..
        /// </summary>
        internal static string MSG_NoTransfersFound {
            get {
                return ResourceManager.GetString("MSG_NoTransfersFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to continue?.
        /// </summary>
        internal static string MSG_OKToIgnore {
            get {
                return ResourceManager.GetString("MSG_OKToIgnore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analyses.
        /// </summary>
        internal static string TITLE_Analyses {
            get {
                return ResourceManager.GetString("TITLE_Analyses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Reference Plug-In Palette.
        /// </summary>
        internal static string TITLE_DataReferencePalette {
            get {
                return ResourceManager.GetString("TITLE_DataReferencePalette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Event Frame Searches.
        /// </summary>
        internal static string TITLE_DefaultEventFrameSearch {
            get {
                return ResourceManager.GetString("TITLE_DefaultEventFrameSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Transfers.
        /// </summary>
        internal static string TITLE_DefaultTransferSearch {
            get {
                return ResourceManager.GetString("TITLE_DefaultTransferSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elements.
        /// </summary>
        internal static string TITLE_Elements {
            get {
                return ResourceManager.GetString("TITLE_Elements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Element Template Plug-In Palette.
        /// </summary>
        internal static string TITLE_ElementTemplatePalette {
            get {
                return ResourceManager.GetString("TITLE_ElementTemplatePalette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string TITLE_Error {
            get {
                return ResourceManager.GetString("TITLE_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Frames.
        /// </summary>
        internal static string TITLE_EventFrames {
            get {
                return ResourceManager.GetString("TITLE_EventFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Frame Searches.
        /// </summary>
        internal static string TITLE_EventFrameSearches {
            get {
                return ResourceManager.GetString("TITLE_EventFrameSearches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Analyses.
        /// </summary>
        internal static string TITLE_FindAnalyses {
            get {
                return ResourceManager.GetString("TITLE_FindAnalyses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Analysis Templates.
        /// </summary>
        internal static string TITLE_FindAnalysisTemplates {
            get {
                return ResourceManager.GetString("TITLE_FindAnalysisTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Attributes.
        /// </summary>
        internal static string TITLE_FindAttributes {
            get {
                return ResourceManager.GetString("TITLE_FindAttributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Elements.
        /// </summary>
        internal static string TITLE_FindElements {
            get {
                return ResourceManager.GetString("TITLE_FindElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Categories.
        /// </summary>
        internal static string TITLE_FindCategories {
            get {
                return ResourceManager.GetString("TITLE_FindCategories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Element Templates.
        /// </summary>
        internal static string TITLE_FindElementTemplates {
            get {
                return ResourceManager.GetString("TITLE_FindElementTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Enumerations.
        /// </summary>
        internal static string TITLE_FindEnumerations {
            get {
                return ResourceManager.GetString("TITLE_FindEnumerations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Event Frames.
        /// </summary>
        internal static string TITLE_FindEventFrames {
            get {
                return ResourceManager.GetString("TITLE_FindEventFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Models.
        /// </summary>
        internal static string TITLE_FindModels {
            get {
                return ResourceManager.GetString("TITLE_FindModels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find PI Points.
        /// </summary>
        internal static string TITLE_FindPIPoints {
            get {
                return ResourceManager.GetString("TITLE_FindPIPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Tables.
        /// </summary>
        internal static string TITLE_FindTables {
            get {
                return ResourceManager.GetString("TITLE_FindTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Transfers.
        /// </summary>
        internal static string TITLE_FindTransfers {
            get {
                return ResourceManager.GetString("TITLE_FindTransfers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Library.
        /// </summary>
        internal static string TITLE_Library {
            get {
                return ResourceManager.GetString("TITLE_Library", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modeling.
        /// </summary>
        internal static string TITLE_Modeling {
            get {
                return ResourceManager.GetString("TITLE_Modeling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfers.
        /// </summary>
        internal static string TITLE_Transfers {
            get {
                return ResourceManager.GetString("TITLE_Transfers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer Searches.
        /// </summary>
        internal static string TITLE_TransferSearches {
            get {
                return ResourceManager.GetString("TITLE_TransferSearches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opens up the active PI AF Search window..
        /// </summary>
        internal static string TT_SearchSettings {
            get {
                return ResourceManager.GetString("TT_SearchSettings", resourceCulture);
            }
        }
    }
}
