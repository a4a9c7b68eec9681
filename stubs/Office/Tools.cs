// Stand-in for the Office ribbon host library (Microsoft.Office.Tools, .Ribbon, .Excel and
// Microsoft.VisualStudio.Tools.Applications.Runtime): the add-in base class with its start-up and
// shut-down steps, the factory, and ribbon controls kept in memory. A host program (here the
// example under stubs/Office/Host) shows the controls and raises their events; setting Text or
// Checked from code raises nothing, as in the host.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int order) { }
    }
}

namespace Microsoft.Office.Tools
{
    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }

    public class CustomTaskPaneCollection : IDisposable
    {
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }

    public class SmartTagCollection : IDisposable
    {
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }

    /// <summary>The host's services for an add-in: its application object by name.</summary>
    public interface IHostItemProvider
    {
        object GetHostObject(Type primaryType, string primaryCookie);
    }

    /// <summary>Base of an add-in. The host calls Initialize, FinishInitialization and
    /// InitializeDataBindings when it loads it, CreateRibbonObjects for its ribbons, and OnShutdown.</summary>
    public abstract class AddInBase
    {
        private readonly IServiceProvider serviceProvider;

        protected AddInBase(Microsoft.Office.Tools.Excel.ApplicationFactory factory, IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>The document cache; add-ins have none.</summary>
        protected object DataHost { get { return null; } }

        protected T GetHostItem<T>(Type primaryType, string primaryCookie)
        {
            var provider = (IHostItemProvider)serviceProvider.GetService(typeof(IHostItemProvider));
            return (T)provider.GetHostObject(primaryType, primaryCookie);
        }

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual void BeginInit() { }
        protected virtual void EndInit() { }

        protected virtual void OnStartup()
        {
            if (Startup != null)
                Startup(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            if (Shutdown != null)
                Shutdown(this, EventArgs.Empty);
        }

        protected virtual Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[0];
        }

        /// <summary>What the host runs to load the add-in, in its order.</summary>
        public Microsoft.Office.Tools.Ribbon.IRibbonExtension[] Load()
        {
            Initialize();
            FinishInitialization();
            InitializeDataBindings();
            return CreateRibbonObjects();
        }

        /// <summary>What the host runs to unload the add-in.</summary>
        public void Unload()
        {
            OnShutdown();
        }
    }
}

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory
    {
        private readonly Microsoft.Office.Tools.Ribbon.RibbonFactory ribbonFactory = new Microsoft.Office.Tools.Ribbon.RibbonFactory();

        public Microsoft.Office.Tools.Ribbon.RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object container, string primaryCookie, string identifier, object containerComponent)
        {
            // All arguments are ignored, and the collection is empty with no-op BeginInit, EndInit
            // and Dispose. The Office tools factory instead ties the collection to the add-in's
            // host and lets the add-in add task panes to it.
            return new CustomTaskPaneCollection();
        }

        public SmartTagCollection CreateSmartTagCollection(IServiceProvider serviceProvider, object container, string primaryCookie, string identifier, object containerComponent)
        {
            return new SmartTagCollection();
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; private set; }
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public interface IRibbonExtension
    {
    }

    /// <summary>Base of every ribbon control; the host raises its events through PerformClick and PerformTextChanged.</summary>
    public class RibbonControl
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public string KeyTip { get; set; }
        public string SuperTip { get; set; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public class RibbonImageControl : RibbonControl
    {
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowLabel { get; set; } = true;
        public string OfficeImageId { get; set; }
        public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
    }

    public class RibbonButton : RibbonImageControl
    {
        public event RibbonControlEventHandler Click;
        public void PerformClick()
        {
            if (Click != null)
                Click(this, new RibbonControlEventArgs(this));
        }
    }

    /// <summary>
    /// Here RibbonCheckBox derives from RibbonButton, so it shares Click and PerformClick, and a
    /// type test for RibbonButton also matches a check box. In the Office tools library,
    /// RibbonCheckBox is not a RibbonButton.
    /// </summary>
    public class RibbonCheckBox : RibbonButton
    {
        public bool Checked { get; set; }
    }

    public class RibbonLabel : RibbonControl
    {
    }

    public class RibbonSeparator : RibbonControl
    {
    }

    public class RibbonDialogLauncher : RibbonControl
    {
        public string OfficeImageId { get; set; }
    }

    public class RibbonDropDownItem : RibbonImageControl
    {
    }

    public class RibbonComboBox : RibbonImageControl
    {
        public bool ShowItemImage { get; set; }
        public string Text { get; set; }
        public IList<RibbonDropDownItem> Items { get; } = new List<RibbonDropDownItem>();
        public event RibbonControlEventHandler TextChanged;
        public void PerformTextChanged(string text)
        {
            Text = text;
            if (TextChanged != null)
                TextChanged(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonMenu : RibbonImageControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public bool ShowItemImage { get; set; }
    }

    public class RibbonSplitButton : RibbonButton
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public bool ShowItemImage { get; set; }
    }

    public class RibbonGroup : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public RibbonDialogLauncher DialogLauncher { get; set; }
        public event RibbonControlEventHandler DialogLauncherClick;
        public void PerformDialogLauncherClick()
        {
            if (DialogLauncherClick != null)
                DialogLauncherClick(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonTab : RibbonControl
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonLabel CreateRibbonLabel() { return new RibbonLabel(); }
        public RibbonSeparator CreateRibbonSeparator() { return new RibbonSeparator(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
        public RibbonSplitButton CreateRibbonSplitButton() { return new RibbonSplitButton(); }
        public RibbonMenu CreateRibbonMenu() { return new RibbonMenu(); }
        public RibbonCheckBox CreateRibbonCheckBox() { return new RibbonCheckBox(); }
        public RibbonComboBox CreateRibbonComboBox() { return new RibbonComboBox(); }
        public RibbonDropDownItem CreateRibbonDropDownItem() { return new RibbonDropDownItem(); }
        public RibbonDialogLauncher CreateRibbonDialogLauncher() { return new RibbonDialogLauncher(); }
    }

    /// <summary>Base of a ribbon; the host raises Load once before showing it.</summary>
    public class RibbonBase : System.ComponentModel.Component, IRibbonExtension
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; private set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public event RibbonUIEventHandler Load;

        public void PerformLoad()
        {
            if (Load != null)
                Load(this, new RibbonUIEventArgs());
        }
    }
}
