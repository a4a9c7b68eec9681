namespace AFPlugInUOM.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("AFPlugInUOM.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static System.Drawing.Bitmap IMAGE_find
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("IMAGE_find", Culture); }
        }

        internal static System.Drawing.Bitmap IMAGE_uom
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("IMAGE_uom", Culture); }
        }

        internal static string LABEL_SemicolonSeparator
        {
            get { return ResourceManager.GetString("LABEL_SemicolonSeparator", Culture); }
        }

        internal static string MSG_MustSelectBeforeCreate
        {
            get { return ResourceManager.GetString("MSG_MustSelectBeforeCreate", Culture); }
        }

        internal static string TITLE_SearchResults
        {
            get { return ResourceManager.GetString("TITLE_SearchResults", Culture); }
        }

        internal static string TT_SearchSettings
        {
            get { return ResourceManager.GetString("TT_SearchSettings", Culture); }
        }
    }
}
