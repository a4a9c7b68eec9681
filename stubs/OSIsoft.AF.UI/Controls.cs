// Stand-in for the base controls of the OSIsoft.AF.UI library: AFSplitContainer, AFBaseUserControl,
// AFFormBase, AFListView, AFDisabledListViewItem and the NavigatorParent and IWindowState contracts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace OSIsoft.AF.UI
{
    /// <summary>What a navigation bar offers the plug-ins that put their buttons on it.</summary>
    public partial interface NavigatorParent
    {
        List<ToolStripItem> ToolStripItems { get; }
        void Add(ToolStripItem item);
        void Insert(int index, ToolStripItem item);
    }

    /// <summary>A window that a modal operation can lock and unlock.</summary>
    public partial interface IWindowState
    {
        void EnableWindowState();
        void DisableWindowState();
    }

    public partial class AFSplitContainer : SplitContainer
    {
    }

    /// <summary>A user control that can ask for one call of HandlePostProcessEvent once the current message is done.</summary>
    public partial class AFBaseUserControl : UserControl
    {
        private bool postPending;

        protected void SetPostProcessEvent()
        {
            if (postPending || !IsHandleCreated)
                return;
            postPending = true;
            BeginInvoke(new MethodInvoker(() => { postPending = false; HandlePostProcessEvent(); }));
        }

        protected virtual void HandlePostProcessEvent()
        {
        }
    }

    /// <summary>A dialog that keeps its size under the user's registry key and can re-run its localization layout.</summary>
    public partial class AFFormBase : Form
    {
        private string registryKey;
        private bool adjust;

        public AFFormBase()
        {
            AutoLayoutChildren = true;
        }

        protected bool Initializing { get; set; }
        protected bool AutoLayoutChildren { get; set; }

        /// <summary>Set to have AdjustTheControlsForLocalization run on the next layout.</summary>
        protected bool AdjustControlsForLocalization
        {
            get { return adjust; }
            set { adjust = value; if (value && IsHandleCreated) PerformLayout(); }
        }

        protected virtual void AdjustTheControlsForLocalization()
        {
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (adjust)
            {
                adjust = false;
                AdjustTheControlsForLocalization();
            }
        }

        /// <summary>Keeps the dialog's size under the user's settings, by the form's type name.</summary>
        protected void SetDefaultRegistryKey()
        {
            registryKey = UserSettings.AFCommonRegPath + @"\Dialogs\" + GetType().Name;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (registryKey == null)
                return;
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKey))
                if (key != null && FormBorderStyle == FormBorderStyle.Sizable)
                    Size = new System.Drawing.Size((int)key.GetValue("Width", Width), (int)key.GetValue("Height", Height));
        }

        protected override void OnClosed(EventArgs e)
        {
            if (registryKey != null && WindowState == FormWindowState.Normal)
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registryKey))
                {
                    key.SetValue("Width", Width);
                    key.SetValue("Height", Height);
                }
            base.OnClosed(e);
        }
    }

    /// <summary>A list view that sorts by the clicked column, numerically for the columns named so.</summary>
    public partial class AFListView : ListView, IComparer
    {
        private readonly List<int> numericColumns = new List<int>();
        private int sortColumn;
        private bool descending;

        public AFListView()
        {
            View = View.Details;
            DetermineMinimumTextWidth = true;
        }

        public bool DetermineMinimumTextWidth { get; set; }

        public void AddNumericSortColumn(int column)
        {
            numericColumns.Add(column);
        }

        public void InitializeSorting(int column)
        {
            sortColumn = column;
            descending = false;
            ListViewItemSorter = this;
            Sort();
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            descending = e.Column == sortColumn && !descending;
            sortColumn = e.Column;
            ListViewItemSorter = this;
            Sort();
            base.OnColumnClick(e);
        }

        public int Compare(object x, object y)
        {
            string a = Cell((ListViewItem)x), b = Cell((ListViewItem)y);
            int result;
            double da, db;
            if (numericColumns.Contains(sortColumn) && double.TryParse(Lead(a), NumberStyles.Float, CultureInfo.CurrentCulture, out da)
                && double.TryParse(Lead(b), NumberStyles.Float, CultureInfo.CurrentCulture, out db))
                result = da.CompareTo(db);
            else
                result = string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
            return descending ? -result : result;
        }

        private string Cell(ListViewItem item)
        {
            return sortColumn < item.SubItems.Count ? item.SubItems[sortColumn].Text : "";
        }

        // "12 ms" sorts as 12, "1.2.3" as 1.2
        private static string Lead(string s)
        {
            int end = 0, dots = 0;
            while (end < s.Length && (char.IsDigit(s[end]) || (s[end] == '.' && ++dots == 1)))
                end++;
            return s.Substring(0, end);
        }

        /// <summary>The item whose Tag is the object, directly or inside an AFDisabledListViewItem.</summary>
        public ListViewItem FindTag(object tag)
        {
            foreach (ListViewItem item in Items)
            {
                var disabled = item.Tag as AFDisabledListViewItem;
                if (item.Tag == tag || (disabled != null && disabled.Tag == tag))
                    return item;
            }
            return null;
        }

        // When the caller sets OwnerDraw: an item tagged AFDisabledListViewItem shows its check box in
        // the tag's state, greyed when disabled; everything else draws as usual.
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            var disabled = e.Item.Tag as AFDisabledListViewItem;
            if (disabled == null)
                e.DrawDefault = true;
            else
            {
                Size box = CheckBoxRenderer.GetGlyphSize(e.Graphics, disabled.State);
                CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.Bounds.Left + 3, e.Bounds.Top + (e.Bounds.Height - box.Height) / 2), disabled.State);
                var text = new Rectangle(e.Bounds.Left + box.Width + 6, e.Bounds.Top, e.Bounds.Width - box.Width - 6, e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, e.Item.Text, Font, text, disabled.Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter);
            }
            base.OnDrawItem(e);
        }
    }

    /// <summary>Marks a list item whose check box is shown disabled; Tag keeps the item's own tag.</summary>
    public partial class AFDisabledListViewItem
    {
        public AFDisabledListViewItem(object tag, bool enabled, CheckBoxState state)
        {
            Tag = tag;
            Enabled = enabled;
            State = state;
        }

        public object Tag { get; set; }
        public bool Enabled { get; private set; }
        public CheckBoxState State { get; private set; }
    }
}
