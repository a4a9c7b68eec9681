namespace AFImport.Properties {
    /// <summary>
    ///   The texts that AFImporter shows, read from Resources.resx.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("AFImport.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string MSG_CAPTION { get { return ResourceManager.GetString("MSG_CAPTION", resourceCulture); } }
        internal static string MSG_PROGRESS { get { return ResourceManager.GetString("MSG_PROGRESS", resourceCulture); } }
        internal static string MSG_SUMMARY { get { return ResourceManager.GetString("MSG_SUMMARY", resourceCulture); } }
        internal static string MSG_ERROR_SUMMARY { get { return ResourceManager.GetString("MSG_ERROR_SUMMARY", resourceCulture); } }
        internal static string MSG_CONTINUE_ON_ERROR { get { return ResourceManager.GetString("MSG_CONTINUE_ON_ERROR", resourceCulture); } }
        internal static string ERR_INCOMPATIBLE_OPTIONS { get { return ResourceManager.GetString("ERR_INCOMPATIBLE_OPTIONS", resourceCulture); } }
        internal static string ERR_NO_OBJECT_FOUND { get { return ResourceManager.GetString("ERR_NO_OBJECT_FOUND", resourceCulture); } }
        internal static string ERR_MUST_ALLOW_CREATE_OR_UPDATE { get { return ResourceManager.GetString("ERR_MUST_ALLOW_CREATE_OR_UPDATE", resourceCulture); } }
        internal static string LABEL_PROMPT_YES_SINGLE_CHARACTER { get { return ResourceManager.GetString("LABEL_PROMPT_YES_SINGLE_CHARACTER", resourceCulture); } }
        internal static string LABEL_PROMPT_NO_SINGLE_CHARACTER { get { return ResourceManager.GetString("LABEL_PROMPT_NO_SINGLE_CHARACTER", resourceCulture); } }
        internal static string LABEL_PROMPT_ALWAYS_SINGLE_CHARACTER { get { return ResourceManager.GetString("LABEL_PROMPT_ALWAYS_SINGLE_CHARACTER", resourceCulture); } }
        internal static string PARAM_HELPTEXT_PATH { get { return ResourceManager.GetString("PARAM_HELPTEXT_PATH", resourceCulture); } }
        internal static string PARAM_HELPTEXT_FILE { get { return ResourceManager.GetString("PARAM_HELPTEXT_FILE", resourceCulture); } }
        internal static string PARAM_HELPTEXT_AUTOCHECKIN { get { return ResourceManager.GetString("PARAM_HELPTEXT_AUTOCHECKIN", resourceCulture); } }
        internal static string PARAM_HELPTEXT_CREATE { get { return ResourceManager.GetString("PARAM_HELPTEXT_CREATE", resourceCulture); } }
        internal static string PARAM_HELPTEXT_UPDATE { get { return ResourceManager.GetString("PARAM_HELPTEXT_UPDATE", resourceCulture); } }
        internal static string PARAM_HELPTEXT_CREATECATEGORIES { get { return ResourceManager.GetString("PARAM_HELPTEXT_CREATECATEGORIES", resourceCulture); } }
        internal static string PARAM_HELPTEXT_CREATEUPDATEPI { get { return ResourceManager.GetString("PARAM_HELPTEXT_CREATEUPDATEPI", resourceCulture); } }
        internal static string PARAM_HELPTEXT_DISABLE_CONFISTRING_VALIDATION { get { return ResourceManager.GetString("PARAM_HELPTEXT_DISABLE_CONFISTRING_VALIDATION", resourceCulture); } }
        internal static string PARAM_HELPTEXT_GENERATEUNIQUENAMES { get { return ResourceManager.GetString("PARAM_HELPTEXT_GENERATEUNIQUENAMES", resourceCulture); } }
        internal static string PARAM_HELPTEXT_PASTE { get { return ResourceManager.GetString("PARAM_HELPTEXT_PASTE", resourceCulture); } }
        internal static string PARAM_HELPTEXT_CONTINUE_ON_ERROR { get { return ResourceManager.GetString("PARAM_HELPTEXT_CONTINUE_ON_ERROR", resourceCulture); } }
        internal static string PARAM_HELPTEXT_SILENT { get { return ResourceManager.GetString("PARAM_HELPTEXT_SILENT", resourceCulture); } }
        internal static string PARAM_HELPTEXT_SUMMARY { get { return ResourceManager.GetString("PARAM_HELPTEXT_SUMMARY", resourceCulture); } }
        internal static string PARAM_HELPTEXT_USER { get { return ResourceManager.GetString("PARAM_HELPTEXT_USER", resourceCulture); } }
        internal static string PARAM_HELPTEXT_PASSWORD { get { return ResourceManager.GetString("PARAM_HELPTEXT_PASSWORD", resourceCulture); } }
        internal static string PARAM_HELPTEXT_VERSION { get { return ResourceManager.GetString("PARAM_HELPTEXT_VERSION", resourceCulture); } }
    }
}
