namespace OSIsoft.PISQLPackage
{
    using System.Resources;

    /// <summary>The package's own strings (Resources.resx).</summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("OSIsoft.PISQLPackage.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static string ToolWindowTitle
        {
            get { return ResourceManager.GetString("ToolWindowTitle"); }
        }

        internal static string RelationalSearchesToolWindowTitle
        {
            get { return ResourceManager.GetString("RelationalSearchesToolWindowTitle"); }
        }

        internal static string CanNotCreateWindow
        {
            get { return ResourceManager.GetString("CanNotCreateWindow"); }
        }
    }
}
