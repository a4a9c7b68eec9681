using System;
using System.Collections.Specialized;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

namespace OSIsoft.AF.UI.AFExplorer
{
    /// <summary>
    /// AFDisplaysTypeAttribute is used for marking a PlugIn as being able to display an
    /// AF SDK object type or types.  The type or types supported by a PlugIn are specified by
    /// adding an AFDisplaysTypeAttribute to the PlugIn class whose type is of type String
    /// and whose value is a semicolon (';') separated list of fully qualified SDK type names.
    /// The fully qualified name for type AFDatabase is "OSIsoft.AF.AFDatabase", for example.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AFDisplaysTypeAttribute : Attribute
    {
        private string typeName;

        /// <summary>
        /// Instantiate a new instance of AFDisplaysTypeAttribute with the supplied type
        /// information.  The type name supplied may be a single type or a semicolon
        /// delimited list of type names.  For example, the following type name
        /// would be a general data class query:
        ///     "OSIsoft.AF.Asset.AFElement;OSIsoft.AF.Asset.AFElementTemplate;
        ///     OSIsoft.AF.Asset.AFAttribute;OSIsoft.AF.Asset.AFAttributeTemplate"
        /// </summary>
        /// <param name="typeName">The fully qualified type name or names</param>
        public AFDisplaysTypeAttribute(String typeName)
        {
            this.typeName = typeName;
        }

        /// <summary>
        /// Get the opaque type name(s) specified in the attribute data for the class in question.
        /// </summary>
        /// <remarks>
        /// Notably, we don't even bother checking the 'Type' for the type name, or the assembly's
        /// location on disk.  Regardless, these are considered implied in the name given.
        /// </remarks>
        public string DisplaysType
        {
            get
            {
                return typeName;
            }
        }
    }

    /// <summary>
    /// A PlugIn for AF Explorer
    /// </summary>
    /// <remarks>
    /// Note that PlugIns can actually have zero, one, or multiple NavigatorPlugIns
    /// and PalettePlugIns.
    /// </remarks>
    public abstract class AFExplorerPlugIn
    {
        #region Private Member Data

        private StringCollection hiddenTypes;
        private Form parentForm;
        private Panel panelBrowser;
        private Panel panelViewer;
        private Panel panelPalette;
        private Label labelError;
        private ToolStrip headerViewer;
        private ToolStrip stripNavigator;
        private ToolStripItemCollection paletteItems;
        private StatusStrip stripStatus;
        private MenuStrip standardMenu;
        private ToolStrip standardToolStrip;
        private AFDatabase database;
        private NavigatorParent mNavigatorParent;

        #endregion Private Member Data

        #region Constructor

        /// <summary>
        /// Creates an <see cref="AFExplorerPlugIn"/> instance.
        /// </summary>
        protected AFExplorerPlugIn()
        {
        }

        #endregion Constructor

        #region Public Members

        /// <summary>
        /// Gets or sets the <see cref="StringCollection"/> of types that should be hidden from the user.
        /// </summary>
        /// <value>
        /// The <see cref="StringCollection"/> of types that should be hidden from the user.
        /// </value>
        public StringCollection HiddenTypes
        {
            get
            {
                return hiddenTypes;
            }

            set
            {
                hiddenTypes = value;
            }
        }

        /// <summary>
        /// Gets the instance of <see cref="Form"/> for the PlugIn.
        /// </summary>
        /// <value>
        /// The instance of <see cref="Form"/> for the PlugIn.
        /// </value>
        public Form ParentForm
        {
            get
            {
                return parentForm;
            }
        }

        /// <summary>
        /// Gets the <see cref="Panel"/> to put NavigatorPlugIn controls in.
        /// </summary>
        /// <value>
        /// The <see cref="Panel"/> to put NavigatorPlugIn controls in.
        /// </value>
        public Panel BrowserPanel
        {
            get
            {
                return panelBrowser;
            }
        }

        /// <summary>
        /// Gets the <see cref="Panel"/> to put PlugIn controls in.
        /// </summary>
        /// <value>
        /// The <see cref="Panel"/> to put PlugIn controls in.
        /// </value>
        public Panel ViewerPanel
        {
            get
            {
                return panelViewer;
            }
        }

        /// <summary>
        /// Gets the <see cref="Panel"/> to put additional PlugIn controls in.
        /// </summary>
        /// <value>
        /// The <see cref="Panel"/> to put additional PlugIn controls in.
        /// </value>
        public Panel PalettePanel
        {
            get
            {
                return panelPalette;
            }
        }

