namespace PIAFBuilder
{
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// Created by the host with its application factory and services.
        /// </summary>
        public ThisAddIn(Microsoft.Office.Tools.Excel.ApplicationFactory factory, System.IServiceProvider serviceProvider)
            : base(factory, serviceProvider)
        {
            Globals.Factory = factory;
        }

        /// <summary>
        /// The ribbons the host shows for this add-in.
        /// </summary>
        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { new PIAFBuilderRibbon() };
        }
    }
}