        /// <summary>
        /// Gets the error <see cref="Label"/> for the PlugIn.
        /// </summary>
        /// <value>
        /// The error <see cref="Label"/> for the PlugIn.
        /// </value>
        public Label ErrorLabel
        {
            get
            {
                return labelError;
            }
        }

        /// <summary>
        /// Gets the <see cref="ToolStrip"/> for the PlugIn.
        /// </summary>
        /// <value>
        /// The <see cref="ToolStrip"/> for the PlugIn.
        /// </value>
        public ToolStrip NavigatorStrip
        {
            get
            {
                return stripNavigator;
            }
        }

        /// <summary>
        /// Gets the <see cref="NavigatorParent"/> for the PlugIn.
        /// </summary>
        /// <value>
        /// The <see cref="NavigatorParent"/> for the PlugIn.
        /// </value>
        public NavigatorParent NavigatorParent
        {
            get
            {
                return mNavigatorParent;
            }
        }

        /// <summary>
        /// Gets the <see cref="ToolStripItemCollection"/> for the PlugIn.
        /// </summary>
        /// <value>
        /// The <see cref="ToolStripItemCollection"/> for the PlugIn.
        /// </value>
        public ToolStripItemCollection PaletteItems
        {
            get
            {
                return paletteItems;
            }
        }

        /// <summary>
        /// Gets the <see cref="MenuStrip"/> for the application the plugin is in.
        /// </summary>
        /// <value>
        /// The <see cref="MenuStrip"/> for the application the plugin is in.
        /// </value>
        public MenuStrip StandardMenu
        {
            get
            {
                return standardMenu;
            }
        }

        /// <summary>
        /// Gets the standard View <see cref="ToolStripMenuItem"/> on the main menu.
        /// </summary>
        /// <value>
        /// The standard View <see cref="ToolStripMenuItem"/> on the main menu.
        /// </value>
        public ToolStripMenuItem StandardViewMenuItem
        {
            get
            {
                MenuStrip menu = StandardMenu;
                if (menu != null)
                {
                    foreach (ToolStripItem item in menu.Items)
                    {
                        ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                        if (item.MergeIndex == AFNavigatorPlugIn.MenuMergeIndexView && menuItem != null)
                        {
                            return menuItem;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the standard Go <see cref="ToolStripMenuItem"/> on the main menu.
        /// </summary>
        /// <value>
        /// The standard Go <see cref="ToolStripMenuItem"/> on the main menu.
        /// </value>
        public ToolStripMenuItem StandardGoMenuItem
        {
            get
            {
                MenuStrip menu = StandardMenu;
                if (menu != null)
                {
                    foreach (ToolStripItem item in menu.Items)
                    {
                        ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                        if (item.MergeIndex == AFNavigatorPlugIn.MenuMergeIndexGo && menuItem != null)
                        {
                            return menuItem;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the standard <see cref="ToolStrip"/> for the application.
        /// </summary>
        /// <value>
        /// The standard <see cref="ToolStrip"/> for the application.
        /// </value>
        public ToolStrip StandardToolStrip
        {
            get
            {
                return standardToolStrip;
            }
        }

        /// <summary>
        /// Gets or sets the text of the header label.
        /// </summary>
        /// <value>
        /// The text of the header label.
        /// </value>
        public String ViewerHeaderText
        {
            get
            {
                // Get the text from the first item of the header toolstrip, if present.
                if (headerViewer != null && headerViewer.Items.Count > 0)
                {
                    return headerViewer.Items[0].Text.Replace("&&", "&");
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Set the text of the first item of the header toolstrip if we have one
                if (headerViewer != null && headerViewer.Items.Count > 0)
                {
                    if (headerViewer.Items[0].Text != value)
                    {
                        headerViewer.Items[0].Text = value.Replace("&", "&&");
                    }
                }

                // Set our invisible toolstrip text on the off chance anyone goes looking at the text to be displayed.
                if (headerViewer != null)
                {
                    headerViewer.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="StatusStrip"/> for the PlugIn.
        /// </summary>
        /// <value>
        /// The <see cref="StatusStrip"/> for the PlugIn.
        /// </value>
        public StatusStrip StatusStrip
        {
            get
            {
                return stripStatus;
            }
        }

        /// <summary>
        /// Gets the label control text of the StatusStrip.
        /// </summary>
        /// <value>
        /// The label control text of the StatusStrip.
        /// </value>
        public String StatusStripText
        {
            get
            {
                if (StatusStrip != null && StatusStrip.Items.Count > 0)
                {
                    return StatusStrip.Items[0].Text.Replace("&&", "&");
                }

                return "";
            }
            set
            {
                // Always set the label control from the StatusStrip if we have one.
                if (StatusStrip != null && StatusStrip.Items.Count > 0)
                {
                    if (StatusStrip.Items[0].Text != value)
                    {
                        StatusStrip.Items[0].Text = value.Replace("&", "&&");
                    }
                }

                // Set our invisible StatusStrip text on the off chance anyone goes looking at the text to be displayed.
                if (StatusStrip != null)
                {
                    StatusStrip.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text of the status ID item of the StatusStrip.
        /// </summary>
        /// <value>
        /// The text of the status ID item of the StatusStrip.
        /// </value>
        public String StatusStripID
        {
            get
            {
                if (StatusStrip != null && StatusStrip.Items.Count > 0)
                {
                    return StatusStrip.Items["statusID"].Text;
                }
                return "";
            }
            set
            {
                // Always set the label control from the StatusStrip if we have one.
                if (StatusStrip != null && StatusStrip.Items.Count > 0)
                {
                    StatusStrip.Items["statusID"].Text = value;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="AFNavigatorPlugIn"/> with the specified integer merge index.
        /// </summary>
        /// <param name="mergeIndex">
        /// The integer merge index of the <see cref="AFNavigatorPlugIn"/> to retrieve.
        /// </param>
        /// <returns>
        /// The <see cref="AFNavigatorPlugIn"/> with the specified integer merge index.
        /// </returns>
        public AFNavigatorPlugIn GetNavigatorPlugIn(Int32 mergeIndex)
        {
            if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
            {
                foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
                {
                    if (item.MergeIndex == mergeIndex)
                    {
                        return item.Tag as AFNavigatorPlugIn;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the <see cref="AFNavigatorPlugIn"/> with the specified String name presented to the end user.
        /// </summary>
        /// <param name="name">
        /// The String name of the <see cref="AFNavigatorPlugIn"/> to retrieve.
        /// </param>
        /// <returns>
        /// The <see cref="AFNavigatorPlugIn"/> with the specified String name presented to the end user.
        /// </returns>
        public AFNavigatorPlugIn GetNavigatorPlugIn(String name)
        {
            if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
            {
                foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
                {
                    // Compare not just against the ToolStripItem Name, but also against its Text in case a PlugIn
                    // didn't bother setting the ToolStripItem's Name correctly.
                    if (String.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return item.Tag as AFNavigatorPlugIn;
                    }
                }

                foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
                {
                    if (String.Equals(item.Text, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return item.Tag as AFNavigatorPlugIn;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the <see cref="AFNavigatorPlugIn"/> whose <see cref="AFDisplaysTypeAttribute"/> match most
        /// closely with the given type, which presumably represents an AF SDK type, although it need not
        /// be. This would be useful, for example, for finding which PlugIn to activate based on a double click on a
        /// node in the <see cref="AFNavigatorPlugIn"/>'s tree view.
        /// </summary>
        /// <param name="type">
        /// The <see cref="Type"/> of the object needing a PlugIn to handle and display it.
        /// </param>
        /// <returns>
        /// The <see cref="AFNavigatorPlugIn"/> that is the best available match to handle an object of the
        /// given type.
        /// </returns>
        public AFNavigatorPlugIn GetNavigatorPlugIn(Type type)
        {
            if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
            {
                // This routine is admittedly a bit on the naive side.  We simply iterate over the various
                // PlugIn objects we know we have, checking their customization attributes to determine who can
                // best handle a given object instance.  The types supported by a PlugIn are stored in its
                // AFDisplaysTypeAttribute.

                if (type.IsSubclassOf(typeof(AFNavigatorPlugIn)))
                {
                    foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
                    {
                        if (item.Tag != null && item.Tag.GetType() == type)
                        {
                            return item.Tag as AFNavigatorPlugIn;
                        }
                    }
                }

                foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
                {
                    if (item.Tag != null)
                    {
                        object[] attributes = item.Tag.GetType().GetCustomAttributes(typeof(AFDisplaysTypeAttribute),
                            false);

                        if (attributes != null && attributes.Length > 0 && SupportsType(attributes, type))
                        {
                            return item.Tag as AFNavigatorPlugIn;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns True if the <see cref="AFNavigatorPlugIn"/> passed in supports the specified AF SDK <see cref="Type"/>.
        /// </summary>
        /// <param name="plugIn">
        /// The plug-in whose supported types should be inspected.
        /// </param>
        /// <param name="type">
        /// The type to check for.
        /// </param>
        /// <returns>
        /// True if the given plug-in specifies that it supports the given type.
        /// </returns>
        public bool PlugInSupportsType(AFNavigatorPlugIn plugIn, Type type)
        {
            if (plugIn == null || type == null)
            {
                return false;
            }

            object[] attributes = plugIn.GetType().GetCustomAttributes(typeof(AFDisplaysTypeAttribute), false);

            return attributes != null && attributes.Length > 0 && SupportsType(attributes, type);
        }

        /// <summary>
        /// Returns True if the <see cref="AFNavigatorPlugIn"/> passed in supports the type of the provided object.
        /// </summary>
        /// <param name="plugIn">
        /// The plug-in whose supported types should be inspected.
        /// </param>
        /// <param name="inObj">
        /// The object whose type should be checked for.
        /// </param>
        /// <returns>
        /// True if the given plug-in specifies that it supports the given type.
        /// </returns>
        public bool PlugInSupportsObject(AFNavigatorPlugIn plugIn, object inObj)
        {
            if (plugIn == null || inObj == null)
            {
                return false;
            }

            return PlugInSupportsType(plugIn, inObj.GetType());
        }

        // Checks the array of attributes passed into see if the specified type is supported
        private bool SupportsType(object[] attributes, Type type)
        {
            if (type != null && attributes != null && attributes.Length > 0)
            {
                foreach (AFDisplaysTypeAttribute attribute in attributes)
                {
                    string[] types = attribute.DisplaysType.Split(';');
                    foreach (string t in types)
                    {
                        if (t == type.FullName)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Method to request AF Explorer to activate an object.
        /// Replaces ActivateNavigatorPlugIn(). May replace the active plugin or create
        /// a new history item at the end of the history stack.
        /// </summary>
        /// <param name="afobject">
        /// The object to be activated.
        /// </param>
        /// <param name="afcontext">
        /// The context of the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="afpath">
        /// The path to the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="afselection">
        /// The opaque object indicating selection for the given object, if any.
        /// </param>
        public void ActivateObject(object afobject, object afcontext, string afpath, object afselection)
        {
            AFNavigatorPlugIn navigator = GetNavigatorPlugIn(afobject.GetType());
            if (navigator != null)
            {
                navigator.Activate();

                AFHistoryItem newItem = new AFHistoryItem(navigator, afobject, afcontext, afpath, afselection);
                navigator.AFCurrentState = newItem;
            }
        }

        /// <summary>
        /// Method to request AF Explorer to activate an object.
        /// Replaces ActivateNavigatorPlugIn(). May replace the active plugin or create
        /// a new history item at the end of the history stack.
        /// </summary>
        /// <param name="afobject">
        /// The object to be activated.
        /// </param>
        /// <param name="afcontext">
        /// The context of the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="afpath">
        /// The path to the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="affilter">
        /// The filter information for the object, to be added to the history stack
        /// and used if history changes occur.
        /// </param>
        /// <param name="afselection">
        /// The opaque object indicating selection for the given object, if any.
        /// </param>
        public void ActivateObject(object afobject, object afcontext, string afpath, object affilter, object afselection)
        {
            AFNavigatorPlugIn navigator = GetNavigatorPlugIn(afobject.GetType());
            if (navigator != null)
            {   
                navigator.Activate();

                AFHistoryItem newItem = new AFHistoryItem(navigator, afobject, afcontext, afpath, affilter, afselection);
                navigator.AFCurrentState = newItem;       
            }
        }

        /// <summary>
        /// Method to request AF Explorer to activate a specified navigator plug-in.  Most 
        /// PlugIn writers will want to use ActivateObject() instead.
        /// </summary>
        /// <param name="plugin">
        /// The plug-in to be activated.  Cannot be null.
        /// </param>
        /// <param name="afobject">
        /// The object to be added to the history stack and used if history changes occur.
        /// </param>
        /// <param name="afcontext">
        /// The context of the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="afpath">
        /// The path to the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="afselection">
        /// The opaque object indicating selection for the given object, if any.
        /// </param>
        public void ActivateNavigatorPlugIn(AFNavigatorPlugIn plugin, object afobject, object afcontext,
            string afpath, object afselection)
        {
            if (plugin != null)
            {
                plugin.Activate();

                AFHistoryItem newItem = new AFHistoryItem(plugin, afobject, afcontext, afpath, afselection);
                plugin.AFCurrentState = newItem;
            }
        }

        /// <summary>
        /// Method to request AF Explorer to activate a specified navigator plug-in.  Most 
        /// PlugIn writers will want to use ActivateObject() instead.
        /// </summary>
        /// <remarks>
        /// This overload includes filter information for the object in question.
        /// </remarks>
        /// <param name="plugin">
        /// The plug-in to be activated.  Cannot be null.
        /// </param>
        /// <param name="afobject">
        /// The object to be added to the history stack and used if history changes occur.
        /// </param>
        /// <param name="afcontext">
        /// The context of the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="afpath">
        /// The path to the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="affilter">
        /// The opaque object indicating filter conditions for the given object, if any.
        /// </param>
        /// <param name="afselection">
        /// The opaque object indicating selection for the given object, if any.
        /// </param>
        public void ActivateNavigatorPlugIn(AFNavigatorPlugIn plugin, object afobject, object afcontext,
            string afpath, object affilter, object afselection)
        {
            if (plugin != null)
            {
                plugin.Activate();

                AFHistoryItem newItem = new AFHistoryItem(plugin, afobject, afcontext, afpath, 
                    affilter, afselection);
                plugin.AFCurrentState = newItem;
            }
        }

        /// <summary>
        /// Method to request AF Explorer to show properties of an object.
        /// </summary>
        /// <param name="afobject">
        /// The object whose properties need to be shown.
        /// </param>
        /// <param name="afcontext">
        /// The context of the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="afpath">
        /// The path to the object (if available), to be added to the history stack and
        /// used if history changes occur.
        /// </param>
        /// <param name="afselection">
        /// The opaque object indicating selection for the given object, if any.
        /// </param>
        /// <param name="readOnly">
        /// Identifies whether the editing fields should be read-only.  
        /// </param>
        public void ShowProperties(object afobject, object afcontext, string afpath, object afselection, bool readOnly)
        {
            AFNavigatorPlugIn navigator = GetNavigatorPlugIn(afobject.GetType());
            if (navigator != null)
            {
                navigator.ShowProperties(afobject, afcontext, afpath, afselection, readOnly);
            }
        }

        /// <summary>
        /// Gets the PalettePlugIn with the specified integer merge index.
        /// </summary>
        /// <param name="mergeIndex">
        /// The integer merge index of the PalettePlugIn to retrieve.
        /// </param>
        /// <returns>
        /// The PalettePlugIn with the specified integer merge index.
        /// </returns>
        public AFPalettePlugIn GetPalettePlugIn(Int32 mergeIndex)
        {
            if (PaletteItems != null)
            {
                foreach (ToolStripItem item in PaletteItems)
                {
                    if (item.MergeIndex == mergeIndex)
                    {
                        return item.Tag as AFPalettePlugIn;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the PalettePlugIn with the specified String name presented to the end user.
        /// </summary>
        /// <param name="name">
        /// The String name of the PalettePlugIn to retrieve.
        /// </param>
        /// <returns>
        /// The PalettePlugIn with the specified String name presented to the end user.
        /// </returns>
        public AFPalettePlugIn GetPalettePlugIn(String name)
        {
            if (PaletteItems != null)
            {
                foreach (ToolStripItem item in PaletteItems)
                {
                    if (item.Name == name)
                    {
                        return item.Tag as AFPalettePlugIn;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the PalettePlugIn whose AFDisplaysTypeAttributes match most closely with the given type.
        /// </summary>
        /// <param name="type">
        /// The Type of the object needing a PalettePlugIn to handle and display it.
        /// </param>
        /// <returns>
        /// The PalettePlugIn that is the best available match to handle an object of the
        /// given type.
        /// </returns>
        public AFPalettePlugIn GetPalettePlugIn(Type type)
        {
            if (PaletteItems != null)
            {
                // This routine is admittedly a bit on the naive side.  See notes in GetNavigatorPlugIn
                // for more information on the algorithm.
                if (type.IsSubclassOf(typeof(AFPalettePlugIn)))
                {
                    foreach (ToolStripItem item in PaletteItems)
                    {
                        if (item.Tag != null && item.Tag.GetType() == type)
                        {
                            return item.Tag as AFPalettePlugIn;
                        }
                    }
                }

                {
                    foreach (ToolStripItem item in PaletteItems)
                    {
                        if (item.Tag != null)
                        {
                            object[] attributes = item.Tag.GetType().GetCustomAttributes(
                                typeof(AFDisplaysTypeAttribute), false);
                            if (attributes != null && attributes.Length > 0)
                            {
                                foreach (AFDisplaysTypeAttribute attribute in attributes)
                                {
                                    string[] types = attribute.DisplaysType.Split(';');
                                    foreach (string t in types)
                                    {
                                        if (t == type.FullName)
                                        {
                                            return item.Tag as AFPalettePlugIn;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the given type is to be hidden, according to the HiddenTypes string
        /// collection.
        /// </summary>
        /// <param name="type">
        /// The Type to be tested for inclusion in the list of HiddenTypes.
        /// </param>
        /// <returns>
        /// True if the given type is present in the hidden types, False otherwise.
        /// </returns>
        public bool IsTypeHidden(Type type)
        {
            if (hiddenTypes != null && hiddenTypes.Contains(type.FullName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Forces AF Explorer to show the palette panel.
        /// </summary>
        public void ActivatePalette()
        {
            MethodInfo paletteActivateMethod = ParentForm.GetType().GetMethod("ActivatePalette");
            if (paletteActivateMethod != null)
            {
                paletteActivateMethod.Invoke(ParentForm, null);
            }
        }

        /// <summary>
        /// Shows or hides the palette panel of AF Explorer.
        /// </summary>
        /// <remarks>
        /// See also ActivatePalette.
        /// </remarks>
        /// <param name="visible">
        /// True to show the palette, False to hide it.
        /// </param>
        public void ShowPalette(bool visible)
        {
            MethodInfo paletteShowMethod = ParentForm.GetType().GetMethod("ShowPalette");
            if (paletteShowMethod != null)
            {
                paletteShowMethod.Invoke(ParentForm, new object[] { visible });
            }
        }

        private TimeSpan initializationTime = new TimeSpan();
        /// <summary>
        /// Gets or sets a TimeSpan value indicating how long a PlugIn took to initialize itself.
        /// </summary>
        /// <value>A TimeSpan value of how long a PlugIn took to initialize.
        /// </value>
        public TimeSpan InitializationTime
        {
            set
            {
                // This is here to make sure we store the LONGEST of all the various components that modify
                // the initialization time of the application, and offer the developer the chance to see
                // just where the most trouble is coming from.
                if (initializationTime < value)
                {
                    initializationTime = value;
                }
            }
            get
            {
                return initializationTime;
            }
        }

        private TimeSpan databaseLoadTime = new TimeSpan();
        /// <summary>
        /// Gets or sets a TimeSpan value indicating how long it took for a PlugIn to load a database.
        /// </summary>
        /// <value>A TimeSpan value of how long a PlugIn took to load a database.
        /// </value>
        public TimeSpan DatabaseLoadTime
        {
            set
            {
                // This is here to make sure we store the LONGEST of all the various components that modify
                // the database load time of the application, and offer the developer the chance to see
                // just where the most trouble is coming from.
                if (databaseLoadTime < value)
                {
                    databaseLoadTime = value;
                }
            }
            get
            {
                return databaseLoadTime;
            }
        }

        /// <summary>
        /// Initializes the AFExplorerPlugIn.
        /// </summary>
        /// <param name="owner">
        /// The owner Form.
        /// </param>
        public virtual void Initialize(Form owner)
        {
            // Get our form, set up self.
            parentForm = owner;

            // Get various components for the PlugIn to use
            standardMenu = owner.Controls["menuStrip1"] as MenuStrip;
            standardToolStrip = owner.Controls["toolStrip"] as ToolStrip;
            stripStatus = owner.Controls["statusStrip"] as StatusStrip;

            // Get top level containers
            SplitContainer containerLeftRight = owner.Controls["splitContainer1"] as SplitContainer;
            Panel containerBrowser = containerLeftRight.Panel1;
            SplitContainer containerRightLeftRight = containerLeftRight.Panel2.Controls["splitContainer2"] as SplitContainer;
            panelViewer = containerRightLeftRight.Panel1;
            Panel containerRight = containerRightLeftRight.Panel2;

            // Get bottom level containers and controls
            SplitContainer containerNavigator = containerBrowser.Controls[0].Controls["splitNavigator"] as SplitContainer;  // Navigator and error controls
            mNavigatorParent = containerNavigator.Parent as NavigatorParent;
            Panel containerNavigatorLeft = containerNavigator.Panel1;
            panelBrowser = containerNavigatorLeft.Controls["browserPanel"] as Panel;

            Panel containerNavigatorRight = containerNavigator.Panel2;
            stripNavigator = containerNavigatorRight.Controls["stripNavigator"] as ToolStrip;
            headerViewer = panelViewer.Controls["headerViewer"] as ToolStrip;
            labelError = panelViewer.Controls["errorLabel"] as Label;

            panelPalette = containerRight.Controls[0].Controls["palettePanel"] as Panel;
            ToolStrip stripPalette = containerRight.Controls[0].Controls["stripPalette"] as ToolStrip;
            ToolStripDropDownButton dropdown = stripPalette.Items["dropdownPalette"] as ToolStripDropDownButton;
            paletteItems = dropdown.DropDownItems;
        }

        /// <summary>
        /// Gets or sets the current <see cref="AFDatabase"/> for the PlugIn.
        /// </summary>
        /// <value>
        /// The current <see cref="AFDatabase"/> for the PlugIn.
        /// </value>
        public virtual AFDatabase Database
        {
            get
            {
                return database;
            }

            set
            {
                database = value;

                // Propagate changes to any PalettePlugIns
                if (PaletteItems != null)
                {
                    foreach (ToolStripItem item in PaletteItems)
                    {
                        AFPalettePlugIn palettePlugin = item.Tag as AFPalettePlugIn;
                        if (palettePlugin != null && palettePlugin.HostPlugIn == this)
                        {
                            palettePlugin.Database = database;
                        }
                    }
                }

                // Propagate changes to any NavigatorPlugIns
                if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
                {
                    foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
                    {
                        AFNavigatorPlugIn navigatorPlugin = item.Tag as AFNavigatorPlugIn;
                        if (navigatorPlugin != null && navigatorPlugin.HostPlugIn == this)
                        {
                            navigatorPlugin.Database = database;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Respond to commands to save or commit any unsaved changes made by the user.
        /// </summary>
        /// <param name="sender">
        /// Object that fired the event.
        /// </param>
        /// <param name="e">
        /// The event arguments for event.
        /// </param>
        public virtual void OnCommit(object sender, CancelEventArgs e)
        {
            if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
            {
                foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
                {
                    AFNavigatorPlugIn nav = item.Tag as AFNavigatorPlugIn;
                    if (nav != null && nav.HostPlugIn == this)
                    {
                        nav.OnCommit(sender, e);
                        if (e.Cancel)
                        {
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Notifies the hosted NavigatorPlugIns that the application has been closed.
        /// </summary>
        public virtual void OnClosed(object sender, EventArgs e)
        {
            if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
            {
                foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
                {
                    AFNavigatorPlugIn navigator = item.Tag as AFNavigatorPlugIn;
                    if (navigator != null && navigator.HostPlugIn == this)
                    {
                        navigator.OnClosed(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Event to notify AF Explorer that a new HistoryItem has been added to the History stack.
        /// </summary>
        public event EventHandler<HistoryEventArgs> HistoryAdded;

        internal void RaiseHistoryAdded(AFHistoryItem item)
        {
            if (HistoryAdded != null)
            {
                HistoryAdded(this, new HistoryEventArgs(item));
            }
        }
        #endregion Public Members
    }

    /// <summary>
    /// EventArgs class used with HistoryAdded event.
    /// </summary>
    public class HistoryEventArgs : EventArgs
    {
        private AFHistoryItem historyItem;

        internal HistoryEventArgs(AFHistoryItem historyItem)
        {
            this.historyItem = historyItem;
        }

        /// <summary>
        /// Indicates the new HistoryItem.
        /// </summary>
        /// <value>The new <see cref="AFHistoryItem"/>.</value>
        public AFHistoryItem HistoryItem{ get{ return historyItem; } }
    }

    /// <summary>
    /// AFHidesAttribute is used for marking a PlugIn class with the fully qualified
    /// name or names of the type or types it hides.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AFHidesAttribute : Attribute
    {
        private string typeName;

        /// <summary>
        /// Instantiate a new instance of AFHidesAttribute with the supplied type information.
        /// </summary>
        /// <param name="typeName">The fully qualified type name or names</param>
        public AFHidesAttribute(String typeName)
        {
            this.typeName = typeName;
        }

        /// <summary>
        /// Get the type name(s) specified in the attribute data for the class in question.
        /// </summary>
        public string HidesType
        {
            get
            {
                return typeName;
            }
        }
    }

    /// <summary>
    /// AFHistoryItem is the object that is added to the history stack.
    /// </summary>
    /// <remarks>
    /// If more information is necessary to be stored in the history stack, this structure
    /// should be revised.
    /// </remarks>
    public class AFHistoryItem
    {
        // Housekeeping information for BACK to work
        /// <summary>
        /// PlugIn from whence this history item came.
        /// </summary>
        public AFNavigatorPlugIn PlugIn;
        /// <summary>
        /// The object which caused this history item to be created.
        /// </summary>
        public object Object;
        /// <summary>
        /// Any context associated with the object, server and database, for example.
        /// </summary>
        public object Context;
        /// <summary>
        /// The navigation path for the object at this point in the stack.
        /// </summary>
        public string Path;
        /// <summary>
        /// Any filter to be applied to the object at this point in the stack.
        /// </summary>
        public object Filter;
        /// <summary>
        /// Any selection object to be applied to remembering which object is selected in the
        /// browser.
        /// </summary>
        public object Selection;

        /// <summary>
        /// Creates an instance of AFHistoryItem with the given state information.
        /// </summary>
        /// <param name="plugin">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.PlugIn
        /// </param>
        /// <param name="afobject">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Object
        /// </param>
        /// <param name="afcontext">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Context
        /// </param>
        /// <param name="afpath">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Path
        /// </param>
        /// <param name="affilter">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Filter
        /// </param>
        /// <param name="afselection">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Selection
        /// </param>
        public AFHistoryItem(AFNavigatorPlugIn plugin, object afobject, object afcontext, string afpath,
            object affilter, object afselection)
        {
            this.PlugIn = plugin;
            this.Object = afobject;
            this.Context = afcontext;
            this.Filter = affilter;
            this.Path = afpath;
            this.Selection = afselection;
        }

        /// <summary>
        /// Creates an instance of AFHistoryItem with the given state information.
        /// </summary>
        /// <param name="plugin">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.PlugIn
        /// </param>
        /// <param name="afobject">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Object
        /// </param>
        /// <param name="afcontext">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Context
        /// </param>
        /// <param name="afpath">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Path
        /// </param>
        /// <param name="afselection">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Selection
        /// </param>
        public AFHistoryItem(AFNavigatorPlugIn plugin, object afobject, object afcontext, string afpath,
            object afselection)
        {
            this.PlugIn = plugin;
            this.Object = afobject;
            this.Context = afcontext;
            this.Path = afpath;
            this.Selection = afselection;
        }

        /// <summary>
        /// Creates an instance of AFHistoryItem with the given state information.
        /// </summary>
        /// <param name="plugin">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.PlugIn
        /// </param>
        /// <param name="afobject">
        /// P:OSIsoft.AF.UI.AFExplorer.AFHistoryItem.Object
        /// </param>
        public AFHistoryItem(AFNavigatorPlugIn plugin, object afobject)
        {
            this.PlugIn = plugin;
            this.Object = afobject;
        }

        /// <summary>
        /// Creates an instance of AFHistoryItem.
        /// </summary>
        public AFHistoryItem()
        {
        }

        /// <summary>
        /// Returns a string representation of the AFHistoryItem
        /// </summary>
        /// <remarks>
        /// This method will always return a string.  If the Path is not empty, it will be returned by the method.
        /// If the Path is empty, but there is useful information in Object, the return value will include the
        /// Plug-In name, and the Object.  If Context is not empty, it will be shown as well.  This is suitable for
        /// debugging purposes or for showing the History item lists.
        /// </remarks>
        /// <returns>
        /// AFHistoryItem as string of form "Plugin.Name: Path" or, if a Path is not available or suitable,
        /// "Plugin.Name: Object[: Context]".
        /// </returns>
        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();

            if (PlugIn != null)
            {
                buf.Append(PlugIn.Name);
            }
            else
            {
                buf.Append("<null>");
            }
            buf.Append(": ");

            if (!string.IsNullOrEmpty(Path))
            {
                buf.Append(Path);
            }
            else if (Object != null)
            {
                buf.Append(Object.ToString());
                if (Context != null)
                {
                    buf.Append(": " + Context.ToString());
                }
                if (Filter != null)
                {
                    buf.AppendFormat(" ({0})", Filter.ToString());
                }
            }

            return buf.ToString();
        }

        /// <summary>
        /// Returns true if relevant fields of the given item are the same as the ones stored in
        /// this item.  Used for determining if two items can be considered identical in most
        /// circumstances.
        /// </summary>
        /// <param name="item">
        /// Item to compare to
        /// </param>
        /// <returns>
        /// True if the PlugIn, Object, Context and Filter attributes of the given item
        /// are the same as the ones stored in this instance.
        /// </returns>
        public bool PrettyMuchEqual(AFHistoryItem item)
        {
            return item != null
                && PlugIn == item.PlugIn
                && object.Equals(Object, item.Object)
                && object.Equals(Context, item.Context)
                && object.Equals(Filter, item.Filter);
        }
    }
}
